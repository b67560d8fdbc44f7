// Stand-in for the cyroRel.Core server's document services: folders, tree and lists — the child folders of an
// area or folder (tree items, element list count/page/schema/position), the breadcrumb path, the document list
// of a folder (count, page, schema, position) and the setting reads that go with them.
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using static cyroRel.Core.Store;

namespace cyroRel.Core.Soap;

public partial class UnifyWcfOperations
{
    // ----- folders (element list, tree) -----

    /// <summary>The folders directly below an area or folder (not deleted), as list rows.</summary>
    private List<Dictionary<string, object?>> FolderRows(object uri)
    {
        var item = Items.Get(Store, uri?.ToString());
        if (item.Document != null)
            return new();
        return Store.ChildFolders(item.Area.Id, item.Folder?.Id ?? 0).Where(f => !f.Deleted).Select(FolderRow).ToList();
    }

    private Dictionary<string, object?> FolderRow(Folder folder)
    {
        var row = new Dictionary<string, object?>
        {
            ["ID"] = folder.Id,
            ["Name"] = folder.Name,
            ["WebDavName"] = folder.Name,
            ["ItemUri"] = Items.FolderUri(Store, folder),
            ["ElementType"] = folder.ElementType.ToString(),
            ["FormatId"] = folder.FormatId,
            ["CreationDate"] = folder.Created,
            ["ModifiedDate"] = folder.Modified,
        };
        foreach (var (name, value) in folder.Fields)
            row[name] = value;
        return row;
    }

    private TreeItem ToTreeItem(Folder folder) => new()
    {
        ID = folder.Id,
        WebDavName = folder.Name,
        ItemURI = Items.FolderUri(Store, folder),
        ElementType = folder.ElementType,
        Deleted = folder.Deleted,
        HasAnyChild = Store.ChildFolders(folder.AreaId, folder.Id).Any(f => !f.Deleted),
        SiteId = folder.AreaId,
        CustomStatus = new List<string>(),
    };

    public int ElementListGetCount(object uri, List<DocListFilter> filter)
    {
        lock (Store.Sync)
            return Rows.Query(FolderRows(uri), filter, null, "Name").Count;
    }

    public List<Dictionary<string, object>> ElementListGetPage(DocListPageRequest request, int elementFormatId)
    {
        lock (Store.Sync)
            return Rows.Page(Rows.Query(FolderRows(request.Uri), request.Filter, request.Sort, "Name"), request)
                .Where(r => elementFormatId == 0 || Equals(r["FormatId"], elementFormatId))
                .Select(r => r.ToDictionary(p => p.Key, p => p.Value!)).ToList();
    }

    public DocListSchema ElementListGetSchema(object uri, int elementFormatId, List<string> desiredProperties)
    {
        lock (Store.Sync)
        {
            var names = new List<string> { "ID", "Name", "ItemUri", "ElementType", "CreationDate", "ModifiedDate" };
            var format = Store.FindFormat(elementFormatId);
            if (format != null)
                names.AddRange(format.FolderFields.Select(f => f.Field));
            if (desiredProperties?.Count > 0)
                names = names.Where(n => desiredProperties.Contains(n, StringComparer.OrdinalIgnoreCase) || n == "ItemUri").ToList();
            return new DocListSchema
            {
                FormatId = elementFormatId,
                PropertyNames = names,
                PropertyTypes = names.Select(n => n switch
                {
                    "ID" => DocListPropertyType.IntValue,
                    "CreationDate" or "ModifiedDate" => DocListPropertyType.DateTimeValue,
                    _ => n.StartsWith("Date") ? DocListPropertyType.DateTimeValue : n.StartsWith("Number") ? DocListPropertyType.DecimalValue : DocListPropertyType.StringValue,
                }).ToList(),
                PrimaryKey = new List<string> { "ItemUri" },
            };
        }
    }

    /// <summary>The 1-based position of a child folder in the filtered, sorted list of its parent (0: not in it).</summary>
    public int ElementListGetPositionForSelect(DocListPageRequest request, object selectUri)
    {
        lock (Store.Sync)
        {
            var selected = Items.Find(Store, selectUri?.ToString())?.Folder;
            var rows = Rows.Query(FolderRows(request.Uri), request.Filter, request.Sort, "Name");
            return selected == null ? 0 : Rows.PositionOf(rows, "ID", selected.Id.ToString());
        }
    }

    /// <summary>A page of the child folders of an area or folder as tree items.</summary>
    public List<TreeItem> GetTreeItemChilds(DocListPageRequest request)
    {
        lock (Store.Sync)
            return Rows.Page(Rows.Query(FolderRows(request.Uri), request.Filter, request.Sort, "Name"), request)
                .Select(r => ToTreeItem(Store.FindFolder((int)r["ID"]!)!)).ToList();
    }

    /// <summary>The tree items from the top of the area down to the folder (or the document's folder).</summary>
    public List<TreeItem> GetTreeItemsDownToItem(string itemUri, bool? includeDeleted)
    {
        lock (Store.Sync)
        {
            var folder = Items.Get(Store, itemUri).Folder;
            return folder == null ? new() : Store.FolderPath(folder).Where(f => includeDeleted == true || !f.Deleted).Select(ToTreeItem).ToList();
        }
    }

