using System;

namespace cyroRel.Utils
{
    /// <summary>
    /// Provides access to <see cref="DateTime"/>.
    /// </summary>
    public class SystemClock : ISystemClock
    {
        /// <summary>
        /// Local time. ISystemClock lets callers supply another clock.
        /// </summary>
        public DateTime Now { get { return DateTime.Now; } }
        public DateTime UtcNow { get { return DateTime.UtcNow; } }
    }
}
