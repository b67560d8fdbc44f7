/*
 * Plain IContentTypeFieldValue: a stored value with its display caption.
 */
namespace cyroRel.WF.Abstractions.Models
{
  public class ContentTypeFieldValue : IContentTypeFieldValue
  {
    public string Value { get; set; }
    public string Caption { get; set; }
  }
}
