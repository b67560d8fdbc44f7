using System;
using JetBrains.Annotations;

namespace cyroRel.Utils.WPF.Commands
{
    /// <summary>
    /// Error event that contains exception returned by command execute methods.<br />
    /// When the <see cref="Error"/> has only an <see cref="AggregateException.InnerExceptions"/> with a single-entry, this single entry is used as <see cref="Error"/>.
    /// The original exception is the <see cref="OriginalError"/> property.
    /// </summary>
    [PublicAPI]
    public class ExecuteActionErrorEventArgs
    {
        [NotNull] private FluentLoggerExtensions.Context _context { get; }
        [NotNull] private Lazy<FluentLoggerExtensions.Result> _result { get; }

        #region Constructors

        private ExecuteActionErrorEventArgs([CanBeNull] FluentLoggerExtensions.Context context)
        {
            _context = context ?? new FluentLoggerExtensions.Context();
            // Logging is deferred and runs at most once, no matter how often Log or Result is
            // accessed.
            _result = new Lazy<FluentLoggerExtensions.Result>(() => _context.Log());
        }

        public ExecuteActionErrorEventArgs([CanBeNull] FluentLoggerExtensions.Context context, [NotNull] Exception error)
            :this(context ?? new FluentLoggerExtensions.Context())
        {
            var error1 = error;
            if (error is AggregateException aggregateException)
            {
                // An AggregateException with exactly one inner exception is unwrapped, for example
                // from Task.Wait. With several inners, the aggregate itself is kept.
                if (aggregateException.InnerExceptions?.Count == 1)
                {
                    error1 = aggregateException.InnerExceptions[0];
                }
            }
            OriginalError = error;
            Error = error1;

            // The logged exception is the unwrapped one.
            _context.Exception(error1);
        }

        #endregion

        [NotNull] public Exception OriginalError { get; }
        [NotNull] public Exception Error { get; }

        /// <summary>
        /// Calls <see cref="Result"/> if required.
        /// </summary>
        public void Log()
        {
            // Nothing is logged in the designer. Reading Result still logs there.
            if (DelegateCommand.IsInDesignMode())
                return;
            if (!_result.IsValueCreated)
            {
                _ = _result.Value;
            }
        }
        [NotNull] public FluentLoggerExtensions.Result Result => _result.Value;
        [NotNull] public string Message => Result.Message;
    }
}
