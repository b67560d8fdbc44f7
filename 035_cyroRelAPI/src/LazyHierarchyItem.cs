// Added for the build (issue 18, cyroRel.Forms): client-side types 003's command actions name and no part declares.
// LazyHierarchyItem<T> is the common shape of the lazily read selections (LazyHierarchyElement in ClientTypes.cs,
// LazyHierarchyDocument below): the item uri is known at once, the item itself is fetched on first read.
using System;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>A selected hierarchy item known by its uri, read through the hierarchy provider only when needed.</summary>
    public abstract class LazyHierarchyItem<T> where T : class
    {
        public abstract string ItemUri { get; }

        public abstract T Item { get; }

        public override string ToString() => ItemUri ?? "<null>";
    }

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
                if (_document == null && _hierarchyProvider != null && !string.IsNullOrEmpty(ItemUri))
                {
                    var result = Task.Run(() => _hierarchyProvider.Document_GetByItemUriAsync(ItemUri)).GetAwaiter().GetResult();
                    _document = result?.Result;
                }
                return _document;
            }
        }
    }
}
