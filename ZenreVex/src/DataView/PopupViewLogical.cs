/*
 * Builds the WPF view for a popup layout from its Popup model: a MaterialTabControl whose colours,
 * tab placement and tab size come from that model. Its children, the stat pages, become tab items.
 * The styles come from application resources through Lazy, each looked up once per instance on
 * first use.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Model;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class PopupViewLogical : FrameworkElementLogical
    {
        #region Fields

        private Popup _popup;

        /// <summary>
        /// FindResource runs only when Value is first read in GetRootView, and it throws then if
        /// the key is missing.
        /// </summary>
        private readonly System.Lazy<Style> ManualPopupStyle =
            new System.Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

        private readonly System.Lazy<Style> MainPopupTabItemSmallerTabsStyle =
            new System.Lazy<Style>(() => (Style)Application.Current.FindResource("MainPopupTabItemSmallerTabsStyle"));

        #endregion

        #region Properties

        public Popup Popup
        {
            get { return this._popup; }
            set { this._popup = value; }
        }

        #endregion

        #region Public Methods

        public override FrameworkElement GetRootView()
        {
            // TabsPlacement values other than TopLeft and LeftTop put the tabs at the bottom.
            var popup = new MaterialTabControl
            {
                Background = Popup.Background.ToBrush(),
                TabStripPlacement = Popup.TabsPlacement == PopupTabsPlacement.TopLeft
                    ? Dock.Top
                    : Popup.TabsPlacement == PopupTabsPlacement.LeftTop ? Dock.Left : Dock.Bottom,
                Style = this.ManualPopupStyle.Value,
                HeaderBackgroundBrush = Popup.Background.ToBrush()
            };

            // The smaller-tabs option swaps the tab item style and sets the selection marker size
            // to 2.
            if (Popup.IsSmallerTabsSize)
            {
                popup.ItemContainerStyle = this.MainPopupTabItemSmallerTabsStyle.Value;
                popup.SelectionMarkerSize = 2;
            }

            return popup;
        }

        /// <summary>
        /// rootView must be a TabControl. Children are added as tab items in call order, so tab
        /// indexes match the order of the logical children.
        /// </summary>
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as TabControl).Items.Add(child);
        }
        #endregion
    }
}
