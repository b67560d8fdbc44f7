/*
 * An empty WPF marker for archive suggestions, whose metadata adds a Base type.
 */
using System;

namespace cyroRel.API.Plugins
{
  public interface IArchiveSuggestionWpf
  {

  }
  
  public interface IArchiveSuggestionWpfMetadata : IPluginMetadata
  {
    Type Base { get; }
  }
}
