/*
 * Provides the editor control for the "FullTextLookup_Combo" extra attribute format, and MEF
 * creates a new instance for each import. GetConfig resolves the settings object for an attribute
 * definition. ApplyDefaultValue reads IsMultiple from that settings object to choose between the
 * list parser and the single parser for the attribute's default text. Rendering is passed to the
 * WPF factory.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("FullTextLookup_Combo", "", new[] { typeof(FullTextLookupComboEditorControlConfig) })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FullTextLookupComboEditorControl : BaseEditorControl
    {
        // The lambda reads _provider each time the helper invokes it, so the helper sees whatever
        // provider is set at call time, not the one at construction.
        internal readonly ISearchHelper _searchHelper = new SearchHelper(() => _provider);

        internal IUIStateService BaseUIStateInstance => _uiStateInstance;
        public override string DisplayName => Localization.ExtraAttributes_FullTextLookupCombo_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Whitespace-only defaults count as empty because of Trim, and a null DefaultValue is
            // also skipped; an attribute that already has a Value is never overwritten.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) && attributeDefinition.Value == null)
            {
                var extraDefaultConfig = GetConfig(attributeDefinition) as FullTextLookupComboEditorControlConfig;
                // Comparing the nullable result with true sends both a failed cast (null) and
                // IsMultiple false to the single-value branch.
                if (true == extraDefaultConfig?.IsMultiple)
                {
                    attributeDefinition.Value = ApplyDefaultValue_ParseTokensList(attributeDefinition);
                }
                else
                {
                    attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
                }
            }
        }

        // Returns null when no WPF factory is attached.
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition) => WPF?.GetFactoryControl(attributeDefinition);

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // The fallback is a fresh default instance that is not assigned back to
            // attributeDefinition.Config, so changes made to it are not kept on the definition.
            if (attributeDefinition.Config is FullTextLookupComboEditorControlConfig config)
                return config;
            return new FullTextLookupComboEditorControlConfig();
        }

        // Settings shown in the property grid in PropertySortOrder order; implementing
        // IExtraAttributeIsMultiple exposes IsMultiple through that interface as well.
        public class FullTextLookupComboEditorControlConfig : ExtraAttributeConfigBase, IExtraAttributeIsMultiple
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_FullTextLookupCombo_CommonName_DisplayName")]
            [Description("$ExtraAttributes_FullTextLookupCombo_CommonName_Description")]
            public string CommonName { get; set; } = string.Empty;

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
            public string ItemUriScope { get; set; } = string.Empty;
        }
    }
}
