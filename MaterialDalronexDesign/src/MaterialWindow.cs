/*
 * Makes a borderless, transparent window that its own template draws, lets the shell drag and
 * resize it through the chrome, and binds the caption buttons' system commands to window actions.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Borderless window drawn by its template: a shadow ShadowMarginShift wide around it and a 30 px
    /// caption bar with the title and the minimize, maximize and close buttons.
    /// </summary>
    public class MaterialWindow : Window
    {
        public const double ShadowMarginShift = 10;

        static MaterialWindow()
        {
            // Without this the window would use the plain Window style, not the template with the
            // shadow and caption bar.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialWindow), new FrameworkPropertyMetadata(typeof(MaterialWindow)));
        }

        public MaterialWindow()
        {
            WindowStyle = WindowStyle.None;
            // WPF allows transparency only with WindowStyle.None, so that must be set first.
            AllowsTransparency = true;
            // The caption height counts the shadow band, so the top 40 px drag the window; resize
            // grips lie within the shadow.
            WindowChrome.SetWindowChrome(this, new WindowChrome
            {
                CaptionHeight = ShadowMarginShift + 30,
                ResizeBorderThickness = new Thickness(ShadowMarginShift),
                GlassFrameThickness = new Thickness(0)
            });
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (s, e) => SystemCommands.MinimizeWindow(this)));
            // One command toggles: a maximized window is restored, and any other state is
            // maximized.
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, (s, e) =>
            {
                if (WindowState == WindowState.Maximized)
                    SystemCommands.RestoreWindow(this);
                else
                    SystemCommands.MaximizeWindow(this);
            }));
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow(this)));
        }
    }
}
