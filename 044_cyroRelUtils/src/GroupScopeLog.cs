/*
 * Turns GroupScope events into structured log entries through fluent With, Message, Args and Log
 * calls on an ILogger. Each event kind (entering, waiting, leaving, and leaving after disposal)
 * has its own level. Each method picks one of four message templates, depending on whether a
 * prefix is set and whether a reason is given. The verb, including its "async" variant, is
 * concatenated into the template rather than passed as an argument, so the named placeholders line
 * up one-to-one with the values given to Args.
 */
using System;
using System.Dynamic;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils
{
    public class GroupScopeLog<TKey> : IGroupScopeLog<TKey>
    {
        public ILogger Logger { get; }
        public string LoggerPrefix { get; }
        public LogLevel EnterLevel { get; }
        public LogLevel WaitLevel { get; }
        public LogLevel LeaveLevel { get; }
        public LogLevel LeaveDisposedLevel { get; }

        /// <summary>
        /// Defaults: entering and leaving log at Debug, waiting at Information, and leaving a
        /// disposed scope at Warning. The logger is not checked for null here.
        /// </summary>
        public GroupScopeLog(
                ILogger logger, string loggerPrefix = null,
                LogLevel enterLevel = LogLevel.Debug,
                LogLevel waitLevel = LogLevel.Information,
                LogLevel leaveLevel = LogLevel.Debug,
                LogLevel leaveDisposedLevel = LogLevel.Warning)
        {
            Logger = logger;
            // A prefix that is null, empty or only whitespace ends up null, which selects the
            // templates without the {prefix} placeholder; for example "  Orders " becomes
            // "Orders".
            LoggerPrefix = loggerPrefix?.Trim();
            if (string.IsNullOrEmpty(LoggerPrefix)){
                LoggerPrefix = null;
            }
            EnterLevel = enterLevel;
            WaitLevel = waitLevel;
            LeaveLevel = leaveLevel;
            LeaveDisposedLevel = leaveDisposedLevel;
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through IGroupScopeLog. count
        /// is the free-slot count before the entry takes one, for example 1 for the first entry
        /// when MaxEnter is 1.
        /// </summary>
        void IGroupScopeLog<TKey>.LogEnter(
                TKey key,
                int count,
                string reason,
                bool async)
        {
            // An empty reason is treated like a missing one, so no trailing {reason} placeholder
            // is emitted.
            var hasReason = !string.IsNullOrEmpty(reason);
            var what = async ? "async entering" : "entering";

            if (LoggerPrefix != null){
                if (hasReason){
                    Logger.With(EnterLevel)
                            .Message("{prefix} " + what + " {key} with count {count} {reason}")
                            .Args(LoggerPrefix, key, count, reason)
                            .Log();
                } else {
                    Logger.With(EnterLevel)
                            .Message("{prefix} " + what + " {key} with count {count}")
                            .Args(LoggerPrefix, key, count)
                            .Log();
                }
            } else {
                if (hasReason){
                    Logger.With(EnterLevel)
                            .Message(what + " {key} with count {count} {reason}")
                            .Args(key, count, reason)
                            .Log();
                } else {
                    Logger.With(EnterLevel)
                            .Message(what + " {key} with count {count}")
                            .Args(key, count)
                            .Log();
                }
            }
        }

        /// <summary>
        /// wait is the 1-based retry number from GroupScope. A caller stuck behind a busy key
        /// produces "waiting #1", "#2" and so on, one entry per delay period.
        /// </summary>
        void IGroupScopeLog<TKey>.LogWait(
                TKey key,
                int wait,
                string reason,
                bool async)
        {
            var hasReason = !string.IsNullOrEmpty(reason);
            var what = async ? "async waiting" : "waiting";

            if (LoggerPrefix != null){
                if (hasReason){
                    Logger.With(WaitLevel)
                            .Message("{prefix} " + what + " #{wait} for {key}... {reason}")
                            .Args(LoggerPrefix, wait, key, reason)
                            .Log();
                } else {
                    Logger.With(WaitLevel)
                            .Message("{prefix} " + what + " #{wait} for {key}...")
                            .Args(LoggerPrefix, wait, key)
                            .Log();
                }
            } else {
                if (hasReason){
                    Logger.With(WaitLevel)
                            .Message(what + " #{wait} for {key}... {reason}")
                            .Args(wait, key, reason)
                            .Log();
                } else {
                    Logger.With(WaitLevel)
                            .Message(what + " #{wait} for {key}...")
                            .Args(wait, key)
                            .Log();
                }
            }
        }

        /// <summary>
        /// count is the free-slot value before the slot is returned, for example 0 when the only
        /// slot of a key with MaxEnter 1 is released.
        /// </summary>
        void IGroupScopeLog<TKey>.LogExit(
                TKey key,
                int count,
                string reason,
                bool async)
        {
            var hasReason = !string.IsNullOrEmpty(reason);
            var what = async ? "async leaving" : "leaving";

            if (LoggerPrefix != null){
                if (hasReason){
                    Logger.With(LeaveLevel)
                            .Message("{prefix} " + what + " {key} with count {count} {reason}")
                            .Args(LoggerPrefix, key, count, reason)
                            .Log();
                } else {
                    Logger.With(LeaveLevel)
                            .Message("{prefix} " + what + " {key} with count {count}")
                            .Args(LoggerPrefix, key, count)
                            .Log();
                }
            } else {
                if (hasReason){
                    Logger.With(LeaveLevel)
                            .Message(what + " {key} with count {count} {reason}")
                            .Args(key, count, reason)
                            .Log();
                } else {
                    Logger.With(LeaveLevel)
                            .Message(what + " {key} with count {count}")
                            .Args(key, count)
                            .Log();
                }
            }
        }

        /// <summary>
        /// Called when a scope is disposed after its GroupScope, so there is no count to report.
        /// The templates end with "of disposed GroupScope" and use LeaveDisposedLevel.
        /// </summary>
        void IGroupScopeLog<TKey>.LogExitDisposed(
                TKey key,
                string reason,
                bool async)
        {
            var hasReason = !string.IsNullOrEmpty(reason);
            var what = async ? "async leaving" : "leaving";

            if (LoggerPrefix != null){
                // With a reason, the reason follows the key directly, before the disposed suffix.
                if (hasReason){
                    Logger.With(LeaveDisposedLevel)
                            .Message("{prefix} " + what + " {key} {reason} of disposed GroupScope")
                            .Args(LoggerPrefix, key, reason)
                            .Log();
                } else {
                    Logger.With(LeaveDisposedLevel)
                            .Message("{prefix} " + what + " {key} of disposed GroupScope")
                            .Args(LoggerPrefix, key)
                            .Log();
                }
            } else {
                if (hasReason){
                    Logger.With(LeaveDisposedLevel)
                            .Message(what + " {key} {reason} of disposed GroupScope")
                            .Args(key, reason)
                            .Log();
                } else {
                    Logger.With(LeaveDisposedLevel)
                            .Message(what + " {key} of disposed GroupScope")
                            .Args(key)
                            .Log();
                }
            }
        }
    }
}
