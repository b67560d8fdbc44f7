using cyroRel.API.Plugins.Classification.ExtraAttributes;
using Nornenia.API;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Extra plugin implementation for providing grid data for extra attribute
  /// </summary>
  public interface IExtraAttributeDataRowsProvider
  {
    /// <summary>
    /// Loads grid data for the extra attributes into the item and returns true on success.
    /// </summary>
    Task<bool> GetDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, LookupOptions lookupOptions);

    /// <summary>
    /// Saves the data that is stored in the item.RunTime.ExtraAttributes(cyroRel.API.Plugins.Classification.ExtraAttributes.ExtraAttributesRuntimeCollection).
    /// <para>The data needs to be stored in the same format that is defined in the GetDataAsync method.</para>
    /// </summary>
    Task<bool> SaveDataAsync(ExtraAttributeDataProviderSource dataSource, HierarchyItem item, List<ExtraAttributeDefinition> attributes, IExtraAttributeDataAuditLog auditLog);
  }
}
