/*
 * Display row for one task in a flow's history: caption, description, status and both timestamps
 * are already strings, and people are given as email properties, so any localizing or formatting
 * happens before the row is filled.
 */
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

public class HistoryFlowTaskDTO
{
    public string Caption { get; set; }
    public string? Description { get; set; }
    public string Status { get; set; }
    public string? Color { get; set; }
    public string? BsColor { get; set; }
    public bool IsPending { get; set; }
    public bool IsNext { get; set; }
    public string? Action { get; set; }
    public string? Icon { get; set; }
    public PrincipalEmailProps? Assignee { get; set; }
    public string? Comment { get; set; }
    public string? RespondedAt { get; set; }
    public PrincipalEmailProps? Responder { get; set; }

    public string? TimedOutAt { get; set; }
}
