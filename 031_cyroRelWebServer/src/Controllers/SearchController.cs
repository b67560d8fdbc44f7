using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Server.DTO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Controllers;

/// <summary>
/// Search method access.
/// </summary>
[ApiController]
[Route("__api/[controller]")]
[Authorize]
[EnableCors("CorsPolicy")]
[Produces("application/json")]
public class SearchController : Controller
{
	/// <summary>
	/// May be null, because the constructor parameter defaults to null. Every action writes
	/// "searchService?.Call(...) ?? Task.FromResult(default)". With no service the null-conditional
	/// yields a null Task and the coalesce supplies an already completed one, so callers get 200
	/// with an empty value instead of an error. The empty values are an empty list for sayt and
	/// principal, an empty array for list, a new DTO for form, count and search, and an empty
	/// string for recent, fav and suggestion. The same fallback applies if the service itself
	/// returns a null Task. Any new action should follow this pattern, or it will throw a
	/// NullReferenceException when the service is not registered.
	/// </summary>
	private readonly ISearchService searchService;

	/// <summary>
	/// Construct an instance of the <see cref="SearchController" />
	/// </summary>
	/// <param name="searchService">All search methods</param>
	public SearchController(ISearchService searchService = null)
	{
		// Stored without a check; see the field for how null is handled.
		this.searchService = searchService;
	}

	/// <param name="keyword" example="test">Keyword to use in the hierarchy search</param>
	/// <param name="itemUri" example="nornenia-item://hierarchy=12@eid=2b356e10-4f29-11ec-82c2-090c00b90a02">unused</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Search/sayt<h2>Response:</h2>List of
	/// <ul>
	/// <li>Name</li>
	/// <li>Location</li>
	/// <li>Link</li>
	/// </ul> <h2>Client:</h2>None</remarks>
	#endregion
	[HttpGet("sayt")]
	public Task<System.Collections.Generic.List<SAYTOptionDTO>> SearchAsYouType(string keyword, string itemUri = null, CancellationToken cancellationToken = default)
		=> searchService?.SearchAsYouType(keyword, itemUri, cancellationToken)
		?? Task.FromResult(new System.Collections.Generic.List<SAYTOptionDTO>());

	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Search/list<h2>Response:</h2>List of Search Form information
	/// <ul>
	/// <li>Search Form title</li>
	/// <li>Icon Url</li>
	/// <li>Tip message</li>
	/// <li>Permission message</li>
	/// <li>Whether the view will be visible or not</li>
	/// </ul> <h2>Client:</h2>Used to populate the cards in Home/Search and Home/Filters, notices the current defaultView will be visble and the others will notify<h2>Cache:</h2>Not global</remarks>
	#endregion
	[HttpGet("list")]
	public Task<System.Collections.Generic.IEnumerable<SearchFormCardDTO>> GetSearchFormList(CancellationToken cancellationToken = default)
		=> searchService?.GetSearchFormList(cancellationToken)
		?? Task.FromResult(Array.Empty<SearchFormCardDTO>() as System.Collections.Generic.IEnumerable<SearchFormCardDTO>);

	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Search/form<h2>Request:</h2>Search Form information
	/// <ul>
	/// <li>RootUri, RootUri where the search form begins</li>
	/// <li>CardType, card type of the selected card, such as "granttracker"</li>
	/// <li>FilterId, the saved filter selected</li>
	/// <li>Entity, An entity search form, selected Entity</li>
	/// <li>EntityId, An entity search form, such as "nornenia-folder://hierarchy=13@eid=63d5d210-9bf2-11ec-805c-0a26bb55ba02"</li>
	/// <li>ModuleId, Module id</li>
	/// <li>Refresh, is this a refresh call keep current dropdowns checked</li>
	/// <li>MyTasksOnly, Only search in documents that the current user has either created or assigned to</li>
	/// </ul> <h2>Response:</h2>Search Form filled with Saved Filters for the user
	/// <ul>
	/// <li>Indexable</li>
	/// <li>CardTypeGuid</li>
	/// <li>FilterIds</li>
	/// <li>IdentifierFieldName</li>
	/// <li>SelectAllAutomatically</li>
	/// <li>EntitySearchForm</li>
	/// <li>Form</li>
	/// <li>MyTasksOnly</li>
	/// <li>AllSystemGuid</li>
	/// <li>AllUsersGuid</li>
	/// <li>StereotypeGuid</li>
	/// <li>UserId</li>
	/// <li>SelectedOnly</li>
	/// <li>UpcomingMeetingOnly</li>
	/// </ul> <h2>Client:</h2>Used to populate the Search Form after reaching /form route in the Search code. Gets all the necessary information to display a search form (Saved Filters, buttons, etc.)<h2>Cache:</h2>None</remarks>
	#endregion
	[HttpPost("form")]
	public Task<SearchFormResultDTO> GetSearchForm([FromBody] SearchFormRequestDTO dto, CancellationToken cancellationToken = default)
		=> searchService?.GetSearchForm(dto, cancellationToken)
		?? Task.FromResult(new SearchFormResultDTO());

	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Search/count<h2>Request:</h2>Search form path, criteria used in the Search form, and User email
	/// <ul>
	/// <li>Path, search path (node uri)</li>
	/// <li>Criteria, list of criteria used on the search form</li>
	/// <li>UserEmail, user's email</li>
	/// </ul> <h2>Response:</h2>Count result
	/// <ul>
	/// <li>Indexable</li>
	/// <li>Count</li>
	/// </ul> <h2>Client:</h2>Description<h2>Cache:</h2>None</remarks>
	#endregion
	[HttpPut("count")]
	public Task<SearchCountResultDTO> GetSearchCount([FromBody] SearchRequestDTO searchRequest, CancellationToken cancellationToken = default)
		=> searchService?.GetSearchCount(searchRequest, cancellationToken)
		?? Task.FromResult(new SearchCountResultDTO());

	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Search<h2>Request:</h2>Search form path, criteria used in the Search form, and User email
	/// <ul>
	/// <li>Path, search path (node uri)</li>
	/// <li>Criteria, list of criteria used on the search form</li>
	/// <li>UserEmail, user's email</li>
	/// </ul> <h2>Response:</h2>List of search results
	/// <ul>
	/// <li>Indexable</li>
	/// <li>Count</li>
	/// </ul> <h2>Client:</h2>Conducts search, client-side Search component calls this route to search and receive its results.<h2>Cache:</h2>None</remarks>
	#endregion
	[HttpPut]
	public Task<SearchResultDTO> DoSearch([FromBody] SearchRequestDTO searchRequest, CancellationToken cancellationToken = default)
		=> searchService?.DoSearch(searchRequest, cancellationToken)
		?? Task.FromResult(new SearchResultDTO());

	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Search/recent<h2>Request:</h2>Search form path, criteria used in the Search form, and User email
	/// <ul>
	/// <li>Path, search path (node uri)</li>
	/// <li>Criteria, list of criteria used on the search form</li>
	/// <li>UserEmail, user's email</li>
	/// </ul> <h2>Response:</h2>List of search results
	/// <ul>
	/// <li>Indexable</li>
	/// <li>Count</li>
	/// </ul> <h2>Client:</h2>Saves saved filter based on search results<h2>Cache:</h2>Not used</remarks>
	#endregion
	[HttpPut("recent")]
	public Task<string> AddSearchRecent([FromBody] SearchRequestDTO searchRequest, CancellationToken cancellationToken = default)
		=> searchService?.AddSearchRecent(searchRequest, cancellationToken)
		?? Task.FromResult(string.Empty);

	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Search/fav<h2>Request:</h2>Search form path, criteria used in the Search form, and User email
	/// <ul>
	/// <li>Path, search path (node uri)</li>
	/// <li>Criteria, list of criteria used on the search form</li>
	/// <li>UserEmail, user's email</li>
	/// </ul> <h2>Response:</h2>List of search results
	/// <ul>
	/// <li>Indexable</li>
	/// <li>Count</li>
	/// </ul> <h2>Client:</h2>Saves saved filter and shows it in "Favorites"<h2>Cache:</h2>Not used</remarks>
	#endregion
	[HttpPut("fav")]
	public Task<string> AddSearchFavorite([FromBody] SearchRequestDTO searchRequest, CancellationToken cancellationToken = default)
		=> searchService?.AddSearchFavorite(searchRequest, cancellationToken)
		?? Task.FromResult(string.Empty);

