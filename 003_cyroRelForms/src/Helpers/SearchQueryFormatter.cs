/*
 * Turns a SearchQuery into readable text for display: the quoted search text, each advanced
 * parameter rendered as name, operator and value, and a localized description of the search scope,
 * all joined by commas. Calls between steps go through Me, which is this instance unless the
 * internal constructor supplies another ISearchQueryFormatterInternal, so scope, parameter and
 * folder formatting can be substituted separately. Folder scopes are named from the current UI
 * selection when it matches the URI, otherwise from the hierarchy provider. ToHtmlElement and
 * ToHtmlAttribute build empty HTML elements with encoded attribute values.
 */
using cyroRel.API;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;
using D = cyroRel.Resources.Localization;
using static cyroRel.Utils.FormatExtensions;
using static cyroRel.Utils.StringExtensions;
using Env = System.Environment;

namespace cyroRel.Forms.Helpers
{
    public class SearchQueryFormatter : ISearchQueryFormatter, ISearchQueryFormatterInternal
    {
        private IHierarchyProvider Provider { get; }
        /// <summary>
        /// Target of the internal calls made by FormatSearchQuery, FormatSearchScope and
        /// FormatSearchInAndBeneathUI; the public constructor sets it to this.
        /// </summary>
        private ISearchQueryFormatterInternal Me { get; }

        public SearchQueryFormatter(IHierarchyProvider provider)
        {
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
            Me = this;
        }

        /// <summary>
        /// Lets a replacement implementation receive the internal calls, while the public members
        /// still run on this instance.
        /// </summary>
        internal SearchQueryFormatter(IHierarchyProvider provider, ISearchQueryFormatterInternal meForTest)
        {
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
            Me = meForTest;
        }

        #region ISearchQueryFormatter

        /// <summary>
        /// Output order is search text, then parameters, then scope text. For example, text "
        /// report ", two parameters formatted as P1 and P2, and scope text S give "'report', P1,
        /// P2, S", and the third result value holds P1 and P2 on separate lines. A null query
        /// yields empty text and an empty URI.
        /// </summary>
        public async Task<SearchQueryFormatterResult> FormatSearchQuery(SearchQuery searchQuery)
        {
            List<string> paramList = new List<string>();
            string screenText;
            string stringItemUri;

            if (searchQuery is not null)
            {
                // For search scope...
                screenText = await Me.FormatSearchScope(searchQuery.Scope, searchQuery.SiteType, searchQuery.CurrentItemUri);
                stringItemUri = searchQuery.CurrentItemUri;

                // For search advanced parameters...
                if (searchQuery?.Parameters?.Any() == true)
                {
                    foreach (SearchParam parameter in searchQuery.Parameters)
                    {
                        string formattedParameter = Me.FormatParameter(parameter);

                        // Null or empty renderings, such as the one for a null parameter, are
                        // dropped from both the summary and the line list.
                        if (!string.IsNullOrEmpty(formattedParameter))
                        {
                            paramList.Add(formattedParameter);
                        }
                    }
                }
            }
            else
            {
                // If searchQuery is null, handle accordingly.
                screenText = string.Empty;
                stringItemUri = string.Empty;
            }

            List<string> searchText = new List<string>();
            // Missing or whitespace-only search text is left out entirely instead of appearing as
            // empty quotes.
            if (!string.IsNullOrWhiteSpace(searchQuery?.SearchText))
            {
                searchText.Add($"'{searchQuery.SearchText.Trim()}'");
            }

            searchText.AddRange(paramList);
            // The scope description is always the last entry, even when empty.
            searchText.Add(screenText);
            string formattedSearchText = string.Join(", ", searchText);

            return new SearchQueryFormatterResult(formattedSearchText, stringItemUri, string.Join(Env.NewLine, paramList));
        }

        /// <summary>
        /// The current-folder case resolves its name through the breadcrumb path with no UI
        /// selection passed, and a null result falls back to an error text. Unknown site types and
        /// scopes produce question-style text rather than throwing.
        /// </summary>
        async Task<string> ISearchQueryFormatterInternal.FormatSearchScope(SearchScope searchScope,
            HierarchySiteType siteType,
            string currentItemUri) => searchScope switch
            {
                SearchScope.AllSitesAllFolders => D.SearchFullText_Description_AllSitesAllFolders,
                SearchScope.InSiteAllFolders => siteType switch
                {
                    HierarchySiteType.GlobalSites => D.SearchFullText_Description_InSiteAllFolders_GlobalSites,
                    HierarchySiteType.MySites => D.SearchFullText_Description_InSiteAllFolders_MySites,
                    HierarchySiteType.SharedSites => D.SearchFullText_Description_InSiteAllFolders_SharedSites,
                    HierarchySiteType.RecycleBin => D.SearchFullText_Description_InSiteAllFolders_RecycleBin,
                    HierarchySiteType.MailBox => D.SearchFullText_Description_InSiteAllFolders_MailBox,
                    HierarchySiteType.System => $"Search in {siteType}?",
                    HierarchySiteType.NotSet => $"Search in {siteType}?",
                    _ => $"Search in unknown SiteType {siteType}?"
                },
                SearchScope.InSiteCurrentFolder => string.IsNullOrEmpty(currentItemUri)
                    ? "Search in unknown folder?"
                    : await Me.FormatSearchInAndBeneath(currentItemUri, null, null, true) ?? "Search in folder? [Error - see log]",
                _ => $"Search in unknown scope {searchScope}"
            };

