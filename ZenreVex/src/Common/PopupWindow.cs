/*
 * Builds popup windows through two factory methods that set the content and pass 5 and 5 to the
 * constructor. The hands-list variant also turns off EnableRootScrollViewer, which is true by
 * default. OnApplyTemplate looks up the PART_CloseButton template part and wires its Click to
 * close the window. The static constructor registers the dependency properties behind
 * TitleHoveredElementsBackgroundBrush and EnableRootScrollViewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
    public partial class PopupWindow : Window
    {
        public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty;
        public static readonly DependencyProperty EnableRootScrollViewerProperty;

        public Brush TitleHoveredElementsBackgroundBrush
        {
            get { return (Brush) GetValue(TitleHoveredElementsBackgroundBrushProperty); }
            set { SetValue(TitleHoveredElementsBackgroundBrushProperty, value); }
        }

        public bool EnableRootScrollViewer
        {
            get { return (bool) GetValue(EnableRootScrollViewerProperty); }
            set { SetValue(EnableRootScrollViewerProperty, value); }
        }

        public static PopupWindow CreateHandsListPopup(UIElement handListView)
        {
            // Setting EnableRootScrollViewer to false overrides the true default for this popup
            // only, while Create keeps the default.
            return new PopupWindow(5, 5) {Content = handListView, EnableRootScrollViewer = false};
        }

        public static PopupWindow Create(UIElement content)
        {
            return new PopupWindow(5, 5) {Content = content};
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var button = GetTemplateChild("PART_CloseButton");
            // A template without PART_CloseButton is tolerated, but the window then gets no close
            // wiring from here.
            if (button != null)
            {
                button.Cast<Button>().Click += new RoutedEventHandler(this.OnCloseButtonClick);
            }
        }

        static PopupWindow()
        {
            TitleHoveredElementsBackgroundBrushProperty = DependencyProperty.Register(
                nameof(TitleHoveredElementsBackgroundBrush), typeof(Brush), typeof(PopupWindow),
                new PropertyMetadata(null));
            EnableRootScrollViewerProperty = DependencyProperty.Register(nameof(EnableRootScrollViewer),
                typeof(bool), typeof(PopupWindow), new PropertyMetadata(true));
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
