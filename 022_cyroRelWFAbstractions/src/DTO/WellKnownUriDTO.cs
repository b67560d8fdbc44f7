/*
 * A name paired with a URI; both are set only through the constructor, since there is no
 * parameterless one.
 */
namespace cyroRel.WF.Abstractions.DTO
{
  public class WellKnownUriDTO
  {
    public string Name { get; set; }
    public Uri Uri { get; set; }

    public WellKnownUriDTO(string name, Uri uri)
    {
      Name = name;
      Uri = uri;
    }
  }
}