        /// <summary>
        /// Negation is expressed in two ways. Comparison operators are swapped for their logical
        /// opposite, while the other operators get the localized NOT word in front or use a
        /// dedicated negated format. For example, Greater with MustNot renders as "&lt;= " and the
        /// value, since not greater means less or equal.
        /// </summary>
        string ISearchQueryFormatterInternal.FormatParameter(Nornenia.Unify.Common.Search.SearchParam parameter)
        {
            string PrependNULL = null;

            // A null result tells FormatSearchQuery to skip this parameter.
            if (parameter == null)
                return PrependNULL;

            const string NOT = "<> ";
            const string EQUALS = "= ";
            const string GT = "> ";
            const string GTET = ">= ";
            const string LT = "< ";
            const string LTET = "<= ";

            bool not = (parameter.Occurance == SearchOccurance.MustNot);

            string prepend = (parameter.Occurance == SearchOccurance.MustNot) ? Localization.SearchFullText_OperatorNot + " " : string.Empty;

            object val = parameter.Values;

            var sb = new StringBuilder();
            // Every rendering starts with the parameter's common name and a space.
            sb.Append(parameter.CommonName.FormatValue() + " ");

            switch (parameter.Operator)
            {
                case SearchOperator.Equal:
                    // Equal negated becomes "<> ".
                    return sb.Append((not ? NOT : EQUALS) + FormatValue(val)).ToString();

                case SearchOperator.Greater:
                    return sb.Append((not ? LTET : GT) + FormatValue(val)).ToString();

                case SearchOperator.Less:
                    return sb.Append((not ? GTET : LT) + FormatValue(val)).ToString();

                case SearchOperator.GreaterOrEqual:
                    return sb.Append((not ? LT : GTET) + FormatValue(val)).ToString();

                case SearchOperator.LessOrEqual:
                    return sb.Append((not ? GT : LTET) + FormatValue(val)).ToString();

                case SearchOperator.Like:
                    // Like, In and Between keep their operator word and carry any negation in the
                    // prefix.
                    return sb.Append(prepend + Localization.SearchFullText_OperatorLike + " " + FormatValue(val)).ToString();

                case SearchOperator.In:
                    return sb.Append(prepend + FormatIn(val)).ToString();

                case SearchOperator.Between:
                    return sb.Append(prepend + FormatBetween(val)).ToString();

                case SearchOperator.GreaterThanOrEqualMonth:
                    // The month operator is shown with the starts-with wording.
                    return sb.Append(FormatStartsWith(not, val)).ToString();

                case SearchOperator.TextContains:
                    return sb.Append(FormatContains(not, val)).ToString();

                case SearchOperator.Empty:
                    return sb.Append(FormatEmpty(not)).ToString();

                case SearchOperator.SundayBefore:
                case SearchOperator.MondayBefore:
                case SearchOperator.PreviousFridayUtil3PM:
                case SearchOperator.TextEqualAny:
                case SearchOperator.RealIntersect:
                    // These operators are shown by their enum name. The value goes through the
                    // extension directly, so a SearchLookupValue is not unwrapped here as it is in
                    // FormatValue.
                    return sb.Append(prepend + parameter.Operator.ToString() + " " + val.FormatValue()).ToString();

                case SearchOperator.Exists:
                case SearchOperator.FullText:
                case SearchOperator.PageQuery:
                case SearchOperator.PreviousWeekdayUntil:
                case SearchOperator.VectorSearch:
                default:
                    // The listed operators and any other value fall through to a marker that keeps
                    // the operator name visible.
                    return sb.Append(prepend + "UKNOWN OPERATOR(" + parameter.Operator.ToString() + ") " + val.FormatValue()).ToString();
            }
        }

        /// <summary>
        /// Lookup values are shown by their Values collection; anything else goes straight to the
        /// FormatValue extension.
        /// </summary>
        public string FormatValue(object value)
        {
            if (value is SearchLookupValue lookupValue)
            {
                return lookupValue.Values.FormatValue();
            }

            return value.FormatValue();
        }

        private string FormatIn(object val)
        {
            if (val is IList list)
            {
                // A list renders as its items formatted one by one, passed to JoinNotNull with ",
                // " and wrapped in parentheses, so items formatted as A and B give the In word
                // followed by (A, B). A single value follows the word directly.
                return $"{Localization.SearchFullText_OperatorIn} ({list.Cast<object>().Select(FormatValue).JoinNotNull(", ")})";
            }
            return $"{Localization.SearchFullText_OperatorIn} {FormatValue(val)}";
        }

