// Stand-in for the cyroRel.Core server's document services: element formats (the store's formats with their
// folder and document fields, in the wire type ElementFormat with its field view settings).
using Nornenia.Unify.Common;
using static cyroRel.Core.Store;

namespace cyroRel.Core.Soap;

public static class Formats
{
    /// <summary>Fields every folder has, before the format's own (ElementField, caption).</summary>
    private static readonly (ElementField Field, string Caption)[] folderFields =
    [
        (ElementField.WebDavName, "Name"), (ElementField.Description, "Description"), (ElementField.CreatorName, "Created by"),
        (ElementField.CreationDate, "Created"), (ElementField.ModifiedName, "Modified by"), (ElementField.ModifiedDate, "Modified"),
    ];

    /// <summary>Fields every document has, before the format's own (DocumentField, caption).</summary>
    private static readonly (DocumentField Field, string Caption)[] documentFields =
    [
        (DocumentField.WebDavName, "Name"), (DocumentField.Version, "Version"), (DocumentField.FileSize, "Size"),
        (DocumentField.CreatorName, "Created by"), (DocumentField.CreationDate, "Created"), (DocumentField.ModifiedName, "Modified by"),
        (DocumentField.ModifiedDate, "Modified"),
    ];

    /// <summary>The list property (and field view setting CommonName) of a document field: its name in capitals.</summary>
    public static string DocumentProperty(DocumentField field) => field.ToString().ToUpperInvariant();

    /// <summary>The document fields of a format: the fixed ones, then the format's own in their order.</summary>
    public static IEnumerable<(DocumentField Field, FormatField Setting)> DocumentFields(Format format) =>
        documentFields.Select(f => (f.Field, new FormatField { Field = f.Field.ToString(), Caption = f.Caption, ReadOnly = true }))
            .Concat(format.DocumentFields.Where(f => Enum.TryParse<DocumentField>(f.Field, out _)).Select(f => (Enum.Parse<DocumentField>(f.Field), f)));

    public static IEnumerable<(ElementField Field, FormatField Setting)> FolderFields(Format format) =>
        folderFields.Select(f => (f.Field, new FormatField { Field = f.Field.ToString(), Caption = f.Caption, ReadOnly = f.Field != ElementField.WebDavName && f.Field != ElementField.Description, Required = f.Field == ElementField.WebDavName }))
            .Concat(format.FolderFields.Where(f => Enum.TryParse<ElementField>(f.Field, out _)).Select(f => (Enum.Parse<ElementField>(f.Field), f)));

    public static ElementFormat ToElementFormat(Format format)
    {
        var result = new ElementFormat { Id = format.Id, Caption = format.Caption, ElementType = format.ElementType, HierarchyId = format.AreaId };
        var order = 0;
        foreach (var (field, setting) in FolderFields(format))
            result.ElementFieldViewSettings.Add(new ElementFieldViewSettings
            {
                Caption = setting.Caption, CommonName = field.ToString(), Order = order++, ColumnWidth = 150,
                IsRequired = setting.Required, ReadOnly = setting.ReadOnly,
                Format = setting.Format != CustomFormats.None ? setting.Format : ItemNames.DefaultFormat(field.ToString()), LookupRepositoryId = setting.LookupId, MaxLength = setting.MaxLength > 0 ? setting.MaxLength : 255,
            }.Initialize(field, visible: !setting.Hidden));
        order = 0;
        foreach (var (field, setting) in DocumentFields(format))
            result.DocumentFieldViewSettings.Add(new DocumentFieldViewSettings
            {
                Caption = setting.Caption, CommonName = DocumentProperty(field), Order = order++, ColumnWidth = 150,
                IsRequired = setting.Required, ReadOnly = setting.ReadOnly,
                Format = setting.Format != CustomFormats.None ? setting.Format : ItemNames.DefaultFormat(field.ToString()), LookupRepositoryId = setting.LookupId, MaxLength = setting.MaxLength > 0 ? setting.MaxLength : 255,
            }.Initialize(field, visible: !setting.Hidden));
        return result;
    }

    /// <summary>The format of a folder, or of a document's folder.</summary>
    public static Format Of(Store store, Items.Item item)
    {
        var folder = item.Folder ?? throw new SoapFault(cyroRelStatus.NotFoundFormat, $"The area '{item.Area.Name}' has no format of its own.");
        return store.FindFormat(folder.FormatId) ?? throw new SoapFault(cyroRelStatus.NotFoundFormatId, $"Format {folder.FormatId} does not exist.");
    }
}

public partial class UnifyWcfOperations
{
    public ElementFormat GetElementFormat(int ownerFormatId)
    {
        lock (Store.Sync)
            return Formats.ToElementFormat(Store.FindFormat(ownerFormatId)
                ?? throw new SoapFault(cyroRelStatus.NotFoundFormatId, $"Format {ownerFormatId} does not exist."));
    }

    public List<ElementFormat> GetElementFormats(List<int> formatIds)
    {
        lock (Store.Sync)
            return Store.Formats.Where(f => formatIds == null || formatIds.Count == 0 || formatIds.Contains(f.Id)).Select(Formats.ToElementFormat).ToList();
    }

    /// <summary>The format of the folder (or of the document's folder) the item URI names.</summary>
    public ElementFormat GetElementFormatByItemUri(string itemURI)
    {
        lock (Store.Sync)
            return Formats.ToElementFormat(Formats.Of(Store, Items.Get(Store, itemURI)));
    }
}
