/*
 * A plugin configuration window reads and writes its settings as string pairs.
 */
using System.Collections.Generic;

namespace cyroRel.API.Plugins
{
  public interface IPluginConfigWindow
  {
    Dictionary<string, string> PluginConfig { get; set; }
  }
}
