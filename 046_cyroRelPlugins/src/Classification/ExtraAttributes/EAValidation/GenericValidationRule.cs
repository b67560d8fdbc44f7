/*
 * Connects a validation handler chosen by name to WPF binding validation. On each check it looks
 * the handler up in ValidationRulesController and passes it the shared form dictionary, the rule
 * parameter and the value.
 */
using System.Globalization;
using System.Windows.Controls;
using cyroRel.Plugins.Classification.ExtraAttributes.ViewModel;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    public class GenericValidationRule : ValidationRule
    {
        public GenericValidationRule(string ruleName, string ruleParam)
        {
            _ruleName = ruleName;
            _ruleParam = ruleParam;
            ValidatesOnTargetUpdated = true;
        }

        protected string _ruleName;
        protected string _ruleParam;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The lookup happens on each validation, not at construction. An unknown name fails
            // with a fixed message, while a null value passes without reaching the handler.
            var ruleHandler = ValidationRulesController.GetValidationRule(_ruleName);
            if (ruleHandler != null)
            {
                if (value != null)
                    return ruleHandler.Validate(ViewModel.ViewModel.formDict, _ruleParam, value);

                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, "Specified ValidationRule not found!");
        }
    }
}
