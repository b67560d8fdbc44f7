/*
 * Implements IWaiting with real time: Delay returns Task.Delay's task, and Sleep blocks the
 * calling thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
    public class DefaultWaiting : IWaiting
    {
        public Task Delay(TimeSpan delay)
        {
            return Task.Delay(delay);
        }

        public void Sleep(TimeSpan delay)
        {
            Thread.Sleep(delay);
        }
    }
}
