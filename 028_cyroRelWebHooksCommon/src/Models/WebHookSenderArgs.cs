/*
 * Everything needed to send one event to one subscription: the event's id, name and data, plus the
 * subscription's id, URI, secret and headers.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Web.Hooks.Common.Models
{
    public class WebHookSenderArgs
    {
        #region ** properties **

        public Guid WebHookEventId { get; set; }

        public string WebHookName { get; set; }

        public string Data { get; set; }

        public Guid WebHookSubscriptionId { get; set; }

        public string WebHookUri { get; set; }

        public string Secret { get; set; }

        public IDictionary<string, string> Headers { get; set; }

        #endregion
    }
}
