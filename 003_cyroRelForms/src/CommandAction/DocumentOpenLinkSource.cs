/*
 * Jumps from a shortcut document to its source by publishing an open request for the linked item
 * URI. ShouldBeVisible requires exactly one selected document with the Link status flag. Execute
 * parses the first selected document's URI and requests the linked URI when one is present,
 * otherwise the URI itself.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Resources;
using Nornenia.Unify.CommonItemURI;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentOpenLinkSourceCommandAction")]
    [ExportMetadata("Description", "Opens the shortcut's source document (jump from shortcut to original location).")]
    public class DocumentOpenLinkSource : BaseCommand
    {
        public override void Execute()
        {
            var uri = new ItemURI(this.UIStateInstance.SelectedDocuments?.FirstOrDefault()?.ItemUri);
            // A URI without a link falls back to itself, so the request always carries some item
            // URI.
            var itemUriToOpen = uri.HasLink ? uri.GetLinkedItemUri() : uri;

            this.EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOne(itemUriToOpen);
        }

        public override bool ShouldBeVisible()
        {
            return HasUIStateInstance && UIStateInstance.SelectedDocuments != null && UIStateInstance.SelectedDocuments.Count == 1 && UIStateInstance.SelectedDocuments.First().ItemStatus.HasFlag(Nornenia.Unify.Common.ItemStatuses.Link);
        }
    }
}
