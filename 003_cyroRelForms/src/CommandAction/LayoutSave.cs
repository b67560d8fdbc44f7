using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.DocumentGrid;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Forms.CommandAction {
  /// <summary>
  /// Implementation of an action to save the document list layout as the default one.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", "LayoutSaveCommandAction")]
  [ExportMetadata("Description", "Saves the current Doclist Layout for the current Format as the default one.")]
  public class LayoutSave : BaseCommand {
    /// <summary>
    /// Executes an action.
    /// </summary>
    public override void Execute() {
      if (!CanExecute())
        return;

      // The Save right is checked on the selected folder before the event is published; CanExecute
      // checks no rights.
      if (!HierarchyProvider.Security_IsAllowed(UIStateInstance.SelectedHierarchyElementStringItemUri, FolderRights.Save)) {
        Helper.ShowMessageBoxNoRight(FolderRights.Save);
        return;
      }
      // Published with no payload; subscribers read the current layout themselves.
      EventAggregator.GetEvent<LayoutSaveAsDefault>().Publish(null);
    }

    /// <summary>
    /// Determine if the action can execute with the current state of the command.
    /// </summary>
    /// <returns>True when the action can execute, false if not.</returns>
    public override bool CanExecute() {
      // Also the null guard for the URI used by the later checks.
      if (UIStateInstance.SelectedHierarchyElementItemURI == null)
        return false;
      if ((UIStateInstance.SelectedHierarchyElement != null) &&
          (UIStateInstance.SelectedElementFormat != null) &&
          (UIStateInstance.SelectedHierarchyElement.ElementType != ElementType.Undefined) &&
          (UIStateInstance.SelectedElementFormat.Id > 0)) {
        return true;
      }

      // In the user tree only elements deeper than the first level qualify.
      if (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.UserTree && UIStateInstance.SelectedHierarchyElementItemURI.GetLevelCount() > 1) {
        return true;
      }
      // Otherwise enabled when the hierarchy has a Grouping site.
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
      // Shown only in inbox, item folder, definite archive and user tree sites.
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
