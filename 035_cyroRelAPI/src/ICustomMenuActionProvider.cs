/*
 * Declares the asynchronous custom menu action operations, addressed by pagelet name or by a
 * Nornenia.API.CustomAction. Each member returns a HierarchyProviderResult: bare for delete, reset
 * and update, with a CustomActionList for reads, and with an int for creation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public interface ICustomMenuActionProvider
    {
        Task<HierarchyProviderResult> CustomMenuAction_DeleteAllAsync(string pagelet, string htmlId, bool includeDefault);

        Task<HierarchyProviderResult> CustomMenuAction_ResetAsync(string pagelet, int tenantId);

        Task<HierarchyProviderResult> CustomMenuAction_UpdateAsync(Nornenia.API.CustomAction action);

        /// <summary>
        /// userId and tenantId are optional and default to 0 when a caller omits them.
        /// </summary>
        Task<HierarchyProviderResult<Nornenia.API.CustomActionList>> CustomMenuAction_GetAsync(string pagelet, int userId = 0, int tenantId = 0);

        Task<HierarchyProviderResult<Nornenia.API.CustomActionList>> CustomMenuAction_GetMultipleAsync(List<string> pagelets, int userId = 0);

        Task<HierarchyProviderResult<int>> CustomMenuAction_CreateAsync(Nornenia.API.CustomAction action);

        Task<HierarchyProviderResult> CustomMenuAction_DeleteAsync(Nornenia.API.CustomAction action);
    }
}
