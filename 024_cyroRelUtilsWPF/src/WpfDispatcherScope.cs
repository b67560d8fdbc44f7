/*
 * Test scope that starts a dedicated STA thread running a WPF dispatcher loop and registers it as
 * DispatcherHelper's UI dispatcher. On Dispose it shuts that loop down and waits until the
 * registration is cleared. Only one scope may be active at a time, tracked by a static counter,
 * and construction fails if a UI dispatcher is already registered.
 */
using System;
using System.Threading;
using Microsoft.Extensions.Logging;
using System.Windows.Threading;


namespace cyroRel.Utils.WPF
{
    public class WpfDispatcherScope: IDisposable
    {
        private static readonly object _lock      = new object();
        private static          int    _instances = 0;
        private static          Thread _thread;

        private Dispatcher                          uiDispatcher;


        public Thread Thread => _thread ?? throw new InvalidOperationException("The WpfDispatcherScope has no Thread?");
                

        public WpfDispatcherScope()
        {
            if (_instances > 0)
                throw new InvalidOperationException("It seems that there are multiple WpfDispatcherScope's active at the same time!");

            lock (_lock)
            {
                VerifyNoUiDispatcherSet();
                uiDispatcher = null;
                // The thread signals once Dispatcher.CurrentDispatcher has been captured, so the
                // constructor reads uiDispatcher only after it is set.
                using (var dispatcherReadyEvent = new ManualResetEvent(false))
                {
                    _thread = new Thread(() => RunDispatcher(dispatcherReadyEvent));
                    // A thread that hosts WPF objects must use the STA apartment model.
                    _thread.SetApartmentState(ApartmentState.STA);
                    _thread.Name = "TestUiDispatcher (WPF)";
                    _thread.Start();
                    dispatcherReadyEvent.WaitOne();
                    _instances++;
                }

                VerifyNoUiDispatcherSet();
                if (uiDispatcher != null)
                    DispatcherHelper.SetUIDispatcherForTest(WpfDispatcher.Create(uiDispatcher));
                else
                    DispatcherHelper.SetUIDispatcherForTest(null);
            }
        }

        /// <summary>
        /// Runs on the new thread: it captures the thread's dispatcher, wakes the constructor, then
        /// pumps messages until shutdown. Only after Dispatcher.Run returns does it clear the
        /// registration, which is what Dispose waits for.
        /// </summary>
        private void RunDispatcher(ManualResetEvent dispatcherReadyEvent)
        {
            uiDispatcher = Dispatcher.CurrentDispatcher;
            dispatcherReadyEvent.Set();

            Dispatcher.Run();

            uiDispatcher = null;
            DispatcherHelper.SetUIDispatcherForTest(null);
        }

        private static void VerifyNoUiDispatcherSet()
        {
            if (DispatcherHelper.HasDispatcher)
                throw new InvalidOperationException($"UIDispatcher is already set to {DispatcherHelper.UIDispatcher}");
        }


        public void Dispose()
        {
            lock (_lock)
            {
                if (Thread == null)
                    throw new InvalidOperationException($"UIDispatcher thread already died: {_thread}");
                // Any of these states means the dispatcher thread is not running, so a shutdown
                // request could never be processed and the wait below would not end.
                if ((_thread.ThreadState & (System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Stopped | System.Threading.ThreadState.Suspended | System.Threading.ThreadState.Aborted)) != 0)
                    throw new InvalidOperationException($"UIDispatcher thread already died: {_thread}");
                // A registered dispatcher is required, because shutdown is requested through
                // DispatcherHelper's instance rather than this scope's own field.
                if (!DispatcherHelper.HasDispatcher)
                    throw new InvalidOperationException("The UIDispatcher is already gone.");
                
                (DispatcherHelper.UIDispatcher.Dispatcher as Dispatcher)?.BeginInvokeShutdown(DispatcherPriority.Normal);
                
                // wait until the dispatcher actually is set to null, the dispatcher thread sets it
                while (DispatcherHelper.HasDispatcher)
                    Thread.Sleep(100);

                // Decremented only after the dispatcher thread has cleared the registration, so a
                // new scope can be created as soon as Dispose returns.
                _instances--;
            }
        }
    }
}
