using System;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common
{
    /// <summary>
    /// Error response that is sent to client.
    /// </summary>
    /// <remarks>
    /// The server SHALL transmit different error codes in different situations. If there is more than one error in a
    /// request, then server SHALL generate the error code which best describes the error.
    /// </remarks>
    public class CmisErrorStatus
    {
        /// <summary>
        /// JSON error body; Exception holds the error type, not a .NET exception.
        /// </summary>
        public CmisErrorStatus(CmisErrorType error, string message)
        {
            Exception = error;
            Message = message;
        }

        public CmisErrorStatus(CmisErrorType error)
        {
            Exception = error;
        }

        public CmisErrorType Exception { get; set; }

        public string? Message { get; set; }
    }
}
