// Stand-in for Gurock.SmartInspect (not served on NuGet): viewer contexts build the text that
// Session.LogCustomContext writes below its line.
using System;
using System.Text;

namespace Gurock.SmartInspect
{
    /// <summary>
    /// Text built up for a custom log entry.
    /// </summary>
    public abstract class ViewerContext : IDisposable
    {
        private readonly StringBuilder _data = new StringBuilder();

        internal string ViewerData { get { return _data.ToString(); } }

        public void AppendText(string text) { _data.Append(text); }

        public void AppendLine(string line) { _data.AppendLine(line); }

        public void Dispose() { _data.Clear(); }
    }

    /// <summary>
    /// Plain text lines.
    /// </summary>
    public class DataViewerContext : ViewerContext { }

    /// <summary>
    /// Key=value lines.
    /// </summary>
    public class ValueListViewerContext : ViewerContext
    {
        public void AppendKeyValue(string key, string value) { AppendLine(key + "=" + value); }
    }

    /// <summary>
    /// Key=value lines under [group] headers.
    /// </summary>
    public class InspectorViewerContext : ValueListViewerContext
    {
        public void StartGroup(string group) { AppendLine("[" + group + "]"); }
    }
}
