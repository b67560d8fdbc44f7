/*
 * Puts the selected folder on the clipboard as a copy. CanExecute rejects a missing item,
 * libraries, documents, the fixed special roots and URIs with the listed hierarchy prefix. It then
 * accepts only Case, Archive and ArchiveCase sites. Execute repeats that check before touching the
 * clipboard. ShouldBeVisible requires CanExecute before it defers to the base class, so the entry
 * is hidden rather than disabled when copying is not allowed.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderCopyCommandAction")]
    [ExportMetadata("Description", "Copies a Folder to the Clipboard.")]
    public class FolderCopy : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }


            var itemUri = SelectedHierarchyElement(argument)?.Item;
            // Both the URI and the WebDAV name must be non-empty because CreateForFolder receives
            // both. Otherwise nothing happens and no message is shown.
            if (!string.IsNullOrEmpty(itemUri?.ItemUri))
            {
                if (!string.IsNullOrEmpty(itemUri?.WebDavName))
                {
                    try
                    {
                        // The "Copy" mode string is the only difference from FolderCut, which
                        // passes "Cut" to the same factory.
                        DataObjectEx data = DataObjectEx.CreateForFolder(itemUri.ItemUri, "Copy", itemUri.WebDavName);
                        if (data != null)
                        {
                            // The old clipboard content is cleared only when the factory returned
                            // a data object. Any exception from building or setting it is logged,
                            // not shown to the user.
                            Clipboard.Clear();
                            Clipboard.SetDataObject(data);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _log.Error(ex, "Error in Execute({Argument})}", argument);
                    }
                }
            }
        }

        public override bool CanExecute(object argument)
        {
            var itemUri = SelectedHierarchyElement(argument)?.Item;
            if (itemUri == null
                || itemUri.ElementType == ElementType.Library
                || itemUri.ElementType == ElementType.Document
                || string.Equals(itemUri.ItemUri, "shareddocuments")
                || string.Equals(itemUri.ItemUri, "recycleddocuments")
                || string.Equals(itemUri.ItemUri, "favorites")
                || string.Equals(itemUri.ItemUri, "favoritesearches")
                || itemUri.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf="))
            {
                return false;
            }
            // Once the item checks pass, the site type decides. Any type other than these three
            // returns false.
            HierarchySiteType type = SelectedHierarchySiteType(argument);
            if (type == HierarchySiteType.ArchiveCase || type == HierarchySiteType.Case || type == HierarchySiteType.Archive)
            {
                return true;
            }
            return false;
        }

        public override bool ShouldBeVisible(object argument)
        {
            if (!CanExecute(argument))
            {
                return false;
            }
            return base.ShouldBeVisible(argument);
        }

    }
}
