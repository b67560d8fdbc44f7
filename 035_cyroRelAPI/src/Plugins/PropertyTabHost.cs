/*
 * Property tab hosts; there is no zero member, so default(PropertyTabHost) names neither host.
 */
namespace cyroRel.API.Plugins
{
  public enum PropertyTabHost
  {
    DocumentProperties = 1,
    FolderProperties = 2,
  }
}
