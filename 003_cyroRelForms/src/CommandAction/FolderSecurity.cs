/*
 * Opens the security dialog for the selected folder element and refreshes the current tree node
 * when the dialog is confirmed. CanExecute only requires an element with an item whose ElementType
 * is not 0. Execute then checks the ChangePermissions right on the element's ItemUri and, when the
 * right is denied, shows a missing-right message instead of the dialog.
 */
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Forms.Services;
using cyroRel.Forms.View;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Prism.Events;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Nornenia.Security;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderSecurityCommandAction")]
    [ExportMetadata("Description", "Change Folder Security.")]
    public class FolderSecurity : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument)) {
                return;
            }

            LazyHierarchyElement element = SelectedHierarchyElement(argument);

            if (!HierarchyProvider.Security_IsAllowed(element?.ItemUri, FolderRights.ChangePermissions))
            {
                Helper.ShowMessageBoxNoRight(FolderRights.ChangePermissions);
                return;
            }

            // The window receives the element's URI, WebDav name, format and item, and is opened
            // as an element window.
            var securityWindow = new SecurityWindow(
                element?.ItemUri, element?.Item?.WebDavName, WindowType.Element, element?.ElementFormat, element?.Item);

            Helper.SetWindowOwner(securityWindow);
            bool? dialogResult = securityWindow.ShowDialog();
            // ShowDialog returns true only on confirmation; cancelling or closing gives false or
            // null and skips the refresh, which is published with a null payload.
            if (dialogResult == true)
            {
                EventAggregator.GetEvent<RefreshCurrentSelectedNodeItem>().Publish(null);
            }
        }

        public override bool CanExecute(object argument)
        {
            var element = SelectedHierarchyElement(argument);
            if (element?.Item == null 
                || element.Item.ElementType == 0) 
            {
                return false;
            }

            return true;
        }
        
        public override bool ShouldBeVisible(object argument)
        {
            return IsValidFolderItemUri(argument);
        }
    }
}
