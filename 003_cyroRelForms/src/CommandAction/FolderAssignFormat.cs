/*
 * Offers a command that opens a modal dialog to assign a format to the selected folder. Execute
 * runs CanExecute again and returns without a message when it fails. So the dialog never opens for
 * a missing item, a document or the shared-documents root.
 */
using cyroRel.API.Plugins;
using cyroRel.Forms.Services;
using cyroRel.Forms.View;
using System;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderAssignFormatCommandAction")]
    [ExportMetadata("Description", "Assigns a Format to one or more Folders.")]
    public class FolderAssignFormat : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            var selectedHierarchyElement = SelectedHierarchyElement(argument);

            // The dialog gets the selected item and its current ElementFormat. CanExecute has
            // already ruled out a null Item here.
            var window = new AssignElementFormat(selectedHierarchyElement?.Item, selectedHierarchyElement?.ElementFormat);
            Helper.SetWindowOwner(window);
            window.ShowDialog();
        }
        public override bool CanExecute(object argument)
        {
            var selectedHierarchyElement = SelectedHierarchyElement(argument);
            if (selectedHierarchyElement?.Item == null
                || selectedHierarchyElement.Item.ElementType == Nornenia.Unify.Common.ElementType.Document
                || string.Equals(selectedHierarchyElement.ItemUri, "shareddocuments"))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// This only checks the folder URI, so the command can show while CanExecute keeps it
        /// disabled, for example on the shared-documents root.
        /// </summary>
        public override bool ShouldBeVisible(object argument)
        {
            return IsValidFolderItemUri(argument);
        }
    }
}
