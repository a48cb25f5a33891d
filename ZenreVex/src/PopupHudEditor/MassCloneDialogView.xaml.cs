using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for MassCloneDialogView.xaml
    /// </summary>
    public partial class MassCloneDialogView : UserControl
    {
        public MassCloneDialogView()
        {
            InitializeComponent();
        }
    }
}
