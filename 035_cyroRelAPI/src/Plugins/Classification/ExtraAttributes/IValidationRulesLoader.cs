/*
 * Gives access to the loaded validation rules by name; Validate takes the same arguments as
 * IExtraAttributesValidationRule.Validate, plus the name that picks the rule.
 */
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System.Collections.Generic;

namespace cyroRel.API.Plugins.Classification.ExtraAttributes
{
  public interface IValidationRulesLoader
  {
    List<string> GetLoadedValidationRuleNames();
    IExtraAttributesValidationRule GetValidationRule(string ruleName);
    ExtraAttributesValidationResult Validate(string ruleName, ObservableDictionary<string, object> formDict, string ruleParam, object value);
  }
}
