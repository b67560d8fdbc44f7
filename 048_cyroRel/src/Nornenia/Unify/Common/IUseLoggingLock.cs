using System;

using Serilog;

namespace Nornenia.Unify.Common
{
    ///// <summary>
    ///// Specifies a interface to ensure self-synchronizied logging-based lock.
    ///// </summary>
    public interface IUseLoggingLock
    {
        /// <summary>
        /// Implementers expose a logger together with a callback that returns the lock object.
        /// </summary>
        ILogger Log { get; }
        Func<object> InitializeLockIfNullCallback();
    }
}
