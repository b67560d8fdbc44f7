/*
 * Describes a template by id, caption, description and language.
 */
namespace cyroRel.WF.Abstractions.Models
{
  public class TemplateInfo
  {
    public string TemplateId { get; set; }
    public string Caption { get; set; }
    public string Description { get; set; }
    public string Language { get; set; }
  }
}
