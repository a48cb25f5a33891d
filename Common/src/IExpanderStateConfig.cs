namespace Common
{
    /// <summary>
    /// Stored expanded state of an expander, kept by ExpanderStateSaver.
    /// </summary>
    public interface IExpanderStateConfig
    {
        bool IsExpanded { get; set; }

        void Save();
    }
}
