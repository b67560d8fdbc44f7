/*
 * Async store contract for send attempts, keyed by their own Guid and linked to an event id and a
 * subscription id. It covers create, update, lookup, counting, and listing by subscription (paged)
 * or by event.
 */
using cyroRel.Web.Hooks.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface ISendAttemptRepository
    {
        Task CreateSendAttempt(WebHookSendAttempt webHookSendAttempt);

        Task UpdateSendAttempt(WebHookSendAttempt webHookSendAttempt);

        Task<WebHookSendAttempt> GetSendAttempt(Guid id);

        Task<int> GetSendAttemptCount(Guid webHookEventId, Guid webHookSubscriptionId);
        
        /// <summary>
        /// searchCount is the length of the run of consecutive failures to look for on one
        /// subscription.
        /// </summary>
        Task<bool> HasXConsecutiveFail(Guid webHookSubscriptionId, int searchCount);

        Task<IEnumerable<WebHookSendAttempt>> GetAllSendAttemptsBySubscription(Guid webHookSubscriptionId, int skip, int take);

        Task<IEnumerable<WebHookSendAttempt>> GetAllSendAttemptsByWebHookEventId(Guid webHookEventId);
    }
}
