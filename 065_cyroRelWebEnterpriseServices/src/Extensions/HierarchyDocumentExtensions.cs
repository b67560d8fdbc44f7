/*
 * Builds the list of form fields that describe a hierarchy document for a classification form.
 * Field settings from the element format are filtered by the requested visibility and sorted by
 * their Order. Each becomes a FormFieldDTO whose value is formatted from the document, and a few
 * fields get special names, formats or values. Two fields carrying the creator and modifier ids
 * are always appended last.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.EnterpriseServices.Helpers;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Extensions;

public static class HierarchyDocumentExtensions
{
    public static IList<FormFieldDTO> GetClassificationFields(
        this HierarchyDocument doc,
        ElementFormat elementFormat,
        DocumentVisibility visibility,
        Serilog.ILogger? logger = null)
    {
        ArgumentNullException.ThrowIfNull(doc);
        ArgumentNullException.ThrowIfNull(elementFormat);

        // WebDavName is kept even when it is not visible for this visibility, so the form always
        // carries it, and it is then flagged hidden below.
        var visibleFields = elementFormat.DocumentFieldViewSettings
            .Where(f => f.Visibility.HasFlag(visibility) || f.Field == DocumentField.WebDavName)
            .OrderBy(f => f.Order)
            .ToList();

        List<FormFieldDTO> documentFields = [];
        // Ids run in sequence from zero in output order: with three visible fields they get 0, 1
        // and 2, the creator gets 3 and the modifier gets 4.
        var fieldId = 0;
        foreach (var fieldDefinition in visibleFields)
        {
            var fieldName = fieldDefinition.CommonName;
            var value = default(object);
            var format = fieldDefinition.Format.ToString();
            var extra = default(Dictionary<string, object>);
            switch (fieldDefinition.Field)
            {
                case DocumentField.WebDavName:
                    fieldName = "$NAME$";
                    format = ElementField.WebDavName.ToString();
                    if (!fieldDefinition.Visibility.HasFlag(visibility))
                    {
                        extra = new Dictionary<string, object>();
                        extra["hidden"] = true;
                    }

                    break;

                case DocumentField.FileSize:
                    format = CustomFormats.FileSizeFormatClasification.ToString();
                    value = FileSizeConverter.Convert(doc[fieldDefinition.Field]);
                    break;

                // IconItemStatus and IsWritable only override the format, and their value still
                // comes from the generic formatting below.
                case DocumentField.IconItemStatus:
                    format = DocumentField.IconItemStatus.ToString();
                    break;

                case DocumentField.IsWritable:
                    format = DocumentField.IsWritable.ToString();
                    break;

                default:
                    // Lookup values are wrapped in a LookupValue whose T holds the formatted text.
                    // This also makes value non-null, so the generic formatting step is skipped.
                    if (fieldDefinition.Format is CustomFormats.LookupReference or CustomFormats.LookupTranslation)
                    {
                        value = new LookupValue
                        {
                            T = fieldDefinition.Format.FormattedValue(doc[fieldDefinition.Field])
                        };
                    }

                    break;
            }

            // If formatting throws, a warning is logged when a logger was given, and the field is
            // still added with a null value.
            if (value == null)
            {
                try
                {
                    value = fieldDefinition.Format.FormattedValue(doc[fieldDefinition.Field]);
                }
                catch (Exception e)
                {
                    logger?.LogWarning(e,
                        "Could not format field={viewSetting_Field}, value={doc[viewSetting_Field]}",
                        fieldDefinition.Field, doc[fieldDefinition.Field]);
                }
            }

            // Required is reported only for editable fields, and a MaxLength of int.MaxValue is
            // sent as 0.
            documentFields.Add(new FormFieldDTO
            {
                Id = fieldId++,
                Header = fieldDefinition.Caption,
                Name = fieldName,
                Ro = fieldDefinition.ReadOnly,
                Req = !fieldDefinition.ReadOnly && fieldDefinition.IsRequired,
                Format = format,
                Value = value,
                Max = fieldDefinition.MaxLength < int.MaxValue ? fieldDefinition.MaxLength : 0,
                Extra = extra
            });
        }

        documentFields.Add(new FormFieldDTO
        {
            Id = fieldId++,
            Name = DocumentField.CreatorName.ToString(),
            Format = DocumentField.CreatorName.ToString(),
            Value = doc.CreatorId
        });

        documentFields.Add(new FormFieldDTO
        {
            Id = fieldId++,
            Name = DocumentField.ModifiedName.ToString(),
            Format = DocumentField.ModifiedName.ToString(),
            Value = doc.ModifiedId
        });

        return documentFields;
    }
}
