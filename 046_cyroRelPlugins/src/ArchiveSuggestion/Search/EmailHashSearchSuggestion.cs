/*
 * Suggests archive folders where messages of the same conversation were already stored. It reads
 * the conversation index from the source properties and runs a hash search through a SearchHelper.
 * Each hit's breadcrumb becomes a target: hits that share a breadcrumb are merged and counted, and
 * the counts are then scaled so the most frequent folder scores 100. Initialize must run before
 * GetTargets, because the search helper is created there.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Plugins.ArchiveSuggestion.Search
{
    [Export(typeof(IArchiveSuggestion))]
    [ExportMetadata("Name", "EmailHashSearchSuggestion")]
    [ExportMetadata("Description", "Runs a Fulltext search on the email hash (Conversion) and returns folder suggestions where the same thread has already been saved.")]
    [ExportMetadata("DefaultScoreWeight", "1")]
    public class EmailHashSearchSuggestion : IArchiveSuggestion
    {
        static readonly ILogger log = Serilog.Log.ForContext<EmailHashSearchSuggestion>();

        IHierarchyProvider _provider;
        ISearchHelper _searchHelper;
        IUIStateService _UIStateInstance;

        public double ScoreWeight => 1;

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            _provider = provider;
            // The lambda reads _provider each time the helper calls it, not when the helper is
            // built.
            _searchHelper = new SearchHelper(() => _provider);
            _UIStateInstance = UIStateInstance;
        }

        /// <summary>
        /// Returns null when there are no properties, no conversation index, or an index that is
        /// not a non-empty string; otherwise it returns an array, which is empty if the search
        /// found nothing. Errors other than cancellation are logged and the targets gathered so far
        /// are returned; if normalization was not reached, those still carry raw hit counts.
        /// </summary>
        public async Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties, CancellationToken cancellationToken)
        {
            if (sourceProperties == null)
                return null;
            if (!sourceProperties.TryGetValue(CommonSourceProperties._Mail.ConversationIndex, out var hashValue))
                return null;

            var targets = new List<ArchiveSuggestionTarget>();
            try
            {
                if (!(hashValue is string hash) || string.IsNullOrEmpty(hash))
                    return null;

                var suggestionResults = await runHashSearch(hash);
                if (suggestionResults != null && suggestionResults.Count > 0)
                {
                    foreach (var suggestion in suggestionResults)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        var breadcrumb = suggestion.Breadcrumb;
                        var itemUri = suggestion.ItemUri;
                        ItemURI uri = null;
                        // A hit whose ItemUri cannot be parsed is logged and skipped rather than
                        // aborting the whole result.
                        try
                        {
                            uri = new ItemURI(itemUri);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex, "Error occurred");
                            continue;
                        }
                        // When the URI has an element id, the breadcrumb is cut at its last '/'
                        // and loses its final segment, e.g. "Root/Projects/Mail" becomes
                        // "Root/Projects", so hits in the same folder group together.
                        if (uri.HasEid)
                            breadcrumb = breadcrumb?.Substring(0, breadcrumb.LastIndexOf('/'));
                        itemUri = uri.ShortItemUrl;
                        // Targets are keyed by breadcrumb with an ordinal, case-sensitive
                        // comparison; a repeat only raises the existing target's score by one and
                        // keeps the first hit's ItemUri.
                        var existing = targets.Find(t => string.Compare(t.Breadcrumb, breadcrumb, StringComparison.Ordinal) == 0);
                        if (existing == null)
                            targets.Add(new ArchiveSuggestionTarget
                            {
                                CategoryName = Localization.Archive_Conversation,
                                TargetType = default(ArchiveSuggestionTargetType),
                                RelativeScore = 1,
                                ItemUri = itemUri,
                                Breadcrumb = BreadcrumbData.New(breadcrumb, itemUri),
                                Reason = Localization.Archive_EmailHashSearchSuggestion,
                            });
                        else
                            existing.RelativeScore++;
                    }

                    // Scales each count against the highest: counts 3 and 1 give 100 and 33.
                    // Math.Round on a decimal rounds halves to even, so a count of 1 against a
                    // maximum of 8 (12.5) becomes 12.
                    int maxScore = targets.Max(t => t.RelativeScore);
                    foreach (var target in targets)
                        target.RelativeScore = (int)Math.Round((decimal)((float)target.RelativeScore / maxScore) * 100);
                }
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception ex)
            {
                log.Error(ex, "While trying to use algorithm");
            }
            return targets.ToArray();
        }

        /// <summary>
        /// Returns null for an empty hash; otherwise it awaits the helper's search inside a
        /// PerfLogScope, so the scope spans the wait and is disposed once the search finishes.
        /// </summary>
        protected async Task<List<SearchResultItem>> runHashSearch(string hash)
        {
            if (string.IsNullOrEmpty(hash)) return null;

            using (new PerfLogScope(null, "RunHashSearch() waiting...", nameof(runHashSearch)))
            {
                return await _searchHelper.RunHashSearch(hash, _UIStateInstance);
            }
        }
    }

}
