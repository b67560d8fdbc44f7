/*
 * Wraps a SemaphoreSlim, capped at 1000 slots, so callers can enter synchronously or
 * asynchronously and get back a scope whose disposal gives the slot back. Each enter, release and
 * count change times itself with the injected clock. When one takes longer than the long-running
 * threshold, it logs the caller's stack at Information level. A scope can hand its slot back for a
 * while and take it again when the returned disposable is disposed, and a flag shared by its
 * callbacks records whether it still holds the slot. The count can change at runtime, and a
 * factory builds handlers that share one logger, count and threshold.
 */
using Serilog;
using Serilog.Events;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
    public class SemaphoreHandler : ISemaphoreHandler, IDisposable
    {
        /// <summary>
        /// Serves both as the SemaphoreSlim maximum and as the upper bound accepted for count and
        /// newCount; a Release that would push the free slots past it makes SemaphoreSlim throw
        /// SemaphoreFullException.
        /// </summary>
        private const int _maxCount = 1000;
        /// <summary>
        /// This duration is used to determine if a larger wait or usage is expected.<br/>
        /// For any usage duration beyond this value a warning will be logged.
        /// </summary>
        internal const double _secondsForLongRunningOperation = 30.0;

        /********************************************************************************/
        #region Properties

        private Serilog.ILogger Log { get; }
        private ISystemClock SystemClock { get; }

        /// <summary>
        /// Invoked just before every wait (Enter, EnterAsync, TemporaryLock) and every release; the
        /// public constructor passes null, so only the internal constructor can set them.
        /// </summary>
        private Action PreWaitForTestingAction { get; }
        private Action PreReleaseForTestingAction { get; }

        private SemaphoreSlim SemaphoreSlim { get; }
        private double SecondsForLongRunningOperation { get; }

        public string Name { get; }
        /// <summary>
        /// The configured total of slots, not the number currently free; ToString reports the free
        /// ones separately from the semaphore's CurrentCount.
        /// </summary>
        public int Count { get; private set; }

        public SemaphoreHandler(ILogger logger, string semaphoreName, int count = 1, double? secondsForLongRunningOperation = _secondsForLongRunningOperation)
            : this(logger, semaphoreName, count, secondsForLongRunningOperation, null, null, null)
        {
        }

        private readonly Object _updateCountLock = new Object();
        /// <summary>
        /// An empty name is treated like a missing one and raises ArgumentNullException, and count
        /// must lie in 1..1000; a null clock falls back to SystemClock and a null threshold to 30
        /// seconds.
        /// </summary>
        internal SemaphoreHandler(ILogger logger, string semaphoreName, int count = 1, double? secondsForLongRunningOperation = _secondsForLongRunningOperation, ISystemClock systemClock = null, Action preWaitAction = null, Action preReleaseAction = null)
        {
            if (String.IsNullOrEmpty(semaphoreName))
                throw new ArgumentNullException(nameof(semaphoreName));
            if (count < 1 || count > _maxCount)
                throw new ArgumentException(String.Format("A count of {0} is invalid: Expecting [1 ... {1}].", count, _maxCount), nameof(count));

            Log = logger;
            Name = semaphoreName;
            SystemClock = systemClock ?? new SystemClock();

            PreWaitForTestingAction = preWaitAction;
            PreReleaseForTestingAction = preReleaseAction;

            // Starts with count free slots but allows up to _maxCount, which UpdateCount needs
            // when it releases extra slots.
            SemaphoreSlim = new SemaphoreSlim(count, _maxCount);

            // Initialize the count to configured value
            Count = count;
            SecondsForLongRunningOperation = secondsForLongRunningOperation ?? _secondsForLongRunningOperation;
        }

        #endregion
        /********************************************************************************/
        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not consulted, so the explicit and the finalizer path both dispose
        /// the semaphore; a later call sees IsDisposed and returns early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;
            SemaphoreSlim.Dispose();
            IsDisposed = true;
        }

        ~SemaphoreHandler()
        {
            Dispose(false);
        }

        public bool IsDisposed { get; private set; }
        private void VerifyNotDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(Name, "The " + nameof(SemaphoreHandler) + "(" + Name + ") is already disposed!");
        }

        #endregion
        /********************************************************************************/
        #region Update Count

        public void UpdateCount(int newCount = 1)
        {
            // The range check runs before the disposed check, so an out-of-range value on a
            // disposed handler still reports ArgumentException.
            if (newCount < 1 || newCount > _maxCount)
                throw new ArgumentException(String.Format("A count of {0} is invalid: Expecting [1 ... {1}].", newCount, _maxCount), nameof(newCount));
            VerifyNotDisposed();

            DateTime start = SystemClock.Now;
            try
            {
                // The lock keeps two concurrent updates from computing delta against the same
                // Count. Example: 3 to 5 gives delta 2 and releases two slots; 5 to 2 gives delta
                // -3, the loop runs for i = 0, -1, -2, and each Wait absorbs one slot, blocking
                // until a holder releases if none is free.
                lock (_updateCountLock)
                {
                    int delta = newCount - Count;
                    if (delta > 0)
                        SemaphoreSlim.Release(delta);
                    if (delta < 0)
                        for (int i = 0; i > delta; i--)
                            SemaphoreSlim.Wait();
                    // Assigned only after the release or every wait has returned; an exception
                    // skips this and is logged and rethrown.
                    Count = newCount;
                }
            }
            catch (Exception ex)
            {
                Log?.Error(ex, "Error updating count from {Count} to {NewCount} for {Semaphore}", Count, newCount, this);
                throw;
            }

            // Log slow operation
            LogDuration(start, 2, String.Format("{0}({1} -> {2})", nameof(UpdateCount), Count, newCount));
        }

        #endregion
        /********************************************************************************/
        #region Enter / Release

        public SemaphoreScope Enter(CancellationToken cancellationToken = default)
        {
            VerifyNotDisposed();

            DateTime start = SystemClock.Now;
            try
            {
                PreWaitForTestingAction?.Invoke();
                // A cancelled token makes Wait throw OperationCanceledException; the catch logs
                // and rethrows, so no scope is created and the caller has nothing to release.
                SemaphoreSlim?.Wait(cancellationToken);
            }
            catch (Exception ex)
            {
                Log?.Error(ex, "Error entering {Semaphore}", this);
                throw;
            }

            // Log slow operation
            LogDuration(start, 2, nameof(Enter));

            // Dispose will release again
            return CreateScope(cancellationToken);
        }

        /// <summary>
        /// Builds a scope that releases on dispose only while it still holds its slot.
        /// </summary>
        private SemaphoreScope CreateScope(CancellationToken cancellationToken)
        {
            // Captured by all three lambdas: a temporary release clears it and a successful relock
            // sets it, so disposing the scope releases only while the slot is held. Example:
            // enter, temporarily release, then dispose the scope without relocking; held is false
            // and no second Release happens.
            bool held = true;
            return new SemaphoreScope(
                () => { if (held) Release(); },
                () => { TemporaryRelease(); held = false; },
                token => { TemporaryLock(token); held = true; },
                cancellationToken);
        }

        public async Task<SemaphoreScope> EnterAsync(CancellationToken cancellationToken = default)
        {
            VerifyNotDisposed();

            DateTime start = SystemClock.Now;
            try
            {
                PreWaitForTestingAction?.Invoke();
                if (SemaphoreSlim != null)
                    await SemaphoreSlim.WaitAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log?.Error(ex, "Error entering {Semaphore}", this);
                throw;
            }

            // Log slow operation
            LogDuration(start, 2, nameof(EnterAsync));

            // Dispose will release again
            return CreateScope(cancellationToken);
        }

        /// <summary>
        /// Unlike Release, this throws on a disposed handler and rethrows release errors, so the
        /// lambda never clears held when the release failed.
        /// </summary>
        private void TemporaryRelease()
        {
            VerifyNotDisposed();

            DateTime start = SystemClock.Now;
            try
            {
                PreReleaseForTestingAction?.Invoke();
                SemaphoreSlim?.Release();
            }
            catch (Exception ex)
            {
                Log?.Warning(ex, "Error releasing {Semaphore}", this);
                throw;
            }

            // Log slow operation
            LogDuration(start, 2, "Temporary Release");
        }

        /// <summary>
        /// Returns quietly on a disposed handler, after which the scope still marks itself held; a
        /// cancelled wait throws before held is set, so the scope's disposal skips its release.
        /// </summary>
        private void TemporaryLock(CancellationToken cancellationToken)
        {
            if (IsDisposed)
                return;

            DateTime start = SystemClock.Now;
            try
            {
                PreWaitForTestingAction?.Invoke();
                SemaphoreSlim?.Wait(cancellationToken);
            }
            catch (Exception ex)
            {
                Log?.Error(ex, "Error entering {Semaphore}", this);
                throw;
            }

            // Log slow operation
            LogDuration(start, 2, "Leave Temporary Release");
        }

        /// <summary>
        /// Does nothing once disposed, and release errors are logged as warnings and swallowed, so
        /// disposing a scope does not throw from here.
        /// </summary>
        private void Release()
        {
            if (IsDisposed)
                return;

            DateTime start = SystemClock.Now;
            try
            {
                PreReleaseForTestingAction?.Invoke();
                SemaphoreSlim?.Release();
            }
            catch (Exception ex)
            {
                Log?.Warning(ex, "Error releasing {Semaphore}", this);
            }

            // Log slow operation
            LogDuration(start, 2, "Release");
        }

        /// <summary>
        /// The duration is only known after the operation ends, so slow waits are reported
        /// afterwards. An offset of 2 drops the frames of LogDuration and of the handler method
        /// that called it, and frames without a line number, for example those lacking debug
        /// symbols, are filtered out.
        /// </summary>
        private void LogDuration(DateTime start, int offset, string reason)
        {
            TimeSpan duration = SystemClock.Now - start;

            // Log slow operation
            if (duration.TotalSeconds > SecondsForLongRunningOperation)
            {
                LogEventLevel logLevel = LogEventLevel.Information;
                if (Log?.IsEnabled(logLevel) ?? false)
                {
                    string[] stackFrames = new StackTrace(offset, true)
                        .GetFrames()
                        .Where(a => a.GetFileLineNumber() > 0)
                        .Select(a => String.Format("{0} in file {1} line {2}", a.GetMethod(), a.GetFileName(), a.GetFileLineNumber()))
                        .ToArray();

                    Log
                        .With(logLevel)
                        .Message(String.Format("Waiting for {0} {{reason}} {{duration}} on {{stack}}", this))
                        .Args(reason, duration.FormatDuration(), stackFrames)
                        .Log();
                }
            }
        }

        #endregion
        /********************************************************************************/
        #region ToString

        public override string ToString()
        {
            string currentCount;
            try
            {
                // Any failure while reading CurrentCount becomes text instead, so building a log
                // message that embeds the handler does not fail on this read.
                currentCount = SemaphoreSlim.CurrentCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                currentCount = String.Format("unknown({0})", ex.Message);
            }

            return String.Format("{0}({1}, {2}: {3}, {4}: {5})",
                nameof(Semaphore),
                Name.FormatValue(),
                nameof(Count), Count,
                "Current", currentCount);
        }

        #endregion
        /********************************************************************************/
    }

    /// <summary>
    /// Its release action goes to the base scope, and Enter relies on that scope to give the slot
    /// back when it is disposed.
    /// </summary>
    public class SemaphoreScope : DisposableScope
    {
        internal Action TemporaryReleaseAction { get; }
        internal Action<CancellationToken> TemporaryLockAction { get; }
        internal CancellationToken CancellationToken { get; }

        internal SemaphoreScope(Action release, Action temporaryRelease, Action<CancellationToken> temporaryLock, CancellationToken cancellationToken)
            : base(release)
        {
            TemporaryReleaseAction = temporaryRelease;
            TemporaryLockAction = temporaryLock;
            CancellationToken = cancellationToken;
        }

        /// <summary>
        /// Releases the lock temporarily to allow another thread to use the waitable handle.<br/>
        /// The wait handle will be reacquired upon dispose.
        /// </summary>
        /// <returns>An <see cref="IDisposable"/> that needs to be disposed to regain the wait handle.</returns>
        public IDisposable TemporaryRelease()
        {
            TemporaryReleaseAction?.Invoke();
            // The returned scope calls back into TemporaryLock with the token captured at Enter,
            // so reacquiring is cancelled by the same token as the original wait.
            return new DisposableScope(TemporaryLock);
        }

        private void TemporaryLock()
        {
            TemporaryLockAction?.Invoke(CancellationToken);
        }
    }


    public class SemaphoreHandlerFactory : ISemaphoreHandlerFactory
    {
        /********************************************************************************/
        #region Properties

        public Serilog.ILogger Logger { get; }
        public int Count { get; }
        public double? SecondsForLongRunningOperation { get; }

        /// <summary>
        /// Count and threshold are not checked here; a bad count surfaces only when Create builds a
        /// handler, which then throws ArgumentException.
        /// </summary>
        public SemaphoreHandlerFactory(Serilog.ILogger logger = null, int count = 1, double? secondsForLongRunningOperation = SemaphoreHandler._secondsForLongRunningOperation)
        {
            this.Logger = logger;
            this.Count = count;
            this.SecondsForLongRunningOperation = secondsForLongRunningOperation;
        }

        #endregion
        /********************************************************************************/
        #region Func

        public ISemaphoreHandler Create(string semaphoreName)
        {
            // Each call builds a new independent handler, so two calls with the same name give two
            // separate semaphores.
            return new SemaphoreHandler(Logger, semaphoreName, Count, SecondsForLongRunningOperation);
        }

        #endregion
        /********************************************************************************/
    }
}
