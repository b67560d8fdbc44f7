using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

/// <summary>
/// Per-approver result. PreviousResponses and Inquiries may be null rather than empty.
/// </summary>
[ExcludeFromCodeCoverage]
public class ApproverResultDTO
{
    public string? WorkflowId { get; set; }

    /// <summary>
    /// Unique identifier of request.
    /// </summary>
    public string? RequestId { get; set; }

    public WorkflowPrincipalRef? ApproverRef { get; set; }

    public ApprovalStatus Status { get; set; }

    public WorkflowPrincipalRef? ResponderUserRef { get; set; }

    public ApproverActionResponse Response { get; set; }

    public IEnumerable<PreviousResponseDTO>? PreviousResponses { get; set; }

    public string? Comment { get; set; }

    /// <summary>
    /// Čas (date and time) požiadavky (request) rozhodnutia. 
    /// </summary>
    public DateTime? ResponseTime { get; set; }

    public DateTime? LastReminder { get; set; }

    /// <summary>
    /// Also carried per entry in PreviousResponseDTO.
    /// </summary>
    public DateTime? PlannedReminderDate { get; set; }

    public IEnumerable<InquiryDTO>? Inquiries { get; set; }
}

/// <summary>
/// Transport form of Inquiry without its workflow and request ids or its notification flags.
/// </summary>
public class InquiryDTO
{
    /// <summary>
    /// Id otázky
    /// </summary>
    public string? Id { get; set; }

    /// <summary>
    /// Čas vytvorenia otázky
    /// </summary>
    public DateTime CreationDate { get; set; }

    /// <summary>
    /// Čas odpovede na otázku
    /// </summary>
    public DateTime ResponseDate { get; set; }

    /// <summary>
    /// Entita, ktorá požiadala o odpoveď na otázku
    /// </summary>
    public IWorkflowPrincipal? Sender { get; set; }

    /// <summary>
    /// Entita vyžiadaná o odpoveď na otázku
    /// </summary>
    public IWorkflowPrincipal? Receiver { get; set; }

    /// <summary>
    /// Otázka odoslaná prijímateľovi
    /// </summary>
    public string? Request { get; set; }

    /// <summary>
    /// Odpoveď na otázku od prijímateľa
    /// </summary>
    public string? Response { get; set; }
}
