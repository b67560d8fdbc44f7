using Nornenia.Unify.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using ExportExtraAttributeEditorControlAttribute = cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
using IExportExtraAttributeEditorControl = cyroRel.API.Plugins.IExtraAttributeEditorMetadata;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

/// <summary>
/// Export name "Number"; values are stored as double, not as the token text.
/// </summary>
[ExportExtraAttributeEditorControl("Number", "", typeof(NumberEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
[SuppressMessage("Design", "CA1040:Avoid empty interfaces", Justification = "generalization")]
public class NumberEditorControl : BaseEditorControl
{
    #region Classes

    public class NumberEditorControlConfig : ExtraAttributeConfigBase
    {
        #region Properties (1) 

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_Text_Mask_DisplayName")]
        [Description("$ExtraAttributes_Text_Mask_Description")]
        public string Mask { get; set; }

        #endregion Properties (1) 
    }

    #endregion Classes

    #region IExportExtraAttributeEditorControl Members

    /// <summary>
    /// Gets the name of editor.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public override string DisplayName => Localization.ExtraAttributes_Number_DisplayName;

    /// <summary>
    /// Applies the default value.
    /// It is called before creating editor UI, so changed attribute value is passed to the UI.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value is null)
        {
            // Parsed with invariant culture and NumberStyles.Any, so "1,234.5" gives 1234.5 on
            // every machine. If parsing fails, Value stays null.
            if (double.TryParse(ApplyDefaultValue_ParseTokens(attributeDefinition), NumberStyles.Any,
                                NumberFormatInfo.InvariantInfo, out var val))
            {
                attributeDefinition.Value = val;
            }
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
        if (attributeDefinition.Config is NumberEditorControlConfig)
        {
            return (NumberEditorControlConfig)attributeDefinition.Config;
        }
        var res = new NumberEditorControlConfig();
        if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
        {
            // FormatParam is used directly as the input mask; with no FormatParam, Mask stays
            // null.
            res.Mask = attributeDefinition.FormatParam;
        }

        return res;
    }

    #endregion IExportExtraAttributeEditorControl Members
}
