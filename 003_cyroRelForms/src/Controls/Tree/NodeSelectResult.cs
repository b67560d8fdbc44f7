/*
 * The outcome of selecting a tree node, either known at once or pending on a background task.
 * Create gives a finished result with a completed NoTask task. Run starts as Running, and a
 * continuation copies the task's value into Result when it finishes. Wait returns at once unless
 * the result is still Running; in that case it awaits the background task and returns the updated
 * Result, rethrowing any failure.
 */
using cyroRel.Utils;

using System;
using Serilog;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.Tree
{
    public class NodeSelectResult
    {
        private readonly object _lock = new object();

        public static NodeSelectResult Create(ResultValues result)
            => new NodeSelectResult
            {
                Result = result,
                BackgroundTask = Task.FromResult(ResultValues.NoTask),
            };

        public static NodeSelectResult Run(Task<ResultValues> backgroundTask)
        {
            var result = new NodeSelectResult
            {
                Result = ResultValues.Running,
            };
            // The continuation writes Result, so Wait sees the final value once BackgroundTask
            // completes. If the source task faults, reading a.Result throws inside the
            // continuation and Result stays Running.
            result.BackgroundTask = backgroundTask.ContinueWith(a => result.Result = a.Result);
            return result;
        }

        [Obsolete("You should not use this - compare with ResultValues", true)]
        public static bool operator ==(NodeSelectResult left, NodeSelectResult right) => left?.Result == right?.Result;

        [Obsolete("You should not use this - compare with ResultValues", true)]
        public static bool operator !=(NodeSelectResult left, NodeSelectResult right) => left?.Result != right?.Result;

        /// <summary>
        /// Comparing against a ResultValues or null is the supported way to test the outcome; a
        /// null NodeSelectResult equals only a null value.
        /// </summary>
        public static bool operator ==(NodeSelectResult left, ResultValues? right) => left?.Result == right;

        public static bool operator !=(NodeSelectResult left, ResultValues? right) => left?.Result != right;

        public override bool Equals(object obj)
            => Equals(Result, (obj as NodeSelectResult)?.Result)
                && BackgroundTask == (obj as NodeSelectResult)?.BackgroundTask;

        /// <summary>
        /// Combines the hashes of the same two members that Equals compares.
        /// </summary>
        public override int GetHashCode()
            => CommonHelper.ROL(CommonHelper.SafeGetHashCode(Result), 0) ^ CommonHelper.ROL(CommonHelper.SafeGetHashCode(BackgroundTask), 1);

        public async Task<ResultValues> Wait()
        {
            lock (_lock)
            {
                if (Result != ResultValues.Running)
                    return Result;
            }

            _log.Debug("waiting for node-selection task...");

            try
            {
                await Task.WhenAll(BackgroundTask);
                _log.Debug("node-selection task finished with: {BackgroundTaskResult}. Result was set to: {Result}", BackgroundTask.Result, Result);
            } catch (Exception e)
            {
                _log.Debug(e, "waiting for node-selection task failed. Result was set to: {Result}", Result);
                throw;
            }

            return Result;
        }

        public override string ToString() => $"NodeSelectResult({Result})";

        /// <summary>
        /// Running marks a pending background task; Wait treats every other value as final.
        /// </summary>
        public enum ResultValues
        {
            Selected = 1,
            AlreadySelected = 2,
            NotFound = 3,
            Canceled = 4,
            Running = 5,
            NoTask = 6,
        }

        public ResultValues Result { get; private set; }

        public Task<ResultValues> BackgroundTask { get; private set; }

        private static readonly ILogger _log = Log.ForContext<NodeSelectResult>();
    }
}
