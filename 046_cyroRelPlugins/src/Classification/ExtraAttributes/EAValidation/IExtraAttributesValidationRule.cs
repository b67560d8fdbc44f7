/*
 * Validates one value against a rule parameter, with the whole form available, and returns a
 * validation result.
 */
using cyroRel.Utils;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    public interface IExtraAttributesValidationRule
    {
        ExtraAttributesValidationResult Validate(ObservableDictionary<string, object> form, string ruleParam, object value);
    }
}
