namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that can be selected by a click (see SelectableController).
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    /// <summary>
    /// A view model that manages the selection of the selectables inside it.
    /// </summary>
    public interface ISelectionScope
    {
        void OnSelectionInitiated(SelectionInitiatedArgs args);
    }

    /// <summary>
    /// A click on a selectable with the modifier keys and mouse button pressed; a scope sets
    /// Handled to keep outer scopes from handling it.
    /// </summary>
    public class SelectionInitiatedArgs
    {
        public ISelectable Source { get; }
        public bool IsControlPressed { get; }
        public bool IsShiftPressed { get; }
        public bool IsRightButtonPressed { get; }
        public bool Handled { get; set; }

        public SelectionInitiatedArgs(ISelectable source, bool isControlPressed, bool isShiftPressed, bool isRightButtonPressed)
        {
            Source = source;
            IsControlPressed = isControlPressed;
            IsShiftPressed = isShiftPressed;
            IsRightButtonPressed = isRightButtonPressed;
        }
    }
}
