namespace ZenreVex.DataView
{
    /// <summary>
    /// A group the user sorts notes into.
    /// </summary>
    public class NoteGroup
    {
    }
}
