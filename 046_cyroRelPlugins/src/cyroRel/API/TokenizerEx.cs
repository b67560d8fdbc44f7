/*
 * Replaces brace tokens in a text with values from a folder or its ancestors, a document, form
 * values or attributes, the clock, a new GUID or the current user. Parse collects the tokens and
 * asks TryResolve for each one. TryResolve splits off the format and dispatches on the first
 * dotted part to TryFolder, TryDocument or TryValue, and every value passes through FormatValue.
 * Folder walks fetch each parent through the provider. Counter tokens record their field in
 * AutoidSource, which keeps growing across Parse calls until Reset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
    /// <summary>
    /// The token syntax the expression builder (ExpressionBuilderDialog) offers:
    ///   {Folder.ItemUri} {Folder-1.&lt;field&gt;} {Folder.&lt;field&gt;.5} {Folder.&lt;field&gt;.2.++}
    ///   {Doc.ItemUri} {Doc.&lt;field&gt;} {&lt;attribute&gt;} {ItemUri} {Date:d} {Time:t} {DateTime:G} {GUID}
    ///   {User.ID} {User.Name}; with the email/file flags also {Email.&lt;property&gt;} / {File.&lt;property&gt;}.
    /// "-n" goes n folders up, ".n" takes the first non-empty value from the folder and up to n folders above it, ".++"
    /// takes the next number of a counter field and records the field in AutoidSource (the caller increments and saves
    /// it). A text after ':' is the format. Unknown tokens stay in the text unchanged; known tokens without a value
    /// become empty.
    /// </summary>
    public class TokenizerEx : Tokenizer
    {
        /// <summary>
        /// May be null: User tokens then stay unresolved, and folder walks cannot go above the
        /// given folder.
        /// </summary>
        private readonly IHierarchyProvider _provider;
        private readonly IUIStateService _uiStateInstance;
        /// <summary>
        /// These flags gate the Email and File prefixes; with a flag off, such a token only matches
        /// a form value or attribute under its full dotted name.
        /// </summary>
        private readonly bool _isEmailTokens;
        private readonly bool _isFileTokens;

        public TokenizerEx(IHierarchyProvider provider, IUIStateService uiStateInstance = null, bool isEmailTokens = false, bool isFileTokens = false)
        {
            _provider = provider;
            _uiStateInstance = uiStateInstance;
            _isEmailTokens = isEmailTokens;
            _isFileTokens = isFileTokens;
        }

        /// <summary>Counter fields met by ".++" tokens since the last Reset, by common name.</summary>
        public Dictionary<string, (HierarchyElement, NumberExtraField)> AutoidSource { get; } =
            new Dictionary<string, (HierarchyElement, NumberExtraField)>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Call this before a new run; otherwise counters recorded for earlier inputs stay in
        /// AutoidSource.
        /// </summary>
        public void Reset() => AutoidSource.Clear();

        public string Parse(string input, HierarchyElement element, HierarchyDocument document,
            List<ExtraAttributeDefinition> attributes = null, IDictionary<string, object> values = null,
            ElementFormat elementFormat = null, string itemUri = null)
        {
            if (string.IsNullOrEmpty(input) || input.IndexOf('{') < 0) return input;
            // An explicit element format wins; without one, the UI state's selected format
            // supplies the field settings.
            elementFormat ??= _uiStateInstance?.SelectedElementFormat;
            string result = input;
            foreach (string token in GetTokens(input, '{', '}') ?? new List<string>())
            {
                // Replace swaps every occurrence at once, so a token written twice gets a single
                // value; two {GUID} tokens, for example, yield the same GUID. A token that
                // TryResolve rejects stays in the text.
                if (TryResolve(token, element, document, attributes, values, elementFormat, itemUri, out string value))
                    result = result.Replace("{" + token + "}", value ?? string.Empty);
            }
            return result;
        }

        private bool TryResolve(string token, HierarchyElement element, HierarchyDocument document,
            List<ExtraAttributeDefinition> attributes, IDictionary<string, object> values, ElementFormat elementFormat,
            string itemUri, out string value)
        {
            value = null;
            // Only the first colon splits: "DateTime:HH:mm" gives the name "DateTime" and the
            // format "HH:mm". Only the name is then split on dots, so a format may contain dots.
            string name = token, format = null;
            int colon = token.IndexOf(':');
            if (colon >= 0)
            {
                name = token.Substring(0, colon);
                format = token.Substring(colon + 1);
            }
            string[] parts = name.Split('.');
            string head = parts[0];

            switch (head.ToLowerInvariant())
            {
                // Clock and GUID tokens accept no dotted parts; "Date.x" returns false at once and
                // stays in the text, without falling through to the form lookup.
                case "date": value = DateTime.Now.ToString(format ?? "d", CultureInfo.CurrentCulture); return parts.Length == 1;
                case "time": value = DateTime.Now.ToString(format ?? "t", CultureInfo.CurrentCulture); return parts.Length == 1;
                case "datetime": value = DateTime.Now.ToString(format ?? "G", CultureInfo.CurrentCulture); return parts.Length == 1;
                case "guid": value = Guid.NewGuid().ToString(format ?? "D"); return parts.Length == 1;
                case "itemuri":
                    if (parts.Length != 1) break;
                    value = itemUri ?? element?.ItemUri ?? document?.ItemUri;
                    return true;
                case "user":
                    if (parts.Length != 2 || _provider == null) break;
                    // The current user is fetched once per User token; an unknown second part such
                    // as "User.Mail" falls through to the form lookup.
                    var user = _provider.GetCurrentUserSync();
                    if (parts[1].Equals("ID", StringComparison.OrdinalIgnoreCase)) { value = user?.ID.ToString(CultureInfo.InvariantCulture); return true; }
                    if (parts[1].Equals("Name", StringComparison.OrdinalIgnoreCase)) { value = user?.Name; return true; }
                    break;
                case "email":
                    if (!_isEmailTokens || parts.Length < 2) break;
                    // Looks up the part after the prefix first and then the full name:
                    // {Email.Subject} tries "Subject", then "Email.Subject". If neither is found,
                    // the token stays.
                    return TryValue(values, name.Substring(head.Length + 1), format, out value) || TryValue(values, name, format, out value);
                case "file":
                    if (!_isFileTokens || parts.Length < 2) break;
                    return TryValue(values, name.Substring(head.Length + 1), format, out value) || TryValue(values, name, format, out value);
                case "doc":
                    if (parts.Length < 2) break;
                    return TryDocument(document, parts[1], elementFormat, format, out value);
            }

            if (head.StartsWith("Folder", StringComparison.OrdinalIgnoreCase) && parts.Length >= 2)
            {
                int up = 0;
                string rest = head.Substring("Folder".Length);
                // Accepts "Folder" and "Folder-n": "Folder-2" sets up to 2, while "Folders" or
                // "Folder-x" falls through to the form lookup.
                if (rest.Length == 0 || (rest[0] == '-' && int.TryParse(rest.Substring(1), out up)))
                    return TryFolder(element, up, parts, elementFormat, format, out value);
            }

            // form values and attributes of the form, by name
            if (TryValue(values, name, format, out value)) return true;
            // Form values win over attributes; an attribute matches by Name or CommonName, and its
            // stored Value is used.
            var attribute = attributes?.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)
                                                           || string.Equals(a.CommonName, name, StringComparison.OrdinalIgnoreCase));
            if (attribute != null)
            {
                value = FormatValue(attribute.Value, format);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans with a case-insensitive compare, since the comparer of the passed dictionary is
        /// not known. The first match in enumeration order wins, and a null value still counts as
        /// found.
        /// </summary>
        private static bool TryValue(IDictionary<string, object> values, string name, string format, out string value)
        {
            value = null;
            if (values == null) return false;
            foreach (var pair in values)
            {
                if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = FormatValue(pair.Value, format);
                    return true;
                }
            }
            return false;
        }

        private bool TryFolder(HierarchyElement element, int up, string[] parts, ElementFormat elementFormat, string format, out string value)
        {
            value = null;
            string field = parts[1];
            int levels = 0;
            bool counter = false;
            // The third part must be an integer level count and the fourth part may only be "++";
            // any further part rejects the token.
            if (parts.Length >= 3 && !int.TryParse(parts[2], out levels)) return false;
            if (parts.Length >= 4)
            {
                if (parts[3] != "++") return false;
                counter = true;
            }
            if (parts.Length > 4) return false;

            HierarchyElement current = element;
            // Moves up first; if the chain ends early, current is null, the loop below is skipped
            // and the token becomes empty.
            for (int i = 0; i < up && current != null; i++) current = GetParent(current);

            // Runs from level 0 to levels inclusive, so ".2" reads the folder itself and up to two
            // ancestors, three folders in all.
            for (int level = 0; current != null && level <= levels; level++)
            {
                if (field.Equals("ItemUri", StringComparison.OrdinalIgnoreCase))
                {
                    value = current.ItemUri;
                    return true;
                }
                var setting = elementFormat?.ElementFieldViewSettings?.FirstOrDefault(s => string.Equals(s.CommonName, field, StringComparison.OrdinalIgnoreCase));
                // A field without a view setting in the element format rejects the whole token,
                // which then stays in the text.
                if (setting == null) return false;
                if (counter && current.GetExtraField(setting.Field) is NumberExtraField number)
                {
                    AutoidSource[field] = (current, number);
                    // A counter shows the stored number plus one: 41 gives "42", and a null value
                    // gives "1". The folder and field go into AutoidSource so the caller can
                    // increment and save them; a field that is not a number falls back to its
                    // plain value.
                    value = FormatValue((number.Value ?? 0) + 1, format);
                    return true;
                }
                object raw = current[setting.Field];
                // Null and empty strings count as no value and move the search one folder up; any
                // other value, zero included, stops it.
                if (raw != null && !(raw is string s && s.Length == 0))
                {
                    value = FormatValue(raw, format);
                    return true;
                }
                if (level < levels) current = GetParent(current);
            }
            // Reaching this point means the token was well formed but no value was found, for
            // example {Folder.Client.2} with all three folders empty, so it becomes empty text.
            return true;
        }

        private static bool TryDocument(HierarchyDocument document, string field, ElementFormat elementFormat, string format, out string value)
        {
            value = null;
            if (field.Equals("ItemUri", StringComparison.OrdinalIgnoreCase))
            {
                value = document?.ItemUri;
                return true;
            }
            var setting = elementFormat?.DocumentFieldViewSettings?.FirstOrDefault(s => string.Equals(s.CommonName, field, StringComparison.OrdinalIgnoreCase));
            if (setting == null) return false;
            // A missing document still counts as resolved, so the token becomes empty, whereas an
            // unknown field leaves the token in the text.
            value = document == null ? null : FormatValue(document[setting.Field], format);
            return true;
        }

        private HierarchyElement GetParent(HierarchyElement element)
        {
            if (_provider == null || string.IsNullOrEmpty(element?.ItemUri)) return null;
            string parentUri = new ItemURI(element.ItemUri).Parent?.ToString();
            if (string.IsNullOrEmpty(parentUri) || parentUri == element.ItemUri) return null;
            // Each step up is one synchronous provider request; any result other than success ends
            // the walk as if there were no parent.
            var result = AsyncHelpers.RunSync(() => _provider.Element_GetAsync(parentUri));
            return result != null && result.OperationResult == HierarchyProviderOperationResult.Success ? result.Result : null;
        }

        private static string FormatValue(object raw, string format)
        {
            switch (raw)
            {
                case null: return null;
                case HierarchyItemExtraField extraField: return FormatValue(extraField.GetValue(), format);
                // The format applies only to IFormattable values, in the current culture: decimal
                // 1234.5 with "N2" gives "1,234.50" under en-US. Strings and other types ignore
                // the format.
                case IFormattable formattable when format != null: return formattable.ToString(format, CultureInfo.CurrentCulture);
                default: return Convert.ToString(raw, CultureInfo.CurrentCulture);
            }
        }
    }
}
