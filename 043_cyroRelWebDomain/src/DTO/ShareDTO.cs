using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

/// <inheritdoc />
public class ShareDTO : IItemUris
{
    /// <summary>
    /// Share action details.
    /// </summary>
    public ShareActionDTO Action { get; set; }

    /// <summary>
    /// Share links and existing links DTO item URIs.
    /// </summary>
    public IEnumerable<string> Names { get; set; } = [];

    /// <inheritdoc />
    public IEnumerable<string> ItemUris { get; set; } = [];

    /// <summary>
    /// List of the principals to share with.
    /// </summary>
    public IList<ISharePrincipalDTO> Principals { get; set; }

    /// <summary>
    /// Message to send to principal email addresses.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Message { get; set; }

    /// <summary>
    /// Notification type of the added principals.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public ShareNotifyType? Notify { get; set; }
}

/// <summary>
/// Share action details.
/// </summary>
public class ShareActionDTO
{
    /// <summary>
    /// The type of the action to share.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ShareType Type { get; set; }

    /// <summary>
    /// The access control list type to set to the share.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ShareAccessControlListType Acl { get; set; }

    /// <summary>
    /// The set of the allowed actions.
    /// </summary>
    public AllowedShareAction AllowedFlags { get; set; } = AllowedShareAction.Default;

    /// <summary>
    /// Link expiration date.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public DateTimeOffset? Expires { get; set; }

    /// <summary>
    /// The list of type names to control sharing rights as.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<string> ShareAs { get; set; }
}

/// <inheritdoc />
[ExcludeFromCodeCoverage]
public class ShareUserPrincipalDTO : ISharePrincipalDTO
{
    /// <summary>
    /// Principal type.
    /// </summary>
    [JsonProperty("$type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public SharePrincipalType Type => SharePrincipalType.User;

    /// <summary>
    /// User identifier.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Tenant identifier.
    /// </summary>
    public int TenantId { get; set; }

    /// <summary>
    /// User display name.
    /// </summary>
    public string DisplayName { get; set; }

    /// <summary>
    /// User description information.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// User email address.
    /// </summary>
    public string Email { get; set; }
}

/// <inheritdoc />
[ExcludeFromCodeCoverage]
public class ShareGroupPrincipalDTO : ISharePrincipalDTO
{
    /// <summary>
    /// Principal type.
    /// </summary>
    [JsonProperty("$type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public SharePrincipalType Type => SharePrincipalType.Group;

    /// <summary>
    /// Group identifier.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Tenant identifier.
    /// </summary>
    public int TenantId { get; set; }

    /// <summary>
    /// Group display name.
    /// </summary>
    public string DisplayName { get; set; }
}

/// <summary>
/// Share principal DTO.
/// </summary>
[ExcludeFromCodeCoverage]
public class SharePrincipalDTO : ISharePrincipalDTO, IEquatable<SharePrincipalDTO>
{
    /// <summary>
    /// Gets whether to send email to a user about the sharing.
    /// </summary>
    [JsonIgnore]
    public bool SendMail { get; set; } = true;

    /// <summary>
    /// Principal type.
    /// </summary>
    public SharePrincipalType Type { get; }

    /// <summary>
    /// Principal definition.
    /// </summary>
    public IPrincipalDTO Principal { get; set; }

    /// <summary>
    /// The access control list type to set to the share.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ShareAccessControlListType? Acl { get; set; }

    /// <inheritdoc/>
    public bool Equals(SharePrincipalDTO other)
    {
        // Any principal compared with null is unequal.
        if (other == null)
        {
            return false;
        }

        // A principal without a Principal is unequal even to itself, so such entries never match
        // in equality-based lookups or deduplication.
        if (other.Principal == null || Principal == null)
        {
            return false;
        }

        // A missing Acl also makes the comparison fail, so two entries with the same principal but
        // no Acl are kept as distinct.
        if (other.Acl == null || Acl == null)
        {
            return false;
        }

        // Equality uses only the principal type, principal id and Acl; SendMail and Type are
        // ignored. GetHashCode XORs the same three fields to stay consistent with this.
        return ((other.Principal.Type == Principal.Type) && (other.Principal.Id == Principal.Id)
            && (other.Acl == Acl));
    }

    /// <inheritdoc/>
    public override bool Equals(object obj) => Equals(obj as SharePrincipalDTO);

    /// <inheritdoc/>
    public override int GetHashCode()
        => (Principal?.Type.GetHashCode() ?? 0) ^ (Acl?.GetHashCode() ?? 0) ^ (Principal?.Id.GetHashCode() ?? 0);
}

/// <inheritdoc />
[ExcludeFromCodeCoverage]
public class ShareContextRequestDTO : IItemUris
{
    /// <inheritdoc />
    public IEnumerable<string> ItemUris { get; set; }

    /// <summary>
    /// An array of a chosen form IDs to create the final set of allowed actions.
    /// </summary>
    public IEnumerable<int> FormatIds { get; set; }
}

/// <inheritdoc />
[ExcludeFromCodeCoverage]
public class ShareUniqueRequestDTO : IItemUris
{
    /// <inheritdoc />
    public IEnumerable<string> ItemUris { get; set; }

    /// <summary>
    /// An array of WebDAV names of the associated items.
    /// </summary>
    public IEnumerable<string> WebDavNames { get; set; }
}

/// <summary>
/// Data Transfer Object (DTO) representing the share context information sharing context.
/// </summary>
[ExcludeFromCodeCoverage]
public class ShareContextDTO
{
    /// <summary>
    /// The type of the Share to.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ShareType? ShareType { get; set; }

    /// <summary>
    /// The set of the allowed actions.
    /// </summary>
    public AllowedShareAction AllowedActions { get; set; }

    /// <summary>
    /// The access control list types the share is allowed to set.
    /// </summary>
    public IEnumerable<ShareAccessControlListType> AllowedAcl { get; set; } = [];
}
