namespace cyroRel.WF.Abstractions.DTO
{
  /// <summary>
  /// A variant's name with its display caption.
  /// </summary>
  public class WorkflowVariantDTO
  {
    public string Name { get; set; }
    public string Caption { get; set; }
  }
}
