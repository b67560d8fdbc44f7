using Prism.Events;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Context menu command plugin. The host calls ShouldBeVisible and CanExecute before Execute, and
  /// GetItems must never return null or an empty list.
  /// </summary>
  public interface ICommandAction : ICommandActionBase
  {
    /// <summary>
    /// This method is fired when the user selects a command from the context menu.
    /// </summary>
    void Execute();

    /// <summary>
    /// This method is used to enable or disable commands in the context menu
    /// </summary>
    bool CanExecute();

    /// <summary>
    /// Used to determine if a context menu item should be visible. Use for context menu-items that only appear on demand.
    /// </summary>
    bool ShouldBeVisible();

    /// <summary>
    /// Used to list names with associated icons to be shown for the command
    /// </summary>
    /// <returns>List of available items as strings, cannot be empty or null</returns>
    List<CommandActionItem> GetItems();
  }

  /// <summary>
  /// Shared state for command plugins. CommandOption and CommandParam are set by the host and then
  /// read by the other methods, so set them before calling those methods.
  /// </summary>
  public interface ICommandActionBase : INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes the plugin with necessary IHierarchyProvider, IUIStateInstance and IEventAggregator
    /// </summary>
    void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator);

    /// <summary>
    /// Verb that is visible in context menu for the command
    /// </summary>
    string CommandVerb { get; }

    /// <summary>
    /// String option for the command that is passed along to the other methods in the command
    /// </summary>
    string CommandOption { get; set; }

    /// <summary>
    /// Command param that is passed along to other methods in the command.
    /// </summary>
    object CommandParam { get; set; }
  }

  /// <summary>
  /// Async version of GetItems, for commands whose item list needs I/O to build.
  /// </summary>
  public interface ICommandActionGetItemsAsync : ICommandAction, ICommandActionBase
  {
    Task<List<CommandActionItem>> GetItemsAsync();
  }
}
