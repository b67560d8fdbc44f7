/*
 * Common shape of a user or group principal: its ids, tenant, display name and enabled, deleted
 * and visible flags. Type is read-only.
 */
namespace cyroRel.Web.Domain.DTO;

public interface IPrincipalDTO
{
    PrincipalType Type { get; }

    int Id { get; set; }

    string Uid { get; set; }

    int TenantId { get; set; }

    string DisplayName { get; set; }

    bool Enabled { get; set; }

    bool Deleted { get; set; }

    bool Visible { get; set; }
}
