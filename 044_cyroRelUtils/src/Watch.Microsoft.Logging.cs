/*
 * Times and logs one method call through Microsoft.Extensions.Logging. The constructor stamps
 * Start from the clock and writes an ENTER entry, LogMessageInternal writes LOG entries, and
 * Dispose writes an EXIT entry with elapsed time and any result or exception set in between. All
 * entries come from BuildSignature, which returns a message template and an argument list that
 * must stay aligned by position. The id counter lives on the Serilog Watch class, so both kinds of
 * watch draw ids from one sequence.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using ValueTuple = System.ValueTuple;

namespace cyroRel.Utils
{
    public class Watch_MicrosoftLogging :
        IWatch
    {
        /// <summary>
        /// Named placeholders appended by BuildSignature; the logger binds named placeholders by
        /// position, so each value must be added to the argument list in the same order its
        /// placeholder is appended.
        /// </summary>
        public const string __WATCH_MESSAGE__ = "{__WATCH_MESSAGE__}";
        public const string __WATCH_LOG_MESSAGE__ = "{__WATCH_LOG_MESSAGE__}";
        public const string __WATCH_RESULT__ = "{__WATCH_RESULT__}";
        public const string __WATCH_ERROR__ = "{__WATCH_ERROR__}";

        /// <summary>
        /// Attached to every entry this class writes, so watch entries can be filtered by event id.
        /// </summary>
        public static Microsoft.Extensions.Logging.EventId WatchEventId { get; set; } = new Microsoft.Extensions.Logging.EventId( 8888, "PSW" );
        public static string WatchPrefix { get; set; } = "PSW";

        private readonly int _watchId;
        /// <summary>
        /// Evaluated on first access to LoggingParameters. Item1 becomes the text inside the
        /// parentheses after the method name, and Item2 supplies the leading values of the argument
        /// list.
        /// </summary>
        private readonly Lazy<ValueTuple<string, object[]>> _loggingParameters;
        private readonly ISystemClock _clock;
        private bool _disposed = false;

        public ILogger Log { get; }
        public LogLevel Level { get; set; }
        public LogLevel FailedLevel { get; set; }
        public DateTime Start { get; }
        public string MethodName { get; }
        public ValueTuple<string, object[]> LoggingParameters => _loggingParameters.Value;
        public string[] Messages { get; }

        /// <summary>
        /// Reading this forces LazyResult, and setting it replaces LazyResult with a Lazy that
        /// returns the given value.
        /// </summary>
        [Obsolete( "Use LazyResult" )]
        public object Result { get => LazyResult?.Value; set => LazyResult = new Lazy<object>( () => value ); }

        public Lazy<object> LazyResult { get; set; }
        public Exception Failed { get; set; }

        [Obsolete( "Use cyroRel.Utils.WatchExtensions", true )]
        public Watch_MicrosoftLogging( ILogger log, object anonymousArgumentsObjectOrMessage = null, LogLevel logLevel = LogLevel.Trace, ISystemClock clock = null, [CallerMemberName] string methodName = null ) :
            this( log, anonymousArgumentsObjectOrMessage, null, logLevel, LogLevel.Error, clock, methodName )
        {
        }

        /// <summary>
        /// Reached through WatchExtensions.Watch, which passes Error as the failed level; the
        /// public constructor above is an obsolete error and cannot be compiled against.
        /// </summary>
        internal Watch_MicrosoftLogging( ILogger log, object anonymousArgumentsObject = null, string message = null, LogLevel logLevel = LogLevel.Trace, LogLevel logLevelFailed = LogLevel.Error, ISystemClock clock = null, [CallerMemberName] string methodName = null )
        {
            MethodName = methodName;
            Log = log;
            Level = logLevel;
            FailedLevel = logLevelFailed;

            // Interlocked keeps ids distinct when watches start on several threads; the first
            // watch in the process gets id 1.
            _watchId = Interlocked.Increment( ref Watch._nextWatchId );
            _clock = clock ?? new SystemClock();
            Start = _clock.Now;

            // Null gives no arguments and keeps only message; a string is treated as an extra
            // message placed before message; any other object is split into named arguments
            // lazily, so that work is skipped when no entry is ever built.
            if( anonymousArgumentsObject == null ) {
                _loggingParameters = new Lazy<ValueTuple<string, object[]>>( () => new ValueTuple<string, object[]>( null, Array.Empty<object>() ) );
                Messages = new[] { message };
            }
            else if( anonymousArgumentsObject is string msgStr ) {
                _loggingParameters = new Lazy<ValueTuple<string, object[]>>( () => new ValueTuple<string, object[]>( null, Array.Empty<object>() ) );
                Messages = new[] { msgStr, message };
            }
            else {
                _loggingParameters = new Lazy<ValueTuple<string, object[]>>( () =>
                    FluentSerilogLoggerExtensions.SplitForLogging(
                        anonymousArgumentsObject,
                        withVariableNames: true,
                        cultureInfo: null,
                        quoteIdentitfier: false,
                        keyValueSeparatorOnTop: ":",
                        separator: ", "
                        // writeOpenCloseTags: false (SplitForLogging has no such parameter)
                    )
                );
                Messages = new[] { message };
            }

            LogEnter();
        }

        private void LogEnter()
        {
            if( Log?.IsEnabled( Level ) == true ) {
                (StringBuilder format, object[] alreadyCalculatedTuple) = BuildSignature( "ENTER: " );
                Log
                    .With( Level, () => format.ToString() )
                    .Args( alreadyCalculatedTuple )
                    .EventId( WatchEventId )
                    .Log();
            }
        }

        public void LogMessageInternal( string message )
        {
            // Elapsed time is measured before the level check and passed on, so the LOG entry
            // shows how long the call has run so far.
            TimeSpan duration = _clock.Now - Start;

            if( Log?.IsEnabled( Level ) == true ) {
                (StringBuilder format, object[] alreadyCalculatedTuple) = BuildSignature( "LOG  : ", duration, message );
                Log
                    .With( Level, () => format.ToString() )
                    .Args( Concat( alreadyCalculatedTuple, message ) )
                    .EventId( WatchEventId )
                    .Log();
            }
        }

        private void LogExit()
        {
            TimeSpan duration = _clock.Now - Start;
            // Setting Failed moves the exit entry to FailedLevel, so a failed call can be written
            // at a higher level than a normal exit.
            LogLevel level = Failed == null ? Level : FailedLevel;

            if( Log?.IsEnabled( level ) == true ) {
                (StringBuilder format, object[] alreadyCalculatedTuple) = BuildSignature( "EXIT : ", duration );

                Log
                    .With( level, () => format.ToString() )
                    .Args( alreadyCalculatedTuple )
                    .EventId( WatchEventId )
                    .Log();
            }
        }

        /// <summary>
        /// Builds "{id}/{WatchPrefix}-{prefix}{MethodName}(...)", then a comma-joined tail of
        /// optional parts in fixed order: messages, log message, result, error, duration. Example:
        /// watch 5 in Load with no arguments, Messages joining to "start", a result set and a
        /// non-zero duration gives "5/PSW-EXIT : Load() {__WATCH_MESSAGE__}, resulted
        /// {__WATCH_RESULT__}, after " plus the formatted time, with arguments ["start", result].
        /// </summary>
        internal (StringBuilder, object[]) BuildSignature( string prefix, TimeSpan duration = default( TimeSpan ), string logMessage = null )
        {
            StringBuilder message = new StringBuilder( $"{_watchId}/{WatchPrefix}-{prefix}{MethodName}" );
            var logParameters = LoggingParameters.Item2 ?? Array.Empty<string>();
            var params_ = logParameters.ToList();

            if( !string.IsNullOrEmpty( LoggingParameters.Item1 ) ) {
                message.Append( "(" + LoggingParameters.Item1 + ")" );
            }
            else {
                // Empty parentheses are still written when there are no arguments, so every entry
                // has the same shape.
                message.Append( "()" );
            }

            var bracedMessages = new System.Collections.Generic.List<string>();

            string joinedMessages = Messages.JoinNotNull( ", " );

            if( !string.IsNullOrEmpty( joinedMessages ) ) {
                bracedMessages.Add( __WATCH_MESSAGE__ );
                params_.Add( joinedMessages );
            }

            if( !string.IsNullOrEmpty( logMessage ) ) {
                bracedMessages.Add( __WATCH_LOG_MESSAGE__ );
                params_.Add( logMessage );
            }

            // Reading Value runs a Lazy set by SetResultFunc here, during the first entry built
            // after it is set, a LOG entry included; the value is then cached for later entries.
            if( LazyResult?.Value != null ) {
                bracedMessages.Add( $"resulted {__WATCH_RESULT__}" );
                params_.Add( LazyResult?.Value );
            }

            if( Failed != null ) {
                bracedMessages.Add( $"failed {__WATCH_ERROR__}" );
                params_.Add( Failed );
            }

            // ENTER passes the default zero duration, so only LOG and EXIT entries get an "after"
            // part.
            if( duration > TimeSpan.Zero ) {
                bracedMessages.Add( "after " + duration.FormatDuration( true, false, false ) );
            }

            string joinedBracedMessages = bracedMessages.JoinNotNull( ", " );

            if( !string.IsNullOrEmpty( joinedBracedMessages ) ) {
                message
                    .Append( ' ' )
                    .Append( joinedBracedMessages );
            }

            return (message, params_.ToArray());
        }

        /// <summary>
        /// With no extra message, an args that is already an array is returned as is; if args is
        /// null or empty, the result is just the message; otherwise a new array is returned with
        /// the message last.
        /// </summary>
        private static object[] Concat( System.Collections.Generic.ICollection<object> args, string additionalMessage )
        {
            if( string.IsNullOrEmpty( additionalMessage ) ) {
                return args as object[] ?? args.ToArray();
            }

            if( args?.Any() != true ) {
                return new[] { additionalMessage };
            }

            return args.Concat( new[] { additionalMessage } ).ToArray();
        }

        protected virtual void Dispose( bool disposing )
        {
            LogExit();

            if( !_disposed ) {
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
    }
}
