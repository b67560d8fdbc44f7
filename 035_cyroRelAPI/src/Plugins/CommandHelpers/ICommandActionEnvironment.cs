/*
 * Adds read-only access to the hierarchy provider, UI state service and Prism event aggregator to
 * ICommandActionBase.
 */
namespace cyroRel.API.Plugins.CommandHelpers
{
  public interface ICommandActionEnvironment : ICommandActionBase
  {
    IHierarchyProvider HierarchyProvider { get; }
    IUIStateService UIStateInstance { get; }
    Prism.Events.IEventAggregator EventAggregator { get; }
  }
}
