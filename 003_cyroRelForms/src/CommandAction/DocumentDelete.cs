/*
 * Deletes the selected documents after a chain of checks, each of which can end the run with a
 * message: delete rights on every document, a per-batch confirmation for documents that have
 * outgoing WebFolder links, and a block when any document is checked out. After a final yes/no
 * query, link entries are removed as links, then WebFolder links into the selected folder, and the
 * remaining documents go through one bulk delete call. Each helper returns a pair with a fail flag
 * so ExecuteAsync stops at the first failure, and the events published at the end depend on
 * whether documents or only links were removed.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Security;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", DocumentDelete.CommandName)]
    [ExportMetadata("Description", "Deletes a Document by moving it to the recycle bin..")]
    public class DocumentDelete : BaseCommand
    {
        /// <summary>
        /// Also used as the MEF Name metadata, so other code can refer to this command through the
        /// constant.
        /// </summary>
        public const string CommandName = "DocumentDeleteCommandAction";
        private Window _window = null;


        public override void Execute()
        {
            if (!CanExecute())
                return;

            // The selection is copied into a fixed array before any await, so the whole run works
            // on the documents selected at this moment.
            var docs = new HierarchyDocument[UIStateInstance.SelectedDocuments.Count];
            UIStateInstance.SelectedDocuments.CopyTo(docs);


            AsyncHelpers.RunSync(() => ExecuteAsync(docs));
        }


        private async Task ExecuteAsync(HierarchyDocument[] docs)
        {
            foreach (var doc in docs)
            {
                // A single document without the delete right aborts the whole delete before anything is
                // removed.
                if (!HierarchyProvider.Security_IsAllowed(doc.ItemUri, DocumentRights.DeleteAllowed))
                {
                    CommonService.MessageBoxHelper.ShowNoRightUI(_window, DocumentRights.DeleteAllowed);
                    return;
                }
            }
            // Each document is paired with its parsed ItemURI; IsLinkItselve splits the selection
            // into link entries, handled only by DeleteDocumentLinks, and real documents, which go
            // through the link prompt, the checkout test and the bulk delete.
            var itemsWithUri = docs.Select(x => (doc: x, itemUri: new ItemURI(x.ItemUri))).ToList();
            var linkedDocuments = itemsWithUri
                .Where(a => a.itemUri.IsLinkItselve)
                .Select(a => a.itemUri)
                .ToArray();
            var realDocuments = itemsWithUri
                .Where(a => !a.itemUri.IsLinkItselve)
                .ToList();
            // VerifyDocumentLinks returns true when the user answers no, which ends the delete
            // before anything is removed.
            if (realDocuments.Any() && await VerifyDocumentLinks(realDocuments))
                return;

            // Each real document is reloaded so the checkout test below sees current state; a
            // failed load keeps the copy taken from the selection.
            for (int i = 0; i < realDocuments.Count; i++)
            {
                var doc = await HierarchyProvider.Document_GetByItemUriAsync(realDocuments[i].itemUri);
                var newDoc = doc.IsSuccess ? doc.Result : null;
                realDocuments[i] = (newDoc ?? realDocuments[i].doc, realDocuments[i].itemUri);
            }
            var lockedDocs = realDocuments.Where(a => (cyroRel.API.Service.CheckOutStatus)a.doc.CheckoutStatus == cyroRel.API.Service.CheckOutStatus.CheckedOut).ToList();
            if (lockedDocs.Any())
            {
                // At most ten names are listed. With 12 checked-out documents the message states
                // 12, lists ten entries and appends "..."; with exactly one, the single-item
                // wording is used instead.
                var lockedDocNames = lockedDocs.Take(10).Select(a => a.doc)
                    .Select(a => string.Format(Localization.Delete_LockedItem, a.WebDavName, a.CheckoutName, a.CheckoutDate.Value.ToLocalTime()))
                    .ToList();
                string message;
                if (lockedDocNames.Count == 1)
                    message = Localization.Delete_LockedOne + Environment.NewLine + Environment.NewLine + lockedDocNames[0];
                else
                {
                    if (lockedDocs.Count > 10)
                        lockedDocNames.Add("...");
                    message = string.Format(Localization.Delete_LockedSome, lockedDocs.Count)
                        + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, lockedDocNames);
                }
                CommonService.MessageBoxHelper.ShowFailureUI(message, null, _window);
                return;
            }


            // The confirmation counts every selected entry, links included; for example 3 link
            // entries plus 2 documents produce the plural message with 5.
            var message2 = docs.Length == 1 ?
                    string.Format(Localization.Delete_DocumentMessage, docs.First().WebDavName)
                    : string.Format(Localization.Delete_DocumentsMessage, docs.Length);
            if (!CommonService.MessageBoxHelper.QueryYesNoUI(_window, message2, Localization.Delete_TitleDocument))
                return;


            var linksDeleted = false;


            //////////////////////////////////////////
            //Delete Document Links

            if (linkedDocuments.Any())
            {
                var deleteLinks = await DeleteDocumentLinks(linkedDocuments);
                // A failed link delete has already shown its message, so the run simply stops
                // here.
                if (deleteLinks.fail)
                    return;

                linksDeleted |= deleteLinks.links;
            }

            // A "Basket" command parameter skips the folder-link pass, so every real document goes
            // to the bulk delete.
            if (realDocuments.Any() && !string.Equals("Basket", CommandParam as string))
            {
                var deleteLinks = await DeleteOldStyleDocumentLinks(realDocuments);
                if (deleteLinks.fail)
                    return;

                linksDeleted |= deleteLinks.links;
            }

            //////////////////////////////////////////
            //Delete Documents

            var docsDeleted = false;

            if (realDocuments.Any())
            {
                var deleteDocuments = await DeleteDocuments(realDocuments);
                if (deleteDocuments.fail)
                    return;

                docsDeleted |= deleteDocuments.docs;
            }

            //////////////////////////////////////////
            //Notify unity about the changes

            if (docsDeleted)
            {
                // Deleted documents refresh both the element content and the tree's current node;
                // when only links were removed, just the content event is published.
                DispatcherHelper.InvokeUi(() =>
                {
                    EventAggregator.GetEvent<cyroRel.API.Events.ElementDocumentContentChangedEvent>().Publish(UIStateInstance.SelectedHierarchyElement);
                    EventAggregator.GetEvent<TreeActiveCurrentSelectedNode>().Publish(true);
                });
            }
            else if (linksDeleted)
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(UIStateInstance.SelectedHierarchyElement);
                });
            }
        }


        /// <summary>
        /// Each link entry's WebFolder link is deleted with the linked item as source and the
        /// entry's own URI, with EidLink cleared, as target. The loop stops at the first failed or
        /// false result; links reports whether earlier entries were already removed, so with 3
        /// links where the second fails the result is (true, true).
        /// </summary>
        private async Task<(bool links, bool fail)> DeleteDocumentLinks(ItemURI[] linkedDocuments)
        {
            var linksDeleted = false;
            foreach (var t in linkedDocuments)
            {
                var sourceToDelete = t.GetLinkedItemUri();

                var targetToDelete = t.Clone();
                targetToDelete.EidLink = null;

                var deleteLink = await HierarchyProvider.ItemLink_DeleteAsync(sourceToDelete, targetToDelete, ItemLinkType.WebFolder);

                if (deleteLink.IsFailure || !deleteLink.Result)
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_DeleteDocumentShortcut, null, _window);
                    return (links: linksDeleted, fail: true);
                }
                linksDeleted = true;
            }
            return (links: linksDeleted, fail: false);
        }

        private async Task<(bool links, bool fail)> DeleteOldStyleDocumentLinks(List<(HierarchyDocument doc, ItemURI itemUri)> realDocuments)
        {

            //Then delete doc links
            var selectedFolderItemURI = UIStateInstance.SelectedHierarchyElementItemURI;
            // Documents whose ShortItemUrl equals the selected folder's are skipped here and stay
            // in the list for the bulk delete.
            var maybeLinkedDoc = realDocuments.Where(i => !i.itemUri.ShortItemUrl.Equals(selectedFolderItemURI.ShortItemUrl)).ToList();
            if (maybeLinkedDoc.Count == 0)
                return (links: false, fail: false);
            var linksDeleted = false;
            // All WebFolder links targeting the selected folder are fetched once, then each
            // candidate is matched against them by Source.
            var allLinksInFolder =
                await HierarchyProvider.ItemLink_GetLinksToTargetAsync(selectedFolderItemURI.ShortItemUrl,
                    ItemLinkType.WebFolder);
            // When the query fails or returns null, nothing is removed here and every candidate
            // stays for the bulk delete.
            if (allLinksInFolder.IsSuccess && allLinksInFolder.Result != null)
            {
                foreach (var linked in maybeLinkedDoc)
                {
                    var linkInFolder = allLinksInFolder.Result.FirstOrDefault(i => i.Source == linked.itemUri);
                    if (linkInFolder != null)
                    {
                        var deleteDocLinkResult = await HierarchyProvider.ItemLink_DeleteAsync(linkInFolder);
                        if (deleteDocLinkResult.IsFailure || !deleteDocLinkResult.Result)
                        {
                            CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_DeleteDocumentShortcut, null, _window);
                            return (links: linksDeleted, fail: true);
                        }
                    }
                    // realDocuments is the caller's list, so removing the candidate here keeps
                    // DeleteDocuments from deleting it as a document.
                    realDocuments.Remove(linked);
                    linksDeleted |= true;
                }
            }

            return (links: linksDeleted, fail: false);
        }


        /// <summary>
        /// Documents are checked in batches of 20, with one prompt per batch that has linked
        /// documents. For 45 documents the batches start at 0, 20 and 40, and the loop ends when
        /// skip reaches 60 and the batch is empty.
        /// </summary>
        private async Task<bool> VerifyDocumentLinks(List<(HierarchyDocument doc, ItemURI itemUri)> realDocuments)
        {
            var skip = 0;
            while (true)
            {
                var check = realDocuments.Skip(skip).Take(20);
                if (!check.Any())
                    break;

                var docsWithLinks = new List<HierarchyDocument>();
                foreach (var doc in check)
                {
                    var check2 = await HierarchyProvider.ItemLink_GetLinksFromSourceAsync(doc.itemUri.ShortUrl, ItemLinkType.WebFolder);
                    // A failed or null query counts as no links and adds no name to the prompt.
                    if (check2.IsSuccess && (check2.Result?.Any() ?? false))
                        docsWithLinks.Add(doc.doc);
                }

                if (docsWithLinks.Any())
                {
                    var msg = string.Format(Localization.Delete_DocumentWithLinksFormat,
                        Environment.NewLine + string.Join(Environment.NewLine, docsWithLinks.Select(a => $"  {a.WebDavName}")) + Environment.NewLine);
                    // Answering no returns true, which the caller treats as cancelling the whole
                    // delete.
                    if (!CommonService.MessageBoxHelper.QueryYesNoUI(_window, msg, Localization.Delete_TitleDocument))
                        return true;
                }
                skip += 20;
            }
            return false;
        }

        private async Task<(bool docs, bool fail)> DeleteDocuments(List<(HierarchyDocument doc, ItemURI itemUri)> realDocuments)
        {
            // One call deletes every remaining document by ShortUrl; the caller only calls this
            // with a non-empty list.
            var deleteDocs = await HierarchyProvider.Document_DeleteAsync(realDocuments.Select(i => i.itemUri.ShortUrl).ToList());

            if (deleteDocs.IsSuccess)
                return (docs: realDocuments.Any(), fail: false);

            CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_DeleteDocument, null, _window);
            return (docs: true, fail: true);
        }



        public override bool CanExecute()
        {
            // Besides a non-empty selection in a User, Group or Workspace site, a selected element
            // URI is required because DeleteOldStyleDocumentLinks reads its ShortItemUrl; a
            // selected element that the provider reports as a recycle bin item disables the
            // command.
            if (UIStateInstance.SelectedDocuments != null &&
                UIStateInstance.SelectedDocuments.Count > 0 &&
                UIStateInstance.SelectedHierarchyElementItemURI != null &&
                (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.User ||
                 UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Group ||
                 UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Workspace))
            {
                if (!string.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri) && HierarchyProvider.HasSiteItemSync(HierarchySiteType.RecycleBin, UIStateInstance.SelectedHierarchyElementStringItemUri))
                    return false;

                return true;
            }
            return false;
        }
    }
}
