/*
 * Pastes clipboard documents into the selected hierarchy folder as shortcut links instead of
 * copies. Execute checks the selection and CanExecute, parses the target URI and checks the paste
 * right. It then reads the clipboard items and the folder's existing links once. Inside a progress
 * window it validates each item against those links before creating a shortcut, and it reports
 * per-item problems without stopping. CanExecute and ShouldBeVisible hand their decisions to the
 * validation utilities, and all three service objects come from one lazily built tuple cached in a
 * field.
 */
using Nornenia.Unify.CommonItemURI;
using NorneniaUnify = Nornenia.Unify;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.ItemOperations;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.API.ItemValidations;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Serilog;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using IItemValidations = cyroRel.Common.ItemOperations.IItemValidations;
using IItemValidationUtils = cyroRel.Common.ItemOperations.IItemValidationUtils;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents the DocumentPasteAsLink command
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentPasteAsLinkCommandAction")]
    [ExportMetadata("Description", "Pastes a Document from the Clipboard as a virtual link (no actual copying!).")]
    public class DocumentPasteAsLink : BaseCommand
    {
        /// <summary>
        /// Null until the first Get* call; GetOrBuild fills it once, and from then on every
        /// accessor returns members of the same built tuple.
        /// </summary>
        private (IItemOperationUtils, IItemValidations, IItemValidationUtils)? _build;

        #region Overridden methods
        
        /// <summary>
        /// Method executing the creation of item links from the clipboard.
        /// </summary>
        public override void Execute()
        {
            HierarchyElement targetElement = UIStateInstance.SelectedHierarchyElement;
            if (targetElement == null)
            {
                return;
            }
            // Execute re-applies the same checks as CanExecute, including the clipboard check,
            // before reading or creating anything.
            if (!CanExecute())
            {
                return;
            }

            IItemValidationUtils itemValidations = GetOrCreateValidationUtils();
            IItemOperationUtils utils = GetOrCreateUtils();

            ItemURI targetElementItemURI = itemValidations.ParseItemUri(targetElement.ItemUri, Localization.DocumentPasteAdLink_Error_LinkDocument);
            // A null result means the target URI could not be parsed, and the method stops with
            // nothing pasted.
            if (targetElementItemURI == null)
            {
                return;
            }
            // When this check returns true, the user gets the "no Create right" message and
            // nothing is pasted.
            if (itemValidations.VerifySecurityForPaste(targetElementItemURI, "targetElement.ItemUri", forDocument: true))
            {
                Helper.ShowMessageBoxNoRight(Nornenia.Security.DocumentRights.Create);
                return;
            }

            DataObjectEx data = DataObjectEx.CreateDataObject(System.Windows.Clipboard.GetDataObject());
            NorneniaUnify.Common.DDE.SelectedItem[] items = data.SelectedItems.ToArray();

            // The folder's links are loaded once, before the loop, and every item is checked
            // against this same array.
            ItemURI[] existingLinks = cyroRel.Utils.AsyncHelpers.RunSync(() => itemValidations.GetLinksInFolder(targetElementItemURI));

            ProgressWindow.Start(p =>
            {
                for (int i = 0; i < items.Length; i++)
                {
                    NorneniaUnify.Common.DDE.SelectedItem item = items[i];
                    ItemURI itemUri = new ItemURI(item.ItemUri);

                    // The report callback runs inside the verification call, so i still holds the
                    // current index. With three items, a duplicate second item is reported as step
                    // 2 of 3 with the validation message, and no link is created for it.
                    if (VerifyDocumentLinkDoesNotExist(
                        targetElementItemURI,
                        itemUri,
                        existingLinks,
                        item.FileName,
                        msg => p.Report(i + 1, items.Length, string.Empty, msg)))
                    {
                        // Progress shows the one-based position and the file name before the link
                        // is created.
                        p.Report(i + 1, items.Length, item.FileName);

                        try
                        {
                            // The clipboard file name becomes the link name, the clipboard item
                            // URI string is the source, and the target folder's raw ItemUri string
                            // is the destination; the returned id is only logged.
                            int id = cyroRel.Utils.AsyncHelpers.RunSync(() => itemValidations.ItemLink_Create(item.FileName, item.ItemUri, targetElement.ItemUri, Nornenia.Unify.Common.ItemLinkType.Shortcut));

                            _log.Information("Execute: Created shortcut with LinkID {LinkId}", id);
                        }
                        catch (Exception ex)
                        {
                            // Any failure is reported for this item, and the loop goes on with the
                            // next one.
                            HandleLinkCreationError(p, i, items.Length, item.FileName, ex);
                        }
                    }
                }
            },
            ProgressDialogSettings.Default(Application.Current?.MainWindow, Localization.DocumentPasteAsLink_Label));

            // Listeners get the target element as the payload after ProgressWindow.Start returns,
            // even when every item was skipped or failed.
            EventAggregatorService.Instance.EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(targetElement);
        }

        /// <summary>
        /// Turns the expected validation outcomes into a false result plus a report message: a
        /// failed notification, an existing link or a name already in use. Any other exception,
        /// including other ItemOperationsException error types, leaves this method, and in Execute
        /// this call sits outside the per-item try.
        /// </summary>
        private bool VerifyDocumentLinkDoesNotExist(ItemURI folderUri, ItemURI docUri, ItemURI[] existingLinks, string documentName, Action<string> report)
        {
            IItemValidations itemValidations = GetOrCreateValidations();

            try
            {
                // Signals problems by throwing instead of returning a result, so reaching the
                // return true below means the link may be created.
                itemValidations.AssertDocumentLinkDoesNotExist(folderUri, docUri, existingLinks, documentName);
            }
            catch (ItemOperationsException<ItemValidationsErrorType> ex) when (ex.ErrorType == ItemValidationsErrorType.ItemLink_Failed_Notification)
            {
                report?.Invoke(ex.Message);
                return false;
            }
            catch (ItemOperationsException<ItemValidationsErrorType> ex) when (ex.ErrorType == ItemValidationsErrorType.LinkAlreadyExists || ex.ErrorType == ItemValidationsErrorType.NameAlreadyInUse)
            {
                report?.Invoke(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the per-item failure text. A fault with the link-name conflict code (401) is
        /// replaced by the more specific "name exists" message.
        /// </summary>
        private static void HandleLinkCreationError(IProgressDialogContext p, int itemIndex, int totalItems, string itemFileName, Exception error)
        {
            // error?.Message lets a null error still produce the generic text, with an empty
            // reason.
            var errorMessage = string.Format(Localization.DocumentPasteAsLink_Failed, itemFileName, error?.Message);
            // A fault without Detail gives a null code, which never equals 401, so the generic
            // message stays.
            if (error is FaultException<NorneniaUnify.Common.cyroRelFault> faultEx && (int?)faultEx.Detail?.ErrorCode == 401) // code of the link-name conflict, as the twin FolderPasteAsLink reads it (cyroRelErrorCodes exists nowhere)
            {
                errorMessage = string.Format(Localization.DocumentPasteAsLink_Failed_NameExists, itemFileName);
            }

            // Reported as the message of step itemIndex + 1, so index 0 of 5 appears as 1 of 5.
            p.Report(itemIndex + 1, totalItems, string.Empty, errorMessage);
        }

        /// <summary>
        /// Installation of CanExecute
        /// Creation of a shortcut to a document in another folder. 
        /// The document may not reside in the folder again as a copy of the document or as a shortcut
        /// </summary>
        /// <returns></returns>
        public override bool CanExecute()
        {
            IItemValidationUtils itemValidations = this.GetOrCreateValidationUtils();

            // Without UI state, a selected element or its string URI, the command is disabled
            // without consulting the validators.
            if (HasUIStateInstance && UIStateInstance.SelectedHierarchyElement != null && UIStateInstance.SelectedHierarchyElementStringItemUri != null)
            {
                // The clipboard check is passed as a delegate, so the validator decides whether
                // and when the clipboard is read.
                return itemValidations.DocumentPasteAsLink_CanExecute(
                      UIStateInstance.SelectedHierarchySiteType,
                      UIStateInstance.SelectedHierarchyElement,
                      UIStateInstance.SelectedHierarchyElementStringItemUri,
                      () => ClipboardHasOnlyDocuments());
            }
            
            return false;
        }

        /// <summary>
        /// Returns true only if the clipboard comes from cyroRel and holds at least one item, and
        /// every item has an item URI containing an Eid. An empty or foreign clipboard gives false.
        /// </summary>
        private static bool ClipboardHasOnlyDocuments()
        {
            DataObjectEx data = DataObjectEx.CreateDataObject(System.Windows.Clipboard.GetDataObject());
            // IsCyroRel rejects foreign clipboard data, and a null or empty SelectedItems array
            // also gives false.
            if (data != null && data.IsCyroRel && data.SelectedItems != null && data.SelectedItems.Length > 0)
            {
                bool clipboardHasOnlyDocuments = true;

                foreach (NorneniaUnify.Common.DDE.SelectedItem item in data.SelectedItems)
                {
                    // The first item that fails either test ends the scan. For example, with two
                    // items where the second URI has no Eid, the method returns false.
                    if (!item.HasItemUri())
                    {
                        clipboardHasOnlyDocuments = false;
                        break;
                    }

                    ItemURI itemUri = new ItemURI(item.ItemUri);

                    if (!itemUri.HasEid)
                    {
                        clipboardHasOnlyDocuments = false;
                        break;
                    }
                }

                return clipboardHasOnlyDocuments;
            }

            return false;
        }

        /// <summary>
        /// Determines whether this command should be visible.
        /// </summary>
        public override bool ShouldBeVisible()
        {
            IItemValidationUtils itemValidations = this.GetOrCreateValidationUtils();
            // A null Item short-circuits to false before the validator is called.
            return SelectedHierarchyElement.Item != null && itemValidations.DocumentPasteAsLink_ShouldBeVisible(SelectedHierarchyElement.Item);
        }

        #endregion // Overridden methods

        private IItemOperationUtils GetOrCreateUtils() => this.GetOrBuild().utils;

        private IItemValidations GetOrCreateValidations() => this.GetOrBuild().itemValidations;

        private IItemValidationUtils GetOrCreateValidationUtils() => this.GetOrBuild().itemValidationUtils;

        /// <summary>
        /// Builds the three services on first use through ItemOperationUtilsFactory, with a backend
        /// wrapping HierarchyProvider and the class logger.
        /// </summary>
        private (IItemOperationUtils utils, IItemValidations itemValidations, IItemValidationUtils itemValidationUtils) GetOrBuild()
        {
            // The property pattern unwraps the nullable tuple, so a cached build is returned
            // without rebuilding.
            if (_build is { } build)
            {
                return build;
            }

            var factory = new ItemOperationUtilsFactory(
                null,
                backendUtils: new ItemValidationsUtilsHierarchyProviderBackend(HierarchyProvider),
                logger: _log);

            _build = factory.Build(null);
            return _build.Value;
        }
    }
}
