/*
 * One sort on a named field with its value type. Direction is written as the enum name, such as
 * Ascending, not as a number.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

public class SearchSortDTO
{
    public string Name { get; set; }

    public SearchValueTypeDTO ValueType { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public ListSortDirection Direction { get; set; }

	public override string ToString()
	{
		return $"[{nameof(SearchSortDTO)}] " +
		$"Name={Name}, " +
		$"Direction={Direction}";
	}
}
