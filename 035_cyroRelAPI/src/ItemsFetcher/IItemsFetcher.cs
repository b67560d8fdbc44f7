using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.API.ItemsFetcher
{
  /// <summary>
  /// Loads folders and documents page by page. The FetchedInfo argument carries the fetch state
  /// between calls, and the cache passed to GetChildElements holds folders already seen.
  /// </summary>
  public interface IItemsFetcher
  {
    /// <summary>
    /// Return child elements for provided folder uri
    /// </summary>
    Task<IReadOnlyList<SimpleFolder>> GetChildElements(string uri, FetchedInfo fetched, SimpleFolderCache cache, CancellationToken cancellationToken = default);
    /// <summary>
    /// Return documents for provided folder uri
    /// </summary>
    Task<IReadOnlyList<SimpleItem>> GetDocuments(string uri, FetchedInfo fetched, CancellationToken cancellationToken = default);
  }
}
