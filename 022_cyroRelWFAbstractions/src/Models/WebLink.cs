/*
 * A named link whose Url is a plain string, not a parsed Uri.
 */
namespace cyroRel.WF.Abstractions.Models
{
  public class WebLink
  {
    public string Name { get; set; }
    public string Url { get; set; }
  }
}
