/*
 * Subscribes the current user to changes on the selected folders. Execute runs the inherited
 * Subscribe routine to completion inside a cancellable progress window. For a single selection it
 * then refreshes the current node. CanExecute enables the command while at least one valid
 * selected folder is not yet subscribed.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderSubscribeCommandAction")]
    [ExportMetadata("Description", "Subscribes user to changes on a Folder.")]
    public class FolderSubscribe : SubscribeBase
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            var selectedFolders = SelectedHierarchyElements(argument);
            // The async subscription is forced to finish inside the progress callback through
            // RunSync. The dialog is indeterminate, can be cancelled and is owned by the main
            // window when one exists.
            ProgressWindow.Start(p => AsyncHelpers.RunSync(() => SubscribeFolders(p, selectedFolders)),
                  new ProgressDialogSettings(canCancel: true, isIndeterminate: true, disableMax: false, owner: Application.Current?.MainWindow, progressText: Localization.FolderSubscribe_Label, deferCancelProgress: true));
            // Only a single selection triggers the refresh of the currently selected node.
            if (selectedFolders.Count() == 1)
            {
                EventAggregator.GetEvent<RefreshCurrentSelectedNodeItem>().Publish(null);
            }
        }

        protected Task SubscribeFolders(IProgressDialogContext p, LazyHierarchyElement[] selectedFolders)
        {
            // Null entries are dropped, but the original array length is still passed as the
            // count. With {a, null}, the count is 2 while only one folder is processed.
            return Subscribe(p, selectedFolders.Length, selectedFolders.Where(f => f != null).Select(f => (f.ItemUri, f.Item.WebDavName)));
        }

        public override bool ShouldBeVisible(object argument) // should be visible if it's a folder or a document
        {
            return HasValidFolderItemUris(argument);
        }
        public override bool CanExecute(object argument)
        {
            if (!isValidSiteType(argument))
            {
                return false;
            }

            // The command depends only on folders that pass isValidFolder; invalid selections are
            // ignored rather than blocking it.
            LazyHierarchyElement[] validFolders = SelectedHierarchyElements(argument).ToArray().Where(isValidFolder).ToArray();
            if (validFolders.Length == 0)
            {
                return false;
            }

            foreach (LazyHierarchyElement folder in validFolders)
            {
                // A folder whose Status is null counts as not subscribed, so it enables the
                // command.
                if (!((folder.Status)?.HasFlag(ItemStatuses.Subscribed) ?? false))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
