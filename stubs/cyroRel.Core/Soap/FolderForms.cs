// Stand-in for the cyroRel.Core server's document services: creating and editing folders — the whole element, the formats
// offered for new folders, the name checks for new and renamed folders and documents, the folder written from its field
// list (RepositoryCreateItem, RepositoryModifyItem), the rows of the lookup tables the forms offer and the folder templates.
using System.Globalization;
using cyroRel.Common;
using cyroRel.Common.FolderTemplates;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using static cyroRel.Core.Store;

namespace cyroRel.Core.Soap;

/// <summary>Names and field values of folders and documents as the store keeps them.</summary>
public static class ItemNames
{
    /// <summary>An empty name is refused, as the server refuses it.</summary>
    public static string Check(string? name) =>
        string.IsNullOrWhiteSpace(name) ? throw new SoapFault(cyroRelStatus.NameIsEmptyOrNull, "The name is empty.") : name.Trim();

    /// <summary>A free name "name (n)" (before the extension) among the names taken.</summary>
    public static string Free(string name, IEnumerable<string> taken)
    {
        var used = new HashSet<string>(taken, StringComparer.OrdinalIgnoreCase);
        var stem = Path.GetFileNameWithoutExtension(name);
        var extension = Path.GetExtension(name);
        for (var i = 2; ; i++)
        {
            var candidate = $"{stem} ({i}){extension}";
            if (!used.Contains(candidate))
                return candidate;
        }
    }

    /// <summary>The format of a field the store gives none: text for the name, the description and the TextN fields.</summary>
    public static CustomFormats DefaultFormat(string field) =>
        field.StartsWith("Text", StringComparison.OrdinalIgnoreCase) || field is "WebDavName" or "Description" ? CustomFormats.Text_Text : CustomFormats.None;

    /// <summary>A field value as the store keeps it: text, numbers and dates invariant; null or empty: no value.</summary>
    public static string? Text(object? value) => value switch
    {
        null or DBNull => null,
        string s => s.Length == 0 ? null : s,
        DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString(),
    };

    /// <summary>The stored text as the value of a field of that name (NumberN: decimal, DateN: date, else text).</summary>
    public static object? Value(string field, string? text)
    {
        if (text == null)
            return null;
        if (field.StartsWith("Number", StringComparison.Ordinal) && decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var number))
            return number;
        if (field.StartsWith("Date", StringComparison.Ordinal) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date))
            return date;
        return text;
    }
}

