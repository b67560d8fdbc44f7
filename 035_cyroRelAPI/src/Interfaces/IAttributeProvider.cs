using Nornenia.Unify.CommonItemURI;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API.Interfaces
{
  /// <summary>
  /// Reads and writes name/value attributes on the item addressed by an item URI. Each method
  /// returns its result wrapped in a HierarchyProviderResult instead of throwing, so callers must
  /// check that result.
  /// </summary>
  public interface IAttributeProvider
  {
    /// <summary>
    /// Fetches a list of all NameValues that are associated with the given folder
    /// </summary>
    Task<HierarchyProviderResult<List<NameValue>>> Attribute_GetAllAsync(string itemUri);
    /// <summary>
    /// Fetches list of given NameValues for a given folder
    /// </summary>
    Task<HierarchyProviderResult<List<NameValue>>> Attribute_GetMultipleAsync(string itemUri, List<string> names);
    /// <summary>
    /// Fetches an individual NameValue pair for a specified folder
    /// </summary>
    Task<HierarchyProviderResult<NameValue>> Attribute_GetSpecificAsync(string itemUri, string name);
    /// <summary>
    /// Saves one or more NameValue pairs for a given folder
    /// </summary>
    Task<HierarchyProviderResult<bool>> Attribute_SetMultipleAsync(string itemUri, List<NameValue> nameValues);
    /// <summary>
    /// Saves a singler NameValue pair to the given folder
    /// </summary>
    Task<HierarchyProviderResult<bool>> Attribute_SetSpecificAsync(string itemUri, NameValue nameValue);
  }
}
