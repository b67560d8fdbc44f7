using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

/// <summary>
/// <see cref="cyroRel.WF.ApprovalWorkflow.Abstractions.Models.ApproverResponse"/> DTO
/// </summary>
[ExcludeFromCodeCoverage]
public class PreviousResponseDTO
{
    public WorkflowPrincipalRef? ResponderUserRef { get; set; }

    /// <summary>
    ///  Definicia moznej schvalovacej akcie
    /// </summary>
    public ApproverActionResponse Response { get; set; }

    /// <summary>
    /// Komentar k prijatemu schvaleniu
    /// </summary>
    public string? Comment { get; set; }

    /// <summary>
    /// Dátum odpovede
    /// </summary>
    public DateTime? On { get; set; }

    /// <summary>
    /// Reminder date tied to this earlier response, if one was planned.
    /// </summary>
    public DateTime? PlannedReminderDate { get; set; }
}
