using System;

namespace cyroRel.Core.API.Client
{
    /// <summary>
    /// An exception that carries the response headers of the failed call, which callers may replace.
    /// </summary>
    public interface IHasApiResponseHeaders
    {
        Multimap<string, string> Headers { get; set; }
    }

    /// <summary>
    /// API Exception
    /// </summary>
    public class ApiException : Exception, IHasApiResponseHeaders
    {
        /// <summary>The HTTP status code of the failed call (0 when no response came back).</summary>
        public int ErrorCode { get; set; }

        /// <summary>The body of the error response.</summary>
        public object ErrorContent { get; private set; }

        /// <summary>The headers of the error response.</summary>
        public Multimap<string, string> Headers { get; set; }

        public ApiException() { }

        public ApiException(int errorCode, string message) : base(message)
        {
            this.ErrorCode = errorCode;
        }

        public ApiException(int errorCode, string message, object errorContent = null, Multimap<string, string> headers = null) : base(message)
        {
            this.ErrorCode = errorCode;
            this.ErrorContent = errorContent;
            this.Headers = headers;
        }

        /// <summary>
        /// Wraps a failed call with a new message; status, content and headers are taken over from the inner exception.
        /// </summary>
        public ApiException(string message, ApiException innerException) : base(message, innerException)
        {
            if (innerException != null)
            {
                this.ErrorCode = innerException.ErrorCode;
                this.ErrorContent = innerException.ErrorContent;
                this.Headers = innerException.Headers;
            }
        }
    }
}
