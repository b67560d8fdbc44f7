namespace cyroRel.WF.Abstractions.DTO
{
  /// <summary>
  /// Identifies a step by its numeric ID, with its name.
  /// </summary>
  public class WorkflowSearchResultStepInfoDTO
  {
    public int StepId { get; set; }

    public string Name { get; set; }
  }	
}
