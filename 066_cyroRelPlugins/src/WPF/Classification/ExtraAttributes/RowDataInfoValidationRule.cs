/*
 * Validates a bound row as a whole through its BindingGroup. It checks every entry of the first
 * item for a null or empty value, and collects the display names of those entries the current
 * config marks as required.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using cyroRel.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes;

public class RowDataInfoValidationRule : ValidationRule
{
    public Config CurrentConfig { get; set; }

    public override ValidationResult Validate(
        object value,
        CultureInfo cultureInfo)
    {
        List<string> errors = [];
        BindingGroup bindingGroup = value as BindingGroup;
        if (bindingGroup.Items.Count > 0)
        {
            // Only the first item of the group is inspected. If that item is not a
            // CaseInsensitiveExpando, an empty one is iterated, so nothing fails.
            foreach (var kv in bindingGroup.Items[0] as cyroRel.Plugins.Helpers.CaseInsensitiveExpando ??
                               new cyroRel.Plugins.Helpers.CaseInsensitiveExpando())
                if (kv.Value == null || kv.Value.ToString().Length == 0)
                {
                    // The lookup is null-safe from config to attribute. An unknown key or a
                    // missing config leaves required without a value, so the empty entry is
                    // accepted.
                    var required = CurrentConfig?.Attributes?.GetByName(kv.Key)?.IsRequired;
                    if (required.HasValue && required.Value)
                    {
                        errors.Add(CurrentConfig.Attributes.GetByName(kv.Key).GetDisplayName()); // the field's label (no Form.GetLabel/caption format exists)
                    }
                }
        }

        if (errors.Count > 0)
        {
            // All missing required fields are reported in one message, one display name per line.
            return new ValidationResult(false, errors.ToStringJoin(Environment.NewLine));
        }
        else
        {
            return ValidationResult.ValidResult;
        }
    }
}
