/*
 * Keeps an ordered list of synchronous and asynchronous handlers for one event argument type and
 * raises them together. Each handler is wrapped with its own thread option (same thread,
 * background or UI dispatcher), and the whole handler can run its wrappers one after another or in
 * parallel. A lock guards the list, and each raise works on a copy taken under that lock, so
 * handlers can be added while a raise is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace cyroRel.Utils.WPF
{
    /// <summary>
    /// Handlers are kept in the order they were added, and no member removes them.
    /// </summary>
    public class AsyncEventHandler<T>
    {
        /// <summary>
        /// Lets plain and task-returning handlers sit in one list and be raised through the same
        /// two calls.
        /// </summary>
        internal interface IActionDef
        {
            void Invoke(object sender, T eventArg);

            Task InvokeAsync(object sender, T eventArg);
        }

        /// <summary>
        /// Wraps a synchronous handler together with the thread option chosen when it was added.
        /// </summary>
        internal class ActionDef: IActionDef
        {
            private readonly Action<object, T> _action;
            private readonly AsyncEventHandlerActionOption _options;

            internal ActionDef(Action<object, T> action, AsyncEventHandlerActionOption options)
            {
                _action         = action;
                _options        = options;
            }

            /// <summary>
            /// Only the SameThread case has finished the handler when this returns; RunInBackground
            /// only queues it, and RunInUIThread passes it to DispatcherHelper.InvokeUi.
            /// </summary>
            public void Invoke(object sender, T eventArgs)
            {
                switch (_options)
                {
                    case AsyncEventHandlerActionOption.SameThread:
                        _action.Invoke(sender, eventArgs);
                        return;

                    case AsyncEventHandlerActionOption.RunInBackground:
                        Task.Run(() => { _action.Invoke(sender, eventArgs); });
                        return;

                    case AsyncEventHandlerActionOption.RunInUIThread:
                        DispatcherHelper.InvokeUi(() => { _action.Invoke(sender, eventArgs); });
                        return;

                    default:
                        throw new NotImplementedException($"Option {_options} is currently not implemented");
                }
            }


            /// <summary>
            /// Runs Invoke synchronously and then returns a finished task, so awaiting it adds no
            /// waiting beyond what Invoke already did.
            /// </summary>
            public async Task InvokeAsync(object sender, T eventArgs)
            {
                Invoke(sender, eventArgs);
            }
        }

        /// <summary>
        /// Wraps a task-returning handler; how long its Invoke and InvokeAsync wait depends on the
        /// option.
        /// </summary>
        internal class AsyncActionDef : IActionDef
        {
            private readonly Func<object, T, Task> _asyncAction;
            private readonly AsyncEventHandlerActionOption _options;

            internal AsyncActionDef(Func<object, T, Task> asyncAction, AsyncEventHandlerActionOption options)
            {
                _asyncAction         = asyncAction;
                _options        = options;
            }

            /// <summary>
            /// Blocks the calling thread until the async handler's task completes. A SameThread
            /// handler starts here without the caller's synchronization context, so what follows
            /// its awaits does not wait for this blocked thread.
            /// </summary>
            public void Invoke(object sender, T eventArgs)
            {
                // The context is saved before it is cleared so the finally block can restore it
                // even when Wait throws, as it does with an AggregateException if the handler's
                // task faults.
                var context = SynchronizationContext.Current;
                if (_options == AsyncEventHandlerActionOption.SameThread)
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
                    case AsyncEventHandlerActionOption.SameThread:
                        // Only this case awaits the handler itself, so the returned task finishes
                        // when the handler's task does.
                        await _asyncAction.Invoke(sender, eventArgs);
                        return;

                    case AsyncEventHandlerActionOption.RunInBackground:
                        // The started task is not awaited, so InvokeAsync finishes as soon as the
                        // handler is queued, and Invoke's Wait does not wait for the handler.
                        Task.Run(() => _asyncAction.Invoke(sender, eventArgs)).ConfigureAwait(false);
                        return;

                    case AsyncEventHandlerActionOption.RunInUIThread:
                        DispatcherHelper.InvokeUi<Task>(async () => await _asyncAction.Invoke(sender, eventArgs));
                        return;

                    default:
                        throw new NotImplementedException($"Option {_options} is currently not implemented");
                }
            }
        }

        /// <summary>
        /// When set in the constructor, this overrides the option passed to Invoke and InvokeAsync.
        /// For example, built with RunParallel, a call that passes RunSequential still runs in
        /// parallel.
        /// </summary>
        public  AsyncEventHandlerOption?                Options     { get; }
        private readonly object                         _lock       = new object();
        private readonly List<IActionDef>               _actions    = new List<IActionDef>();

        public AsyncEventHandler(AsyncEventHandlerOption? options = null)
        {
            Options = options;
        }

        /// <summary>
        /// Copies the list under the lock, so handlers added during a raise are left out of that
        /// raise, and the loop never reads the list while it is being changed.
        /// </summary>
        private IEnumerable<IActionDef> getActions()
        {
            lock(_lock)
            {
                return _actions.ToArray();                
            }
        }

        /// <summary>
        /// Blocks the caller in both modes until every wrapper's Invoke has returned.
        /// </summary>
        public void Invoke(object sender, T eventArgs, AsyncEventHandlerOption options = AsyncEventHandlerOption.RunSequential)
        {
            switch(Options ?? options)
            {
                case AsyncEventHandlerOption.RunSequential: 
                    foreach (var action in getActions())
                        action.Invoke(sender, eventArgs);
                    return;

                case AsyncEventHandlerOption.RunParallel:
                    // Each wrapper's Invoke runs on a pool thread. If any throws, WaitAll raises
                    // them together in an AggregateException after all have ended.
                    Task.WaitAll(getActions().Select(action => Task.Run(() => { action.Invoke(sender, eventArgs); })).ToArray());
                    return;

                default:
                    throw new InvalidOperationException($"Unknown option {options}.");
            }
        }

        public async Task InvokeAsync(object sender, T eventArgs, AsyncEventHandlerOption options = AsyncEventHandlerOption.RunSequential)
        {
            switch (Options ?? options)
            {
                case AsyncEventHandlerOption.RunSequential:
                    // Each handler starts only after the previous one's task completes, in the
                    // order they were added.
                    foreach (var action in getActions())
                        await action.InvokeAsync(sender, eventArgs);
                    return;

                case AsyncEventHandlerOption.RunParallel:
                    // WhenAll is awaited, so the calling thread is not blocked.
                    await Task.WhenAll(getActions().Select(action => action.InvokeAsync(sender, eventArgs)).ToArray());
                    return;

                default:
                    throw new InvalidOperationException($"Unknown option {options}.");
            }
        }

        /// <summary>
        /// The handler is stored with its option and takes part from the next raise on; the default
        /// SameThread runs it on the raising thread.
        /// </summary>
        public void Add(Action<object, T> action, AsyncEventHandlerActionOption options = AsyncEventHandlerActionOption.SameThread)
        {
            lock(_lock)
            {
                _actions.Add(new ActionDef(action, options));
            }
        }

        /// <summary>
        /// Task-returning overload. With SameThread, sequential raises wait for the handler's task
        /// before moving on.
        /// </summary>
        public void Add(Func<object, T, Task> asyncAction, AsyncEventHandlerActionOption options = AsyncEventHandlerActionOption.SameThread)
        {
            lock(_lock)
            {
                _actions.Add(new AsyncActionDef(asyncAction, options));
            }
        }      
    }
}
