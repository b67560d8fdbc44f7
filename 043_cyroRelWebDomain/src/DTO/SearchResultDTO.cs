/*
 * A page of search results shaped as a grid: rows keyed by integer, plus page number, page size
 * and an auto-browse flag. Columns and list view mode are optional and omitted from JSON when
 * null. The constructor makes Rows an empty dictionary rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SearchResultDTO : SearchResultBase, IGridList
{

	public SearchResultDTO ()
	{
		Rows = new Dictionary<int, IGridRow>();
	}

	public int PageNum { get; set; }

	public int PageSize { get; set; }

	public bool AutoBrowseToItem { get; set; }

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public IList<IGridColumn> Cols { get; set; }

	public Dictionary<int, IGridRow> Rows { get; set; }


	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public ListViewMode? ListViewMode { get; set; }
}
