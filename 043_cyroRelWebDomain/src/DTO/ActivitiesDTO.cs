/*
 * Holds a list of activity entries together with the cleanup keep rule and the storage retention
 * info that apply to them.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class ActivitiesDTO
{
    public IEnumerable<ActivityDTO> Items { get; set; } = new List<ActivityDTO>();

    public CleanupKeepInfoDTO Keep { get; set; }

    public RetentionInfoDTO Retention { get; set; }
}
