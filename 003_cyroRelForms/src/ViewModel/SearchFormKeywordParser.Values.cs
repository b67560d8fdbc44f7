using System;
using System.Collections.Generic;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.ViewModel
{
    public partial class SearchFormKeywordParser
    {
        /// <summary>
        /// The value of "field.Name=Operator(arguments)" for a text field: Equals, Contains, StartsWith or EndsWith
        /// with the text as is. Another operator goes to ParseFailed.
        /// </summary>
        private ParseResult[] ParseValueString(string key, string value, SearchFormFieldDisplayTypeEnum displayOp, SearchFormFieldTypeEnum fieldType)
        {
            SearchAttributeOperator op;
            switch (displayOp)
            {
                case SearchFormFieldDisplayTypeEnum.Equals: op = SearchAttributeOperator.Equals; break;
                case SearchFormFieldDisplayTypeEnum.Contains: op = SearchAttributeOperator.Contains; break;
                case SearchFormFieldDisplayTypeEnum.StartsWith: op = SearchAttributeOperator.StartsWith; break;
                case SearchFormFieldDisplayTypeEnum.EndsWith: op = SearchAttributeOperator.EndsWith; break;
                default:
                    return ParseFailed(key, value, displayOp, fieldType, SearchFormFieldDisplayTypeEnum.Equals, SearchFormFieldDisplayTypeEnum.Contains,
                        SearchFormFieldDisplayTypeEnum.StartsWith, SearchFormFieldDisplayTypeEnum.EndsWith);
            }

            return new[] { new ParseResult { displayOp = displayOp, value = value, op = op } };
        }

        /// <summary>
        /// The value of "field.Name=Operator(arguments)" for a date field: Equals, From, To and FromTo, also in the
        /// *WithTime forms, which keep the time of day; FromTo takes two arguments separated by ',' and gives a From
        /// and a To attribute. Another operator goes to ParseFailed; a value that does not parse (ToDateTime gives
        /// DateTime.MaxValue after its message) gives null.
        /// </summary>
        private ParseResult[] ParseValueDateTime(string key, string value, SearchFormFieldDisplayTypeEnum displayOp, SearchFormFieldTypeEnum fieldType)
        {
            bool withTime = displayOp == SearchFormFieldDisplayTypeEnum.EqualsWithTime || displayOp == SearchFormFieldDisplayTypeEnum.FromWithTime
                || displayOp == SearchFormFieldDisplayTypeEnum.ToWithTime || displayOp == SearchFormFieldDisplayTypeEnum.FromToWithTime;
            var ops = RangeOperators(displayOp);
            if (ops == null)
            {
                return ParseFailed(key, value, displayOp, fieldType, SearchFormFieldDisplayTypeEnum.Equals, SearchFormFieldDisplayTypeEnum.EqualsWithTime,
                    SearchFormFieldDisplayTypeEnum.From, SearchFormFieldDisplayTypeEnum.FromWithTime, SearchFormFieldDisplayTypeEnum.To,
                    SearchFormFieldDisplayTypeEnum.ToWithTime, SearchFormFieldDisplayTypeEnum.FromTo, SearchFormFieldDisplayTypeEnum.FromToWithTime);
            }

            return ParseRange(key, value, displayOp, ops, v =>
            {
                var date = ToDateTime(v, !withTime);
                return date == null || date == DateTime.MaxValue ? null : date;
            });
        }

        /// <summary>
        /// The value of "field.Name=Operator(arguments)" for a number field: Equals, From, To and FromTo; FromTo takes
        /// two arguments separated by ',' and gives a From and a To attribute. Another operator goes to ParseFailed; a
        /// value that does not parse (ToDecimal gives NaN after its message) gives null.
        /// </summary>
        private ParseResult[] ParseValueDecimal(string key, string value, SearchFormFieldDisplayTypeEnum displayOp, SearchFormFieldTypeEnum fieldType)
        {
            var ops = displayOp == SearchFormFieldDisplayTypeEnum.EqualsWithTime || displayOp == SearchFormFieldDisplayTypeEnum.FromWithTime
                || displayOp == SearchFormFieldDisplayTypeEnum.ToWithTime || displayOp == SearchFormFieldDisplayTypeEnum.FromToWithTime
                ? null
                : RangeOperators(displayOp);
            if (ops == null)
            {
                return ParseFailed(key, value, displayOp, fieldType, SearchFormFieldDisplayTypeEnum.Equals, SearchFormFieldDisplayTypeEnum.From,
                    SearchFormFieldDisplayTypeEnum.To, SearchFormFieldDisplayTypeEnum.FromTo);
            }

            return ParseRange(key, value, displayOp, ops, v =>
            {
                var number = ToDecimal(v);
                return number == null || double.IsNaN(number.Value) ? null : number;
            });
        }

        /// <summary>The attribute operators of a date/number operator (one per argument), null for an operator that is not one of them.</summary>
        private static SearchAttributeOperator[] RangeOperators(SearchFormFieldDisplayTypeEnum displayOp)
        {
            switch (displayOp)
            {
                case SearchFormFieldDisplayTypeEnum.Equals:
                case SearchFormFieldDisplayTypeEnum.EqualsWithTime:
                    return new[] { SearchAttributeOperator.Equals };
                case SearchFormFieldDisplayTypeEnum.From:
                case SearchFormFieldDisplayTypeEnum.FromWithTime:
                    return new[] { SearchAttributeOperator.From };
                case SearchFormFieldDisplayTypeEnum.To:
                case SearchFormFieldDisplayTypeEnum.ToWithTime:
                    return new[] { SearchAttributeOperator.To };
                case SearchFormFieldDisplayTypeEnum.FromTo:
                case SearchFormFieldDisplayTypeEnum.FromToWithTime:
                    return new[] { SearchAttributeOperator.From, SearchAttributeOperator.To };
                default:
                    return null;
            }
        }

        private ParseResult[] ParseRange(string key, string value, SearchFormFieldDisplayTypeEnum displayOp, SearchAttributeOperator[] ops, Func<string, object> convert)
        {
            var parts = ops.Length == 1 ? new[] { value } : value.Split(',');
            if (parts.Length != ops.Length)
            {
                ShowMessageBoxFailure($"Search with {key}={displayOp}({value}) can not be executed: The operator {displayOp} takes {ops.Length} value(s) separated by ','.");
                return null;
            }

            var results = new List<ParseResult>();
            for (int i = 0; i < ops.Length; i++)
            {
                var converted = convert(parts[i].Trim());
                if (converted == null)
                {
                    return null;
                }

                results.Add(new ParseResult { displayOp = displayOp, value = converted, op = ops[i] });
            }

            return results.ToArray();
        }
    }
}
