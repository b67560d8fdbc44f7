/*
 * Registers the "List_Radio_Horizontal" editor, whose only setting is a list of string values.
 * Unlike the plain radio list, it has no orientation setting, and it seeds its values from the
 * definition's FormatParam when no matching config is stored. Each import gets its own instance,
 * and the default, control and config calls follow the same pattern as the other editors here.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("List_Radio_Horizontal", "", typeof(ListRadioHorizontalEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListRadioHorizontalEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_ListRadioHorizontal_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Only an unset value with a default that has text after trimming is filled.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) &&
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
            // A matching stored config wins, so FormatParam is read only when Config is missing or
            // of another type.
            if (attributeDefinition.Config is ListRadioHorizontalEditorControlConfig c)
            {
                return c;
            }

            c = new ListRadioHorizontalEditorControlConfig();

            // A null or empty FormatParam leaves Values as the empty collection from the property
            // initializer. Otherwise the whole string goes to the StringValuesCollection
            // constructor, which builds the values from it.
            if (attributeDefinition.FormatParam != null && !string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                c.Values = new StringValuesCollection(attributeDefinition.FormatParam);
            }

            return c;
        }

        public class ListRadioHorizontalEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_ListRadioHorizontal_Values_DisplayName")]
            [Description("$ExtraAttributes_ListRadioHorizontal_Values_Description")]
            public StringValuesCollection Values { get; set; } = new StringValuesCollection();
        }
    }
}
