/*
 * Suggests archive folders by testing user-defined keyword rules against a mail's source
 * properties. Initialize loads the rules once from the provider's user custom data stored under
 * "ArchiveRules", deserialized from bytes, into the _matchDefinitions field. GetTargets reads that
 * field, so it depends on Initialize having run first. Each rule holds regex patterns, and each
 * pattern is tried against a comma-separated list of property names. A rule fires when all of its
 * patterns matched (AND) or at least one matched (OR). Firing rules become directory targets
 * grouped by breadcrumb, and their scores are scaled so the best target gets 100.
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
using log4net;

namespace cyroRel.Plugins.ArchiveSuggestion.Match
{

    [Export(typeof(IArchiveSuggestion))]
    [ExportMetadata("Name", "MatchSuggestion")]
    [ExportMetadata("Description", "Suggest folders based on predefined keyword matches.")]
    public class MatchSuggestion : IArchiveSuggestion
    {
        private IHierarchyProvider _provider;
        private List<ArchiveSuggestionMatchDefinition> _matchDefinitions;
        public double ScoreWeight => 1.0;

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateService)
        {
            _provider = provider;
            try
            {
                // The list is assigned before the load, so if the provider call or deserialization
                // throws, or no data comes back, GetTargets sees zero rules instead of null.
                _matchDefinitions = new List<ArchiveSuggestionMatchDefinition>();
                // RunSync blocks until the async settings read finishes, because Initialize itself
                // is synchronous.
                var result = AsyncHelpers.RunSync(() => _provider.Setting_GetUserCustomDataAsync("ArchiveRules"));
                // Only an OK result with a non-null payload replaces the empty list; any other
                // result keeps zero rules.
                if (result.OperationResult == HierarchyProviderOperationResult.OK)
                {
                    if (result.Result != null)
                    {
                        _matchDefinitions = Storage.DeserializeByte<List<ArchiveSuggestionMatchDefinition>>(result.Result);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so an unreadable rule blob leaves the
                // plugin with whatever list it had, without failing initialization.
                Log.Error("While trying to initialize the MatchSuggestion Rules", ex);
            }
        }

        public async Task<ArchiveSuggestionTarget[]> GetTargets
            (Dictionary<string, object> readOnlySourceProperties, CancellationToken cancellationToken)
        {
            // Holds one target per distinct breadcrumb. The list is returned even when an error
            // ends the loop early.
            var targets = new List<ArchiveSuggestionTarget>();

            try
            {
                foreach (var matchDefinition in _matchDefinitions)
                {
                    // Counts how many patterns of this rule matched at least one property. Each
                    // pattern adds at most one.
                    var matchCount = 0;
                    // Cancellation is checked once per rule, so it takes effect between rules, not
                    // inside one.
                    cancellationToken.ThrowIfCancellationRequested();

                    foreach (var m in matchDefinition.Matches)
                    {
                        // A new case-insensitive, culture-invariant regex is built for every
                        // pattern on every call. If the pattern is invalid, its exception is
                        // caught below and ends the whole loop.
                        var regex = new Regex(m.Pattern, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
                        System.Text.RegularExpressions.Match match = null;

                        // Names are split on commas without trimming, so a name's spaces are part
                        // of the key that is looked up.
                        var properties = m.MatchProperties.Split(',');
                        foreach (var property in properties)
                        {
                            // Stops at the first property that matched. A failed result from one
                            // property is overwritten by the next property's result.
                            if (match != null && match.Success)
                            {
                                break;
                            }
                            // Properties missing from the dictionary, or a null dictionary, simply
                            // leave this pattern unmatched.
                            if (readOnlySourceProperties != null && readOnlySourceProperties.TryGetValue(property, out object propValue))
                            {
                                match = regex.Match(propValue.ToString());
                            }
                        }

                        if (match != null && match.Success)
                        {
                            matchCount++;
                        }
                    }

                    // Example: with three patterns and two matches, AND fails (2 ≠ 3) and OR fires
                    // (2 > 0). An AND rule with no patterns fires, since 0 equals 0.
                    if ((matchDefinition.MatchOperand == ArchiveSuggestionMatchOperand.AND && matchCount == matchDefinition.Matches.Count)
                        || (matchDefinition.MatchOperand == ArchiveSuggestionMatchOperand.OR && matchCount > 0))
                    {
                        // Breadcrumbs are compared ordinally, so several rules that point at the
                        // same folder share one target.
                        var target = targets.Find(t =>
                           String.Compare(t.Breadcrumb, matchDefinition.Breadcrumb, StringComparison.Ordinal) == 0);
                        if (target == null)
                        {
                            target = new ArchiveSuggestionTarget
                            {
                                CategoryName = Localization.Archive_Match,
                                TargetType = ArchiveSuggestionTargetType.Directory,
                                RelativeScore = 1,
                                ItemUri = matchDefinition.ItemUri,
                                Breadcrumb = BreadcrumbData.New(matchDefinition.Breadcrumb, matchDefinition.ItemUri),
                                Reason = string.Format(Localization.Archive_MatchSuggestion, matchDefinition.Name)
                            };
                            targets.Add(target);
                        }
                        else
                        {
                            // Each further rule that hits the same breadcrumb adds one point.
                            target.RelativeScore++;
                        }
                    }
                }

                if (targets.Count > 0)
                {
                    // normalize to 100 is Score 1 Target
                    var maxScore = targets.Max(x => x.RelativeScore);
                    foreach (var target in targets)
                    {
                        // Example: raw scores 3 and 1 with a max of 3 give 3/3·100 = 100 and
                        // 1/3·100 = 33.33, rounded to 33. The max is at least 1, so there is no
                        // division by zero.
                        target.RelativeScore = (int)Math.Round((decimal)((float)target.RelativeScore / (float)maxScore) * 100);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown to the caller. Every other error is logged below, and
                // the targets collected so far are returned.
                throw;
            }
            catch (Exception ex)
            {
                Log.Error("While trying to use algorithm", ex);
            }

            // This is the only await, so all the matching above runs synchronously on the caller's
            // thread; the yield only makes completion asynchronous.
            await Task.Yield();

            return targets.ToArray();
        }

        // Logging
        private static readonly ILog Log = LogManager
            .GetLogger(typeof(MatchSuggestion));

    }

}
