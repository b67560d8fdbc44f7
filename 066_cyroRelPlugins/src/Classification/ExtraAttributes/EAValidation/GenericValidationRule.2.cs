/*
 * WPF binding validation rule that looks up a named extra-attribute rule each time it validates,
 * then runs it against the shared form dictionary, the stored parameter and the bound value, and
 * turns the outcome into a WPF ValidationResult.
 */
using cyroRel.Utils;
using System.Globalization;
using System.Windows.Controls;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    /// <summary> GenericValidationRule 
    /// </summary>
    public class GenericValidationRule : ValidationRule
    {
        /// <summary>Реквизит с правилом валидации
        /// </summary>
        protected string _ruleName;

        /// <summary> 
        /// Входной параметр для правила валидации
        /// </summary>
        protected string _ruleParam;

        ///<summary> Создает объект с именем и параметром для правила валидации.
        ///</summary>
        public GenericValidationRule(string ruleName, string ruleParam)
        {
            _ruleName = ruleName;
            _ruleParam = ruleParam;
            // Makes WPF also validate when the target is updated from its source, so values loaded
            // into the form are checked, not only user edits.
            ValidatesOnTargetUpdated = true;
        }

        /// <summary> Валидация
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // If the name resolves to nothing implementing IExtraAttributesValidationRule, the
            // value is reported invalid with a fixed message.
            if (ViewModel.ValidationRulesController.GetValidationRule(_ruleName) is IExtraAttributesValidationRule validationRule)
            {
                // A null value bypasses the rule and counts as valid.
                if (value != null)
                {
                    var result = validationRule.Validate((ObservableDictionary<string, object>)ViewModel.formDict, _ruleParam, value);
                    // Only validity and error content are carried over into the WPF result.
                    return new ValidationResult(result.IsValid, result.ErrorContent);
                }
                else
                    return ValidationResult.ValidResult;
            }
            else
                return new ValidationResult(false, "Specified ValidationRule not found!");
        }

    }
}
