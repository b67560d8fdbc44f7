/*
 * Applies a "field.<name>=<operator>(<arguments>)" keyword to a search form. It finds the matching
 * form attribute, checks that its type maps to a value type, splits the operator from the
 * bracketed arguments, and hands them to a parser chosen by field type. The resulting search
 * attributes are written back into that form attribute as its default search string. Each failure
 * shows a message box through the injected helper and returns false or null instead of throwing.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Nornenia.Unify.Common;

using cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.ViewModel
{
    public partial class SearchFormKeywordParser : ISearchFormKeywordParser
    {
        private IMessageBoxHelper MessageBoxHelper { get; }

        public SearchFormKeywordParser(
            IMessageBoxHelper messageBoxHelper)
        {
            MessageBoxHelper = messageBoxHelper ?? throw new ArgumentNullException(nameof(messageBoxHelper));
        }

        /// <returns>true, false or null<code>null</code> if the key/value pair was not handled by this method</returns>
        public bool? ParseFieldKeyword(string key, string value, SearchForm form)
        {
            if(!key.StartsWith("field.", StringComparison.OrdinalIgnoreCase))
                return null;

            // A null form or attribute list gives null here, and that is handled like "no match".
            // The comparison ignores case, so "Field.Amount" matches a field named "amount".
            var fieldAttributes = form?.Attributes?.Where(a => string.Equals(key, $"field.{a.FieldCommonName}", StringComparison.OrdinalIgnoreCase)).ToArray();
            if(fieldAttributes == null || (fieldAttributes != null && fieldAttributes.Length == 0))
            {
                // The list of available names skips empty ones; "<no fields available>" is shown
                // when none are left and "<null>" when the form or its attributes are null.
                var formFieldArray = form?.Attributes?.Select(a => a.FieldCommonName).Where(a => !string.IsNullOrEmpty(a)).ToArray();
                if(formFieldArray != null && formFieldArray.Length == 0)
                    formFieldArray = new string[]{ "<no fields available>" };
                if (formFieldArray == null)
                    formFieldArray = new string[]{ "<null>" };
                ShowMessageBoxFailure($"Search with {key}={value} can not be executed: The specified form field does not exist.{Environment.NewLine}{Environment.NewLine}Available fields are:{Environment.NewLine}{string.Join(", ", formFieldArray)}");
                return false;
            }

            // Two attributes whose names differ only in case both match, so the key is ambiguous
            // and is rejected.
            if(fieldAttributes != null && fieldAttributes.Length > 1)
            {
                ShowMessageBoxFailure($"Search with {key}={value} can not be executed: Multiple form fields with this name found.");
                return false;
            }

            var fieldAttribute = fieldAttributes[0];

            var fieldType = fieldAttribute.FieldType.ToValueType();
            if(fieldType == null)
            {
                ShowMessageBoxFailure($"Search with {key}={value} can not be executed: The specified field type {fieldAttribute.FieldType} could not be converted to a ValueType.");
                return false;
            }

            var parseResults = ParseValue(key, value, fieldAttribute.FieldType);
            if(parseResults == null || (parseResults != null && parseResults.Length < 1))
                return false;

            // One SearchAttribute is built per parsed result, all with Text display and Text
            // attribute type, plus the field's value type and operators.
            var resultSearchAttributes = new List<SearchAttribute>();
            foreach(var parseResult in parseResults)
            {
                var resultSearchAttribute = new SearchAttribute(fieldAttribute.FieldCommonName, parseResult.value, SearchAttributeDisplayType.Text, fieldType.Value, SearchAttributeType.Text, parseResult.op, parseResult.displayOp);
                resultSearchAttributes.Add(resultSearchAttribute);
            }

            // Changes the passed-in form itself; the new default search string replaces any
            // earlier one on that attribute.
            fieldAttribute.DefaultSearchAttributeString = SearchFormAttribute.ConvertToSearchAttributesString(resultSearchAttributes);
            return true;
        }

        class ParseResult
        {
            public SearchFormFieldDisplayTypeEnum displayOp;
            public object value;
            public SearchAttributeOperator op;
        }

        /// <summary>
        /// The value must begin with an operator name, ignoring case and with no leading spaces.
        /// After the name, spaces are trimmed and the rest must be wrapped in brackets. Operator
        /// names are tried in enum order. With names A and AB, the value "AB(5)" first matches A,
        /// but its remainder "B(5)" fails the bracket test, so the loop goes on to AB and passes
        /// "5" on.
        /// </summary>
        private ParseResult[] ParseValue(string key, string value, SearchFormFieldTypeEnum fieldType)
        {
            foreach(var validOp in Enum.GetValues(typeof(SearchFormFieldDisplayTypeEnum)))
            {
                if(value.StartsWith($"{validOp}", StringComparison.OrdinalIgnoreCase))
                {
                    var valueWithoutOp = value.Substring(validOp.ToString().Length).Trim();
                    if(valueWithoutOp.StartsWith("(", StringComparison.OrdinalIgnoreCase) && valueWithoutOp.EndsWith(")", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the outer brackets are removed; spaces inside them are kept for the
                        // type parser.
                        var valWithoutOpAndBrackets = valueWithoutOp.Substring(1, valueWithoutOp.Length - 2);
                        return parseValue(key, valWithoutOpAndBrackets, (SearchFormFieldDisplayTypeEnum)validOp, fieldType);
                    }
                }
            }
            ShowMessageBoxFailure($"Search with {key}={value} can not be executed: The operator is unknown or the format is not <operator>(<arguments...>).{Environment.NewLine}{Environment.NewLine}Available operators are:{Environment.NewLine}{string.Join(", ", Enum.GetNames(typeof(SearchFormFieldDisplayTypeEnum)))}");
            return null;
        }

        private ParseResult[] parseValue(string key, string value, SearchFormFieldDisplayTypeEnum displayOp, SearchFormFieldTypeEnum fieldType)
        {
            switch(fieldType)
            {
                case SearchFormFieldTypeEnum.Text:
                case SearchFormFieldTypeEnum.BigText:
                    return ParseValueString(key, value, displayOp, fieldType);

                case SearchFormFieldTypeEnum.DateTime:
                    return ParseValueDateTime(key, value, displayOp, fieldType);

                case SearchFormFieldTypeEnum.Double:
                case SearchFormFieldTypeEnum.Decimal:
                    return ParseValueDecimal(key, value, displayOp, fieldType);

                default:
                    // Listed here are the only field types with a parser; any other type is
                    // reported and yields null, which the caller treats as failure.
                    ShowMessageBoxFailure($"Search with {key}={displayOp}({value}) can not be executed: The field type {fieldType} is not supported.{Environment.NewLine}{Environment.NewLine}Valid field types are:{Environment.NewLine}{SearchFormFieldTypeEnum.Text}, {SearchFormFieldTypeEnum.BigText}, {SearchFormFieldTypeEnum.DateTime}, {SearchFormFieldTypeEnum.Double}, {SearchFormFieldTypeEnum.Decimal}");
                    return null;
            }
        }
        
        /// <summary>
        /// Tries the exact SearchAttribute.DateStringFormat first and then a general
        /// invariant-culture parse. With truncTime set, hours, minutes, seconds and milliseconds
        /// are subtracted, so 14:30:15.250 becomes midnight of the same day.
        /// </summary>
        private DateTime? ToDateTime(string value, bool truncTime = true)
        {
            try
            {
                DateTime res;
                if(!DateTime.TryParseExact(value, SearchAttribute.DateStringFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out res))
                    res = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);

                if(truncTime)
                    res -= new TimeSpan(0, res.Hour, res.Minute, res.Second, res.Millisecond);

                return res;
            }
            catch(Exception ex)
            {
                ShowMessageBoxFailure($"The search value '{value}' could not be parsed as a valid date or date-time value.{Environment.NewLine}{Environment.NewLine}{ex.Message}");
                // Reports the error and returns DateTime.MaxValue rather than null.
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "." is the decimal separator whatever the user's
        /// locale; on failure it reports the error and returns NaN.
        /// </summary>
        private double? ToDecimal(string value)
        {
            try
            {
                return double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch(Exception ex)
            {
                ShowMessageBoxFailure($"The search value '{value}' could not be parsed as a valid double value.{Environment.NewLine}{Environment.NewLine}{ex.Message}");
                return double.NaN;
            }
        }

        /// <summary>
        /// Lists the operators valid for the field type in the message and returns null, so a
        /// caller can write "return ParseFailed(...)".
        /// </summary>
        private ParseResult[] ParseFailed(string key, string value, SearchFormFieldDisplayTypeEnum displayOp, SearchFormFieldTypeEnum fieldType, params SearchFormFieldDisplayTypeEnum[] validValues)
        {
            ShowMessageBoxFailure($"Search with {key}={displayOp}({value}) can not be executed: The field type {fieldType} does not support the operator {displayOp}.{Environment.NewLine}{Environment.NewLine}Valid operators are:{Environment.NewLine}{string.Join(", ", validValues)}");
            return null;
        }

        private void ShowMessageBoxFailure(string message)
        {
            MessageBoxHelper.ShowFailure(message);
        }
    }
}
