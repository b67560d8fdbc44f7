using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// The template token engine: static GetTokens (DocTemplateTokenizerReplacer and the plug-ins),
    /// CalendarHelper.FormatTemplate (new Tokenizer(begin, end, true, false) and Parse with the token values as
    /// "sample", an element built from the "itemUri" token and an ElementFormat), the plug-ins' expression builder (new
    /// Tokenizer('{', '}', true), Parse("{date:d}", null, null)). Tokens: {name} from the sample values, {ItemUri},
    /// {Folder.&lt;CommonName&gt;} / {element.&lt;CommonName&gt;}, {Doc.&lt;CommonName&gt;}, {Date:fmt}, {Time:fmt},
    /// {DateTime:fmt}, {GUID}; a text after ':' is the format. Folder-up, counter (".++") and user tokens need the
    /// services of the client; TokenizerEx (cyroRel.Plugins) adds them.
    /// </summary>
    public class Tokenizer
    {
        private readonly char _beginDelimiter = '{';
        private readonly char _endDelimiter = '}';
        private readonly bool _fillInDefaults;
        private readonly bool _interpolate;

        public Tokenizer() { }

        /// <param name="fillInDefaults">true: a token that resolves to nothing (unknown, or no value) is replaced by an
        /// empty text; false: an unknown token stays in the text as written.</param>
        /// <param name="interpolate">kept for TokenizerEx; the base Parse only substitutes values.</param>
        public Tokenizer(char beginDelimiter, char endDelimiter, bool fillInDefaults = false, bool interpolate = false)
        {
            _beginDelimiter = beginDelimiter;
            _endDelimiter = endDelimiter;
            _fillInDefaults = fillInDefaults;
            _interpolate = interpolate;
        }

        /// <summary>
        /// The names between the delimiters, in order of appearance, each once, without the
        /// delimiters: "Hi {user}, {doc.Name}" gives [user, doc.Name]. An unclosed begin delimiter
        /// ends the search. Null or empty text gives null.
        /// </summary>
        public static List<string> GetTokens(string text, char beginDelimiter, char endDelimiter)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            var tokens = new List<string>();
            int start = text.IndexOf(beginDelimiter);
            while (start >= 0)
            {
                int end = text.IndexOf(endDelimiter, start + 1);
                if (end < 0)
                    break;
                var token = text.Substring(start + 1, end - start - 1);
                if (token.Length > 0 && !tokens.Contains(token))
                    tokens.Add(token);
                start = text.IndexOf(beginDelimiter, end + 1);
            }
            return tokens;
        }

        /// <summary>
        /// Replaces every token of the template by its value. Values come first from
        /// <paramref name="sample"/> (by the token, or by its name before ':'; the dictionary's own
        /// comparer applies), then from the element (itemSample, else an element <paramref name="item"/>)
        /// and the document by the fields' CommonName in <paramref name="format"/> (the complete default
        /// format when null), then from the clock. Null or empty template: returned as it is.
        /// </summary>
        public string Parse(string template, HierarchyElement itemSample, HierarchyDocument documentSample,
            HierarchyItem item = null, IDictionary<string, object> sample = null, ElementFormat format = null,
            object serviceAccess = null)
        {
            var tokens = GetTokens(template, _beginDelimiter, _endDelimiter);
            if (tokens == null)
                return template;
            var element = itemSample ?? item as HierarchyElement;
            var document = documentSample ?? item as HierarchyDocument;
            var result = template;
            foreach (var token in tokens)
            {
                if (TryResolve(token, element, document, sample, format, out var value))
                    result = result.Replace(_beginDelimiter + token + _endDelimiter, value ?? string.Empty);
                else if (_fillInDefaults)
                    result = result.Replace(_beginDelimiter + token + _endDelimiter, string.Empty);
            }
            return result;
        }

        private static bool TryResolve(string token, HierarchyElement element, HierarchyDocument document,
            IDictionary<string, object> sample, ElementFormat format, out string value)
        {
            value = null;
            if (sample != null && sample.TryGetValue(token, out var raw))
            {
                value = FormatValue(raw, null);
                return true;
            }
            string name = token, valueFormat = null;
            int colon = token.IndexOf(':');
            if (colon >= 0)
            {
                name = token.Substring(0, colon);
                valueFormat = token.Substring(colon + 1);
                if (sample != null && sample.TryGetValue(name, out raw))
                {
                    value = FormatValue(raw, valueFormat);
                    return true;
                }
            }

            int dot = name.IndexOf('.');
            string head = dot < 0 ? name : name.Substring(0, dot);
            string field = dot < 0 ? null : name.Substring(dot + 1);
            switch (head.ToLowerInvariant())
            {
                case "date" when field == null: value = DateTime.Now.ToString(valueFormat ?? "d", CultureInfo.CurrentCulture); return true;
                case "time" when field == null: value = DateTime.Now.ToString(valueFormat ?? "t", CultureInfo.CurrentCulture); return true;
                case "datetime" when field == null: value = DateTime.Now.ToString(valueFormat ?? "G", CultureInfo.CurrentCulture); return true;
                case "guid" when field == null: value = Guid.NewGuid().ToString(valueFormat ?? "D"); return true;
                case "itemuri" when field == null:
                    value = element?.ItemUri ?? document?.ItemUri;
                    return element != null || document != null;
                case "folder" when field != null:
                case "element" when field != null:
                    if (element == null) return false;
                    if (field.Equals("ItemUri", StringComparison.OrdinalIgnoreCase)) { value = element.ItemUri; return true; }
                    var elementSetting = (format ?? ElementFormat.GetCompleteDefaultElementFormat()).ElementFieldViewSettings?
                        .FirstOrDefault(s => string.Equals(s.CommonName, field, StringComparison.OrdinalIgnoreCase));
                    if (elementSetting == null) return false;
                    value = FormatValue(element[elementSetting.Field], valueFormat);
                    return true;
                case "doc" when field != null:
                    if (document == null) return false;
                    if (field.Equals("ItemUri", StringComparison.OrdinalIgnoreCase)) { value = document.ItemUri; return true; }
                    var documentSetting = (format ?? ElementFormat.GetCompleteDefaultElementFormat()).DocumentFieldViewSettings?
                        .FirstOrDefault(s => string.Equals(s.CommonName, field, StringComparison.OrdinalIgnoreCase));
                    if (documentSetting == null) return false;
                    value = FormatValue(document[documentSetting.Field], valueFormat);
                    return true;
            }
            return false;
        }

        private static string FormatValue(object raw, string format)
        {
            switch (raw)
            {
                case null: return null;
                case HierarchyItemExtraField extraField: return FormatValue(extraField.GetValue(), format);
                case IFormattable formattable when format != null: return formattable.ToString(format, CultureInfo.CurrentCulture);
                default: return Convert.ToString(raw, CultureInfo.CurrentCulture);
            }
        }
    }
}
