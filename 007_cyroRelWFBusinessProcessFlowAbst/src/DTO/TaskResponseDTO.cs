/*
 * A user's answer to a task: the resulting model status, optional comment and user id.
 */
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

public class TaskResponseDTO
{
    public FlowTaskStatus Status { get; set; }

    public string? Comment { get; set; }

    public string? UserId { get; set; }
}
