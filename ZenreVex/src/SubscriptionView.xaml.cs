using System.Windows.Controls;

namespace ZenreVex
{
	/// <summary>
	/// The subscription screen: subscription and trial state, the stake limits, the purchase links
	/// and the entry of a serial key.
	/// </summary>
	public partial class SubscriptionView : UserControl
	{
		public SubscriptionView()
		{
			InitializeComponent();
		}
	}
}
