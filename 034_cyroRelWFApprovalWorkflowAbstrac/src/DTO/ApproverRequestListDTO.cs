using System.Collections.Generic;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

public class ApproverRequestListDTO
{
    public string? WorkflowId { get; set; }

    /// <summary>
    /// Skip and Take describe the page shown. NonPagedCount and PendingCount count across all
    /// pages.
    /// </summary>
    public int Skip { get; set; }

    public int Take { get; set; }

    /// <summary>
    /// Počet všetkých oprávnení bez paginácie
    /// </summary>
    public int NonPagedCount { get; set; }

    /// <summary>
    /// All requests which are pending
    /// </summary>
    public int PendingCount { get; set; }

    public IEnumerable<ApproverRequestDTO>? Requests { get; set; }
}
