// Client-side types that cyroRel.API (and its callers in 003/046/066) use but no part declares.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common.FolderTemplates;
using cyroRel.Common.Drive;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
    /// <summary>
    /// A selected hierarchy element that is read only when needed: the element and its format come from
    /// the given values or getters, else they are fetched once through the hierarchy provider.
    /// </summary>
    public class LazyHierarchyElement : LazyHierarchyItem<HierarchyElement> // base: Added/HierarchyProvider.ForForms.cs (issue 18)
    {
        private readonly IHierarchyProvider _hierarchyProvider;
        private readonly Func<HierarchyElement> _elementGetter;
        private readonly Func<ElementFormat> _elementFormatGetter;
        private HierarchyElement _element;
        private ElementFormat _elementFormat;

        public LazyHierarchyElement(IHierarchyProvider hierarchyProvider, string itemUri, ItemStatuses? status, Func<HierarchyElement> elementGetter, Func<ElementFormat> elementFormatGetter)
        {
            _hierarchyProvider = hierarchyProvider;
            ItemUri = itemUri;
            Status = status;
            _elementGetter = elementGetter;
            _elementFormatGetter = elementFormatGetter;
        }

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
                _element = _elementGetter?.Invoke();
                if (_element == null && _hierarchyProvider != null && !string.IsNullOrEmpty(ItemUri))
                {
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
                if (_elementFormat == null && _hierarchyProvider != null && !string.IsNullOrEmpty(ItemUri))
                    _elementFormat = Task.Run(() => _hierarchyProvider.ElementFormat_GetByItemUriAsync(ItemUri)).GetAwaiter().GetResult()?.Result;
                return _elementFormat;
            }
        }

        public string WebDavName => Item?.WebDavName;
        public int SiteId => Item?.SiteId ?? 0;
        public ElementType ElementType => Item?.ElementType ?? ElementType.Undefined;
        public int FormatId => Item?.FormatId ?? 0;
        public HierarchySiteType SiteType => Item?.SiteType ?? default;
        public bool Deleted => Item?.Deleted ?? false;

        public override string ToString() => ItemUri ?? "<null>";
    }
}

namespace cyroRel.API.FolderTemplates
{
    /// <summary>The current element as the old folder-template UI reads it.</summary>
    public interface IUriInfos : IFolderTemplateAccess
    {
        ElementType ElementType { get; }
        string ItemUri { get; }
        int CurrentUserId { get; }
    }
}

namespace cyroRel.API.Drive
{
    /// <summary>Resolves drive storage ids through the hierarchy provider (optionally cached).</summary>
    public interface IDriveStorageIdToolsHelper
    {
        Task<List<DriveItemId>> Drive_ResolveIDs(DriveItemId id);
        void ClearCache();
        // the rest of the members DriveStorageIdToolsHelper implements and DriveStorageIdToolsHelperService forwards (issue 5)
        int CacheCount { get; }
        Task<(List<DriveItemId> cachedPath, DriveItemId missingId)> Drive_ResolveIDs_FromCache(DriveItemId id);
        void UpdateCache(DriveItemId newId);
        event EventHandler<DriveStorageIdToolsCacheEventArgs> CacheUpdated;
    }
}

namespace cyroRel.API.Plugins
{
    /// <summary>One data source of the extra-attribute configuration: which data provider serves it, with what config.</summary>
    public class ExtraAttributeDataProviderSource
    {
        public string SourceName { get; set; }
        public string DataProviderName { get; set; }
        public bool IsReadonly { get; set; }
        public ExtraAttributeConfigBase Config { get; set; }
    }
}

namespace cyroRel.Common.Breadcrumb
{
    /// <summary>
    /// Caches the results of an <see cref="IBreadcrumbBuilderEx"/> per (item uri, WebDAV name, deleted state);
    /// only results with data are kept.
    /// </summary>
    public class BreadcrumbBuilderExCache : IBreadcrumbBuilderEx
    {
        private readonly IBreadcrumbBuilderEx _builder;
        private readonly ConcurrentDictionary<(string, string, BreadcrumbDataDeletedValues), BreadCrumb_GetExResult> _cache = new();

        public BreadcrumbBuilderExCache(IBreadcrumbBuilderEx builder)
        {
            _builder = builder ?? throw new ArgumentNullException(nameof(builder));
        }

        public async Task<BreadCrumb_GetExResult> BreadCrumb_GetExAsync(string itemUri, string webDavName, BreadcrumbDataDeletedValues isDeleted = BreadcrumbDataDeletedValues.UNKNOWN)
        {
            var key = (itemUri?.ToUpperInvariant(), webDavName, isDeleted);
            if (_cache.TryGetValue(key, out var cached))
                return cached;
            var result = await _builder.BreadCrumb_GetExAsync(itemUri, webDavName, isDeleted);
            if (result?.bcData != null)
                _cache[key] = result;
            return result;
        }

        public void ClearCache() => _cache.Clear();
    }
}
