/*
 * Registers the "Memo" editor, a text editor whose settings are a maximum length and a height. It
 * fills an unset value from the token-parsed default, passes control creation to WPF, and returns
 * the stored settings or builds them from the attribute definition.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("Memo", "", typeof(MemoEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemoEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_Memo_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // The default is not trimmed before this check, so a default made only of spaces still
            // goes through token parsing, unlike in the list editors.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) &&
                attributeDefinition.Value == null)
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
            if (attributeDefinition.Config is MemoEditorControlConfig c)
            {
                return c;
            }

            // A new config starts at height 50 and copies MaxLength from the definition, so a
            // definition with MaxLength 200 gets a config limit of 200. The built config is not
            // stored back on the definition.
            return new MemoEditorControlConfig
                   {
                       Height = 50,
                       MaxLength = attributeDefinition.MaxLength,
                   };
        }

        public class MemoEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Text_MaxLength_DisplayName")]
            [Description("$ExtraAttributes_Text_MaxLength_Description")]
            public int MaxLength { get; set; }

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_Memo_Height_DisplayName")]
            [Description("$ExtraAttributes_Memo_Height_Description")]
            public int Height { get; set; }
        }
    }
}
