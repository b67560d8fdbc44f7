/*
 * Sends the selected documents and folders by email. Documents are checked for the export right
 * and downloaded into a fresh cache subfolder as attachments, while selected folders add only
 * name/URI pairs. Execute runs the steps in a fixed order: collect the items, pick the email
 * client, open a new mail. It stops at the first collection failure. CollectAttachmentsResult
 * carries the Success flag, the name/URI pairs and the downloaded file paths between these steps,
 * and lets the folder collector of ItemSendAsEmailLink be reused through its generic result type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.SelectPreferredClient;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Forms.CommandAction {
  /// <summary>
  /// Implementation of an action that sends the selected items as email attachments.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", "ItemSendAsEmailCommandAction")]
  [ExportMetadata("Description", "Send an email with files attachments. Selected documents or folders are included.")]
  public class ItemSendAsEmail : BaseCommand {
    /// <summary>
    /// Executes an action.
    /// </summary>
    public override async void Execute() {
      if (!CanExecute())
        return;
      var itemCollection = await CollectFromUiState();
      // A failed collection has already shown its own message (missing export right) or logged a
      // warning (no file downloaded), so the action just ends without opening any client.
      if (!itemCollection.Success)
        return;
      // May open a modal dialog and returns NotSet when the user cancels, which makes the next
      // call a no-op.
      var email = LocateEmailPreferredClient(HierarchyProvider, _log);
      await RunEmailClientWithAttachments(itemCollection, email, _log);
    }

    internal async Task<CollectAttachmentsResult> CollectFromUiState() {
      // Without a UI state, null is passed so both collectors return an empty successful result.
      // The single selected hierarchy element is not included, only the multi-selected elements.
      return await CollectItems(HierarchyProvider, HasUIStateInstance ? UIStateInstance : null, _log, false);
    }

    internal static async Task<CollectAttachmentsResult> CollectItems(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance, ILogger log, bool includeSelectedHierarchyElement) {
      // Documents are collected first, so a missing export right ends the whole operation before
      // any folder is added.
      var documentResult = await CollectDocuments(hierarchyProvider, uiStateInstance, log);
      if (!documentResult.Success)
        return documentResult;
      var folderResult = await ItemSendAsEmailLink.CollectFolders<CollectAttachmentsResult>(uiStateInstance, includeSelectedHierarchyElement);
      if (!folderResult.Success)
        return folderResult;

      // Concat builds a new result with document entries ahead of folder entries. Folders add only
      // name/URI pairs, never attachments.
      return documentResult.Concat(folderResult);
    }

    internal static async Task<CollectAttachmentsResult> CollectDocuments(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance, ILogger log) {
      var result = new CollectAttachmentsResult();
      // No UI state yields an empty result whose Success is still true from the base constructor.
      if (uiStateInstance == null)
        return result;
      if (uiStateInstance.SelectedDocuments != null && uiStateInstance.SelectedDocuments.Count > 0) {
        // Copy the documents --> best thread safety
        HierarchyDocument[] tmpDocs = new HierarchyDocument[uiStateInstance.SelectedDocuments.Count];
        // Works on a snapshot, so changes to the selection during the awaits below don't affect
        // the loop or the downloads.
        uiStateInstance.SelectedDocuments.CopyTo(tmpDocs);
        foreach (var doc in tmpDocs) {
          // Each document needs the export right, and a failed check counts as denied. For
          // selection [A, B, C] with B denied, one message is shown, Success becomes false, and
          // the result keeps only A's entry with no download started.
          var res = await hierarchyProvider.Security_IsAllowedAsync(doc.ItemUri, DocumentRights.Export);
          if (res.IsFailure || !res.Result) {
            CommonService.MessageBoxHelper.ShowNoRightUI(null, DocumentRights.Export, null);
            result.Success = false;
            return result;
          }
          result.AddItems(new Tuple<string, string>(doc.WebDavName, doc.ItemUri));
        }

        var task = Task.Run(async () => {
          var attachments = new List<string>();
          // Each run downloads into a new subfolder of the cache folder named after the current
          // tick count, so same-named files from earlier runs don't collide.
          var tempFolder = Path.Combine(hierarchyProvider.Configuration.CacheFolder, DateTime.Now.Ticks.ToString());
          foreach (var f in tmpDocs) {
            var itemUri = f.ItemUri;
            var path = Path.Combine(tempFolder, f.WebDavName);
            var resDocDownload = await hierarchyProvider.Document_DownloadAsync(itemUri, path);
            // The path returned by the download becomes the attachment. A failed download is
            // logged and skipped, so Items can hold more entries than Attachments.
            if (resDocDownload.IsSuccess)
              attachments.Add(resDocDownload.Result);
            else
              log.Error("WCF Call was not successful: itemUri={ItemUri}, path={Path}", itemUri, path);
          }
          return attachments;
        });
        await task;
        result.Attachments.AddRange(task.Result);
        // Fails only when every download failed. With three documents and one failed download, two
        // attachments are kept and Success stays true.
        if (result.Attachments.Count < 1) {
          log.Warning("attachmentsList is null or empty");
          result.Success = false;
          return result;
        }
      }
      return result;
    }

    internal static EmailPreferredClient LocateEmailPreferredClient(IHierarchyProvider hierarchyProvider, ILogger log) {
      // A missing or unparseable setting falls back to Outlook, so the selection dialog appears
      // only when the setting parses to NotSet.
      if (!Enum.TryParse(MainViewModel.MainSettingsProvider[SettingsName.EmailPreferredClient], out EmailPreferredClient preferredEmailClient))
        preferredEmailClient = EmailPreferredClient.Outlook;
      log.Debug("preferredEmailClient from settings: {PreferredClient}", preferredEmailClient);
      if (preferredEmailClient == EmailPreferredClient.NotSet) {
        log.Debug("Opening the SelectPreferredWindow(email)");
        var selectPreferredEmailWindow = new SelectPreferredWindow();
        selectPreferredEmailWindow.InitSelectPreferredEmailVM(hierarchyProvider);
        Helper.SetWindowOwner(selectPreferredEmailWindow);
        // Blocks until the modal dialog closes. WindowResult tells whether the user confirmed a
        // choice.
        selectPreferredEmailWindow.ShowDialog();
        log.Debug("SelectPreferredWindow(email) was closed");
        if (selectPreferredEmailWindow.WindowResult)
          preferredEmailClient = selectPreferredEmailWindow.SelectedEmailPreferredClient;
        else
          return EmailPreferredClient.NotSet;  // Do not open OpenMail -->not set = no decision
      }
      return preferredEmailClient;
    }

    internal static async Task RunEmailClientWithAttachments(CollectAttachmentsResult c, EmailPreferredClient preferredEmail, ILogger log) {
      // Only NotSet, Outlook and Notes are handled, and any other value opens nothing. Client
      // errors are caught here, logged and shown as a failure message, so they never reach the
      // async void Execute.
      switch (preferredEmail) {
        case EmailPreferredClient.NotSet:
          break;

        case EmailPreferredClient.Outlook:
          try {
            await OutlookFunctions.OpenNewMailWithAttachments(c.Attachments, c.Items);
          } catch (Exception exc) {
            log.Error(exc, "OutlookFunctions.OpenNewMailWithAttachments");
            CommonService.MessageBoxHelper.ShowFailureUI(Localization.Outlook_OpenNewMailWithAttachmentsFailed);
          }
          break;

        case EmailPreferredClient.Notes:
          try {
            await NotesFunctions.OpenNewMailWithAttachments(c.Attachments, c.Items);
          } catch (Exception ex) {
            log.Error(ex, "NotesFunctions.OpenNewMailWithAttachments");
            CommonService.MessageBoxHelper.ShowFailureUI(Localization.Notes_OpenNewMailFailed);
          }
          break;
      }
    }

    /// <summary>
    /// Determine if the action can execute with the current state of the command.
    /// </summary>
    /// <returns>True when the action can execute, false if not.</returns>
    public override bool CanExecute() {
      if (!HasUIStateInstance)
        return false;
      // Enabled when either documents or hierarchy elements are selected, the two sources
      // CollectItems reads.
      if ((UIStateInstance.SelectedDocuments != null) && (UIStateInstance.SelectedDocuments.Count > 0))
        return true;
      if ((UIStateInstance.SelectedHierarchyElements != null) && (UIStateInstance.SelectedHierarchyElements.Length > 0))
        return true;
      return false;
    }

    /// <summary>
    /// Determine if the action should be visible.
    /// </summary>
    /// <returns>True when the action can execute, false if not.</returns>
    public override bool ShouldBeVisible() {
      // Visible only when the action can also execute, so an empty selection hides it.
      if (CanExecute() && base.ShouldBeVisible())
        return true;

      return false;
    }
  }

  /// <summary>
  /// Result of the <see cref="ItemSendAsEmail.CollectItems(cyroRel.API.IHierarchyProvider,cyroRel.API.IUIStateService,Serilog.ILogger,bool)"/>
  /// which includes attachments as files/documents
  /// </summary>
  [DebuggerDisplay("Success:{Success}, {Items.Count} Items, {Attachments.Count} Attachments")]
  public class CollectAttachmentsResult : CollectItemsResult {
    /// <summary>
    /// A list of attachments you should open in email client by default
    /// </summary>
    public List<string> Attachments {get;}

    /// <summary>
    /// Create a new <see cref="CollectAttachmentsResult"/>
    /// </summary>
    public CollectAttachmentsResult() {
      // Attachments is get-only, so this list is the only one an instance holds. Callers fill it
      // through AddAttachments or AddRange.
      Attachments = new List<string>();
    }

    /// <summary>
    /// Add documents to <see cref="Items"/>
    /// </summary>
    /// <param name="items">
    /// A list of valid documents, where <br/>
    /// <see cref="Tuple{T1,T2}.Item1"/> == <see cref="HierarchyDocument.WebDavName"/> <br/>
    /// <see cref="Tuple{T1,T2}.Item2"/> == <see cref="HierarchyDocument.ItemUri"/>
    /// </param>
    /// <returns><see langword="this"/>. Used by fluent api</returns>
    public CollectAttachmentsResult AddItems(params Tuple<string, string>[] items) {
      Items.AddRange(items);
      return this;
    }

    public CollectAttachmentsResult AddAttachments(params string[] items) {
      Attachments.AddRange(items);
      return this;
    }

    /// <summary>
    /// Concat the current instance with another one
    /// </summary>
    /// <param name="other"></param>
    /// <returns>A new instance holding the items and attachments of both.</returns>
    public CollectAttachmentsResult Concat(CollectAttachmentsResult other) {
      // Neither input is changed. The result succeeds only if both did, and keeps this instance's
      // entries ahead of the other's.
      var result = new CollectAttachmentsResult() {
        Success = this.Success && other.Success
      };
      result.Items.AddRange(this.Items);
      result.Items.AddRange(other.Items);
      result.Attachments.AddRange(this.Attachments);
      result.Attachments.AddRange(other.Attachments);
      return result;
    }

    /// <inheritdoc />
    public override bool Equals(object obj) {
      // Two results are equal when Success matches and Items and Attachments hold equal elements
      // in the same order. Any object that is not a CollectAttachmentsResult is unequal.
      return obj is CollectAttachmentsResult other && _comparer.Equals(this, other);
    }

    /// <inheritdoc />
    public override int GetHashCode() {
      return _comparer.GetHashCode(this);
    }

    /// <summary>
    /// One comparer instance is shared by all results for Equals and GetHashCode.
    /// </summary>
    private static readonly CollectAttachmentsResultComparer _comparer = new CollectAttachmentsResultComparer();
  }

  /// <summary>
  /// Used on <see cref="CollectAttachmentsResult.GetHashCode"/>, <see cref="CollectAttachmentsResult.Equals"/>
  /// </summary>
  public class CollectAttachmentsResultComparer : IEqualityComparer<CollectAttachmentsResult> {
    /// <inheritdoc />
    public bool Equals(CollectAttachmentsResult x, CollectAttachmentsResult y) {
      // Two nulls are equal and a single null is unequal, so the member comparison below never
      // sees null.
      if (x == null && y == null)
        return true;
      if (x == null || y == null)
        return false;

      return x.Success == y.Success && x.Items.SequenceEqual(y.Items) && x.Attachments.SequenceEqual(y.Attachments);
    }

    /// <inheritdoc />
    public int GetHashCode(CollectAttachmentsResult obj) {
      if (obj == null)
        return 0;

      // Each member's hash passes through CommonHelper.ROL with a different shift before the XOR,
      // so the three values are not XORed as they are.
      return
        CommonHelper.ROL(obj.Success.SafeGetHashCode(), 1) ^
          CommonHelper.ROL(obj.Items.SafeGetHashCode(), 3) ^
          CommonHelper.ROL(obj.Attachments.SafeGetHashCode(), 4);
    }
  }
}
