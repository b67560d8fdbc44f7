/*
 * Builds the WPF form column for an email-type extra attribute. The factory returns a
 * CreateControl delegate. When the form asks for a control, the delegate produces a masked text
 * column bound to the attribute's property and constrained by an email regular expression.
 */
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Exported through MEF as the WPF counterpart of EmailEditorControl. NonShared gives each
    /// import its own instance.
    /// </summary>
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.EmailEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EmailEditorControlWPF : BaseEditorControlWpf
    {
        private EmailEditorControl Base => (EmailEditorControl)base.Base;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return new CreateControl((obj, header, propName) =>
            {
                // The attribute's own Header wins. An empty one falls back to the property header,
                // turned from camel case into words.
                string title = (!string.IsNullOrEmpty(attributeDefinition.Header)) ? (attributeDefinition.Header ?? string.Empty) : header.CamelToName();
                // Input that fails the pattern shows the localized invalid-email message. A blank
                // or whitespace-only title hides the heading.
                return new igMaskedTextColumnFactory(Scope) 
                {
                    Path = obj.GetPath(propName),
                    SuppressHeading = string.IsNullOrEmpty(title.Trim()),
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition),
                    Stretch = true,
                    MaxWidth = double.NaN,
                    RegExConstraint = "^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$", 
                    RegExErrorMessage = Localization.ExtraAttributes_Email_Invalid,
                    Header = title,
                    Height = 24,
                    ValidationRule = attributeDefinition.ValidationRule,
                    ValidationRuleParam = attributeDefinition.ValidationRuleParam,
                };
            });
        }
    }
}
