/*
 * Currency editor exported as "Currency" with a Mask setting. It stores a numeric default and lets
 * the WPF companion build the control. Its config is either the definition's own
 * CurrencyEditorControlConfig or a new one whose Mask comes from FormatParam.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("Currency", "", typeof(CurrencyEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class CurrencyEditorControl : BaseEditorControl
{
    public override string DisplayName => Localization.ExtraAttributes_Currency_DisplayName;
    /// <summary>
    /// Token expansion runs only after the first two checks pass. Value is set only if the expanded
    /// text parses as a double with NumberStyles.Currency under the invariant format. For example,
    /// "1,234.50" gives 1234.5 and "(5)" gives -5. Otherwise Value stays null.
    /// </summary>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) &&
            attributeDefinition.Value is null &&
            double.TryParse(ApplyDefaultValue_ParseTokens(attributeDefinition), NumberStyles.Currency, NumberFormatInfo.InvariantInfo, out double value))
        {
            attributeDefinition.Value = value;
        }
    }
    public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        => WPF?.GetFactoryControl(attributeDefinition);

    public override ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition)
    {
        if (attributeDefinition.Config is CurrencyEditorControlConfig config)
        {
            return config;
        }
        else
        {
            // The new config is not stored on the definition here. A non-empty FormatParam becomes
            // its Mask.
            config = new CurrencyEditorControlConfig();
            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
                config.Mask = attributeDefinition.FormatParam;
            return config;
        }

    }
    public class CurrencyEditorControlConfig : ExtraAttributeConfigBase
    {
        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_Text_Mask_DisplayName")]
        [Description("$ExtraAttributes_Text_Mask_Description")]
        public string? Mask { get; set; }
    }
}
