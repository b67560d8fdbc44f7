using cyroRel.WF.Abstractions.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

/// <summary>
/// IsEmpty is true only when all four fields hold defaults. A Response set to any non-default value
/// makes the reply non-empty even without a responder.
/// </summary>
[ExcludeFromCodeCoverage]
public class ApproverResponse
{
    public WorkflowPrincipalRef? ResponderUserRef { get; set; }

    /// <summary>
    ///  Definicia moznej schvalovacej akcie
    /// </summary>
    public ApproverActionResponse Response { get; set; }

    /// <summary>
    /// komentar k prijatemu schvaleniu
    /// </summary>
    public string? Comment { get; set; }

    /// <summary>
    /// Dátum odpovede
    /// </summary>
    public DateTime? On { get; set; }

    /// <summary>
    /// Vráti TRUE, ak je odpoveď prázdna.
    /// </summary>
    public bool IsEmpty() => ResponderUserRef is null && Response == default && Comment is null && !On.HasValue;
}

/// <summary>
/// Forwards the request to other approvers. IsDelegation defaults to false.
/// </summary>
[ExcludeFromCodeCoverage]
public class ApproverForwardResponse : ApproverResponse
{
    public IEnumerable<WorkflowPrincipalRef>? NewApproversRef { get; set; }

    public bool IsDelegation { get; set; } = false;
}

[ExcludeFromCodeCoverage]
public class ApproverFreezeResponse : ApproverResponse
{
    /// <summary>
    /// Non-nullable, so an unset value reads as DateTime.MinValue.
    /// </summary>
    public DateTime ReminderDate { get; set; }
}
