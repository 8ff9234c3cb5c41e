/*
 * Runs an action once on the WPF UI thread after a delay that can be pushed back. The timer starts
 * idle, and each Defer call restarts the countdown: Defer calls 100 ms apart with a 300 ms delay
 * run the action only 300 ms after the last call.
 */
using System;
using System.Windows;
using System.Threading;

namespace RenveRex.Common.HelpClasses
{
    public class DeferredAction : IDisposable
    {
        private Timer timer;

        public static DeferredAction Create(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            return new DeferredAction(action);
        }

        private DeferredAction(Action action)
        {
            timer = new Timer(a =>
            {
                // Timer callbacks run on a pool thread, so the action is marshalled to the
                // dispatcher.
                Application.Current.Dispatcher.Invoke(action);
            });
        }

        public void Defer(TimeSpan delay)
        {
            timer.Change(delay, TimeSpan.FromMilliseconds(-1));
        }

        public void Dispose()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }
    }
}
