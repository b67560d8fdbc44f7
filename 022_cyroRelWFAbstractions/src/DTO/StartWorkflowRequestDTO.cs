/*
 * Pairs a workflow definition id with the GenericWorkflowStartDTO data used to start it.
 */
namespace cyroRel.WF.Abstractions.DTO
{
  public class StartWorkflowRequestDTO
  {
    public string DefinitionId { get; set; }
    
    public GenericWorkflowStartDTO StartData { get; set; }
  }
}
