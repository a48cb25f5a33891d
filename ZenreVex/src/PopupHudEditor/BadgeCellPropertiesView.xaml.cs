/*
 * Code-behind for the badge cell properties view, which only loads its XAML markup in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for BadgeCellPropertiesView.xaml
    /// </summary>
    public partial class BadgeCellPropertiesView : UserControl
    {
        public BadgeCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
