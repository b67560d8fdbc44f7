using System.Collections.Generic;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Metadata that places a property tab in its host dialogs and sets its order.
  /// </summary>
  public interface IPropertyTabMetadata : IPluginMetadata
  {
    IEnumerable<PropertyTabHost> TargetHost { get; }
    int TabIndex { get; } //plugins are bound to this value so make sure not to assign a controls random index. Values may only be positive so each group of indexes can be separated
                          //indexes within the same half-hundred are grouped together, eg. 1-50 for DocumentProperties and 51-100 for FolderProperties.
                          //indexes need to be half-hundred apart so there will be additional room for developers.
    bool IsDefault { get; } //determines whether to select the tab as default or not
  }
}
