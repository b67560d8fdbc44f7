/*
 * Converts date extra-attribute values between DateTime and culture-formatted text. Incoming DTO
 * values are parsed with the current culture. Outgoing values are rendered with a standard format
 * string chosen from the attribute's date editor configuration, which is read through getConfig.
 * GetExtra reports that configured format so the consumer knows which kind of value to expect.
 */
namespace cyroRel.Web.EnterpriseServices.Helpers;

using System.Globalization;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using cyroRel.Web.Domain;
using Serilog;

public class ExtraAttributesDateConversion : IExtraAttributesFieldConversion
{
    /// <summary>
    /// A single Serilog logger, shared by all instances, tagged with this class as its source
    /// context.
    /// </summary>
    private static readonly ILogger logger = Log.ForContext<ExtraAttributesDateConversion>();

    public ValueTask<object> ConvertFromDTOValue(
        ExtraAttributeDefinition attributeDefinition,
        object value,
        CancellationToken cancellationToken = default)
    {
        // A null value gives a null string, which TryParse rejects, so null and unparseable input
        // are both returned unchanged rather than converted.
        if (DateTime.TryParse(value?.ToString(), CultureInfo.CurrentCulture, out var parsedValue))
        {
            return ValueTask.FromResult<object>(parsedValue);
        }

        return ValueTask.FromResult(value);
    }

    public ValueTask<object> ConvertToDTOValue(
        HierarchyItem hierarchyItem,
        ExtraAttributeDefinition attributeDefinition,
        object attributeValue,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(attributeDefinition);

        logger.LogTrace($"{nameof(ExtraAttributesDateConversion)}.{nameof(this.ConvertToDTOValue)} for {attributeDefinition.Name} as {EditorControlType.Date}");

        // Check if value is empty, in this case we don't convert
        if (attributeValue == null)
        {
            return ValueTask.FromResult<object>(attributeValue);
        }

        var config = this.getConfig(attributeDefinition);

        DateTime returnDate;

        if (attributeValue is DateTime)
        {
            var castedValue = (DateTime)attributeValue;
            returnDate = castedValue;
        }
        else if (DateTime.TryParse(attributeValue as string, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out returnDate) is false)
        {
            logger.LogWarning($"Cannot parse ExtraAttribute DateTime value {attributeValue}.");
            return ValueTask.FromResult<object>(null);
        }

        // If no DateTimeFormat is defined, it is using the old way and we default to Short Date
        if (config is null)
        {
            logger.LogWarning("Your ExtraAttribute DateTime Format is deprecated, please update your Folder Format to avoid breaking future updates.");
        }

        // A null config, or any format value not listed, falls through to the short date default;
        // under en-US "t" gives hours and minutes, "T" adds seconds, and "g" and "G" put the short
        // date before these.
        switch (config?.DateTimeFormat)
        {
            case DateEditorControl.DateTimeFormatValues.Time:
                return ValueTask.FromResult<object>(returnDate.ToString("t", CultureInfo.CurrentCulture));

            case DateEditorControl.DateTimeFormatValues.LongTime:
                return ValueTask.FromResult<object>(returnDate.ToString("T", CultureInfo.CurrentCulture));

            case DateEditorControl.DateTimeFormatValues.DateTime:
                return ValueTask.FromResult<object>(returnDate.ToString("g", CultureInfo.CurrentCulture));

            case DateEditorControl.DateTimeFormatValues.DateLongTime:
                return ValueTask.FromResult<object>(returnDate.ToString("G", CultureInfo.CurrentCulture));
        }

        // Everything else defaults to the short date
        return ValueTask.FromResult<object>(returnDate.ToString("d", CultureInfo.CurrentCulture));
    }

    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        var config = this.getConfig(attributeDefinition);

        // When no configuration is found, the type entry is an empty string, because interpolating
        // a null string produces an empty one.
        return new Dictionary<string, object>()
        {
            ["type"] = $"{config?.DateTimeFormat.ToString()}"
        };
    }

    private DateEditorControl.DateEditorControlConfig getConfig(ExtraAttributeDefinition attributeDefinition)
    {
        // As in the currency conversion, a configuration of another type yields null from the as
        // cast rather than an exception.
        var editorControl = new DateEditorControl();
        return editorControl.GetConfig(attributeDefinition) as DateEditorControl.DateEditorControlConfig;
    }
}
