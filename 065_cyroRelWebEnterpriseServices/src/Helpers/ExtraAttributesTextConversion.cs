/*
 * Converts text extra-attribute values, applying the attribute's input mask in both directions
 * when one is configured and passing values through untouched otherwise. Masked output always
 * includes the mask's literal characters. GetExtra hands the mask and a length limit to the
 * client, and getConfig builds the text editor config afresh on each call.
 */
using Infragistics.Controls.Editors;
using Nornenia.Unify.Common;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.TextEditorControl;
using cyroRel.Web.Domain.Helpers;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ExtraAttributesTextConversion : IExtraAttributesFieldConversion
{
    public ValueTask<object> ConvertFromDTOValue(ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default)
    {
        // Only the definition is checked. A null value is allowed and, when a mask exists, becomes
        // an empty string before masking, so the result is the mask applied to empty input rather
        // than null.
        ArgumentNullException.ThrowIfNull(attributeDefinition);

        var config = getConfig(attributeDefinition);
        if (!string.IsNullOrEmpty(config.Mask))
        {
            using var culture = new CultureScope();
            return ValueTask.FromResult((object)new ParsedMask(config?.Mask, culture.OriginalCulture).ApplyMask(Convert.ToString(value, culture.OriginalCulture) ?? string.Empty, InputMaskMode.IncludeLiterals));
        }

        return ValueTask.FromResult(value);
    }

    public ValueTask<object> ConvertToDTOValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, object attributeValue, CancellationToken cancellationToken = default)
    {
        // Unlike the incoming direction, null is returned as is here without being masked.
        if (attributeValue == null)
        {
            return ValueTask.FromResult(attributeValue);
        }

        var config = getConfig(attributeDefinition);
        if (!string.IsNullOrEmpty(config.Mask))
        {
            using var culture = new CultureScope();
            return ValueTask.FromResult((object)new ParsedMask(config?.Mask, culture.OriginalCulture).ApplyMask(Convert.ToString(attributeValue, culture.OriginalCulture), InputMaskMode.IncludeLiterals));
        }

        return ValueTask.FromResult(attributeValue);
    }

    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        var config = getConfig(attributeDefinition);
        var dictionary = new Dictionary<string, object>();
        dictionary["mask"] = (string.IsNullOrEmpty(config?.Mask) ? null : config?.Mask);
        // A missing config, or a MaxLength of zero or below, falls back to 65000, so a MaxLength
        // of 0 is sent as 65000.
        dictionary["max"] = (config?.MaxLength > 0 ? config?.MaxLength : 65000);
        return dictionary;
    }

    private TextEditorControlConfig getConfig(ExtraAttributeDefinition attributeDefinition)
    {
        return new TextEditorControl().GetConfig(attributeDefinition) as TextEditorControlConfig;
    }
}
