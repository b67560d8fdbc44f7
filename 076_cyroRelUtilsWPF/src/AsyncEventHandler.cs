using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils.WPF
{
    /// <summary>
    /// An AsyncEventHandler is like an EventHandler, but async.
    ///
    /// Features:
    /// - Pass EventArgs down
    /// - Multiple <see cref="Add(Action{object, T}, AsyncEventHandlerActionOptions)"/>: Event handlers can be defined by Action or Func{Task} (eg async void lambdas)
    /// - Event handler execution order can be defined with <see cref="AsyncEventHandlerOptions"/> at construction time or at invoke time to the handler.
    /// - Exceptions are caught and passed to the aggregate exception handler. Also prevents async event handlers to async void as last resort for passing exceptions upstream
    /// - Can apply <see cref="AsyncEventHandlerActionOptions"/> to specific actions like running in background or specific thread (like a user interface thread). (Note: The user interface thread must be identified by implementing <see cref="IThreadHelper"/>, can use <see cref="System.Windows.Application.Current.Dispatcher"/> for WPF apps.)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AsyncEventHandler<T>
    {
        /// <summary>
        /// Set only by the constructor. When not null it overrides the options passed to Invoke and
        /// InvokeAsync.
        /// </summary>
        public AsyncEventHandlerOptions? Options { get; }

        private readonly List<IActionDef> _actions = new List<IActionDef>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="options">When explictly defined, will always use this option to invoke IAsyncEventHandlerActions.</param>
        public AsyncEventHandler(AsyncEventHandlerOptions? options = null)
        {
            Options = options;
        }

        #region Thread Safety

        /// <summary>
        /// The lock object for all thread locks
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Gets actions along with exception handling in a thread safe way
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IActionDef> getActions()
        {
            // Returns a copy, so handlers added during an invocation do not change the list being
            // enumerated, and the lock is not held while handlers run.
            lock (_lock)
            {
                return _actions.ToArray();
            }
        }

        #endregion

        #region Invoke

        /// <summary>
        /// Invokes the handler sequentially.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        /// <param name="options">default = AsyncEventHandlerOptions.RunSequential</param>
        /// <exception cref="InvalidOperationException"></exception>
        public void Invoke(object sender, T eventArgs, AsyncEventHandlerOptions options = AsyncEventHandlerOptions.RunSequential)
        {
            // The constructor option wins. The argument only applies when the handler was built
            // without options.
            var handlerOptions = Options ?? options;
            switch (handlerOptions)
            {
                case AsyncEventHandlerOptions.RunSequential:
                    {
                        // Handlers run in registration order. An exception from one stops the
                        // remaining handlers.
                        foreach (var action in getActions())
                        {
                            action.Invoke(sender, eventArgs);
                        }

                        break;
                    }
                case AsyncEventHandlerOptions.RunParallel:
                    {
                        // Each handler runs on a pool thread and the caller blocks until all
                        // finish. WaitAll rethrows any handler exceptions wrapped in an
                        // AggregateException.
                        Task.WaitAll(getActions()
                                     .Select(action => Task.Run(() => { action.Invoke(sender, eventArgs); }))
                                     .ToArray());

                        break;
                    }

                default:
                    throw new InvalidOperationException($"Unknown option {options}.");
            }
        }

        /// <summary>
        /// Invokes all event handlers async.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public async Task InvokeAsync(object sender, T eventArgs, AsyncEventHandlerOptions options = AsyncEventHandlerOptions.RunSequential)
        {
            var handlerOptions = Options ?? options;
            switch (handlerOptions)
            {
                case AsyncEventHandlerOptions.RunSequential:
                    {
                        foreach (var action in getActions())
                        {
                            // Awaited in registration order, so a handler starts only after the
                            // previous handler's task completes.
                            await action.InvokeAsync(sender, eventArgs);
                        }

                        break;
                    }
                case AsyncEventHandlerOptions.RunParallel:
                    {
                        // Starts every handler's InvokeAsync and awaits them all, so the calling
                        // thread is not blocked.
                        await Task.WhenAll(getActions()
                                           .Select(action => action.InvokeAsync(sender, eventArgs))
                                           .ToArray());

                        break;
                    }

                default:
                    throw new InvalidOperationException($"Unknown option {options}.");
            }
        }

        #endregion

        #region Add

        /// <summary>
        /// Adds a handler.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="options"></param>
        public void Add(Action<object, T> action, AsyncEventHandlerActionOptions options = AsyncEventHandlerActionOptions.SameThread)
        {
            lock (_lock)
            {
                _actions.Add(new ActionDef(action, options));
            }
        }

        /// <summary>
        /// Adds a async handler.
        /// </summary>
        /// <param name="asyncAction"></param>
        /// <param name="options"></param>
        public void Add(Func<object, T, Task> asyncAction, AsyncEventHandlerActionOptions options = AsyncEventHandlerActionOptions.SameThread)
        {
            lock (_lock)
            {
                _actions.Add(new AsyncActionDef(asyncAction, options));
            }
        }

        #endregion

        #region Helper Classes

        #region Interface

        /// <summary>
        /// Common shape for sync and async handlers, so both kinds share one list and one
        /// invocation path.
        /// </summary>
        internal interface IActionDef
        {
            void Invoke(object sender, T eventArg);

            Task InvokeAsync(object sender, T eventArg);
        }

        #endregion

        internal class ActionDef : IActionDef
        {
            private readonly Action<object, T>       _action;
            private readonly AsyncEventHandlerActionOptions _options;

            internal ActionDef(Action<object, T> action, AsyncEventHandlerActionOptions options)
            {
                _action = action;
                _options = options;
            }

            public void Invoke(object sender, T eventArgs)
            {
                // SameThread runs on the caller's thread. RunInBackground returns without waiting.
                // RunInUIThread goes through DispatcherHelper.InvokeUi.
                switch (_options)
                {
                    case AsyncEventHandlerActionOptions.SameThread:
                        _action.Invoke(sender, eventArgs);
                        break;

                    case AsyncEventHandlerActionOptions.RunInBackground:
                        // Not awaited: the caller continues before the handler has run, and the
                        // handler's exceptions are not seen here.
                        Task.Run(() => { _action.Invoke(sender, eventArgs); });
                        break;

                    case AsyncEventHandlerActionOptions.RunInUIThread:
                        DispatcherHelper.InvokeUi(() => { _action.Invoke(sender, eventArgs); });
                        break;

                    // Any value outside the three known options throws.
                    default:
                        throw new NotImplementedException($"Option {_options} is currently not implemented");
                }
            }

            /// <summary>
            /// Runs synchronously and returns a completed task, because the wrapped delegate is a
            /// plain Action.
            /// </summary>
            public async Task InvokeAsync(object sender, T eventArgs)
            {
                // the is in most cases not truly async. Cause action is not async ofer delegate.
                Invoke(sender, eventArgs);
            }
        }

        internal class AsyncActionDef : IActionDef
        {
            private readonly Func<object, T, Task>   _asyncAction;
            private readonly AsyncEventHandlerActionOptions _options;

            internal AsyncActionDef(Func<object, T, Task> asyncAction, AsyncEventHandlerActionOptions options)
            {
                _asyncAction = asyncAction;
                _options = options;
            }

            public void Invoke(object sender, T eventArgs)
            {
                // Blocks until the async handler's task completes. Failures surface as an
                // AggregateException from Wait. A SameThread handler starts here without the
                // caller's synchronization context, so what follows its awaits does not wait for
                // this blocked thread.
                var context = SynchronizationContext.Current;
                if (_options == AsyncEventHandlerActionOptions.SameThread)
                    SynchronizationContext.SetSynchronizationContext(null);
                try
                {
                    InvokeAsync(sender, eventArgs).Wait();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                }
            }

            public async Task InvokeAsync(object sender, T eventArgs)
            {
                switch (_options)
                {
                    case AsyncEventHandlerActionOptions.SameThread:
                        await _asyncAction.Invoke(sender, eventArgs);
                        break;

                    case AsyncEventHandlerActionOptions.RunInBackground:
                        // The started task is not awaited, so this method completes before the
                        // handler does.
                        Task.Run(() => _asyncAction.Invoke(sender, eventArgs))
                            .ConfigureAwait(false);
                        break;

                    case AsyncEventHandlerActionOptions.RunInUIThread:
                        DispatcherHelper.InvokeUi(async () => await _asyncAction.Invoke(sender, eventArgs));
                        break;

                    default:
                        throw new NotImplementedException($"Option {_options} is currently not implemented");
                }
            }
        }

        #endregion
    }
}
