using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Describes an element's display conditions in words (e.g. as its marker's tooltip).
    /// </summary>
    public class DisplayOptionsDescriptionView : ContentControl
    {
        public DisplayOptionsDescriptionView(DisplayOptionsViewModel displayOptions)
        {
            Content = displayOptions.GetModel().GetDescriptionView();
        }
    }
}
