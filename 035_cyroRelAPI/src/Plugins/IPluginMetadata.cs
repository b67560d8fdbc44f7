/*
 * The base metadata that the plugin metadata interfaces extend: a name and a description.
 */
namespace cyroRel.API.Plugins
{
  public interface IPluginMetadata
  {
    string Name { get; }
    string Description { get; }
  }
}
