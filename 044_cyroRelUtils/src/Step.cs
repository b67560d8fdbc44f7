using System;
using System.Threading;

namespace cyroRel.Utils
{
    /// <summary>
    /// A step can be 1 or more.<br />
    /// A process can wait for a specific step.<br />
    /// Another thread can increase the step and notifiy all waiting threads.
    /// </summary>
    public class Step
    {
        private readonly Object _lock = new Object();
        /// <summary>
        /// volatile lets Value be read without the lock and still see the latest increment.
        /// </summary>
        private volatile int _value = 0;
        public int Value { get { return _value; } }

        /// <summary>
        /// Resets the step count.
        /// </summary>
        public void Reset()
        {
            lock (_lock)
            {
                _value = 0;
                // Waiters wake, re-check, and go back to waiting, because 0 is below any positive
                // step.
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Increments the step by the given amount of steps.<br />
        /// Waiting threads are notified upon increment.
        /// </summary>
        /// <param name="steps">The amount of steps to increment.</param>
        public int Next(int steps = 1)
        {
            // Returns the value read before this increment. Example: at 2, Next(3) returns 2 and
            // Value becomes 5. If steps is zero or less, nothing is added but waiters are still
            // pulsed.
            int res = _value;
            lock (_lock)
            {
                while (steps-- > 0)
                    Interlocked.Increment(ref _value);
                Monitor.PulseAll(_lock);
            }
            return res;
        }

        /// <summary>
        /// Waits for a given step.<br />
        /// Wait is ended when the given step is reached or when a timeout happens.
        /// </summary>
        /// <param name="step">The step to wait for.</param>
        /// <param name="timeout">A max. timeout for the wait operation or <c>null</c> for no timeout.</param>
        /// <returns><c>true</c> when the step is reached; <c>false</c> when a timeout happened.</returns>
        public bool Wait(int step, TimeSpan? timeout = default)
        {
            lock (_lock)
            {
                // Every change wakes all waiters, so each one re-checks its own step in a loop.
                while (_value < step)
                {
                    // The timeout restarts after each wake-up, so the total wait can be longer
                    // than timeout.
                    bool res = timeout != null ? Monitor.Wait(_lock, timeout.Value) : Monitor.Wait(_lock);
                    if (res == false)
                        return false;
                }
            }
            return true;
        }

        public override string ToString()
        {
            return String.Format("Step {0}", Value);
        }
    }
}
