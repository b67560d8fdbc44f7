/*
 * Unwraps an IDispatcher to its WPF Dispatcher or UI thread; a null receiver, or a non-WPF
 * dispatcher object, gives null.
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
            return dispatcher?.Thread;
        }
    }
}
