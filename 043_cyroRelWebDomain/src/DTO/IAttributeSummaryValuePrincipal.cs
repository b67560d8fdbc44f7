/*
 * Defines the id, display name, description and email members that the user and group summary
 * values both implement.
 */
using JetBrains.Annotations;

namespace cyroRel.Web.Domain.DTO
{
    [UsedImplicitly]
    public interface IAttributeSummaryValuePrincipal: ISummaryAttributeValue
    {
        string Id { get; set; }

        string DisplayName { get; set; }

        string Description { get; set; }

        string Email { get; set; }
    }
}
