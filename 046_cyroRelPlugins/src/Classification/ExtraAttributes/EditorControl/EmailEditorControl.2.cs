/*
 * Email editor that stores the token-evaluated default text as the value when none is set and
 * delegates rendering to its WPF plugin.
 */
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControl(
        name: "Email",
        description: "No Description")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EmailEditorControl : BaseEditorControl
    {
        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_Email_DisplayName; }
        }
        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                // The parsed string is stored as it is, with no check that it is an email address.
                attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
            }
        }
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // Uses a new no-configuration object on each call.
            return new ExtraAttributeNOCONFIG();
        }
    }
}
