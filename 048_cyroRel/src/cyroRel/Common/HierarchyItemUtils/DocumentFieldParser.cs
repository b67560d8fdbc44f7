/*
 * Gives each document field a value type and a writability flag, and turns raw values into typed
 * results that are parsed only when read. Parse looks the field up in the static table and wraps
 * the converter chosen by GetValueParser in a FieldResult. GetSettingsFromName and
 * GetNameFromSettings map between display names and fields in both directions. They use the
 * format's configured view settings first and fall back to a "$"-prefixed enum name.
 */
using Nornenia.Unify.Common;
using System;
using cyroRel.Utils;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common.HierarchyItemUtils;

public class DocumentFieldParser : ItemFieldParserBase, IDocumentFieldParser
{
    /// <summary>
    /// Static lookup from each field to its value type and writability, built once and shared by
    /// all instances. Rows without a third argument are writable, and rows passing false are
    /// read-only. Listing a field twice would make ToDictionary throw while the type initializes,
    /// and a field left out makes Parse return null. Id is typed as string here, unlike in the
    /// element table.
    /// </summary>
    private static readonly IDictionary<DocumentField, FieldInfo<DocumentField>> _infos = new[]
    {
        Create(DocumentField.Id, typeof(string), false),
        Create(DocumentField.ItemUri, typeof(string), false),
        Create(DocumentField.Deleted, typeof(bool), false),
        Create(DocumentField.CreatorId, typeof(int), false),
        Create(DocumentField.CreatorName, typeof(string), false),
        Create(DocumentField.CreationDate, typeof(DateTime), false),
        Create(DocumentField.ModifiedId, typeof(int), false),
        Create(DocumentField.ModifiedName, typeof(string), false),
        Create(DocumentField.ModifiedDate, typeof(DateTime), false),
        Create(DocumentField.ImportName, typeof(string)),
        Create(DocumentField.WebDavName, typeof(string)),
        Create(DocumentField.ItemStatus, typeof(ItemStatuses), false),
        Create(DocumentField.CustomStatus, typeof(List<string>)),
        Create(DocumentField.Text1, typeof(string)),
        Create(DocumentField.Text2, typeof(string)),
        Create(DocumentField.Text3, typeof(string)),
        Create(DocumentField.Text4, typeof(string)),
        Create(DocumentField.Text5, typeof(string)),
        Create(DocumentField.Text6, typeof(string)),
        Create(DocumentField.Text7, typeof(string)),
        Create(DocumentField.Text8, typeof(string)),
        Create(DocumentField.Text9, typeof(string)),
        Create(DocumentField.Text10, typeof(string)),
        Create(DocumentField.Text11, typeof(string)),
        Create(DocumentField.Text12, typeof(string)),
        Create(DocumentField.Text13, typeof(string)),
        Create(DocumentField.Text14, typeof(string)),
        Create(DocumentField.Text15, typeof(string)),
        Create(DocumentField.Number1, typeof(decimal?)),
        Create(DocumentField.Number2, typeof(decimal?)),
        Create(DocumentField.Number3, typeof(decimal?)),
        Create(DocumentField.Number4, typeof(decimal?)),
        Create(DocumentField.Number5, typeof(decimal?)),
        Create(DocumentField.Number6, typeof(decimal?)),
        Create(DocumentField.Number7, typeof(decimal?)),
        Create(DocumentField.Number8, typeof(decimal?)),
        Create(DocumentField.Number9, typeof(decimal?)),
        Create(DocumentField.Number10, typeof(decimal?)),
        Create(DocumentField.Number11, typeof(decimal?)),
        Create(DocumentField.Number12, typeof(decimal?)),
        Create(DocumentField.Number13, typeof(decimal?)),
        Create(DocumentField.Number14, typeof(decimal?)),
        Create(DocumentField.Number15, typeof(decimal?)),
        Create(DocumentField.Date1, typeof(DateTime)),
        Create(DocumentField.Date2, typeof(DateTime)),
        Create(DocumentField.Date3, typeof(DateTime)),
        Create(DocumentField.Date4, typeof(DateTime)),
        Create(DocumentField.Date5, typeof(DateTime)),
        Create(DocumentField.Date6, typeof(DateTime)),
        Create(DocumentField.Date7, typeof(DateTime)),
        Create(DocumentField.Date8, typeof(DateTime)),
        Create(DocumentField.Date9, typeof(DateTime)),
        Create(DocumentField.Date10, typeof(DateTime)),
        Create(DocumentField.ContentCount, typeof(int), false),
        Create(DocumentField.Version, typeof(int), false),
        Create(DocumentField.Hash, typeof(string), false),
        Create(DocumentField.RelHash, typeof(string), false),
        Create(DocumentField.FileSize, typeof(long), false),
        Create(DocumentField.Extension, typeof(string), false),
        Create(DocumentField.Revision, typeof(string)),
        Create(DocumentField.RevisionStatus, typeof(string)),
        Create(DocumentField.LastModifiedMachine, typeof(string), false),
        Create(DocumentField.CheckoutDate, typeof(DateTime), false),
        Create(DocumentField.CheckoutId, typeof(int), false),
        Create(DocumentField.CheckoutName, typeof(string), false),
        Create(DocumentField.CheckoutMaschine, typeof(string), false),
        Create(DocumentField.CheckoutStatus, typeof(int), false),
        Create(DocumentField.SysType, typeof(int), false),
    }.ToDictionary(k => k.Field).ToReadOnlyDictionary();

