/*
 * Serves as the WPF editor for email extra attributes: GetFactoryControl hands back a
 * CreateControl delegate, and each call of that delegate with the bound object, header and
 * property name builds a masked text column factory. That factory takes the required, read-only
 * and validation settings from the attribute definition and restricts input with an email-shaped
 * regular expression.
 */
using System.ComponentModel.Composition;

using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.Api.Common.Provider;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.EmailEditorControl))]
    public class EmailEditorControlWPF : BaseEditorControlWpf
    {
        #region Private Properties

        /// <summary>
        /// Casts the shared base editor to the email editor type; the result is null if the base is
        /// some other type.
        /// </summary>
        private EmailEditorControl Base
        {
            get
            {
                return base.Base as EmailEditorControl;
            }
        }
        #endregion
        #region Overrides

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return new CreateControl((obj, header, propName) =>
            {
                // A Header set on the attribute wins; otherwise the binding's header is turned
                // into readable text by CamelToName. A header that is empty or only whitespace
                // hides the heading.
                string headerText = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
                
                // The regex asks for a local part of letters, digits and listed symbols, then "@",
                // then dot-separated domain labels that begin and end with a letter or digit and
                // are at most 63 characters long. Failing input shows the localized invalid-email
                // message.
                var control = new igMaskedTextColumnFactory()
                {
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = string.IsNullOrEmpty(headerText.Trim()),
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
                    Stretch = true,
                    MaxWidth = double.NaN,
                    RegExConstraint = @"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$",
                    RegExErrorMessage = Localization.ExtraAttributes_Email_Invalid,
                    Header = headerText,
                    Height = 24, //Given row height :(
                    ValidationRule = attributeDefinition.ValidationRule,
                    ValidationRuleParam = attributeDefinition.ValidationRuleParam
                };
                return control;
            });
        }

        #endregion
    }
}
