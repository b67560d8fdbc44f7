/*
 * Deletes versions of the first selected document, keeping the version numbers passed as the
 * command parameter. Execute checks delete rights on that document, refuses when a selected
 * document's version is above the highest kept version, asks yes/no, then calls the provider
 * synchronously. A failure is shown with a checkout-aware message. A non-null result is treated as
 * retention protection and shown with its protected-until date. Only a null result counts as
 * success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.CommandAction
{
  /// <summary>
  /// Defines a DocumentDeleteVersions CommandAction.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", CommandName)]
  [ExportMetadata("Description", "Deletes some versions from a document.")]
  public class DocumentDeleteVersions : BaseCommand
  {
    /// <summary>
    /// The same constant is used as the export's Name metadata.
    /// </summary>
    public const string CommandName = nameof(DocumentDeleteVersions) + "CommandAction";

    public override void Execute()
    {
      if (!this.CanExecute())
        return;

      List<int> keepVersions = this.CommandParam as List<int>;
      List<int> currentDocumentsVersions = this.UIStateInstance.SelectedDocuments.Select(d => d.Version).ToList();
      string firstCurrentDocUri = this.UIStateInstance.SelectedDocumentsItemUris.First();

      if (!HierarchyProvider.Security_IsAllowed(firstCurrentDocUri, Nornenia.Security.DocumentRights.DeleteAllowed))
      {
        Helper.ShowMessageBoxNoRight(Nornenia.Security.DocumentRights.DeleteAllowed);
        return;
      }

      // Example: a selected document at version 5 with kept versions {2,3,4} gives 5 > 4, so the
      // warning shows and nothing is deleted; the latest version must always be kept.
      if (currentDocumentsVersions.Max() > keepVersions.Max())
      {
        Helper.ShowMessageBoxWarningOK(Localization.DeleteVersions_LatestVersion);
        return;
      }

      bool confirmDelVersions = CommonService.MessageBoxHelper.QueryYesNo(Localization.DeleteVersions_Question);
      if (!confirmDelVersions)
        return;

      var deleteResult = AsyncHelpers.RunSync(async () => await HierarchyProvider.Document_DeleteVersionsAsync(firstCurrentDocUri, keepVersions));
      if (deleteResult.IsFailure)
      {
        var errorMessage = AsyncHelpers.RunSync(async () => await HierarchyProvider.VerifyCheckOutError(
                                                      deleteResult,
                                                      this.UIStateInstance.SelectedDocuments.FirstOrDefault(),
                                                      Localization.DeleteVersions_Failed,
                                                      d => string.Format(Localization.DeleteVersions_Locked, 
                                                                         d.WebDavName,
                                                                         d.CheckoutName,
                                                                         d.CheckoutDate.Value.ToLocalTime())));

        CommonService.MessageBoxHelper.ShowFailure(errorMessage);
      }
      else if (deleteResult.Result != null)
        CommonService.MessageBoxHelper.ShowFailure(String.Format(Localization.DeleteVersions_Failed_RetentionDate, deleteResult.Result.ProtectedUntil));
      else
        CommonService.MessageBoxHelper.ShowInfo(Localization.DeleteVersions_Successfully);

      return;
    }

    public override bool CanExecute()
    {
      List<int> versions = this.CommandParam as List<int>;

      // The parameter must be a non-empty List<int>. Any other type makes the cast yield null,
      // which disables the command.
      return this.UIStateInstance.SelectedDocumentsItemUris != null
          && this.UIStateInstance.SelectedDocumentsItemUris.Count > 0
          && versions != null
          && versions.Count > 0;
    }
  }
}
