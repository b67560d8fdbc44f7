/*
 * Declares the document template operations: looking templates up by id or by document item URI,
 * finding, updating and deleting them, and creating documents or replacing placeholders from
 * request objects. Every member except OpenLocalFile is asynchronous and wraps its value in a
 * HierarchyProviderResult.
 */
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
        /// <summary>
        /// searchFilter defaults to null, so callers may call it without a filter.
        /// </summary>
        Task<HierarchyProviderResult<List<DocTemplate>>> DocTemplate_FindAsync(DocTemplateFilter searchFilter = null);
        /// <summary>
        /// Deletion yields a DocTemplateChanges value rather than a bare result.
        /// </summary>
        Task<HierarchyProviderResult<DocTemplateChanges>> DocTemplate_DeleteAsync(string templateId);
        Task<HierarchyProviderResult<DocTemplateInfoFull>> DocTemplate_UpdateAsync(DocTemplate template);
        Task<HierarchyProviderResult<CreateDocumentResponse>> DocTemplate_CreateDocumentAsync(CreateDocumentRequest request);
        Task<HierarchyProviderResult<ReplacePlaceholdersResponse>> DocTemplate_ReplacePlaceholdersAsync(ReplacePlaceholderRequest request);
        /// <summary>
        /// Unlike the other lookups, this one takes a document item URI and yields a
        /// DocTemplateInfoFull, the same type UpdateAsync returns.
        /// </summary>
        Task<HierarchyProviderResult<DocTemplateInfoFull>> DocTemplate_CreateOrGetAsync(string documentItemUri);
        // 066 TemplateEditViewModel (template preview): opens a local file with the program the shell associates with it
        void OpenLocalFile(string path);
        // 066 DocumentCreateFromTemplateCommandAction/TemplatesSelectionWindow: the target document name of a template (src/HierarchyProvider.cs)
        Task<HierarchyProviderResult<string>> DocTemplate_CalculateTargetDocumentName(DocTemplate template, string targetElementItemUri, IAutoIdGenerator autoIdGenerator);
    }
}
