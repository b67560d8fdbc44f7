/*
 * Jumps from a favorite entry to the document's own location by publishing an open request for the
 * first selected document's item URI. It runs only with exactly one selected document. It is shown
 * only when the active tree node is the favorites root or a URI starting with the literal prefix
 * checked in ShouldBeVisible.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentOpenOriginalItemUriCommandAction")]
    [ExportMetadata("Description", "Opens the current active document's itemUri (jump from favorite to original location).")]
    public class DocumentOpenOriginalItemUri : BaseCommand
    {
        public override void Execute()
        {
            if (!CanExecute())
                return;

            var itemUri = UIStateInstance.SelectedDocuments?.FirstOrDefault()?.ItemUri;
            // A selected document with a null ItemUri ends the command without publishing.
            if (itemUri == null) return;

            // The URI is published as a string, with no link resolution, unlike the
            // shortcut-source command.
            this.EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(itemUri);
        }

        public override bool CanExecute()
        {
            return HasUIStateInstance && UIStateInstance.SelectedDocuments?.Count == 1;
        }

        public override bool ShouldBeVisible()
        {
            // Visibility reads the active tree node from the UIStateService singleton, not from
            // this command's UIStateInstance; with no active node the URI is null and the command
            // is hidden.
            var itemUri = Services.UIStateService.Instance.ActiveTreeNode?.Item.ItemURI;
            return itemUri != null && (itemUri.EqualsItemUri("favorites") || itemUri.StartsWithItemUri("nornenia-item://hierarchy=0@sf="));
        }
    }
}
