/*
 * Restores a deleted folder from the recycle bin and selects it again in the tree. CanExecute
 * requires a selected element with a parsed ItemURI that is flagged Deleted and is not the recycle
 * bin root itself. Execute looks up the site type that owns the element's hierarchy, then calls
 * DocumentFolder_UnDeleteElementAsync synchronously. deleteCompleted then publishes a tree
 * reinitialization that moves the selection from RecycleBin to that site, or shows a localized
 * failure.
 */
using System.ComponentModel.Composition;
using Prism.Events;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using cyroRel.Resources;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderRestoreCommandAction")]
    [ExportMetadata("Description", "Restores one Folder.")]
    public class FolderRestore : BaseCommand
    {
        public override void Execute()
        {
            if (!CanExecute())
                return;

            string selectedItemUri = UIStateInstance.SelectedHierarchyElement.ItemUri;

            // The owning site type is read from the hierarchy ID before the undelete, so the tree
            // event knows which site the folder returns to.
            HierarchySiteType siteType = HierarchyProvider.GetSiteItemsSync().ByHierarchyId(UIStateInstance.SelectedHierarchyElementItemURI.HierarchyID).SiteType;

            HierarchyProviderResult result = AsyncHelpers.RunSync(() => HierarchyProvider.DocumentFolder_UnDeleteElementAsync(selectedItemUri));

            deleteCompleted(result, selectedItemUri, siteType);
        }

        public override bool CanExecute()
        {
            if (UIStateInstance.SelectedHierarchyElement == null || UIStateInstance.SelectedHierarchyElementItemURI == null
                                                                 || UIStateInstance.SelectedHierarchyElement.ItemUri
                                                                     .EqualsItemUri("recycleddocuments")
                                                                 || !UIStateInstance.SelectedHierarchyElement.Deleted)
            {
                return false;
            }

            return true;
        }

        public override bool ShouldBeVisible()
        {
            return IsValidFolderItemUri();
        }

        private void deleteCompleted(HierarchyProviderResult result, string itemUri, HierarchySiteType siteType)
        {
            if (result.IsSuccess)
            {
                try
                {
                    var itemUriToSelect = itemUri;

                    // The tree is rebuilt and the restored item is selected again, going from
                    // RecycleBin to its original site type.
                    EventAggregator.GetEvent<TreeReInitializeAndSelectEvent>().Publish(TreeReInitializeAndSelectArguments.Create(
                        itemUriToSelect, HierarchySiteType.RecycleBin, siteType));
                }
                catch (Exception)
                {
                     CommonService.MessageBoxHelper.ShowFailure(Localization.FolderRestore_RefreshFailed);
                     return;
                }
            }
            else
            {
                // This branch covers failure of the undelete call itself.
                CommonService.MessageBoxHelper.ShowFailure(Localization.FolderRestore_Failed);
            }
        }
    }
}
