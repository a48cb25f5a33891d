/*
 * A templated WPF control that shows contracted content with a popup for expanded content, keeping
 * IsExpanded in step with the template's toggle button and popup. OnApplyTemplate hooks both
 * template parts. After that, checking the button sets IsExpanded true, while unchecking it or the
 * popup closing sets it false. The class itself never opens or closes anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace ZenreVex.Common
{
	public class PopupableDialog : Control
	{
		public PopupableDialog()
		{
		}

		/// <summary>
		/// There is no property-changed callback, so setting IsExpanded from code only stores the
		/// value.
		/// </summary>
		public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
			nameof(IsExpanded), 
			typeof(bool), 
			typeof(PopupableDialog), 
			new PropertyMetadata(false));

		public static readonly DependencyProperty ContractContentProperty = DependencyProperty.Register(
			nameof(ContractContent), 
			typeof(object), 
			typeof(PopupableDialog),
			new PropertyMetadata(null));

		public static readonly DependencyProperty ExpandedContentProperty =
			DependencyProperty.Register(
				nameof(ExpandedContent), 
				typeof(object), 
				typeof(PopupableDialog), 
				new PropertyMetadata(null));

		/// <summary>
		/// Defaults to 4.0 and is only stored here; this class never reads it.
		/// </summary>
		public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(
			nameof(VerticalOffset), 
			typeof(double), 
			typeof(PopupableDialog), 
			new PropertyMetadata(4.0));

		public static readonly DependencyProperty IsHighLightedProperty =
			DependencyProperty.Register(
				nameof(IsHighLighted),
				typeof(bool),
				typeof(PopupableDialog),
				new PropertyMetadata(false));

		/// <summary>
		/// Looked up by name on each access; returns null if the template lacks the part or is not
		/// yet applied.
		/// </summary>
		private Popup Popup => GetTemplateChild("PART_Popup") as Popup;
		private ToggleButton ToggleButton => GetTemplateChild("PART_ToggleButton") as ToggleButton;

		public bool IsExpanded
		{
			get => (bool)GetValue(IsExpandedProperty);
			set => SetValue(IsExpandedProperty, value);
		}

		public object ContractContent
		{
			get => GetValue(ContractContentProperty);
			set => SetValue(ContractContentProperty, value);
		}

		public object ExpandedContent
		{
			get => GetValue(ExpandedContentProperty);
			set => SetValue(ExpandedContentProperty, value);
		}

		public double VerticalOffset
		{
			get => (double)GetValue(VerticalOffsetProperty);
			set => SetValue(VerticalOffsetProperty, value);
		}	
		
		public bool IsHighLighted
		{
			get => (bool)GetValue(IsHighLightedProperty);
			set => SetValue(IsHighLightedProperty, value);
		}		

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// The template must supply both parts, or these subscriptions throw.
			Popup.Closed += Popup_Closed;
			ToggleButton.Checked += OnOpenToggleButton;
			ToggleButton.Unchecked += OnClosedToggleButton;
		}

		/// <summary>
		/// Runs however the popup closes, so IsExpanded turns false even when the toggle button
		/// stays checked.
		/// </summary>
		private void Popup_Closed(object sender, EventArgs e)
		{
			IsExpanded = false;
		}

		private void OnOpenToggleButton(object sender, RoutedEventArgs e)
		{
			IsExpanded = true;
		}

		private void OnClosedToggleButton(object sender, RoutedEventArgs e)
		{
			IsExpanded = false;
		}
	}
}
