using Polly;
using RestSharp;

namespace cyroRel.Core.API.Client
{
    /// <summary>
    /// Process-wide retry policies, used when a configuration carries none of its own.
    /// </summary>
    public static class RetryConfiguration
    {
        /// <summary>Retry policy for synchronous requests.</summary>
        public static Policy<IRestResponse> RetryPolicy { get; set; }

        /// <summary>Retry policy for asynchronous requests.</summary>
        public static AsyncPolicy<IRestResponse> AsyncRetryPolicy { get; set; }
    }
}
