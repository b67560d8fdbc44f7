/*
 * Registers the "List_Combo" editor control. Its config holds the selectable values and flags for
 * multiple selection and contains matching. A default value is token-parsed into a list when the
 * config has IsMultiple set, and into a single value otherwise. When the definition has no stored
 * config of this type, the values are taken from the definition's FormatParam.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Class ListComboEditorControl.
    /// Implements the <see cref="BaseEditorControl" />
    /// </summary>
    /// <seealso cref="BaseEditorControl" />
    [ExportExtraAttributeEditorControl("List_Combo", "", new[] { typeof(ListComboEditorControlConfig) })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListComboEditorControl : BaseEditorControl
    {
        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public override string DisplayName
        { get { return Localization.ExtraAttributes_ListCombo_DisplayName; } }

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Trimming means a whitespace-only default is ignored. When no config is stored,
            // GetConfig builds a new one whose IsMultiple is false, so the single-value parse is
            // used.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) && attributeDefinition.Value == null)
            {
                if ((GetConfig(attributeDefinition) as ListComboEditorControlConfig)?.IsMultiple == true)
                    attributeDefinition.Value = ApplyDefaultValue_ParseTokensList(attributeDefinition);
                else
                    attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        // A config built here is not stored on the definition, so every call without a stored
        // config parses FormatParam again into a new object.
        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is ListComboEditorControlConfig listComboEditorControlConfig)
            {
                return listComboEditorControlConfig;
            }

            listComboEditorControlConfig = new ListComboEditorControlConfig();
            // An empty FormatParam leaves Values as the empty collection from the property
            // initializer.
            if (attributeDefinition.FormatParam != null && !string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                listComboEditorControlConfig.Values = new StringValuesCollection(attributeDefinition.FormatParam);
            }

            return listComboEditorControlConfig;
        }

        // PropertySortOrder shows Values first, then IsMultiple and UseContains, whatever the
        // declaration order.
        public class ListComboEditorControlConfig : ExtraAttributeConfigBase, IExtraAttributeIsMultiple
        {
            [PropertySortOrder(2), DisplayName("$" + nameof(Localization.ExtraAttributes_ListCombo_IsMultiple_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ListCombo_IsMultiple_Description))]
            public bool IsMultiple { get; set; }

            [PropertySortOrder(3), DisplayName("$" + nameof(Localization.ExtraAttributes_ListCombo_UseContains_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ListCombo_UseContains_Description))]
            public bool UseContains { get; set; }

            [PropertySortOrder(1), DisplayName("$" + nameof(Localization.ExtraAttributes_ListCombo_Values_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ListCombo_Values_Description))]
            public StringValuesCollection Values { get; set; } = new StringValuesCollection();
        }
    }
}
