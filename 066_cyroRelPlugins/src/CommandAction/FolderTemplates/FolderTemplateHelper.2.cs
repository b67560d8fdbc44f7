/*
 * Loads folder templates for the site and hierarchy of the currently selected hierarchy element,
 * and reports whether the new or old template API should be used. The API choice comes from a
 * command-line argument or environment variable. The first value read is kept so that later reads
 * can warn when it changes. The new path passes a site-and-hierarchy filter to the provider and
 * turns the result status into an array or an exception. The old path gets templates through a UI
 * loader and filters them locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Utils;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.CommonItemURI;
using log4net;
using Nornenia.Unify.Common;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.FolderTemplates;

public static class FolderTemplateHelper
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(FolderTemplateHelper));
    /// <summary>
    /// Null until the property is first read, then holds that first value for the rest of the
    /// process; later reads compare against it.
    /// </summary>
    private static bool? _lastNewFolderTemplateApi;

    public static bool NewFolderTemplateApi
    {
        get
        {
            // The setting is read again on every access, so a change takes effect at once and only
            // triggers the warning.
            bool current = GetNewFolderTemplateApi();

            if (_lastNewFolderTemplateApi != null)
            {
                // check if the setting changed while the process was running
                if (_lastNewFolderTemplateApi != current)
                    _log.Warn($"The {nameof(NewFolderTemplateApi)} setting have been changed to {current} - a restart of the client is recommended!");
            }
            else
                _lastNewFolderTemplateApi = current;

            return current;
        }
    }

    private static bool GetNewFolderTemplateApi()
    {
        // A missing setting becomes an empty string, which falls through to the default case.
        string api = CommonHelper.GetCommandLineArgumentOrEnvironment("FolderTemplateApi", null, new cyroRel.Common.LogWrapper(_log))?.ToUpperInvariant() ?? string.Empty;
        switch (api)
        {
            case "NEW":
                return true;
            case "OLD":
                return false;
            // Any value other than NEW or OLD, including an absent setting, selects the new API.
            default:
                return true;
        }
    }

    public static async Task<string[]> GetNewFolderTemplateNamesForSameSiteAndHierarchy(IUIStateService uiStateInstance, IHierarchyProvider provider, FolderTemplateReadBackSettings readBack)
    {
        return (await GetFolderTemplatesForSameSiteAndHierarchy(uiStateInstance, provider, readBack)).Select(a => a.Name).ToArray();
    }

    public static async Task<FolderTemplate[]> GetFolderTemplatesForSameSiteAndHierarchy(IUIStateService uiStateInstance, IHierarchyProvider provider, FolderTemplateReadBackSettings readBack)
    {
        ItemURI uri = uiStateInstance?.SelectedHierarchyElement?.ItemUri.ToItemURIOrDefault();
        int siteId = uri.GetSiteIdOriginal();
        int hierarchyId = uri.GetHierarchyIdOriginal();
        // The filter is built with default read-back settings and then given the caller's
        // settings, so readBack controls what is read back.
        var filter = FolderTemplateFilter.ForSameSiteAndHierarchy(siteId, hierarchyId, default(FolderTemplateReadBackSettings));
        filter.ReadBack = readBack;
        var result = await provider.GetFolderTemplates(filter);
        if (result.OperationResult != HierarchyProviderOperationResult.Success)
            throw result.Exception;

        switch (result.Result.Status)
        {
            case FolderTemplateResultStatus.Empty:
                return Array.Empty<FolderTemplate>();
            case FolderTemplateResultStatus.Success:
                // A successful status with null Templates gives an empty array rather than null.
                return result.Result.Templates?.ToArray() ?? Array.Empty<FolderTemplate>();
            default:
                throw new Exception($"Could not read tempaltes for SiteID={siteId.FormatValue()} and HierarchyID{hierarchyId.FormatValue()}. Status={result.Result.Status}");
        }
    }

    [Obsolete("old FolderTemplates!")]
    public static (IFolderTemplateCurrentElementScope, List<FolderTemplate>, string[]) GetOldFolderTemplateNamesForSameSiteAndHierarchy(IUIStateService uiStateInstance, IHierarchyProvider provider, IUIFolderTemplateLoader uiLoader, IFolderTemplateUtils folderTemplateUtils, Window owner)
    {
        FolderTemplateCurrentElementScope currentScope = new FolderTemplateCurrentElementScope(uiStateInstance, provider);
        List<FolderTemplate> templates = uiLoader.GetTemplates(currentScope, owner);
        // If the loader returns null, the names become an empty array but the returned template
        // list stays null.
        FolderTemplate[] folderTemplatesSameSiteAndHierarchy = templates?.Where(a => folderTemplateUtils.IsSameSiteAndHierarchy(a, currentScope)).ToArray();
        return (currentScope, templates, folderTemplatesSameSiteAndHierarchy?.Select(a => a.Name).ToArray() ?? Array.Empty<string>());
    }
}
