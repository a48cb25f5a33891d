using System;

namespace ZenreVex.Import
{
    /// <summary>
    /// A hand history that can't be read; import skips the hand.
    /// </summary>
    public class HandParsingException : Exception
    {
        public HandParsingException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Data that import can't go on with; the whole import stops.
    /// </summary>
    public class DataFatalException : Exception
    {
        public DataFatalException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
