/*
 * Debounces a UI action: each Trigger restarts a DispatcherTimer on the UI dispatcher, and the
 * action runs on that thread once Delay passes with no further Trigger.
 */
using System;
using System.Windows.Threading;

namespace cyroRel.Utils.WPF
{
    //Used for user interface Actions. (Eg processing a KeyDown in a Window)
        //Switches the Thread to User Interface Thread automatically as needed.
    public class ThrottleUiAction : IThrottleAction, IDisposable
    {
        public TimeSpan Delay { get; }
        public Action Action { get; }

        private readonly DispatcherTimer _timer;

        public ThrottleUiAction(TimeSpan delay, Action action)
        {
            Delay = delay;
            Action = action ?? throw new ArgumentNullException("action");

            var dispatcher = DispatcherHelper.UIDispatcher.DispatcherInstance();
            if ( dispatcher == null)
                throw new InvalidOperationException("The UI Dispatcher is not a System.Windows.Threading.Dispatcher. Dispatcher=" + (DispatcherHelper.UIDispatcher?.GetType().Name).FormatValue() + ".");

            // This DispatcherTimer constructor starts the timer, so it is stopped at once to keep
            // the action from firing before the first Trigger.
            _timer = new DispatcherTimer(Delay, DispatcherPriority.Background, tick, dispatcher);
            _timer.Stop();
        }


        private void tick(object sender, EventArgs e)
        {
            _timer.Stop();
            Action.Invoke();
        }

        public void Trigger()
        {
            // Stop then Start resets the countdown: with a 300 ms delay, triggers at 0, 100 and
            // 200 ms give one run at about 500 ms.
            _timer.Stop();
            _timer.Start();
        }

        public void Dispose()
        {
            _timer.Stop();
        }
    }
}
