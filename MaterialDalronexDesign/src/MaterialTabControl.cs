/*
 * A WPF tab control that draws a selection marker along the tab strip and animates tab switches.
 * When the selection changes, OnSelectionChanged slides and fades the content host out, lets the
 * base class swap the content, and then slides and fades it back in. The SelectionChanged handler,
 * attached once the control has loaded, then moves the marker to the new tab's layout slot. A tab
 * whose container has not loaded yet is grown from zero width or height before the marker moves.
 * The marker is found in the template by OnApplyTemplate and is shared by every positioning
 * method.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Material styled tab control
    /// </summary>
    public class MaterialTabControl : TabControl, IMaterialItemsControl
    {
        #region Dependency properties
        /// <summary>
        /// Length in milliseconds of the marker's margin and size animations in
        /// AnimateSelectionMarker; defaults to 300.
        /// </summary>
        public static readonly DependencyProperty SelectionSwitchAnimDurationMsProperty = DependencyProperty.Register("SelectionSwitchAnimDurationMs", typeof(int), typeof(MaterialTabControl), new PropertyMetadata(300));
        public static readonly DependencyProperty SelectionMarkerBrushProperty = DependencyProperty.Register("SelectionMarkerBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(Brushes.LightGray));
        public static readonly DependencyProperty IsContentSwitchAnimatedProperty = DependencyProperty.Register("IsContentSwitchAnimated", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));
        public static readonly DependencyProperty HeaderBackgroundBrushProperty = DependencyProperty.Register("HeaderBackgroundBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ContentBackgroundBrushProperty = DependencyProperty.Register("ContentBackgroundBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));
        public static readonly DependencyProperty HeaderSeparatorBrushProperty = DependencyProperty.Register("HeaderSeparatorBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(null));
        /// <summary>
        /// Although named as a corner radius, the value is stored as a Thickness, with an empty
        /// Thickness by default.
        /// </summary>
        public static readonly DependencyProperty HeaderCornerRadiusProperty = DependencyProperty.Register("HeaderCornerRadius", typeof(Thickness), typeof(MaterialTabControl), new PropertyMetadata(new Thickness()));
        /// <summary>
        /// Defaults to 4.0; nothing in this class reads it, so it only reaches the marker through
        /// the template.
        /// </summary>
        public static readonly DependencyProperty SelectionMarkerSizeProperty = DependencyProperty.Register("SelectionMarkerSize", typeof(double), typeof(MaterialTabControl), new PropertyMetadata(4.0));
        /// <summary>
        /// Read by AnimateSelectionContainer; when false, a newly loaded tab appears at full size
        /// at once.
        /// </summary>
        public static readonly DependencyProperty EnableTabCreationAnimationProperty = DependencyProperty.Register("EnableTabCreationAnimation", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));
        #endregion

        /// <summary>
        /// Filled from the template part PART_SelectionMarker; it stays null if the template lacks
        /// that part.
        /// </summary>
        private Rectangle selectionMarker = null;
        /// <summary>
        /// Base duration in milliseconds for content switching: the slide-out uses half (75) and
        /// the slide-in the full 150.
        /// </summary>
        private const int ANIM_DURATION = 150;
        /// <summary>
        /// Starts at 0 and is updated after every selection change, so the next change can tell
        /// which way to slide.
        /// </summary>
        private int oldSelectedIndex = 0;
        private bool isContentSwitchDirectionToTheRight = false;

        static MaterialTabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialTabControl), new FrameworkPropertyMetadata(typeof(MaterialTabControl)));
        }

        /// <summary>
        /// Looked up again from the template on every access rather than cached.
        /// </summary>
        private ContentPresenter contentPresenter { get { return GetTemplateChild("PART_SelectedContentHost") as ContentPresenter; } }
        
        /// <summary>
        /// Gets or sets whether to animate newly created tabs
        /// </summary>
        public bool EnableTabCreationAnimation { get { return (bool) GetValue(EnableTabCreationAnimationProperty); } set { SetValue(EnableTabCreationAnimationProperty, value); }}

        public double SelectionMarkerSize { get { return (double) GetValue(SelectionMarkerSizeProperty); } set { SetValue(SelectionMarkerSizeProperty, value); }}

        public int SelectionSwitchAnimDurationMs { get { return (int) GetValue(SelectionSwitchAnimDurationMsProperty); } set { SetValue(SelectionSwitchAnimDurationMsProperty, value); }}

        public Brush SelectionMarkerBrush { get { return (Brush) GetValue(SelectionMarkerBrushProperty); } set { SetValue(SelectionMarkerBrushProperty, value); }}

        public bool IsContentSwitchAnimated { get { return (bool) GetValue(IsContentSwitchAnimatedProperty); } set { SetValue(IsContentSwitchAnimatedProperty, value); }}

        public Brush HeaderBackgroundBrush { get { return (Brush) GetValue(HeaderBackgroundBrushProperty); } set { SetValue(HeaderBackgroundBrushProperty, value); }}

        public Brush ContentBackgroundBrush { get { return (Brush) GetValue(ContentBackgroundBrushProperty); } set { SetValue(ContentBackgroundBrushProperty, value); }}

        public Brush HeaderSeparatorBrush { get { return (Brush) GetValue(HeaderSeparatorBrushProperty); } set { SetValue(HeaderSeparatorBrushProperty, value); }}

        public Thickness HeaderCornerRadius { get { return (Thickness) GetValue(HeaderCornerRadiusProperty); } set { SetValue(HeaderCornerRadiusProperty, value); }}


        /// <summary>
        /// The selection handler is attached only on Loaded, so selection changes made while the
        /// control is being built don't start marker animations.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Loaded += (_, __) =>
            {
                SelectionChanged += MaterialTabControl_SelectionChanged;
                // Places the marker without animation on its first show, because no earlier
                // position exists to animate from.
                repositionMarker();
            };
        }

        /// <summary>
        /// The marker is aligned to the start edge so that its Margin alone places it: Left for
        /// horizontal strips, Top for a strip docked Left. A strip docked Right leaves the
        /// template's alignment as it is.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            selectionMarker = GetTemplateChild("PART_SelectionMarker") as Rectangle;

            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
            {
                if (selectionMarker != null)
                    (selectionMarker).HorizontalAlignment = HorizontalAlignment.Left;
            }
            else if (TabStripPlacement == Dock.Left)
            {
                if (selectionMarker != null)
                    (selectionMarker).VerticalAlignment = VerticalAlignment.Top;
            }
        }

        /// <summary>
        /// Called when item container is prepared to be displayed in this control (assigned with the item from collection)
        /// </summary>
        /// <param name="element"></param>
        /// <param name="item"></param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Only the selected item's container matters for the marker. Its layout slot is valid
            // only once it has loaded, so positioning waits for that Loaded event.
            if (object.Equals(item, SelectedItem))
                GetSelectedTabItem().Loaded += MaterialTabControl_ContainerLoaded;
        }

        private void MaterialTabControl_ContainerLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so it positions the marker only once per container.
            repositionMarker();
            (sender as FrameworkElement).Loaded -= MaterialTabControl_ContainerLoaded;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The content animates only after the control has loaded, when animation is enabled
            // and when an item was selected before. Otherwise the switch happens at once.
            if (IsLoaded && IsContentSwitchAnimated && oldSelectedIndex != -1)
            {
                // A cleared selection has no new content to slide in, so it switches without
                // animation.
                if (SelectedIndex == -1)
                {
                    base.OnSelectionChanged(e);
                    oldSelectedIndex = SelectedIndex;
                    return;
                }
                // Example: moving from index 0 to index 2 gives 0 - 2 < 0, so shiftX = 50. The old
                // content slides from 0 to -50, and the new content then enters from 100 back to
                // 0, so moving to a later tab scrolls the content leftward.
                int shiftX = oldSelectedIndex - SelectedIndex < 0 ? 50 : -50;
                contentPresenter.AnimateOpacity(ANIM_DURATION / 2, 1, 0d, new ExponentialEase { EasingMode = EasingMode.EaseIn }, FillBehavior.HoldEnd);
                // base.OnSelectionChanged runs in the completion callback, so the base control
                // updates the shown content only after the old content has slid out of view.
                AnimateContainerContent(contentPresenter, 0, -shiftX, () => {
                    base.OnSelectionChanged(e);
                    AnimateContainerContent(contentPresenter, 2 * shiftX, 0, null, ANIM_DURATION, EasingMode.EaseOut);
                    contentPresenter.AnimateOpacity(ANIM_DURATION, 0, 1, new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.HoldEnd);
                }, ANIM_DURATION / 2, EasingMode.EaseOut);
                // Recorded at once, before the deferred callback runs, so a quick second change
                // still compares against this selection.
                oldSelectedIndex = SelectedIndex;
            }
            else
            {
                base.OnSelectionChanged(e);
                oldSelectedIndex = SelectedIndex;
            }
        }

        /// <summary>
        /// Sets the marker's size and offset directly from the selected tab's layout slot, without
        /// animation.
        /// </summary>
        private void repositionMarker()
        {
            // If there`re no autt tabs, then return.
            if (SelectedItem == null)
                return;

            var selectedTabItem = GetSelectedTabItem();
            if (selectedTabItem == null)
                return;

            var selectedItemBounds = LayoutInformation.GetLayoutSlot(selectedTabItem);

            // Dock.Right has no case, so with that placement the marker is left unchanged.
            switch (TabStripPlacement)
            {
                case Dock.Top:
                case Dock.Bottom:
                    {
                        selectionMarker.Width = selectedItemBounds.Width;
                        selectionMarker.Margin = new Thickness(selectedItemBounds.Left, 0, 0, 0);
                        break;
                    }
                case Dock.Left:
                    {
                        selectionMarker.Height = selectedItemBounds.Height;
                        selectionMarker.Margin = new Thickness(0, selectedItemBounds.Top, 0, 0);
                        break;
                    }
            }
        }

        /// <summary>
        /// If the tab is already loaded, the marker simply animates to it. Otherwise, the marker
        /// move waits until the tab has loaded and its layout slot is known.
        /// </summary>
        private void MaterialTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (selectionMarker == null) return;

            if (SelectedItem == null)
                return; // No selected items.
            var selectedTabItem = GetSelectedTabItem();
            if (selectedTabItem == null)
                return; // Something weird happened. Selected item == null, but the TabItem is not found.

            if (selectedTabItem.IsLoaded)
                AnimateSelectionMarker();
            else
            {
                // Gives a tab that has not loaded yet a starting layout offset before it appears.
                selectedTabItem.LayoutTransform = new TranslateTransform(-150, 0);
                // While ItemsControlExentensions reports that an item is being moved, the grow
                // animation is skipped and only the marker moves. When EnableTabCreationAnimation
                // is false, AnimateSelectionContainer returns without calling its callback, so the
                // marker then does not animate on that load.
                if (!ItemsControlExentensions.GetIsMovingItem(this))
                    selectedTabItem.Loaded += (s, e1) =>
                    {
                        AnimateSelectionContainer(selectedTabItem, () => AnimateSelectionMarker());
                    };
                else
                {
                    selectedTabItem.Loaded += (s, e1) =>
                    {
                        AnimateSelectionMarker();
                    };
                }
                
            }
        }

        /// <summary>
        /// A default Rect (all zeros) means no bounds were given, and the selected tab's layout
        /// slot is used instead. A caller-supplied zero rectangle falls back the same way.
        /// </summary>
        public void AnimateSelectionMarker(Rect bounds= new Rect())
        {
            try
            {
                Rect curBounds = bounds != new Rect() ? bounds : LayoutInformation.GetLayoutSlot(GetSelectedTabItem());

                if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
                {
                    // FillBehavior.Stop releases the animated margin when it ends. The Completed
                    // handler then writes the final margin as a local value, so
                    // ShiftSelectionMarker and SetSelectionMarkerMargin can change it later.
                    var marginAnim = new ThicknessAnimation
                    {
                        To = new Thickness(curBounds.Left, 0, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop
                    };
                    marginAnim.Completed += (s, e) => selectionMarker.Margin = new Thickness(curBounds.Left, 0, 0, 0);
                    var widthAnim = new DoubleAnimation
                    {
                        To = curBounds.Width,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                    };
                    // An auto (NaN) width has no number to animate from, so the width grows from 0
                    // instead.
                    if (double.IsNaN(selectionMarker.Width))
                        widthAnim.From = 0;
                    selectionMarker.BeginAnimation(MarginProperty, marginAnim);
                    // A NaN target width is skipped, so only the position animates.
                    if (!double.IsNaN(curBounds.Width))
                        selectionMarker.BeginAnimation(WidthProperty, widthAnim);
                }
                else
                {
                    // Any placement other than Top or Bottom, Right included, moves the marker
                    // vertically using Top and Height.
                    var marginAnim = new ThicknessAnimation
                    {
                        To = new Thickness (0, curBounds.Top, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop
                    };
                    marginAnim.Completed += (s, e) => selectionMarker.Margin = new Thickness(0, curBounds.Top, 0, 0);

                    var heightAnim = new DoubleAnimation
                    {
                        To = curBounds.Height , 
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                    };
                    if (double.IsNaN(selectionMarker.Height))
                        heightAnim.From = 0;
                    selectionMarker.BeginAnimation(MarginProperty, marginAnim);
                    if (!double.IsNaN(curBounds.Height))
                        selectionMarker.BeginAnimation(HeightProperty, heightAnim);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reveals a tab by animating its MaxWidth (or MaxHeight for Left docking) from 0 up to its
        /// current actual size over 300 ms. It returns that animation, or null when creation
        /// animation is disabled or the strip is docked Right; in those cases onCompleted is never
        /// called.
        /// </summary>
        private AnimationTimeline AnimateSelectionContainer(TabItem tabItem, Action onCompleted = null)
        {
            if (!EnableTabCreationAnimation)
                return null;

            var transform = new TranslateTransform();
            tabItem.RenderTransform = transform;
            AnimationTimeline anim = null;
            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
            {
                anim = new DoubleAnimation
                {
                    From = 0,
                    To = tabItem.ActualWidth,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop
                };

                // After the animation stops, MaxWidth is set to infinity so the tab is no longer
                // capped at the width measured when the animation started.
                anim.Completed += (s, e) =>
                {
                    tabItem.MaxWidth = double.PositiveInfinity;
                    if (onCompleted != null)
                        onCompleted.Invoke();
                };
                tabItem.BeginAnimation(MaxWidthProperty, anim);
            }
            else if (TabStripPlacement == Dock.Left)
            {
                anim = new DoubleAnimation
                {
                    From = 0,
                    To = tabItem.ActualHeight,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop
                };

                anim.Completed += (s, e) =>
                {
                    tabItem.MaxHeight = double.PositiveInfinity;
                    if (onCompleted != null)
                        onCompleted.Invoke();
                };
                tabItem.BeginAnimation(MaxHeightProperty, anim);
            }
            return anim;
        }

        /// <summary>
        /// Gets the currently selected TabItem
        /// </summary>
        /// <returns>Selected TabItem or null if no item selected</returns>
        public TabItem GetSelectedTabItem()
        {
            // Returns null when no container has been generated for the selected item, or when
            // SelectedItem is null.
            return (ItemContainerGenerator.ContainerFromItem(SelectedItem) as TabItem);
        }

        public void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            // The flag is raised only for the duration of the move call and cleared straight
            // after.
            isContentSwitchDirectionToTheRight = true;
            ItemsControlExentensions.MoveItem(this, fromIndex, toIndex, finalSlotBounds);
            isContentSwitchDirectionToTheRight = false;
        }

        /// <summary>
        /// Moves the marker relative to its current margin. Right and bottom margins are reset to
        /// 0, e.g. a margin of (40,0,0,0) shifted by (10,0) becomes (50,0,0,0).
        /// </summary>
        public void ShiftSelectionMarker(double dx, double dy)
        {
            selectionMarker.Margin = new Thickness(selectionMarker.Margin.Left + dx, selectionMarker.Margin.Top + dy, 0, 0);
        }

        /// <summary>
        /// Sets an absolute marker position, unlike ShiftSelectionMarker, which adds to the current
        /// one.
        /// </summary>
        public void SetSelectionMarkerMargin(double left, double top)
        {
            selectionMarker.Margin = new Thickness(left, top, 0, 0);
        }

        /// <summary>
        /// Each call gives the element a new TranslateTransform, replacing any earlier one. The
        /// slide runs from 'from' to 'to' on X, and a duration of 0 means ANIM_DURATION (150 ms).
        /// </summary>
        private void AnimateContainerContent(UIElement item, double from, double to, Action onCompleted = null, int duration = 0, EasingMode easingMode = EasingMode.EaseInOut)
        {
            var transform = new TranslateTransform(from, 0);
            item.RenderTransform = transform;
            var anim = new DoubleAnimation(to, TimeSpan.FromMilliseconds(duration != 0 ? duration : ANIM_DURATION)) { EasingFunction = new ExponentialEase { EasingMode = easingMode } };
            if (onCompleted != null)
                anim.Completed += (s, e) => onCompleted.Invoke();
            transform.BeginAnimation(TranslateTransform.XProperty, anim);
        }
    }
}
