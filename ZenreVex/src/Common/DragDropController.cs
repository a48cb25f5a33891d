/*
 * Wires WPF drag and drop through attached properties: marking an element as a drag source hooks
 * drag-initiation events, and marking one as a drop target hooks its DragOver and Drop events. A
 * drag builds a DragInfo from the source's DataContext, runs a blocking DoDragDrop and shows a
 * templated adorner that follows the pointer over the window. Drop targets ask DragDropCastHelper
 * whether their DataContext accepts the info and hand it over on drop. Because all drag state is
 * held in static fields, only one drag can run at a time, and StartDrag resets that state when the
 * drag ends. BorderOptions, a protobuf-serialized border setting, sits alongside, with its drawn
 * thickness derived from the border type and edge value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
	public class DragDropController
	{
		#region Fields

		/// <summary>
		/// Guards StartDrag against re-entry while DoDragDrop is still running, for example when
		/// both the tunnel and bubble handlers fire for one gesture.
		/// </summary>
		private static bool drag;
		/// <summary>
		/// The window's own AllowDrop value, saved before the drag forces it on and restored
		/// afterwards.
		/// </summary>
		private static bool dropAllowed;
		private static DraggedAdorner adorner;
		private static FrameworkElement dragsource;
		private static Point dragStartPoint;
		private static Point elementStartPosition;
		private static Point adornerOffset;
		private static DragInfo info;
		private static Window window;

		public static readonly DependencyProperty IsDragSourceProperty =
			DependencyProperty.RegisterAttached("IsDragSource",
				typeof(bool),
				typeof(DragDropController),
				new PropertyMetadata(false, OnIsDragSourceChanged));

		public static readonly DependencyProperty AdornerTemplateProperty =
			DependencyProperty.RegisterAttached("AdornerTemplate",
				typeof(DataTemplate),
				typeof(DragDropController),
				new PropertyMetadata(null));

		public static readonly DependencyProperty IsDropTargetProperty =
			DependencyProperty.RegisterAttached("IsDropTarget",
				typeof(bool),
				typeof(DragDropController),
				new PropertyMetadata(false, OnIsDropTargetChanged));

		public static readonly DependencyProperty IsDraggingProperty =
			DependencyProperty.RegisterAttached("IsDragging",
				typeof(bool),
				typeof(DragDropController),
				new PropertyMetadata(false));

		public static readonly DependencyProperty AdornerTemplateConverterProperty =
			DependencyProperty.RegisterAttached("AdornerTemplateConverter",
				typeof(AdornerTemplateConverter),
				typeof(DragDropController),
				new PropertyMetadata(null));

		public static readonly DependencyProperty RoutingStrategyProperty =
			DependencyProperty.RegisterAttached("RoutingStrategy",
				typeof(RoutingStrategy),
				typeof(DragDropController),
				new PropertyMetadata(RoutingStrategy.Bubble));

		#endregion

		#region Interface

		#region Get/Set

		public static bool GetIsDragSource(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDragSourceProperty);
		}

		public static void SetIsDragSource(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDragSourceProperty, value);
		}

		public static DataTemplate GetAdornerTemplate(DependencyObject obj)
		{
			return (DataTemplate)obj.GetValue(AdornerTemplateProperty);
		}

		public static void SetAdornerTemplate(DependencyObject obj, DataTemplate value)
		{
			obj.SetValue(AdornerTemplateProperty, value);
		}

		public static bool GetIsDropTarget(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDropTargetProperty);
		}

		public static void SetIsDropTarget(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDropTargetProperty, value);
		}

		public static bool GetIsDragging(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDraggingProperty);
		}

		public static void SetIsDragging(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDraggingProperty, value);
		}

		public static AdornerTemplateConverter GetAdornerTemplateConverter(DependencyObject obj)
		{
			return (AdornerTemplateConverter)obj.GetValue(AdornerTemplateConverterProperty);
		}

		public static void SetAdornerTemplateConverter(DependencyObject obj, AdornerTemplateConverter value)
		{
			obj.SetValue(AdornerTemplateConverterProperty, value);
		}

		public static RoutingStrategy GetRoutingStrategy(DependencyObject obj)
		{
			return (RoutingStrategy)obj.GetValue(RoutingStrategyProperty);
		}

		public static void SetRoutingStrategy(DependencyObject obj, RoutingStrategy value)
		{
			obj.SetValue(RoutingStrategyProperty, value);
		}

		#endregion

		#endregion

		#region Methods

		#region IsDropTarget

		/// <summary>
		/// Only a change to true wires the handlers and sets AllowDrop; a change to false leaves
		/// the element as it was.
		/// </summary>
		private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var el = d as FrameworkElement;
			if (el == null) return;

			if (Equals(e.NewValue, true))
			{
				el.AllowDrop = true;
				el.Drop += OnDrop;
				el.DragOver += OnDragOver;
			}
		}

		private static void OnDragOver(object sender, DragEventArgs e)
		{
			if (info == null) return;
			// The adorner is placed in window coordinates, so it tracks the pointer across every
			// target.
			SetDragAdornerPosition(e.GetPosition(window));

			var el = sender as FrameworkElement;

			info.GetDatasDependantOnDropTarget().ForEach(x => x.OnDragOver(el));

			// Setting Handled only when a drop is allowed leaves unaccepted positions to the
			// window-level DragOver handler, which shows no drop effect.
			if (!DragDropCastHelper.CanDrop(el.DataContext, info))
			{
				e.Effects = DragDropEffects.None;
			}
			else
			{
				e.Effects = DragDropEffects.Move;
				e.Handled = true;
			}
		}

		private static void OnDrop(object sender, DragEventArgs e)
		{
			FrameworkElement el;
			if (dragsource == null) return;
			// The adorner is removed before the drop logic runs, so it is already gone by the time
			// the target updates.
			Hide();

			el = sender as FrameworkElement;
			if (info != null)
			{
				info.DropPoint = e.GetPosition(el);

				// Turns the viewport point into content coordinates: a drop at (10, 20) in a
				// viewer scrolled down by 300 yields (10, 320).
				if (el is ScrollViewer) info.DropPoint = info.DropPoint.Shift(el.Cast<ScrollViewer>().ContentHorizontalOffset, el.Cast<ScrollViewer>().ContentVerticalOffset);
				if (DragDropCastHelper.CanDrop(el.DataContext, info))
				{
					DragDropCastHelper.Drop(el.DataContext, info);
					e.Handled = true;
				}
			}
		}

		#endregion

		#region IsDragSource

		/// <summary>
		/// The RoutingStrategy property decides which of the two subscribed handlers starts the
		/// drag: Tunnel uses the preview event and Bubble, the default, uses the bubbling one.
		/// </summary>
		private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StartDragEvent.SetEnabled(d, true);
			StartDragEvent.AddPreviewDragInitiatedHandler(d, PreviewDragInitiated);
			StartDragEvent.AddDragInitiatedHandler(d, DragInitiated);
		}

		private static void DragInitiated(object sender, RoutedEventArgs e)
		{
			if (GetRoutingStrategy(sender as DependencyObject) != RoutingStrategy.Bubble) return;
			StartDrag(sender.Cast<FrameworkElement>());
			e.Handled = true;
		}

		private static void PreviewDragInitiated(object sender, RoutedEventArgs e)
		{
			if (GetRoutingStrategy(sender as DependencyObject) != RoutingStrategy.Tunnel) return;
			StartDrag(sender.Cast<FrameworkElement>());
			e.Handled = true;
		}

		/// <summary>
		/// DoDragDrop blocks until the user drops or cancels, so the code after it is the
		/// end-of-drag cleanup. When the DataContext yields no DragInfo, no drag takes place, but
		/// AllowDrop and IsDragging are still restored.
		/// </summary>
		private static void StartDrag(FrameworkElement source)
		{
			if (drag) return;
			drag = true;

			dragsource = source;
			window = Window.GetWindow(dragsource);
			dropAllowed = window.AllowDrop;
			// Turning AllowDrop on for the window makes it raise DragEnter and DragOver, so the
			// adorner can follow the pointer even outside drop targets.
			window.AllowDrop = true;

			dragStartPoint = Mouse.GetPosition(window);
			elementStartPosition = Mouse.GetPosition(dragsource);

			info = DragDropCastHelper.GetDragData(dragsource.DataContext);

			if (info != null)
			{
				SetIsDragging(dragsource, true);

				window.DragEnter += OnDragEnter;
				window.DragOver += OnWindowDragOver;
				window.DragLeave += OnDragLeave;
				try
				{
					// DragInfo itself is passed as the data object, so drop targets read it back
					// from the static field instead of from the event's data.
					DragDrop.DoDragDrop(dragsource, info, DragDropEffects.All);
					Hide();
				} catch (Exception exception)
				{
					// A failed drag is logged rather than rethrown, so the handler unsubscription
					// and state reset below still run.
					LogSessions.Main.LogException("in DrapDropController.StartDrag", exception);
				}

				window.DragEnter -= OnDragEnter;
				window.DragOver -= OnWindowDragOver;
				window.DragLeave -= OnDragLeave;
				info = null;
			}

			window.AllowDrop = dropAllowed;
			SetIsDragging(dragsource, false);
			drag = false;
		}

		private static void OnDragEnter(object sender, DragEventArgs e)
		{
			SetDragAdornerPosition(e.GetPosition(window));
			e.Effects = DragDropEffects.All;

			e.Handled = true;
		}

		private static void OnWindowDragOver(object sender, DragEventArgs e)
		{
			SetDragAdornerPosition(e.GetPosition(window));
			// Only reached when no drop target marked the event handled, so the cursor shows that
			// a drop is not possible here.
			e.Effects = DragDropEffects.None;
			e.Handled = true;
		}

		private static void OnDragLeave(object sender, DragEventArgs e)
		{
			e.Handled = true;
		}

		#endregion

		#region Drag Adorner

		/// <summary>
		/// Creates the adorner the first time a position arrives, in the adorner layer of the
		/// window's content. With no template it returns early and tries again on the next event.
		/// Example: pointer at (300, 200), start (100, 150), element offset X 40 and adorner width
		/// 80 give X = 300 − 100 + 40 − 40 = 200, while Y = 65 + adornerOffset.Y + 15.
		/// </summary>
		private static void SetDragAdornerPosition(Point point)
		{
			if (adorner == null)
			{
				if (GetAdornerTemplate(dragsource, info) == null) return;

				var layer = AdornerLayer.GetAdornerLayer(window.Content as FrameworkElement);
				adorner = new DraggedAdorner(dragsource.DataContext, GetAdornerTemplate(dragsource, info), dragsource,
					layer);
			}

			var X = point.X - dragStartPoint.X + elementStartPosition.X - adorner.ActualWidth / 2;
			var Y = point.Y - dragStartPoint.Y + adornerOffset.Y + 15;

			adorner.SetPosition(X, Y);
		}

		private static void Hide()
		{
			if (adorner != null)
			{
				adorner.Detach();
				// Clearing the reference lets the next drag build a fresh adorner.
				adorner = null;
			}
		}

		#endregion

		private static DataTemplate GetAdornerTemplate(DependencyObject d, DragInfo dragInfo)
		{
			// A converter on the source takes precedence over the fixed AdornerTemplate, so the
			// template can depend on the dragged data.
			return GetAdornerTemplateConverter(d) != null ? GetAdornerTemplateConverter(d).Convert(dragInfo) : GetAdornerTemplate(d);
		}

		#endregion
	}

	public class DragInfo
	{
		#region Fields

		/// <summary>
		/// Entries are keyed by type: AddData uses the compile-time T and AddDataAndCast the
		/// runtime type, so the same object can end up under different keys.
		/// </summary>
		public Dictionary<Type, object> Datas;
		public Point DropPoint;

		#endregion

		#region Methods

		#region Data

		public T GetData<T>()
		{
			// Matches by value type, not by key, and returns the first match in dictionary
			// enumeration order. For a reference type T, it returns null when nothing matches.
			return (T)Datas.FirstOrDefault(kv => kv.Value is T).Value;
		}

		public DragInfo AddData<T>(T data)
		{
			Datas.AddOrSet(typeof(T), data);
			return this;
		}

		public void AddDataAndCast(object data)
		{
			if (data != null) Datas.AddOrSet(data.GetType(), data);
		}

		public IEnumerable<IDependsOnDropTarget> GetDatasDependantOnDropTarget()
		{
			// Lets entries react to the current target on each DragOver before the drop check
			// runs.
			return Datas.Values.OfType<IDependsOnDropTarget>();
		}

		#endregion

		#endregion
	}

	#region Border

	[ProtoBuf.ProtoContract]
	[Serializable]
	public class BorderOptions : IHasIsDefault
	{
		[ProtoBuf.ProtoMember(1, IsRequired = true)] public double EdgeValue;

		[ProtoBuf.ProtoMember(2)] public string Brush;

		[ProtoBuf.ProtoMember(3)] public BorderTypes BorderType;

		public bool IsDefault()
		{
			// A default border has a zero edge value, a blank brush and the Outer type.
			return EdgeValue.IsAlmostZero() && string.IsNullOrWhiteSpace(Brush) && BorderType == BorderTypes.Outer;
		}
	}

	/// <summary>
	/// The thickness a border draws, kept out of BorderOptions, whose members protobuf-net reflects.
	/// </summary>
	public static class BorderOptionsThickness
	{
		extension(BorderOptions options)
		{
			public Thickness BorderThickness
			{
				get
				{
					// Create's flags follow the sides as the cases use them (left, top, right,
					// bottom), and the selected sides are scaled by EdgeValue. Inner and NoBoder
					// draw no thickness, and an unlisted enum value throws.
					switch (options.BorderType)
					{
						case BorderTypes.All:
						case BorderTypes.Outer:
							return ThicknessHelper.Create(true, true, true, true)
								.Multiply(options.EdgeValue);
						case BorderTypes.BottomOnly:
							return ThicknessHelper.Create(false, false, false, true).Multiply(options.EdgeValue);
						case BorderTypes.LeftOnly:
							return ThicknessHelper.Create(true, false, false, false).Multiply(options.EdgeValue);
						case BorderTypes.RightOnly:
							return ThicknessHelper.Create(false, false, true, false).Multiply(options.EdgeValue);
						case BorderTypes.TopOnly:
							return ThicknessHelper.Create(false, true, false, false).Multiply(options.EdgeValue);
						case BorderTypes.Inner:
						case BorderTypes.NoBoder:
							return new Thickness();
						default:
							throw new ArgumentOutOfRangeException(nameof(options.BorderType));
					}
				}
			}
		}
	}

	#endregion
}
