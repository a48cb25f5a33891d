/*
 * Text box whose static handlers focus the text box under a click and select all of its text once
 * focus arrives.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public class ClickSelectTextBox : TextBox
    {

        /// <summary>
        /// Walks up the visual tree from the clicked element to the nearest TextBox. If that box
        /// lacks focus, focusing it and marking the click handled keeps the press from moving the
        /// caret and undoing the selection.
        /// </summary>
        private static void OnPreviewMouseDownEvent(object sender, MouseButtonEventArgs e)
        {
            DependencyObject dependencyObject = e.OriginalSource as UIElement;
            while (dependencyObject != null)
            {
                if (dependencyObject is TextBox)
                {
                    TextBox textBox = (TextBox)dependencyObject;
                    if (!textBox.IsKeyboardFocusWithin)
                    {
                        textBox.Focus();
                        e.Handled = true;
                    }
                    break;
                }
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
        }


        private static void OnPreviewGotKeyboardFocusEvent(object sender, RoutedEventArgs e)
        {
            // Only a TextBox source is selected; focus arriving at any other element is ignored.
            TextBox textBoxbase = e.OriginalSource as TextBox;

            if (textBoxbase != null) textBoxbase.SelectAll();
        }
    }
}
