/*
 * Code-behind for a WPF user control that only loads its XAML layout when constructed.
 */
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Логика взаимодействия для ConfigPreflopDiagramView.xaml
    /// </summary>
    public partial class ConfigPreflopDiagramView : UserControl
    {
        public ConfigPreflopDiagramView()
        {
            // Builds the element tree from the markup; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
