/*
 * Always-enabled command that publishes DocumenToggleFilteringRequestedEvent with a null payload
 * through the event aggregator, so subscribers of that event can toggle filtering on the document
 * list.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentToggleFilteringCommandAction")]
    [ExportMetadata("Description", "Toggles Filtering feature on Document list.")]
    public class DocumentToggleFiltering : BaseCommand
    {
        public override bool CanExecute()
        {
            return true;
        }

        public override void Execute()
        {
            EventAggregator.GetEvent<DocumenToggleFilteringRequestedEvent>().Publish(null);
        }
    }
}
