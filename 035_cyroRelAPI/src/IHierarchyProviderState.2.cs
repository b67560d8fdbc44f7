using cyroRel.API.Cache;
using System.Threading;

namespace cyroRel.API
{
    /// <summary>
    /// Defines the default state of the hierarchy provider
    /// </summary>
    public interface IHierarchyProviderState
    {
        /// <summary>
        /// The current bearer to set for each request
        /// </summary>
        public TokenInfo BearerToken { get; }

        /// <summary>
        /// The current user id to use on the server.
        /// </summary>
        public int UserId { get; }

        /// <summary>
        /// The current language which should be used by the server to localize internal requests
        /// </summary>
        public string UserLanguage { get; }

        /// <summary>
        /// The current caching mode what should be used by the API to work with cached content
        /// </summary>
        public CacheMode CacheMode { get; }

        /// <summary>
        /// The default cancellationToken which will be used by default on every API call
        /// </summary>
        public CancellationToken CancellationToken { get; }
    }
}
