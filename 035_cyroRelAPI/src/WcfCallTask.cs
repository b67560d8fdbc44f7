/*
 * Wraps a delegate that fills in a result object derived from HierarchyProviderEventArgs in a cold
 * Task<T>, then chains a continuation that passes that object to caller-supplied callbacks in
 * order. Each working constructor presets the result to Failure and creates one
 * CancellationTokenSource whose token guards both the work task and the continuation. It also
 * decides whether Start runs the work inline or starts it on the current task scheduler.
 * Exceptions from the work are stored on the result object and logged instead of propagating, and
 * callback exceptions are logged and skipped. Nothing runs until Start is called.
 */
using Nornenia.Unify.Common;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.API
{

    public class WcfCallTask<T> : IDisposable where T : HierarchyProviderEventArgs, new()
    {
        /// <summary>
        /// The work task; its result is the same event-args instance that the work delegate filled
        /// in.
        /// </summary>
        public Task<T> _task;

        /// <summary>
        /// Set when the callbacks argument is exactly one null element (or when runAsync is false),
        /// which makes Start run the work on the calling thread.
        /// </summary>
        bool _runSynchronously;
        CancellationToken _token;
        CancellationTokenSource _tokenSource;
        InvocationParameters _invocationParameters;
        string _callerMethodName;
        /// <summary>
        /// The object Start returns in the asynchronous case. It is a separate instance from the
        /// one the work fills in, carrying only the tasks and token source, so a caller waits on
        /// its Tasks and then reads Result.
        /// </summary>
        T _returnAsyncEventArgs;

        /// <summary>
        /// Blocks until the work finishes; null when the parameterless constructor left _task
        /// unset.
        /// </summary>
        public T Result => _task?.Result;

        static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.API.WcfCallTask");

        public WcfCallTask()
        {

        }

        public WcfCallTask(NorneniaWcf norneniaWcf, Action<T, NorneniaWcf> action, params Action<T>[] callbacks)
        {

        }

        public WcfCallTask(UnifyWcf unifyWcf, Action<T, dynamic> action, bool runAsync = true, params Action<T>[] callbacks)
        {
            object channel = null;

            _runSynchronously = !runAsync;

            // Cancelling this source cancels the work task if it has not started, skips the
            // continuation, and aborts the channel.
            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;

            if (unifyWcf != null)
            {
                channel = unifyWcf.Channel;

                // Aborting the channel on cancellation lets an in-flight call stop instead of
                // waiting for the service.
                _token.Register(() => { ((System.ServiceModel.ICommunicationObject)channel).Abort(); });
            }

            T eventArgs = new T();
            // Starts as Failure so that the action must set success itself; if it throws, the
            // result stays as the action left it.
            eventArgs.Result = HierarchyProviderOperationResult.Failure;

            _task = new Task<T>(() =>
            {
                try
                {
                    // The channel is passed as dynamic and closed only after the action returns; a
                    // failing Close lands in the catch like a failing call.
                    action(eventArgs, channel);
                    ((System.ServiceModel.ICommunicationObject)channel).Close();

                }
                catch (Exception ex)
                {
                    eventArgs.Exception = ex;
                    _log.Exception(ex, "WcfCallTask");
                }

                return eventArgs;
            }, _token);

            Task task = _task.ContinueWith((a) =>
            {
                foreach (Action<T> cb in callbacks)
                {
                    // Checked before each callback, so a cancellation midway skips only the
                    // callbacks still to run.
                    if (_token.IsCancellationRequested)
                    {
                        break;
                    }

                    if (cb != null)
                    {
                        try
                        {
                            cb(a.Result);
                        }
                        catch (Exception ex)
                        {
                            _log.Exception(ex, "WcfCallTask.Callback");
                        }
                    }
                }
                return eventArgs;

            }, _token, runAsync ? TaskContinuationOptions.ExecuteSynchronously : TaskContinuationOptions.NotOnCanceled, TaskScheduler.Default);

            if (!_runSynchronously)
            {
                _returnAsyncEventArgs = new T();
                // The caller gets both tasks so it can wait for the callbacks as well as the call.
                _returnAsyncEventArgs.Tasks = new Task[] { _task, task };
                _returnAsyncEventArgs.TokenSource = _tokenSource;
            }
        }

        public WcfCallTask(Action<T> action, params Action<T>[] callbacks)
        {
            // A single null callback is the synchronous marker; for example, passing (work, null)
            // runs work inline and swaps in one no-op callback, whereas passing no callbacks stays
            // asynchronous.
            if (callbacks.Length == 1 && callbacks[0] == null)
            {
                _runSynchronously = true;
                callbacks = new Action<T>[] { a => { } };
            }

            T eventArgs = new T();
            eventArgs.Result = HierarchyProviderOperationResult.Failure;

            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;

            _task = new Task<T>(() =>
            {
                try
                {
                    action(eventArgs);
                }
                catch (Exception ex)
                {
                    eventArgs.Exception = ex;
                    // Result is forced back to Failure, since the action may have set success
                    // before it threw.
                    eventArgs.Result = HierarchyProviderOperationResult.Failure;
                    _log.Exception(ex, "WcfCallTask");
                }

                return eventArgs;
            }, _token);

            if (!_runSynchronously)
            {
                _returnAsyncEventArgs = new T();
                _returnAsyncEventArgs.TokenSource = _tokenSource;
            }

            Task task = _task.ContinueWith((a) =>
            {
                foreach (Action<T> callback in callbacks)
                {
                    if (_token.IsCancellationRequested)
                    {
                        return;
                    }

                    if (callback != null)
                    {
                        try
                        {
                            callback(a.Result);
                        }
                        catch (Exception ex)
                        {
                            _log.Exception(ex, "WcfCallTask.Callback");
                        }
                    }
                }
            }, _token, _runSynchronously ? TaskContinuationOptions.ExecuteSynchronously : TaskContinuationOptions.NotOnCanceled, TaskScheduler.Default);

            // Set before Start, so the work and the callbacks can see the tasks and cancel through
            // the token source.
            eventArgs.Tasks = new Task[] { _task, task };
            eventArgs.TokenSource = _tokenSource;
            if (!_runSynchronously)
            {
                _returnAsyncEventArgs.Tasks = new Task[] { _task, task };
            }
        }

        /// <summary>
        /// When methodName is omitted, the compiler fills in the calling member's name; invocation
        /// parameters are wrapped only when at least one is given.
        /// </summary>
        public WcfCallTask(Action<T> action, Action<T>[] callbacks, object[] invocationParameters, [CallerMemberName] string methodName = "")
        {
            if (invocationParameters != null && invocationParameters.Length > 0)
            {
                _invocationParameters = new InvocationParameters(invocationParameters);
            }

            if (!string.IsNullOrEmpty(methodName))
            {
                _callerMethodName = methodName;
            }

            if (callbacks.Length == 1 && callbacks[0] == null)
            {
                _runSynchronously = true;
                callbacks = new Action<T>[] { a => { } };
            }

            T eventArgs = new T();
            eventArgs.Result = HierarchyProviderOperationResult.Failure;
            // Copied onto the result object so that callbacks and logging can tell which API
            // member issued the call.
            eventArgs.CallerMemberName = _callerMethodName;

            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;

            _task = new Task<T>(() =>
            {
                try
                {
                    action(eventArgs);
                }
                catch (Exception ex)
                {
                    eventArgs.Exception = ex;
                    eventArgs.Result = HierarchyProviderOperationResult.Failure;
                    _log.Exception(ex, "WcfCallTask");
                }

                return eventArgs;
            }, _token);

            Task task = _task.ContinueWith((a) =>
            {
                foreach (Action<T> callback in callbacks)
                {
                    if (_token.IsCancellationRequested)
                    {
                        return;
                    }

                    if (callback != null)
                    {
                        try
                        {
                            callback(a.Result);
                        }
                        catch (Exception ex)
                        {
                            _log.Exception(ex, "WcfCallTask.Callback");
                        }
                    }
                }

            }, _token, _runSynchronously ? TaskContinuationOptions.ExecuteSynchronously : TaskContinuationOptions.NotOnCanceled, TaskScheduler.Default);

            eventArgs.Tasks = new Task[] { _task, task };
            eventArgs.TokenSource = _tokenSource;
            if (!_runSynchronously)
            {
                _returnAsyncEventArgs = new T();
                _returnAsyncEventArgs.Tasks = new Task[] { _task, task };
                _returnAsyncEventArgs.TokenSource = _tokenSource;
                // The returned object also carries the caller name, unlike the other constructors'
                // returned objects.
                _returnAsyncEventArgs.CallerMemberName = _callerMethodName;
            }
        }

        public T Start()
        {
            // The synchronous path runs the work on this thread and returns the filled-in event
            // args directly.
            if (_runSynchronously)
            {
                _task.ConfigureAwait(false);
                _task.RunSynchronously();
                return _task.Result;
            }
            else
            {
                // Starts the work and returns at once; _returnAsyncEventArgs is null when the
                // synchronous marker was used, but that path never reaches here.
                _task?.Start();
            }

            return _returnAsyncEventArgs;
        }

        public void Dispose()
        {
            // Disposes only the work task; Task.Dispose throws if the task has not completed.
            _task?.Dispose();
        }
    }
}
