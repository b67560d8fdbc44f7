/*
 * Defines the "SearchResult" editor and its config of filter text, view mode and a filter-bar
 * flag. ApplyDefaultValue copies the token-parsed default text into an unset Value. GetConfig
 * returns the definition's stored config, or a new default one.
 */
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using ExportExtraAttributeEditorControlAttribute = cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
using IExportExtraAttributeEditorControl = cyroRel.API.Plugins.IExtraAttributeEditorMetadata;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("SearchResult", "", typeof(SearchResultEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class SearchResultEditorControl : BaseEditorControl
{
    #region Enums

    /// <summary>
    /// Two display modes for the results.
    /// </summary>
    public enum SearchResultViewMode
    {
        List,
        Map
    }

    #endregion Enums

    #region Classes

    /// <summary>
    /// A freshly created config has empty Filters, Map view and the filter bar hidden.
    /// </summary>
    public class SearchResultEditorControlConfig : ExtraAttributeConfigBase
    {
        #region Properties (3) 

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_SearchResult_Filters_DisplayName")]
        [Description("$ExtraAttributes_SearchResult_Filters_Description")]
        public string Filters { get; set; } = "";

        /// <summary>
        /// Starts as Map, the enum's second member (value 1), rather than the zero-valued List.
        /// </summary>
        [PropertySortOrder(2)]
        [DisplayName("$ExtraAttributes_SearchResult_ViewMode_DisplayName")]
        [Description("$ExtraAttributes_SearchResult_ViewMode_Description")]
        public SearchResultViewMode ViewMode { get; set; } = SearchResultViewMode.Map;

        [PropertySortOrder(3)]
        [DisplayName("$ExtraAttributes_SearchResult_ShowFilterBar_DisplayName")]
        [Description("$ExtraAttributes_SearchResult_ShowFilterBar_Description")]
        public bool ShowFilterBar { get; set; }

        #endregion Properties (3) 
    }

    #endregion Classes

    #region IExportExtraAttributeEditorControl Members

    /// <summary>
    /// Gets the name of editor.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public override string DisplayName => Localization.ExtraAttributes_SearchResult_DisplayName;

    /// <summary>
    /// Applies the default value.
    /// It is called before creating editor UI, so changed attribute value is passed to the UI.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        // Value is set only when a non-empty default exists and no value is present. The parsed
        // result is stored as a string.
        if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value is null)
        {
            attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
        }
    }

    /// <summary>
    /// Gets the factory control.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition) =>
        WPF?.GetFactoryControl(attributeDefinition);

    /// <summary>
    /// Gets the config.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition)
    {
        // A stored config of this type is returned unchanged. Any other config type, or none,
        // falls through to a default.
        if (attributeDefinition.Config is SearchResultEditorControlConfig)
        {
            return (SearchResultEditorControlConfig)attributeDefinition.Config;
        }

        // The new default is not attached to the definition, so each call without a stored config
        // gets a separate instance.
        var res = new SearchResultEditorControlConfig();
        return res;
    }

    #endregion IExportExtraAttributeEditorControl Members
}
