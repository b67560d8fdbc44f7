/*
 * Marks the selected deleted folder in the recycle bin for definite deletion, after checking the
 * delete right and asking for confirmation. The server call runs synchronously inside a progress
 * dialog callback. That callback reports the folder name as step one of two, and reports the error
 * details when marking fails. A success counter set in the callback decides afterwards whether the
 * tree is rebuilt with the recycle bin root selected.
 */
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Resources;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Forms.CommandAction {
  /// <summary>
  /// Implementation of an action that marks a recycled folder for definite deletion.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", "MarkFolderToDeleteDefinitelyNowCommandAction")]
  [ExportMetadata("Description", "Marks a folder in the recycle bin that the CleanupJob deletes it on the next run.")]
  public class MarkFolderToDeleteDefinitelyNow : BaseCommand {
    /// <summary>
    /// Executes an action.
    /// </summary>
    public override void Execute() {
      if (!CanExecute())
        return;

      // Read from the base command's SelectedHierarchyElement rather than from UIStateInstance,
      // hence its own null check.
      var folder = SelectedHierarchyElement;
      if (folder == null)
        return;

      if (!HierarchyProvider.Security_IsAllowed(folder.ItemUri, FolderRights.Delete)) {
        Helper.ShowMessageBoxNoRight(FolderRights.Delete);
        return;
      }

      // Cancelling the confirmation ends the action before any server call.
      if (!Helper.ShowMessageBoxOkCancel(Localization.MarkFolderToDeleteDefinitelyNow_Title, Localization.MarkFolderToDeleteDefinitelyNow_Question))
        return;

      int failed = 0;
      int success = 0;
      ProgressWindow.Start(progressDialogContext => {
        progressDialogContext.Report(1, 2,
          string.Format(Localization.MarkFolderToDeleteDefinitelyNow_Progress, folder.Item?.WebDavName));

        // Waited on synchronously, so the outcome is known before the callback returns.
        var r = AsyncHelpers.RunSync(() => HierarchyProvider.MarkItemForDeleteDefiniteAsync(folder.ItemUri));
        if (r.IsFailure) {
          var errorDetails = string.Format(Localization.MarkFolderToDeleteDefinitelyNow_FailedDetails, folder.Item?.WebDavName, folder.ItemUri) + " " + r.Exception?.Message;
          progressDialogContext.Report(2, 2,
            string.Format(Localization.MarkFolderToDeleteDefinitelyNow_Failed, folder.Item?.WebDavName),
            errorDetails);

          failed++;
        } else if (!string.IsNullOrEmpty(r.Result)) {
          // A call that succeeds but returns non-empty text also counts as a failure, and that
          // text is appended to the details in place of an exception message.
          var errorDetails = string.Format(Localization.MarkFolderToDeleteDefinitelyNow_FailedDetails, folder.Item?.WebDavName, folder.ItemUri) + " " + r.Result;
          progressDialogContext.Report(2, 2,
            string.Format(Localization.MarkFolderToDeleteDefinitelyNow_Failed, folder.Item?.WebDavName),
            errorDetails);

          failed++;
        } else {
          success++;
        }
      }, new ProgressDialogSettings(true, true, false, System.Windows.Application.Current?.MainWindow, Localization.MarkFolderToDeleteDefinitelyNow_Title, true));

      // The tree is reinitialised only after a counted success, reselecting the
      // 'recycleddocuments' root in the recycle bin site. A failure leaves the tree as it is.
      if (success > 0) {
        EventAggregator.GetEvent<TreeReInitializeAndSelectEvent>().Publish(TreeReInitializeAndSelectArguments.Create("recycleddocuments", HierarchySiteType.RecycleBin));
      }
    }

    /// <summary>
    /// Determine if the action can execute with the current state of the command.
    /// </summary>
    /// <returns>True when the action can execute, false if not.</returns>
    public override bool CanExecute() {
      // Excludes the recycle bin root itself (item URI 'recycleddocuments') and any element not
      // flagged as deleted.
      if (UIStateInstance.SelectedHierarchyElement == null ||
             UIStateInstance.SelectedHierarchyElementItemURI == null ||
             string.Equals(UIStateInstance.SelectedHierarchyElement.ItemUri, "recycleddocuments") ||
             UIStateInstance.SelectedHierarchyElement.Deleted == false
        ) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Determine if the action should be visible.
    /// </summary>
    /// <returns>True when the action can execute, false if not.</returns>
    public override bool ShouldBeVisible() {
      // Shown only while the recycle bin site is active and an element is selected. Whether the
      // action is enabled is decided separately by CanExecute.
      return (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.RecycleBin) && (SelectedHierarchyElement != null);
    }
  }
}