    private static FieldInfo<T> Create<T>(T field, Type type, bool canWrite = true)
    {
        return new FieldInfo<T>(field, type, canWrite);
    }

    /// <summary>
    /// Returns null for a field that is not in the table instead of throwing. The label, a
    /// formatted common name followed by "of type Text1" for example, goes to the parser along with
    /// the raw value. Nothing is converted yet, so conversion failures show up only when
    /// FieldResult.Value is read.
    /// </summary>
    public FieldResult? Parse(DocumentField field, string? commonName, object? value)
    {
        var name = $"{commonName.FormatValue()} of type {field}";

        if (_infos.TryGetValue(field, out var info))
        {
            return new FieldResult(GetValueParser(info, name, value), info.Type, info.CanWrite);
        }
        return null;
    }

    /// <summary>
    /// The WebDavName check must come before the type checks. That field is typed string, so
    /// without it the field would get the generic string parser and no trimming. ItemStatuses goes
    /// to the enum parser explicitly, and every other type goes to GetParser from the base class.
    /// </summary>
    private Func<object?> GetValueParser(FieldInfo<DocumentField> info, string name, object? value)
    {
        if (info.Field == DocumentField.WebDavName)
            return () => ParseAsString(name, value)?.Trim();
        if (info.Type == typeof(ItemStatuses))
            return () => ParseAsEnum<ItemStatuses>(name, value);
        return GetParser(info.Type, name, value);
    }

    public DocumentFieldViewSettings? GetSettingsFromName(ElementFormat? format, string? name)
    {
        // A null format, or one with an empty DocumentFieldViewSettings list, returns null even
        // for a valid "$Text1". The synthesized fallback below therefore applies only when at
        // least one setting exists, and format is non-null from here on.
        if (string.IsNullOrEmpty(name) || format?.DocumentFieldViewSettings?.Any() != true)
            return null;

        // Names such as "$text1" are field references. A lone "$" fails the length check and is
        // matched below as an ordinary common name.
        if (name?.StartsWith("$", StringComparison.InvariantCulture) == true && name.Length > 1)
        {
            // The parse ignores case, so "$text1" yields Text1. Enum.TryParse also accepts numeric
            // text such as "$999", which can yield an undefined value that the GetName check below
            // rejects.
            if (Enum.TryParse(name.Substring(1), true, out DocumentField field))
            {
                var setting = format.DocumentFieldViewSettings.FirstOrDefault(a => field == a.Field);
                if (setting != null)
                {
                    return setting;
                }
                else
                {
                    // When no setting is configured for the field, a default is built whose
                    // CommonName is "$" plus the enum name, the same form GetNameFromSettings
                    // returns. NotSet and undefined numeric values fall through to null.
                    if (field != DocumentField.NotSet && !string.IsNullOrEmpty(Enum.GetName(typeof(DocumentField), field)))
                    {
                        return new DocumentFieldViewSettings()
                        {
                            Field = field,
                            CommonName = $"${field}",
                        };
                    }
                }
            }
            // A "$" name that does not parse to a field yields null and is never tried as a common
            // name.
            return null;
        }
        else
        {
            // A plain name matches a setting's CommonName ignoring case under the invariant
            // culture. If several settings share that name, the first one wins.
            var setting = format.DocumentFieldViewSettings?.FirstOrDefault(a => name.Equals(a.CommonName, StringComparison.InvariantCultureIgnoreCase));
            if (setting != null)
            {
                return setting;
            }
        }
        return null;
    }

    /// <summary>
    /// Works as the inverse of GetSettingsFromName. It returns the configured CommonName when
    /// present and non-empty, otherwise "$" plus the enum name, so Text1 with no setting gives
    /// "$Text1". A null format also takes the fallback, while NotSet and values without an enum
    /// name give null.
    /// </summary>
    public string? GetNameFromSettings(ElementFormat? format, DocumentField field)
    {
        var match = format?.DocumentFieldViewSettings?.FirstOrDefault(a => field == a.Field);
        if (!string.IsNullOrEmpty(match?.CommonName))
        {
            return match.CommonName;
        }
        else
        {
            if (field == DocumentField.NotSet)
                return null;
            var fieldName = Enum.GetName(typeof(DocumentField), field);
            if (string.IsNullOrEmpty(fieldName))
                return null;
            return "$" + fieldName;
        }
    }
}
