/*
 * Defines the "WebContent" editor, whose config holds a height, border and toolbar flags, and a
 * URI. GetUri passes that URI through ParseTokens with a message naming the attribute.
 * ApplyDefaultValue fills an unset value from the token-parsed default text. GetConfig returns the
 * stored config, or a default with an empty URI.
 */
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

using ExportExtraAttributeEditorControlAttribute = cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
using IExportExtraAttributeEditorControl = cyroRel.API.Plugins.IExtraAttributeEditorMetadata;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("WebContent", "", typeof(WebContentEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class WebContentEditorControl : BaseEditorControl
{
    #region Classes

    /// <summary>
    /// These properties carry no PropertySortOrder, so their grid order is not fixed by it.
    /// </summary>
    public class WebContentEditorControlConfig : ExtraAttributeConfigBase
    {
        #region Properties (4) 

        /// <summary>
        /// Height starts at -1; both display flags start true and the URI starts empty.
        /// </summary>
        [DisplayName("$ExtraAttributes_WebContent_Height_DisplayName")]
        [Description("$ExtraAttributes_WebContent_Height_Description")]
        public int Height { get; set; } = -1;

        [DisplayName("$ExtraAttributes_WebContent_ShowBorder_DisplayName")]
        [Description("$ExtraAttributes_WebContent_ShowBorder_Description")]
        public bool ShowBorder { get; set; } = true;

        [DisplayName("$ExtraAttributes_WebContent_ShowToolbar_DisplayName")]
        [Description("$ExtraAttributes_WebContent_ShowToolbar_Description")]
        public bool ShowToolbar { get; set; } = true;

        [DisplayName("$ExtraAttributes_WebContent_Uri_DisplayName")]
        [Description("$ExtraAttributes_WebContent_Uri_Description")]
        public string Uri { get; set; } = string.Empty;

        #endregion Properties (4) 
    }

    #endregion Classes

    #region IExportExtraAttributeEditorControl Members

    /// <summary>
    /// Gets the name of editor.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public override string DisplayName => Localization.ExtraAttributes_WebContent_DisplayName;

    /// <summary>
    /// Applies the default value.
    /// It is called before creating editor UI, so changed attribute value is passed to the UI.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        // Stores the parsed default text as Value only when a non-empty default exists and no
        // value is set yet.
        if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value is null)
        {
            attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
        }
    }

    #endregion IExportExtraAttributeEditorControl Members

    #region IExportExtraAttributeEditorControlInternal Members

    /// <summary>
    /// Gets the factory control.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition) =>
        WPF?.GetFactoryControl(attributeDefinition);

    #endregion IExportExtraAttributeEditorControlInternal Members

    #region Methods (2) 

    // Internal Methods (2) 

    internal string GetUri(ExtraAttributeDefinition attributeDefinition, WebContentEditorControlConfig? config)
    {
        // A null config passes a null URI on. The message delegate names the attribute and is
        // evaluated only if ParseTokens invokes it.
        return ParseTokens(config?.Uri, () => "GetFactoryControl for URI of AttributeDefinition '" + attributeDefinition.Name + "'");
    }

    /// <summary>
    /// Gets the config.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition)
    {
        // A stored config is returned as the same instance. Otherwise a new default is created and
        // not attached to the definition.
        if (attributeDefinition.Config is WebContentEditorControlConfig)
        {
            return (WebContentEditorControlConfig)attributeDefinition.Config;
        }
        // Uri is already empty from its initializer; the other properties keep their defaults of
        // -1, true and true.
        return new WebContentEditorControlConfig() { Uri = string.Empty };
    }

    #endregion Methods
}
