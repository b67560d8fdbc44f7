/*
 * Turns a set of item URIs into an immutable request for one folder plus the documents that belong
 * to it. The string Create picks as the folder the first URI that has a special site type;
 * otherwise it hands the parsed URIs to the ItemURI Create. That overload uses the first item
 * without an Eid as the folder and the items with an Eid as documents. Update returns a new
 * instance carrying the visible site type and root from AreaDetails, and leaves the original
 * unchanged.
 */
using cyroRel.Utils;
using log4net;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace cyroRel.API.Events;

[DebuggerDisplay("Folder:{FolderUri} of type {SiteType}, Documents:{Documents}")]
public class OpenItemURIsRequestedData
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(OpenItemURIsRequestedData));

    public override string ToString() => $"{GetType().Name}(Folder:{FolderUri} of type {SiteType}, Documents:{Documents})";

    /// <summary>
    /// Both flags depend only on FolderUri, not on Documents.
    /// </summary>
    public bool IsNotEmpty => false == string.IsNullOrEmpty(FolderUri);
    public bool IsEmpty => string.IsNullOrEmpty(FolderUri);
    public string FolderUri { get; }
    public ItemURI FolderURI { get; }
    public string RootFolderUri { get; }
    public HierarchySiteType SiteType { get; }
    public ItemURI[] Documents { get; }
    public bool UpdateWasCalled { get; }

    private OpenItemURIsRequestedData(string folderUri, HierarchySiteType siteType, ItemURI folderURI, IEnumerable<ItemURI> documents = null, string rootFolderUri = null, bool updateWasCalled = false)
    {
        this.FolderUri = folderUri;
        // A null root falls back to FolderUri, so RootFolderUri differs only after Update passes a
        // visible root.
        this.RootFolderUri = rootFolderUri ?? FolderUri;
        this.FolderURI = folderURI;
        this.SiteType = siteType;

        if (this.FolderURI != null)
        {
            // When the folder parsed, only documents whose ShortItemUrl equals FolderUri are kept.
            // Null documents give an empty array, so Documents is never null.
            Documents = documents?.Where(a => a.ShortItemUrl == FolderUri)?.ToArray() ?? [];
        }
        else
        {
            Documents = documents?.ToArray() ?? [];
        }



        this.UpdateWasCalled = updateWasCalled;
    }

    public static OpenItemURIsRequestedData Create(string itemUri) => Create([itemUri]);
    public static OpenItemURIsRequestedData Create(ItemURI itemUri) => Create([itemUri]);

    public static OpenItemURIsRequestedData Create(ICollection<string> itemUris)
    {
        // Null strings are dropped. Only strings with the hierarchy prefix are parsed, and the
        // others get a null URI but can still supply a site type.
        var unifyItems = (itemUris ?? [])
            .Where(a => a != null)
            .Select(uri => new { uri = uri, siteType = uri.GetSpecialAreas(), URI = (uri ?? "").StartsWith("nornenia-item://hierarchy=") ? SafeNewItemURI(uri) : null })
            .ToArray();

        // The first string with a site type other than NotSet becomes the folder, and the parsed
        // URIs that have an Eid are passed as its candidate documents.
        var mainSearchArea = unifyItems.Where(a => a.siteType != HierarchySiteType.NotSet).FirstOrDefault();
        if (mainSearchArea != null) return new OpenItemURIsRequestedData(mainSearchArea.uri, mainSearchArea.siteType, mainSearchArea.URI, unifyItems.Select(a => a.URI).Where(a => a?.HasEid == true).Cast<ItemURI>());

        // With no special area, unparsable strings are discarded and the ItemURI overload decides.
        return Create(unifyItems.Select(a => a.URI).Where(a => a != null).ToArray());
    }
    public static OpenItemURIsRequestedData Create(ICollection<ItemURI> itemUris)
    {
        string uri = null;
        var siteType = HierarchySiteType.NotSet;

        var fileAll = (itemUris?.Where(a => a != null) ?? []).ToArray();

        // Items with an Eid are the documents, and the first item without one is the folder
        // candidate.
        var allWithEid = fileAll.Where(a => a.HasEid).ToArray();
        var allWithoutEid = fileAll.Where(a => false == a.HasEid).FirstOrDefault();

        // 2022-09-15: if there is no item without Eid and only items with Eid then create
        //              a copy without Eid
        //              We need at least one item without Eid to get a FolderUri
        if (allWithoutEid == null)
        {
            var current = allWithEid.FirstOrDefault();
            if (current != null)
            {
                // The folder is derived from the first Eid item by rebuilding it from its string
                // and clearing Eid. A share gives SharedDocuments, and otherwise the site type
                // stays NotSet.
                allWithoutEid = new ItemURI((string)current) { Eid = null };

                if (allWithoutEid.IsShare)
                    siteType = HierarchySiteType.SharedDocuments;

            }
        }

        // Null here means the input held no non-null items, so the request ends up with a null
        // FolderUri and empty Documents.
        if (allWithoutEid == null)
        {
            // 2022-09-15: this should never happen,
            if (uri != null)
                return new OpenItemURIsRequestedData(uri, siteType, null, allWithEid);

            // 2022-09-15: this should never happen,
            if (allWithEid.Any())
                return new OpenItemURIsRequestedData(null, siteType, null, allWithEid);

            return new OpenItemURIsRequestedData(null, siteType, null, null);
        }
        else
        {
            // Both branches pass the folder as both a string and an ItemURI, and null documents
            // still become an empty array.
            if (allWithEid.Any())
                return new OpenItemURIsRequestedData((string)allWithoutEid, siteType, allWithoutEid, allWithEid);
            else
                return new OpenItemURIsRequestedData((string)allWithoutEid, siteType, allWithoutEid, null);
        }
    }

    public OpenItemURIsRequestedData Update(AreaDetails details)
    {
        if (details == null) return this;
        // A null argument, or details for a different folder, returns this same instance.
        if (FolderUri != details.OriginalItemUri) return this;

        // When the visual matches, the original site type is kept, and RootFolderUri falls back to
        // FolderUri because no root is passed.
        if (details.HasSameVisual && details.OriginalItemUri == FolderUri)
            return new OpenItemURIsRequestedData(FolderUri, details.OriginalSiteType, FolderURI, Documents, updateWasCalled: true);

        if (details.VisibleSiteType == HierarchySiteType.DeletedDocuments)
        {
            // The root "recycleddocuments" is kept as it is; any other visible root is replaced by
            // its linked item URI.
            var visibleRootFolderUri = details.VisibleRootItemUri == "recycleddocuments" ? details.VisibleRootItemUri : (string)new ItemURI(details.VisibleRootItemUri).GetLinkedItemUri();
            var visibleDocuments = Documents.Select(a => a.GetLinkedItemUri()).ToArray();
            return new OpenItemURIsRequestedData(FolderUri, details.VisibleSiteType, FolderURI, Documents, visibleRootFolderUri, updateWasCalled: true);
        }

        // Every instance returned from here on has UpdateWasCalled set to true.
        return new OpenItemURIsRequestedData(FolderUri, details.VisibleSiteType, FolderURI, Documents, details.VisibleRootItemUri, updateWasCalled: true);
    }

    /// <summary>
    /// Parse failures are logged and return null, so one bad string does not abort Create.
    /// </summary>
    private static ItemURI SafeNewItemURI(string uri)
    {
        try
        {
            return new ItemURI(uri);
        }
        catch (Exception ex)
        {
            _log.Error($"Cannot parse ItemURI '{uri.ToStringEx()}'", ex);
            return null;
        }
    }
}
