/*
 * Plugin metadata for WPF extra attribute editors, adding a Base type.
 */
using System;

namespace cyroRel.API.Plugins
{
  public interface IExtraAttributeEditorWpfMetadata : IPluginMetadata
  {
    Type Base { get; }
  }
}
