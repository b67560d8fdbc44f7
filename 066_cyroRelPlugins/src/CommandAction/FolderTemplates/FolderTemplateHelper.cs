/*
 * Picks between two ways of reading folder templates and loads the templates for the site and
 * hierarchy of the currently selected element. A command-line argument or environment setting
 * chooses the API, and the first value read is cached so later changes can be logged. The newer
 * path builds a filter from the selected item's URI, asks the provider for matching templates, and
 * turns the result status into an array or an exception. The older, obsolete path loads templates
 * through a UI loader and keeps only those in the same site and hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Utils;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.CommonItemURI;
using CommonHelper = Nornenia.Unify.Common.CommonHelper;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    public static class FolderTemplateHelper
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext(typeof(FolderTemplateHelper));
        /// <summary>
        /// Stays null until NewFolderTemplateApi is first read, then holds that first value.
        /// </summary>
        private static bool? _lastNewFolderTemplateApi;

        /// <summary>
        /// Whether to use the new API to retrieve folder templates.
        /// </summary>
        public static bool NewFolderTemplateApi
        {
            get
            {
                var newFolderTemplateApi = GetNewFolderTemplateApi();
                // The cache is never overwritten after a change, so each later read that differs
                // from the first value logs the warning again. Example: first read true is stored;
                // if the setting becomes OLD, every read returns false and warns.
                if (_lastNewFolderTemplateApi != null && _lastNewFolderTemplateApi != newFolderTemplateApi)
                {
                    _log.Warning("The NewFolderTemplateApi setting have been changed to {NewValue} - a restart of the client is recommended!", newFolderTemplateApi);
                }
                else
                {
                    _lastNewFolderTemplateApi = newFolderTemplateApi;
                }

                return newFolderTemplateApi;
            }
        }

        private static bool GetNewFolderTemplateApi()
        {
            // The comparison ignores case, so "old" becomes "OLD" and gives false. A missing
            // setting becomes an empty string and, like any unknown value, falls to the default.
            string choice = (CommonHelper.GetCommandLineArgumentOrEnvironment("FolderTemplateApi", logger: _log)?.ToUpperInvariant()) ?? string.Empty;
            switch (choice)
            {
                case "NEW": return true;
                case "OLD": return false;
                default: return true; // Default to new API
            }
        }

        public static async Task<string[]> GetNewFolderTemplateNamesForSameSiteAndHierarchy(IUIStateService uiStateInstance, IHierarchyProvider provider, FolderTemplateReadBackSettings readBack)
        {
            var templates = await GetFolderTemplatesForSameSiteAndHierarchy(uiStateInstance, provider, readBack);
            // Names come back in the same order as the templates, and any exception from the
            // loader passes through unchanged.
            return templates.Select(a => a.Name).ToArray();
        }

        public static async Task<cyroRel.Common.FolderTemplates.FolderTemplate[]> GetFolderTemplatesForSameSiteAndHierarchy(IUIStateService uiStateInstance, IHierarchyProvider provider, FolderTemplateReadBackSettings readBack)
        {
            // The null-conditional chain leaves uri null when there is no UI state or no selected
            // element.
            var uri = uiStateInstance?.SelectedHierarchyElement?.ItemUri.ToItemURIOrDefault();
            int SiteID = uri.GetSiteIdOriginal();
            int HierarchyID = uri.GetHierarchyIdOriginal();
            var filter = FolderTemplateFilter.ForSameSiteAndHierarchy(SiteID, HierarchyID);
            // ReadBack is set on the filter before the request, so it travels with the same query.
            filter.ReadBack = readBack;
            var result = await provider.GetFolderTemplates(filter);
            // A failed provider result is turned back into an exception by rethrowing the one it
            // carries.
            if (result.IsFailure)
            {
                throw result.Exception;
            }

            switch (result.Result.Status)
            {
                case FolderTemplateResultStatus.NotFound:
                    // The provider should not throw but return no templates.
                    return Array.Empty<cyroRel.Common.FolderTemplates.FolderTemplate>();
                case FolderTemplateResultStatus.Read:
                    // A Read status with a null template list also yields an empty array.
                    return result.Result.Templates?.ToArray() ?? Array.Empty<cyroRel.Common.FolderTemplates.FolderTemplate>();
                default:
                    // Any status other than NotFound or Read is treated as an error.
                    throw new Exception($"Could not read tempaltes for SiteID={SiteID.FormatValue()} and HierarchyID{HierarchyID.FormatValue()}. Status={result.Result.Status}");
            }
        }
#pragma warning disable 618
        [Obsolete("old FolderTemplates!")]
        public static (IFolderTemplateCurrentElementScope CurrentElementScope, List<FolderTemplate> Templates, string[] SameHierarchyTemplates) GetOldFolderTemplateNamesForSameSiteAndHierarchy(IUIStateService uiStateInstance, IHierarchyProvider provider, IUIFolderTemplateLoader uiLoader, IFolderTemplateUtils folderTemplateUtils, Window owner)
        {
            var folderTemplateCurrentElementScope = new FolderTemplateCurrentElementScope(uiStateInstance, provider);
            var frameratesResult = uiLoader.GetTemplates(folderTemplateCurrentElementScope, owner);
            // If the loader returns null, the filtered array and the returned names are also null.
            var frameratesResult2 = frameratesResult?.Where(a => folderTemplateUtils.IsSameSiteAndHierarchy(a, folderTemplateCurrentElementScope)).ToArray();
            // Returns the scope, the full unfiltered template list, and the names of only the
            // same-site-and-hierarchy templates.
            return (folderTemplateCurrentElementScope, frameratesResult, frameratesResult2?.Select(a => a.Name).ToArray());
        }
#pragma warning restore 618
    }
}
