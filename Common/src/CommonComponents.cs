/*
 * Attached properties that add behaviour to WPF elements from markup. AnimationHelper tags an
 * animation timeline with a Guid and, once an element loads, fades its Opacity to 1.
 * DoubleClickHelper turns on its mouse handler when a Command or DoubleClickObserver is set; on a
 * double press it runs the command, then notifies the observer. EventToCommand waits for Loaded,
 * then attaches one handler for the chosen event, and that handler runs the command only if
 * CanExecute allows. ExpanderStateSaver applies an Expander's stored IsExpanded value and saves
 * the value again on each later toggle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Common
{
  /// <summary>
  ///   Animates Opacity to 1.0 when a FrameworkElement is loaded.
  /// </summary>
  public static partial class AnimationHelper
  {
    /// <summary>
    /// Attached Guid that defaults to Guid.Empty. Timelines are DependencyObjects, so WithSessionId
    /// can store it on them and GetGuid can read it back.
    /// </summary>
    public static readonly DependencyProperty
      GuidProperty = DependencyProperty.RegisterAttached(
        "Guid",
        typeof (Guid),
        typeof (AnimationHelper),
        new PropertyMetadata(Guid.Empty));

    public static Guid GetGuid(DependencyObject obj)
    {
      return (Guid)obj.GetValue(GuidProperty);
    }

    public static void SetGuid(DependencyObject obj, Guid value)
    {
      obj.SetValue(GuidProperty, value);
    }

    /// <summary>
    /// Returns the same instance it was given, so the tag can be added inline where an animation is
    /// built, for example new DoubleAnimation(...).WithSessionId(id).
    /// </summary>
    public static T WithSessionId<T>(this T anim, Guid sessionId) where T: AnimationTimeline
    {
      SetGuid(anim, sessionId);
      return anim;
    }
  }

  public static partial class AnimationHelper
  {
    /// <summary>
    /// AnimateOpacity creates an opacity animation and runs it on the control. This helper is used to animate the opacity on control load.
    /// </summary>
    public static readonly DependencyProperty
      AnimateOpacityOnLoadedProperty = DependencyProperty.RegisterAttached(
        "AnimateOpacityOnLoaded",
        typeof(bool),
        typeof(AnimationHelper),
        new PropertyMetadata(false, (a, b) =>
        {
          // Only a change to true attaches the Loaded handler. Setting the value back to false
          // leaves that handler in place.
          if ((bool) b.NewValue)
          {
            // The cast throws if this property is attached to something that is not a
            // FrameworkElement.
            var el = (FrameworkElement) a;
            // This runs on every Loaded event, including when the element is added to the tree
            // again. HoldEnd keeps Opacity at 1 after the animation ends instead of letting it go
            // back to the style value.
            el.Loaded += (s, e1) => el.AnimateOpacity(1, 150, null, FillBehavior.HoldEnd, null, 0); // Animate Opacity from 0 (from opacity style) to 1.
          }
        }));

    public static bool GetAnimateOpacityOnLoaded(DependencyObject obj)
    {
      return (bool)obj.GetValue(AnimateOpacityOnLoadedProperty);
    }

    public static void SetAnimateOpacityOnLoaded(DependencyObject obj, bool value)
    {
      obj.SetValue(AnimateOpacityOnLoadedProperty, value);
    }
  }

  /// <summary>
  /// DoubleClickHelper fires a command when double clicking on a UIElement.
  /// </summary>
  public class DoubleClickHelper
  {
    public static readonly DependencyProperty
      CommandProperty = DependencyProperty.RegisterAttached(
      "Command", 
      typeof (ICommand), 
      typeof (DoubleClickHelper), 
      new PropertyMetadata(null, (a,b) =>
      { 
        // Clearing the command does not turn Enabled off. Any handler already attached stays,
        // finds no command, and skips it.
        if (b.NewValue == null)
        {
          return; 
        }

        // Enabled's change callback only runs on a real change, so this check means handlers are
        // attached once, the first time a command or observer appears.
        if (GetEnabled(a) == false)
        {
          SetEnabled(a, true);
        }
      }));

    public static readonly DependencyProperty
      CommandParameterProperty = DependencyProperty.RegisterAttached(
      "CommandParameter",
      typeof(object),
      typeof(DoubleClickHelper),
      new PropertyMetadata(null));

    public static readonly DependencyProperty
      EnabledProperty = DependencyProperty.RegisterAttached(
        "Enabled",
        typeof(bool),
        typeof(DoubleClickHelper),
        new PropertyMetadata(false, (a, b) =>
        {
          // Setting false does nothing, so handlers attached earlier keep running.
          if (!(bool)b.NewValue)
          {
            return;
          }

          var el = (FrameworkElement)a;

          // ByRightClick is read only at this moment. It must already be set when Enabled becomes
          // true, because changing it later does not move the handler to the other button.
          if (GetByRightClick(a))
          {
            el.PreviewMouseRightButtonDown += (s, e1) =>
            {
              // ClickCount is 2 only on the second press of a double click. A third quick press
              // has ClickCount 3 and is ignored.
              if (e1.ClickCount == 2)
              {
                var func = GetCommand(el);
                if (func != null)
                {
                  // The command runs without a CanExecute check, unlike
                  // EventToCommand.RaiseAction.
                  func.Execute(GetCommandParameter(el));
                }

                // Both may fire on one double press: the command first, then the observer.
                var doubleClickCommand = GetDoubleClickObserver(el);
                if (doubleClickCommand != null)
                {
                  doubleClickCommand.OnDoubleClick();
                }

                // Marking the preview event handled also marks the paired bubbling MouseDown event
                // handled, so the element and its children do not act on the second press.
                e1.Handled = true;
              }
            };
            return;
          }

          // Left-button path, used when ByRightClick is false. It works the same way as the
          // right-button handler above.
          el.PreviewMouseLeftButtonDown += (s, e1) =>
          {
            if (e1.ClickCount == 2)
            {
              var func = GetCommand(el);
              if (func != null)
              {
                func.Execute(GetCommandParameter(el));
              }

              var doubleClickCommand = GetDoubleClickObserver(el);
              if (doubleClickCommand != null)
              {
                doubleClickCommand.OnDoubleClick();
              }

              e1.Handled = true;
            }
          };
        }));

    public static readonly DependencyProperty
      DoubleClickObserverProperty = DependencyProperty.RegisterAttached(
      "DoubleClickObserver",
      typeof(IDoubleClickObserver),
      typeof(DoubleClickHelper),
      new PropertyMetadata(null, (a, b) =>
      {
        // A non-null observer turns Enabled on in the same way a Command does, so an observer
        // alone is enough to get double-click notifications.
        if (b.NewValue == null)
        {
          return;
        }

        if (GetEnabled(a) == false)
        {
          SetEnabled(a, true);
        }
      }));

    /// <summary>
    /// Defaults to false, which means the left button.
    /// </summary>
    public static readonly DependencyProperty
      ByRightClickProperty = DependencyProperty.RegisterAttached(
      "ByRightClick",
      typeof(bool),
      typeof(DoubleClickHelper),
      new PropertyMetadata(false));

    public static ICommand GetCommand(DependencyObject obj)
    {
      return (ICommand)obj.GetValue(CommandProperty);
    }

    public static void SetCommand(DependencyObject obj, ICommand value)
    {
      obj.SetValue(CommandProperty, value);
    }

    public static object GetCommandParameter(DependencyObject obj)
    {
      return obj.GetValue(CommandParameterProperty);
    }

    public static void SetCommandParameter(DependencyObject obj, object value)
    {
      obj.SetValue(CommandParameterProperty, value);
    }

    public static bool GetEnabled(DependencyObject obj)
    {
      return (bool)obj.GetValue(EnabledProperty);
    }

    public static void SetEnabled(DependencyObject obj, bool value)
    {
      obj.SetValue(EnabledProperty, value);
    }

    public static IDoubleClickObserver GetDoubleClickObserver(DependencyObject obj)
    {
      return (IDoubleClickObserver)obj.GetValue(DoubleClickObserverProperty);
    }

    public static void SetDoubleClickObserver(DependencyObject obj, IDoubleClickObserver value)
    {
      obj.SetValue(DoubleClickObserverProperty, value);
    }

    public static bool GetByRightClick(DependencyObject obj)
    {
      return (bool)obj.GetValue(ByRightClickProperty);
    }

    public static void SetByRightClick(DependencyObject obj, bool value)
    {
      obj.SetValue(ByRightClickProperty, value);
    }
  }

  /// <summary>
  /// EventToCommand fires a command when a chosen mouse or focus event is raised on a FrameworkElement
  /// </summary>
  public class EventToCommand
  {
    public static readonly DependencyProperty 
      CommandProperty = DependencyProperty.RegisterAttached(
      "Command",
      typeof(ICommand),
      typeof(EventToCommand),
      new PropertyMetadata(null, (a, b) =>
      {
        var el = a as FrameworkElement;
        // Subscribes only when the command first changes from null to a value. Replacing one
        // command with another needs no new subscription, because the handlers read GetCommand
        // when the event fires.
        if (el != null && b.OldValue == null && (b.NewValue != null && GetSubscribed(el) == false))
        {
          // Handlers are attached at Loaded rather than now, so an EventType set in the same
          // markup is already in effect whatever order the attributes are applied in.
          el.Loaded += (s, e) =>
          {
            // Skips wiring if the command was cleared before load. The Subscribed check stops a
            // repeated Loaded event from adding a second handler.
            if (GetCommand(el) == null || GetSubscribed(el))
            {
              return;
            }

            // Set before attaching, so a later Loaded returns at the guard above.
            SetSubscribed(el, true);

            // Now depending on whether we're listening for mouse or keyboard, attach that to the control. One or the other.
            switch (GetEventType(el))
            {
              case EventToCommandEventTypes.MouseEnter:
                // The sender is el, so the command and parameter are read when the event fires,
                // and changes made after load take effect.
                el.MouseEnter += (a_, b_) => RaiseAction(GetCommand(a_ as UIElement), GetCommandParameter(a_ as UIElement));
                break;
              case EventToCommandEventTypes.MouseLeftButtonDown:
                el.MouseLeftButtonDown += (a_, b_) => RaiseAction(GetCommand(a_ as UIElement), GetCommandParameter(a_ as UIElement));
                break;
              case EventToCommandEventTypes.MouseLeave:
                el.MouseLeave += (a_, b_) => RaiseAction(GetCommand(a_ as UIElement), GetCommandParameter(a_ as UIElement));
                break;
              case EventToCommandEventTypes.LostFocus:
                // PreviewLostKeyboardFocus tunnels through el, so this also fires when a
                // descendant of el loses keyboard focus.
                el.PreviewLostKeyboardFocus += (a_, b_) => RaiseAction(GetCommand(a_ as UIElement), GetCommandParameter(a_ as UIElement));
                break;
            }
          };
        }
      })); // This can fire a command on mouse enter (could be used for an IsSelected for example) or mouse left button down (to act as a selection or whatever).

    /// <summary>
    /// An element that sets only Command listens for MouseEnter.
    /// </summary>
    public static readonly DependencyProperty 
      EventTypeProperty = DependencyProperty.RegisterAttached(
      "EventType",
      typeof(EventToCommandEventTypes),
      typeof(EventToCommand),
      new PropertyMetadata(EventToCommandEventTypes.MouseEnter));

    public static readonly DependencyProperty 
      CommandParameterProperty = DependencyProperty.RegisterAttached(
      "CommandParameter",
      typeof(object),
      typeof(EventToCommand),
      new PropertyMetadata(null)); // Parameter, such as MetroItemViewModel

    /// <summary>
    /// Per-element flag recording that the Loaded step has attached its handler.
    /// </summary>
    public static readonly DependencyProperty 
      SubscribedProperty = DependencyProperty.RegisterAttached(
      "Subscribed",
      typeof(bool),
      typeof(EventToCommand),
      new PropertyMetadata(false));

    public static ICommand GetCommand(DependencyObject obj)
    {
      return (ICommand)obj.GetValue(CommandProperty);
    }

    public static void SetCommand(DependencyObject obj, ICommand value)
    {
      obj.SetValue(CommandProperty, value);
    }

    public static EventToCommandEventTypes GetEventType(DependencyObject obj)
    {
      return (EventToCommandEventTypes)obj.GetValue(EventTypeProperty);
    }

    public static void SetEventType(DependencyObject obj, EventToCommandEventTypes value)
    {
      obj.SetValue(EventTypeProperty, value);
    }

    public static object GetCommandParameter(DependencyObject obj)
    {
      return obj.GetValue(CommandParameterProperty);
    }

    public static void SetCommandParameter(DependencyObject obj, object value)
    {
      obj.SetValue(CommandParameterProperty, value);
    }

    public static bool GetSubscribed(DependencyObject obj)
    {
      return (bool)obj.GetValue(SubscribedProperty);
    }

    public static void SetSubscribed(DependencyObject obj, bool value)
    {
      obj.SetValue(SubscribedProperty, value);
    }

    private static void RaiseAction(ICommand command, object obj)
    {
      // A null command, or one whose CanExecute returns false for this parameter, is skipped
      // quietly.
      if (command != null && command.CanExecute(obj))
      {
        command.Execute(obj);
      }
    }
  }

  /// <summary>
  /// This helper is used to save the expander state for the AsyncWorkspace navigation panel.
  /// When you collapse or expand an expander, its state is saved.
  /// </summary>
  public class ExpanderStateSaver
  {
    /// <summary>
    /// Holds the stored state. Each toggle writes the state back here and calls Save.
    /// </summary>
    readonly IExpanderStateConfig _expanderConfig;

    /// <summary>
    /// Opens the expander in its stored state, then saves each later change.
    /// </summary>
    public ExpanderStateSaver(Expander expander, IExpanderStateConfig expanderConfig)
    {
      _expanderConfig = expanderConfig;
      // The stored state is applied before the handlers are attached, so loading it does not raise
      // an Expanded or Collapsed event that would save the value again straight away.
      expander.IsExpanded = expanderConfig.IsExpanded;
      expander.Collapsed += ExpanderCollapsed;
      expander.Expanded += ExpanderExpanded;
    }

    private void ExpanderCollapsed(object s, RoutedEventArgs e)
    {
      // Each collapse saves at once. Expanding saves in the same way below.
      _expanderConfig.IsExpanded = false;
      _expanderConfig.Save();
    }

    private void ExpanderExpanded(object s, RoutedEventArgs e)
    {
      _expanderConfig.IsExpanded = true;
      _expanderConfig.Save();
    }
  }
}
