/*
 * Code-behind for a navigation user control that only loads its XAML layout and holds no state or
 * logic.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Interaction logic for HandPlotWindowNavigationView.xaml
	/// </summary>
	public partial class HandPlotWindowNavigationView : UserControl
	{
		public HandPlotWindowNavigationView()
		{
			InitializeComponent();
		}
	}
}
