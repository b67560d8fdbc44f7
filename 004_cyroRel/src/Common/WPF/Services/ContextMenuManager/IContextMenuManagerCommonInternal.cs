/*
 * Two internal steps: filling a menu item's submenu from command action items for an argument, and
 * localizing a header by command verb with a LocalizerResult.
 */
using System.Collections.Generic;
using cyroRel.API.Plugins;

namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
  /// <summary>The steps ContextMenuManagerCommon calls on itself (replaceable for tests).</summary>
  internal interface IContextMenuManagerCommonInternal
  {
    void createSubMenuItems(object argument, ContextMenuItemVisual item, IEnumerable<CommandActionItemBase> cmditems);

    string localizeHeaderByCommand(string header, string commandVerb, LocalizerResult result);
  }
}
