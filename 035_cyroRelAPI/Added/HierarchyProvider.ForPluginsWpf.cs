// Added for the build (066 cyroRel.Plugins.WPF, issue 19): ElementFormat_GetLookupRepositoriesAsync (below) and the DocTemplate operations HierarchyProvider implements
// (src/HierarchyProvider.cs, over UnifyWCF / gRPC) but that no interface of IHierarchyProvider declared; the DocTemplates
// command actions and windows of 066 (and 046 DocTemplates/Config.cs) call them through IHierarchyProvider.
// Signatures as HierarchyProvider implements them.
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
    }
}

namespace cyroRel.API
{
    using System;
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

        /// <summary>Opens a local file with the program the shell associates with it (as Document_OpenWithWebdavAsync opens its URL).</summary>
        public void OpenLocalFile(string path)
        {
            using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true })) { }
        }
    }
}

namespace cyroRel.API.Service
{
    // 066 ExportImport (Export/ImportSettingsViewModel) keys a format's localizations by their numeric id
    public partial class LocalizationValue { [System.Runtime.Serialization.DataMember] public int Id { get; set; } }
}
