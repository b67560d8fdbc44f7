/*
 * Holds a hierarchy document known by its uri and fetches it through the provider on the first
 * read of Item, unless a document was passed in. When no uri is given, the document's own uri is
 * used. A null result is not cached, so the next read tries the fetch again.
 */
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>A selected document that is read (Document_GetByItemUriAsync) on first access of <see cref="Item"/>.</summary>
    public class LazyHierarchyDocument : LazyHierarchyItem<HierarchyDocument>
    {
        private readonly IHierarchyProvider _hierarchyProvider;
        private HierarchyDocument _document;

        public LazyHierarchyDocument(IHierarchyProvider hierarchyProvider, string itemUri, HierarchyDocument document = null)
        {
            _hierarchyProvider = hierarchyProvider;
            ItemUri = itemUri ?? document?.ItemUri;
            _document = document;
        }

        public override string ItemUri { get; }

        public override HierarchyDocument Item
        {
            get
            {
                // A missing provider or an empty uri makes Item return null without any fetch.
                if (_document == null && _hierarchyProvider != null && !string.IsNullOrEmpty(ItemUri))
                {
                    // Task.Run runs the async call on the thread pool before blocking. This keeps
                    // a caller on a UI or other synchronization-context thread from waiting on a
                    // continuation that needs that same thread.
                    var result = Task.Run(() => _hierarchyProvider.Document_GetByItemUriAsync(ItemUri)).GetAwaiter().GetResult();
                    _document = result?.Result;
                }
                return _document;
            }
        }
    }
}