	#region API documentation
	/// <remarks>
	/// <h2>Method:</h2>
	/// /__api/Search/principal (includeUsers)
	/// /__api/Search/principal (includeGroups)
	/// <h2>Parameters</h2>
	/// - keyword: The string name of the principal desired
	/// - includeUsers: boolean if you want a user with that keyword in the name
	/// - includeGroups: boolean if you want a group with that keyword in the name
	///	<h2>Response:</h2>List of principals with names like {keyword}
	/// <h2>Client:</h2>Search Workflow Participant.
	/// <h2>Cache:</h2>Not global</remarks>
	#endregion
	[HttpGet("principal")]
	public Task<System.Collections.Generic.List<IPrincipalDTO>> SearchPrincipal(string keyword, bool includeUsers = true, bool includeGroups = false, CancellationToken cancellationToken = default)
		=> searchService?.SearchPrincipal(keyword, includeUsers, includeGroups, cancellationToken)
		?? Task.FromResult(new System.Collections.Generic.List<IPrincipalDTO>());

	#region API documentation
	/// <remarks>
	/// <h2>Method:</h2>/__api/search/suggestion
	/// <h2>Request:</h2> ID of the card/card type, selected filters to filter from, and number of suggestions desired
	/// <ul>
	/// <li>CardId - ID of the card/card type</li>
	/// <li>FilterIds - selected filters to filter from</li>
	/// </ul>
	/// <h2>Response:</h2>
	/// <ul>
	/// <li>Message</li>
	/// </ul>
	/// <h2>Client:</h2>Search Workflow Participant.
	/// <h2>Cache:</h2>Not global</remarks>
	#endregion
	[HttpPut("suggestion")]
	public Task<string> SearchSuggestion([FromBody] SearchSuggestionDTO searchSuggestion, CancellationToken cancellationToken = default)
		=> searchService?.SearchSuggestion(searchSuggestion, cancellationToken)
		?? Task.FromResult(string.Empty);
}
