/*
 * Converts currency extra-attribute values between a stored decimal and a display string. Each
 * public method reads the attribute's currency editor config through getConfig and uses its mask
 * when one is set; otherwise it falls back to the current culture's currency symbol.
 * ConvertFromDTOValue strips a mask to get a decimal, ConvertToDTOValue formats a value for
 * display, and GetExtra passes the mask and symbol to the client.
 */
namespace cyroRel.Web.EnterpriseServices.Helpers;

using System.Globalization;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using cyroRel.Web.Domain.Helpers;
using Infragistics.Controls.Editors;

public class ExtraAttributesCurrencyConversion : IExtraAttributesFieldConversion
{
    public ValueTask<object> ConvertFromDTOValue(
        ExtraAttributeDefinition attributeDefinition,
        object value,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(attributeDefinition);

        var config = this.getConfig(attributeDefinition);

        string mask;

        if (string.IsNullOrEmpty(config?.Mask) is false)
        {
            mask = config.Mask;
        }
        else
        {
            // The fallback mask is the current culture's currency symbol, a space, then a fixed
            // numeric mask token, so a culture whose symbol is "$" gets "$ {double:-15.3:c}".
            mask = string.Format(CultureInfo.CurrentCulture, "{0} {1}", CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol, "{double:-15.3:c}");
        }

        // The value is turned into text, read by the mask and turned back into a decimal, all with
        // the scope's OriginalCulture, so the separators agree at each step.
        using var cultureScope = new CultureScope();
        var maskedInput = new ParsedMask(mask, cultureScope.OriginalCulture);
        // A null value is passed to the mask as an empty string, and Raw mode gives back the text
        // with the mask removed.
        var unmaskValue = maskedInput.ApplyMask(Convert.ToString(value, cultureScope.OriginalCulture) ?? string.Empty, InputMaskMode.Raw);
        // An empty result becomes null rather than zero.
        if (string.IsNullOrEmpty(unmaskValue))
        {
            return ValueTask.FromResult<object>(null);
        }
        else
        {
            // This throws a FormatException if the unmasked text is not a number in
            // OriginalCulture.
            var unmaskValueDecimal = Convert.ToDecimal(unmaskValue, cultureScope.OriginalCulture);
            return ValueTask.FromResult<object>(unmaskValueDecimal);
        }
    }

    public ValueTask<object> ConvertToDTOValue(
        HierarchyItem hierarchyItem,
        ExtraAttributeDefinition attributeDefinition,
        object attributeValue,
        CancellationToken cancellationToken = default)
    {
        // Check if value is empty, in this case we don't convert
        if (attributeValue == null)
        {
            // A null value is returned as it is, before any config is read.
            return ValueTask.FromResult<object>(attributeValue);
        }

        var config = this.getConfig(attributeDefinition);

        ValueTask<object> returnValue;

        if (string.IsNullOrEmpty(config?.Mask) is false)
        {
            using var cultureScope = new CultureScope();
            var maskedInput = new ParsedMask(config?.Mask, cultureScope.OriginalCulture);
            // With no mode given, ApplyMask returns the value formatted with the mask, as a
            // string.
            var maskedValue = maskedInput.ApplyMask(Convert.ToString(attributeValue, cultureScope.OriginalCulture) ?? string.Empty);
            returnValue = ValueTask.FromResult<object>(maskedValue);
        }
        else
        {
            string returnDoubleToReturn = null;

            // For example, 1234.5m under en-US becomes "1234.5" here and "$ 1234.5" after the
            // prefix below.
            if (attributeValue is decimal)
            {
                var returnDecimal = (decimal)attributeValue;
                returnDoubleToReturn = returnDecimal.ToString(CultureInfo.CurrentCulture);
            }
            else if (attributeValue is double)
            {
                var returnDouble = (double)attributeValue;
                returnDoubleToReturn = returnDouble.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                // Strings that already contain the symbol, matched case-insensitively, are left
                // alone so they don't get a second prefix.
                if (attributeValue is string returnString &&
                    returnString.Contains(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol, StringComparison.OrdinalIgnoreCase) is not true)
                {
                    returnDoubleToReturn = returnString;
                }
            }

            if (returnDoubleToReturn is not null)
            {
                returnDoubleToReturn = string.Format(CultureInfo.CurrentCulture, "{0} {1}", CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol, returnDoubleToReturn);
            }

            // Values that no branch above handled are returned unchanged.
            returnValue = ValueTask.FromResult(returnDoubleToReturn is not null ? returnDoubleToReturn : attributeValue);
        }

        return returnValue;
    }

    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        var config = this.getConfig(attributeDefinition);

        var returnDictionary = new Dictionary<string, object>();
        // The mask is null when there is no config or its mask is empty.
        returnDictionary["mask"] = string.IsNullOrEmpty(config?.Mask) is false ? config?.Mask : null;
        returnDictionary["currency"] = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;

        return returnDictionary;
    }

    private CurrencyEditorControl.CurrencyEditorControlConfig getConfig(ExtraAttributeDefinition attributeDefinition)
    {
        var editorControl = new CurrencyEditorControl();
        // The as cast gives null for any other config type, which callers handle with
        // config?.Mask.
        return editorControl.GetConfig(attributeDefinition) as CurrencyEditorControl.CurrencyEditorControlConfig;
    }
}
