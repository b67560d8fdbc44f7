using cyroRel.Common.Templates;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API {
    public interface ITemplateProvider {
        /// <summary>
        /// Renders a template with the given context.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<TemplateRenderResult>> Template_RenderAsync(TemplateContext context);
#endif
        /// <summary>
        /// Adds a template under an id and culture.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<bool>> Template_AddAsync(string id, string culture, string data);
#endif
        /// <summary>
        /// TemplateGetOptions.None is the default.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<Template>> Template_GetAsync(string id, string culture, TemplateGetOptions options = TemplateGetOptions.None);
#endif
        /// <summary>
        /// Lists template ids; use Template_ListCulturesAsync for the cultures of one id.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<string>>> Template_ListAsync();
#endif
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<string>>> Template_ListCulturesAsync(string id);
#endif
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<bool>> Template_ExistsAsync(string id, string culture);
#endif
        /// <summary>
        /// A null culture is the default, and the call covers the id without naming a culture.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<bool>> Template_DeleteAsync(string id, string culture = null);
#endif
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<bool>> Template_UpdateAsync(string id, string culture, string data);
#endif
    }
}
