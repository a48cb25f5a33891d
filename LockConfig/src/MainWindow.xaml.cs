using System;
using System.Globalization;
using System.Windows;

namespace LockConfig
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: the options of one lock run and its counts.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops at the first optional number that fails to parse. Otherwise it shows either the
        /// four lock counts or the exception's message.
        /// </summary>
        private void OnLockClick(object sender, RoutedEventArgs e)
        {
            double? maxBb, maxBuyIn;
            if (!TryParseOptional(MaxBbBox.Text, out maxBb))
            {
                ResultText.Text = $"Max BB \"{MaxBbBox.Text}\" is not a number.";
                return;
            }
            if (!TryParseOptional(MaxBuyInBox.Text, out maxBuyIn))
            {
                ResultText.Text = $"Max buy-in \"{MaxBuyInBox.Text}\" is not a number.";
                return;
            }

            // IsChecked is bool?, so the indeterminate null state counts as unchecked.
            var options = new LockConfigOptions
            {
                PackId = PackIdBox.Text,
                PackName = PackNameBox.Text,
                MaxBb = maxBb,
                MaxBuyIn = maxBuyIn,
                HideHudsPopupsInEditor = HideHudsPopupsInEditorBox.IsChecked == true,
                HideFiltersInEditor = HideFiltersInEditorBox.IsChecked == true,
                HideDisplayOptionsInHudEditor = HideDisplayOptionsInHudEditorBox.IsChecked == true,
                HideAutoDescriptions = HideAutoDescriptionsBox.IsChecked == true,
                RemoveIfNotPurchased = RemoveIfNotPurchasedBox.IsChecked == true
            };

            // Any exception from the lock run becomes the result text instead of escaping the
            // click handler.
            try
            {
                var result = LockConfigHelper.LockConfig(options);
                ResultText.Text = $"Filters locked: {result.FiltersLocked}\nExpression stats locked: {result.ExpressionStatsLocked}\n" +
                                  $"HUD profiles locked: {result.HudProfilesLocked}\nPopup profiles locked: {result.PopupProfilesLocked}";
            }
            catch (Exception ex)
            {
                ResultText.Text = ex.Message;
            }
        }

        /// <summary>
        /// Blank or whitespace input is valid and yields null. Only non-blank text that fails to
        /// parse returns false.
        /// </summary>
        private static bool TryParseOptional(string text, out double? value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text))
                return true;
            // Parsing uses the invariant culture, so "1.5" works on every machine.
            // NumberStyles.Float allows a sign and an exponent but no thousands separator, so
            // "1,000" fails.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsed))
                return false;
            value = parsed;
            return true;
        }
    }
}
