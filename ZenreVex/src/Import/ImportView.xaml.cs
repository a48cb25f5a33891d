/*
 * WPF view code-behind whose button handler toggles the import menu item's submenu.
 */
using System.Windows;

namespace ZenreVex.Import
{
    public partial class ImportView
    {
        public ImportView()
        {
            InitializeComponent();
        }

        private void ImportMenuButtonClick(object sender, RoutedEventArgs e)
        {
            // Inverting the flag lets one button both open and close it.
            ImportMenuItem.IsSubmenuOpen = !ImportMenuItem.IsSubmenuOpen;
        }
    }
}
