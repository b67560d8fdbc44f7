using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
    public interface IDocListDataProvider
    {
        /// <summary>
        ///     The new GetPage call, can produce links, and so on. :) Use this if you can. This gets called directly by
        ///     the UI while scrolling.
        /// </summary>
        /// <returns>A list of Data (DocListColumns) for a page in a DocLlist</returns>
        Task<List<Dictionary<string, object>>> GetDocListPageWithLinks(DocListPageRequest request);

        /// <summary>
        ///     Gets the count. Use cache if you can, it gets call on every scroll attempt by the UI.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <param name="filter">The filter.</param>
        [System.Obsolete("Use GetDocListCount(string uri, List<DocListFilter> filter) instead. Will be removed 2026.3!", true)]
        Task<int> GetDocListCount(object uri, List<DocListFilter> filter);
        /// <summary>
        /// The object-typed overloads are marked obsolete with the error flag, so calls that bind
        /// to them fail to compile. Pass a string uri to use this overload. Implementers must still
        /// provide the object overloads.
        /// </summary>
        Task<int> GetDocListCount(string uri, List<DocListFilter> filter);
        Task<int> GetDocListCount(string uri, List<DocListFilter> filter, bool waitForResult);

        /// <summary>
        /// Than retrives schema sub items to a parent item
        /// </summary>
        [System.Obsolete("Use GetDocListSchema(string uri, List<string> desiredProperties) instead. Will be removed 2026.3!", true)]
        Task<DocListSchema> GetDocListSchema(object uri, List<string> desiredProperties);
        Task<DocListSchema> GetDocListSchema(string uri, List<string> desiredProperties);
        /// <summary>
        /// Gets the position of the Item given as string uri in list
        /// </summary>
        [System.Obsolete("Use GetDocPositionForSelect(DocListPageRequest request, string selectUri) instead. Will be removed 2026.3!", true)]
        Task<int> GetDocPositionForSelect(DocListPageRequest request, object selectUri);
        /// <summary>
        /// Finds the position of selectUri within the list described by request.
        /// </summary>
        Task<int> GetDocPositionForSelect(DocListPageRequest request, string selectUri);

        /// <summary>
        /// Drops cached data, such as the counts the UI requests on every scroll.
        /// </summary>
        void ResetCache();
    }
}
