/*
 * Suggests archive targets from user-defined keyword rules. Initialize loads the rule list once
 * from the provider's stored "ArchiveRules" data. GetTargets then checks each rule's regex
 * patterns against named source properties. A rule with the OR operand needs one pattern to hit,
 * and a rule with AND needs all of them. Rules that pass become targets grouped by breadcrumb, and
 * the scores are then scaled to 0-100. If Initialize has not run, the rule list is null and
 * GetTargets returns an empty array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Plugins.ArchiveSuggestion.Match
{
    [Export(typeof(IArchiveSuggestion))]
    [ExportMetadata("Name", "MatchSuggestion")]
    [ExportMetadata("Description", "Suggest folders based on predefined keyword matches.")]
    public class MatchSuggestion : IArchiveSuggestion
    {
        #region R/O properties
        /// <summary>
        /// Fixed weight, twice the 0.5 used by EmailSearchSuggestionBase.
        /// </summary>
        public double ScoreWeight => 1.0;
        static readonly ILogger log = Log.ForContext<MatchSuggestion>();
        #endregion

        #region vars
        private IHierarchyProvider _provider;
        private List<ArchiveSuggestionMatchDefinition> _matchDefinitions;
        #endregion

        #region Initialize
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateService)
        {
            _provider = provider;
            try
            {
                // The empty list is assigned first, so if the fetch fails or returns no data,
                // GetTargets still has a non-null list.
                _matchDefinitions = new List<ArchiveSuggestionMatchDefinition>();
                // login to the API and get ArchiveRules
                IHierarchyProvider hierarchyProvider = _provider;
                // Blocks on the async call until the stored bytes arrive.
                HierarchyProviderResult<byte[]> task = AsyncHelpers.RunSync(() => hierarchyProvider.Setting_GetUserCustomDataAsync("ArchiveRules"));
                if (task.IsSuccess && task.Result != null)
                    _matchDefinitions = Storage.DeserializeByte<List<ArchiveSuggestionMatchDefinition>>(task.Result);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, leaving the empty list in place.
                log.Error(ex, "While trying to initialize the MatchSuggestion Rules");
            }
        }
        #endregion

        #region GetTargets
        public async Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> readOnlySourceProperties, CancellationToken cancellationToken)
        {
            List<ArchiveSuggestionTarget> targets = new List<ArchiveSuggestionTarget>();

            try
            {
                if (_matchDefinitions != null)
                    foreach (ArchiveSuggestionMatchDefinition matchDefinition in _matchDefinitions)
                    {
                        // Counts the patterns of this rule that matched at least one of their
                        // listed properties.
                        int matchCount = 0;

                        cancellationToken.ThrowIfCancellationRequested();

                        if (matchDefinition.Matches != null)
                            foreach (ArchiveSuggestionPatternDefinition match in matchDefinition.Matches)
                            {
                                if (match.Pattern != null && match.MatchProperties != null)
                                {
                                    // A new case-insensitive, culture-invariant regex is built for
                                    // every pattern on every call.
                                    Regex matchRegex = new Regex(match.Pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                                    System.Text.RegularExpressions.Match rxMatchResult = null;

                                    // MatchProperties holds comma-separated property names, used
                                    // as-is without trimming.
                                    foreach (var mkproptotest in match.MatchProperties.Split(','))
                                    {
                                        // Stops at the first property whose value matched, so one
                                        // hit per pattern is enough.
                                        if (rxMatchResult != null && rxMatchResult.Success)
                                            break;

                                        // Missing properties are skipped, and values are turned
                                        // into text through string interpolation.
                                        if (readOnlySourceProperties != null &&
                                            readOnlySourceProperties.TryGetValue(mkproptotest, out object valueToTest))
                                            rxMatchResult = matchRegex.Match($"{valueToTest}");
                                    }
                                    if (rxMatchResult != null && rxMatchResult.Success)
                                        matchCount++;
                                }
                            }

                        // test succeed?
                        bool hasAnyMatched = matchDefinition.MatchOperand == ArchiveSuggestionMatchOperand.OR &&
                                             (matchCount > 0);

                        // With three patterns of which two match, OR passes and AND fails; a null
                        // Matches list never satisfies AND, and any other operand value never
                        // yields a target.
                        bool hasAllMatched = matchDefinition.MatchOperand == ArchiveSuggestionMatchOperand.AND &&
                                             (matchCount == matchDefinition.Matches?.Count);

                        if (!hasAnyMatched && !hasAllMatched)
                            continue;

                        // add target
                        ArchiveSuggestionTarget target = targets.Find((t) => string.Compare((string)t.Breadcrumb, matchDefinition.Breadcrumb, StringComparison.Ordinal) == 0);

                        if (target == null)
                        {
                            // The first matching rule for a breadcrumb sets the ItemUri and the
                            // Reason.
                            target = new ArchiveSuggestionTarget()
                            {
                                CategoryName = Localization.Archive_Match,
                                TargetType = ArchiveSuggestionTargetType.Suggested,
                                RelativeScore = 1,
                                ItemUri = matchDefinition.ItemUri,
                                Breadcrumb = BreadcrumbData.New(matchDefinition.Breadcrumb,
                                                        matchDefinition.ItemUri, null, null, HierarchySiteType.All),
                                Reason = string.Format(Localization.Archive_MatchSuggestion, matchDefinition.Name),
                            };
                            targets.Add(target);
                        }
                        else
                            target.RelativeScore++;
                    }
                // align for 0-100
                if (targets.Count > 0)
                {
                    // get max value
                    int max = targets.Max((ArchiveSuggestionTarget t) => t.RelativeScore);

                    // Scores of 1, 2 and 4 give max 4 and become 25, 50 and 100.
                    foreach (ArchiveSuggestionTarget target in targets)
                        target.RelativeScore = (int)Math.Round((decimal)(target.RelativeScore / (float)max) * 100);
                }
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception ex)
            {
                // Other errors are logged, and whatever targets were built so far are returned,
                // possibly unscaled.
                log.Error(ex, "While trying to use algorithm");
            }

            // Yields once so the otherwise synchronous work completes asynchronously for the
            // caller.
            await Task.Yield();
            return targets.ToArray();
        }
        #endregion
    }
}
