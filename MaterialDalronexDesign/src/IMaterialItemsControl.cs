using System.Windows;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// An items control with an animated selection marker.
    /// </summary>
    public interface IMaterialItemsControl
    {
        /// <summary>
        /// Slides the marker to bounds, or to the selected item's layout slot when bounds is empty.
        /// </summary>
        void AnimateSelectionMarker(Rect bounds = new Rect());
    }
}
