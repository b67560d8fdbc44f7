/*
 * Carries one retry state; the debugger display shows only State.
 */
using System.Diagnostics;

namespace cyroRel.API.Retry
{
    [DebuggerDisplay("{State}")]
    public class ShouldRetryData
    {
        public RetryState State { get; set; }
    }
}
