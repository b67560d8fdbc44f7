using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using cyroRel.Web.Domain.ConfigDTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// DTO that defines summary attribute.
/// </summary>
public class SummaryAttributeDTO
{
    /// <summary>
    /// Attribute Caption.
    /// </summary>
    public string Caption { get; set; }

    /// <summary>
    /// Tooltip text.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Attribute name.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; }

    /// <summary>
    /// Attribute value.
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    ///  Attribute value format string to use for a number-to-string conversion.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Format { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryAttributeDTO"/> class.
    /// </summary>
    /// <param name="caption">Attribute Caption.</param>
    /// <param name="value">Attribute value.</param>
    public SummaryAttributeDTO(string caption, object value)
    {
        // Name and Format are left unset and are dropped from the JSON while null.
        Caption = caption;
        Value = value;
    }
}

/// <inheritdoc />
public class SummaryAttributeValueProgress : ISummaryAttributeValue
{
    /// <inheritdoc />
    public object Value => $"{Progress?.Count}";

    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; } = "progress";

    /// <summary>
    /// List of the progress values.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public IList<object> Progress { get; set; } = new List<object>();
}

/// <inheritdoc />
public class SummaryAttributeValueFacePile : ISummaryAttributeValue
{
    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; } = "face-pile";

    /// <inheritdoc />
    public object Value => $"{Total}";

    /// <summary>
    /// List of the principals to shown in the pile.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public IEnumerable<ISummaryAttributeValuePrincipal> Pile { get; set; } = new List<ISummaryAttributeValuePrincipal>();

    /// <summary>
    /// If total cannot be positive, one more last element should be in the pile.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int Total { get; set; }

    /// <summary>
    /// Command to execute when the last element is pressed.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public CommandActionPropsDTO OnMoreCommand { get; set; }
}

/// <inheritdoc />
public class SummaryAttributeValueUser : ISummaryAttributeValuePrincipal, ISummaryAttributeValue
{
    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; } = "user";

    /// <inheritdoc />
    public object Value => DisplayName ?? "";

    /// <inheritdoc />
    [JsonProperty(Required = Required.Always)]
    public string Id { get; set; }

    /// <summary>
    /// User display name.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string DisplayName { get; set; }

    /// <summary>
    /// User description.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Description { get; set; }

    /// <summary>
    /// User email address.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Email { get; set; }
}

/// <inheritdoc />
public class SummaryAttributeValueGroup : ISummaryAttributeValuePrincipal, ISummaryAttributeValue
{
    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; } = "group";

    /// <inheritdoc />
    public object Value => DisplayName ?? "";

    /// <inheritdoc />
    [JsonProperty(Required = Required.Always)]
    public string Id { get; set; }

    /// <summary>
    /// Group display name.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public string DisplayName { get; set; }

    /// <summary>
    /// Group description.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Description { get; set; }

    /// <summary>
    /// Group email address.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Email { get; set; }
}

/// <inheritdoc />
public class SummaryAttributeValueVisualRulesDTO : ISummaryAttributeValue
{
    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public object Value { get; set; }

    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; set; } = "visual-rules";

    /// <summary>
    /// Color hex format #ffffff.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Color { get; set; }

    /// <summary>
    /// Settings for marker icon.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public VisualRulesIconDTO Icon { get; set; }

    /// <summary>
    /// Marker.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public VisualRulesMarkerDTO Marker { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryAttributeValueVisualRulesDTO"/> class.
    /// </summary>
    public SummaryAttributeValueVisualRulesDTO(object value)
    {
        // Value may be null; it is then left out of the JSON together with any unset color, icon
        // or marker.
        Value = value;
    }
}

/// <summary>
/// Icon location.
/// </summary>
public class VisualRulesIconDTO
{
    /// <summary>
    /// Icon url.
    /// </summary>
    [JsonProperty("iconUrl")]
    public string Url { get; set; }

