using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using cyroRel.WF.Abstractions;
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

/// <summary>
/// State of one approver's request within an approval. Each new instance gets a fresh 32-hex-digit
/// RequestId ("N" format).
/// </summary>
[ExcludeFromCodeCoverage]
public class ApproverRequest
{

    /// <summary>
    /// Globálne jedinečný identifikátor žiadosti v rámci schvaľovacieho procesu napr. GUID.
    /// </summary>
    public string RequestId { get; set; } = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);

    public WorkflowPrincipalRef? ApproverRef { get; set; }

    /// <summary>
    /// Dátum kedy sa poslala posledná pripomienka
    /// </summary>
    public DateTime? LastReminder { get; set; }

    public ApprovalStatus Status { get; set; }

    /// <summary>
    /// Starts empty, never null, unless a caller assigns null.
    /// </summary>
    public IList<Inquiry> Inquiries { get; set; } = new List<Inquiry>();

    /// <summary>
    /// Posledná odpoveď <see cref="ApproverResponse"/>
    /// </summary>
    public ApproverResponse Response { get; set; } = new ApproverResponse();

    public string? Comment { get; set; }

    /// <summary>
    /// Has no setter, so history is appended to, never replaced. Response starts as an empty
    /// object, not null; use IsEmpty to check for a reply.
    /// </summary>
    public IList<ApproverResponse> PreviousResponses { get; } = new List<ApproverResponse>();

    public ApproverRequest() { }

    public ApproverRequest(WorkflowPrincipalRef approverRef)
    {
        ApproverRef = approverRef;
    }

}
