using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.DocumentGrid;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Forms.CommandAction {
  /// <summary>
  /// Implementation of an action to save the document list layout of the current user as the default one.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", "LayoutSaveUserCommandAction")]
  [ExportMetadata("Description", "Saves the current Doclist Layout for the current User and Format as the default one.")]
  public class LayoutSaveUser : BaseCommand {
    /// <summary>
    /// Executes an action.
    /// </summary>
    public override void Execute() {
      if (!CanExecute())
        return;

      // No rights check here: saving only for the current user is allowed without the folder Save
      // right.
      EventAggregator.GetEvent<LayoutSaveUserAsDefault>().Publish(null);
    }

    /// <summary>
    /// Determine if the action can execute with the current state of the command.
    /// </summary>
    /// <returns>True when the action can execute, false if not.</returns>
    public override bool CanExecute() {
      if (UIStateInstance.SelectedHierarchyElementItemURI == null)
        return false;
      // Unlike the save for everyone, any format id is accepted here.
      if ((UIStateInstance.SelectedHierarchyElement != null) &&
          (UIStateInstance.SelectedElementFormat != null) &&
          (UIStateInstance.SelectedHierarchyElement.ElementType != ElementType.Undefined)) {
        return true;
      }

      if (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.UserTree && UIStateInstance.SelectedHierarchyElementItemURI.GetLevelCount() > 1) {
        return true;
      }
      if (HierarchyProvider.HasSiteItemSync(HierarchySiteType.Grouping, UIStateInstance.SelectedHierarchyElementItemURI.HierarchyID)) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Determine if the action should be visible.
    /// </summary>
    /// <returns>True when the action can execute, false if not.</returns>
    public override bool ShouldBeVisible() {
      if (!HasUIStateInstance || !(
        UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Inbox ||
        UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.ItemFolder ||
        UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.ItemFolder_DefiniteArchive ||
        UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.UserTree
        )) {
        return false;
      }

      if (IsValidStringFolderItemUri()) {
        return true;
      }
      return false;
    }
  }
}
