/*
 * Attaches popup-tree behaviour to an element. It registers the popup window factory on the
 * element, enables hover tracking with PopupTreeHelper's hover handler, and adds its root
 * mouse-leave handler. The two constructors do the same for UIElement and FrameworkContentElement.
 */
using System;
using System.Windows;

using Common;

using ZenreVex.Common;
using ZenreVex.Hud.Controls;

namespace ZenreVex.DataView
{
	public class PopupTreeController
	{
		private readonly Func<Window> getPopupWindowFunc;

		public PopupTreeController(UIElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
		{
			PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
			MouseHovering.SetEnable(el, true);
			MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);

			// A delay of 0 leaves MouseHovering's existing delay setting unchanged.
			if (mouseHoverDelayMs != 0)
				MouseHovering.SetDelayMs(el, mouseHoverDelayMs);

			el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
		}

		public PopupTreeController(FrameworkContentElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
		{
			PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
			MouseHovering.SetEnable(el, true);
			MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);

			if (mouseHoverDelayMs != 0)
				MouseHovering.SetDelayMs(el, mouseHoverDelayMs);

			el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
		}
	}
}
