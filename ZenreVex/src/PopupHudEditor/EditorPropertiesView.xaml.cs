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

	public class EditorPropertiesView : UserControl, IComponentConnector
	{
		private bool contentLoaded;

		public EditorPropertiesView()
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
				"/ZenreVex;component/popuphudeditor/properties/editorpropertiesview.xaml",
				UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[DebuggerNonUserCode]
		[MethodImpl(
			MethodImplOptions.NoInlining)]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal Delegate UnsafeCreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[MethodImpl(
			MethodImplOptions.NoInlining)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this.contentLoaded = true;
		}
	}
}
