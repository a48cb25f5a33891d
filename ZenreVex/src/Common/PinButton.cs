/*
 * A toggle button that marks its parent window as pinned when checked and clears that mark when
 * unchecked, through PinableWindowHelper.SetIsPinned. The AllowUnpin dependency property, false by
 * default, decides whether the button stays usable after pinning.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common;

namespace ZenreVex.Common
{
    public class PinButton : ToggleButton
    {
        public static readonly DependencyProperty AllowUnpinProperty;

        public bool AllowUnpin
        {
            get { return (bool) GetValue(AllowUnpinProperty); }
            set { SetValue(AllowUnpinProperty, value); }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            Window window = this.FindParentWindow();

            if (window != null)
            {
                PinableWindowHelper.SetIsPinned(window, true);
            }

            // With AllowUnpin false, disabling the button once it is checked keeps the user from
            // unchecking it.
            if (!AllowUnpin)
            {
                IsEnabled = false;
            }
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);

            Window window = this.FindParentWindow();
            if (window != null)
            {
                PinableWindowHelper.SetIsPinned(window, false);
            }
        }

        static PinButton()
        {
            AllowUnpinProperty = DependencyProperty.Register(nameof(AllowUnpin), typeof(bool), typeof(PinButton),
                new PropertyMetadata(false));
        }
    }
}
