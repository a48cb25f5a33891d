using System.Windows.Input;

namespace ZenreVex.Common
{
    public static class KeyExtensions
    {
        public static bool IsArrow(this Key key)
        {
            return key == Key.Left || key == Key.Right || key == Key.Up || key == Key.Down;
        }

        /// <summary>
        /// Whether the key types a letter, a digit or a space.
        /// </summary>
        public static bool IsText(this Key key)
        {
            return key >= Key.A && key <= Key.Z || key >= Key.D0 && key <= Key.D9 || key >= Key.NumPad0 && key <= Key.NumPad9 || key == Key.Space;
        }

        /// <summary>
        /// The character a text key types without modifiers (upper case for letters).
        /// </summary>
        public static char ToChar(this Key key)
        {
            if (key >= Key.A && key <= Key.Z)
                return (char)('A' + (key - Key.A));
            if (key >= Key.D0 && key <= Key.D9)
                return (char)('0' + (key - Key.D0));
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return (char)('0' + (key - Key.NumPad0));
            return ' ';
        }
    }
}