public partial class UnifyWcfOperations
{
    /// <summary>The folder as a whole element (an area: its root element), with its format's fields.</summary>
    public HierarchyElement GetHierarchyElement(string itemUri)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, itemUri);
            if (item.Document != null)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{itemUri}' is no folder.");
            if (item.Folder == null)
                return new HierarchyElement
                {
                    WebDavName = item.Area.Name, ItemUri = Items.AreaUri(item.Area), ElementType = ElementType.Root, HierarchyId = item.Area.Id,
                    SiteId = item.Area.Id, SiteType = item.Area.SiteType, HasAnyChild = Store.ChildFolders(item.Area.Id, 0).Any(f => !f.Deleted),
                };
            return ToHierarchyElement(item.Folder);
        }
    }

    private HierarchyElement ToHierarchyElement(Folder folder)
    {
        var area = Store.FindArea(folder.AreaId)!;
        var element = new HierarchyElement
        {
            Id = folder.Id, ParentId = folder.ParentId, SiteId = folder.AreaId, HierarchyId = folder.AreaId, SiteType = area.SiteType,
            ElementType = folder.ElementType, FormatId = folder.FormatId, Description = folder.Description, WebDavName = folder.Name,
            ItemUri = Items.FolderUri(Store, folder), Deleted = folder.Deleted,
            CreatorId = folder.CreatorId, CreatorName = Items.UserName(Store, folder.CreatorId), CreationDate = folder.Created,
            ModifiedId = folder.ModifierId, ModifiedName = Items.UserName(Store, folder.ModifierId), ModifiedDate = folder.Modified,
            HasAnyChild = Store.ChildFolders(folder.AreaId, folder.Id).Any(f => !f.Deleted),
            CustomStatus = new List<string>(),
        };
        foreach (var (name, text) in folder.Fields)
            if (Enum.TryParse<ElementField>(name, out var field))
                element[field] = ItemNames.Value(name, text);
        return element;
    }

    /// <summary>The formats of an area (hierarchy id) for folders of a type (All: of every type).</summary>
    public List<ElementFormatInfo> ListElementFormatsHierarchy(ElementType type, int siteId, int hierarchyId)
    {
        lock (Store.Sync)
            return Store.Formats.Where(f => (f.AreaId == hierarchyId || f.AreaId == 0) && (type == ElementType.All || f.ElementType == type))
                .Select(f => new ElementFormatInfo { Caption = f.Caption, FormatId = f.Id, ElementType = f.ElementType }).ToList();
    }

    /// <summary>
    /// The formats of the folders below an element (with listAllElementTypes, of every type; else of the type given),
    /// each with the number of those folders that have it — what the element's children are usually made of.
    /// </summary>
    public List<ElementFormatInfoWithCount> ListElementFormatsForElement(HierarchyElement element, ElementType type, bool listAllElementTypes)
    {
        lock (Store.Sync)
        {
            var parent = Items.Get(Store, element?.ItemUri);
            if (parent.Document != null)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{element!.ItemUri}' is no folder.");
            return Store.ChildFolders(parent.Area.Id, parent.Folder?.Id ?? 0)
                .Where(f => !f.Deleted && (listAllElementTypes || f.ElementType == type))
                .GroupBy(f => f.FormatId)
                .Select(g => (Format: Store.FindFormat(g.Key), Count: g.Count()))
                .Where(g => g.Format != null)
                .Select(g => new ElementFormatInfoWithCount { Caption = g.Format!.Caption, FormatId = g.Format.Id, ElementType = g.Format.ElementType, Count = g.Count })
                .ToList();
        }
    }

    /// <summary>Null when no folder below the parent has the name, else a free name and the folder that has it.</summary>
    public NameUnique? ValidateElementNameForCreate(string webDavName, string parentElementItemUri, int elementFormatId)
    {
        lock (Store.Sync)
        {
            var name = ItemNames.Check(webDavName);
            var parent = Items.Get(Store, parentElementItemUri);
            if (parent.Document != null)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{parentElementItemUri}' is no folder.");
            return FolderNameClash(name, Store.ChildFolders(parent.Area.Id, parent.Folder?.Id ?? 0).Where(f => !f.Deleted).ToList());
        }
    }

    /// <summary>As for a new folder, among the other folders beside the folder.</summary>
    public NameUnique? ValidateElementNameForUpdate(string newWebDavName, string elementItemUri)
    {
        lock (Store.Sync)
        {
            var name = ItemNames.Check(newWebDavName);
            var folder = Items.GetFolder(Store, elementItemUri);
            return FolderNameClash(name, Store.ChildFolders(folder.AreaId, folder.ParentId).Where(f => !f.Deleted && f.Id != folder.Id).ToList());
        }
    }

    private NameUnique? FolderNameClash(string name, List<Folder> siblings)
    {
        var found = siblings.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        return found == null ? null
            : new NameUnique { RecommendedName = ItemNames.Free(name, siblings.Select(f => f.Name)), FoundItemUri = Items.FolderUri(Store, found) };
    }

    /// <summary>Null when no document of the folder has the name, else a free name and the document that has it.</summary>
    public NameUnique? ValidateDocumentNameForCreate(string webDavName, string parentElementItemUri)
    {
        lock (Store.Sync)
        {
            var name = ItemNames.Check(webDavName);
            var folder = Items.GetFolder(Store, parentElementItemUri);
            return DocumentNameClash(name, Store.Documents.Where(d => d.FolderId == folder.Id && !d.Deleted).ToList());
        }
    }

    /// <summary>As for a new document, among the other documents of the document's folder.</summary>
    public NameUnique? ValidateDocumentNameForUpdate(string newWebDavName, string documentItemUri)
    {
        lock (Store.Sync)
        {
            var name = ItemNames.Check(newWebDavName);
            var document = Items.GetDocument(Store, documentItemUri);
            return DocumentNameClash(name, Store.Documents.Where(d => d.FolderId == document.FolderId && !d.Deleted && d.Id != document.Id).ToList());
        }
    }

    private NameUnique? DocumentNameClash(string name, List<Document> siblings)
    {
        var found = siblings.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        return found == null ? null
            : new NameUnique { RecommendedName = ItemNames.Free(name, siblings.Select(d => d.Name)), FoundItemUri = Items.DocumentUri(Store, found) };
    }
}

