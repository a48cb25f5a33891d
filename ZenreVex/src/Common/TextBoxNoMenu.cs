using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// TextBox that opens no context menu.
    /// </summary>
    public class TextBoxNoMenu : TextBox
    {
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            e.Handled = true;
        }
    }
}
