/*
 * Adapts a WPF Dispatcher to IDispatcher; the members are explicit interface implementations,
 * reachable only through an IDispatcher reference.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace cyroRel.Utils.WPF
{
    public class WpfDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// A null dispatcher gives a null wrapper rather than an exception, so callers must check
        /// the result.
        /// </summary>
        public static WpfDispatcher Create(Dispatcher dispatcher)
        {
            if (dispatcher != null) return new WpfDispatcher(dispatcher);
            return null;
        }

        private WpfDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        bool IDispatcher.CheckAccess()
        {
            return _dispatcher.CheckAccess();
        }

        void IDispatcher.Invoke(Action callback)
        {
            _dispatcher.Invoke(callback);
        }

        TResult IDispatcher.Invoke<TResult>(Func<TResult> callback)
        {
            return _dispatcher.Invoke(callback);
        }

        object IDispatcher.Dispatcher => _dispatcher;

        Thread IDispatcher.Thread => _dispatcher?.Thread;
    }
}
