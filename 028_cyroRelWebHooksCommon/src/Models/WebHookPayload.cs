/*
 * Payload envelope for a webhook delivery. The validating constructor fills the id, event name,
 * attempt number and JSON text and stamps CreationTime in UTC. The parameterless constructors
 * leave every property at its default.
 */
using cyroRel.Web.Hooks.Common.Abstractions;
using System;

namespace cyroRel.Web.Hooks.Common.Models
{
    public class WebHookPayload
    {
        #region ** properties **

        public string Id { get; set; }

        public string Event { get; set; }

        public int Attempt { get; set; }

        public string JsonData { get; set; }

        public DateTime CreationTime { get; set; }

        #endregion

        #region ** constructors **

        public WebHookPayload()
        {
            
        }

        public WebHookPayload(string id, string @event, int attempt, string jsonData)
        {
            // An empty or whitespace id also raises ArgumentNullException, not only a null one.
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            if (string.IsNullOrWhiteSpace(@event))
            {
                throw new ArgumentNullException(nameof(@event));
            }

            // Attempts count from 1, so 0 and negative values are rejected.
            if (attempt <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(attempt));
            }
            
            Id = id;
            Event = @event;
            Attempt = attempt;
            // JsonData is not checked and may be null.
            JsonData = jsonData;
            CreationTime = DateTime.UtcNow;
        }
        #endregion
    }

    /// <summary>
    /// Typed variant whose Data holds a T beside the inherited JsonData text. Its only constructor
    /// is parameterless, so none of the base checks run.
    /// </summary>
    public class WebHookPayload<T> : WebHookPayload where T : IWebHookPayloadData
    {
        
        #region ** properties **

        public T Data { get; set; }
        #endregion

        #region ** constructors **

        public WebHookPayload() :base()
        {
        }
        #endregion
    }
}
