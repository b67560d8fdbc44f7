using cyroRel.WF.Abstractions.Models;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.DTO
{
  /// <summary>
  /// DTO definition model used to start a new workflow
  /// </summary>
  public class GenericWorkflowStartDTO : IWorkflowStart
  {
    /// <summary>
    /// Names a variant of the definition, which is passed separately in
    /// StartWorkflowRequestDTO.DefinitionId.
    /// </summary>
    public string VariantName { get; set; }

    /// <summary>
    /// The URIs of the files the workflow will reference
    /// </summary>
    public IEnumerable<string> ItemUris { get; set; }

    /// <summary>
    /// Arbitrary data saved in the workflow start that the next user / the end user may need
    /// </summary>
    public string ContextData { get; set; }

    /// <summary>
    /// Optional informal originator of the work, e.g. started by someone outside the app
    /// </summary>
    public WorkflowPrincipalRef? OriginatorRef { get; set; }
  }
}
