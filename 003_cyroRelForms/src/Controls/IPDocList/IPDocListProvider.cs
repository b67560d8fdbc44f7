using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.IPDocList
{
    /// <summary>
    /// Class that contains helper methods for <see cref="IPDocList"/> to retrieve
    /// the needed data.
    /// </summary>
    public class IPDocListProvider : IDocListDataProvider
    {
        private readonly object _lock = new object();

        private Task<int> _fetchCount;
        private int _hash;
        private readonly Func<Task<IItemListProvider>> _providerRetriever;
        private IItemListProvider _provider;

        /// <summary>
        /// Initializes a new instance of the <see cref="IPDocListProvider" /> class.
        /// </summary>
        /// <param name="providerRetriever">A Func that accesses the IItemListProvider.</param>
        public IPDocListProvider(Func<Task<IItemListProvider>> providerRetriever)
        {
            // The retriever is required because every server call goes through the provider it
            // supplies.
            _providerRetriever = providerRetriever ?? throw new ArgumentNullException(nameof(providerRetriever));
        }

        /// <summary>
        /// The retrieved provider is cached on first success; concurrent first calls may each
        /// invoke the retriever before the field is set, and the last result is kept.
        /// </summary>
        private async Task<IItemListProvider> GetProvider()
        {
            if (_provider != null)
                return _provider;

            // A null result from the retriever is not cached, so the next call invokes the
            // retriever again.
            var p = await _providerRetriever();
            return _provider = p;
        }

        /// <summary>
        /// Obsolete.
        /// Will be removed 2026.3
        /// </summary>
        [Obsolete("Use GetDocListCount(string uri, List<DocListFilter> filter) instead. Will be removed 2026.3!", true)]
        public Task<int> GetDocListCount(object uri, List<DocListFilter> filter)
        {
            // Forwards to the string overload; a uri that is not a string becomes null.
            return this.GetDocListCount(uri as string, filter);
        }

        /// <summary>
        /// Gets the doc list count.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>A Task representing the response from cyroRel Server.</returns>
        public Task<int> GetDocListCount(string uri, List<DocListFilter> filter)
        {
            return GetDocListCount(uri, filter, false);
        }

        /// <summary>
        /// Gets the doc list count.</summary>
        /// <param name="uri">The URI.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="waitForResult">Defines whether to wait for the result or not.</param>
        /// <returns>A Task representing the response from cyroRel Server.</returns>
        public Task<int> GetDocListCount(string uri, List<DocListFilter> filter, bool waitForResult)
        {
            // The lock keeps the hash comparison, the replacement of _fetchCount and the update of
            // _hash together, so two concurrent callers cannot both start a fetch for the same new
            // query.
            lock (_lock)
            {
                // New hash code! Assume different query
                var hashCode = uri.SafeHashCodeIfNotNull() ^ filter.SafeHashCodeIfNotNull();
                // The cache key is the XOR of the uri and filter hash codes, so two different
                // queries whose hashes collide are treated as the same query and reuse the earlier
                // count.
                if (hashCode != _hash)
                {
                    _fetchCount =
                        Task.Run(
                            async () =>
                            {
                                var provider = await GetProvider();
                                var result = await provider.GetCountAsync(uri, filter);
                                // A failed server call yields 0, and that 0 stays cached for this
                                // query like any successful count.
                                return result.IsSuccess ? result.Result : 0;
                            }
                        );
                    _fetchCount.ConfigureAwait(false);
                    // The hash is stored only after the new fetch has been started, so a following
                    // call for the same query finds this task.
                    _hash = hashCode;

                    // Maybe await for the result according to setting. Default = false
                    // If so return task from Fetchcount Task;
                    if (waitForResult)
                        return _fetchCount;
                    // Without waiting, the caller gets 1 at once while the real count is still
                    // being fetched in the background; a later call for the same query returns the
                    // stored count once it has finished.
                    return Task.Run(() => 1);
                }

                // same query already fetching or fetched
                if (_fetchCount is not null)
                {
                    // A finished count is returned directly, so the server is asked again only
                    // after the uri or filter changes or ResetCache clears the hash.
                    if (_fetchCount.IsCompleted)  // no need to fetch again
                        return Task.Run(() => _fetchCount.Result);
                    if (waitForResult)
                        return _fetchCount;
                    return Task.Run(() => 1);
                }

                // Not yet fetched
                _fetchCount =
                    Task.Run(
                        async () =>
                        {
                            var provider = await GetProvider();
                            var result = await provider.GetCountAsync(uri, filter);
                            return result.IsSuccess ? result.Result : 0;
                        }
                    );

                _fetchCount.ConfigureAwait(false);
                _hash = hashCode;
                // Maybe await for the result according to setting. Default = false
                // If so return task from Fetchcount Task;
                if (waitForResult)
                    return _fetchCount;
                return Task.Run(() => 1);
            }
        }

        /// <summary>
        /// Return the page with links if link tables are present otherwise just the page
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<List<Dictionary<string, object>>> GetDocListPageWithLinks(DocListPageRequest request)
        {
            var task = Task.Run(async () =>
            {
                var provider = await GetProvider(); 
                var result = await provider.GetPageWithLinksAsync(request);
                // A failed page request yields null rather than an empty list, so callers must
                // check for null.
                return result.IsSuccess ? result.Result : null;
            });
            task.ConfigureAwait(false);
            return task;
        }

        /// <summary>
        /// Gets the document list schema asynchronously.
        /// </summary>
        /// <param name="uri">The document or folder URI.</param>
        /// <param name="desiredProperties">The desired properties (optional).</param>
        /// <returns>An awaitable Task containing either the <see cref="DocListSchema"/> or null if the call was not successful.</returns>
        /// <value>The document list schema.</value>
        [Obsolete("Use GetDocListSchema(string uri, List<string> desiredProperties) instead. Will be removed 2026.3!", true)]
        public Task<DocListSchema> GetDocListSchema(object uri, List<string> desiredProperties)
        {
            return this.GetDocListSchema(uri as string, desiredProperties);
        }

        /// <summary>
        /// Gets the document list schema asynchronously.
        /// </summary>
        /// <param name="uri">The document or folder URI.</param>
        /// <param name="desiredProperties">The desired properties (optional).</param>
        /// <returns>An awaitable Task containing either the <see cref="DocListSchema"/> or null if the call was not successful.</returns>
        /// <value>The document list schema.</value>
        public Task<DocListSchema> GetDocListSchema(string uri, List<string> desiredProperties)
        {
            var task = Task.Run(async () =>
            {
                var provider = await GetProvider();
                var result = await provider.GetSchemaAsync(uri, desiredProperties);
                // A failed schema request yields null, as the summary states.
                return result.IsSuccess ? result.Result : null;
            });
            task.ConfigureAwait(false);
            return task;
        }

        /// <summary>
        /// Gets the doc positon for select.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="selectUri">The select URI.</param>
        /// <returns>The position of the doc</returns>
        [Obsolete("Use GetDocPositionForSelect(DocListPageRequest request, string selectUri) instead. Will be removed 2026.3!", true)]
        public Task<int> GetDocPositionForSelect(DocListPageRequest request, object selectUri)
        {
            return GetDocPositionForSelect(request, selectUri as string);
        }

        /// <summary>
        /// Gets the doc positon for select.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="selectUri">The select URI.</param>
        /// <returns>The position of the doc</returns>
        public Task<int> GetDocPositionForSelect(DocListPageRequest request, string selectUri)
        {
            var task = Task.Run(async () =>
            {
                var provider = await GetProvider();
                var result = await provider.GetPositionForSelectAsync(request, selectUri);
                // A failed lookup yields 0, which cannot be told apart from a document found at
                // position 0.
                return result.IsSuccess ? result.Result : 0;
            });
            task.ConfigureAwait(false);
            return task;
        }

        /// <summary>
        /// Resets the search cache.
        /// </summary>
        public void ResetCache()
        {
            // Setting the hash to 0 makes the next count request for a non-zero hash start a new
            // fetch; a query whose combined hash is itself 0 still matches and reuses the old
            // task.
            lock (_lock) 
                _hash = 0;
        }
    }
}
