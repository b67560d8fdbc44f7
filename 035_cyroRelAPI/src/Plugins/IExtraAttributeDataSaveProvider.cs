using cyroRel.API.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Implementation for handling extra attribute data before and after save.
  /// </summary>
  public interface IExtraAttributeDataSaveProvider
  {
    /// <summary>
    /// Called in the beginning of the save operation.
    /// The changes are not yet applied to the item or stored to the server.
    /// <para>If there is some problem that prevents the save then return false.</para>
    /// <para>If the implementation returns false the save is canceled.</para>
    /// </summary>
    Task<bool?> BeforeSaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, ItemOperation operation);

    /// <summary>
    /// Called in the end of the save operation.
    /// <para>The item is already stored. </para>
    /// </summary>
    Task<bool> AfterSaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, ItemOperation operation);
  }
}
