/*
 * A user principal shaped for JSON: id, tenant, display name, description and email are written.
 * Uid and the Enabled, Deleted and Visible flags are ignored, and Visible starts true. The
 * explicit Type always reports User under the required "$type" name, written as a string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public sealed class UserPrincipalDTO : IPrincipalDTO
{


	[JsonProperty("$type", Required = Required.Always)]
	[JsonConverter(typeof(StringEnumConverter))]
	PrincipalType IPrincipalDTO.Type => PrincipalType.User;


	[JsonIgnore]
	public string Uid { get; set; }


	public int Id { get; set; }


	public int TenantId { get; set; }


	public string DisplayName { get; set; }


	public string Description { get; set; }


	public string Email { get; set; }

	[JsonIgnore]
	public bool Enabled { get; set; }

	[JsonIgnore]
	public bool Deleted { get; set; }

	[JsonIgnore]
	public bool Visible { get; set; } = true;
}
