using System;
using System.Collections.Generic;
using System.Net;

namespace cyroRel.Core.AdminAPI.Client
{
    /// <summary>
    /// API Response
    /// </summary>
    public interface IApiResponse
    {
        /// <summary>
        /// Type the content was deserialized to.
        /// </summary>
        Type ResponseType { get; }

        /// <summary>
        /// Deserialized body; may be null when the body is empty or unreadable.
        /// </summary>
        object Content { get; }

        /// <summary>
        /// HTTP status returned by the server.
        /// </summary>
        HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Response headers; one name may carry several values.
        /// </summary>
        Multimap<string, string> Headers { get; }

        /// <summary>
        /// Error message set when the call fails.
        /// </summary>
        string ErrorText { get; set; }

        /// <summary>
        /// Cookies from the response.
        /// </summary>
        List<Cookie> Cookies { get; set; }

        /// <summary>
        /// Body text before deserialization.
        /// </summary>
        string RawContent { get; }
    }
}
