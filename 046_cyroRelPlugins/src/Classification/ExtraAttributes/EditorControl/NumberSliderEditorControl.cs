/*
 * Registers the "NumberSlider" editor, whose settings are integer Min and Max bounds.
 * ApplyDefaultValue first forces an empty default to "0", so an unset slider value becomes 0 even
 * when no default was given. GetConfig reuses a stored config or reads the bounds from
 * FormatParam.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("NumberSlider", "", typeof(NumberSliderEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NumberSliderEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_NumberSlider_DisplayName;

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // This writes back into the definition's DefaultValue, so the "0" stays on the
            // definition after this call.
            if (string.IsNullOrEmpty(attributeDefinition.DefaultValue))
            {
                attributeDefinition.DefaultValue = "0";
            }

            // Unlike NumberEditorControl, this parse uses the current culture's number format, so
            // which decimal separator is accepted depends on the machine's settings.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) &&
                attributeDefinition.Value == null &&
                double.TryParse(ApplyDefaultValue_ParseTokens(attributeDefinition), out double number))
            {
                attributeDefinition.Value = number;
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is NumberSliderEditorControlConfig c)
            {
                return c;
            }

            // Starting bounds are 0 and 1 when FormatParam supplies none.
            c = new NumberSliderEditorControlConfig
                {
                    Min = 0,
                    Max = 1,
                };

            if (attributeDefinition.FormatParam != null && !string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                try
                {
                    // FormatParam is read as "min,max", so "3,10" gives Min 3 and Max 10. With
                    // "5", Min becomes 5, then reading limits[1] throws and the exception is
                    // swallowed, so Max stays 1. With "x,10" the first conversion throws and the
                    // bounds stay 0 and 1. Items after the second are ignored.
                    string[] limits = attributeDefinition.FormatParam.Split(',');
                    c.Min = System.Convert.ToInt32(limits[0]);
                    c.Max = System.Convert.ToInt32(limits[1]);
                }
                catch { }
            }

            return c;
        }

        public class NumberSliderEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_NumberSlider_Min_DisplayName")]
            [Description("$ExtraAttributes_NumberSlider_Min_Description")]
            public int Min { get; set; }

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_NumberSlider_Max_DisplayName")]
            [Description("$ExtraAttributes_NumberSlider_Max_Description")]
            public int Max { get; set; }
        }
    }
}