    /// <summary>
    /// Icon size.
    /// </summary>
    [JsonProperty("iconSize", NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<int?> Size { get; set; }
}

/// <summary>
/// Marker.
/// </summary>
public class VisualRulesMarkerDTO : VisualRulesIconDTO
{
    /// <summary>
    /// Marker anchor point.
    /// </summary>
    [JsonProperty("iconAnchor", NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<int?> Anchor { get; set; }
}

/// <inheritdoc />
public class SummaryAttributeValueTextLinkDTO : ISummaryAttributeValue
{
    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public object Value { get; set; }

    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; set; } = "text-link";

    /// <summary>
    /// Raw value is added to the dto if it differs from the <see cref="Value"/> only.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string RawValue { get; set; }

    /// <summary>
    /// Caption.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Caption { get; set; }

    /// <summary>
    /// It is required to show icon if <see cref="Icon"/> is not set. Default value is false.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsDoc { get; set; } = null;

    /// <summary>
    /// Set true if custom icon should be shown after the text. When true, doc icon is shown first.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsIconLast { get; set; } = false;

    /// <summary>
    /// Value icon. Overrides <see cref="IsDoc"/> property.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Icon { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryAttributeValueTextLinkDTO"/> class.
    /// </summary>
    /// <param name="value">Value to display.</param>
    /// <param name="rawValue">Value that is converted to <paramref name="value"/> parameter.</param>
    /// <param name="caption">Caption.</param>
    /// <param name="isDoc">Indicates if the value can be converted to PDF format.</param>
    /// <param name="isIconLast">Set true if custom icon should be shown after the text. When true, doc icon is shown first.</param>
    /// <param name="icon">Value icon. Overrides <paramref name="isDoc"/> property.</param>
    public SummaryAttributeValueTextLinkDTO(
        string value, string rawValue = null, string caption = null, bool? isDoc = null,
        bool? isIconLast = null, string icon = null)
    {
        // RawValue is kept only when it differs from the value in a case-insensitive comparison; a
        // null rawValue gives true here but stays null anyway. For example "Report.PDF" against
        // "report.pdf" drops it, while "a.docx" against "A" keeps it.
        var isRawValueDistinct = rawValue?.Equals(value, StringComparison.OrdinalIgnoreCase) != true;
        // Value is serialized as-is; a null value is left out of the JSON.
        Value = value;
        RawValue = isRawValueDistinct ? rawValue : null;
        Caption = caption;
        // Passing null for isDoc or isIconLast overrides the property defaults, so both are then
        // omitted from the JSON.
        IsDoc = isDoc;
        IsIconLast = isIconLast;
        Icon = icon;
    }
}

/// <inheritdoc />
public class SummaryAttributeValueFilesizeDTO : ISummaryAttributeValue
{
    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public object Value { get; set; }

    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; set; } = "filesize";

    /// <summary>
    /// Raw value.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string RawValue { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryAttributeValueFilesizeDTO"/> class.
    /// </summary>
    /// <param name="value">File size.</param>
    /// <param name="rawValue">File size value.</param>
    public SummaryAttributeValueFilesizeDTO(string value, string rawValue)
    {
        // RawValue follows the same rule as text links and is sent only when it differs
        // case-insensitively from the formatted size.
        Value = value;
        // For example, value "1 KB" with raw "1024" keeps "1024", while raw "1 kb" is dropped.
        RawValue = rawValue?.Equals(value, StringComparison.OrdinalIgnoreCase) != true ? rawValue : null;
    }
}

/// <inheritdoc />
public class SummaryAttributeValueDatetimeDTO : ISummaryAttributeValue
{
    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public object Value { get; set; }

    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; set; } = "datetime";

    /// <summary>
    /// Raw value.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public DateTime RawValue { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryAttributeValueDatetimeDTO"/> class.
    /// </summary>
    /// <param name="rawValue">Raw value to transform.</param>
    public SummaryAttributeValueDatetimeDTO(DateTime rawValue)
    {
        // The display string depends on the server thread's current culture, while RawValue keeps
        // the unformatted DateTime for the client.
        Value = rawValue.ToString(CultureInfo.CurrentCulture);
        RawValue = rawValue;
    }
}

/// <inheritdoc />
public class SummaryAttributeValueEnumDTO<T> : ISummaryAttributeValue
    where T : Enum
{
    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<EnumValue<T>> Enum { get; set; }

    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; set; } = "enum";

    /// <summary>
    /// Raw value.
    /// </summary>
    public string RawValue { get; set; }

    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public object Value { get; set; }

    /// <summary>
    /// Indicates if the <see cref="Value"/> can contain multiple values.
    /// </summary>
    public bool IsMulti { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SummaryAttributeValueEnumDTO{T}"/> class.
    /// </summary>
    /// <param name="value">Value to transform.</param>
    /// <param name="icons">Optional icons for enum parts.</param>
    /// <param name="labels">Optional labels for enum parts.</param>
    public SummaryAttributeValueEnumDTO(T value, IDictionary<T, string> icons = null, IDictionary<T, string> labels = null)
    {
        // Value holds the enum itself. Without a converter it is serialized as its numeric value,
        // while RawValue carries the labels.
        Value = value;
        // Enums marked [Flags] are treated as multi-value, and their set flags are joined into
        // RawValue.
        IsMulti = typeof(T).IsDefined(typeof(FlagsAttribute));
        // This sequence is lazy: the projection runs again on each enumeration, which means the
        // loop below and the serializer each build new EnumValue objects.
        Enum = System.Enum.GetValues(typeof(T)).Cast<T>().Select(
            a => new EnumValue<T>
            {
                Value = a,
                Label = labels?.ContainsKey(a) == true ? labels[a] : a.ToString(),
                Icon = icons?.ContainsKey(a) == true ? icons[a] : null
            });
        // Each flag whose bits are all set in value is appended as "A, B" in declaration order. A
        // member equal to 0 is included only when value itself is 0.
        if (IsMulti)
        {
            foreach (var item in Enum)
            {
                // For a composite member, HasFlag is true only when all of its bits are set, so
                // both the composite and its parts can appear.
                if (value.HasFlag(item.Value)
                    && (!item.Value.Equals(default(T)) || value.Equals(default(T))))
                {
                    // The first label has no separator, and later ones are prefixed with ", ".
                    RawValue = RawValue
                               + (string.IsNullOrEmpty(RawValue) ? item.Label : ", " + item.Label);
                }
            }
        }
        else
        {
            // For a non-flags enum, an undefined numeric value falls back to ToString, which gives
            // the number as text.
            RawValue = labels?.ContainsKey(value) == true ? labels[value] : value.ToString();
        }
    }
}

/// <summary>
/// Enum value DTO.
/// </summary>
/// <typeparam name="T">Enum type.</typeparam>
public class EnumValue<T>
    where T : Enum
{
    /// <summary>
    /// Enum label.
    /// </summary>
    public string Label { get; set; }

    /// <summary>
    /// Enum value.
    /// </summary>
    public T Value { get; set; }

    /// <summary>
    /// Label icon.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Icon { get; set; }
}

/// <inheritdoc />
public class SummaryAttributeValueExtension : ISummaryAttributeValue, ICustomIcon
{
    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public object Value { get; set; }

    /// <inheritdoc />
    [JsonProperty("$type", Required = Required.Always)]
    public string Type { get; set; } = "extension";

    /// <inheritdoc />
    public string Icon { get; set; }

    /// <inheritdoc />
    public string Color { get; set; }
}
