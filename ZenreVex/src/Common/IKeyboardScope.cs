using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that handles the keys pressed while its view has the keyboard; true = handled.
    /// </summary>
    public interface IKeyboardScope
    {
        bool OnKeyPressed(KeyEventArgs e);
    }
}
