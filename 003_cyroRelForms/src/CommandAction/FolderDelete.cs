/*
 * Deletes the selected folders from the hierarchy tree as a command that is exported through MEF.
 * Execute checks the selection and runs the async pipeline synchronously. That pipeline checks
 * delete rights, then unlinks folder links, then unlinks short links, then asks before deleting
 * each remaining real folder. Each successful step adds a DeleteRefresh entry to a list.
 * DeleteCompletedRefresh publishes those entries as tree events only after all work is done, so
 * the tree is updated in one pass.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.Windows;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderDeleteCommandAction")]
    [ExportMetadata("Description", "Deletes one Folder.")]
    public class FolderDelete : BaseCommandWithArgument
    {
        private Window _window;

        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            // The selection is copied into a list before anything is deleted, because later steps
            // remove entries from it and the live selection changes as items disappear.
            var folders = SelectedHierarchyElements(argument).ToList();
            try
            {
                // track this manually, because UseMultipleElements(argument) depends on the selection to be the folder which is to be deleted. resolving the element after it is already deleted, doesnt found the element anymore.
                var useMultipleElements = UseMultipleElements(argument);

                // RunSync blocks until ExecuteAsync finishes, so the refresh events below see the
                // full result list. Any exception skips the refresh and is only logged.
                var refreshResults = AsyncHelpers.RunSync(() => ExecuteAsync(argument, folders, useMultipleElements));
                DeleteCompletedRefresh(refreshResults);
            }
            catch (System.Exception ex)
            {
                _log.Error(ex, "Error in FolderDelete");
            }
        }

        private async Task<List<DeleteRefresh>> ExecuteAsync(object argument, List<LazyHierarchyElement> folders, bool useMultipleElements)
        {
            List<DeleteRefresh> refreshes = new List<DeleteRefresh>();


            foreach (var folder in folders)
            {
                // Rights for every folder are checked before any change is made. A single denial
                // aborts the whole command and returns an empty list, so nothing is deleted.
                if (!((API.ISecurityProvider)HierarchyProvider).Security_IsAllowed(folder.ItemUri, FolderRights.Delete))
                {
                    CommonService.MessageBoxHelper.ShowNoRightUI(_window, FolderRights.Delete);
                    return refreshes;
                }
            }

            // first delete all link folders.
            var tuples = folders.Select(a => (ItemURI: new Nornenia.Unify.CommonItemURI.ItemURI(a.ItemUri), Item: a)).ToArray();

            // Folders whose URI is itself a link are split from the real folders. realFolders is
            // its own list, so removing items from folders later does not disturb the loops over
            // it.
            var linkedFolders = tuples.Where(a => a.ItemURI.IsLinkItselve).ToArray();
            var realFolders = tuples.Where(a => !a.ItemURI.IsLinkItselve).ToList();

            if (linkedFolders.Any())
            {
                var deleted = await deleteFolderLinks(linkedFolders.Select(a => a.ItemURI).ToArray());
                // On cancel the method returns before deleted.refreshs is added, so links already
                // removed earlier in the batch get no refresh event.
                if (deleted.Cancel)
                {
                    return refreshes;
                }
                refreshes.AddRange(deleted.refreshs);

                // Unlinked entries leave folders so the final step does not also offer to delete
                // them as elements.
                foreach (var item in linkedFolders.Select(a => a.Item))
                {
                    folders.Remove(item);
                }
            }

            // then delete short folder links.
            if (realFolders.Any())
            {
                foreach (var folder in realFolders)
                {
                    // In multi-element mode every real folder is looked at, and each short link
                    // among them is unlinked.
                    if (useMultipleElements)
                    {
                        // Folders without the ShortLink flag fall through to the continue and stay
                        // in folders for real deletion. Every short link uses the current selected
                        // element as its parent.
                        if (folder.Item.Status.GetValueOrDefault().HasFlag(ItemStatuses.ShortLink))
                        {
                            var parentItemUri = UIStateInstance.SelectedHierarchyElement.ItemUri;
                            var result = await HierarchyProvider.ItemLink_DeleteAsync(folder.Item.ItemUri, parentItemUri, ItemLinkType.Shortcut);
                            // The item leaves folders before the result is checked, so it is never
                            // offered for element deletion, even when the unlink fails.
                            folders.Remove(folder.Item);
                            var completed = DeleteCompletedObsolete(argument, result, parentItemUri);
                            if (completed == null)
                            {
                                break;
                            }

                            refreshes.Add(completed);
                        }
                        continue;
                    }

                    // In single-element mode the check uses the active tree node, not the loop's
                    // folder. The node's own item is unlinked from its parent node, and the loop
                    // ends after the first such case.
                    if (UIStateService.Instance.ActiveTreeNode != null && UIStateService.Instance.ActiveTreeNode.Item != null && UIStateService.Instance.ActiveTreeNode.Item.ItemStatus.HasFlag(ItemStatuses.ShortLink))
                    {
                        var parentItemUri = UIStateService.Instance.ActiveTreeNode.ParentNode.Item.ItemURI;
                        var result = await HierarchyProvider.ItemLink_DeleteAsync(UIStateService.Instance.ActiveTreeNode.Item.ItemURI, parentItemUri, ItemLinkType.Shortcut);
                        folders.Remove(folder.Item);
                        var completed = DeleteCompletedObsolete(argument, result, parentItemUri);
                        if (completed == null)
                        {
                            break;
                        }

                        refreshes.Add(completed);
                        break;
                    }
                }
            }

            // then delete folders
            if (folders.Any())
            {
                foreach (var folder in folders)
                {
                    // Each folder gets its own confirmation. Answering No skips only that folder,
                    // while a failed delete stops all the remaining ones.
                    if (CommonService.MessageBoxHelper.QueryYesNoUI(this._window, string.Format(Localization.Delete_ElementMessage, folder.Item?.WebDavName), Localization.Delete_TitleElement, false))
                    {
                        var deleteResult = await HierarchyProvider.Element_DeleteAsync(folder.ItemUri);
                        if (deleteResult.IsFailure || !deleteResult.Result)
                        {
                            CommonService.MessageBoxHelper.ShowFailureUI(Localization.FolderDelete_Failed, null, _window);
                            break;
                        }

                        // After a delete, the parent of the deleted folder is refreshed with its
                        // children, and the folder URI is queued for removal everywhere in the
                        // tree.
                        var parentElement = new Nornenia.Unify.CommonItemURI.ItemURI(folder.ItemUri).Parent.Url;
                        refreshes.Add(new DeleteRefresh { TreeReInitializeAndSelectEventForRecycler = true, TreeItemUriRemoveAll = folder.ItemUri, TreeItemUriRefresh = TreeItemUriRefreshPayload.UpdateItemWithChilds(parentElement, parentElement) });
                    }
                }
            }

            return refreshes;
        }

        /// <summary>
        /// Removes each link's shortcut from its parent and stops at the first failure. It returns
        /// the refreshes gathered so far with Cancel set, so the caller can abort.
        /// </summary>
        private async Task<(List<DeleteRefresh> refreshs, bool Cancel)> deleteFolderLinks(Nornenia.Unify.CommonItemURI.ItemURI[] linkedFolders)
        {
            var linksDeleted = new List<DeleteRefresh>();
            foreach (var linkedFolder in linkedFolders)
            {
                var item = linkedFolder.GetLinkedItemUri();
                var parent = (Nornenia.Unify.CommonItemURI.ItemURI)linkedFolder.Parent;
                var result = await HierarchyProvider.ItemLink_DeleteAsync(item, parent, ItemLinkType.Shortcut);
                if (result.IsFailure || !result.Result)
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(Localization.Failure_DeleteDocumentShortcut, null, _window);
                    return (linksDeleted, Cancel: true);
                }

                var parentElement = linkedFolder.Parent.Url;
                // The flag stays false here, so removing only links does not switch the tree to
                // the recycle bin.
                linksDeleted.Add(new DeleteRefresh { TreeReInitializeAndSelectEventForRecycler = false, TreeItemUriRemoveAll = linkedFolder, TreeItemUriRefresh = TreeItemUriRefreshPayload.UpdateItemWithChilds(parentElement, parentElement) });
            }
            return (linksDeleted, Cancel: false);
        }

        /// <summary>
        /// Holds the tree updates for one deletion. They are collected so they can be published
        /// together after all deletes finish.
        /// </summary>
        private class DeleteRefresh
        {
            public bool TreeReInitializeAndSelectEventForRecycler;
            public string TreeItemUriRemoveAll;
            public TreeItemUriRefreshPayload TreeItemUriRefresh;
        }

        /// <summary>
        /// On success it builds a refresh of the parent element. On failure it shows a message and
        /// returns null, which callers treat as the signal to stop. targetItemUri defaults to null,
        /// so no remove-all entry is made unless a caller passes one.
        /// </summary>
        private DeleteRefresh DeleteCompletedObsolete(object argument, HierarchyProviderResult<bool> result, string parentElementUri = null, string targetItemUri = null)
        {
            if (result.IsSuccess && result.Result)
            {
                if (string.IsNullOrEmpty(parentElementUri))
                {
                    // With no parent given, the parent of the selected element is used, in its
                    // short URL form.
                    parentElementUri = new Nornenia.Unify.CommonItemURI.ItemURI(SelectedHierarchyElement(argument).ItemUri).Parent.ShortUrl;
                }
                return new DeleteRefresh { TreeReInitializeAndSelectEventForRecycler = true, TreeItemUriRemoveAll = targetItemUri, TreeItemUriRefresh = TreeItemUriRefreshPayload.UpdateItemWithChilds(parentElementUri, parentElementUri) };
            }

            CommonService.MessageBoxHelper.ShowFailure(Localization.FolderDelete_Failed);
            return null;
        }

        private void DeleteCompletedRefresh(List<DeleteRefresh> refresh)
        {
            // if any deletion requests it, reinitialize the tree and select the recycler
            if (refresh.Any(a => a.TreeReInitializeAndSelectEventForRecycler))
            {
                EventAggregator.GetEvent<TreeReInitializeAndSelectEvent>().Publish(TreeReInitializeAndSelectArguments.Create(HierarchySiteType.RecycleBin));
            }

            // Entries without a refresh payload are dropped before publishing.
            var refreshes = refresh.Select(a => a.TreeItemUriRefresh).Where(a => a != null).ToArray();

            // if there are multiple refreshes, clear the selection of all except the last one.
            refreshes.Reverse().Skip(1).ForEach(a => a.ItemUrisToSelect = null);

            foreach (var item in refreshes)
            {
                EventAggregator.GetEvent<TreeItemUriRefresh>().Publish(item);
            }

            // Finally Refresh TreeItemUriRemoveAll.
            foreach (var removeAll in refresh.Select(a => a.TreeItemUriRemoveAll).Where(a => !string.IsNullOrEmpty(a)).Distinct())
            {
                EventAggregator.GetEvent<TreeItemUriRemoveAll>().Publish(removeAll);
            }

            // The caller's list is emptied once all events are published.
            refresh.Clear();
        }

        public override bool CanExecute(object argument)
        {
            var selectedHierarchyElement = SelectedHierarchyElement(argument);
            var element = selectedHierarchyElement?.Item;

            // The command refuses a missing selection, documents, and the element whose URI is
            // exactly "shareddocuments".
            if (element == null || element.ElementType == ElementType.Document || string.Equals(element.ItemUri, "shareddocuments"))
            {
                return false;
            }
            return true;
        }

        public override bool ShouldBeVisible(object argument)
        {
            var selectedHierarchyElement = SelectedHierarchyElement(argument);
            // The command is shown only for a valid folder URI that is not one of the provider's
            // favorites.
            return IsValidFolderItemUri(argument) && !HierarchyProvider.FavoriteItemUris.Contains(selectedHierarchyElement.ItemUri);
        }
    }
}
