namespace cyroRel.API.Plugins
{
  using System.Threading.Tasks;
  using Nornenia.Unify.Common;

  /// <summary>
  /// Interface for classifications with the async Before- and AfterSave methods
  /// </summary>
  public interface IClassificationExAsync
  {
    /// <summary>
    /// Called before a save. The returned item is the one that gets saved, so return the input when
    /// no change is needed.
    /// </summary>
    Task<T> BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation) where T : HierarchyItem;
    /// <summary>
    /// Called after the item has been saved, with the same operation kind that was passed to
    /// BeforeSaveClassification.
    /// </summary>
    Task AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation) where T : HierarchyItem;
  }
}
