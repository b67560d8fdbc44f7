/*
 * Converts numeric extra-attribute values between their client form and a stored decimal.
 * ConvertFromDTOValue turns incoming values into a decimal or null, and runs strings through the
 * attribute's input mask when one is configured. ConvertToDTOValue goes the other way and always
 * produces a string. Every method reads the mask through getConfig, which builds a new editor
 * control config on each call.
 */
using System.Globalization;
using Infragistics.Controls.Editors;
using Nornenia.Unify.Common;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberEditorControl;
using cyroRel.Web.Domain.Helpers;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ExtraAttributesNumberConversion : IExtraAttributesFieldConversion
{
    /// <summary>
    /// Values already typed as decimal or double skip all mask handling. Other values reach the
    /// mask path, where Raw mode produces the input that decimal.Parse then reads in the original
    /// culture.
    /// </summary>
    public ValueTask<object> ConvertFromDTOValue(ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default)
    {
        // Null or an empty string means no value. A whitespace-only string is not caught here and
        // continues to the conversions below.
        if (value == null || (value as string) is { } strValue && string.IsNullOrEmpty(strValue))
        {
            return ValueTask.FromResult((object)null);
        }

        if (value is decimal || value is double)
        {
            return ValueTask.FromResult((object)Convert.ToDecimal(value, CultureInfo.CurrentCulture));
        }

        // Without a mask the value is parsed with the current culture, so where the decimal
        // separator is a comma the string "12,5" becomes 12.5.
        var mask = getConfig(attributeDefinition)?.Mask ?? string.Empty;
        if (string.IsNullOrWhiteSpace(mask))
        {
            return ValueTask.FromResult((object)Convert.ToDecimal(value, CultureInfo.CurrentCulture));
        }

        using var culture = new CultureScope();
        var result = new ParsedMask(mask, culture.OriginalCulture).ApplyMask(Convert.ToString(value, culture.OriginalCulture), InputMaskMode.Raw);
        // A masked result that is blank, or is only a sign or a separator, would make
        // decimal.Parse throw, so it is returned as null instead.
        if (TEMPORARY_FIXED__IsNullOrWhiteSpaceOrInfragisticsArtefact(result))
        {
            return ValueTask.FromResult((object)null);
        }

        return ValueTask.FromResult((object)decimal.Parse(result, culture.OriginalCulture));
    }

    private bool TEMPORARY_FIXED__IsNullOrWhiteSpaceOrInfragisticsArtefact(string value)
    {
        //U kultury locale=cs-CZ jsou oddelovace "." a ",", jednim symbolem je tisicova oddelovac a druhym desetinny oddelovac
        if (string.IsNullOrWhiteSpace(value))
        {
            return true;
        }

        if (string.Equals(value, "-", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (string.Equals(value, ".", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (string.Equals(value, ",", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Null passes through unchanged. With a mask, the value is formatted with the mask's literals.
    /// Without one, decimals and doubles use the current culture, so 12.5 becomes "12,5" where
    /// comma is the separator, and strings are returned as they are.
    /// </summary>
    public ValueTask<object> ConvertToDTOValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, object attributeValue, CancellationToken cancellationToken = default)
    {
        if (attributeValue == null)
        {
            return ValueTask.FromResult(attributeValue);
        }

        var config = getConfig(attributeDefinition);
        if (!string.IsNullOrEmpty(config?.Mask))
        {
            using var culture = new CultureScope();
            return ValueTask.FromResult((object)new ParsedMask(config?.Mask, culture.OriginalCulture).ApplyMask(Convert.ToString(attributeValue, culture.OriginalCulture), InputMaskMode.IncludeLiterals));
        }

        string valueToSet = null;
        if (attributeValue is decimal decimalValue)
        {
            valueToSet = decimalValue.ToString(CultureInfo.CurrentCulture);
        }
        else if (attributeValue is double doubleValue)
        {
            valueToSet = doubleValue.ToString(CultureInfo.CurrentCulture);
        }
        else if (attributeValue is string)
        {
            valueToSet = attributeValue as string;
        }
        else
        {
            valueToSet = Convert.ToString(attributeValue, CultureInfo.CurrentCulture);
        }

        return ValueTask.FromResult((object)valueToSet);
    }

    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        var config = getConfig(attributeDefinition);
        var dictionary = new Dictionary<string, object>();
        // The key is always present and holds null when there is no config or the mask is empty.
        dictionary["mask"] = (string.IsNullOrEmpty(config?.Mask) ? null : config?.Mask);
        return dictionary;
    }

    private NumberEditorControlConfig getConfig(ExtraAttributeDefinition attributeDefinition)
    {
        // The as cast gives null when the config is of another type, which is why callers reach
        // Mask through ?.
        return new NumberEditorControl().GetConfig(attributeDefinition) as NumberEditorControlConfig;
    }
}
