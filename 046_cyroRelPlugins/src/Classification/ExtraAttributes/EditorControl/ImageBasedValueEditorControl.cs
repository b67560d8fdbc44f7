/*
 * Registers the "ImageBasedValue" extra-attribute editor control, which declares no config types,
 * creates a new instance per import and hands the attribute to the WPF factory.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Class ImageBasedValueEditorControl.
    /// Implements the <see cref="BaseEditorControl" />
    /// </summary>
    /// <seealso cref="BaseEditorControl" />
    [ExportExtraAttributeEditorControl("ImageBasedValue", "No Description", new Type[] {})]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBasedValueEditorControl : BaseEditorControl
    {
        public override string DisplayName
        { get { return Localization.ExtraAttributes_ImageBasedValue_DisplayName; } }

        // Only a non-empty default is copied, and only while Value is null.
        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                attributeDefinition.Value = attributeDefinition.DefaultValue;
            }
        }
        // Null when no WPF factory is present.
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }
    }
}
