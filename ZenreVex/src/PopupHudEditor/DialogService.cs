/*
 * Shows a view model and its view in a modal WPF window and turns the outcome into a typed result.
 * ShowOkCancelDialog wraps a plain view model in the OK/Cancel dialog pair and passes it to
 * ShowDialog. ShowDialog builds the window, wires the view model's success and cancel events to
 * close it, and blocks until it closes. The outcome travels through the DialogResult attached
 * property on the window: true yields the view model's DialogResult, anything else yields null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class DialogService
    {
        /// <summary>
        /// Attached flag on the dialog window, null by default; it changes only when a view model
        /// event sets it, so closing the window any other way counts as no result.
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(DependencyObject),
                new PropertyMetadata(null));

        /// <summary>
        /// Shows OkCancel dialog to ModelView with T
        /// </summary>
        public T ShowOkCancelDialog<T>(ViewModelBase<T> vm, FrameworkElement view = null, Action<Window> applyWndStyle = null) where T : class
        {
            // Without a supplied view, the view model is shown through a ContentControl and WPF
            // picks its template; either way the content is bound to vm before the OK/Cancel
            // wrapper is built.
            var content = view ?? new ContentControl { Content = vm };
            content.DataContext = vm;
            return ShowDialog(new OkCancelDialogViewModel<T>(vm), new OkCancelDialogView(content), applyWndStyle);
        }

        public T ShowDialog<T>(IDialogViewModel<T> viewModel, FrameworkElement view, Action<Window> applyWndStyle = null) where T : class
        {
            // A null view is filled in only for OK/Cancel view models; any other view model must
            // come with a view, or the DataContext access below fails.
            if (view == null && viewModel is OkCancelDialogViewModel<T>)
            {
                view = new OkCancelDialogView(new ContentControl { Content = viewModel });
            }
            // A DataContext already set on the view is kept; only an unbound view is bound to the
            // dialog view model.
            if (view.DataContext == null)
            {
                view.DataContext = viewModel;
            }

            // FindResource throws if WindowDialogStyle is missing from the application resources.
            Window wnd = new Window
            {
                Content = view,
                Style = (Style)Application.Current.FindResource("WindowDialogStyle"),
                ShowInTaskbar = false,
                Topmost = true
            }.SetOpenInCenterMouse().ToMoveWindowByLeftMouse(true);

            // Runs after the defaults above, so the callback can override any of them.
            if (applyWndStyle != null)
            {
                applyWndStyle(wnd);
            }

            viewModel.DialogCanceled += () =>
            {
                DialogService.SetDialogResult(wnd, false);
                wnd.Close();
            };
            viewModel.DialogSuccess += () =>
            {
                DialogService.SetDialogResult(wnd, true);
                wnd.Close();
            };

            // Blocks until one of the handlers above, or the user, closes the window.
            wnd.ShowDialog();

            var result = GetDialogResult(wnd);
            if (result != null && result == true)
            {
                return viewModel.DialogResult;
            }
            else
            {
                return null;
            }
        }

        public static bool? GetDialogResult(DependencyObject obj)
        {
            return (bool?)obj.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(DependencyObject obj, bool? value)
        {
            obj.SetValue(DialogResultProperty, value);
        }
    }
}
