/*
 * Unlocks the selected documents that the current user has checked out, one at a time, inside a
 * progress window. It then publishes a content-changed event for the selected element. Each
 * document is first checked for the ModifyAllowed right. Refusals and failed unlock calls become
 * progress messages and do not stop the loop.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Security;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using cyroRel.API;
namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentUnlockCommandAction")]
    [ExportMetadata("Description", "Unlock a Document making it available for edits.")]
    public class DocumentUnlock : BaseCommand
    {
        public override void Execute()
        {
            if (!CanExecute())
                return;

            ProgressWindow.Start(p =>
            {
                // The filter runs inside the callback, so only documents flagged UserHasCheckedOut
                // are processed and the rest of the selection is skipped.
                var docs = UIStateInstance.SelectedDocuments.Where(d => d.ItemStatus.HasFlag(ItemStatuses.UserHasCheckedOut)).ToArray();
                // Position counter starting at 1 for progress reports. It advances for every
                // document, including refused ones, so with three documents the reports read 1, 2
                // and 3 of 3.
                int i = 1;
                foreach (var doc in docs)
                {
                    if (!HierarchyProvider.Security_IsAllowed(doc.ItemUri, DocumentRights.ModifyAllowed))
                    {
                        // The refusal message prefixes the document's WebDav name to the localized
                        // no-right text for ModifyAllowed.
                        p.Report(i, docs.Length, string.Empty, $"{doc.WebDavName}:{string.Format(Localization.DocumentRights_NoRight, Localizations.ValueFromDocumentRight(DocumentRights.ModifyAllowed))}");
                    }
                    else
                    {
                        p.Report(i, docs.Length, doc.WebDavName);
                        cyroRel.API.Service.CheckOutStatus status = (cyroRel.API.Service.CheckOutStatus)doc.CheckoutStatus;

                        // RunSync blocks the progress callback until the server unlock call
                        // returns.
                        var result = AsyncHelpers.RunSync(() => HierarchyProvider.Document_UnlockAsync(doc.ItemUri));

                        // A failure is only reported, and the loop continues with the next
                        // document.
                        if (result.IsFailure)
                        {
                            p.Report(i, docs.Length, string.Empty, string.Format(Localization.DocumentUnlock_Failed, doc.WebDavName, result.ExceptionMessage));
                        }
                    }

                    i++;
                }
            },
                new(true, true, false, Application.Current?.MainWindow, Localization.DocumentUnlock_Label, true));

            // Published once ProgressWindow.Start returns, with the selected element as payload.
            EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(UIStateInstance.SelectedHierarchyElement);
        }

        public override bool CanExecute()
        {
            // When the URI list is null, the null-conditional makes the comparison false.
            return UIStateInstance.SelectedDocumentsItemUris?.Count > 0;
        }

        public override bool ShouldBeVisible()
        {
            // Hidden when the selected element is a recycle-instance site item, and also when its
            // URI string is the literal "recycleddocuments".
            if (!string.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri) && HierarchyProvider.HasSiteItemSync(HierarchySiteType.RecycleInstance, UIStateInstance.SelectedHierarchyElementStringItemUri))
                return false;

            if (string.Equals(UIStateInstance.SelectedHierarchyElementStringItemUri, "recycleddocuments"))
                return false;

            // Visible only when at least one selected document is checked out by the current user.
            // CanExecute checks only that the URI list is not empty.
            return UIStateInstance.SelectedDocuments.Any(d => d.ItemStatus.HasFlag(ItemStatuses.UserHasCheckedOut));
        }
    }
}
