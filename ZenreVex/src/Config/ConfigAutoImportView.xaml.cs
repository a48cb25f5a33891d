/*
 * A WPF user control whose constructor loads its markup from a relative component URI through
 * Application.LoadComponent. The contentLoaded flag makes the load happen once even if
 * InitializeComponent is called again. Connect wires no named elements or events and only sets
 * that flag. _CreateDelegate binds a handler method, looked up by name, to this instance.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;

namespace ZenreVex.Config
{
	/// <summary>
	/// Interaction logic for ConfigAutoImportView.xaml
	/// </summary>
	public class ConfigAutoImportView : UserControl, IComponentConnector
	{
		/// <summary>
		/// Set before the markup loads, so any later InitializeComponent call on the same instance
		/// returns at once.
		/// </summary>
		private bool contentLoaded;

		public ConfigAutoImportView()
		{
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining), GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (this.contentLoaded)
			{
				return;
			}
			this.contentLoaded = true;
			Uri uri = new Uri("/ZenreVex;component/config/import/autoimport/configautoimportview.xaml", UriKind.Relative);
			Application.LoadComponent(this, uri);
		}

		[MethodImpl(MethodImplOptions.NoInlining), GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			// Every connectionId is handled the same way here.
			this.contentLoaded = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining), GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}
	}
}