public partial class NorneniaWcfOperations
{
    /// <summary>
    /// Creates a folder below an area or folder from the element's field list (WebDavName, Description, ElementType, the format's
    /// Text/Number/Date fields). The list carries no format: the folder takes the area's format of its element type (before one of every area).
    /// The name must be given and free; the type must be one that may stand below the parent. Returns the new folder's URI.
    /// </summary>
    public string RepositoryCreateItem(string itemUriParent, List<NameValue> masterItemFields)
    {
        lock (Store.Sync)
        {
            var parent = Items.Get(Store, itemUriParent);
            if (parent.Document != null || parent.Folder?.Deleted == true)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{itemUriParent}' is no folder to create in.");
            var fields = Fields(masterItemFields);
            var name = ItemNames.Check(Text(fields, ElementField.WebDavName));
            var type = fields.TryGetValue(ElementField.ElementType, out var typeValue) && typeValue != null
                ? (ElementType)Convert.ToInt32(typeValue is string s ? Enum.Parse<ElementType>(s) : typeValue, CultureInfo.InvariantCulture)
                : ElementType.Folder;
            var parentType = parent.Folder?.ElementType ?? ElementType.Root;
            if (!HierarchyElement.ChildTypeIsAllowed(parentType, type))
                throw new SoapFault(cyroRelStatus.NotAllowed, $"A {type} cannot be created below a {parentType}.");
            var siblings = Store.ChildFolders(parent.Area.Id, parent.Folder?.Id ?? 0).Where(f => !f.Deleted).ToList();
            if (siblings.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new SoapFault(cyroRelStatus.NotAllowed, $"A folder named '{name}' exists already.");
            var format = Store.Formats.Where(f => f.ElementType == type && (f.AreaId == parent.Area.Id || f.AreaId == 0))
                .OrderBy(f => f.AreaId == parent.Area.Id ? 0 : 1).FirstOrDefault()
                ?? throw new SoapFault(cyroRelStatus.NotFoundFormat, $"The area '{parent.Area.Name}' has no format for a {type}.");
            var now = DateTime.UtcNow;
            var folder = new Folder
            {
                Id = Store.NextId(), AreaId = parent.Area.Id, ParentId = parent.Folder?.Id ?? 0, Name = name, ElementType = type, FormatId = format.Id,
                Description = Text(fields, ElementField.Description), CreatorId = UserId, Created = now, ModifierId = UserId, Modified = now,
            };
            SetFormatFields(folder, fields);
            Store.Folders.Add(folder);
            return Items.FolderUri(Store, folder);
        }
    }

    /// <summary>Writes the folder's name, description and format fields from its field list; returns the folder's URI.</summary>
    public string RepositoryModifyItem(string itemUri, List<NameValue> masterItemFields)
    {
        lock (Store.Sync)
        {
            var folder = Items.GetFolder(Store, itemUri);
            var fields = Fields(masterItemFields);
            if (fields.ContainsKey(ElementField.WebDavName))
            {
                var name = ItemNames.Check(Text(fields, ElementField.WebDavName));
                if (Store.ChildFolders(folder.AreaId, folder.ParentId).Any(f => !f.Deleted && f.Id != folder.Id && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
                    throw new SoapFault(cyroRelStatus.NotAllowed, $"A folder named '{name}' exists already.");
                folder.Name = name;
            }
            if (fields.ContainsKey(ElementField.Description))
                folder.Description = Text(fields, ElementField.Description);
            SetFormatFields(folder, fields);
            folder.ModifierId = UserId;
            folder.Modified = DateTime.UtcNow;
            return Items.FolderUri(Store, folder);
        }
    }

    /// <summary>The list by field (names that are no ElementField are left out).</summary>
    private static Dictionary<ElementField, object?> Fields(List<NameValue>? list)
    {
        var fields = new Dictionary<ElementField, object?>();
        foreach (var entry in list ?? new())
            if (entry?.Name != null && Enum.TryParse<ElementField>(entry.Name, out var field))
                fields[field] = entry.Value;
        return fields;
    }

    private static string? Text(Dictionary<ElementField, object?> fields, ElementField field) =>
        fields.TryGetValue(field, out var value) ? ItemNames.Text(value) : null;

    /// <summary>The Text/Number/Date fields of the folder's format that the list carries (null: the value is removed).</summary>
    private void SetFormatFields(Folder folder, Dictionary<ElementField, object?> fields)
    {
        var format = Store.FindFormat(folder.FormatId);
        foreach (var formatField in format?.FolderFields ?? new())
        {
            if (!Enum.TryParse<ElementField>(formatField.Field, out var field) || !fields.TryGetValue(field, out var value))
                continue;
            var text = ItemNames.Text(value);
            if (text == null)
                folder.Fields.Remove(formatField.Field);
            else
                folder.Fields[formatField.Field] = text;
        }
    }

    /// <summary>
    /// The rows of a lookup table: those whose columns hold every filter value (column → allowed values) and, when
    /// a filter text is given, contain it in some column; sorted by the sort columns (else by VALUE), one page
    /// (SearchOptions.Page from 1, PageSize; no page size: every row).
    /// </summary>
    public List<Dictionary<string, object>> LookupGetRowsFiltered(int repositoryId, LookupOptionsWithFilters lookupOptions)
    {
        lock (Store.Sync)
        {
            var lookup = Store.FindLookup(repositoryId) ?? throw new SoapFault(cyroRelStatus.NotFound, $"Lookup table {repositoryId} does not exist.");
            var text = lookupOptions?.FilterString?.Trim('%', '*', ' ');
            IEnumerable<Dictionary<string, string?>> rows = lookup.Rows
                .Where(r => string.IsNullOrEmpty(text) || r.Values.Any(v => v?.Contains(text, StringComparison.OrdinalIgnoreCase) == true))
                .Where(r => lookupOptions?.Filters == null || lookupOptions.Filters.All(f => f.Value == null || f.Value.Count == 0
                    || f.Value.Any(v => string.Equals(ItemNames.Text(v), r.GetValueOrDefault(f.Key), StringComparison.OrdinalIgnoreCase))));
            var options = lookupOptions?.SearchOptions;
            IOrderedEnumerable<Dictionary<string, string?>>? sorted = null;
            foreach (var sort in (options?.SortedColumns ?? new()).Where(s => !string.IsNullOrEmpty(s?.ColumnName)).Append(new SortOptions { ColumnName = "VALUE" }))
            {
                Func<Dictionary<string, string?>, string?> key = r => r.GetValueOrDefault(sort.ColumnName);
                var descending = sort.SortDirection == System.ComponentModel.ListSortDirection.Descending;
                sorted = sorted == null
                    ? (descending ? rows.OrderByDescending(key, StringComparer.OrdinalIgnoreCase) : rows.OrderBy(key, StringComparer.OrdinalIgnoreCase))
                    : (descending ? sorted.ThenByDescending(key, StringComparer.OrdinalIgnoreCase) : sorted.ThenBy(key, StringComparer.OrdinalIgnoreCase));
            }
            rows = sorted!;
            if (options != null && options.PageSize > 0)
                rows = rows.Skip(Math.Max(options.Page - 1, 0) * options.PageSize).Take(options.PageSize);
            return rows.Select(r => r.ToDictionary(c => c.Key, c => (object)(c.Value ?? ""))).ToList();
        }
    }

    /// <summary>
    /// The folder templates that match the filter (site and area, name, element type, id); with ReadBack
    /// OnlyIDAndVisual without their folder tree.
    /// </summary>
    public FolderTemplateResult GetFolderTemplates(FolderTemplateFilter filter)
    {
        lock (Store.Sync)
        {
            var found = Store.FolderTemplates.Where(t => filter == null
                    || ((filter.FolderSiteId == null || t.OriginalSiteId == filter.FolderSiteId)
                        && (filter.FolderHierarchyId == null || t.OriginalHierarchyId == filter.FolderHierarchyId)
                        && (string.IsNullOrEmpty(filter.Name) || string.Equals(t.Name, filter.Name, StringComparison.OrdinalIgnoreCase))
                        && (filter.ElementType == null || t.ElementType == filter.ElementType)
                        && (filter.ID == null || t.ID == filter.ID)))
                .Select(t => new FolderTemplate
                {
                    ID = t.ID, Name = t.Name, Description = t.Description, TargetFolderName = t.TargetFolderName, TargetUsers = t.TargetUsers,
                    Owners = t.Owners, OriginalSiteId = t.OriginalSiteId, OriginalHierarchyId = t.OriginalHierarchyId, ElementType = t.ElementType,
                    Folder = filter?.ReadBack == FolderTemplateReadBackSettings.OnlyIDAndVisual ? null : t.Folder,
                })
                .ToList();
            return new FolderTemplateResult { Status = FolderTemplateResultStatus.Read, Templates = found };
        }
    }
}
