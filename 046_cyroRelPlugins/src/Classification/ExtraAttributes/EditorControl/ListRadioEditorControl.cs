/*
 * Registers an editor under the format key "List_Radio" whose settings are a list of string values
 * plus an orientation. The export attribute ties that key to the config type, and NonShared
 * creation gives each importer its own instance. ApplyDefaultValue fills an unset value from the
 * token-parsed default, GetFactoryControl hands the definition on to WPF, and GetConfig supplies
 * the settings object.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("List_Radio", "", typeof(ListRadioEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListRadioEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_ListRadio_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // The default is trimmed before the check, so a default made only of spaces counts as
            // empty. Nothing happens when Value is already non-null, so a stored choice is never
            // replaced by the default.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) &&
                attributeDefinition.Value == null)
            {
                attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Returns null when WPF is null.
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // A stored config of another type is not converted; it is replaced by a fresh config
            // with an empty Values list and Orientation at its first member, Horizontal.
            if (attributeDefinition.Config is ListRadioEditorControlConfig c)
            {
                return c;
            }

            return new ListRadioEditorControlConfig();
        }

        public class ListRadioEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_ListRadio_Values_DisplayName")]
            [Description("$ExtraAttributes_ListRadio_Values_Description")]
            public StringValuesCollection Values { get; set; } = new StringValuesCollection();

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_ListRadio_Orientation_DisplayName")]
            [Description("$ExtraAttributes_ListRadio_Orientation_Description")]
            public Orientation Orientation { get; set; }
        }

        public enum Orientation
        {
            Horizontal,
            Vertical
        }
    }
}
