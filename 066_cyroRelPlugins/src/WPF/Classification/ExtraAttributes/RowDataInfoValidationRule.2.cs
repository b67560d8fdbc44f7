/*
 * Validates a WPF row binding group by checking each attribute of the row's first item against the
 * current configuration's attribute definitions, and collects one message for each required
 * attribute that is empty.
 */
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes
{
    public class RowDataInfoValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            List<string> errors = new List<string>();
            BindingGroup row = value as BindingGroup;

            // Only the first bound item is checked, and a group with no items yields a valid
            // result.
            if (row.Items.Count > 0)
            {
                foreach (KeyValuePair<string, object> attribute in row.Items[0] as CaseInsensitiveExpando)
                {
                    // Keys with no matching definition are skipped, so undefined properties never
                    // produce errors.
                    ExtraAttributeDefinition attributeDefinition = ViewModel.CurrentConfig.Attributes.GetByName(attribute.Key);
                    if (attributeDefinition != null && attributeDefinition.IsRequired)
                    {
                        // A value counts as empty when it is null or its text has zero length, so
                        // a string of spaces passes.
                        if (attribute.Value == null || attribute.Value.ToString().Length == 0)
                        {
                            errors.Add(attributeDefinition.GetDisplayName() + ": " + Localization.ExtraAttributes_FieldEmpty);
                        }
                    }
                }
            }

            if (errors.Count > 0)
            {
                // All messages are joined by newlines into one error, so two empty required fields
                // give two lines.
                return new ValidationResult(false, errors.ToStringJoin(System.Environment.NewLine));
            }
            else
            {
                return ValidationResult.ValidResult;
            }
        }
    }
}
