/*
 * Proposes the user's favorite folders and recently used folders as system targets, ignoring the
 * source properties. Favorites are collected first with a fixed score of 50, and each one needs a
 * breadcrumb lookup. Recents follow, skipping any whose breadcrumb is already listed. Without a
 * provider from Initialize, an empty array is returned.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
{
    [Export(typeof(IArchiveSuggestion))]
    [ExportMetadata("Name", "SystemSuggestion")]
    [ExportMetadata("Description", "Suggest all System Folders (favorites, recents).")]
    public partial class SystemSuggestion : IArchiveSuggestion
    {
        static readonly ILogger log = Serilog.Log.ForContext<SystemSuggestion>();

        IHierarchyProvider _provider;

        public double ScoreWeight => 1;

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateService) => _provider = provider;

        public Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> unusedSourceProperties, CancellationToken cancellationToken)
            => getTargets(cancellationToken);

        /// <summary>
        /// Any error other than cancellation is logged and the targets gathered until then are
        /// returned, so an error thrown while reading favorites also leaves out all recents.
        /// </summary>
        private async Task<ArchiveSuggestionTarget[]> getTargets(CancellationToken cancellationToken)
        {
            var targets = new List<ArchiveSuggestionTarget>();
            var provider = _provider;
            if (provider != null)
            {
                try
                {
                    // Get Folder Favorites
                    var favorites = await provider.ElementLink_GetFolderFavoritesWithLinksAsync();
                    // A failed favorites call is not treated as an error here; the method moves
                    // straight on to the recents.
                    if (favorites.IsSuccess)
                    {
                        foreach (var folder in favorites.Result.Where(a => isValidTarget(a.ItemUri)))
                        {
                            // When the breadcrumb lookup fails, VerifyCheckOutError decides what
                            // happens. A "NoAccess" outcome logs the error and skips that
                            // favorite; any other outcome throws, and the outer catch ends the
                            // whole collection. A result that is neither success nor failure is
                            // skipped silently.
                            var bResult = await provider.BreadCrumb_GetAsync(folder.ItemUri);
                            if (bResult.IsSuccess)
                            {
                                var crumb = buildOrDefault(bResult.Result, folder.ItemUri);
                                targets.Add(new ArchiveSuggestionTarget
                                {
                                    CategoryName = Localization.Archive_Favorites,
                                    TargetType = ArchiveSuggestionTargetType.System,
                                    RelativeScore = 50,
                                    Breadcrumb = crumb,
                                    ItemUri = folder.ItemUri,
                                });
                            }
                            else if (bResult.IsFailure)
                            {
                                // Breadcrumb can fail due to Access-Rights or Validate-Object violation, so we need to check
                                if (await provider.VerifyCheckOutError(bResult, null, string.Empty, null, () => "NoAccess")
                                    == "NoAccess")
                                {
                                    log.Error(bResult.Exception, "{Message}", bResult.Exception?.Message);
                                }
                                else
                                    throw bResult.Exception ?? new Exception("Failed without exception?");
                            }
                        }
                    }
                    cancellationToken.ThrowIfCancellationRequested();

                    // Get Recents Folders
                    var recentResult = await provider.ElementLink_GetRecentFoldersWithLinksAsync();
                    List<Nornenia.Unify.Common.RecentHierarchyItem> recentItems = recentResult.Result;
                    // The list is reversed in place and numbered as targets are added: the first
                    // valid recent after reversing scores 0, the next 1, and so on. A recent
                    // skipped as a duplicate does not use up a number. Because favorites score 50,
                    // the 51st added recent ties with them and only later ones outrank them.
                    recentItems.Reverse();
                    int i = 0;
                    foreach (var link in recentItems.Where(a => isValidTarget(a.ItemUri)))
                    {
                        // Duplicates are found by ordinal breadcrumb comparison against every
                        // target collected so far, favorites included.
                        if (targets.Find(t => string.Compare(t.Breadcrumb, link.Breadcrumb, StringComparison.Ordinal) == 0) == null)
                            targets.Add(new ArchiveSuggestionTarget
                            {
                                CategoryName = Localization.Archive_Recent,
                                TargetType = ArchiveSuggestionTargetType.System,
                                RelativeScore = i++,
                                Breadcrumb = buildOrDefault(link.Breadcrumb, link.ItemUri),
                                ItemUri = link.ItemUri,
                            });
                    }
                }
                catch (OperationCanceledException) { throw; }
                catch (Exception ex)
                {
                    log.Error(ex, "While trying to get recent links");
                }
            }
            return targets.ToArray();
        }

        /// <summary>
        /// If the breadcrumb cannot be built together with its item URI, the error is logged and a
        /// breadcrumb built from the text alone is returned, so the target is still added.
        /// </summary>
        private Common.BreadcrumbData buildOrDefault(string text, string itemUri)
        {
            try
            {
                return Common.BreadcrumbData.New(text, itemUri);
            }
            catch (Exception breadcrumbException)
            {
                log.Error(breadcrumbException, "Error rendering breadcrumb(path={Path}, itemURI={Uri})", text, itemUri);
                var breadcrumb = Common.BreadcrumbData.New(text);
                return breadcrumb;
            }
        }

        /// <summary>
        /// Returns null, so these targets supply no classification values.
        /// </summary>
        public Dictionary<string, object> GetClassificationValues(ArchiveSuggestionTarget selectedTarget, Nornenia.Unify.Common.ElementFormatInfo elementFormat)
        {
            return null;
        }
    }
}
