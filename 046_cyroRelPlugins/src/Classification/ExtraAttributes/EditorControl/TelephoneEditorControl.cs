/*
 * An editor control plugin for "Telephone" attributes with no config type of its own, which fills
 * a missing value from its default and leaves control creation to the WPF helper.
 */
using System;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("Telephone", "No Description")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TelephoneEditorControl : BaseEditorControl
    {
        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_Telephone_DisplayName; }
        }

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Only a null value is replaced, and only when a default text exists.
            if (!String.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Returns null when WPF is not set.
            return WPF?.GetFactoryControl(attributeDefinition);
        }
    }
}
