/*
 * A validation rule that passes a text value when it matches the regular expression given as
 * ruleParam.
 */
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    [Export(typeof(IExtraAttributesValidationRule))]
    [ExportMetadata("Name", "RegularExpressionValidationRule")]
    [ExportMetadata("Description", "Validates a Text field to match a Regular Expression.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RegularExpressionValidationRule : IExtraAttributesValidationRule
    {
        public ExtraAttributesValidationResult Validate(ObservableDictionary<string, object> form, string ruleParam, object value)
        {
            // A null value or an empty pattern counts as valid, so an unconfigured rule never
            // fails.
            if(value is null || string.IsNullOrEmpty(ruleParam))
            {
                return ExtraAttributesValidationResult.ValidResult;
            }
            
            string valValue = value.ToString() ?? "";
            // IsMatch finds the pattern anywhere in the text, so "\d" accepts "ab1" and only ^ and
            // $ force a whole-text match; an invalid pattern throws ArgumentException here.
            if(Regex.IsMatch(valValue, ruleParam))
            {
                return ExtraAttributesValidationResult.ValidResult;
            }
            
            return new ExtraAttributesValidationResult(false, string.Format(Localization.ExtraAttributes_RegularExpressionValidation));
        }
    }
}
