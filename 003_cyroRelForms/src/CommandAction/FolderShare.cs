/*
 * Shares a folder by delegating to the FolderEditAttributes command with CommandOption set to
 * "Share". CanExecute allows only Archive and Templates sites and rejects missing items, element
 * type 0, special roots, shared-folder URIs and shared-files sites. ShouldBeVisible shows the
 * command for any valid folder URI when multiple elements are used, and otherwise only when the
 * DocManagement setting is visible.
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
using Prism.Events;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Resources;
using System;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderShareCommandAction")]
    [ExportMetadata("Description", "Shares an Folder.")]
    public class FolderShare : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument)) {
                return;
            }

            // call FolderEditAttributes to manage sharing
            var folderEditAttributes = MainViewModel.GetAndInitializeCommandAction<FolderEditAttributes>(
                () => HierarchyProvider, () => UIStateInstance, () => EventAggregator);

            if (folderEditAttributes != null) {
                // CommandOption is set before Execute so that FolderEditAttributes runs with the
                // Share option on the same argument.
                folderEditAttributes.CommandOption = "Share";
                folderEditAttributes.Execute(argument);
            }
        }

        public override bool CanExecute(object argument)
        {
            // The site check reads the selection from UIStateInstance, while the element checks
            // below use the argument.
            if (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Archive
                || UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Templates)
            {
                var element = SelectedHierarchyElement(argument);
                var selected = SelectedHierarchyElementStringItemUri(argument);
                if (element == null || element?.Item == null 
                    || string.IsNullOrEmpty(element?.ItemUri)
                    || element.Item.ElementType == 0
                    || string.Equals(element.ItemUri, "shareddocuments")
                    || string.Equals(element.ItemUri, "favorites")
                    || string.Equals(element.ItemUri, "favoritesearches")
                    || element.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=")
                    || HierarchyProvider.HasSiteItemSync(HierarchySiteType.SharedFiles, selected)) {
                    return false;
                }

                return true;
            }

            return false;
        }

        public override bool ShouldBeVisible(object argument)
        {
            if(UseMultipleElements(argument))
                return IsValidFolderItemUri(argument);

            return MainViewModel.MainSettingsProvider.IsVisible(Nornenia.Unify.Common.SettingsName.DocManagement)
                && IsValidFolderItemUri(argument);
        }
    }
}
