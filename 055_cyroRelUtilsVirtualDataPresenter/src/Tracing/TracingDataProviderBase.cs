/*
 * Tracing decorators for data providers. TracingDataProviderBase0 holds the logger and log level
 * and provides TrackCall, which opens a watch around one backend call, records its result or
 * exception and rethrows failures. TracingDataProviderBase forwards the members shared by both
 * provider kinds through TrackCall, and the typed and untyped subclasses add the page call.
 * Arguments and results are passed through to the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Tracing
{
    internal class TracingDataProviderBase : TracingDataProviderBase0, IDataProviderBase
    {
        public IDataProviderBase Backend { get; }

        /// <summary>
        /// The backend is mandatory; logger and level go to the base class that owns TrackCall.
        /// </summary>
        protected TracingDataProviderBase(IDataProviderBase backend, ILogger? logger = null, LogLevel logLevel = LogLevel.Trace) : base(logger, logLevel)
        {
            Backend = backend ?? throw new ArgumentNullException(nameof(backend));
        }

        /// <inheritdoc />
        public Task<int> GetCount(string uri, List<VirtualPresenterFilter>? filter)
        {
            // The anonymous object records the arguments by name, and CallerMemberName fills in
            // the method name, here GetCount.
            return TrackCall(new { uri, filter }, () => Backend.GetCount(uri, filter));
        }

        /// <inheritdoc />
        public Task<int> GetPositionForSelect(VirtualPresenterPageRequest request, VirtualPresenterFilter selectFilter)
        {
            return TrackCall(new { request, selectFilter }, () => Backend.GetPositionForSelect(request, selectFilter));
        }

        /// <inheritdoc />
        public Task<VirtualPresenterSchema> GetSchema(string uri, List<string>? desiredProperties)
        {
            return TrackCall(new { uri, desiredProperties }, () => Backend.GetSchema(uri, desiredProperties));
        }

        /// <inheritdoc />
        public Task ResetCache()
        {
            // There are no arguments to record, so null is passed in their place.
            return TrackCall(null, () => Backend.ResetCache());
        }
    }

    internal class TracingDataProviderBase0
    {
        public ILogger? Logger { get; }

        public LogLevel LogLevel { get; }

        protected TracingDataProviderBase0(ILogger? logger = null, LogLevel logLevel = LogLevel.Trace)
        {
            Logger = logger;
            LogLevel = logLevel;
        }

        /// <summary>
        /// Variant for calls that return a value; formatResult, when given, shapes only what the
        /// watch records.
        /// </summary>
        protected async Task<TRes> TrackCall<TRes>(object? anonymousArgumentsObject, Func<Task<TRes>> func, Func<TRes, object?>? formatResult = null, [CallerMemberName] string? methodName = null)
        {
            // The watch is disposed on every exit, including after the rethrow in the catch block.
            using var w = Logger.Watch(anonymousArgumentsObject, LogLevel, methodName);
            try
            {
                var res = await func.Invoke().ConfigureAwait(false);
                // The result is formatted lazily through a delegate. With no formatter, or when
                // the formatter returns null, the raw result is recorded.
                w.SetResultFunc(() => formatResult?.Invoke(res) ?? res);
                return res;
            }
            catch (Exception e)
            {
                w.SetFailed(e);
                // throw; keeps the original exception and stack trace for the caller after the
                // failure is recorded.
                throw;
            }
        }

        /// <summary>
        /// Variant for calls without a result; apart from the watch itself, only failures are
        /// recorded.
        /// </summary>
        protected async Task TrackCall(object? anonymousArgumentsObject, Func<Task> func, [CallerMemberName] string? methodName = null)
        {
            using var w = Logger.Watch(anonymousArgumentsObject, LogLevel, methodName);
            try
            {
                await func.Invoke().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                w.SetFailed(e);
                throw;
            }
        }
    }
}
