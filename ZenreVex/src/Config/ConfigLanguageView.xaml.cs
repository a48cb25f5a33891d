using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// The language settings page of ConfigLanguagesViewModel.
    /// </summary>
    public partial class ConfigLanguageView : UserControl
    {
        public ConfigLanguageView()
        {
            InitializeComponent();
        }
    }
}
