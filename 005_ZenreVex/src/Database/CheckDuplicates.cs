namespace ZenreVex.Database
{
    /// <summary>
    /// The service that checks imported hands for duplicates, registered for import.
    /// </summary>
    public class CheckDuplicates
    {
    }
}
