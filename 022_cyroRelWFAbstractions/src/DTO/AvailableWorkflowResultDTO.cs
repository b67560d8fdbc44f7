/*
 * A workflow the caller can start, given by definition id, variant, caption, description, icon and
 * start link.
 */
namespace cyroRel.WF.Abstractions.DTO
{
  public class AvailableWorkflowResultDTO
  {
    public string DefinitionId { get; set; }
    public string Icon { get; set; }
    public string VariantName { get; set; }
    public string Caption { get; set; }
    public string Description { get; set; }
    public Uri StartLink { get; set; }
  }
}
