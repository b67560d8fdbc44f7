/*
 * A grid column of search results: name, caption, width, type text and whether it can be sorted.
 * ToString lists all five values.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using static cyroRel.Web.Domain.DTO.SearchFilterDTO;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SearchColumnResultDTO : IGridColumn
{
    public string Name { get; set; }
    public string Caption { get; set; }
    public int Width { get; set; }
    public string Type { get; set; }
    public bool CanSort { get; set; }

	public override string ToString()
	{
		return $"[{nameof(SearchColumnResultDTO)}] " +
			$"Name={Name}, " +
			$"Caption={Caption}, " +
			$"Width={Width}, " +
			$"Type={Type}, " +
			$"CanSort={CanSort}";
	}
}
