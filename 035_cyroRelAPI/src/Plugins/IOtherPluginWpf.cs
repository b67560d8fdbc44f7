using System;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Interface which is mainly needed for WPF purposes
  /// so that the UIStateInstance can be accessed instantly
  /// when the library is loaded
  /// </summary>
  public interface IOtherPluginWpf
  {

  }
  
  /// <summary>
  /// Metadata of a WPF plugin. Base is the type of the matching non-WPF plugin.
  /// </summary>
  public interface IOtherPluginWpfMetadata : IPluginMetadata
  {
    Type Base { get; }
  }
}
