using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

[ExcludeFromCodeCoverage]
public class NewApprovalRequestDTO : GenericWorkflowStartDTO
{
    /// <summary>
    /// Has no setter, so it is set only through the constructor.
    /// </summary>
    [Required]
    public IEnumerable<WorkflowPrincipalRef> ApproversRef { get; }

    /// <summary>
    /// A custom description to allow additional details about then current workflow
    /// </summary>
    public string? Description { get; set; }

    public DateTime? Deadline { get; set; }

    public bool StartSuspended { get; set; }

    /// <summary>
    /// Defaults to "Approval" when the caller does not pick a variant.
    /// </summary>
    public string VariantName { get; set; } = "Approval";

    /// <param name="itemUris">Identifiers for contentItems affected by this request</param>
    public NewApprovalRequestDTO(IEnumerable<WorkflowPrincipalRef> approversRef, IEnumerable<string?>? itemUris = null)
    {
        ApproversRef = approversRef;
        // A null itemUris is stored as null, not as an empty list.
        ItemUris = itemUris;
    }
}
