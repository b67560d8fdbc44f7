/*
 * Toggle editor for boolean attributes. It behaves like the checkbox variant: it turns the default
 * text into a bool when the value is empty and leaves the rendering to its WPF plugin.
 */
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControl(
       name: "Boolean_Toggle",
       description: "No Description")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BooleanToggleEditorControl : BaseEditorControl
    {
        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_BooleanToggle_DisplayName; }
        }

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Skipped when the attribute already has a value or no default is set.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                bool parsedValue;
                if (bool.TryParse(attributeDefinition.DefaultValue, out parsedValue))
                {
                    attributeDefinition.Value = parsedValue;
                }
                else
                {
                    // When the text is not "true" or "false" in any case, only "1" counts as true;
                    // every other string stores false.
                    attributeDefinition.Value = attributeDefinition.DefaultValue == "1";
                }
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Returns null when no WPF plugin is registered for this control type.
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            return new ExtraAttributeNOCONFIG();
        }

    }
}
