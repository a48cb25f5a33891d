namespace ZenreVex.PopupHudEditor
{
	using System;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;

	/// <summary>
	/// PositionsDialogView.xaml
	/// </summary>
	public class PositionsDialogView : UserControl, IComponentConnector
	{
		private bool contentLoaded;

		public PositionsDialogView()
		{
			InitializeComponent();
		}

		[DebuggerNonUserCode]
		[MethodImpl(
			MethodImplOptions.NoInlining)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this.contentLoaded)
			{
				return;
			}

			this.contentLoaded = true;
			Uri resourceLocator = new Uri(
				"/ZenreVex;component/popuphudeditor/properties/positions/positionsdialogview.xaml",
				UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[MethodImpl(
			MethodImplOptions.NoInlining)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this.contentLoaded = true;
		}
	}
}
