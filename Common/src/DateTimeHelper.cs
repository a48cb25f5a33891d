namespace Common
{
    /// <summary>
    /// Date formats for text that other programs read, such as SQL timestamps.
    /// </summary>
    public static class DateTimeHelper
    {
        public const string Format_yyyy_mm_dd_H_mm_ss = "yyyy-MM-dd H:mm:ss";
    }
}
