/*
 * Plain IContentTypeField: field name, caption, icon, data type and a disabled flag.
 */
namespace cyroRel.WF.Abstractions.Models
{
  public class ContentTypeField : IContentTypeField
  {
    public string Name { get; set; }
    public string Caption { get; set; }
    public string Icon { get; set; }
    public FieldType DataType { get; set; }
    public bool Disabled { get; set; }
  }
}
