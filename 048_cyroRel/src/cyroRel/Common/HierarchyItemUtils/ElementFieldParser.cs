/*
 * Does the same job as the document field parser, but for element fields. It keeps a static table
 * of type and writability per field, Parse wraps a lazily run converter in a FieldResult, and
 * names and fields map both ways. It differs in its field set, an int Id, and an extra enum branch
 * for ElementType. It also hands setting lookups to the format's GetSetting and
 * GetFirstFieldViewSettings helpers.
 */
using System;
using cyroRel.Utils;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;

namespace cyroRel.Common.HierarchyItemUtils;

public class ElementFieldParser : ItemFieldParserBase, IElementFieldParser
{
    /// <summary>
    /// Built once and shared by all instances. Rows without false are writable, while ElementType,
    /// FormatId, ParentId, ShareId and SiteId are read-only, among others. A duplicate key would
    /// throw during type initialization, and a field left out makes Parse return null.
    /// </summary>
    private static readonly IDictionary<ElementField, FieldInfo<ElementField>> _infos = new[]
    {
        Create(ElementField.Id, typeof(int), false),
        Create(ElementField.ItemUri, typeof(string), false),
        Create(ElementField.Deleted, typeof(bool), false),
        Create(ElementField.CreatorId, typeof(int), false),
        Create(ElementField.CreatorName, typeof(string), false),
        Create(ElementField.CreationDate, typeof(DateTime), false),
        Create(ElementField.ModifiedId, typeof(int), false),
        Create(ElementField.ModifiedName, typeof(string), false),
        Create(ElementField.ModifiedDate, typeof(DateTime), false),
        Create(ElementField.ImportName, typeof(string)),
        Create(ElementField.WebDavName, typeof(string)),
        Create(ElementField.ItemStatus, typeof(ItemStatuses), false),
        Create(ElementField.CustomStatus, typeof(List<string>)),
        Create(ElementField.Text1, typeof(string)),
        Create(ElementField.Text2, typeof(string)),
        Create(ElementField.Text3, typeof(string)),
        Create(ElementField.Text4, typeof(string)),
        Create(ElementField.Text5, typeof(string)),
        Create(ElementField.Text6, typeof(string)),
        Create(ElementField.Text7, typeof(string)),
        Create(ElementField.Text8, typeof(string)),
        Create(ElementField.Text9, typeof(string)),
        Create(ElementField.Text10, typeof(string)),
        Create(ElementField.Text11, typeof(string)),
        Create(ElementField.Text12, typeof(string)),
        Create(ElementField.Text13, typeof(string)),
        Create(ElementField.Text14, typeof(string)),
        Create(ElementField.Text15, typeof(string)),
        Create(ElementField.Number1, typeof(decimal?)),
        Create(ElementField.Number2, typeof(decimal?)),
        Create(ElementField.Number3, typeof(decimal?)),
        Create(ElementField.Number4, typeof(decimal?)),
        Create(ElementField.Number5, typeof(decimal?)),
        Create(ElementField.Number6, typeof(decimal?)),
        Create(ElementField.Number7, typeof(decimal?)),
        Create(ElementField.Number8, typeof(decimal?)),
        Create(ElementField.Number9, typeof(decimal?)),
        Create(ElementField.Number10, typeof(decimal?)),
        Create(ElementField.Number11, typeof(decimal?)),
        Create(ElementField.Number12, typeof(decimal?)),
        Create(ElementField.Number13, typeof(decimal?)),
        Create(ElementField.Number14, typeof(decimal?)),
        Create(ElementField.Number15, typeof(decimal?)),
        Create(ElementField.Date1, typeof(DateTime)),
        Create(ElementField.Date2, typeof(DateTime)),
        Create(ElementField.Date3, typeof(DateTime)),
        Create(ElementField.Date4, typeof(DateTime)),
        Create(ElementField.Date5, typeof(DateTime)),
        Create(ElementField.Date6, typeof(DateTime)),
        Create(ElementField.Date7, typeof(DateTime)),
        Create(ElementField.Date8, typeof(DateTime)),
        Create(ElementField.Date9, typeof(DateTime)),
        Create(ElementField.Date10, typeof(DateTime)),
        Create(ElementField.Description, typeof(string)),
        Create(ElementField.ElementType, typeof(ElementType), false),
        Create(ElementField.FormatId, typeof(int), false),
        Create(ElementField.ImageEID, typeof(string)),
        Create(ElementField.ImagePath, typeof(string)),
        Create(ElementField.ParentId, typeof(int), false),
        Create(ElementField.ShareId, typeof(int), false),
        Create(ElementField.SiteId, typeof(int), false),
    }.ToDictionary(k => k.Field).ToReadOnlyDictionary();

