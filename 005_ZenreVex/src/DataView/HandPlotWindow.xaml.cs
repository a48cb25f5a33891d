using JetBrains.Annotations;
using MaterialDalronexDesign;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Interaction logic for HandPlotWindow.xaml
	/// </summary>
	public partial class HandPlotWindow : MaterialWindow
	{
	}
}
