namespace ZenreVex.Database
{
    /// <summary>
    /// The table of the large objects the program has stored.
    /// </summary>
    public static class LargeObjectsTableHelper
    {
        public static void CreateTableIfNotExists()
        {
            "CREATE TABLE IF NOT EXISTS large_objects (lo_id oid PRIMARY KEY)".ExecuteNonQuery();
        }
    }
}
