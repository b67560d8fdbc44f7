/*
 * Permanently deletes the documents selected in the recycled-documents view, and is exported
 * through MEF as a command action. Execute checks CanExecute, the delete right on every selected
 * document and a user confirmation. It then runs DeleteDocuments inside a cancellable progress
 * window, which calls the hierarchy provider once per document and reports each outcome. Only when
 * at least one document came back deleted or purged does Execute publish the events that refresh
 * the document content and the active tree node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.WCF;

namespace cyroRel.Forms.CommandAction
{
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", nameof(DocumentDeleteDefinite) + "CommandAction")]
  [ExportMetadata("Description", "Deletes a Document without moving it to the recycle bin.")]
  public class DocumentDeleteDefinite : BaseCommand
  {
    public override void Execute()
    {
      // CanExecute requires the recycled-documents element to be selected with a non-empty
      // document selection, so any other state exits silently.
      if (!CanExecute())
        return;

      List<string> docItemUris = this.UIStateInstance.SelectedDocumentsItemUris;
      // With no documents selected, only a content refresh for the current element is published
      // and nothing is deleted.
      if (docItemUris.Count <= 0)
      {
        EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(this.UIStateInstance.SelectedHierarchyElement);
        return;
      }

      // Rights are checked for every document before any deletion starts, so one missing right
      // cancels the whole batch rather than leaving it half deleted.
      foreach (string documentItemUri in docItemUris)
      {
        if ( !HierarchyProvider.Security_IsAllowed(documentItemUri, Nornenia.Security.DocumentRights.DeleteAllowed) )
        {
          Helper.ShowMessageBoxNoRight(Nornenia.Security.DocumentRights.DeleteAllowed);
          return;
        }
      }

      // One document gets the singular text; otherwise the count is formatted in, e.g. three
      // selected documents yield the plural message containing 3.
      string question = docItemUris.Count == 1
        ? Localization.Delete_DocumentDefinitelyMessages
        : string.Format(Localization.Delete_DocumentsDefinitelyMessages, docItemUris.Count);
      if ( !Helper.ShowMessageBoxOkCancel(Localization.Delete_TitleDocumentDefinitely, question) )
        return;

      bool deleted = false;
      // The flag is assigned inside the progress delegate and read once Start returns.
      ProgressWindow.Start(p =>
      {
        deleted = this.DeleteDocuments(p, docItemUris);
      }, new ProgressDialogSettings(
        withCancel: true,
        owner: System.Windows.Application.Current?.MainWindow,
        title: Localization.Delete_DocumentDefinitely_Label
      ));

      // Nothing is refreshed when every deletion failed, because the views would be unchanged.
      if (deleted)
      {
        EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(this.UIStateInstance.SelectedHierarchyElement);
        EventAggregator.GetEvent<TreeActiveCurrentSelectedNode>().Publish(true);
      }

    }

    /// <summary>
    /// Deletes one URI per provider call so progress and errors are reported per document;
    /// current/total drive the progress, e.g. the second of four reports 2 of 4.
    /// </summary>
    private bool DeleteDocuments(IProgressDialogContext p, List<string> docItemUris)
    {
      bool isSomethingDeleted = false;
      int total = docItemUris.Count;
      int current = 0;
      foreach (string documentItemURI in docItemUris)
      {
        current++;
        HierarchyProviderResult<DocumentDeleteResult> delResult = null;
        try
        {
          // A thrown exception is logged and reported for this URI, and the loop moves on to the
          // next document.
          delResult = RunSync(async () => await HierarchyProvider.Document_DeleteDefiniteAsync(new List<string> { documentItemURI }));
        }
        catch (Exception ex)
        {
          _log.Error(ex, "Failed to delete {ItemUri}.", documentItemURI);
          string errorMessage = string.Format(Localization.Delete_DocumentDefinitely_Error_CouldNotDelete, documentItemURI);
          p.Report(current, total, string.Format(Localization.Delete_DocumentDefinitely_ReportFailed, documentItemURI), errorMessage);
          continue;
        }

        if (delResult.IsFailure)
        {
          // On a failed result, the document is fetched so the report can show its WebDav name
          // instead of the raw URI.
          var result = RunSync(async () => await HierarchyProvider.Document_GetByItemUriAsync(documentItemURI, true));
          HierarchyDocument hierarchyDocument = result.IsSuccess ? result.Result : null;
          var initialMessage = hierarchyDocument != null
                                            ? string.Format(Localization.Delete_DocumentDefinitely_ReportFailed, $"'{hierarchyDocument.WebDavName}")
                                            : string.Format(Localization.Delete_DocumentDefinitely_ReportFailed, documentItemURI);
          // VerifyCheckOutError receives a formatter that builds the locked-document text from the
          // checkout owner and local checkout time; a null result falls back to the generic
          // could-not-delete text.
          var errorMessage = RunSync(async () => await HierarchyProvider.VerifyCheckOutError(
                                                      delResult,
                                                      hierarchyDocument,
                                                      initialMessage,
                                                      d => string.Format(Localization.DeleteDocument_Locked,
                                                                         d.WebDavName,
                                                                         d.CheckoutName,
                                                                         d.CheckoutDate.Value.ToLocalTime())));

          _log.Error(delResult.Exception, "Failed to delete {ItemURI}.", documentItemURI);
          errorMessage ??= string.Format(Localization.Delete_DocumentDefinitely_Error_CouldNotDelete, documentItemURI);
          p.Report(current, total, initialMessage, errorMessage);
        }
        else
        {
          string webDavName = string.Empty;
          // A null result or item list counts as empty, so that document reports nothing;
          // webDavName keeps the last non-null name across items.
          foreach (var resultItem in delResult.Result?.Items ?? new List<DocumentDeleteResult.BaseItem>())
          {
            webDavName = resultItem?.WebDavName ?? webDavName;
            if (resultItem is DocumentDeleteResult.DeletedItem)
            {
              p.Report(current, total, string.Format(Localization.Delete_DocumentDefinitely_ReportDeleted, webDavName));
              isSomethingDeleted = true;
            }
            else if (resultItem is DocumentDeleteResult.PurgedItem)
            {
              p.Report(current, total, string.Format(Localization.Delete_DocumentDefinitely_ReportPurged, webDavName));
              isSomethingDeleted = true;
            }
            else if (resultItem is DocumentDeleteResult.FailedPurgedItem failedPurgedItem)
            {
              // A purge refused by protection is reported with the date held in ProtectedUntil
              // appended as the reason.
              string errorMessage = string.Format(Localization.Delete_DocumentDefinitely_Error_CouldNotDelete, webDavName);
              string[] reasons = [
                string.Format(Localization.Delete_DocumentDefinitely_Error_ReasonProtected, failedPurgedItem.ProtectedUntil)
              ];
              StringBuilder sbMsg = new(errorMessage);
              if (reasons?.Any() == true)
              {
                sbMsg.Append(' ');
                sbMsg.Append(string.Join(' ', reasons));
              }
              errorMessage = string.Join("", [ sbMsg ]);
              p.Report(current, total, string.Format(Localization.Delete_DocumentDefinitely_ReportFailed, webDavName), errorMessage);
            }
          }

          // Cancellation is checked only after a document whose result was not a failure; failed
          // documents go on without this check.
          if (p.CheckCancellationPending())
            break;
        }
      }

      return isSomethingDeleted;
    }

    /// <summary>
    /// Lets the synchronous progress delegate await the provider's async calls through
    /// AsyncHelpers.RunSync.
    /// </summary>
    private T RunSync<T>(Func<Task<T>> task)
    {
      return AsyncHelpers.RunSync(task);
    }

    public override bool CanExecute()
    {
      // The comparison with "recycleddocuments" is an exact string match, and a null selection
      // list makes the command unavailable.
      return string.Equals(this.UIStateInstance.SelectedHierarchyElementStringItemUri, "recycleddocuments")
        && this.UIStateInstance.SelectedDocumentsItemUris != null
        && this.UIStateInstance.SelectedDocumentsItemUris.Count > 0;
    }
  }
}
