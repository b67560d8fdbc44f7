using System;
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    /// <summary>
    /// Groups the three repositories behind one store so they can be registered together.
    /// </summary>
    public interface IPersistenceProvider
    {
        IEventRepository EventRepository { get; }

        ISendAttemptRepository SendAttemptRepository { get; }
        
        ISubscriptionRepository SubscriptionsRepository { get; }

        /// <summary>
        /// Ensure that the persistence store that will be used for this application exists.
        /// </summary>
        void EnsureStoreExists();

        /// <summary>
        /// Cleanup old Events and send attempts.
        /// </summary>
        /// <param name="olderThan">Only entries older than this date will be cleaned up.</param>
        Task CleanUp(DateTime olderThan);        
    }
}
