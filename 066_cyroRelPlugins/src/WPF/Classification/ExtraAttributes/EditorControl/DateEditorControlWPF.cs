/*
 * Registers the WPF editor plugin for date extra attributes. GetFactoryControl reads the date
 * config once and returns a CreateControl delegate that builds a new igDateColumnFactory on every
 * call. The factory gets the header, a format converted from the configured date-time format, the
 * required and read-only flags, and the validation rule and its parameter. Unlike the currency
 * plugin, it passes the scope's validation rule loader and form dictionary directly instead of the
 * scope.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Utils;
using cyroRel.Common.WPF;
using Infragistics.Controls.Editors;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Plugins;
using cyroRel.API.Plugins;
using Infragistics.Documents.RichText;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Plugin which renders the extra attribute with type DateEditorControl
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(
        typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.DateEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DateEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// A direct cast, so a Base of another type throws InvalidCastException.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.DateEditorControl Base
        {
            get { return (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.DateEditorControl)base.Base; }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // A config of another type becomes null, and config?.DateTimeFormat then hands null to
            // ToXamDateTimeEditorFormatString.
            var config = Base.GetConfig(attributeDefinition) as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.DateEditorControl.DateEditorControlConfig;

            // create ItemForm CreateControl delegate with captured igDateColumnFactory 
            return new CreateControl((obj, header, propName) =>
            {
                // The same header fallback as for currency applies, so a whitespace-only header
                // sets SuppressHeading. Here the required and read-only flags come from this
                // class's methods rather than from Base.
                var localHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header;

                // return configured igDateColumnFactory
                return new igDateColumnFactory(this.Scope.ValidationRulesLoader, this.Scope.FormDict)
                {
                    Path = obj.GetPath(propName),
                    SuppressHeading = string.IsNullOrEmpty(localHeader.Trim()),
                    Header = localHeader,
                    Format = DateEditorControl.ToXamDateTimeEditorFormatString(config?.DateTimeFormat),
                    Height = 24d,
                    IsRequired = this.IsRequired(attributeDefinition),
                    IsReadonly = this.IsReadonly(attributeDefinition),
                    ValidationRule = attributeDefinition?.ValidationRule,
                    ValidationRuleParam = attributeDefinition?.ValidationRuleParam
                };
            });
        }
    }
}
