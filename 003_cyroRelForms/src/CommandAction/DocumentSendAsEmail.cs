/*
 * Sends the selected documents as email attachments through the preferred email client. Execute
 * collects the files with ItemSendAsEmail.CollectDocuments through CollectFromUiState, and stops
 * if collection fails. It then locates the preferred client and starts it with the attachments.
 * The command is visible only when it can run, the base class allows it, and the first selected
 * document is not a specific version.
 */
using cyroRel.API.Plugins;
using cyroRel.Utils;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents the DocumentSendAsEmailCommandAction
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentSendAsEmailCommandAction")]
    [ExportMetadata("Description", "Send an email with files attachments.")]
    public class DocumentSendAsEmail : BaseCommand
    {
        #region Overridden methods

        /// <summary>
        /// Collects the selected documents and opens the preferred email client with them as attachments.
        /// </summary>
        public override async void Execute()
        {
            // Execute is async void, so callers cannot await it, and exceptions after an await are
            // not returned to them.
            if (!CanExecute())
            {
                return;
            }

            CollectAttachmentsResult files = await CollectFromUiState();
            // A failed collection ends the command before any email client is looked up.
            if (!files.Success)
            {
                return;
            }

            var emailClient = ItemSendAsEmail.LocateEmailPreferredClient(HierarchyProvider, _log);
            await ItemSendAsEmail.RunEmailClientWithAttachments(files, emailClient, _log);
        }

        /// <summary>
        /// When there is no UI state instance, null is passed instead of UIStateInstance.
        /// </summary>
        internal async Task<CollectAttachmentsResult> CollectFromUiState() => await ItemSendAsEmail.CollectDocuments(HierarchyProvider, HasUIStateInstance? UIStateInstance : null, _log);

        /// <summary>
        /// Returns true if it can execute, or false if not
        /// </summary>
        public override bool CanExecute()
        {
            // At least one document must be selected, on a folder, project or shared-folder site.
            if (HasUIStateInstance
                && UIStateInstance.SelectedDocuments != null
                && UIStateInstance.SelectedDocuments.Count > 0
                && Nornenia.Unify.Common.EnumExtensions.IsAny(UIStateInstance.SelectedHierarchySiteType, Nornenia.Unify.Common.HierarchySiteType.Folder, Nornenia.Unify.Common.HierarchySiteType.Project, Nornenia.Unify.Common.HierarchySiteType.SharedFolder))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first selected document decides visibility. An item URI with EidVersion 0 keeps the
        /// command visible, while a version such as EidVersion 2 hides it.
        /// </summary>
        public override bool ShouldBeVisible()
        {
            if (CanExecute() && base.ShouldBeVisible())
            {
                var firstDoc = UIStateInstance.SelectedDocuments?.FirstOrDefault();

                if (firstDoc is null) return false;

                var uri = new Nornenia.Unify.CommonItemURI.ItemURI(firstDoc.ItemUri);

                return uri.EidVersion == 0;
            }
            return false;
        }

        #endregion // Overridden methods
    }
}
