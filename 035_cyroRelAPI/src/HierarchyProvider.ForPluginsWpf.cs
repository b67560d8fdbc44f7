// Added for the build (066 cyroRel.Plugins.WPF, issue 19): ElementFormat_GetLookupRepositoriesAsync (below) and the DocTemplate operations HierarchyProvider implements
// (src/HierarchyProvider.cs, over UnifyWCF / gRPC) but that no interface of IHierarchyProvider declared; the DocTemplates
// command actions and windows of 066 (and 046 DocTemplates/Config.cs) call them through IHierarchyProvider.
// Signatures as HierarchyProvider implements them. Session 3 (issue19): DocTemplate_CalculateTargetDocumentName declared (src body un-fenced, its
// DocTemplate_ReplaceDocumentNameAsync here) and PurgeRequest_EnsureLookupsAsync (066/046 PurgeRequest).
// Session 4 (G): the rewrites of DocTemplate_CreateOrGet/Find/FindAll/Delete and PurgeRequest_EnsureLookupsAsync are gone: the first-commit
// bodies (src/HierarchyProvider.cs, src/HierarchyProvider.7.cs) are built; only the members they call that existed nowhere are written here.
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Common.DocTemplates;

namespace cyroRel.API
{
}

namespace cyroRel.API
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using cyroRel.Utils;
    using Nornenia.Unify.Common;

    public partial class HierarchyProvider
    {
        // src/HierarchyProvider.cs's DocTemplate_CreateOrGet/Find/FindAll/Delete are built; their list cache needs the token source
        // below and CacheReset (written from Cache/CacheGroup.cs.cs Reset, the twin: new source first, then cancel the old one,
        // which evicts every entry set with its token).
        private System.Threading.CancellationTokenSource _allDocTemplatesCancellationTokenSource = new System.Threading.CancellationTokenSource();

        private void CacheReset(ref System.Threading.CancellationTokenSource tokenSource, string cacheName)
        {
            var oldToken = tokenSource;
            tokenSource = new System.Threading.CancellationTokenSource();
            if (oldToken != null && !oldToken.IsCancellationRequested)
            {
                _log.Debug($"cache reset: {cacheName}");
                oldToken.Cancel();
                oldToken.Dispose();
            }
        }

        /// <summary>The lookup repositories as (id, name): NorneniaWCF AdminGetLookupTableRepositoriesSummary (the (id, name)
        /// summary the callers — 046 ModuleCache, PurgeRequest, 003 FieldSelection — read). A null list becomes empty.</summary>
        public async Task<HierarchyProviderResult<List<KeyValuePair<int, string>>>> ElementFormat_GetLookupRepositoriesAsync()
            => (await WcfAsync(c => c.AdminGetLookupTableRepositoriesSummaryAsync(), null, nameof(ElementFormat_GetLookupRepositoriesAsync)))
                .ToHierarchyProviderResultNotNull(a => a ?? new List<KeyValuePair<int, string>>());

/// <summary>Resolves the placeholders of a document name (UnifyWCF DocTemplate_ReplaceDocumentName); src/HierarchyProvider.cs's
        /// DocTemplate_CalculateTargetDocumentName calls it.</summary>
        public async Task<HierarchyProviderResult<ReplaceDocumentNameResponse>> DocTemplate_ReplaceDocumentNameAsync(string value, ReplacePlaceholderRequest request)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => value, () => request }));
            if (request != null)
            {
                request.PluginVersion = FileVersion;
            }
            return new HierarchyProviderResult<ReplaceDocumentNameResponse>(await WcfUnifyAsync((a) => a.DocTemplate_ReplaceDocumentNameAsync(value, request), parameters));
        }

/// <summary>
        /// Ensures one lookup repository of the purge module (src/HierarchyProvider.7.cs PurgeRequest_EnsureLookupsAsync calls it),
        /// written from src/HierarchyProviderInternal.cs PurgeRequest_EnsureLookupsAsync (the twin, out of the build): the tenant's
        /// repository named definitionUri is looked up; if none, it is created as a view over viewUri. Failures are logged and rethrown.
        /// </summary>
        private async Task EnsurePurgeLookupRepositoryAsync(string definitionUri, int tenantId, string viewUri, string viewDisplayName)
        {
            try
            {
                var allLookups = (await WcfAsync(a => a.AdminGetLookupRepositoriesAsync(tenantId), includeTakeValueToLogText: "PurgeRequest_EnsureLookupsAsync")).ResultOrThrow("PurgeRequest_EnsureLookupsAsync");
                var requestRep = allLookups?.FirstOrDefault(r => r.RepositoryName == definitionUri);
                if (requestRep == null)
                {
                    requestRep = new cyroRel.API.Service.LookupRepository { TenantId = tenantId, RepositoryName = definitionUri, Owner = null, RepositoryDesc = viewDisplayName, TableName = viewUri, IsView = true };
                    requestRep.RepositoryId = (await WcfAsync(a => a.AdminCreateLookupRepositoryAsync(requestRep), includeTakeValueToLogText: "PurgeRequest_EnsureLookupsAsync")).ResultOrThrow("PurgeRequest_EnsureLookupsAsync");
                    _log.InfoCmn(() => $"PurgeRequest: Created Repository '{requestRep.RepositoryName}' for '{requestRep.TableName}', got id: {requestRep.RepositoryId}", "PurgeRequest_EnsureLookupsAsync");
                }
                else
                {
                    _log.InfoCmn(() => $"PurgeRequest: found Repository '{requestRep.RepositoryName}' for '{requestRep.TableName}', with id: {requestRep.RepositoryId}", "PurgeRequest_EnsureLookupsAsync");
                }
            }
            catch (Exception ex)
            {
                _log.Error($"Error creating the lookup {definitionUri}!", ex);
                throw;
            }
        }

        /// <summary>Opens a local file with the program the shell associates with it (as Document_OpenWithWebdavAsync opens its URL).</summary>
        public void OpenLocalFile(string path)
        {
            using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true })) { }
        }
    }
}
