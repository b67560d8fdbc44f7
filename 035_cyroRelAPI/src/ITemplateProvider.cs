/*
 * Declares async template operations keyed by ID and culture: render from a context, add, get,
 * list IDs and cultures, check existence, update and delete, each wrapped in a
 * HierarchyProviderResult.
 */
using cyroRel.Common.Templates;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API {
    public interface ITemplateProvider {
        Task<HierarchyProviderResult<TemplateRenderResult>> Template_RenderAsync(TemplateContext context);
        Task<HierarchyProviderResult<bool>> Template_AddAsync(string id, string culture, string data);
        /// <summary>
        /// Options default to TemplateGetOptions.None.
        /// </summary>
        Task<HierarchyProviderResult<Template>> Template_GetAsync(string id, string culture, TemplateGetOptions options = TemplateGetOptions.None);
        Task<HierarchyProviderResult<List<string>>> Template_ListAsync();
        Task<HierarchyProviderResult<List<string>>> Template_ListCulturesAsync(string id);
        Task<HierarchyProviderResult<bool>> Template_ExistsAsync(string id, string culture);
        /// <summary>
        /// Culture defaults to null, so callers may delete by ID alone.
        /// </summary>
        Task<HierarchyProviderResult<bool>> Template_DeleteAsync(string id, string culture = null);
        Task<HierarchyProviderResult<bool>> Template_UpdateAsync(string id, string culture, string data);
    }
}
