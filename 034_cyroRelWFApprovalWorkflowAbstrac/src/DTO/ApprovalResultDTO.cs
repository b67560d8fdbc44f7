/*
 * Carries the result view of one approval workflow: its identity, status, timing, overall verdict,
 * each approver's result and the affected item URIs.
 */
using cyroRel.WF.Abstractions;
using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

[ExcludeFromCodeCoverage]
public class ApprovalResultDTO
{
    public string? VariantName { get; set; }

    public string? WorkflowDefinitionId { get; set; }

    /// <summary>
    /// Unique identifier that connected to the workflow.
    /// </summary>
    public string WorkflowId { get; set; }

    public WfStatus WorkflowStatus  { get; set; }

    public string? Description { get; set; }

    public WorkflowPrincipalRef? OriginatorRef { get; set; }

    public DateTime CreateTime { get; set; }

    public DateTime? Deadline { get; set; }

    public DateTime? CompleteTime { get; set; }

    public ApprovalStatus Verdict { get; set; }

    /// <summary>
    /// Nothing initializes Approvers here, so it stays null until a caller assigns it, even though
    /// its type is not nullable.
    /// </summary>
    public IList<ApproverResultDTO> Approvers { get; set; }

    public IList<string>? ItemUris { get; set; }

    /// <summary>
    /// Newtonsoft.Json leaves ContextData out entirely when it is null instead of writing a null
    /// property.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string? ContextData { get; set; }

    public bool StartSuspended { get; set; }
}
