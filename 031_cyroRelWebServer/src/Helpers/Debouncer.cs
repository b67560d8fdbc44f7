namespace cyroRel.Web.Server.Helpers
{
    /// <summary>
    /// Runs only the last action of a burst once waitTime passes with no newer call; the default
    /// wait is 3 seconds.
    /// </summary>
    public sealed class Debouncer<T>(TimeSpan? waitTime = null) : IDisposable
    {
        private readonly CancellationTokenSource cts = new();

        private readonly TimeSpan waitTime = waitTime ?? TimeSpan.FromSeconds(3);

        private int counter;

        /// <summary>
        /// Each call bumps the counter, and a delayed continuation runs only if its own number is
        /// still the latest, so earlier calls in the window drop out.
        /// </summary>
        public void Debounce(Action<T> action, T state)
        {
            // Increment the counter to "reset" the time window
            var current = Interlocked.Increment(ref counter);

            // Don't await, return control immediately
            _ = Task.Delay(waitTime)
                    .ContinueWith(task =>
                        {
                            // Only execute if the counter hasn't changed and we're not canceling
                            if (current== counter && !cts.IsCancellationRequested)
                                action(state);
                        },
                        cts.Token,
                        TaskContinuationOptions.None,
                        TaskScheduler.Default);
        }

        public void Dispose()
        {
            // Cancelling first stops pending continuations from being scheduled and makes any
            // already-running check skip the action.
            cts.Cancel();
            cts.Dispose();
        }
    }
}
