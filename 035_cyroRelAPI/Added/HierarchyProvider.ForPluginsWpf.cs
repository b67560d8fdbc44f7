// Added for the build (066 cyroRel.Plugins.WPF, issue 19): ElementFormat_GetLookupRepositoriesAsync (below) and the DocTemplate operations HierarchyProvider implements
// (src/HierarchyProvider.cs, over UnifyWCF / gRPC) but that no interface of IHierarchyProvider declared; the DocTemplates
// command actions and windows of 066 (and 046 DocTemplates/Config.cs) call them through IHierarchyProvider.
// Signatures as HierarchyProvider implements them. Session 3 (issue19): DocTemplate_CalculateTargetDocumentName declared (src body un-fenced, its
// DocTemplate_ReplaceDocumentNameAsync here) and PurgeRequest_EnsureLookupsAsync (066/046 PurgeRequest).
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Common.DocTemplates;

namespace cyroRel.API
{
    public interface IDocTemplateProvider
    {
        Task<HierarchyProviderResult<DocTemplate>> DocTemplate_GetByTemplateIdAsync(string templateId);
        Task<HierarchyProviderResult<DocTemplate>> DocTemplate_GetByDocumentItemUriAsync(string documentItemUri);
        Task<HierarchyProviderResult<List<DocTemplate>>> DocTemplate_FindAllAsync();
        Task<HierarchyProviderResult<List<DocTemplate>>> DocTemplate_FindAsync(DocTemplateFilter searchFilter = null);
        Task<HierarchyProviderResult<DocTemplateChanges>> DocTemplate_DeleteAsync(string templateId);
        Task<HierarchyProviderResult<DocTemplateInfoFull>> DocTemplate_UpdateAsync(DocTemplate template);
        Task<HierarchyProviderResult<CreateDocumentResponse>> DocTemplate_CreateDocumentAsync(CreateDocumentRequest request);
        Task<HierarchyProviderResult<ReplacePlaceholdersResponse>> DocTemplate_ReplacePlaceholdersAsync(ReplacePlaceholderRequest request);
        Task<HierarchyProviderResult<DocTemplateInfoFull>> DocTemplate_CreateOrGetAsync(string documentItemUri);
        // 066 TemplateEditViewModel (template preview): opens a local file with the program the shell associates with it
        void OpenLocalFile(string path);
        // 066 DocumentCreateFromTemplateCommandAction/TemplatesSelectionWindow: the target document name of a template (src/HierarchyProvider.cs)
        Task<HierarchyProviderResult<string>> DocTemplate_CalculateTargetDocumentName(DocTemplate template, string targetElementItemUri, IAutoIdGenerator autoIdGenerator);
    }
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
        // The versions in src/HierarchyProvider.cs are fenced (HIERARCHYPROVIDER_OLDER_GENERATION: their DocTemplate list
        // cache helpers exist nowhere); these are the same UnifyWCF calls without that cache.

