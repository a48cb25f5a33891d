/*
 * Builds the replayer window in code: the hand view on the left and a side panel of navigation
 * buttons, street buttons, card check boxes, paste, profile and mark buttons and the hand list,
 * all bound by path to the ReplayerViewModel set as DataContext. The hand view's own DataContext
 * follows CurrentHand, so changing hands swaps what it draws. On Loaded it may centre on the
 * mouse, records proportions that later resizing keeps, and starts the HUD if asked. Unloaded and
 * Closed both stop navigation, and Unloaded also disposes the HUD.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using Common;
using ZenreVex.Hud;
using ZenreVex.Poker;
using MaterialDalronexDesign;

namespace ZenreVex.Replayer
{
    public partial class ReplayerWindow : MaterialWindow
    {
        /// <summary>
        /// Fixed at construction and read only in the Loaded handler.
        /// </summary>
        private readonly bool shouldStartHud;

        /// <summary>
        /// The HUD flag is taken from the options once here and is not read again for this window.
        /// </summary>
        public static ReplayerWindow Create(ReplayerViewProps props, bool openNearMouse = true)
        {
            return new ReplayerWindow(new ReplayerViewModel(props), props.Options.ShowHud, openNearMouse);
        }

        public ReplayerWindow(ReplayerViewModel viewModel, bool shouldStartHud, bool openNearMouse)
        {
            // Must run first, since the bindings below target HandView and HandList, which it
            // creates.
            InitializeComponent();
            this.viewModel = viewModel;
            this.shouldStartHud = shouldStartHud;
            this.openNearMouse = openNearMouse;
            DataContext = viewModel;
            // These bindings have no Source, so they resolve against the DataContext set just
            // above.
            SetBinding(TitleProperty, new Binding("Title"));
            HandView.SetBinding(DataContextProperty, new Binding("CurrentHand"));

            var panel = new DockPanel { Width = 200 };
            var options = new StackPanel();
            DockPanel.SetDock(options, Dock.Top);
            var buttons = new WrapPanel();
            // Paths such as "Navigation.PlayCommand" go through Navigation, which raises a change
            // notice when replaced, so buttons follow a new navigator.
            buttons.SetBinding(VisibilityProperty, new Binding("ShowNavigation") { Converter = new BooleanToVisibilityConverter() });
            // Each pair is a caption and a command name on the navigation view model; these
            // buttons pass no parameter.
            foreach (var (text, command) in new[] { ("|<", "ResetCommand"), ("<", "PreviousActionCommand"), ("Play", "PlayCommand"), ("Stop", "StopCommand"), (">", "NextActionCommand"), (">|", "SkipToEndCommand"), ("<<", "PreviousHandCommand"), (">>", "NextHandCommand") })
                buttons.Children.Add(CreateButton(text, "Navigation." + command, null));
            // The four street buttons share one command and tell streets apart by their parameter.
            foreach (var street in new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River })
                buttons.Children.Add(CreateButton(street.ToString(), "Navigation.SwitchStreetCommand", street));
            options.Children.Add(buttons);
            foreach (var (text, property) in new[] { ("Hero's cards", "ShowHerosCards"), ("Opponents' cards", "ShowOpponentsCards") })
            {
                var check = new CheckBox { Content = text, Margin = new Thickness(2) };
                check.SetBinding(ToggleButton.IsCheckedProperty, new Binding(property));
                options.Children.Add(check);
            }
            options.Children.Add(CreateButton("Paste a hand history", "SetHandCommand", null));
            var profiles = new WrapPanel();
            // Profiles are read once here, so a profile added to the list later gets no button.
            // The caption is the last segment of RootDir.
            foreach (var profile in viewModel.AvailableProfiles)
                profiles.Children.Add(CreateButton(System.IO.Path.GetFileName(profile.RootDir), "SwitchProfileCommand", profile));
            options.Children.Add(profiles);
            var mark = new Button { Content = "Mark / unmark", Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Left };
            // ToggleMarkCommand builds a new command on each read; this binding reads it when
            // resolved.
            mark.SetBinding(Button.CommandProperty, new Binding("ToggleMarkCommand"));
            options.Children.Add(mark);
            panel.Children.Add(options);
            var list = new ListBox();
            list.SetBinding(VisibilityProperty, new Binding("ShowHandList") { Converter = new BooleanToVisibilityConverter() });
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("HandList.HandIds"));
            // SelectedIndex binds two-way by default, so picking a row writes back to
            // HandList.SelectedIndex. While HandList is null both paths resolve to nothing and the
            // list stays empty.
            list.SetBinding(Selector.SelectedIndexProperty, new Binding("HandList.SelectedIndex"));
            panel.Children.Add(list);
            HandList.Child = panel;

            Loaded += ReplayerWindow_Loaded;
            Unloaded += ReplayerWindow_Unloaded;
            Closed += ReplayerWindow_OnClosed;
        }

        /// <summary>
        /// The command is bound by path rather than passed, so it resolves against the window's
        /// DataContext.
        /// </summary>
        private static Button CreateButton(string text, string command, object parameter)
        {
            var button = new Button { Content = text, Margin = new Thickness(2), MinWidth = 30, CommandParameter = parameter };
            button.SetBinding(Button.CommandProperty, new Binding(command));
            return button;
        }

        public ReplayerHudController HudController;
        private ReplayerViewModel viewModel;
        private bool openNearMouse;

        internal ReplayingHandView HandView;
        internal Border HandList;

        /// <summary>
        /// The first column takes the remaining width and the second sizes to the side panel.
        /// </summary>
        public void InitializeComponent()
        {
            HandView = new ReplayingHandView();
            HandList = new Border();

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(HandList, 1);
            grid.Children.Add(HandView);
            grid.Children.Add(HandList);
            Content = grid;
        }

        /// <summary>
        /// Stops playback, then disposes the HUD if one was started.
        /// </summary>
        private void OnClosed()
        {
            viewModel.OnReplayerClosed();
            this.HudController?.Dispose();
        }

        /// <summary>
        /// Set once on Loaded and used by every later resize.
        /// </summary>
        private double windowAspectRatio;
        private double windowHeightWithouthandArea;
        private double handHorisontalMargins;
        
        private void ReplayerWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (openNearMouse)
                WindowPositionHelper.MoveCenterToMouse(this);

            // The hand area's starting width and height set the aspect ratio that resizing keeps.
            // If it has no height yet, this becomes infinite or NaN.
            windowAspectRatio = HandView.ActualWidth / HandView.ActualHeight;
            windowHeightWithouthandArea = ActualHeight - HandView.ActualHeight;
            // Half of the leftover width beside the hand view and hand list, counted as equal
            // margins on each side.
            handHorisontalMargins = (ActualWidth - HandView.ActualWidth - HandList.ActualWidth) / 2;

            if (shouldStartHud)
            {
                // The window handle exists only once the window is shown, which holds by Loaded.
                HudController = new ReplayerHudController(new WindowInteropHelper(this).Handle, viewModel, null);
                // The HUD needs a window handle, so it is created on Loaded, and it needs
                // CurrentHand to be set already.
                this.HudController.OnHandStarted(viewModel.CurrentHand.Hand, viewModel.CurrentHand.NicknameOnPrefferedSeat);
            }
        }

        /// <summary>
        /// Example: ratio 1.5, 40 of non-hand height, margins of 5 and a 200-wide list. A new width
        /// of 1110 gives height 40 + (1110 - 10 - 200) / 1.5 = 640.
        /// </summary>
        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The ratio stays zero until Loaded, so layout passes before then are not adjusted.
            if (windowAspectRatio == 0)
                return;
            // A width change sets height from the new width, and a height change sets width from
            // the new height. Setting Width or Height raises this again, and the ratio keeps that
            // second pass stable.
            if (sizeInfo.WidthChanged)
                Height = windowHeightWithouthandArea + ((sizeInfo.NewSize.Width - (2 * handHorisontalMargins) - HandList.ActualWidth) / windowAspectRatio);
            else
                Width = ((sizeInfo.NewSize.Height - windowHeightWithouthandArea) * windowAspectRatio) + (2 * handHorisontalMargins) + HandList.ActualWidth;
        }

        /// <summary>
        /// Closed can arrive without Unloaded having stopped navigation, so it stops it as well.
        /// </summary>
        private void ReplayerWindow_OnClosed(object sender, System.EventArgs e)
        {
            // Both Closed and Unloaded call OnReplayerClosed, so it may run twice. Stopping
            // navigation again is expected to do nothing.
            viewModel?.OnReplayerClosed();
        }

        private void ReplayerWindow_Unloaded(object sender, System.EventArgs e)
        {
            // Unloaded also disposes the HUD, which Closed does not.
            OnClosed();
        }
    }
}
