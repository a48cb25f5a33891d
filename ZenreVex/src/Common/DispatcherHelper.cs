using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// Runs actions on the application's dispatcher; without an application they run at once on
    /// the calling thread and no operation is returned.
    /// </summary>
    public static class DispatcherHelper
    {
        public static DispatcherOperation Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                action();
                return null;
            }

            return dispatcher.BeginInvoke(action, priority);
        }

        /// <summary>
        /// On an STA thread the action runs at once and null is returned.
        /// </summary>
        public static DispatcherOperation InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                action();
                return null;
            }

            return Invoke(action, priority);
        }
    }
}
