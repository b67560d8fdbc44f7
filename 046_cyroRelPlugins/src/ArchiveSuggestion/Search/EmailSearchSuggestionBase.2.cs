/*
 * Shared base for archive suggestions that turn mail addresses into a fulltext search and turn the
 * hits into folder targets. Initialize stores the provider and UI state and creates a
 * SearchHelper. Subclasses then build keywords with getEmailKeywords and call runSearch. They pass
 * the results to createTargets and finish with alignScores, all working on one targets list that
 * the subclass owns. ScoreWeight is fixed at 0.5.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Common;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.ArchiveSuggestion.Search
{
    public abstract class EmailSearchSuggestionBase : API.Plugins.IArchiveSuggestion
    {
        protected ISearchHelper _searchHelper;
        protected IHierarchyProvider _provider;
        protected IUIStateService _UIStateInstance;

        public double ScoreWeight { get { return 0.5; } }

        public void Initialize(API.IHierarchyProvider provider, API.IUIStateService UIStateInstance)
        {
            _provider = provider;
            // The lambda reads _provider at call time, so the helper always sees the field's
            // current value.
            _searchHelper = new SearchHelper(() => _provider);
            _UIStateInstance = UIStateInstance;
        }

        public abstract Task<API.Plugins.ArchiveSuggestionTarget[]> GetTargets
            (Dictionary<string, object> sourceProperties, CancellationToken cancellationToken);

        protected bool isSentFolder(IDictionary<string, object> sourceProperties)
        {
            return CommonSourceProperties.IsSet(sourceProperties, "Mail.IsFolderSentMail");
        }

        protected IEnumerable<string> getEmailKeywords(string email)
        {
            if (String.IsNullOrEmpty(email))
            {
                yield break;
            }

            yield return email;

            string[] parts = email.Split('@');
            if (parts.Length == 2)
            {
                yield return parts[1];
            }
        }

        protected async Task<List<SearchResultItem>> runSearch(List<string> keywords)
        {
            // Null stands for "no search"; createTargets returns immediately on null results.
            if (keywords.Count == 0)
            {
                return null;
            }

            // The scope wraps the await, so its timing covers the wait for the search.
            using (new PerfLogScope(null, "RunSearch() waiting..."))
            {
                // Duplicate keywords are dropped and the rest joined by spaces into a single query
                // string.
                string search = String.Join(" ", keywords.Distinct());
                return await _searchHelper.RunSearch(search, _UIStateInstance);
            }
        }

        protected void createTargets(List<SearchResultItem> searchResults, List<API.Plugins.ArchiveSuggestionTarget> targets, ILog log
            , Func<string> singleReasonFormatter, Func<int, string> multiReasonFormatter, CancellationToken cancellationToken)
        {
            if (searchResults == null)
            {
                return;
            }

            foreach (SearchResultItem searchResultItem in searchResults)
            {
                // Cancellation is checked once per result item.
                cancellationToken.ThrowIfCancellationRequested();

                string breadcrumb = searchResultItem.Breadcrumb;
                string itemUri = searchResultItem.ItemUri;

                ItemURI uri = null;
                // Items whose URI fails to parse are logged and skipped, so one bad hit does not
                // stop the others.
                try
                {
                    uri = new ItemURI(itemUri);
                }
                catch (Exception ex)
                {
                    log.Exception(ex);
                    continue;
                }

                // For URIs with an Eid, the breadcrumb is cut at its last '/', e.g.
                // "Projects/A/mail" becomes "Projects/A", so hits on items count toward their
                // folder.
                if (uri.HasEid)
                {
                    breadcrumb = breadcrumb.Substring(0, breadcrumb.LastIndexOf('/'));
                }

                itemUri = uri.ShortItemUrl;

                // Hits in the same breadcrumb (ordinal compare) merge into one target. Its score
                // counts the hits, and its reason is rebuilt by multiReasonFormatter with the new
                // count.
                var target = targets.Find(t =>
                    String.Compare(t.Breadcrumb, breadcrumb, StringComparison.Ordinal) == 0);
                if (target == null)
                {
                    targets.Add(new API.Plugins.ArchiveSuggestionTarget
                    {
                        TargetType = API.Plugins.ArchiveSuggestionTargetType.Directory,
                        RelativeScore = 1,
                        ItemUri = itemUri,
                        Breadcrumb = BreadcrumbData.New(breadcrumb, itemUri),
                        Reason = singleReasonFormatter()
                    });
                }
                else
                {
                    target.RelativeScore++;
                    target.Reason = multiReasonFormatter(target.RelativeScore);
                }
            }
        }

        protected void alignScores(List<API.Plugins.ArchiveSuggestionTarget> targets)
        {
            // An empty list returns early, because Max throws on an empty sequence.
            if (targets.Count == 0)
            {
                return;
            }

            int maxScore = targets.Max(t => t.RelativeScore);
            foreach (var t in targets)
            {
                // Example: counts 4, 2 and 1 become 100, 50 and 25.
                t.RelativeScore = (int)Math.Round((decimal)((float)t.RelativeScore / maxScore) * 100);
            }
        }

    }
}
