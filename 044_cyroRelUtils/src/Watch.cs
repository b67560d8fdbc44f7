/*
 * Serilog version of the method watch. Construction stamps Start and writes ENTER,
 * LogMessageInternal writes LOG entries, and Dispose writes EXIT with elapsed time, result and
 * error. BuildSignature produces a Serilog message template and positional values that must match
 * its placeholders in order. Levels use LogEventLevel: Verbose for normal entries and Error for
 * failures when created through WatchExtensions.
 */
using Serilog;
using Serilog.Events;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using ValueTuple = System.ValueTuple;

namespace cyroRel.Utils
{
    public class Watch :
        IWatch
    {

        /// <summary>
        /// The :l format makes Serilog render these string values without quotes; result and error
        /// use default rendering.
        /// </summary>
        public const string __WATCH_MESSAGE__ = "{__WATCH_MESSAGE__:l}";
        public const string __WATCH_LOG_MESSAGE__ = "{__WATCH_LOG_MESSAGE__:l}";
        public const string __WATCH_RESULT__ = "{__WATCH_RESULT__}";
        public const string __WATCH_ERROR__ = "{__WATCH_ERROR__}";

        public static EventId WatchEventId { get; set; } = new EventId( 8888, "PSW" );
        public static string WatchPrefix { get; set; } = "PSW";

        /// <summary>
        /// One counter shared with Watch_MicrosoftLogging and changed only through
        /// Interlocked.Increment, so ids never repeat across the two classes.
        /// </summary>
        internal static int _nextWatchId = 0;

        private readonly int _watchId;
        /// <summary>
        /// Lazily splits the anonymous argument object. Item1 is placed in the parentheses and
        /// Item2 leads the value list.
        /// </summary>
        private readonly Lazy<ValueTuple<string, object[]>> _loggingParameters;
        private readonly ISystemClock _clock;
        private bool _disposed = false;

        public ILogger Log { get; }
        public LogEventLevel Level { get; set; }
        public LogEventLevel FailedLevel { get; set; }
        public DateTime Start { get; }
        public string MethodName { get; }
        public ValueTuple<string, object[]> LoggingParameters => _loggingParameters.Value;
        public string[] Messages { get; }

        /// <summary>
        /// Getter forces LazyResult; setter wraps the given value in a new Lazy.
        /// </summary>
        [Obsolete( "Use LazyResult" )]
        public object Result { get => LazyResult?.Value; set => LazyResult = new Lazy<object>( () => value ); }

        public Lazy<object> LazyResult { get; set; }
        public Exception Failed { get; set; }

        [Obsolete( "Use cyroRel.Utils.WatchExtensions", true )]
        public Watch( ILogger log, object anonymousArgumentsObjectOrMessage = null, LogEventLevel logLevel = LogEventLevel.Verbose, ISystemClock clock = null, [CallerMemberName] string methodName = null ) :
            this( log, anonymousArgumentsObjectOrMessage, null, logLevel, LogEventLevel.Error, clock, methodName )
        {
        }

        internal Watch( ILogger log, object anonymousArgumentsObject = null, string message = null, LogEventLevel logLevel = LogEventLevel.Verbose, LogEventLevel logLevelFailed = LogEventLevel.Error, ISystemClock clock = null, [CallerMemberName] string methodName = null )
        {
            MethodName = methodName;
            Log = log;
            Level = logLevel;
            FailedLevel = logLevelFailed;

            // Incremented atomically, so watches created on parallel threads still get distinct
            // ids.
            _watchId = Interlocked.Increment( ref _nextWatchId );
            _clock = clock ?? new SystemClock();
            Start = _clock.Now;

            // A string first argument is treated as a message rather than split into properties,
            // and it sits before message in Messages.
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
                        // writeOpenCloseTags: true (SplitForLogging has no such parameter)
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
            // Chooses FailedLevel as soon as Failed is non-null, so SetFailed must be called
            // before Dispose for the exit to be logged at that level.
            LogEventLevel level = Failed == null ? Level : FailedLevel;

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
        /// Example: watch 3 in Save with the string argument "retry", no message, Failed set and a
        /// non-zero duration gives "3/PSW-EXIT : Save() {__WATCH_MESSAGE__:l}, failed
        /// {__WATCH_ERROR__}, after " plus the formatted time, with values ["retry", exception].
        /// </summary>
        internal (StringBuilder, object[]) BuildSignature( string prefix, TimeSpan duration = default( TimeSpan ), string logMessage = null )
        {
            StringBuilder message = new StringBuilder( $"{_watchId}/{WatchPrefix}-{prefix}{MethodName}" );
            // Argument values are copied first because their placeholders sit in the parentheses,
            // ahead of every placeholder added below.
            var logParameters = LoggingParameters.Item2 ?? Array.Empty<string>();
            var params_ = logParameters.ToList();

            if( !string.IsNullOrEmpty( LoggingParameters.Item1 ) ) {
                message.Append( "(" + LoggingParameters.Item1 + ")" );
            }
            else {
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

            // Evaluating the Lazy here can run a function supplied through SetResultFunc; its
            // result is then cached for later entries.
            if( LazyResult?.Value != null ) {
                bracedMessages.Add( $"resulted {__WATCH_RESULT__}" );
                params_.Add( LazyResult?.Value );
            }

            if( Failed != null ) {
                bracedMessages.Add( $"failed {__WATCH_ERROR__}" );
                params_.Add( Failed );
            }

            // A zero or negative duration omits the "after" part, as on ENTER or when the clock
            // has not advanced.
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
        /// Appends the message as a final value only when it is non-empty; an empty args with a
        /// message yields a one-element array.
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
