using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class DialogView : ContentControl
    {
        /// <summary>
        /// The content is kept separate from ContentControl.Content, so a template can place both.
        /// The default is null.
        /// </summary>
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register("DialogContent", typeof(FrameworkElement), typeof(DialogView), new PropertyMetadata(null));
        public FrameworkElement DialogContent
        {
            get => (FrameworkElement)GetValue(DialogContentProperty);
            set => SetValue(DialogContentProperty, value);
        }
    }

    /// <summary>
    /// Adds no members but its constructors. It is a distinct type that a style or template can target.
    /// </summary>
    public class OkCancelDialogView : DialogView
    {
        public OkCancelDialogView()
        {
        }

        public OkCancelDialogView(FrameworkElement content)
        {
            Content = content;
        }
    }
}
