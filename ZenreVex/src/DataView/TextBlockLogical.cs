using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Logical element shown as a TextBlock with its text and font.
	/// </summary>
	public class TextBlockLogical : FrameworkElementLogical
	{
		public string Text;
		public FontOptions FontOptions;

		public override FrameworkElement GetRootView()
		{
			return UpdateRootView(new TextBlock());
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			var textBlock = (TextBlock)rootView;
			textBlock.Text = Text;
			textBlock.WithFontOptions(FontOptions ?? FontOptions.Default);
			return SetProperties(textBlock);
		}
	}
}
