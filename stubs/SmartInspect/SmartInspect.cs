// Stand-in for Gurock.SmartInspect (not served on NuGet): writes log lines as text to the file
// that the connection string's file() protocol names; other protocols are ignored.
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Gurock.SmartInspect
{
    public enum Level { Debug, Verbose, Message, Warning, Error, Fatal, Control }

    public enum LogEntryType { Text }

    /// <summary>
    /// The logging instance shared by sessions: its connection string names the log file.
    /// </summary>
    public class SmartInspect
    {
        private readonly object _lock = new object();
        private string _connections, _fileName;
        private long _maxSize;
        private bool _enabled;
        private StreamWriter _writer;

        internal SmartInspect() { }

        public string AppName { get; set; }

        /// <summary>
        /// Protocols as in "pipe(), file(filename="...", maxsize="1000MB")"; maxsize takes KB (default),
        /// MB or GB, and a file that would grow past it is started over.
        /// </summary>
        public string Connections
        {
            get { return _connections; }
            set
            {
                lock (_lock)
                {
                    Close();
                    _connections = value;
                    _fileName = null;
                    _maxSize = 0;
                    foreach (Match p in Regex.Matches(value ?? "", @"(\w+)\s*\(((?:[^()""]|""[^""]*"")*)\)"))
                    {
                        if (!p.Groups[1].Value.Equals("file", StringComparison.OrdinalIgnoreCase))
                            continue;
                        foreach (Match o in Regex.Matches(p.Groups[2].Value, @"(\w+)\s*=\s*(?:""([^""]*)""|([^,\s]*))"))
                        {
                            string v = o.Groups[2].Success ? o.Groups[2].Value : o.Groups[3].Value;
                            if (o.Groups[1].Value.Equals("filename", StringComparison.OrdinalIgnoreCase))
                                _fileName = v;
                            else if (o.Groups[1].Value.Equals("maxsize", StringComparison.OrdinalIgnoreCase))
                            {
                                Match m = Regex.Match(v, @"^\s*(\d+)\s*([KMG]B)?\s*$", RegexOptions.IgnoreCase);
                                if (m.Success)
                                    _maxSize = long.Parse(m.Groups[1].Value) << (m.Groups[2].Value.ToUpperInvariant() == "GB" ? 30 : m.Groups[2].Value.ToUpperInvariant() == "MB" ? 20 : 10);
                            }
                        }
                    }
                }
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                lock (_lock)
                {
                    _enabled = value;
                    if (!value)
                        Close();
                }
            }
        }

        internal void Write(string text)
        {
            lock (_lock)
            {
                if (!_enabled || _fileName == null)
                    return;
                try
                {
                    // I/O errors are swallowed here and the writer is dropped. SmartInspect
                    // reports protocol errors through its Error event, which this stub lacks.
                    if (_writer != null && _maxSize > 0 && _writer.BaseStream.Length + text.Length > _maxSize)
                        Close();
                    if (_writer == null)
                    {
                        var stream = new FileStream(_fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                        if (_maxSize > 0 && stream.Length + text.Length > _maxSize)
                            stream.SetLength(0);
                        _writer = new StreamWriter(stream) { AutoFlush = true };
                    }
                    _writer.Write(text);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Close();
                }
            }
        }

        private void Close()
        {
            _writer?.Dispose();
            _writer = null;
        }
    }

    /// <summary>
    /// The shared SmartInspect instance and its Main session.
    /// </summary>
    public static class SiAuto
    {
        public static readonly SmartInspect Si = new SmartInspect { AppName = "Auto" };
        public static readonly Session Main = new Session(Si, "Main");
    }
}
