/*
 * Provides shared plumbing for suggestions that search for a saved email's addresses. Initialize
 * stores the provider and UI state and builds a search helper. Derived classes implement
 * GetTargets by combining the helpers in order. getEmailKeywords turns an address into search
 * terms, and runSearch runs them as one query. createTargets groups the hits into targets by
 * breadcrumb with a hit count, and alignScores rescales those counts to 0-100. Initialize must run
 * before runSearch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.ArchiveSuggestion.Search
{
    /// <summary>
    /// Base class for Search suggestion based when e-Mail is saved to Archive
    /// </summary>
    public abstract class EmailSearchSuggestionBase : IArchiveSuggestion
    {
        #region vars
        protected ISearchHelper _searchHelper;
        protected IHierarchyProvider _provider;
        protected IUIStateService _UIStateInstance;
        #endregion

        public abstract Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties, CancellationToken cancellationToken);
        public double ScoreWeight => 0.5;

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            _provider = provider;
            // The lambda reads the field on each use, so it sees the provider set by the latest
            // Initialize.
            _searchHelper = new SearchHelper(() => _provider);
            _UIStateInstance = UIStateInstance;
        }

        #region helpers
        /// <summary>
        /// True only when the source properties flag the mail as coming from a sent-mail folder.
        /// </summary>
        protected bool isSentFolder(IDictionary<string, object> sourceProperties)
            => CommonSourceProperties.IsSet(sourceProperties, "Mail.IsFolderSentMail");

        protected IEnumerable<string> getEmailKeywords(string email)
        {
            if (email == null || string.IsNullOrEmpty(email))
                yield break;

            // because search does not work well with email @ we will split and search each part

            yield return email;

            string[] parts = email.Split('@');
            if (parts.Length == 2)
                yield return parts[1];
        }

        protected async Task<List<Nornenia.Unify.Common.SearchResultItem>> runSearch(List<string> keywords)
        {
            // Returns null rather than an empty list; createTargets treats null as no results.
            if (keywords.Count == 0)
                return null;

            // Duplicate keywords are dropped, the rest are joined with spaces into one query, and
            // the wait is timed by the perf scope.
            using (new PerfLogScope(null, "RunSearch() waiting...", "runSearch"))
                return await _searchHelper.RunSearch(string.Join(" ", keywords.Distinct()), _UIStateInstance);
        }

        protected void createTargets(List<Nornenia.Unify.Common.SearchResultItem> searchResults, List<ArchiveSuggestionTarget> targets, Serilog.ILogger log,
                        Func<string> singleReasonFormatter, Func<int, string> multiReasonFormatter, CancellationToken cancellationToken)
        {
            // add suggestions
            if (searchResults == null)
                return;

            foreach (var searchResult in searchResults)
            {
                // Cancellation is checked before each result and throws out of the loop.
                cancellationToken.ThrowIfCancellationRequested();

                // find in Targets

                string breadcrumb = searchResult.Breadcrumb;
                string itemUri = searchResult.ItemUri;
                ItemURI parsedItemUri = null;

                // An ItemUri that cannot be parsed is logged and its result is skipped.
                try
                {
                    parsedItemUri = new ItemURI(itemUri);
                }
                catch (Exception ex)
                {
                    log.Error(ex, "Error occurred");
                    continue;
                }

                // When the URI has an Eid, the breadcrumb is cut at its last slash, so "A/B/mail"
                // is grouped under "A/B".
                if (parsedItemUri.HasEid)
                {
                    // get parent element eith last /.
                    breadcrumb = breadcrumb?.Substring(0, breadcrumb.LastIndexOf('/'));
                }

                // use ShortItemUrl!!!
                itemUri = parsedItemUri.ShortItemUrl;
                // The targets are keyed by the breadcrumb, and the stored ItemUri is the short
                // form.
                ArchiveSuggestionTarget target = targets.Find((t) => string.Compare((string)t.Breadcrumb, breadcrumb, StringComparison.Ordinal) == 0);

                // add new
                if (target == null)
                {
                    // A new target starts at score 1 with the single-hit reason and no
                    // CategoryName.
                    targets.Add(new ArchiveSuggestionTarget()
                    {
                        TargetType = ArchiveSuggestionTargetType.Suggested,
                        RelativeScore = 1,
                        ItemUri = itemUri,
                        Breadcrumb = BreadcrumbData.New(breadcrumb,
                                                itemUri, null, null, Nornenia.Unify.Common.HierarchySiteType.All),
                        Reason = singleReasonFormatter()
                    });
                }
                else
                {
                    // increase!
                    target.RelativeScore++;
                    // The reason is rebuilt with the new count, so a third hit calls
                    // multiReasonFormatter(3).
                    target.Reason = multiReasonFormatter(target.RelativeScore);
                }
            }
        }

        /// <summary>
        /// Uses the same scaling as MatchSuggestion: counts of 2 and 5 become 40 and 100.
        /// </summary>
        protected void alignScores(List<ArchiveSuggestionTarget> targets)
        {
            // align for 0-100

            if (targets.Count == 0)
                return;
            
            // get max value
            int max = targets.Max((ArchiveSuggestionTarget t) => t.RelativeScore);

            foreach (ArchiveSuggestionTarget target in targets)
                target.RelativeScore = (int)Math.Round((decimal)(target.RelativeScore / (float)max) * 100);
        }
        #endregion
    }
}
