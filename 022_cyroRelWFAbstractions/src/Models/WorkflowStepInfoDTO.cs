/*
 * Step details sent to clients: texts, status, assignee and responder refs, creation and response
 * times, the available actions and whether any user actions exist.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
  /// <summary>
  /// Return value of workflow/byuri|byuid
  /// </summary>
  public class WorkflowStepInfoDTO : IWorkflowStepInfo
  {
    public string Caption { get; set; }

    public string Description {get;set;}

    public string Comment { get; set; }

    public string Status { get; set; }

    /// <summary>
    /// Uses the concrete WorkflowPrincipalRef, whose Equals compares only Type and UID.
    /// </summary>
    public WorkflowPrincipalRef Assignee { get; set; }

    public WorkflowPrincipalRef Responder { get; set; }
    
    public DateTimeOffset? ResponseTime { get; set; }

    public DateTimeOffset? CreationTime { get; set; }

    public IEnumerable<WorkflowAction> Actions { get; set; }

    public bool HasUserActions {get;set;}
  }
}
