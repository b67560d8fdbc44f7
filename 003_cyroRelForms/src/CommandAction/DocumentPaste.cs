/*
 * Adds a command that pastes files or folders from the clipboard into the selected folder, project
 * or shared folder. Execute checks CanExecute again and builds ImportValues aimed at the selected
 * hierarchy element. It fills them from the clipboard and passes them to the main view model's
 * import. CanExecute reads the clipboard on every call, so its answer follows whatever is
 * currently copied.
 */
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Import;
using cyroRel.Resources;
using Nornenia.Unify.CommonItemURI;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.ServiceModel;

using cyroRel.API;
namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents the DocumentPasteCommandAction
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentPasteCommandAction")]
    [ExportMetadata("Description", "Pastes a Document from the Clipboard.")]
    public class DocumentPaste : BaseCommand
    {
        #region Overridden methods

        /// <summary>
        /// Method which executes the pasting process
        /// </summary>
        public override void Execute()
        {
            // Checking again here means a stale enabled state cannot import into a target that is
            // no longer valid, or from a clipboard that no longer holds files.
            if (!CanExecute())
            {
                return;
            }

            // The import target is fixed when the values are created, before the clipboard content
            // is read into them.
            var importValues = new ImportValues(UIStateInstance.SelectedHierarchyElement);
            importValues.SetFromClipboard();
            MainViewModel.ExecuteImport(importValues);
        }

        /// <summary>
        /// Returns true if it can execute, or false if not
        /// </summary>
        public override bool CanExecute()
        {
            // Only folder, project and shared-folder sites accept a paste; any other site type
            // falls through to false.
            if (UIStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Folder
                || UIStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.Project
                || UIStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.SharedFolder)
            {
                // This rejects five cases: no selection, a database element, an empty item URI,
                // the element whose ItemUri is "shareddocuments", and a URI that is also known as
                // a subscribed folder.
                if (UIStateInstance.SelectedHierarchyElement != null
                    && UIStateInstance.SelectedHierarchyElement.ElementType != Nornenia.Unify.Common.ElementType.Database
                    && !string.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri)
                    && !string.Equals(UIStateInstance.SelectedHierarchyElement.ItemUri, "shareddocuments")
                    && !HierarchyProvider.HasSiteItemSync(Nornenia.Unify.Common.HierarchySiteType.SubscribedFolder, UIStateInstance.SelectedHierarchyElementStringItemUri))
                {
                    // The clipboard is read only after all cheaper checks pass. A null data
                    // object, or one without files or folders, gives false.
                    DataObjectEx data = DataObjectEx.CreateDataObject(System.Windows.Clipboard.GetDataObject());
                    if (data != null && data.HasFilesOrFolder)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion // Overridden methods
    }
}
