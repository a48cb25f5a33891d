namespace ZenreVex.Database
{
    /// <summary>
    /// The service of quick notes on players, registered for the note views.
    /// </summary>
    public class QuickNotesService
    {
    }
}
