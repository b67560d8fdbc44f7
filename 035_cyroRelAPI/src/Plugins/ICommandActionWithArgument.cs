using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Command variant whose methods take the current selection or context as an argument. Its
  /// GetItems(argument) must not return null or an empty list either.
  /// </summary>
  public interface ICommandActionWithArgument : ICommandAction
  {
    /// <summary>
    /// This method is fired when the user selects a command from the context menu.
    /// </summary>
    void Execute(object argument);

    /// <summary>
    /// This method is used to enable or disable commands in the context menu
    /// </summary>
    bool CanExecute(object argument);

    /// <summary>
    /// Used to determine if a context menu item should be visible. Use for context menu-items that only appear on demand.
    /// </summary>
    bool ShouldBeVisible(object argument);

    /// <summary>
    /// Used to list names with associated icons to be shown for the command
    /// </summary>
    /// <returns>List of available items as strings, cannot be empty or null</returns>
    List<CommandActionItem> GetItems(object argument);
  }

  /// <summary>
  /// Async item list whose items also carry arguments.
  /// </summary>
  public interface ICommandActionWithArgumentGetItemsAsync : ICommandActionWithArgument
  {
    Task<List<CommandActionItemWithArguments>> GetItemsAsync(object argument);
  }
}
