/*
 * Pastes or drops files and folders into the selected hierarchy folder by passing them to the main
 * view model's import. CanExecute first rejects unusable targets: no item, element type 0, the
 * shared documents, recycle bin and favorites roots, shared-folder URIs and shared-files sites. It
 * then enables the command only on Templates, Archive and DocumentsManagement sites whose incoming
 * data holds files, folders or OS data. The data comes from the drag event in CommandParam when
 * there is one, otherwise from the clipboard, and Execute makes the same choice so the import
 * reads the source that CanExecute checked.
 */
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Import;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.CommandAction;

[Export(typeof(ICommandAction))]
[ExportMetadata("Name", "FolderPasteCommandAction")]
[ExportMetadata("Description", "Pastes a Folder from the Clipboard.")]
public class FolderPaste : BaseCommandWithArgument
{
    public override void Execute(object argument)
    {
        if (!CanExecute(argument)) {
            return;
        }

        if (SelectedHierarchyElement(argument)?.Item == null) {
            return;
        }

        // A DragEventArgs in CommandParam means a drop; any other value, including null, falls
        // back to the clipboard.
        var dragEventArgs = CommandParam as DragEventArgs;
        ImportValues values = new ImportValues(SelectedHierarchyElement(argument)?.Item);
        if (dragEventArgs == null) {
            values.SetFromClipboard();    
        } else {
            values.SetDragEventArgs(dragEventArgs);
        } 

        MainViewModel.ExecuteImport(values);
    }

    public override bool CanExecute(object argument)
    {
        var target = SelectedHierarchyElement(argument)?.Item;
        // The null check comes first so that the checks after it never read properties of a
        // missing target.
        if (target == null
            || target.ElementType == 0
            || string.Equals(target.ItemUri, "shareddocuments")
            || string.Equals(target.ItemUri, "recycleddocuments")
            || string.Equals(target.ItemUri, "favorites")
            || string.Equals(target.ItemUri, "favoritesearches")
            || target.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=")
            || string.IsNullOrEmpty(SelectedHierarchyElementStringItemUri(argument))
            || HierarchyProvider.HasSiteItemSync(HierarchySiteType.SharedFiles, SelectedHierarchyElementStringItemUri(argument))) 
        {
            return false;
        }
        
        HierarchySiteType targetSiteType = SelectedHierarchySiteType(argument);
        if ((targetSiteType == HierarchySiteType.Templates 
             || targetSiteType == HierarchySiteType.Archive
             || targetSiteType == HierarchySiteType.DocumentsManagement) 
             )
        {
            DataObjectEx source = null;
            var dragEventArgs = CommandParam as DragEventArgs;
            if (dragEventArgs == null) {
                source = DataObjectEx.CreateDataObject(System.Windows.Clipboard.GetDataObject());
            } else {
                source = DataObjectEx.CreateDataObject(dragEventArgs.Data);
            } 
            
            // Only HasFilesOrFolder or IsOS enables the paste; any other clipboard or drag content
            // leaves the command disabled.
            if (source != null
                && (source.HasFilesOrFolder || source.IsOS)) 
            {
                return true;
            }
        }

        return false;
    }

    public override bool ShouldBeVisible(object argument)
    {
        return IsValidFolderItemUri(argument);
    }
}
