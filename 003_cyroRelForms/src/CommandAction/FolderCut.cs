/*
 * Puts the selected folder on the clipboard as a cut. It mirrors FolderCopy, except that the mode
 * passed to DataObjectEx.CreateForFolder is "Cut". CanExecute adds one rule to the copy checks: a
 * folder whose parsed URI is a link itself cannot be cut. ShouldBeVisible does not call
 * CanExecute. It shows the command for any valid folder URI that is not in
 * HierarchyProvider.FavoriteItemUris. The entry can therefore appear but be disabled, for example
 * on a linked folder or outside Case, Archive and ArchiveCase sites.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderCutCommandAction")]
    [ExportMetadata("Description", "Cuts a Folder into the Clipboard.")]
    public class FolderCut : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            var itemUri = SelectedHierarchyElement(argument)?.Item;
            if (!string.IsNullOrEmpty(itemUri?.ItemUri))
            {
                // An empty WebDAV name leaves the clipboard unchanged, with no message.
                if (!string.IsNullOrEmpty(itemUri?.WebDavName))
                {
                    try
                    {
                        DataObjectEx data = DataObjectEx.CreateForFolder(itemUri.ItemUri, "Cut", itemUri.WebDavName);
                        if (data != null)
                        {
                            // The clipboard is replaced only when the factory produced data. A
                            // failure is logged and the previous clipboard content stays.
                            Clipboard.Clear();
                            Clipboard.SetDataObject(data);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _log.Error(ex, "Error in Execute({Argument})", argument);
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

            // Linked Folders are not allowed to be cut.
            try
            {
                // The ItemUri string is parsed only to learn whether this folder is itself a link.
                var itemURI = new Nornenia.Unify.CommonItemURI.ItemURI(itemUri.ItemUri);
                if (itemURI.IsLinkItselve)
                {
                    return false;
                }
            }
            catch { }

            HierarchySiteType type = SelectedHierarchySiteType(argument);
            if (type == HierarchySiteType.ArchiveCase || type == HierarchySiteType.Case || type == HierarchySiteType.Archive)
            {
                return true;
            }
            return false;
        }

        public override bool ShouldBeVisible(object argument)
        {
            var Uri = SelectedHierarchyElementStringItemUri(argument);
            // The favourite check uses the raw URI string of the selection, so favourites never
            // show a cut entry.
            return IsValidFolderItemUri(argument) && !HierarchyProvider.FavoriteItemUris.Contains(Uri);
        }
    }
}
