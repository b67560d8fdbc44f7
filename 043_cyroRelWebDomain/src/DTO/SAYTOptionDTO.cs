/*
 * One suggestion option: a label and value, a SearchItemDTO, and a count.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SAYTOptionDTO
{
	public string Label { get; set; }
	public string Value { get; set; }
	public SearchItemDTO Item { get; set; }
	public int Count { get; set; }
}
