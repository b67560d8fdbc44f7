/*
 * Reports the outcome of creating an item. FormatId stays -1 until set, and a null ElementType is
 * omitted from JSON.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class NewItemResultDTO : IItemUri
{

	public bool Success { get; set; }
	public string ItemUri { get; set; }
	public int FormatId { get; set; } = -1;

	public string Name { get; set; }

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public ElementTypeDTO? ElementType { get; set; }
}
