using Common;
using MaterialDalronexDesign;
using System.Windows.Controls;

namespace ZenreVex.Hud
{
	public partial class PokerMasterReloginRequiredIndicatorView : UserControl
	{
		/// <summary>
		/// Indicator view shown when a new login is required. It has no logic beyond loading its
		/// XAML.
		/// </summary>
		public PokerMasterReloginRequiredIndicatorView()
		{
			InitializeComponent();
		}
	}
}
