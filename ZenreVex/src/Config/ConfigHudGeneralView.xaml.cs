using System.Windows.Controls;

namespace ZenreVex.Config
{
	/// <summary>
	/// Логика взаимодействия для ConfigHudGeneralView.xaml
	/// </summary>
	public partial class ConfigHudGeneralView : UserControl
	{
		public ConfigHudGeneralView()
		{
			InitializeComponent();
		}
	}
}
