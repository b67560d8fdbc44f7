/*
 * Lets the user pick existing files and imports them as new documents under the selected hierarchy
 * element. Execute rechecks CanExecute, requires the Create right on that element, shows a
 * multi-select open-file dialog and hands the chosen paths to the main view model's import.
 * CanExecute allows this only on document tree, gallery or report sites, for a valid folder that
 * is not an ElementPFolder, and never in shared documents or favorites.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Import;
using cyroRel.Resources;
using Microsoft.Win32;
using Nornenia.Security;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentNewCommandAction")]
    [ExportMetadata("Description", "Creates a New Document.")]
    public class DocumentNew : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument)) return;

            var selectedHierarchyElement = SelectedHierarchyElement(argument);
            // Without the Create right a message is shown and the method stops before any dialog
            // opens.
            if (!HierarchyProvider.Security_IsAllowed(selectedHierarchyElement.ItemUri, DocumentRights.Create))
            {
                Helper.ShowMessageBoxNoRight(DocumentRights.Create);
                return;
            }

            var filesDialog = new OpenFileDialog { Multiselect = true };
            filesDialog.CheckFileExists = true;

            var dialogResult = filesDialog.ShowDialog();
            // ShowDialog returns a nullable bool, so only an explicit true with at least one file
            // name goes on; cancelling imports nothing.
            if (dialogResult == true && filesDialog.FileNames?.Length > 0)
            {
                // The import target is the element's Item, and the settings carry the full list of
                // chosen paths.
                var setting = new ImportValues(SelectedHierarchyElement(argument).Item);
                setting.SetPaths(filesDialog.FileNames.ToList());
                MainViewModel.ExecuteImport(setting);
            }
        }

        public override bool CanExecute(object argument)
        {
            var siteType = SelectedHierarchySiteType(argument);
            // The pattern with or matches any of the three document site types; every other site
            // type falls through to false.
            if (siteType is HierarchySiteType.DocumentsTreeItem or HierarchySiteType.DocumentsGalleryItem or HierarchySiteType.DocumentsReportItem)
            {
                var item = SelectedHierarchyElement(argument);
                if (IsValidFolderItemUri(argument) && item?.Item != null && item.Item.ElementType != ElementType.ElementPFolder) //Cannot create a document as a Child of a Top Item (node or Task or Activity)
                {
                    var itemUri = SelectedHierarchyElementStringItemUri(argument);
                    // All three must hold: a non-empty element URI, an item that is not shared
                    // documents, and an element not present among the favorites site items.
                    if (!string.IsNullOrEmpty(itemUri) && //Only new Docs in Sites
                        !string.Equals(item.ItemUri, "shareddocuments") &&
                        !HierarchyProvider.HasSiteItemSync(HierarchySiteType.Favorits, itemUri))//No new Docs in Favoritenlist
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override bool ShouldBeVisible(object argument)
        {
            // Visibility needs only a valid folder URI, so the command can be shown yet disabled
            // wherever CanExecute fails.
            return IsValidFolderItemUri(argument);
        }
    }
}
