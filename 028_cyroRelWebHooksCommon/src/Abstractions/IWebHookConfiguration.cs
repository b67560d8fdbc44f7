/*
 * Delivery settings: attempt limit, timeout, startup cleanup, JSON settings and automatic
 * deactivation. Each Use* method takes a factory over IServiceProvider, so the caller supplies the
 * queue and persistence implementations.
 */
using cyroRel.Web.Hooks.Common.Models;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IWebHookConfiguration
    {
        int MaxSendAttemptCount { get; set; }

        TimeSpan TimeoutDuration { get; set; }

        bool AutoCleanupOnStartup { get; set; }

        IServiceCollection Services { get; }

        JsonSerializerSettings JsonSerializerSettings { get; set; }

        bool IsAutomaticSubscriptionDeactivationEnabled { get;set; }
        
        /// <summary>
        /// Consecutive-failure threshold that goes with IsAutomaticSubscriptionDeactivationEnabled
        /// above.
        /// </summary>
        int MaxConsecutiveFailCountBeforeDeactivateSubscription { get; set; }

        void UseEventQueue(Func<IServiceProvider, IQueueProvider<WebHookEvent>> provider);

        void UseSenderQueue(Func<IServiceProvider, IQueueProvider<WebHookSenderArgs>> provider);

        void UsePersistence(Func<IServiceProvider, IPersistenceProvider> provider);
    }
}