    /// <summary>The area, the folders down to the item and the item itself (a document by its name).</summary>
    public List<BreadcrumbItem> GetBreadcrumbPath(string itemUri)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, itemUri);
            var path = new List<BreadcrumbItem> { new() { ItemUri = Items.AreaUri(item.Area), Name = item.Area.Name } };
            var parentDeleted = false;
            foreach (var folder in item.Folder == null ? new List<Folder>() : Store.FolderPath(item.Folder))
            {
                path.Add(new BreadcrumbItem { ItemUri = Items.FolderUri(Store, folder), Name = folder.Name, Deleted = folder.Deleted, AnyParentDeleted = parentDeleted });
                parentDeleted |= folder.Deleted;
            }
            if (item.Document != null)
                path.Add(new BreadcrumbItem { ItemUri = Items.DocumentUri(Store, item.Document), Name = item.Document.Name, Deleted = item.Document.Deleted, AnyParentDeleted = parentDeleted });
            return path;
        }
    }

    // ----- the document list of a folder -----

    /// <summary>The documents of a folder (not deleted) as list rows: the fields of the folder's format, ITEMURI and IconItemStatus.</summary>
    private (Format? Format, List<Dictionary<string, object?>> Rows) DocumentRows(object uri)
    {
        var item = Items.Get(Store, uri?.ToString());
        if (item.Folder == null || item.Document != null)
            return (null, new());
        var format = Formats.Of(Store, item);
        return (format, Store.Documents.Where(d => d.FolderId == item.Folder.Id && !d.Deleted).Select(d => DocumentRow(format, d)).ToList());
    }

    private Dictionary<string, object?> DocumentRow(Format format, Document document)
    {
        var itemUri = Items.DocumentUri(Store, document);
        var row = new Dictionary<string, object?>
        {
            ["ID"] = document.Id,
            ["ITEMURI"] = itemUri,
            ["IconItemStatus"] = (int)DocumentStatus(document, itemUri),
        };
        foreach (var (field, _) in Formats.DocumentFields(format))
            row[Formats.DocumentProperty(field)] = field switch
            {
                DocumentField.WebDavName => document.Name,
                DocumentField.Version => document.Current.Number,
                DocumentField.FileSize => (long)document.Current.Content.Length,
                DocumentField.CreatorName => Items.UserName(Store, document.CreatorId),
                DocumentField.CreationDate => document.Created,
                DocumentField.ModifiedName => Items.UserName(Store, document.ModifierId),
                DocumentField.ModifiedDate => document.Modified,
                _ => FieldValue(field.ToString(), document.Fields.GetValueOrDefault(field.ToString())),
            };
        return row;
    }

    /// <summary>A field value by the kind its name tells (NumberN: decimal, DateN: date, else text).</summary>
    private static object? FieldValue(string field, string? text)
    {
        if (text == null)
            return null;
        if (field.StartsWith("Number", StringComparison.Ordinal) && decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var number))
            return number;
        if (field.StartsWith("Date", StringComparison.Ordinal) && DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var date))
            return date;
        return text;
    }

    /// <summary>The status icons of a document: locked, shared, reminder set, linked, noted, subscribed.</summary>
    private ItemStatuses DocumentStatus(Document document, string itemUri)
    {
        var status = ItemStatuses.Nothing;
        bool same(string uri) => string.Equals(uri, itemUri, StringComparison.OrdinalIgnoreCase);
        if (Store.Locks.Any(l => same(l.ItemUri))) status |= ItemStatuses.Locked;
        if (Store.Shares.Any(s => same(s.ItemUri))) status |= ItemStatuses.Share;
        if (Store.Reminders.Any(r => same(r.ItemUri) && r.UserId == UserId)) status |= ItemStatuses.Reminder;
        if (Store.ItemLinks.Any(l => same(l.FromUri) || same(l.ToUri))) status |= ItemStatuses.Relation;
        if (Store.Notes.Any(n => same(n.ItemUri))) status |= ItemStatuses.Note;
        if (Store.Subscriptions.Any(s => same(s.ItemUri) && s.UserId == UserId)) status |= ItemStatuses.Subscribed;
        return status;
    }

    private static Dictionary<string, object> Select(Dictionary<string, object?> row, List<string>? desired) =>
        row.Where(p => desired == null || desired.Count == 0 || p.Key == "ITEMURI" || desired.Contains(p.Key, StringComparer.OrdinalIgnoreCase))
            .ToDictionary(p => p.Key, p => p.Value!);

    public int DocListGetCount(object uri, List<DocListFilter> filter)
    {
        lock (Store.Sync)
            return Rows.Query(DocumentRows(uri).Rows, filter, null, "WEBDAVNAME").Count;
    }

    /// <summary>A page of the folder's documents, filtered and sorted (by name last), with the desired properties.</summary>
    public List<Dictionary<string, object>> DocListGetPageWithLinks(DocListPageRequest request)
    {
        lock (Store.Sync)
            return Rows.Page(Rows.Query(DocumentRows(request.Uri).Rows, request.Filter, request.Sort, "WEBDAVNAME"), request)
                .Select(r => Select(r, request.DesiredProperties)).ToList();
    }

    public DocListSchema DocListGetSchema(object uri, List<string> desiredProperties)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, uri?.ToString());
            var format = Formats.Of(Store, item);
            var fields = Formats.DocumentFields(format).Select(f => f.Field).ToList();
            var names = fields.Select(Formats.DocumentProperty).Append("ITEMURI").Append("IconItemStatus")
                .Where(n => desiredProperties == null || desiredProperties.Count == 0 || n == "ITEMURI" || desiredProperties.Contains(n, StringComparer.OrdinalIgnoreCase))
                .ToList();
            return new DocListSchema
            {
                FormatId = format.Id,
                PropertyNames = names,
                PropertyTypes = names.Select(n => n switch
                {
                    "ITEMURI" => DocListPropertyType.StringValue,
                    "IconItemStatus" or "VERSION" => DocListPropertyType.IntValue,
                    "FILESIZE" => DocListPropertyType.LongValue,
                    _ when n.StartsWith("DATE") || n.EndsWith("DATE") => DocListPropertyType.DateTimeValue,
                    _ when n.StartsWith("NUMBER") => DocListPropertyType.DecimalValue,
                    _ => DocListPropertyType.StringValue,
                }).ToList(),
                PrimaryKey = new List<string> { "ITEMURI" },
            };
        }
    }

    /// <summary>The 1-based position of a document in the filtered, sorted list of its folder (0: not in it).</summary>
    public int DocListGetPositionForSelect(DocListPageRequest request, object selectUri)
    {
        lock (Store.Sync)
        {
            var selected = Items.Find(Store, selectUri?.ToString())?.Document;
            var rows = Rows.Query(DocumentRows(request.Uri).Rows, request.Filter, request.Sort, "WEBDAVNAME");
            return selected == null ? 0 : Rows.PositionOf(rows, "ID", selected.Id.ToString());
        }
    }

    // ----- settings -----

    /// <summary>The value of the setting that applies to the caller on the item (null: not set).</summary>
    public string? Setting_GetValue(string name, int hierarchyId, int siteId, int formatId, string itemUri)
    {
        lock (Store.Sync)
            return Store.FindSetting(name, UserId, hierarchyId, formatId, itemUri)?.Value;
    }

    /// <summary>Per name, the settings that apply up to the level given, most specific first (none: the client takes its default).</summary>
    public List<CascadingSetting> Setting_GetAllSettings(List<string> names, SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId,
        string itemUri, int? overrideUserId, int? overrideTenantId, bool exactFolderMatch)
    {
        lock (Store.Sync)
        {
            if (hierarchyId == 0 && itemUri?.StartsWith(ItemURI.Prefix, StringComparison.OrdinalIgnoreCase) == true && Items.Find(Store, itemUri) is { } item)
                hierarchyId = item.Area.Id;
            return (names ?? new()).Distinct().Select(name => new CascadingSetting
            {
                Name = name,
                Settings = Store.ApplicableSettings(name, overrideUserId ?? UserId, hierarchyId, formatId, itemUri, exactFolderMatch, maxLevel),
            }).ToList();
        }
    }

    public Setting? Setting_Get(string name, int hierarchyId, int siteId, int formatId, string itemUri)
    {
        lock (Store.Sync)
            return Store.FindSetting(name, UserId, hierarchyId, formatId, itemUri);
    }

    public Dictionary<string, string?> Setting_GetValues(List<string> names, int hierarchyId, int siteId, int formatId, string itemUri)
    {
        lock (Store.Sync)
            return (names ?? new()).Distinct().ToDictionary(n => n, n => Store.FindSetting(n, UserId, hierarchyId, formatId, itemUri)?.Value);
    }
}

public partial class NorneniaWcfOperations
{
    /// <summary>
    /// Puts an item into one of the caller's link lists (favourites, recent items …, by the link type's name);
    /// an item already in that list gets the new name and moves to the front.
    /// </summary>
    public bool UserAddElementLink(string itemUri, string name, cyroRel.API.Service.LinkType linkType)
    {
        lock (Store.Sync)
        {
            Items.Get(Store, itemUri);
            var kind = linkType.ToString();
            Store.ElementLinks.RemoveAll(l => l.UserId == UserId && l.Kind == kind && string.Equals(l.ItemUri, itemUri, StringComparison.OrdinalIgnoreCase));
            Store.ElementLinks.Add(new ElementLink { Id = Store.NextId(), UserId = UserId, ItemUri = itemUri, Name = name, Kind = kind, Created = DateTime.UtcNow });
            return true;
        }
    }
}

public partial class UnifyWcfOperations
{
    /// <summary>The breadcrumb as text: the names of the area, the folders down to the item and the item, joined by '/'.</summary>
    public string GetBreadcrumb(string itemUri) => string.Join("/", GetBreadcrumbPath(itemUri).Select(p => p.Name));
}
