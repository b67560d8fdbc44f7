/*
 * Loads and saves folder template lists through the injected utility object. Each operation has a
 * legacy overload that ignores its scope argument and sorts the list, and a scoped overload that
 * passes the scope straight through. Both load overloads turn a null result into an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.API.FolderTemplates
{
    [Obsolete("old FolderTemplates!")]
    public class FolderTemplateLoader : IFolderTemplateLoader
    {
        protected static readonly ILog _log = LogManager.GetLogger(
            "cyroRel.API.FolderTemplates.FolderTemplateLoader");

        private readonly IFolderTemplateUtils _folderTemplateUtils;

        [Obsolete("old FolderTemplates!")]
        public FolderTemplateLoader(IFolderTemplateUtils folderTemplateUtils)
        {
            // Rejects a null utility here, so the other methods can call it without checking.
            _folderTemplateUtils = folderTemplateUtils ?? throw new ArgumentNullException("folderTemplateUtils");
        }

        [Obsolete("old FolderTemplates! old API!")]
        public async Task<List<FolderTemplate>> GetTemplates(IFolderTemplateCurrentElementScope unusedInfos)
        {
            // A null result becomes an empty list before sorting, so callers of this overload
            // never receive null.
            return sortTemplates(await _folderTemplateUtils.GetTemplates() ?? new List<FolderTemplate>());
        }

        public async Task<List<FolderTemplate>> GetTemplates(FolderTemplateScope scope)
        {
            // No sorting here; the order is whatever the utility returns for the scope.
            return await _folderTemplateUtils.GetTemplates(scope) ?? new List<FolderTemplate>();
        }

        [Obsolete("old FolderTemplates! old API!")]
        public async Task SaveTemplates(IFolderTemplateCurrentElementScope unusedInfos, List<FolderTemplate> templates)
        {
            // sortTemplates builds a new list, so the caller's list keeps its order while the
            // stored one is sorted.
            templates = sortTemplates(templates);
            await _folderTemplateUtils.SetTemplates(templates);
        }

        public async Task SaveTemplates(FolderTemplateScope scope, List<FolderTemplate> templates)
        {
            await _folderTemplateUtils.SetTemplates(scope, templates);
        }

        [Obsolete("old FolderTemplates! old API!", true)]
        private static List<FolderTemplate> sortTemplates(List<FolderTemplate> templates)
        {
            // Null lists, entries, names or descriptions sort as empty text, and a missing folder
            // as -1, so they come first; names compare case-insensitively, e.g. "beta" sorts after
            // "Alpha".
            templates = (templates ?? new List<FolderTemplate>()).OrderBy(a => a?.Name?.ToLowerInvariant() ?? "")
                .ThenBy(a => a?.Description?.ToLowerInvariant() ?? "").ThenBy(a => a?.Folder?.Id ?? -1).ToList();

            return templates;
        }
    }
}
