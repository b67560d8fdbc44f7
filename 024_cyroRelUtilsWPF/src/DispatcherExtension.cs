/*
 * Extension helpers on IDispatcher that return the wrapped WPF Dispatcher (null when absent or of
 * another type) and its thread.
 */
using System.Threading;
using System.Windows.Threading;

namespace cyroRel.Utils.WPF
{
    public static class DispatcherExtension
    {
        public static Dispatcher DispatcherInstance(this IDispatcher dispatcher)
        {
            return dispatcher?.Dispatcher as Dispatcher;
        }

        public static Thread UIThread(this IDispatcher dispatcher)
        {
            return dispatcher.Thread;
        }
    }
}
