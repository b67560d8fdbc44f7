using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// An attribute of a search term (name, value, operator, how it is displayed). Its text form, as a raw SearchURI
    /// term saved as a recent search shows it: "SelectedElementItemURI:pamuri{1}:"documents:om-0x4b-0x2-0":07331918-…":
    /// the name, ':', the value as is (it may hold ':', '"', '{'). SearchURI joins attributes with single spaces and
    /// compares terms token by token at whitespace (StringEqual), so a value runs to the next whitespace.
    /// CreateSearchAttributes reads that form for the hidden attributes SearchURI writes and reads
    /// (CollectHiddenAttributes / ExtractHiddenAttributes). The Display pass recognises no display attribute (type,
    /// operator, typed value) and leaves the text as the search term.
    /// </summary>
    [DataContract]
    public class SearchAttribute
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string ValueString { get; set; }
        [DataMember] public object Value { get; set; }
        [DataMember] public ValueType ValueType { get; set; }
        [DataMember] public SearchAttributeOperator Operator { get; set; }
        [DataMember] public SearchAttributeType Type { get; set; }
        [DataMember] public SearchAttributeDisplayType DisplayType { get; set; }
        /// <summary>The attribute as written in the search term.</summary>
        [DataMember] public string DisplayForm { get; set; }
        /// <summary>The short form shown in the search box.</summary>
        [DataMember] public string DisplayFormShort { get; set; }

        public SearchAttribute() { }

        /// <summary>A plain string attribute (SearchURI's hidden attributes: SearchContext, SiteType, FormID …).</summary>
        public SearchAttribute(string name, string valueString, SearchAttributeDisplayType displayType)
        {
            Name = name;
            ValueString = valueString;
            Value = valueString;
            ValueType = ValueType.String;
            Operator = SearchAttributeOperator.Equals;
            DisplayType = displayType;
            DisplayForm = name + NameValueSeparator + valueString;
        }

        /// <summary>
        /// One attribute read from its text form "Name:Value" (065 SearchParamConversionBase: a search form's default
        /// attributes). A text without the separator or without a name, or a name outside <paramref name="names"/> (when
        /// any are given), sets <paramref name="error"/> and leaves the attribute without a name.
        /// </summary>
        public SearchAttribute(string input, SearchAttributeDisplayType displayType, ref string error, IList<string> names, ServerSettings settings)
        {
            DisplayType = displayType;
            Operator = SearchAttributeOperator.Equals;
            ValueType = ValueType.String;
            DisplayForm = input;
            int sep = input?.IndexOf(NameValueSeparator) ?? -1;
            var name = sep > 0 ? input.Substring(0, sep).Trim() : null;
            if (string.IsNullOrEmpty(name) || (names != null && names.Count > 0 && !names.Contains(name, StringComparer.OrdinalIgnoreCase)))
            {
                error = "Cannot read the search attribute '" + input + "'";
                return;
            }
            Name = name;
            ValueString = input.Substring(sep + 1);
            Value = ValueString;
        }

        /// <summary>Between the name and the value in the text form ("SearchContext:UseAllSites").</summary>
        public const char NameValueSeparator = ':';

        /// <summary>How a date value is written in the text form (003 SearchFormKeywordParser reads dates with it first).</summary>
        public const string DateStringFormat = "yyyy-MM-dd";

        /// <summary>The search form operator the attribute was entered with (003 SearchFormKeywordParser: "field.X=From(…)").</summary>
        [DataMember] public SearchFormFieldDisplayTypeEnum FieldDisplayType { get; set; }

        /// <summary>
        /// A typed attribute (003 SearchFormKeywordParser: a form field's default from a "field.Name=Operator(value)" keyword).
        /// The text form is "Name:Value" with the value written invariantly (dates as <see cref="DateStringFormat"/>, with the time when it has one).
        /// </summary>
        public SearchAttribute(string name, object value, SearchAttributeDisplayType displayType, ValueType valueType, SearchAttributeType type, SearchAttributeOperator op, SearchFormFieldDisplayTypeEnum fieldDisplayType)
        {
            Name = name;
            Value = value;
            ValueString = value switch
            {
                null => string.Empty,
                DateTime d => d.TimeOfDay == TimeSpan.Zero ? d.ToString(DateStringFormat, System.Globalization.CultureInfo.InvariantCulture)
                                                           : d.ToString(DateStringFormat + " HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
                _ => value.ToString(),
            };
            DisplayType = displayType;
            ValueType = valueType;
            Type = type;
            Operator = op;
            FieldDisplayType = fieldDisplayType;
            DisplayForm = name + NameValueSeparator + ValueString;
        }

        /// <summary>The attribute names SearchURI writes and reads as hidden attributes.</summary>
        private static readonly string[] HiddenAttributeNames =
        {
            "SearchContext", "SelectedElementItemURI", "SiteType", "FormID", "SortByMailField", "SortDescending", "UseAllSites", "UseAllFolders"
        };

        // a whitespace-delimited token "Name:Value" (the value may be empty)
        private static readonly Regex _token = new Regex(@"(?<=^|\s)(?<name>[^\s:]+):(?<value>\S*)");

        /// <summary>
        /// Reads the attributes of the given display type out of a search term; remainder is the
        /// text without them (each taken out with the whitespace before it). Names are matched
        /// ordinally, as SearchURI.ExtractHiddenAttributes switches on them.
        /// </summary>
        public static List<SearchAttribute> CreateSearchAttributes(string searchTerm, SearchAttributeDisplayType displayType, out string reminder, ServerSettings settings)
        {
            var result = new List<SearchAttribute>();
            reminder = searchTerm ?? string.Empty;
            if (displayType != SearchAttributeDisplayType.Hidden)
            {
                return result;
            }

            var sb = new System.Text.StringBuilder();
            int last = 0;
            foreach (Match m in _token.Matches(reminder))
            {
                var name = m.Groups["name"].Value;
                if (!HiddenAttributeNames.Contains(name, StringComparer.Ordinal))
                {
                    continue;
                }

                result.Add(new SearchAttribute(name, m.Groups["value"].Value, displayType));
                int start = m.Index;
                while (start > last && char.IsWhiteSpace(reminder[start - 1]))
                {
                    start--;
                }
                sb.Append(reminder, last, start - last);
                last = m.Index + m.Length;
            }
            sb.Append(reminder, last, reminder.Length - last);
            reminder = sb.ToString();
            return result;
        }

        public override string ToString() => $"SearchAttribute: Name='{Name.ToStringEx()}', Operator='{Operator}', ValueString='{ValueString.ToStringEx()}', DisplayType='{DisplayType}'";
    }
}
