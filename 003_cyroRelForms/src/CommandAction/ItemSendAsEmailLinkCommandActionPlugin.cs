using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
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
  /// Implementation of an action that sends links to the selected items by email.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", "ItemSendAsEmailLinkCommandAction")]
  [ExportMetadata("Description", "Send an email with links to the items. This action is usually called from cyroRel.Shell command 'emailLink'.")]
  public class ItemSendAsEmailLink : BaseCommand {
    /// <summary>
    /// Executes an action.
    /// </summary>
    public override async void Execute() {
      if (!CanExecute())
        return;
      // Same flow as the attachment action, but no files are downloaded; only names and URIs are
      // sent.
      var itemCollection = await CollectFromUiState();
      if (!itemCollection.Success)
        return;
      var email = ItemSendAsEmail.LocateEmailPreferredClient(HierarchyProvider, _log);
      // NotSet from a cancelled client dialog opens nothing.
      await RunEmailClientWithLinks(itemCollection, email, _log);
    }

    internal async Task<CollectItemsResult> CollectFromUiState() {
      return await CollectItems(HierarchyProvider, HasUIStateInstance ? UIStateInstance : null, false);
    }

    internal static async Task<CollectItemsResult> CollectItems(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance, bool includeSelectedHierarchyElement) {
      var documentResult = await CollectDocuments(hierarchyProvider, uiStateInstance);
      if (!documentResult.Success)
        return documentResult;
      var folderResult = await CollectFolders<CollectItemsResult>(uiStateInstance, includeSelectedHierarchyElement);
      if (!folderResult.Success)
        return folderResult;

      return documentResult.Concat(folderResult);
    }

    /// <summary>
    /// Export right is still required for links; one denied document fails the whole collection.
    /// </summary>
    internal static async Task<CollectItemsResult> CollectDocuments(IHierarchyProvider hierarchyProvider, IUIStateService uiStateInstance) {
      var result = new CollectItemsResult();
      if (uiStateInstance == null)
        return result;
      if (uiStateInstance.SelectedDocuments != null && uiStateInstance.SelectedDocuments.Count > 0) {
        // Copy the documents --> best thread safety
        HierarchyDocument[] tmpDocs = new HierarchyDocument[uiStateInstance.SelectedDocuments.Count];
        // Snapshot of the selection so later UI changes do not affect the loop.
        uiStateInstance.SelectedDocuments.CopyTo(tmpDocs);
        foreach (var doc in tmpDocs) {
          var res = await hierarchyProvider.Security_IsAllowedAsync(doc.ItemUri, DocumentRights.Export);
          if (res.IsFailure || !res.Result) {
            CommonService.MessageBoxHelper.ShowNoRightUI(null, DocumentRights.Export, null);
            result.Success = false;
            return result;
          }
          result.AddItems(new Tuple<string, string>(doc.WebDavName, doc.ItemUri));
        }
      }
      return result;
    }

    /// <summary>
    /// Generic so the attachment action can get a CollectAttachmentsResult without copying this
    /// code. Never fails; Success is always true.
    /// </summary>
    internal static Task<T> CollectFolders<T>(IUIStateService uiStateInstance, bool includeSelectedHierarchyElement) where T : CollectItemsResult, new() {
      var result = new T() {
        Success = true
      };
      if (uiStateInstance == null)
        return Task.FromResult(result);
      // The currently selected hierarchy element is added only on request, in addition to the
      // multi-selection. The same folder can then appear twice.
      if (includeSelectedHierarchyElement && uiStateInstance.SelectedHierarchyElement != null) {
        result.AddItems(new Tuple<string, string>(uiStateInstance.SelectedHierarchyElement?.WebDavName, uiStateInstance.SelectedHierarchyElement?.ItemUri));
      }

      if (uiStateInstance.SelectedHierarchyElements != null && uiStateInstance.SelectedHierarchyElements.Length > 0) {
        foreach (var he in uiStateInstance.SelectedHierarchyElements)
          result.AddItems(new Tuple<string, string>(he.Item?.WebDavName, he.ItemUri));
      }

      return Task.FromResult(result);
    }

    internal static async Task RunEmailClientWithLinks(CollectItemsResult c, EmailPreferredClient preferredEmail, ILogger log) {
      switch (preferredEmail) {
        case EmailPreferredClient.NotSet:
          // Do not open OpenMail
          break;

        case EmailPreferredClient.Outlook:
          try {
            await OutlookFunctions.OpenNewMailWithLinks(c.Items);
          } catch (Exception exc) {
            log.Error(exc, "OutlookFunctions.OpenNewMailWithLinks");
            CommonService.MessageBoxHelper.ShowFailureUI(Localization.Outlook_OpenNewMailFailed);
          }
          break;

        case EmailPreferredClient.Notes:
          try {
            await NotesFunctions.OpenNewMailWithLinks(c.Items);
          } catch (Exception exc) {
            log.Error(exc, "NotesFunctions.OpenNewMailWithLinks");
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
      if (CanExecute() && base.ShouldBeVisible())
        return true;

      return false;
    }
  }

  /// <summary>
  /// Result of the <see cref="ItemSendAsEmailLink.CollectItems(cyroRel.API.IHierarchyProvider,cyroRel.API.IUIStateService,bool)"/>
  /// </summary>
  [DebuggerDisplay("Success:{Success}, {Items.Count} Items")]
  public class CollectItemsResult {
    /// <summary>
    /// If the result was a success
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// A list of valid items, where <br/>
    /// <see cref="Tuple{T1,T2}.Item1"/> == <see cref="HierarchyDocument.WebDavName"/> <br/>
    /// <see cref="Tuple{T1,T2}.Item2"/> == <see cref="HierarchyDocument.ItemUri"/>
    /// </summary>
    public List<Tuple<string, string>> Items { get; }

    /// <summary>
    /// Create a new <see cref="CollectItemsResult"/>
    /// </summary>
    public CollectItemsResult() {
      Success = true;
      Items = new List<Tuple<string, string>>();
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
    public CollectItemsResult AddItems(params Tuple<string, string>[] items) {
      Items.AddRange(items);
      return this;
    }

    /// <summary>
    /// Concat the current instance with another one
    /// </summary>
    /// <param name="other"></param>
    /// <returns>A new instance holding the items of both.</returns>
    public CollectItemsResult Concat(CollectItemsResult other) {
      // Success is true only if both parts succeeded; this instance's items come first.
      var result = new CollectItemsResult() {
        Success = this.Success && other.Success
      };
      result.Items.AddRange(this.Items);
      result.Items.AddRange(other.Items);
      return result;
    }

    /// <inheritdoc />
    public override bool Equals(object obj) {
      return obj is CollectItemsResult other && _comparer.Equals(this, other);
    }

    /// <inheritdoc />
    public override int GetHashCode() {
      return _comparer.GetHashCode(this);
    }

    private static readonly CollectItemsResultComparer _comparer = new CollectItemsResultComparer();
  }

  /// <summary>
  /// Used on <see cref="CollectItemsResult.GetHashCode"/>, <see cref="CollectItemsResult.Equals"/>
  /// </summary>
  public class CollectItemsResultComparer : IEqualityComparer<CollectItemsResult> {
    /// <inheritdoc />
    public bool Equals(CollectItemsResult x, CollectItemsResult y) {
      if (x == null && y == null)
        return true;
      if (x == null || y == null)
        return false;

      return x.Success == y.Success && x.Items.SequenceEqual(y.Items);
    }

    /// <inheritdoc />
    public int GetHashCode(CollectItemsResult obj) {
      if (obj == null)
        return 0;

      // Different rotation amounts keep the two part hashes from cancelling in the XOR.
      return
        CommonHelper.ROL(obj.Success.SafeGetHashCode(), 1) ^
          CommonHelper.ROL(obj.Items.SafeGetHashCode(), 2);
    }
  }
}