        public async Task<HierarchyProviderResult<List<DocTemplate>>> DocTemplate_FindAsync(DocTemplateFilter searchFilter)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => searchFilter }));
            string clientVersion = FileVersion;
            // A null list from the server becomes an empty list.
            return (await WcfUnifyAsync((a) => a.DocTemplate_FindAsync(searchFilter, clientVersion), parameters)).ToHierarchyProviderResultNotNull((a) => (a == null ? new List<DocTemplate>() : a), parameters());
        }

        public Task<HierarchyProviderResult<List<DocTemplate>>> DocTemplate_FindAllAsync() => DocTemplate_FindAsync(null);

        /// <summary>The lookup repositories as (id, name): NorneniaWCF AdminGetLookupTableRepositoriesSummary (the (id, name)
        /// summary the callers — 046 ModuleCache, PurgeRequest, 003 FieldSelection — read). A null list becomes empty.</summary>
        public async Task<HierarchyProviderResult<List<KeyValuePair<int, string>>>> ElementFormat_GetLookupRepositoriesAsync()
            => (await WcfAsync(c => c.AdminGetLookupTableRepositoriesSummaryAsync(), null, nameof(ElementFormat_GetLookupRepositoriesAsync)))
                .ToHierarchyProviderResultNotNull(a => a ?? new List<KeyValuePair<int, string>>());

        public async Task<HierarchyProviderResult<DocTemplateChanges>> DocTemplate_DeleteAsync(string templateId)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => templateId }));
            return (await WcfUnifyAsync((a) => a.DocTemplate_DeleteAsync(templateId), parameters)).ToHierarchyProviderResult(parameters());
        }

        // src/HierarchyProvider.cs's version is fenced (OLDER_GENERATION, its list cache); the same UnifyWCF call without the cache
        public async Task<HierarchyProviderResult<DocTemplateInfoFull>> DocTemplate_CreateOrGetAsync(string documentItemUri)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => documentItemUri }));
            string pluginVersion = FileVersion;
            return (await WcfUnifyAsync((a) => a.DocTemplate_CreateOrGetAsync(documentItemUri, true, pluginVersion), parameters)).ConvertTo((a) => (DocTemplateInfoFull)a).ToHierarchyProviderResult(parameters());
        }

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
        /// Ensures the two lookup repositories of the purge module for the current tenant (066/046 PurgeRequest GetLookups call it
        /// on the concrete provider; src/HierarchyProvider.7.cs's version is fenced: its list/ensure helpers exist nowhere):
        /// repository names and view names of cyroRel.Common.Purge.Common; a missing one is created as a view (NorneniaWCF
        /// AdminCreateLookupRepository, as HierarchyProviderInternal's PurgeRequest_EnsureLookupsAsync). Failures give a failed result.
        /// </summary>
        public async Task<HierarchyProviderResult> PurgeRequest_EnsureLookupsAsync()
        {
            using var psw = StartStopWatch();
            var result = TaskResultTools.NewFailedHierarchyProviderResult();
            try
            {
                int tenantId = (await this.GetCurrentTenantId()).Value;
                var allLookups = (await ElementFormat_GetLookupRepositoriesAsync()).ResultOrThrow(nameof(PurgeRequest_EnsureLookupsAsync));
                await EnsurePurgeLookupRepositoryAsync(allLookups, cyroRel.Common.Purge.Common.LookupRequest(tenantId), tenantId,
                    cyroRel.Common.Purge.Common.ViewRequest(tenantId), "Repository for viewing PurgeRequests (request)");
                await EnsurePurgeLookupRepositoryAsync(allLookups, cyroRel.Common.Purge.Common.LookupItems(tenantId), tenantId,
                    cyroRel.Common.Purge.Common.ViewItems(tenantId), "Repository for viewing PurgeRequests (items)");
                TaskResultTools.SetSuccess(result);
            }
            catch (Exception ex)
            {
                _log.Error($"Unable to ensure the purge request! {ex.Message}", ex);
                TaskResultTools.SetFailed(result, ex);
            }
            return result;
        }

        private async Task EnsurePurgeLookupRepositoryAsync(List<KeyValuePair<int, string>> allLookups, string definitionUri, int tenantId, string viewUri, string viewDisplayName)
        {
            if (allLookups.Any(l => l.Value == definitionUri))
            {
                return;
            }
            var repository = new cyroRel.API.Service.LookupRepository { TenantId = tenantId, Name = definitionUri, Description = viewDisplayName, TableName = viewUri, IsView = true };
            (await WcfAsync(a => a.AdminCreateLookupRepositoryAsync(repository), null, nameof(PurgeRequest_EnsureLookupsAsync))).ResultOrThrow(nameof(PurgeRequest_EnsureLookupsAsync));
        }

        /// <summary>Opens a local file with the program the shell associates with it (as Document_OpenWithWebdavAsync opens its URL).</summary>
        public void OpenLocalFile(string path)
        {
            using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true })) { }
        }
    }
}

namespace cyroRel.API.Service
{
    // PurgeRequest_EnsureLookupsAsync creates the purge lookups as views over a table (names of HierarchyProviderInternal.cs)
    public partial class LookupRepository { [System.Runtime.Serialization.DataMember] public string TableName { get; set; } [System.Runtime.Serialization.DataMember] public bool IsView { get; set; } }

    // 066 ExportImport (Export/ImportSettingsViewModel) keys a format's localizations by their numeric id
    public partial class LocalizationValue { [System.Runtime.Serialization.DataMember] public int Id { get; set; } }
}
