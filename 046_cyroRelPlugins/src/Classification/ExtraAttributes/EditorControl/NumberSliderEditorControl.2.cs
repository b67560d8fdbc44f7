/*
 * Defines the "NumberSlider" editor, with an integer Min/Max range as its config.
 * ApplyDefaultValue guarantees a numeric starting value by writing "0" into an empty DefaultValue
 * before parsing it. GetConfig reads the range from a comma-separated FormatParam when no config
 * is stored.
 */
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using ExportExtraAttributeEditorControlAttribute = cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
using IExportExtraAttributeEditorControl = cyroRel.API.Plugins.IExtraAttributeEditorMetadata;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControl("NumberSlider", "", typeof(NumberSliderEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
[SuppressMessage("Design", "CA1040:Avoid empty interfaces", Justification = "generalization")]
public class NumberSliderEditorControl : BaseEditorControl
{
    #region Classes

    /// <summary>
    /// Slider range. Both bounds are ints, while the value ApplyDefaultValue stores on the
    /// attribute is a double.
    /// </summary>
    public class NumberSliderEditorControlConfig : ExtraAttributeConfigBase
    {
        #region Properties (2) 

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_NumberSlider_Min_DisplayName")]
        [Description("$ExtraAttributes_NumberSlider_Min_Description")]
        public int Min { get; set; }

        [PropertySortOrder(2)]
        [DisplayName("$ExtraAttributes_NumberSlider_Max_DisplayName")]
        [Description("$ExtraAttributes_NumberSlider_Max_Description")]
        public int Max { get; set; }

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
    public override string DisplayName => Localization.ExtraAttributes_NumberSlider_DisplayName;

    /// <summary>
    /// Applies the default value.
    /// It is called before creating editor UI, so changed attribute value is passed to the UI.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        // Writes "0" onto the definition itself, so the change outlives this call and the first
        // half of the check below always passes.
        if (string.IsNullOrEmpty(attributeDefinition.DefaultValue))
        {
            attributeDefinition.DefaultValue = "0";
        }

        if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value is null)
        {
            // No culture is given, so the current culture's number format applies. A parsed token
            // result that is not a number leaves Value null.
            if (double.TryParse(ApplyDefaultValue_ParseTokens(attributeDefinition), out var val))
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
        if (attributeDefinition.Config is NumberSliderEditorControlConfig)
        {
            return (NumberSliderEditorControlConfig)attributeDefinition.Config;
        }
        // Range defaults to 0 to 1, kept whenever FormatParam is empty or unreadable.
        var res = new NumberSliderEditorControlConfig() { Min = 0, Max = 1 };
        if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
        {
            try 
            {
                // FormatParam is read as "min,max": "5,10" gives Min 5 and Max 10.
                var strVals = attributeDefinition.FormatParam.Split(',');

                // Any exception, such as a missing second part or non-numeric text, is swallowed.
                // Because Min is assigned first, "5" alone yields Min 5 with Max still 1.
                res.Min = Convert.ToInt32(strVals[0]);
                res.Max = Convert.ToInt32(strVals[1]);
            }
            catch { }
        }
        return res;
    }

    #endregion IExportExtraAttributeEditorControl Members
}
