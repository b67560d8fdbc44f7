/*
 * Stored record of one published webhook event: its name, its data held as a string, its creation
 * time and its processing state.
 */
using System;

namespace cyroRel.Web.Hooks.Common.Models
{
    public class WebHookEvent
    {
        #region ** properties **

        public Guid Id { get; set; }

        public string WebHookName { get; set; }

        public string Data { get; set; }

        public DateTime CreationTime { get; set; }

        public bool IsProcessed { get; set; }
        public DateTime? ProcessedTime { get; set; }

        #endregion
    }
}
