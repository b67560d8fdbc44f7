using Nornenia.Unify.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using ExportExtraAttributeEditorControlAttribute = cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
using IExportExtraAttributeEditorControl = cyroRel.API.Plugins.IExtraAttributeEditorMetadata;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

/// <summary>
/// No config type is passed to the export, so this editor has no settings of its own and GetConfig
/// is not overridden here.
/// </summary>
[ExportExtraAttributeEditorControl("Telephone", "No Description")]
[PartCreationPolicy(CreationPolicy.NonShared)]
[SuppressMessage("Design", "CA1040:Avoid empty interfaces", Justification = "generalization")]
public class TelephoneEditorControl : BaseEditorControl
{
    #region IExportExtraAttributeEditorControl Members

    /// <summary>
    /// Gets the name of editor.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public override string DisplayName => Localization.ExtraAttributes_Telephone_DisplayName;

    /// <summary>
    /// Applies the default value.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        // The parsed default is stored as text only when Value is still null; an empty default
        // leaves it unset.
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

    #endregion IExportExtraAttributeEditorControl Members
}
