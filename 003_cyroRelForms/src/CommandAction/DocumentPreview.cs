/*
 * Opens a non-modal preview window for the documents selected in the UI, starting on the first
 * selected one. Execute builds a PreviewCache over the selected URIs, gives the window an owner
 * and shows it. Any exception during startup is logged and not shown to the user.
 */
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Preview;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents the DocumentPreviewCommandAction
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentPreviewCommandAction")]
    [ExportMetadata("Description", "Shows the Preview window for all documents")]
    public class DocumentPreview : BaseCommand
    {
        #region Overridden methods

        /// <summary>
        /// Method which shows the Preview window
        /// </summary>
        public override void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            try
            {
                // The cache and the start item both come from the same selection list.
                // FirstOrDefault gives null for an empty list.
                PreviewCache oldPreviewCache = new PreviewCache(UIStateInstance.SelectedDocumentsItemUris);
                PreviewWindow preview = new PreviewWindow(oldPreviewCache, UIStateInstance.SelectedDocumentsItemUris?.FirstOrDefault());
                Helper.SetWindowOwner(preview);
                // Show returns at once, so the user can keep working in the main window while the
                // preview is open.
                preview.Show();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error while starting Preview");
            }
        }

        /// <summary>
        /// Returns true if it can execute, or false if not
        /// </summary>
        public override bool CanExecute()
        {
            // The pattern variable reads the selection once, so the null check and the count check
            // see the same list.
            return HasUIStateInstance
                && UIStateInstance.SelectedDocumentsItemUris is var uris
                && uris != null
                && uris.Count > 0;
        }

        #endregion // Overridden methods
    }
}
