/*
 * Currency editor: the default value is token-evaluated and parsed as a number, the display mask
 * comes from the config or from FormatParam, and rendering is delegated to the WPF plugin.
 */
using Nornenia.Unify.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Provides a currency editor control, where the currency format (i.e. €, $, ...) is specified in the 
    /// <see cref="ExtraAttributeDefinition.FormatParam"/>.
    /// </summary>
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControl(
        name: "Currency",
        description: "",
        configTypes: new[] { typeof(CurrencyEditorControlConfig) }
        )]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CurrencyEditorControl : BaseEditorControl
    {
        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_Currency_DisplayName; }
        }
        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                double value;
                // The default goes through ParseTokens before parsing. NumberStyles.Currency with
                // invariant formatting accepts thousands separators and parentheses: "1,234.50"
                // becomes 1234.5 and "(5)" becomes -5.
                if (double.TryParse(ApplyDefaultValue_ParseTokens(attributeDefinition), NumberStyles.Currency, NumberFormatInfo.InvariantInfo, out value))
                {
                    // When parsing fails, nothing is stored and Value stays null.
                    attributeDefinition.Value = value;
                }
            }
        }
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is CurrencyEditorControlConfig cfg)
            {
                return cfg;
            }

            // Migrates FormatParam into Mask when no typed config is stored. The result is not
            // saved back onto the definition.
            cfg = new CurrencyEditorControlConfig();
            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                cfg.Mask = attributeDefinition.FormatParam;
            }

            return cfg;
        }

        public class CurrencyEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Text_Mask_DisplayName")]
            [Description("$ExtraAttributes_Text_Mask_Description")]
            public string Mask { get; set; }
        }
    }
}
