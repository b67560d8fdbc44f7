/*
 * Creates a secure link in the selected folder to a single cyroRel item copied to the clipboard,
 * without copying its content. CanExecute limits this to Templates and Archive sites, excludes
 * special roots, and requires exactly one clipboard item whose ItemUri has no Eid. Execute checks
 * the LSSecureLinkTo right on the target and looks up the source element format. It then calls
 * ItemLink_CreateAsync synchronously, refreshes the target subtree on success, and otherwise shows
 * a localized error chosen from the fault.
 */
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderPasteAsLinkCommandAction")]
    [ExportMetadata("Description", "Pastes a Folder from the Clipboard as a virtual link (no actual copying!).")]
    public class FolderPasteAsLink : BaseCommand
    {
        public override void Execute()
        {
            if (!CanExecute()) {
                return;
            }

            var targetElement = UIStateInstance.SelectedHierarchyElement;
            if (targetElement == null) {
                return;
            }

            // The right is checked on the target folder, not on the source item; a denied user
            // gets a message naming the missing right.
            if (!HierarchyProvider.Security_IsAllowed(targetElement.ItemUri, FolderRights.FolderRightLSSecureLinkTo))
            {
                Helper.ShowMessageBoxNoRight(FolderRights.FolderRightLSSecureLinkTo);
                return;
            }
            
            // The clipboard is read again here instead of reusing the object built in CanExecute,
            // so whatever it holds at this moment is linked.
            DataObjectEx ddo = DataObjectEx.CreateDataObject(System.Windows.Clipboard.GetDataObject());
            if (ddo == null) {
                return;
            }
             
            // Index 0 is the single item that CanExecute required.
            Nornenia.Unify.Common.DDE.SelectedItem selectedItem = ddo.SelectedItems[0];

            // A failed or empty format lookup leaves sourceIconId null and does not stop the link
            // from being created.
            var elementFormatResult = AsyncHelpers.RunSync(() => HierarchyProvider.ElementFormat_GetByItemUriAsync(new Nornenia.Unify.CommonItemURI.ItemURI(selectedItem.ItemUri)));
            string sourceIconId = null;
            if (elementFormatResult.IsSuccess && elementFormatResult.Result != null)
            {
                var sourceFormat = elementFormatResult.Result;
                sourceIconId = sourceFormat.Id.ToString();
            }
           
            var result = AsyncHelpers.RunSync(() => HierarchyProvider.ItemLink_CreateAsync(
                selectedItem.FileName,
                selectedItem.ItemUri,
                targetElement.ItemUri,
                ItemLinkType.SecureLink));
            if (result.IsSuccess)
            {
                // The target is refreshed together with its children so that the new link appears
                // in the tree.
                EventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItemWithChilds(targetElement.ItemUri);
            }
            else
            {
                string status;
                // A FaultException carrying cyroRelFault with error code 401 maps to the
                // name-exists message; any other exception, or none, gets the generic message.
                switch (result.Exception as System.ServiceModel.FaultException<Nornenia.Unify.Common.cyroRelFault>)
                    {
                        case var e when e?.Detail != null && (int)e.Detail.ErrorCode == 401:
                            status = Localization.Link_Error_NameExists;
                            break;
                        default:
                            status = Localization.Link_Error_Generic;
                            break;
                    }
                // This runs after the exception mapping, so a Recursion fault code overrides
                // either message picked above; for example, a 401 fault with Recursion status
                // shows the recursion message.
                switch (result.FaultErrorCode)
                {
                    case Nornenia.Unify.Common.cyroRelStatus.Recursion:
                        status = Localization.Link_Error_Recursion;
                        break;
                }

                CommonService.MessageBoxHelper.ShowFailure(status);
            }
        }

        public override bool CanExecute()
        {
            if (UIStateInstance.SelectedHierarchyElement == null
                || UIStateInstance.SelectedHierarchyElement.ElementType == 0
                || string.Equals(UIStateInstance.SelectedHierarchyElement.ItemUri, "shareddocuments")
                || string.Equals(UIStateInstance.SelectedHierarchyElement.ItemUri, "recycleddocuments")
                || string.Equals(UIStateInstance.SelectedHierarchyElement.ItemUri, "favorites"))
            {
                return false;
            }

            if (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Templates ||
                UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Archive)
            {
                DataObjectEx ddo = DataObjectEx.CreateDataObject(System.Windows.Clipboard.GetDataObject());
                // The clipboard data must come from cyroRel and hold exactly one item with an
                // ItemUri; a multi-selection disables the command.
                if (ddo != null
                    && ddo.IsCyroRel
                    && ddo.SelectedItems.Length == 1
                    && ddo.SelectedItems[0].HasItemUri())
                {
                    Nornenia.Unify.CommonItemURI.ItemURI item = new Nornenia.Unify.CommonItemURI.ItemURI(ddo.SelectedItems[0].ItemUri);
                    return !item.HasEid;
                }
            }

            return false;
        }

        public override bool ShouldBeVisible()
        {
            return IsValidFolderItemUri();
        }
    }
}
