/*
 * Principal data for mail: UID, email address, display name and type, plus optional language,
 * avatar and extra data.
 */
using System.Collections.Generic;

#nullable enable

namespace cyroRel.WF.Abstractions.Models
{
  public class PrincipalEmailProps : IWorkflowPrincipalRef
  {
    public string UID { get; set; }
    public string Email { get; set; }
    public string DisplayName { get; set; }
    /// <summary>
    /// Only Lang, Avatar and AdditionalData are nullable under the enabled nullable context.
    /// </summary>
    public string? Lang { get; set; }
    public string? Avatar { get; set; }
    public WorkflowPrincipalType Type { get; set; }
    public IDictionary<string, object>? AdditionalData { get; set; }
  }
}
