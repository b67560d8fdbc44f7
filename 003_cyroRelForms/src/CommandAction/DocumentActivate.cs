/*
 * Restores an older version of the one selected document as its current version and then opens the
 * current document. Execute checks the selection and the user's rights, makes sure the selected
 * document matches the selected URI, and asks the user to confirm. It then runs the restore
 * synchronously. If the restore fails, it shows a failure message. If it succeeds, it fetches the
 * document again by its URI with version 0 and passes it to an open command that gets its own UI
 * state.
 */
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Security;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.Forms.Services;

namespace cyroRel.Forms.CommandAction;
using Resources = cyroRel.Resources;

[Export(typeof(ICommandAction))]
[ExportMetadata(name: "Name", value: DocumentActivate.CommandName)]
[ExportMetadata(name: "Description", value: "Activates a Document form a specific version.")]
public class DocumentActivate : BaseCommand
{
    /// <summary>
    /// This constant is also the exported Name metadata, so a lookup by that name finds this class.
    /// </summary>
    public const string CommandName = "DocumentActivateCommandAction";

    public override void Execute()
    {
        if (!CanExecute())
        {
            return;
        }

        // Only the first URI is used, because CanExecute has already required exactly one.
        var docItemUri = UIStateInstance.SelectedDocumentsItemUris?.FirstOrDefault();

        // Both rights are checked before the user is prompted. The first missing right stops
        // execution with a message naming that right.
        if (!HierarchyProvider.Security_IsAllowed(docItemUri, DocumentRights.DownloadFile))
        {
            Helper.ShowMessageBoxNoRight(DocumentRights.DownloadFile);

            return;
        }

        if (!HierarchyProvider.Security_IsAllowed(docItemUri, DocumentRights.ModifyAllowed))
        {
            Helper.ShowMessageBoxNoRight(DocumentRights.ModifyAllowed);

            return;
        }

        var document = UIStateInstance.SelectedDocuments?.FirstOrDefault();

        // The document list and the URI list are compared case-insensitively. If they disagree, or
        // no document is selected, a warning is logged and nothing happens.
        if (document is null || !string.Equals(document.ItemUri, docItemUri, StringComparison.InvariantCultureIgnoreCase))
        {
            _log.Warning(messageTemplate: "{CommandAction:l}: The docItemUri={DocUriOrLink} did not match with doc={Document}!",
                         propertyValues: new object[3] { "DocumentOpen", docItemUri, document });

            return;
        }

        var itemUriOrLink = new ItemURI(document.ItemUri);

        if (document == null || itemUriOrLink == null)
        {
            return;
        }

        // The confirmation text shows the version number taken from the URI and the document's
        // WebDavName.
        var message = string.Format(Resources.Localization.ActivateDocument_Question,
                                    arg0: itemUriOrLink.EidVersion, arg1: document.WebDavName
        );

        if (!CommonService.MessageBoxHelper.QueryYesNo(message))
        {
            return;
        }

        // RunSync blocks the calling thread until the restore task finishes.
        var activateTask = AsyncHelpers.RunSync(() => HierarchyProvider.Document_DocumentRestoreVersionAsync(itemUriOrLink));

        if (activateTask.IsFailure)
        {
            // VerifyCheckOutError receives the generic failure text and a formatter for the locked
            // case. The formatter fills in the name, the check-out holder and the check-out date
            // converted to local time. The message it returns is shown to the user.
            message = AsyncHelpers.RunSync(task: () => HierarchyProvider.VerifyCheckOutError(activateTask,
                                                                                                 UIStateInstance.SelectedDocuments?.FirstOrDefault(),
                                                                                                 string.Format(
                                                                                                     Resources.Localization
                                                                                                              .Failure_ActivateDocument,
                                                                                                     arg0: document.WebDavName),
                                                                                                 d => string.Format(
                                                                                                     Resources.Localization
                                                                                                         .ActivateDocument_Locked,
                                                                                                     arg0: d.WebDavName,
                                                                                                     arg1: d.CheckoutName,
                                                                                                     arg2: d.CheckoutDate
                                                                                                            .ToLocal())
                                                              )
            );

            CommonService.MessageBoxHelper.ShowFailure(message);

            return;
        }

        var _ = activateTask.Result;

        // The copy keeps the URI but sets EidVersion to 0, which ShouldBeVisible treats as not
        // naming a specific version. The fetch below therefore asks for the document rather than
        // the restored version.
        var currentDocItemUri = new ItemURI(itemUriOrLink) { EidVersion = 0 };

        var docResult = AsyncHelpers.RunSync(() => HierarchyProvider.Document_GetByItemUriAsync(currentDocItemUri, false));

        if (activateTask.IsFailure || docResult.Result is null)
        {
            CommonService.MessageBoxHelper.ShowFailure(string.Format(Resources.Localization.Failure_FetchDocument,
                                                                     document.WebDavName));

            return;
        }

        // If no open command is returned, the restore stands but nothing is opened.
        GetOpenCommand(docResult.Result)?.Execute();
    }

    /// <summary>
    /// Builds a DocumentOpen action whose UI state holds only this document and its ItemUri, using
    /// an empty string if the URI is null, with site type Local. The open acts on the fetched
    /// document whatever the user's selection is. The providers come from the service singletons.
    /// </summary>
    public DocumentOpen GetOpenCommand(HierarchyDocument hierarchyDocument)
    {
        var docOpen
            = MainViewModel.GetAndInitializeCommandAction<DocumentOpen>(
                hierarchyProviderAction: () => HierarchyProviderService.Instance.HierarchyProvider,
                uIStateInstanceAction: () => {
                    IUIStateService uiState = new UIStateServiceBasic {
                        SelectedDocuments = new List<HierarchyDocument>(1) { hierarchyDocument },
                        SelectedDocumentsItemUris = new List<string>(1) { hierarchyDocument.ItemUri ?? string.Empty },
                        SelectedHierarchySiteType = HierarchySiteType.Local
                    };

                    return uiState;
                },
                eventAggregatorAction: () => EventAggregatorService.Instance.EventAggregator
            );

        return docOpen ?? null;
    }

    /// <summary>
    /// A null URI list, or any count other than one, disables the command.
    /// </summary>
    public override bool CanExecute()
    {
        return HasUIStateInstance && UIStateInstance.SelectedDocumentsItemUris != null
                                  && UIStateInstance.SelectedDocumentsItemUris.Count == 1;
    }

    /// <summary>
    /// A single selected URI with EidVersion 3 shows the command, while one with EidVersion 0 hides
    /// it.
    /// </summary>
    public override bool ShouldBeVisible() =>
        CanExecute() && base
            .ShouldBeVisible() && UIStateInstance.SelectedDocumentsItemUris?.FirstOrDefault() is { } selectedItemUri
                               && new ItemURI(selectedItemUri).EidVersion != 0;
}
