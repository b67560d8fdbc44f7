// Stand-in for the cyroRel.Core server's document services: item URIs of the store's areas, folders and documents
// (made and read with 048's ItemURI) and the store's items in the wire types of the contracts.
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using static cyroRel.Core.Store;

namespace cyroRel.Core.Soap;

/// <summary>
/// Item URIs: an area is "hierarchy=&lt;area id&gt;", a folder adds its path from the top of the area (level = depth,
/// primary key = folder id), a document adds its EID (DocID = document id, 20 digits).
/// </summary>
public static class Items
{
    public static string AreaUri(Area area) => new ItemURI(area.Id, null, null).ToString();

    public static string FolderUri(Store store, Folder folder)
    {
        var path = store.FolderPath(folder);
        return new ItemURI(folder.AreaId, path.Select((_, i) => i + 1).ToList(), path.Select(f => f.Id).ToList()).ToString();
    }

    public static string DocumentUri(Store store, Document document)
    {
        var folder = store.FindFolder(document.FolderId) ?? throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The folder of document {document.Id} does not exist.");
        return new ItemURI(FolderUri(store, folder), DocumentEid(document)).ToString();
    }

    public static EID DocumentEid(Document document) => new(1, 1, 1, document.Id.ToString("D20"));

    /// <summary>What an item URI names in the store; an unreadable URI is refused as an invalid argument.</summary>
    public sealed record Item(Area Area, Folder? Folder, Document? Document)
    {
        public bool IsArea => Folder == null && Document == null;
    }

    /// <summary>The area, folder or document of an item URI, or null when the store has no such item.</summary>
    public static Item? Find(Store store, string? itemUri)
    {
        ItemURI uri;
        try
        {
            uri = new ItemURI(itemUri);
        }
        catch (ArgumentException)
        {
            throw new SoapFault(cyroRelStatus.InvalidArgument, $"'{itemUri}' is no item URI.");
        }
        var area = store.FindArea(uri.HierarchyID);
        if (area == null)
            return null;
        if (uri.HasEid)
        {
            var document = int.TryParse(uri.Eid?.DocID, out var documentId) ? store.FindDocument(documentId) : null;
            var folder = document == null ? null : store.FindFolder(document.FolderId);
            return document == null || folder == null || folder.AreaId != area.Id ? null : new Item(area, folder, document);
        }
        if (uri.GetLevelCount() == 0)
            return new Item(area, null, null);
        var found = int.TryParse(uri.FirstPrimaryKeyAsString, out var folderId) ? store.FindFolder(folderId) : null;
        return found == null || found.AreaId != area.Id ? null : new Item(area, found, null);
    }

    /// <summary>As <see cref="Find"/>, but an unknown item is refused (NotFound…).</summary>
    public static Item Get(Store store, string? itemUri) =>
        Find(store, itemUri) ?? throw new SoapFault(
            itemUri?.Contains("@eid=", StringComparison.OrdinalIgnoreCase) == true ? cyroRelStatus.NotFoundDocument : cyroRelStatus.NotFoundFolder,
            $"The item '{itemUri}' does not exist.");

    public static Folder GetFolder(Store store, string? itemUri)
    {
        var item = Get(store, itemUri);
        return item.Document == null && item.Folder != null ? item.Folder
            : throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{itemUri}' is no folder.");
    }

    public static Document GetDocument(Store store, string? itemUri) =>
        Get(store, itemUri).Document ?? throw new SoapFault(cyroRelStatus.NotFoundDocument, $"The item '{itemUri}' is no document.");

    public static UnifyUser? ToUnifyUser(User? user) => user == null ? null : new UnifyUser(user.Id, user.Name, user.FullName ?? user.Name)
    {
        Guid = user.Guid ?? Guid.Empty,
        TenantId = user.TenantId,
        Deleted = user.DeletionState != "Active",
    };

    public static string UserName(Store store, int userId) => store.FindUser(userId)?.FullName ?? store.FindUser(userId)?.Name ?? userId.ToString();
}
