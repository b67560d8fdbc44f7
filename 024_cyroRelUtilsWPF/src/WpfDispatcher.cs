/*
 * Adapts a WPF Dispatcher to the IDispatcher interface by passing access checks and synchronous
 * invokes straight to it and exposing the dispatcher and its thread. Members are implemented
 * explicitly, so they are reachable only through IDispatcher, and instances come only from Create.
 */
using System;
using System.Threading;
using System.Windows.Threading;


namespace cyroRel.Utils.WPF
{
    public class WpfDispatcher: IDispatcher
    {
        private readonly        Dispatcher      _dispatcher;


        public static WpfDispatcher Create(Dispatcher dispatcher)
        {
            return new WpfDispatcher(dispatcher);
        }

        private WpfDispatcher(Dispatcher dispatcher)
        {
            _dispatcher     = dispatcher;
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
            return _dispatcher.Invoke<TResult>(callback);
        }

        object IDispatcher.Dispatcher => _dispatcher;

        Thread IDispatcher.Thread => _dispatcher.Thread;
    }
}