    private static FieldInfo<T> Create<T>(T field, Type type, bool canWrite = true)
    {
        return new FieldInfo<T>(field, type, canWrite);
    }

    /// <summary>
    /// Returns null for unlisted fields. No conversion happens here: the returned FieldResult runs
    /// the converter each time its Value is read, so errors appear at that point.
    /// </summary>
    public FieldResult? Parse(ElementField field, string? commonName, object? value)
    {
        var name = $"{commonName.FormatValue()} of type {field}";

        if (_infos.TryGetValue(field, out var info))
        {
            return new FieldResult(GetValueParser(info, name, value), info.Type, info.CanWrite);
        }
        return null;
    }

    /// <summary>
    /// WebDavName is checked first so its string gets trimmed instead of going to the generic
    /// string parser. ItemStatuses and ElementType use the enum parser, and all other types go to
    /// the base GetParser.
    /// </summary>
    private Func<object?> GetValueParser(FieldInfo<ElementField> info, string name, object? value)
    {
        if (info.Field == ElementField.WebDavName)
            return () => ParseAsString(name, value)?.Trim();

        if(info.Type ==  typeof(ItemStatuses))
            return () => ParseAsEnum<ItemStatuses>(name, value);

        if(info.Type == typeof(ElementType))
            return () => ParseAsEnum<ElementType>(name, value);
        return GetParser(info.Type, name, value);
    }

    public ElementFieldViewSettings? GetSettingsFromName(ElementFormat? format, string? name)
    {
        // Returns null when the name is empty or the format has no element settings, even for a
        // valid "$" name. The synthesized fallback below therefore needs at least one configured
        // setting.
        if (string.IsNullOrEmpty(name) || format?.ElementFieldViewSettings?.Any() != true)
            return null;

        if (name?.StartsWith("$", StringComparison.InvariantCulture) == true && name.Length > 1)
        {
            // The parse ignores case, so "$description" gives Description. Numeric text such as
            // "$999" may parse to an undefined value, which the GetName check below turns into
            // null.
            if (Enum.TryParse(name.Substring(1), true, out ElementField field))
            {
                var setting = format.GetSetting(field);
                if (setting != null)
                {
                    return setting;
                }
                else
                {
                    // Without a configured setting, a default named "$" plus the enum name is
                    // returned. This matches what GetNameFromSettings yields for the same field.
                    if (field != ElementField.NotSet && !string.IsNullOrEmpty(Enum.GetName(typeof(ElementField), field)))
                    {
                        return new ElementFieldViewSettings()
                        {
                            Field = field,
                            CommonName = $"${field}",
                        };
                    }
                }
            }
            // A "$" name that cannot be parsed gives null and is not tried as a common name.
            return null;
        }
        else
        {
            // Names without a "$" prefix, and a lone "$", are resolved by the format's helper.
            var setting = format.ElementFieldViewSettings.GetFirstFieldViewSettings(name);
            if (setting != null)
            {
                return setting;
            }
        }
        return null;
    }
    /// <summary>
    /// Reverse mapping: returns the configured CommonName when it is non-empty, otherwise "$" plus
    /// the enum name. ImagePath with no setting therefore gives "$ImagePath", and NotSet or
    /// undefined values give null.
    /// </summary>
    public string? GetNameFromSettings(ElementFormat? format, ElementField field)
    {
        var match = format?.GetSetting(field);
        if (!string.IsNullOrEmpty(match?.CommonName))
        {
            return match?.CommonName;
        }
        else
        {
            if (field == ElementField.NotSet)
                return null;
            var fieldName = Enum.GetName(typeof(ElementField), field);
            if (string.IsNullOrEmpty(fieldName))
                return null;
            return "$" + fieldName;
        }
    }
}
