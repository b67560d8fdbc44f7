/*
 * Async store contract for subscriptions: lookup by id, create, update, activate or disable by id,
 * paged listing, and a check by webhook name.
 */
using cyroRel.Web.Hooks.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface ISubscriptionRepository
    {
        Task<WebHookSubscription> GetSubscription(Guid id);

        Task CreateSubscription(WebHookSubscription webHookSubscription);

        Task UpdateSubscription(WebHookSubscription webHookSubscription);

        Task ActivateSubscription(Guid id);

        Task DisableSubscription(Guid id);

        Task<IEnumerable<WebHookSubscription>> GetAllSubscriptions(int skip, int take);

        /// <summary>
        /// Filters by a single webhook name, unlike the paged GetAllSubscriptions.
        /// </summary>
        Task<IEnumerable<WebHookSubscription>> GetAllActiveSubscriptions(string webHookName);

        Task<bool> IsSubscribed(string webHookName);
    }
}
