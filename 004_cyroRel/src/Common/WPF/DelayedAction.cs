/*
 * Debounces an action on the dispatcher of the thread that creates it. Each Trigger restarts the
 * timer, so the action runs once, the given delay after the last Trigger: with 300 ms, triggers at
 * 0 and 200 ms run it at about 500 ms.
 */
using System;
using System.Windows.Threading;

namespace cyroRel.Common.WPF
{
    public class DelayedAction
    {
        private Action _action;
        private DispatcherTimer _timer;

        public DelayedAction(Action action, int milliSecondsDelay)
        {
            _action = action;
            _timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(milliSecondsDelay) };
            _timer.Tick += _timer_Tick;
        }

        /// <summary>
        /// The timer is stopped before the action runs, so each Trigger fires the action at most
        /// once.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            (sender as DispatcherTimer)?.Stop();
            _action?.Invoke();
        }

        public void Trigger()
        {
            if (_timer.IsEnabled)
            {
                _timer.Stop();
            }
            _timer.Start();
        }

        public void Stop()
        {
            if (_timer.IsEnabled)
            {
                _timer.Stop();
            }
        }
    }
}
