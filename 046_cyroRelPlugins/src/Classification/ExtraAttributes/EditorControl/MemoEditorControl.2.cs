/*
 * Defines the "Memo" editor, whose config holds a height and a maximum length. ApplyDefaultValue
 * fills an unset value from the token-parsed default text. GetConfig returns the stored config, or
 * builds one from the definition.
 */
using Nornenia.Unify.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using ExportExtraAttributeEditorControlAttribute = cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
using IExportExtraAttributeEditorControl = cyroRel.API.Plugins.IExtraAttributeEditorMetadata;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("Memo", "", typeof(MemoEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
[SuppressMessage("Design", "CA1040:Avoid empty interfaces", Justification = "generalization")]
public class MemoEditorControl : BaseEditorControl
{
    #region Classes

    /// <summary>
    /// Grid settings for a memo attribute. The sort orders put MaxLength first and Height second,
    /// regardless of declaration order.
    /// </summary>
    public class MemoEditorControlConfig : ExtraAttributeConfigBase
    {
        #region Properties (2)

        [PropertySortOrder(2)]
        [DisplayName("$ExtraAttributes_Memo_Height_DisplayName")]
        [Description("$ExtraAttributes_Memo_Height_Description")]
        public int Height { get; set; }

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_Text_MaxLength_DisplayName")]
        [Description("$ExtraAttributes_Text_MaxLength_Description")]
        public int MaxLength { get; set; }

        #endregion Properties
    }

    #endregion Classes

    #region IExportExtraAttributeEditorControl Members

    /// <summary>
    /// Gets the name of editor.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public override string DisplayName => Localization.ExtraAttributes_Memo_DisplayName;

    /// <summary>
    /// Applies the default value.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        // The check does not trim, so a whitespace-only default still counts and is parsed. An
        // existing Value is left alone.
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
        // A stored MemoEditorControlConfig is returned as the same instance, so changes to it
        // reach the definition.
        if (attributeDefinition.Config is MemoEditorControlConfig)
        {
            return (MemoEditorControlConfig)attributeDefinition.Config;
        }
        // Fallback when no memo config is stored: a height of 50 and the definition's own
        // MaxLength. This config is not saved back to the definition.
        return new MemoEditorControlConfig()
        {
            Height = 50,
            MaxLength = attributeDefinition.MaxLength
        };
    }

    #endregion IExportExtraAttributeEditorControl Members
}
