/*
 * Code-behind for the system cell properties view; its constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for SystemCellPropertiesView.xaml
    /// </summary>
    public partial class SystemCellPropertiesView : UserControl
    {
        public SystemCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
