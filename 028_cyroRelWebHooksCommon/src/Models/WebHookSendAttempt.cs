/*
 * Record of one try to deliver an event to a subscription, linking both ids and keeping the
 * response text and status.
 */
using System;
using System.Net;

namespace cyroRel.Web.Hooks.Common.Models
{
    public class WebHookSendAttempt
    {
        #region ** properties **

        public Guid Id { get; set; }

        public Guid WebHookEventId { get; set; }

        public Guid WebHookSubscriptionId { get; set; }

        public string Response { get; set; }

        /// <summary>
        /// Nullable, so an attempt can hold no status code.
        /// </summary>
        public HttpStatusCode? ResponseStatusCode { get; set; }

        public DateTime CreationTime { get; set; }

        public DateTime? LastModificationTime { get; set; }

        #endregion
    }
}
