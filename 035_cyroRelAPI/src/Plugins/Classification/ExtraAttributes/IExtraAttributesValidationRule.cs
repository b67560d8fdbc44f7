/*
 * A validation rule checks one value against a rule parameter string, and can see the whole form
 * dictionary.
 */
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins.Classification.ExtraAttributes
{
  public interface IExtraAttributesValidationRule
  {
    ExtraAttributesValidationResult Validate(ObservableDictionary<string, object> formDict, string ruleParam, object value);

  }
}
