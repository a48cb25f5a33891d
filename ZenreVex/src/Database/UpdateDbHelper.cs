namespace ZenreVex.Database
{
    /// <summary>
    /// Brings the program's database to the current schema.
    /// </summary>
    public static class UpdateDbHelper
    {
        public static void Update()
        {
            DatabaseService.UpdateDatabase();
        }
    }
}
