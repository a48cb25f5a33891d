using System.Windows.Controls;

namespace ZenreVex.Config
{
	/// <summary>
	/// The editor of a badge (DataContext: BadgeViewModel).
	/// </summary>
	public partial class BadgeView : UserControl
	{
		public BadgeView()
		{
			InitializeComponent();
		}
	}
}
