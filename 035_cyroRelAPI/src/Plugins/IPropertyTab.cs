using Nornenia.Unify.Common;
using Prism.Events;
using System.Collections.Generic;
using System.Windows.Input;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Plugin that adds a tab to the document or folder property dialogs.
  /// </summary>
  public interface IPropertyTab
  {
    string Header { get; } //Header for header texts and other info that is visible in FormHeaderControl
    string Icon { get; } //Path to a PNG icon file which is visible on the header

    /// <summary>
    /// IsDirty and IsValid are read by the host to decide whether the tab can be saved.
    /// </summary>
    bool IsDirty { get; set; }
    bool IsValid { get; set; }

    /// <summary>
    /// Called once with the dialog that hosts the tab, before any other method.
    /// </summary>
    void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator eventAggregator, PropertyTabHost currentHost); 
    bool IsEnabled(HierarchyItem hierarchyItem); //determines whether the tab is view-only or editable
    bool IsVisible(HierarchyItem hierarchyItem); //determines whether the tab is visible or not
    object GetViewControl(ElementFormat elementFormat, HierarchyElement parentHierarchyElement, HierarchyItem hierarchyItem, object obj = null);
    /// <summary>
    /// Returns the extra buttons for the tab. ExecuteCommand receives the ID of the button that was
    /// clicked.
    /// </summary>
    List<IPropertyTabCommand> GetCustomCommands();
    bool ExecuteCommand(string ID, HierarchyItem hierarchyItem);
  }

  /// <summary>
  /// Button on a property tab, identified by an ID that is unique within the tab.
  /// </summary>
  public interface IPropertyTabCommand
  {
    string ID { get; } //unique id to be able to determine which button was clicked
    object Content { get; } //button content which may be either text or an image
    ICommand Command { get; }
  }
}
