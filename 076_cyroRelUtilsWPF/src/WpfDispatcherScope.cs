/*
 * Sets up a stand-alone WPF UI thread for tests: the constructor starts an STA thread running a
 * dispatcher loop and registers it with DispatcherHelper, and Dispose shuts that loop down and
 * blocks until the registration is cleared. The lock and thread are static, so only one scope can
 * hold the UI dispatcher at a time.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace cyroRel.Utils.WPF
{
    public class WpfDispatcherScope : IDisposable
    {
        private static readonly object _lock = new object();

        private static Thread _thread;
        public Thread Thread => _thread;

        public WpfDispatcherScope()
        {
            lock (_lock)
            {
                verifyNoUiDispatcherSet();
                Dispatcher uiDispatcher = null;
                // The event holds the constructor until the new thread has taken its own
                // Dispatcher.CurrentDispatcher; without the wait uiDispatcher could still be null
                // when registered.
                var dispatcherReadyEvent = new ManualResetEvent(false);
                _thread = new Thread(() =>
                {
                    uiDispatcher = Dispatcher.CurrentDispatcher;
                    dispatcherReadyEvent.Set();
                    // Run blocks until shutdown; the thread then clears the registration, which is
                    // the signal Dispose waits for.
                    Dispatcher.Run();
                    uiDispatcher = null; // for the GC :)
                    DispatcherHelper.SetUIDispatcherForTest(null);
                });
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Name = "TestUiDispatcher (WPF)";
                _thread.Start();
                dispatcherReadyEvent.WaitOne();

                verifyNoUiDispatcherSet();
                DispatcherHelper.SetUIDispatcherForTest(WpfDispatcher.Create(uiDispatcher));
            }
        }

        private static void verifyNoUiDispatcherSet()
        {
            if (DispatcherHelper.HasDispatcher)
            {
                throw new InvalidOperationException($"UIDispatcher is already set to {DispatcherHelper.UIDispatcher}");
            }
        }


        public void Dispose()
        {
            lock (_lock)
            {
                var thread = Thread;
                if ((thread.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped | ThreadState.Suspended | ThreadState.Aborted)) != 0)
                {
                    throw new InvalidOperationException($"UIDispatcher thread already died: {_thread}");
                }
                if (!DispatcherHelper.HasDispatcher)
                {
                    throw new InvalidOperationException("The UIDispatcher is already gone.");
                }
                var disp = DispatcherHelper.UIDispatcher.Dispatcher as Dispatcher;
                disp.BeginInvokeShutdown(DispatcherPriority.Normal);
                // Polls every 100 ms while holding the lock, so no new scope can start until the
                // UI thread has cleared the registration.
                while (DispatcherHelper.HasDispatcher)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
