/*
 * One search request: its type (default Freetext), optional scope, search text, item URI, filters,
 * sorts and page number. It also has a node type and FakeUris, which lists item URIs tagged Add,
 * Edit, Delete or Remove. The nested node enum has no Auto member, unlike SearchFilterDTO's node
 * type.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SearchRequestDTO : IItemUri
{
	public enum SearchNodeTypeDTO
	{
		AllNodes,

		LeafNode,

		CustomNode
	}

	public string Id { get; set; }
	public string Name { get; set; }
	public SearchRequestType SearchType { get; set; } = SearchRequestType.Freetext;
	public SearchScopeDTO? Scope { get; set; }
	public bool IsCustom { get; set; }
	public ISearchText SearchText { get; set; }
	public int PageNum { get; set; }
	public string ItemUri { get; set; }
	public IList<SearchFilterDTO> Filters { get; set; }
	public IList<SearchSortDTO> Sorts { get; set; }
	/// <summary>
	/// Left unset, this is AllNodes, the enum's zero value.
	/// </summary>
	public SearchNodeTypeDTO NodeType { get; set; }
	public IEnumerable<SearchFakeResultItemDTO> FakeUris { get; set; }
}
