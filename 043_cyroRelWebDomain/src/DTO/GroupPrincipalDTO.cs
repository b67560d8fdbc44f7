/*
 * A group principal shaped for JSON. Only Id, TenantId and DisplayName are written as ordinary
 * fields, while Uid and the Enabled, Deleted and Visible flags are ignored.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public sealed class GroupPrincipalDTO : IPrincipalDTO
{

	/// <summary>
	/// Implemented explicitly, so code reaches it only through IPrincipalDTO. It is always Group,
	/// and is written as the required "$type" name rather than a number.
	/// </summary>
	[JsonProperty("$type", Required = Required.Always)]
	[JsonConverter(typeof(StringEnumConverter))]
	PrincipalType IPrincipalDTO.Type => PrincipalType.Group;

	[JsonIgnore]
	public string Uid { get; set; }

	public int Id { get; set; }

	public int TenantId { get; set; }

	public string DisplayName { get; set; }

	[JsonIgnore]
	public bool Enabled { get; set; }

	[JsonIgnore]
	public bool Deleted { get; set; }

	[JsonIgnore]
	public bool Visible { get; set; } = true;
}
