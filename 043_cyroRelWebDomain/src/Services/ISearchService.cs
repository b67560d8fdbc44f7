/*
 * Search operations. A SearchRequestDTO drives running a search, counting its hits and saving the
 * request as a favorite or recent entry. Other members fetch search forms and give
 * search-as-you-type options, principal matches and suggestions from a keyword or suggestion DTO.
 * Request and result types come from both the domain and server DTO namespaces.
 */
using System.Collections.Generic;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Server.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface ISearchService
    {
        Task<string> AddSearchFavorite(
            SearchRequestDTO searchRequest,
            CancellationToken cancellationToken = default);
        Task<string> AddSearchRecent(
            SearchRequestDTO searchRequest,
            CancellationToken cancellationToken = default);
        Task<SearchResultDTO> DoSearch(
            SearchRequestDTO searchRequest,
            CancellationToken cancellationToken = default);
        Task<SearchCountResultDTO> GetSearchCount(
            SearchRequestDTO searchRequest,
            CancellationToken cancellationToken = default);
        Task<SearchFormResultDTO> GetSearchForm(
            SearchFormRequestDTO dto,
            CancellationToken cancellationToken = default);
        Task<IEnumerable<SearchFormCardDTO>> GetSearchFormList(
            CancellationToken cancellationToken = default);
        /// <summary>
        /// itemUri may be null, so the keyword alone is enough for a call.
        /// </summary>
        Task<List<SAYTOptionDTO>> SearchAsYouType(
            string keyword,
            string? itemUri = null,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// By default this matches users only, since includeUsers is true and includeGroups is
        /// false.
        /// </summary>
        Task<List<IPrincipalDTO>> SearchPrincipal(
            string keyword,
            bool includeUsers = true,
            bool includeGroups = false,
            CancellationToken cancellationToken = default);
        Task<string> SearchSuggestion(
            SearchSuggestionDTO searchSuggestion,
            CancellationToken cancellationToken = default);
    }
}
