/*
 * Paged workflow search returning a CyroRelPage of CyroRelWorkflowSearchResult, plus
 * GetSearchFields, which lists field names.
 */
using cyroRel.WF.Abstractions.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IAdvancedSearchIndex
    {
        public Task<CyroRelPage<CyroRelWorkflowSearchResult>> Search(string query, bool advanced, string sortField, SortOrder sortDirection, string uniqueId, int skip, int take);
        Task<List<string>> GetSearchFields();
    }
}
