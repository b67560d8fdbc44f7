/*
 * A validation rule, discovered through MEF, that passes a date only when it is later than the
 * date stored in another form field, whose key arrives as ruleParam.
 */
using System;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EAValidation
{
    [Export(typeof(IExtraAttributesValidationRule))]
    [ExportMetadata("Name", "DateHigherThanValidationRule")]
    [ExportMetadata("Description", "Validates a Date field to be higher than the specified other Date field.")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DateHigherThanValidationRule : IExtraAttributesValidationRule
    {
        public ExtraAttributesValidationResult Validate(ObservableDictionary<string, object> form, string ruleParam, object value)
        {
            if(value is null)
            {
                return ExtraAttributesValidationResult.ValidResult;
            }
            
            // Any non-null value must be a DateTime, because any other type makes this cast throw
            // InvalidCastException.
            DateTime valValue = (DateTime)value;
            
            if(!string.IsNullOrEmpty(ruleParam) && form?.ContainsKey(ruleParam) == true)
            {
                form.TryGetValue(ruleParam, out object fieldBaseObj);
                // A referenced field that exists but is still empty does not block validation.
                if(fieldBaseObj is null)
                {
                    return ExtraAttributesValidationResult.ValidResult;
                }

                var fieldBase = (DateTime)fieldBaseObj;
                
                // The comparison is strict, so equal dates fail; the message names the comparison
                // date.
                return new ExtraAttributesValidationResult(valValue > fieldBase, string.Format(Localization.ExtraAttributes_DateHigherThanValidation, fieldBase.ToShortDateString()));
            }

            // Reached when ruleParam is empty, form is null or the key is missing, so a
            // misconfigured rule fails every non-null value.
            return ExtraAttributesValidationResult.FailedResult;
        }
    }
}
