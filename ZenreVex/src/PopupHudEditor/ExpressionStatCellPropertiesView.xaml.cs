/*
 * Code-behind for the expression stat cell properties view; its constructor only loads the view's
 * XAML-defined content by calling InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for ExpressionStatCellPropertiesView.xaml
    /// </summary>
    public partial class ExpressionStatCellPropertiesView : UserControl
    {
        public ExpressionStatCellPropertiesView()
        {
            InitializeComponent();
        } 
    }
}
