using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
    /// <summary>
    /// Lets at most MaxEnter callers per key in at the same time.
    /// </summary>
    public interface IGroupScope<TKey> : IDisposable
    {
        int MaxEnter { get; }

        TimeSpan Delay { get; }

        IEnumerable<(TKey key, int count)> State { get; }

        IDisposable Enter(TKey key, string reason = null);

        Task<IDisposable> EnterAsync(TKey key, string reason = null);
    }
}
