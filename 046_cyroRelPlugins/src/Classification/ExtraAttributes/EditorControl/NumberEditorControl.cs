/*
 * Registers the "Number" editor, whose only setting is an input mask. A default is token-parsed
 * and stored as a double only when it parses, and GetConfig reuses a stored config or builds one
 * that takes its mask from FormatParam.
 */
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("Number", "", typeof(NumberEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NumberEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_Number_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Parsing uses NumberStyles.Any with the invariant culture, so "1,234.5" becomes
            // 1234.5 on any machine. A default that fails to parse leaves Value null rather than
            // storing the text.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) &&
                attributeDefinition.Value == null &&
                double.TryParse(ApplyDefaultValue_ParseTokens(attributeDefinition), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double number))
            {
                attributeDefinition.Value = number;
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is NumberEditorControlConfig c)
            {
                return c;
            }

            c = new NumberEditorControlConfig();

            // An empty FormatParam leaves Mask null.
            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                c.Mask = attributeDefinition.FormatParam;
            }

            return c;
        }

        public class NumberEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Text_Mask_DisplayName")]
            [Description("$ExtraAttributes_Text_Mask_Description")]
            public string Mask { get; set; }
        }
    }
}
