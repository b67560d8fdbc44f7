using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using cyroRel.Utils;
using Serilog;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents the DocumentRestoreCommandAction
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentRestoreCommandAction")]
    [ExportMetadata("Description", "Restores a Document.")]
    public class DocumentRestore : BaseCommand
    {
        #region Overridden methods

        /// <summary>
        /// Restores the selected Documents from the RecycleBin
        /// </summary>
        public override void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            // All selected documents are restored in one call. On success, the first of them is
            // opened, so the view moves to the restored item.
            if (AsyncHelpers.RunSync(() => HierarchyProvider.Document_UnDeleteElementAsync(UIStateInstance.SelectedDocumentsItemUris)).IsSuccess)
            {
                // Reload the selected Element
                EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(UIStateInstance.SelectedDocumentsItemUris.First());
            }
            else
            {
                // On failure, one generic message is shown for the whole batch.
                CommonService.MessageBoxHelper.ShowFailure(Localization.DocumentRestore_Failed);
            }
        }

        /// <summary>
        /// Returns true if it can execute, or false if not
        /// </summary>
        public override bool CanExecute()
        {
            _log.Debug("DocumentRestore.CanExecute: UIStateInstance.SelectedHierarchyElementStringItemUri: {SelectedHierarchyElementStringItemUri}", UIStateInstance?.SelectedHierarchyElementStringItemUri);
            _log.Debug("DocumentRestore.CanExecute: UIStateInstance.SelectedDocumentsItemUris.Count: {SelectedDocumentsItemUrisCount}", UIStateInstance?.SelectedDocumentsItemUris?.Count);

            // Restoring requires that the recycle bin ("recycleddocuments") is the selected
            // element and that at least one document is selected.
            bool canExecute = isRecycleBin && hasAnyDocuments;

            _log.Debug("DocumentRestore.anExecute: {CanExecute}", canExecute);

            return canExecute;
        }

        /// <summary>
        /// Determines whether this command should be visible.
        /// </summary>
        public override bool ShouldBeVisible()
        {
            // The command is visible in the recycle bin even when nothing is selected. In that
            // case it stays disabled.
            return isRecycleBin;
        }

        #endregion // Overridden methods

        #region Properties

        /// <summary>
        /// Returns true if selected item is the Recycle Bin, or false if not
        /// </summary>
        private bool isRecycleBin => string.Equals(UIStateInstance.SelectedHierarchyElementStringItemUri, "recycleddocuments");

        /// <summary>
        /// Returns true if any document is selected, or false if not
        /// </summary>
        private bool hasAnyDocuments => UIStateInstance.SelectedDocumentsItemUris?.Count > 0;

        #endregion //Properties
    }
}
