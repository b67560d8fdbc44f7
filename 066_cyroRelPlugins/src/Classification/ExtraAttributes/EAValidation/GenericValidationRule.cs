/*
 * Adapts a named rule from the loader to WPF validation by running it on each bound value,
 * together with the shared form dictionary and a fixed parameter.
 */
using System.Globalization;
using System.Windows.Controls;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Utils;
// ReSharper disable InconsistentNaming

namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;

public class GenericValidationRule : ValidationRule
{
    protected string _ruleName;
    protected string _ruleParam;

    private IValidationRulesLoader ValidationRulesLoader { get; }
    private ObservableDictionary<string, object> FormDict { get; }

    public GenericValidationRule(IValidationRulesLoader validationRulesLoader, ObservableDictionary<string, object> formDict, string ruleName, string ruleParam)
    {
        this.ValidationRulesLoader = validationRulesLoader;
        _ruleName = ruleName;
        _ruleParam = ruleParam;
        this.FormDict = formDict;
        // Makes WPF also validate when the target is updated from the source, such as on initial
        // load, not only on user edits.
        base.ValidatesOnTargetUpdated = true;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // The rule is looked up by name on every validation call rather than once in the
        // constructor.
        var validationRule = ValidationRulesLoader.GetValidationRule(_ruleName);

        if (validationRule != null)
        {
            // A null value is treated as valid without consulting the rule.
            if (value != null)
            {
                var result = validationRule.Validate(FormDict, _ruleParam, value);
                return new ValidationResult(result.IsValid, result.ErrorContent);
            }

            return ValidationResult.ValidResult;
        }

        // An unknown rule name fails validation with a message instead of throwing.
        return new ValidationResult(false, "Specified ValidationRule not found!");
    }
}
