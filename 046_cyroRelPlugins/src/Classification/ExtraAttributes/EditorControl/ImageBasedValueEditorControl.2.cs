/*
 * Registers the editor control for the ImageBasedValue format, without a config type of its own;
 * it seeds a missing value from the default and returns null from GetFactoryControl when WPF is
 * null.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl(
        nameof(ExtraAttributeFormat.ImageBasedValue),
        "No Description")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBasedValueEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_ImageBasedValue_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Only a null Value is replaced, and only by a non-empty DefaultValue.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                attributeDefinition.Value = attributeDefinition.DefaultValue;
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }
    }
}
