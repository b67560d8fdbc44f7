using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Extensions;

public static class FieldViewSettingsExtensions
{
    private static readonly HashSet<DocumentField> NonSortableDocumentFields =
    [
        DocumentField.DocTypeCaption,
        DocumentField.HasNotes
    ];

    private static readonly HashSet<ElementField> NonSortableElementFields =
    [
        ElementField.NiceState,
        ElementField.LockMachineName,
        ElementField.DocTypeCaption,
        ElementField.HasNotes
    ];

    /// <summary>
    /// This set is shared by document and element fields, so a column with one of these formats is
    /// unsortable whatever its field.
    /// </summary>
    private static readonly HashSet<CustomFormats> NonSortableFormats =
    [
        CustomFormats.Photo,
        CustomFormats.QRCode,
        CustomFormats.StaticPhoto,
        CustomFormats.Rating
    ];

    public static bool CanSort(this List<FieldViewSettings> fields, string commonName)
    {
        // Only the first element decides mail mode for the whole list, and an empty list makes
        // First throw InvalidOperationException.
        if (fields.First() is MailFieldViewSettings)
        {
            return fields.CanSortMail(commonName);
        }

        // Name matching here is case-sensitive ordinal, and if names repeat the first match wins.
        var field = fields.FirstOrDefault(f => f.CommonName == commonName);
        if (field is DocumentFieldViewSettings docField)
        {
            return !NonSortableDocumentFields.Contains(docField.Field) &&
                   !NonSortableFormats.Contains(docField.Format);
        }

        if (field is ElementFieldViewSettings elementFieldViewSettings)
        {
            return !NonSortableElementFields.Contains(elementFieldViewSettings.Field) &&
                   !NonSortableFormats.Contains(elementFieldViewSettings.Format);
        }

        // An unknown name is unsortable, while a found setting of any other subtype is sortable by
        // default.
        if (field is null)
        {
            return false;
        }

        return true;
    }

    private static bool CanSortMail(this List<FieldViewSettings> fields, string commonName)
    {
        // Names must match exactly in case, and the set is rebuilt on each call.
        var notAllowedFields = new HashSet<string>
        {
            "Erstellt_von", "Geaendert_von", "ExtensionIcon", "IconItemStatus", "ITEMURI"
        };
        return !notAllowedFields.Contains(commonName);
    }

    public static DocListPropertyType ToDocListPropertyType(this DocumentField field)
    {
        // For example, Attribute_03 gives COMBO and Attribute_16 gives StringValue, while any
        // field not listed gives NONE.
        return field switch
        {
            DocumentField.Attribute_01 or
                DocumentField.Attribute_02 or
                DocumentField.Attribute_03 or
                DocumentField.Attribute_04 or
                DocumentField.Attribute_05 or
                DocumentField.Attribute_06 or
                DocumentField.Attribute_07 or
                DocumentField.Attribute_08 or
                DocumentField.Attribute_09 or
                DocumentField.Attribute_10 or
                DocumentField.Attribute_11 or
                DocumentField.Attribute_12 or
                DocumentField.Attribute_13 or
                DocumentField.Attribute_14 or
                DocumentField.Attribute_15 => DocListPropertyType.COMBO,

            DocumentField.Id or
                DocumentField.Version or
                DocumentField.Rights or
                DocumentField.CreatorName or
                DocumentField.ModifiedName or
                DocumentField.HasNotes or
                DocumentField.LinkedDocumentsCount
                => DocListPropertyType.IntValue,

            DocumentField.FileSize
                => DocListPropertyType.FILESIZE,

            DocumentField.DocState
                => DocListPropertyType.ENUM,

            DocumentField.ItemUri
                => DocListPropertyType.HYPERLINK_TEXT,

            DocumentField.Title or
                DocumentField.Description or
                DocumentField.Attribute_16 or
                DocumentField.Attribute_17 or
                DocumentField.Attribute_18 or
                DocumentField.Attribute_19 or
                DocumentField.Attribute_20 or
                DocumentField.Attribute_21 or
                DocumentField.Attribute_22 or
                DocumentField.Attribute_23 or
                DocumentField.Attribute_24 or
                DocumentField.Attribute_25 or
                DocumentField.FileName
                => DocListPropertyType.StringValue,

            _ => DocListPropertyType.NONE
        };
    }
}
