/*
 * One aggregation facet: name, caption and value type, the selected values and the bucket values.
 * It is visible by default.
 */
using System.Collections.Generic;

namespace cyroRel.Web.Domain.DTO;

public class SearchBucketDTO
{
	public string Name { get; set; }
	public string Caption { get; set; }
	public SearchValueTypeDTO ValueType { get; set; }
	public IList<string> Selected { get; set; }
	public IList<SearchBucketValueDTO> Buckets { get; set; }
	public bool Visible { get; set; } = true;
}
