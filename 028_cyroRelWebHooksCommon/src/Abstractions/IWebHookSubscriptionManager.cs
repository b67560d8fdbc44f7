/*
 * Async subscription-management contract: get by id, paged listing, active subscriptions for a
 * webhook name, a subscription check, and one combined add-or-update call.
 */
using cyroRel.Web.Hooks.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IWebHookSubscriptionManager
    {
        Task<WebHookSubscription> GetAsync(Guid id);

        Task<IEnumerable<WebHookSubscription>> GetAllSubscriptionsAsync(int skip, int take);

        Task<IEnumerable<WebHookSubscription>> GetAllActiveSubscriptions(string webHookName);

        Task<bool> IsSubscribedAsync(string webHookName);

        Task AddOrUpdateSubscriptionAsync(WebHookSubscription webHookSubscription);

        /// <summary>
        /// The active flag picks activation or deactivation in a single call.
        /// </summary>
        Task ActivateWebHookSubscriptionAsync(Guid id, bool active);
    }
}
