using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.Abstractions.Services;
using System;

namespace cyroRel.WF.Abstractions.DTO
{
  /// <summary>
  /// A workflow that is available to the current user with possibly pending steps
  /// </summary>
  public class PendingUserWorkflowResultDTO : IWorkflowData
  {    
    public string VariantName { get; set; }

    public string Icon { get; set; }

    /// <summary>
    /// The logical/business entity that started the workflow
    /// </summary>
    public WorkflowPrincipalRef OriginatorRef { get; set; }

    /// <summary>
    /// The participants of the wf
    /// </summary>
    public IEnumerable<WorkflowPrincipalRef> ParticipantsRef { get; set; }

    /// <summary>
    /// URIs of the items the workflow references
    /// </summary>
    public IEnumerable<string> ItemUris { get; set; }

    public IList<string> DisabledItemUris { get; set; }

    /// <summary>
    /// Get the actual config
    /// </summary>
    public INamedConfig GetConfig()
    {
      // Always returns null; the interface member is met without carrying any config.
      return null;
    }

    /// <summary>
    /// Nullable, so a workflow without a deadline leaves it null.
    /// </summary>
    public DateTime? Deadline { get; set; }

    public string ContextData { get; set; }

    public string Caption { get; set; }

    public string DefinitionId { get; set; }

    public string Id { get; set; }

    public string Description { get; set; }

    public DateTime CreateTime { get; set; }

    public string Status { get; set; }
    /// <summary>
    /// Status holds free text and StatusCode the typed value; they are separate properties and may
    /// be set independently.
    /// </summary>
    public WorkflowStatusDTO StatusCode {get;set;}
    public string StatusReason {get;set;}
    public int Progress { get; set; }

    /// <summary>
    /// Used to workaround that most worklists (Tobe progress, owned, tbd, test, audit, delegated) also contain unassigned steps that the user may take
    /// These unassigned steps do however not contain a user name or even a ID, therefore the worklists cannot be paginated correctly
    /// This workaround therefore filters for all returned workflows and Steps where the user is amongst the candidates (by name / ID) and only returns the direct assigned steps
    /// </summary>
    [Obsolete("This is only a workaround and should be removed when Feature 61836 is implemented!")]
    public bool OnlyReturnDirectAssigned { get; set; }


    /// <summary>
    /// Only set in /worklist
    /// </summary>
    public IEnumerable<object> ProgressDetails { get; set; }

    /// <summary>
    /// Holds all steps, while CurrentSteps holds only the pending ones.
    /// </summary>
    public IEnumerable<WorkflowStepInfoDTO> Steps { get; set; }

    /// <summary>
    /// List with only pending steps
    /// </summary>
    public IEnumerable<WorkflowStepInfoDTO> CurrentSteps { get; set; }
  }
}