        private string FormatBetween(object val)
        {
            // Only a two-element list fills both placeholders of the localized format. Any other
            // shape falls back to the literal BETWEEN followed by the whole value.
            if (val is IList list && list.Count == 2)
            {
                return string.Format(Localization.SearchFullText_OperatorBetween, FormatValue(list[0]), FormatValue(list[1]));
            }
            return $"BETWEEN {FormatValue(val)}";
        }

        private string FormatStartsWith(bool not, object v)
        {
            if (not)
            {
                return string.Format(Localization.SearchFullText_OperatorStartsNotWith, FormatValue(v));
            }
            return string.Format(Localization.SearchFullText_OperatorStartsWith, FormatValue(v));

        }

        private string FormatContains(bool not, object v)
        {
            if (not)
            {
                return string.Format(Localization.SearchFullText_OperatorContainsNot, FormatValue(v));
            }

            return string.Format(Localization.SearchFullText_OperatorContains, FormatValue(v));
        }

        private string FormatEmpty(bool not)
        {
            if (not)
            {
                return string.Format(Localization.SearchFullText_OperatorNotEmpty);
            }
            return string.Format(Localization.SearchFullText_OperatorEmpty);
        }

        public string ToHtmlElement(string name, params string[] attributes)
        {
            // Skips null or empty attributes and prefixes each remaining one with a space, so
            // ToHtmlElement("span", "id=\"a\"", null) gives <span id="a"></span>. Attribute text
            // is inserted as given, which is why ToHtmlAttribute encodes it.
            string attrs = string.Join("", attributes.Where(a => !string.IsNullOrEmpty(a)).Select(a => " " + a));
            return $"<{name}{attrs}></{name}>";
        }

        public string ToHtmlAttribute(string name, string value, bool removeIfEmpty = false)
        {
            // An empty value either vanishes, returning null so that ToHtmlElement drops it, or is
            // kept as name=" " with a single space.
            if (string.IsNullOrEmpty(value))
            {
                if (removeIfEmpty)
                {
                    return null;
                }

                return name + "=\" \"";
            }

            // The value is HTML-encoded, so title with a<b becomes title="a&lt;b".
            // Environment.NewLine is then passed to ReplaceAll with the &#13; character reference.
            string encValue = WebUtility.HtmlEncode(value);
            encValue = encValue.ReplaceAll(Env.NewLine, "&#13;");
            return name + "=\"" + encValue + "\"";
        }

        #endregion ISearchQueryFormatter

        #region ISearchQueryFormatterInternal

        public Task<string> FormatSearchInAndBeneathUI(string itemUri, bool renderBreadcrumb = false)
        {
            // Supplies the UI's active tree node and selected element so a matching folder can be
            // named without a provider call.
            return Me.FormatSearchInAndBeneath(itemUri, UIStateService.Instance.ActiveTreeNode, Me.GetSelectedHierarchyElement(), renderBreadcrumb);
        }

        /// <summary>
        /// Read through Me so a substitute can supply the selection.
        /// </summary>
        HierarchyElement ISearchQueryFormatterInternal.GetSelectedHierarchyElement() => UIStateService.Instance.SelectedHierarchyElement;

        /// <summary>
        /// Without breadcrumb, the name comes from the tree node, then the selected element, whose
        /// URI equals itemUri exactly, and otherwise from the provider's folder item. With
        /// breadcrumb, these local matches are skipped and the provider's breadcrumb text is used.
        /// Either name fills the localized beneath format.
        /// </summary>
        async Task<string> ISearchQueryFormatterInternal.FormatSearchInAndBeneath(
            string itemUri,
            ElementTreeNodeVisual selectedTreeNode,
            HierarchyElement selectedHierarchyElement,
            bool renderBreadcrumb)
        {
            var inString = Localization.SearchFullText_Description_Beneath;

            if (!renderBreadcrumb)
            {
                if (selectedTreeNode?.Item != null && string.Equals(selectedTreeNode.Item.ItemURI, itemUri))
                {
                    return string.Format(inString, selectedTreeNode.Item.WebDavName);
                }

                if (selectedHierarchyElement != null && string.Equals(selectedHierarchyElement.ItemUri, itemUri))
                {
                    return string.Format(inString, selectedHierarchyElement.WebDavName);
                }
            }

            if (renderBreadcrumb)
            {
                HierarchyProviderResult<string> breadcrumbResult = await Provider.BreadCrumb_GetAsync(itemUri);
                if (breadcrumbResult.IsSuccess && !string.IsNullOrEmpty(breadcrumbResult.Result))
                {
                    return string.Format(inString, breadcrumbResult.Result);
                }
            }
            else
            {
                HierarchyProviderResult<TreeItem> itemResult = await Provider.FolderItem_GetWithLinksAsync(itemUri);
                if (itemResult.IsSuccess && itemResult.Result != null)
                {
                    return string.Format(inString, itemResult.Result.WebDavName);
                }
            }

            // Null signals a failed or empty lookup; FormatSearchScope replaces it with its error
            // text.
            return null;
        }
        #endregion ISearchQueryFormatterInternal

    }
}
