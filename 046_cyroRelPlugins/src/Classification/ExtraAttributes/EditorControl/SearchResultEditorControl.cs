/*
 * An editor control plugin for "SearchResult" attributes, exported with
 * SearchResultEditorControlConfig as its settings type. It fills a missing value from the default,
 * passes control creation to the WPF helper, and hands out either the attribute's stored config or
 * a fresh default one.
 */
using Nornenia.Unify.Common;
using cyroRel.API.Plugins;
using System.ComponentModel;
using System.Windows;
using cyroRel.Plugins.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using static cyroRel.Plugins.Helpers.Stuff;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("SearchResult", "", typeof(SearchResultEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchResultEditorControl : BaseEditorControl
    {
        public override string DisplayName
        {
            get { return Localization.ExtraAttributes_SearchResult_DisplayName; }
        }

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // Only a null value is replaced, and only when a default text exists, so a value
            // already set, even an empty string, is kept.
            if (!String.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Returns null when WPF is not set.
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            SearchResultEditorControlConfig config = attributeDefinition.Config as SearchResultEditorControlConfig;
            // A config of another type, or none, yields new defaults (no filters, map view, filter
            // bar hidden), and the new object is not stored on the definition.
            return config ?? new SearchResultEditorControlConfig();
        }

        public class SearchResultEditorControlConfig : ExtraAttributeConfigBase
        {

            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_SearchResult_Filters_DisplayName")]
            [Description("$ExtraAttributes_SearchResult_Filters_Description")]
            public string Filters { get; set; } = "";

            
            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_SearchResult_ViewMode_DisplayName")]
            [Description("$ExtraAttributes_SearchResult_ViewMode_Description")]
            public SearchResultViewMode ViewMode { get; set; } = SearchResultViewMode.Map;
            
            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_SearchResult_ShowFilterBar_DisplayName")]
            [Description("$ExtraAttributes_SearchResult_ShowFilterBar_Description")]
            public bool ShowFilterBar { get; set; } = false;
        }
        
        /// <summary>
        /// The way results are displayed; Map is the config default.
        /// </summary>
        public enum SearchResultViewMode
        {
            List,
            Map
        }
    }
}
