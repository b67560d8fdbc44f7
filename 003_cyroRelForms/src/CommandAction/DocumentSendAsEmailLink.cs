/*
 * Sends an email with links to the selected documents instead of attachments. Execute collects
 * items with ItemSendAsEmailLink.CollectDocuments and stops if collection fails. It uses the same
 * preferred-client lookup as the attachment command and starts the client with the links.
 * Visibility follows CanExecute, the base rule and whether the first selected document is a
 * version.
 */
using cyroRel.API.Plugins;
using cyroRel.Utils;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentSendAsEmailLinkCommandAction")]
    [ExportMetadata("Description", "Send an email with link to item.")]
    public class DocumentSendAsEmailLink : BaseCommand
    {
        #region Overridden methods

        /// <summary>
        /// Collects the selected documents and opens the preferred email client with links to them.
        /// </summary>
        public override async void Execute()
        {
            // Execute is async void, so callers cannot await it or observe its exceptions.
            if (!CanExecute())
            {
                return;
            }

            var items = await CollectFromUiState();

            // A failed collection ends the command before an email client is looked up.
            if (!items.Success)
            {
                return;
            }

            var emailClient = ItemSendAsEmail.LocateEmailPreferredClient(HierarchyProvider, _log);

            await ItemSendAsEmailLink.RunEmailClientWithLinks(items, emailClient, _log);
        }

        /// <summary>
        /// Unlike the attachment variant, no logger is passed to the collection step. When there is
        /// no UI state instance, null is passed.
        /// </summary>
        internal async Task<CollectItemsResult> CollectFromUiState() => await ItemSendAsEmailLink.CollectDocuments(HierarchyProvider, HasUIStateInstance? UIStateInstance : null);

        /// <summary>
        /// Returns true if it can execute, or false if not
        /// </summary>
        public override bool CanExecute()
        {
            // Without UI state the command is disabled at once, so later checks can read
            // UIStateInstance directly.
            if (!HasUIStateInstance)
            {
                return false;
            }

            // At least one document must be selected, on a folder, project or shared-folder site.
            if (UIStateInstance.SelectedDocuments != null
                && UIStateInstance.SelectedDocuments.Count > 0
                && Nornenia.Unify.Common.EnumExtensions.IsAny(UIStateInstance.SelectedHierarchySiteType, Nornenia.Unify.Common.HierarchySiteType.Folder, Nornenia.Unify.Common.HierarchySiteType.Project, Nornenia.Unify.Common.HierarchySiteType.SharedFolder))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hidden when the first selected document's URI has a non-zero EidVersion, so links are
        /// offered only for current documents.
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
