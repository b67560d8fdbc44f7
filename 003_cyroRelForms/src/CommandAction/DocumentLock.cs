/*
 * Locks the selected documents one by one inside a progress dialog, then publishes a
 * content-changed event for the selected hierarchy element. Execute first narrows the selection to
 * documents that are unlocked or checked out with a linked-item restriction or by another user. It
 * then walks that array: a missing Lock right or a linked-item checkout becomes a per-item report
 * and is skipped, otherwise the lock call runs synchronously and any failure is reported.
 * CanExecute needs a non-empty URI selection, and ShouldBeVisible hides the command in favorites
 * and recycled documents.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentLockCommandAction")]
    [ExportMetadata("Description", "Lock a Document from further edits.")]
    public class DocumentLock : BaseCommand
    {
        public override void Execute()
        {
            // Repeats the enablement check, so a direct call with an empty selection neither opens
            // the dialog nor publishes the event.
            if (!CanExecute()) return;

            ProgressWindow.Start(p =>
            {
                // The same CheckoutStatus value is cast to two different enums for the two
                // checkout tests; an already locked document gets through only by one of them.
                // ToArray fixes the list, so the total in each report stays the same.
                var documents = UIStateInstance.SelectedDocuments.Where(d => !d.ItemStatus.HasFlag(ItemStatuses.Locked) || (Coqus.Online.Entities.DocumentStatus.CheckoutStatus)d.CheckoutStatus == Coqus.Online.Entities.DocumentStatus.CheckoutStatus.CheckedOut_LinkedItemRestriction || (cyroRel.API.Service.CheckOutStatus)d.CheckoutStatus == cyroRel.API.Service.CheckOutStatus.CheckedOutByOther).ToArray();

                // The index runs from 1 to Length so the first report reads 1 of N; the array is
                // read at index - 1.
                for (var index = 1; index <= documents.Length; index++)
                {
                    var doc = documents[index - 1];
                    if (!HierarchyProvider.Security_IsAllowed(doc.ItemUri, DocumentRights.Lock))
                    {
                        // The current-item name is left empty and the message joins the document
                        // name with the localized missing-right text; continue skips the lock for
                        // this document.
                        p.Report(index, documents.Length, string.Empty, doc.WebDavName + ":" + string.Format(Localization.DocumentRights_NoRight, Common.WPF.Localizations.ValueFromDocumentRight(DocumentRights.Lock)));
                        continue;
                    }

                    p.Report(index, documents.Length, doc.WebDavName);
                    // Linked-item-restricted checkouts are let in by the filter only so they can
                    // be reported here, with checkout name and the checkout date in local time.
                    if ((Coqus.Online.Entities.DocumentStatus.CheckoutStatus)doc.CheckoutStatus == Coqus.Online.Entities.DocumentStatus.CheckoutStatus.CheckedOut_LinkedItemRestriction)
                    {
                        p.Report(index, documents.Length, string.Empty, string.Format(Localization.DocumentLock_Failed_IsCheckedout, doc.WebDavName, doc.CheckoutName, doc.CheckoutDate.Value.ToLocalTime()));
                        continue;
                    }

                    // RunSync waits for the async lock before the loop moves on, so documents are
                    // handled strictly in order.
                    var res = cyroRel.Utils.AsyncHelpers.RunSync(() => HierarchyProvider.Document_LockAsync(doc.ItemUri, null));
                    if (res.IsFailure)
                    {
                        p.Report(index, documents.Length, string.Empty, string.Format(Localization.DocumentLock_Failed, doc.WebDavName, res.Exception.Message));
                    }
                }
            }, new ProgressDialogSettings(true, true, false, Application.Current?.MainWindow, Localization.DocumentLock_Label, true));

            // Published once with the selected hierarchy element after the progress run is
            // started, whether or not any lock succeeded.
            EventAggregator.GetEvent<cyroRel.API.Events.ElementDocumentContentChangedEvent>().Publish(UIStateInstance.SelectedHierarchyElement);
        }

        public override bool CanExecute()
        {
            return UIStateInstance.SelectedDocumentsItemUris?.Count > 0;
        }

        public override bool ShouldBeVisible()
        {
            // The IsNullOrEmpty test keeps HasSiteItemSync from being asked about an empty URI;
            // any element found among favorites hides the command.
            if (!string.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri) && HierarchyProvider.HasSiteItemSync(HierarchySiteType.Favorits, UIStateInstance.SelectedHierarchyElementStringItemUri))
            {
                return false;
            }

            if (string.Equals(UIStateInstance.SelectedHierarchyElementStringItemUri, "recycleddocuments"))
            {
                return false;
            }

            // Looser than the Execute filter: a locked document whose checkout is only linked-item
            // restricted does not make the command visible by itself.
            return UIStateInstance.SelectedDocuments.Any(d => !d.ItemStatus.HasFlag(ItemStatuses.Locked) || (cyroRel.API.Service.CheckOutStatus)d.CheckoutStatus == cyroRel.API.Service.CheckOutStatus.CheckedOutByOther);
        }
    }
}
