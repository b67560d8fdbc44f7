/*
 * Defines the "Text" editor, with a max-length and mask config. ApplyDefaultValue fills an unset
 * value from the token-parsed default. GetConfig returns the stored config, or derives one from
 * FormatParam and the definition's MaxLength.
 */
using Nornenia.Unify.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using ExportExtraAttributeEditorControlAttribute = cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
using IExportExtraAttributeEditorControl = cyroRel.API.Plugins.IExtraAttributeEditorMetadata;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("Text", "", typeof(TextEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
[SuppressMessage("Design", "CA1040:Avoid empty interfaces", Justification = "generalization")]
public class TextEditorControl : BaseEditorControl
{
    #region Classes

    /// <summary>
    /// Grid settings for a text attribute; MaxLength is shown first and Mask second.
    /// </summary>
    public class TextEditorControlConfig : ExtraAttributeConfigBase
    {
        #region Properties (2) 

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_Text_MaxLength_DisplayName")]
        [Description("$ExtraAttributes_Text_MaxLength_Description")]
        public int MaxLength { get; set; }

        [PropertySortOrder(2)]
        [DisplayName("$ExtraAttributes_Text_Mask_DisplayName")]
        [Description("$ExtraAttributes_Text_Mask_Description_WithNoMaxLengh")]
        public string Mask { get; set; }

        #endregion Properties (2) 
    }

    #endregion Classes

    #region IExportExtraAttributeEditorControl Members

    /// <summary>
    /// Gets the name of editor.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public override string DisplayName => Localization.ExtraAttributes_Text_DisplayName;

    /// <summary>
    /// Applies the default value.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        // Whitespace-only defaults pass this untrimmed check and are parsed. A present Value is
        // never replaced.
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
        // Returns the stored config instance itself, so grid edits change the definition.
        if (attributeDefinition.Config is TextEditorControlConfig)
        {
            return (TextEditorControlConfig)attributeDefinition.Config;
        }
        // Fresh config, not saved to the definition.
        var res = new TextEditorControlConfig();
        // Both properties are copied only when FormatParam is non-empty. FormatParam "999-99" with
        // MaxLength 20 gives Mask "999-99" and MaxLength 20. An empty FormatParam leaves Mask null
        // and MaxLength 0, even if the definition has a length.
        if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
        {
            res.Mask = attributeDefinition.FormatParam;
            res.MaxLength = attributeDefinition.MaxLength;
        }

        return res;
    }

    #endregion IExportExtraAttributeEditorControl Members
}
