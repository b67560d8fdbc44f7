/*
 * Provides the editor-control plugin for a full-text lookup combo attribute. It is exported
 * together with its config type, fills an attribute's empty value from the configured default, and
 * passes control creation to the WPF member. ApplyDefaultValue reads IsMultiple through GetConfig
 * to choose between list and single-token parsing, so a definition without a matching config is
 * treated as single-valued.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

using cyroRel.API;
using cyroRel.API.Plugins;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("FullTextLookup_Combo", "", typeof(FullTextLookupComboEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FullTextLookupComboEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_FullTextLookupCombo_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Runs only when the default has non-whitespace text and no value is set yet, so an
            // existing value is never overwritten; a default of "  " is skipped.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) && attributeDefinition.Value is null)
            {
                if ((GetConfig(attributeDefinition) as FullTextLookupComboEditorControlConfig)?.IsMultiple == true)
                {
                    attributeDefinition.Value = ApplyDefaultValue_ParseTokensList(attributeDefinition);
                }
                else
                {
                    attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
                }
            }
        }

        private ISearchHelper? __searchHelper;
        /// <summary>
        /// Built lazily on first access. Scope.Provider is passed as a delegate, so it is read
        /// whenever SearchHelper invokes it rather than captured when the helper is built.
        /// </summary>
        internal ISearchHelper _searchHelper => __searchHelper ?? (__searchHelper = new SearchHelper(() => Scope.Provider));

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Returns null when WPF is null.
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // Falls back to a new config with empty strings and IsMultiple false when the
            // definition holds no config of this type, so callers never get null.
            return attributeDefinition.Config as FullTextLookupComboEditorControlConfig ?? new FullTextLookupComboEditorControlConfig();
        }

        public class FullTextLookupComboEditorControlConfig : ExtraAttributeConfigBase, IExtraAttributeIsMultiple
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_FullTextLookupCombo_CommonName_DisplayName")]
            [Description("$ExtraAttributes_FullTextLookupCombo_CommonName_Description")]
            public string CommonName { get; set; } = "";

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_FullTextLookupCombo_FieldType_DisplayName")]
            [Description("$ExtraAttributes_FullTextLookupCombo_FieldType_Description")]
            public TypeEnum FieldType { get; set; }

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_FullTextLookupCombo_IsMultiple_DisplayName")]
            [Description("$ExtraAttributes_FullTextLookupCombo_IsMultiple_Description")]
            public bool IsMultiple { get; set; }

            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_FullTextLookupCombo_ItemUriScope_DisplayName")]
            [Description("$ExtraAttributes_FullTextLookupCombo_ItemUriScope_Description")]
            public string ItemUriScope { get; set; } = "";
        }
    }
}
