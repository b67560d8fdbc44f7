/*
 * Gathers the items related to a document and tags each one with a RelationType: shortcuts and
 * outgoing links, incoming links, documents sharing a hash, and search hits sharing a RelHash. The
 * link and hash searches query the shared HierarchyProviderService instance, and RelHash lookups
 * go through the injected ISearchHelper. Each search returns an empty list when its query fails or
 * its key is empty, so callers need no error handling. If a cache is registered, it receives the
 * documents found by the hash search.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Forms.Services;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

#nullable enable

namespace cyroRel.Forms.Controls.Related.Utils {
    public sealed class RelationsHelper : IRelationsHelper {
        readonly IHierarchyProvider _hierarchyProvider;
        readonly ISearchHelper _searchHelper;
        /// <summary>
        /// Null until RegisterCache is called. Only SearchHashRelations writes to it.
        /// </summary>
        IItemFetcherCache? _cache;

        public RelationsHelper(IHierarchyProvider hierarchyProvider, ISearchHelper searchHelper) {
            _hierarchyProvider = hierarchyProvider ?? throw new System.ArgumentNullException(nameof(hierarchyProvider));
            _searchHelper = searchHelper ?? throw new System.ArgumentNullException(nameof(searchHelper));
        }

        /// <summary>
        /// Passing null stops hash-search results from being cached.
        /// </summary>
        public void RegisterCache(IItemFetcherCache? cache) {
            _cache = cache;
        }

        public async Task<List<RelationsHelperResult>> SearchFromLinks(ItemURI documentItemURIorShortcut) {
            List<RelationsHelperResult> result = new List<RelationsHelperResult>();

            HierarchyProviderResult<List<ItemLink>> hpr = await HierarchyProviderService.Instance.HierarchyProvider.ItemLink_GetLinksFromSourceAsync(documentItemURIorShortcut);
            if (hpr.IsFailure) {
                return result;
            }

            foreach (ItemLink itemLink in hpr.Result) {
                // For a shortcut, the related item depends on which side was asked about. If the
                // given URI itself carries a link, the link's target is reported; otherwise the
                // shortcut item is reported.
                if (itemLink.LinkType is ItemLinkType.Shortcut) {
                    if (documentItemURIorShortcut.HasLink) {
                        result.Add(new RelationsHelperResult(RelationType.Shortcut, itemLink.Target));
                    }
                    else {
                        result.Add(new RelationsHelperResult(RelationType.Shortcut, itemLink.LinkItemUri));
                    }
                }
                else {
                    // Any other link type is reported as an outgoing relation to its target.
                    result.Add(new RelationsHelperResult(RelationType.LinkedFrom, itemLink.Target));
                }
            }

            return result;
        }

        public async Task<List<RelationsHelperResult>> SearchToLinks(ItemURI documentItemURIorShortcut) {
            List<RelationsHelperResult> result = new List<RelationsHelperResult>();

            HierarchyProviderResult<List<ItemLink>> hpr = await HierarchyProviderService.Instance.HierarchyProvider.ItemLink_GetLinksToTargetAsync(documentItemURIorShortcut);
            if (hpr.IsFailure) {
                return result;
            }

            foreach (ItemLink itemLink in hpr.Result) {
                // Incoming links report their source, the item that points at this document.
                result.Add(new RelationsHelperResult(RelationType.LinkedTo, itemLink.Source));
            }

            return result;
        }

        public async Task<List<RelationsHelperResult>> SearchHashRelations(string documentHash) {
            // A null or empty hash skips the query and yields an empty list.
            if (!string.IsNullOrEmpty(documentHash)) {
                HierarchyProviderResult<List<HierarchyDocument>> hpr = await HierarchyProviderService.Instance.HierarchyProvider.Document_GetRelatedAsync(documentHash);
                if (hpr.IsSuccess) {
                    // Stores the full documents in the registered cache, if there is one, before
                    // they are reduced to URIs.
                    _cache?.PutDocuments(hpr.Result);

                    return hpr.Result.Select(a => new RelationsHelperResult(RelationType.Hash, new ItemURI(a.ItemUri))).ToList();
                }
            }

            return new List<RelationsHelperResult>();
        }

        public async Task<List<RelationsHelperResult>> SearchRelHashRelations(HierarchyDocument doc, HierarchyElement element) {
            List<RelationsHelperResult> result = new List<RelationsHelperResult>();

            if (!string.IsNullOrEmpty(doc.RelHash)) {
                string? docTextEid = new ItemURI(doc.ItemUri).TextEid;

                // Hits whose TextEid equals the document's own are dropped, so the document does
                // not list itself. If both TextEids are null, string.Equals treats them as equal
                // and the hit is dropped as well.
                foreach (SearchResultItem item in await _searchHelper.RunHashSearch(doc.RelHash, element)) {
                    ItemURI uri = new ItemURI(item.ItemUri);
                    if (!string.Equals(uri.TextEid, docTextEid)) {
                        result.Add(new RelationsHelperResult(RelationType.RelHash, uri));
                    }
                }
            }

            return result;
        }
    }
}
