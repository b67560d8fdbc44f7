using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Class LayoutBoxConfigEditorControl.
    /// Implements the <see cref="BaseEditorControl" />
    /// </summary>
    /// <seealso cref="BaseEditorControl" />
    [ExportExtraAttributeEditorControl("LayoutBoxConfig", "", new[] { typeof(LayoutBoxConfigEditorControlConfig) })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LayoutBoxConfigEditorControl : BaseEditorControl
    {

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public override string DisplayName
        { get { return Localization.ExtraAttributes_LayoutBoxConfig_DisplayName; } }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // If WPF is null, no control is returned.
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // A missing config, or one of another type, is replaced by a fresh one that is not
            // stored on the definition.
            return (attributeDefinition.Config as LayoutBoxConfigEditorControlConfig) ?? new LayoutBoxConfigEditorControlConfig();
        }

        // Boxes starts as an empty list. Each new box is named "" and its IsVisibleExpression is
        // "true", so it shows until an expression is configured.
        public class LayoutBoxConfigEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1), DisplayName("$" + nameof(Localization.ExtraAttributes_LayoutBoxConfig_Boxes_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_LayoutBoxConfig_Boxes_Description))]
            public BoxConfigCollection Boxes { get; set; } = new BoxConfigCollection();
        }

        /// <summary>
        /// Class BoxConfigCollection.
        /// Implements the <see cref="List{BoxConfig}" />
        /// </summary>
        /// <seealso cref="List{BoxConfig}" />
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class BoxConfigCollection : List<BoxConfig>
        {
            /// <summary>
            /// Returns a <see cref="string" /> that represents this instance.
            /// </summary>
            /// <returns>A <see cref="string" /> that represents this instance.</returns>
            public override string ToString()
            {
                // Count is the only format argument, so the property grid shows the box count
                // instead of the items.
                return string.Format(Localization.ExtraAttributes_LayoutBoxConfig_Boxes_List, Count);
            }
        }

        /// <summary>
        /// Class BoxConfig.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class BoxConfig
        {
            /// <summary>
            /// Gets or sets the Name of this Layout Box.
            /// </summary>
            /// <value>The Name of this Layout Box.</value>
            [PropertySortOrder(1), DisplayName("$" + nameof(Localization.ExtraAttributes_LayoutBoxConfig_Box_Name_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_LayoutBoxConfig_Box_Name_Description))]
            public string Name { get; set; } = string.Empty;

            /// <summary>
            /// The Expression at which the Box shows its Container (Canvas/ItemsControl)
            /// </summary>
            [PropertySortOrder(2), DisplayName("$" + nameof(Localization.ExtraAttributes_LayoutBoxConfig_Box_IsVisible_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_LayoutBoxConfig_Box_IsVisible_Description))]
            public ExtraAttributeDefinitionBooleanExpression IsVisibleExpression { get; set; } = new ExtraAttributeDefinitionBooleanExpression() { Value = "true" };

            public override string ToString()
            {
                // An unnamed box shows the same generic localized label as every other unnamed
                // box.
                if (!string.IsNullOrEmpty(Name)) { return Name; }

                return Localization.ExtraAttributes_LayoutBoxConfig_Box_List;
            }
        }

        // Evaluates a named boolean expression for a given property name to true or false.
        public delegate bool BooleanTokenParser(string name, ExtraAttributeDefinitionBooleanExpression booleanExpression, string propertyName);
    }
}
