using cyroRel.API.Plugins.Classification.ExtraAttributes;
using Prism.Events;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Plugin that decides whether a context menu item is visible from a condition parameter in the
  /// configuration. Initialize must be called first.
  /// </summary>
  public interface ICommandCondition
  {
    /// <summary>
    /// Initializes the plugin with necessary IHierarchyProvider, IUIStateInstance and IEventAggregator
    /// </summary>
    void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator);

    /// <summary>
    /// Used to determine if a context menu item should be visible. Use for context menu-items that only appear on demand.
    /// </summary>
    bool ShouldBeVisible(string conditionParam);
  }
}
