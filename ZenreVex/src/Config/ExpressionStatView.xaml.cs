using System.Windows.Controls;

namespace ZenreVex.Config
{
	/// <summary>
	/// The editor of an expression stat (DataContext: ExpressionStatViewModel).
	/// </summary>
	public partial class ExpressionStatView : UserControl
	{
		public ExpressionStatView()
		{
			InitializeComponent();
		}
	}
}
