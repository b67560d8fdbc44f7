/*
 * Builds the placeholder tokens used in reminder and search-result templates, and fills templates
 * with them. Public methods flatten a reminder or search result into plain strings, private
 * builders turn those into brace-wrapped (token, value) pairs, and the pairs are wrapped in
 * TokenValue objects. The definition methods call the same builders with description texts in
 * place of values and hide the legacy tokens, so token lists and their documentation come from one
 * place. FormatTemplate then strips the braces from each token name and hands a case-insensitive
 * name-to-value map to the Tokenizer.
 */
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common
{
    public class CalendarHelper : ICalendarHelper
    {
        /// <summary>
        /// Each static member here is an error-level obsolete shim: calls to it fail to compile,
        /// and its body forwards to the shared _instance through ICalendarHelper.
        /// </summary>
        [Obsolete("Replaced by instance method. Will be removed 2022.1", true)]
        public static TokenDefinition[] ReminderTokenDefinitions()
        {
            return _instance.ReminderTokenDefinitions(null);
        }

        [Obsolete("Use ReminderTokens(reminder, webViewer, webViewerMini, creatorEmail). Will be removed 2022.1", true)]
        public static TokenValue[] ReminderTokens(Reminder reminder, string webViewer, string creatorEmail)
        {
            // The three-argument form has no mini-view link, so the single web viewer link fills
            // both the webViewer and webViewerMini slots.
            return _instance.ReminderTokens(reminder, webViewer, webViewer, creatorEmail);
        }

        [Obsolete("Replaced by instance method. Will be removed 2022.1", true)]
        public static TokenDefinition[] SearchFromTokenDefinitions()
        {
            return _instance.SearchFromTokenDefinitions(null);
        }

        [Obsolete("Use SearchFromTokens(searchResult, webViewer, webMiniUrl, creatorName, creatorEmail, dateTime, type, customFields). Will be removed 2022.1", true)]
        public static TokenValue[] SearchFromTokens(SearchResultItem searchResult, string webViewer, string creatorName, string creatorEmail, DateTime dateTime, string type,
            Dictionary<string, string> customFields = null)
        {
            return _instance.SearchFromTokens(searchResult, webViewer, webViewer, creatorName, creatorEmail, dateTime, type, customFields);
        }

        [Obsolete("Replaced by instance method. Will be removed 2022.1", true)]
        public static string FormatTemplate(string template, TokenValue[] tokens, ElementFormat format = null, HierarchyItem item = null, char beginDelimeter = '{', char endDelimeter = '}')
        {
            return _instance.FormatTemplate(template, tokens, format, item, beginDelimeter, endDelimeter);
        }

        /// <summary>
        /// Produces the reminder token list with readable descriptions as values; the date tokens
        /// are filled from the given time or the current time, so they show real formatted samples,
        /// and hideObsoletes leaves out the four legacy tokens, giving eleven entries.
        /// </summary>
        TokenDefinition[] ICalendarHelper.ReminderTokenDefinitions(DateTime? optionalDateTime)
        {
            var breadcrumbsample = "MYSITE / Leon / testdoc.docx";
            var reasonDescription = "Reason of the reminder";
            var itemUriReason = "Browse-ItemUri of the reminder";
            var webViewerUriDefinition = "Uri for opening the element in cyroRel.Web";
            var webViewerUriMiniDefinition = "Uri for opening the element in cyroRel.Web in the MiniView";
            var creatorDesc = "Name of the user who created the reminder";
            var creatorEmailDesc = "Email of the user who created the reminder";
            var reminderPriorityDesc = $"{ReminderPriority.High}, { ReminderPriority.Normal } or { ReminderPriority.Low }";

            return
                ReminderTokens(
                    breadcrumbsample,
                    reasonDescription,
                    itemUriReason,
                    webViewerUriDefinition,
                    webViewerUriMiniDefinition,
                    creatorDesc,
                    creatorEmailDesc,
                    reminderPriorityDesc,
                    optionalDateTime ?? DateTime.Now,
                    true)
                .Select(tokenobj=> new TokenDefinition(tokenobj))
                .ToArray();
        }

        /// <summary>
        /// Maps a reminder onto the eleven current tokens plus four legacy ones: breadcrumbwebLink
        /// repeats webViewer, breadcrumbwebminiLink repeats webViewerMini, cyroRelClientViewerUri
        /// repeats the browse URI and cyroRelWebViewerUri repeats webViewer, so templates using the
        /// older names still get values. Priority is written through interpolation, which gives the
        /// enum member name.
        /// </summary>
        public TokenValue[] ReminderTokens(Reminder reminder, string webViewer, string webViewerMini, string creatorEmail)
            => ReminderTokens(
                    reminder.Breadcrumb, 
                    reminder.Reason, 
                    ToBrowseItemUriOrNull(reminder.ItemUri), 
                    webViewer, 
                    webViewerMini, 
                    reminder.CreatorUserDisplayName, 
                    creatorEmail, 
                    $"{ reminder.Priority }", 
                    reminder.ReminderDate,
                    false, 
                    webViewer, 
                    webViewerMini, 
                    ToBrowseItemUriOrNull(reminder.ItemUri), 
                    webViewer)
                .Select(tokenobj => new TokenValue(tokenobj))
                .ToArray();

        /// <summary>
        /// Shared builder for reminder and search tokens; each token name is wrapped in the given
        /// delimiters, which every caller here leaves at the default braces, so "reason" becomes
        /// "{reason}".
        /// </summary>
        private IEnumerable<(string token, string value)> ReminderTokens(
            string breadcrumb,
            string reason,
            string clientViewer,
            string webViewer,
            string webViewerMini,
            string creatorName,
            string creatorEmail,
            string priority,
            DateTime dateTime,
            bool hideObsoletes,
            string breadcrumbwebLink = null,        // obsolete
            string breadcrumbwebminiLink = null,    // obsolete
            string cyroRelClientViewerUri = null,   // obsolete
            string cyroRelWebViewerUri = null,      // obsolete
            char beginDelimeter = '{',
            char endDelimeter = '}'
        )
        {
            var tokens = new List<(string token, string value)>()
            {
                ("breadcrumb", breadcrumb),
                ("reason", reason),
                ("clientViewer", clientViewer),
                ("webViewer", webViewer),
                ("webViewerMini", webViewerMini),
                ("creatorName", creatorName),
                ("creatorEmail", creatorEmail),
                ("priority", priority),
                ("eventDateTime", dateTime.ToString("u")),
                ("eventDate", dateTime.ToLongDateString()),
                ("eventTime", dateTime.ToLongTimeString())
            };
            // Legacy tokens are appended only for value lists; the definition lists set
            // hideObsoletes, so these names are not advertised.
            if (!hideObsoletes)
            {
                tokens.Add(("breadcrumbwebLink", breadcrumbwebLink));
                tokens.Add(("breadcrumbwebminiLink", breadcrumbwebminiLink));
                tokens.Add(("cyroRelClientViewerUri", cyroRelClientViewerUri));
                tokens.Add(("cyroRelWebViewerUri", cyroRelWebViewerUri));
            }
            // The projection is lazy and rebuilds the wrapped names on each enumeration; every
            // caller here materializes it once with ToArray or ToList.
            return tokens
                .Select(a => ($"{ beginDelimeter }{a.token}{ endDelimeter }", a.value))
                ;
        }

        /// <summary>
        /// Search-result counterpart of the reminder definitions: the title stands in for reason,
        /// the priority sample is NotSet, and two sample custom fields show that each field key
        /// becomes its own token and part of the {fields} summary.
        /// </summary>
        TokenDefinition[] ICalendarHelper.SearchFromTokenDefinitions(DateTime? optionalDateTime)
        {
            var breadcrumbsample = "MYSITE / Leon / testdoc.docx";
            var reasonDescription = "Title of the result item";
            var itemUriReason = "Browse-ItemUri of the result item";
            var webViewerUriDefinition = "Uri for opening the element in cyroRel.Web";
            var webViewerUriMiniDefinition = "Uri for opening the element in cyroRel.Web in the MiniView";
            var creatorDesc = "Name of the user who created the item";
            var creatorEmailDesc = "Email of the user who created the item";
            var reminderPriorityDesc = $"{ReminderPriority.NotSet}";
            var list = SearchFromTokens(
                    breadcrumbsample,
                    reasonDescription,
                    itemUriReason,
                    webViewerUriDefinition,
                    webViewerUriMiniDefinition,
                    creatorDesc,
                    creatorEmailDesc,
                    reminderPriorityDesc,
                    optionalDateTime ?? DateTime.Now,
                    ".docx",
                    Nornenia.Unify.Common.ElementType.Organization,
                    "'Element', 'Document' or 'Email'",
                    new Dictionary<string, string>
                    {
                        {"doc.CNAME", "Document field by common name" },
                        {"element.CNAME", "Element field by common name" }
                    },
                    true
                );
            return list.Select(a => new TokenDefinition(a)).ToArray();
        }

        /// <summary>
        /// Maps a search result onto the token builder; priority is always NotSet, and the legacy
        /// tokens get the same values as in ReminderTokens.
        /// </summary>
        public TokenValue[] SearchFromTokens(SearchResultItem searchResult, string webViewer, string webViewerMini, string creatorName, string creatorEmail, DateTime dateTime, string type, Dictionary<string, string> customFields = null)
        {
            return SearchFromTokens(
                    searchResult.Breadcrumb,
                    searchResult.Title,
                    ToBrowseItemUriOrNull(searchResult.ItemUri),
                    webViewer,
                    webViewerMini,
                    creatorName,
                    creatorEmail,
                    $"{ ReminderPriority.NotSet }",
                    dateTime,
                    searchResult.FileExtension,
                    searchResult.ElementType,
                    type,
                    customFields,
                    false,
                    webViewer,
                    webViewerMini,
                    ToBrowseItemUriOrNull(searchResult.ItemUri),
                    webViewer
                )
                .Select(tokenobj => new TokenValue(tokenobj))
                .ToArray();
        }

        /// <summary>
        /// Extends the reminder tokens with file extension, element type and type, then adds custom
        /// fields. The three extra tokens are written with literal braces, matching the default
        /// delimiters of the base list.
        /// </summary>
        private IEnumerable<(string token, string value)> SearchFromTokens(
            string breadcrumb,
            string reason,
            string clientViewerUri,
            string webViewer,
            string webViewerMini,
            string creatorName,
            string creatorEmail,
            string priority,
            DateTime dateTime,
            string fileExtension,
            ElementType? elementType,
            string type,
            Dictionary<string, string> customFields,
            bool hideObsoletes,
            string breadcrumbwebLink = null,     // obsolete
            string breadcrumbwebminiLink = null, // obsolete
            string cyroRelClientViewerUri = null,// obsolete
            string cyroRelWebViewerUri = null    // obsolete
        )
        {
            var tokens = ReminderTokens(breadcrumb, reason, clientViewerUri, webViewer, webViewerMini, creatorName, creatorEmail, priority, dateTime, hideObsoletes, webViewer, webViewerMini, cyroRelClientViewerUri, cyroRelWebViewerUri).ToList();

            tokens.Add(("{fileExtension}", fileExtension));
            tokens.Add(("{elementType}", elementType?.ToString()));
            tokens.Add(("{type}", type));

            // keyMap holds every token name so far, compared case-insensitively, plus {fields}, so
            // a custom field can never shadow a built-in token or the summary token.
            var keyMap = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            tokens.ForEach(a => keyMap.Add(a.token));
            keyMap.Add("{fields}");

            // A colliding field is dropped from both the summary and the individual tokens.
            // Example: fields Reason=x and doc.Title=y give {fields} = "doc.Title=y" and one extra
            // token {doc.Title} = y, because {reason} already exists.
            var fields = customFields?.Where(a => !keyMap.Contains("{" + a.Key + "}")).ToArray();
            if (fields?.Any() == true)
            {
                tokens.Add(("{fields}", string.Join(", ", fields.Select(a => a.Key + "=" + a.Value))));
                foreach (var field in fields)
                {
                    var key = "{" + field.Key + "}";
                    // If the dictionary holds keys that differ only in case, both appear in the
                    // summary, but only the first one enumerated becomes a token.
                    if (!keyMap.Contains(key))
                    {
                        keyMap.Add(key);
                        tokens.Add((key, field.Value));
                    }
                }
            }
            else
            {
                // With no custom fields, or all of them dropped, {fields} is still added with a
                // null value, so the token always exists exactly once.
                tokens.Add(("{fields}", null));
            }
            return tokens;
        }

        /// <summary>
        /// Null or empty URIs give null instead of a link, so the clientViewer token carries null
        /// when the item has no URI.
        /// </summary>
        internal string ToBrowseItemUriOrNull(string itemUri) =>
            string.IsNullOrEmpty(itemUri) ? null : UriLinkBuilder.BrowseItemUriUri(itemUri).ToString();

        string ICalendarHelper.FormatTemplate(string template, TokenValue[] tokens, ElementFormat format, HierarchyItem item, char beginDelimeter, char endDelimeter)
        {
            // Null tokens or a blank template return the template unchanged, null included.
            if (tokens == null)
                return template;
            if (string.IsNullOrWhiteSpace(template))
                return template;

            var tokenizer = new Tokenizer(beginDelimeter, endDelimeter, true, false);
            // Each token loses its first and last character, so "{reason}" becomes the key
            // "reason" whatever the delimiters were; two tokens equal when case is ignored make
            // ToDictionary throw, and a token shorter than two characters makes Substring throw.
            var dictionary = tokens.ToDictionary(k=> k.Token.Substring(1, k.Token.Length - 2), v=> (object)v.Value, StringComparer.OrdinalIgnoreCase);
            // A document item goes to documentSample only; if the item is not an element, an
            // element sample is made from an itemUri entry when the token map has one.
            var elementItem = item as HierarchyElement;
            var documentItem = item as HierarchyDocument;
            if (elementItem == null)
                elementItem = dictionary.ContainsKey("itemUri") ? new HierarchyElement { ItemUri = (string)dictionary["itemUri"] } : null;

            return tokenizer.Parse(
                                    template,
                                    itemSample: elementItem,
                                    documentSample: documentItem,
                                    item: null,
                                    sample: dictionary,
                                    format: format,
                                    serviceAccess: null
                            );
        }

        /// <summary>
        /// Typed as the interface because the definition and format methods are explicit
        /// implementations, reachable only through ICalendarHelper; the static shims above rely on
        /// it.
        /// </summary>
        private static readonly ICalendarHelper _instance = new CalendarHelper();
    }

    /// <summary>
    /// A token name paired with a description, for listing the available placeholders; Token
    /// compares ignoring case, Description compares exactly.
    /// </summary>
    public class TokenDefinition
    {
        public string Token { get; }
        public string Description { get; }

        public TokenDefinition((string token, string description) tv)
        {
            Token = tv.token;
            Description = tv.description;
        }


        public TokenDefinition(string token, string description)
        {
            Token = token;
            Description = description;
        }

        /// <summary>
        /// Token is upper-cased before hashing, so names that differ only in case hash alike,
        /// keeping GetHashCode in line with the case-insensitive Equals; the two hashes are
        /// combined with XOR after CommonHelper.ROL.
        /// </summary>
        public override int GetHashCode() =>
            cyroRel.Utils.CommonHelper.ROL(cyroRel.Utils.CommonHelper.SafeGetHashCode(Token?.ToUpperInvariant()), 1) ^
            cyroRel.Utils.CommonHelper.SafeGetHashCode(Description)
            ;


        public override bool Equals(object obj) => Equals(obj as TokenDefinition);
        public bool Equals(TokenDefinition obj)
        {
            if (!string.Equals(Token, obj?.Token, StringComparison.OrdinalIgnoreCase))
                return false;
            if (!object.Equals(Description, obj?.Description))
                return false;
            return true;
        }

        /// <summary>
        /// Token already carries its braces, so the output reads like {{reason}=...}, with the
        /// description formatted by FormatValue.
        /// </summary>
        public override string ToString()
            => $"{{{Token}={Description.FormatValue()}}}";
    }

    /// <summary>
    /// Same shape as TokenDefinition but carries the value substituted for the token; equality and
    /// hashing follow the same rules.
    /// </summary>
    public class TokenValue
    {
        public string Token { get; }
        public string Value { get; }

        public TokenValue((string token, string value) tv)
        {
            Token = tv.token;
            Value = tv.value;
        }

        public TokenValue(string token, string value)
        {
            Token = token;
            Value = value;
        }

        public override int GetHashCode() =>
            cyroRel.Utils.CommonHelper.ROL(cyroRel.Utils.CommonHelper.SafeGetHashCode(Token?.ToUpperInvariant()), 1) ^
            cyroRel.Utils.CommonHelper.SafeGetHashCode(Value)
            ;


        public override bool Equals(object obj) => Equals(obj as TokenValue);
        public bool Equals(TokenValue obj)
        {
            if (!string.Equals(Token, obj?.Token, StringComparison.OrdinalIgnoreCase))
                return false;
            if (!object.Equals(Value, obj?.Value))
                return false;
            return true;
        }

        public override string ToString()
            => $"{{{Token}={Value.FormatValue()}}}";
    }
}
