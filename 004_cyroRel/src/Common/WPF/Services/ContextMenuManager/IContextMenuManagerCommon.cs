using System.Collections.ObjectModel;

namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
  /// <summary>Context-menu resolution shared by the clients (implemented by ContextMenuManagerCommon).</summary>
  public interface IContextMenuManagerCommon
  {
    /// <summary>Fills the submenu of item with the command actions of commandVerb for argument.</summary>
    void LoadSubMenuItems(string commandVerb, ContextMenuItemVisual item, object argument);

    /// <summary>The localized header for a command verb (or the header itself when none is found).</summary>
    string LocalizeHeader(string header, string commandVerb);

    /// <summary>Decides visibility/enabled state of the menu items.</summary>
    void CheckMenuConditions(ObservableCollection<ContextMenuItemVisual> contextMenuItems);

    void CheckMenuConditions(ObservableCollection<ContextMenuItemVisual> contextMenuItems, object argument);
  }
}
