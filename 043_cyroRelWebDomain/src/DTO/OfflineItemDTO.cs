/*
 * Describes an offline item by id and URI, with a document flag, breadcrumb and an optional
 * last-update time.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class OfflineItemDTO
{
    public string Id { get; set; }

    public string ItemUri { get; set; }

    public bool IsDoc { get; set; }

    public DateTime? LastUpdate { get; set; }

    public BreadcrumbResultDTO Breadcrumb { get; set; }
}
