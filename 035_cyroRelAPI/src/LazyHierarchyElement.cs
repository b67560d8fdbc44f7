/*
 * Exposes a hierarchy element and its element format through properties that resolve on first
 * read. A cached value is used first, then the supplied getter, then a blocking fetch through the
 * provider by uri. The getter constructor fixes uri and status directly. The value constructor
 * also fills the uri and status from the given element. The ItemURI constructor turns the uri into
 * text first. The convenience properties all read through Item, so touching any of them can
 * trigger the fetch.
 */
using System;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
    /// <summary>
    /// A selected hierarchy element that is read only when needed: the element and its format come from
    /// the given values or getters, else they are fetched once through the hierarchy provider.
    /// </summary>
    public class LazyHierarchyElement : LazyHierarchyItem<HierarchyElement>
    {
        private readonly IHierarchyProvider _hierarchyProvider;
        private readonly Func<HierarchyElement> _elementGetter;
        private readonly Func<ElementFormat> _elementFormatGetter;
        private HierarchyElement _element;
        private ElementFormat _elementFormat;

        /// <summary>
        /// Status is set only here and is not refreshed from an element fetched later.
        /// </summary>
        public LazyHierarchyElement(IHierarchyProvider hierarchyProvider, string itemUri, ItemStatuses? status, Func<HierarchyElement> elementGetter, Func<ElementFormat> elementFormatGetter)
        {
            _hierarchyProvider = hierarchyProvider;
            ItemUri = itemUri;
            Status = status;
            _elementGetter = elementGetter;
            _elementFormatGetter = elementFormatGetter;
        }

        /// <summary>
        /// Passes null getters, so a missing element or format goes straight to the provider fetch.
        /// </summary>
        public LazyHierarchyElement(IHierarchyProvider hierarchyProvider, string itemUri, HierarchyElement element = null, ElementFormat elementFormat = null)
            : this(hierarchyProvider, itemUri ?? element?.ItemUri, element?.ItemStatus, null, null)
        {
            _element = element;
            _elementFormat = elementFormat;
        }

        public LazyHierarchyElement(IHierarchyProvider hierarchyProvider, ItemURI itemUri, HierarchyElement element = null, ElementFormat elementFormat = null)
            : this(hierarchyProvider, itemUri?.ToString(), element, elementFormat)
        {
        }

        public override string ItemUri { get; }

        public ItemStatuses? Status { get; }

        /// <summary>The element; fetched through the provider on first read when it was not given.</summary>
        public override HierarchyElement Item
        {
            get
            {
                if (_element != null) return _element;
                // Only a non-null result is kept. While both the getter and the fetch return null,
                // every read calls the getter and the provider again.
                _element = _elementGetter?.Invoke();
                if (_element == null && _hierarchyProvider != null && !string.IsNullOrEmpty(ItemUri))
                {
                    // Blocks the caller; Task.Run keeps the await off the caller's synchronization
                    // context.
                    var result = Task.Run(() => _hierarchyProvider.Element_GetAsync(ItemUri)).GetAwaiter().GetResult();
                    _element = result?.Result;
                }
                return _element;
            }
        }

        public ElementFormat ElementFormat
        {
            get
            {
                if (_elementFormat != null) return _elementFormat;
                _elementFormat = _elementFormatGetter?.Invoke();
                // Follows the same order as Item: cached value, then getter, then a lookup by uri.
                if (_elementFormat == null && _hierarchyProvider != null && !string.IsNullOrEmpty(ItemUri))
                    _elementFormat = Task.Run(() => _hierarchyProvider.ElementFormat_GetByItemUriAsync(ItemUri)).GetAwaiter().GetResult()?.Result;
                return _elementFormat;
            }
        }

        /// <summary>
        /// When Item resolves to null, these return null, 0, ElementType.Undefined, the enum
        /// default or false. A caller therefore cannot tell a missing element from a real zero.
        /// </summary>
        public string WebDavName => Item?.WebDavName;
        public int SiteId => Item?.SiteId ?? 0;
        public ElementType ElementType => Item?.ElementType ?? ElementType.Undefined;
        public int FormatId => Item?.FormatId ?? 0;
        public HierarchySiteType SiteType => Item?.SiteType ?? default;
        public bool Deleted => Item?.Deleted ?? false;

        /// <summary>
        /// A null uri prints as &lt;null&gt;.
        /// </summary>
        public override string ToString() => ItemUri ?? "<null>";
    }
}
