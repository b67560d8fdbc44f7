using System;

namespace cyroRel.Utils
{
    /// <summary>
    /// Source of the current time, so that callers (Watch, SemaphoreHandler) can be given another clock.
    /// </summary>
    public interface ISystemClock
    {
        DateTime Now { get; }

        DateTime UtcNow { get; }
    }
}
