using System.Windows;
using System.Windows.Input;

namespace Common.Infrastracture
{
    /// <summary>
    /// Gives a UIElement and a ContentElement one interface for the routed-event calls they share.
    /// </summary>
    public class UIContentElementAdapter
    {
        private readonly UIElement _uiElement;
        private readonly ContentElement _contentElement;

        /// <summary>
        /// Exactly one of the two fields is set. Every method below picks the UI element when it is
        /// present.
        /// </summary>
        public UIContentElementAdapter(UIElement element)
        {
            _uiElement = element;
        }

        /// <summary>
        /// Only the content element is kept, so calls are forwarded to it.
        /// </summary>
        public UIContentElementAdapter(ContentElement element)
        {
            _contentElement = element;
        }

        /// <summary>
        /// The wrapped element.
        /// </summary>
        public DependencyObject Element => (DependencyObject)_uiElement ?? _contentElement;

        public void AddPreviewMouseDown(MouseButtonEventHandler handler)
        {
            if (_uiElement != null) _uiElement.PreviewMouseDown += handler;
            else _contentElement.PreviewMouseDown += handler;
        }

        public void RemovePreviewMouseDown(MouseButtonEventHandler handler)
        {
            if (_uiElement != null) _uiElement.PreviewMouseDown -= handler;
            else _contentElement.PreviewMouseDown -= handler;
        }

        public void RaiseEvent(RoutedEventArgs e)
        {
            if (_uiElement != null) _uiElement.RaiseEvent(e);
            else _contentElement.RaiseEvent(e);
        }
    }
}
