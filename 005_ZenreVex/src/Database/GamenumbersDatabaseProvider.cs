namespace ZenreVex.Database
{
    /// <summary>
    /// The service of the game numbers stored in the database, registered for hand lookups.
    /// </summary>
    public class GamenumbersDatabaseProvider
    {
    }
}
