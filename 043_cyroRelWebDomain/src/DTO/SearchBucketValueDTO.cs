/*
 * One facet value with its caption and hit count. An optional value type is dropped from JSON when
 * null.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SearchBucketValueDTO
{
	public object Value { get; set; }

	public string Caption { get; set; }

	public int Count { get; set; }

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public SearchValueTypeDTO? ValueType { get; set; }
}
