/*
 * Registers the "List_Radio_Vertical" editor, which has the same shape as the horizontal variant:
 * a single list of string values, seeded from FormatParam when no matching config is stored.
 * Defaults are applied only to an unset value, and control creation is passed on to WPF.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("List_Radio_Vertical", "", typeof(ListRadioVerticalEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListRadioVerticalEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_ListRadioVertical_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // A default of only whitespace is treated as absent because of the Trim, and a
            // non-null Value is left alone.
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
            // A config of any other type in Config is discarded here rather than converted.
            if (attributeDefinition.Config is ListRadioVerticalEditorControlConfig c)
            {
                return c;
            }

            c = new ListRadioVerticalEditorControlConfig();

            // With a null or empty FormatParam the config keeps its initializer's empty Values; a
            // config built here is not written back to attributeDefinition.Config.
            if (attributeDefinition.FormatParam != null && !string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                c.Values = new StringValuesCollection(attributeDefinition.FormatParam);
            }

            return c;
        }

        public class ListRadioVerticalEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_ListRadioVertical_Values_DisplayName")]
            [Description("$ExtraAttributes_ListRadioVertical_Values_Description")]
            public StringValuesCollection Values { get; set; } = new StringValuesCollection();
        }
    }
}
