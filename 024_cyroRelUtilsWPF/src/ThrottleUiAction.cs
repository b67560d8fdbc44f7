/*
 * Debounces work onto the UI thread. Each trigger restarts a DispatcherTimer on DispatcherHelper's
 * UI dispatcher, so the action runs once, Delay after the last trigger. The base class owns the
 * timer and stops it before calling OnTick. The plain variant runs an Action, and the generic one
 * collects every payload passed since the last run and hands them over as one array. Construction
 * fails if DispatcherHelper has no WPF Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using JetBrains.Annotations;

namespace cyroRel.Utils.WPF
{
    public abstract class ThrottleUiActionBase: IDisposable
    {
        protected abstract void OnTick();

        public TimeSpan Delay { [UsedImplicitly] get; }
        protected DispatcherTimer Timer { get; }

        private bool _isDisposed;

        protected ThrottleUiActionBase(TimeSpan delay)
        {
            Delay       = delay;
            
            var dispatcherInstance = DispatcherHelper.UIDispatcher.DispatcherInstance() ?? 
                throw new InvalidOperationException($"The UI Dispatcher is not a System.Windows.Threading.Dispatcher. Dispatcher={(DispatcherHelper.UIDispatcher?.GetType().Name).FormatValue()}.");
            // Background priority lets pending input and rendering run before the tick.
            Timer = new DispatcherTimer(Delay, DispatcherPriority.Background, TickCallback, dispatcherInstance);

            // This DispatcherTimer constructor starts the timer, so it is stopped at once to avoid
            // a tick before the first trigger.
            Timer.Stop();
        }

        private void TickCallback(object sender, EventArgs e)
        {
            // DispatcherTimer repeats, so it is stopped first, making each burst of triggers
            // produce exactly one call.
            Timer.Stop();
            OnTick();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
                Timer.Stop();
            Timer.Stop();

            _isDisposed = true;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class ThrottleUiAction: ThrottleUiActionBase, IThrottleAction
    {
        public Action Action { get; }

        public ThrottleUiAction(TimeSpan delay, Action action)
            : base(delay)
        {
            Action = action ?? throw new ArgumentNullException(nameof(action));
        }

        protected override void OnTick()
        {
            Action.Invoke();
        }

        public void Trigger()
        {
            // Stop then Start resets the countdown: with a 200 ms delay, triggers at 0 and 150 ms
            // run the action once, at about 350 ms.
            Timer.Stop();
            Timer.Start();
        }
    }

    public class ThrottleUiAction<T>: ThrottleUiActionBase, IThrottleAction<T>
    {
        private readonly object     _lock;
        private readonly List<T>    _payloads;

        public Action<T[]> ActionWithPayload {  get; }        

        public ThrottleUiAction(TimeSpan delay, Action<T[]> actionWithPayload)
            : base(delay)
        {
            ActionWithPayload  = actionWithPayload ?? throw new ArgumentNullException(nameof(actionWithPayload));

            _lock               = new object();
            _payloads           = new List<T>();
        }

        protected override void OnTick()
        {
            T[] payloads;
            lock (_lock)
            {
                // Snapshot and clear under the lock, so payloads added while the action runs go
                // into the next batch rather than being lost or repeated.
                payloads = _payloads.ToArray();
                _payloads.Clear();
            }
            ActionWithPayload(payloads);
        }

        public void Trigger(T payload)
        {
            Timer.Stop();
            lock (_lock)
            {
                _payloads.Add(payload);
            }
            Timer.Start();
        }
    }
}
