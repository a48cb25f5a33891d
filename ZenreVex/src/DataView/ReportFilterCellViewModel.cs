using System;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A removable tag for one condition of the active report filter: its text and the action that
    /// puts the condition back to its default on a filter.
    /// </summary>
    public class ReportFilterCellViewModel : ObservableObject
    {
        public ReportFilterCellViewModel(string text, Action<ReportFilter> clearValueAction)
        {
            Text = text;
            ClearValueAction = clearValueAction;
        }

        public string Text { get; }

        public Action<ReportFilter> ClearValueAction { get; }
    }
}
