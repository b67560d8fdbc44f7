/*
 * Describes a workflow definition and its variants; IsSystem is computed from Id and never stored.
 */
namespace cyroRel.WF.Abstractions.DTO
{
  public class WorkflowDefinitionDTO
  {    
    private static string[] systemWorkflows = new[]
    {
      "PurgeWorkflow",
      "NotificationWorkflow"
    };

    public string Id { get; set; }
    public string Caption { get; set; }
    public bool IsSystem 
    {
      get {
        // Exact, case-sensitive match: PurgeWorkflow counts as system but purgeworkflow does not,
        // and a null Id gives false.
        return systemWorkflows.Contains(Id);
      }
    }

    public IEnumerable<WorkflowVariantDTO> Variants { get; set; }
  }
}
