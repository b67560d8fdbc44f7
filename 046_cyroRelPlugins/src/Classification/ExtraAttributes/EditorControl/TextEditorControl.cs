/*
 * An editor control plugin for "Text" attributes, exported with TextEditorControlConfig. Besides
 * filling defaults and passing control creation to the WPF helper, it supplies a config, and when
 * the definition holds none of that type it builds one from the definition's FormatParam and
 * MaxLength.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("Text", "", typeof(TextEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TextEditorControl : BaseEditorControl
    {
        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_Text_DisplayName; }
        }

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Only a null value is replaced, and only when a default text exists.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // A stored config of this type is returned as is, so its settings take precedence over
            // FormatParam and MaxLength.
            TextEditorControlConfig config = attributeDefinition.Config as TextEditorControlConfig;
            if (config != null)
            {
                return config;
            }

            config = new TextEditorControlConfig();
            // MaxLength is copied only together with a mask: FormatParam "000-000" with MaxLength
            // 7 gives Mask "000-000" and MaxLength 7, while an empty FormatParam leaves Mask null
            // and MaxLength 0.
            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                config.Mask = attributeDefinition.FormatParam;
                config.MaxLength = attributeDefinition.MaxLength;
            }

            // The built config is not stored on the definition, so each call makes a new one.
            return config;
        }

        public class TextEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Text_MaxLength_DisplayName")]
            [Description("$ExtraAttributes_Text_MaxLength_Description")]
            public int MaxLength { get; set; }

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_Text_Mask_DisplayName")]
            [Description("$ExtraAttributes_Text_Mask_Description_WithNoMaxLengh")]
            public string Mask { get; set; }

        }
    }
}
