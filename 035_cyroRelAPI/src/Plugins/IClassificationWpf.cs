/*
 * A WPF classification plugin gets the provider, UI state and event aggregator through Initialize,
 * and returns its view, edit, create and configuration controls as plain objects for an element
 * format and item.
 */
namespace cyroRel.API.Plugins
{
  using System;
  using Nornenia.Unify.Common;
  using Prism.Events;

  public interface IClassificationWpf
  {
    void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator);
    object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem);
    object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem);
    object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem);
    object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo);
  }
  
  /// <summary>
  /// Plugin metadata that adds a Base type to the name and description.
  /// </summary>
  public interface IClassificationWpfMetadata : IPluginMetadata
  {
    Type Base { get; }
  }
}
