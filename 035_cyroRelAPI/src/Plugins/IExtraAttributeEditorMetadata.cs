using System;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Plugin metadata that names the types of the editor's config classes.
  /// </summary>
  public interface IExtraAttributeEditorMetadata : IPluginMetadata
  {
    /// <summary>
    /// Defines the type of the data editors' config class.
    /// <para>Set to null if the data editor doesn't have a config page.</para>
    /// </summary>
    Type[] ConfigTypes { get; }
  }
}
