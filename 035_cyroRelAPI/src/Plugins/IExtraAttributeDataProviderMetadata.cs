using System;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Plugin metadata that names the types of the data provider's config classes.
  /// </summary>
  public interface IExtraAttributeDataProviderMetadata : IPluginMetadata
  {
    /// <summary>
    /// Defines the type of the data providers' config class.
    /// <para>Set to null if the data provider doesn't have a config page.</para>
    /// </summary>
    Type[] ConfigTypes { get; }
  }
}
