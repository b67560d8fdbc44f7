/*
 * Subscriber registration: target URI, secret, extra headers, the webhook names it listens to and
 * optional data filters, with active and permanent flags.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Web.Hooks.Common.Models
{
    public class WebHookSubscription
    {

        #region ** constructors **

        /// <summary>
        /// New subscriptions start active and not permanent, with empty headers, an empty webhook
        /// list and a UTC creation time. Id stays Guid.Empty and DataFilters stays null until they
        /// are set.
        /// </summary>
        public WebHookSubscription()
        {
            IsActive = true;
            IsPermanent = false;
            Headers = new Dictionary<string, string>();
            WebHooks = new List<string>();
            CreationTime = DateTime.UtcNow;
        }

        #endregion

        #region ** properties **

        public Guid Id { get; set; }

        public DateTime CreationTime { get; set; }

        public string WebHookUri { get; set; }

        public string Secret { get; set; }

        public bool IsActive { get; set; }

        public bool IsPermanent { get; set; }

        public IList<string> WebHooks { get; set; }

        public IList<WebHookSubscriptionDataFilter> DataFilters { get; set; }

        public IDictionary<string, string> Headers { get; set; }

        #endregion
    }
}
