using System.Windows;

namespace Common.Helpers
{
    public static class ClipboardHelper
    {
        public static void Copy(string text)
        {
            // Null is copied as empty text.
            Clipboard.SetText(text ?? string.Empty);
        }
    }
}
