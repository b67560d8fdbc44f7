using System.Collections.Generic;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Search configuration item (searchable fields, sorts and config)
/// </summary>
public class SearchItemDTO
{
	/// <summary>
	/// The item id saved instead of filters and scope
	/// </summary>
	public string Id { get; set; }

	/// <summary>
	/// Optional search config name (when saved!)
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string Name { get; set; }

	/// <summary>
	/// The search type to performe search for
	/// </summary>
	public SearchItemType SearchType { get; set; } = SearchItemType.Freetext;

	/// <summary>
	/// The search text, when <see cref="SAYTSearchType" /> is <see cref="SAYTSearchType.Freetext"/>
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public ISearchText SearchText { get; set; }

	/// <summary>
	/// A list of parameters to describe custom actions (The format of the results)
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public IList<string> Param { get; set; }

	/// <summary>
	/// The scope type to search in, when <see cref="SAYTSearchType" /> is <see cref="SAYTSearchType.Freetext"/>
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public SearchScopeDTO? Scope { get; set; }

	/// <summary>
	/// The item uri to search inside
	/// (use only when <see cref="SAYTSearchType" /> is <see cref="SAYTSearchType.Freetext"/>)
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string ItemUri { get; set; }

	/// <summary>
	/// A list of filters (if any)
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public IList<SearchFilterDTO> Filters { get; set; }

	/// <summary>
	/// A list of sorts (if any)
	/// (use only when <see cref="SAYTSearchType" /> is <see cref="SAYTSearchType.Freetext"/>)
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public IList<SearchSortDTO> Sorts { get; set; }

	/// <summary>
	/// Only Id and SearchType are printed. Name, text, scope, filters and sorts never appear.
	/// </summary>
	public override string ToString() => $"[{nameof(SearchItemDTO)}] " +
		$"Id={Id}, " +
		$"SearchType={SearchType}";
}
