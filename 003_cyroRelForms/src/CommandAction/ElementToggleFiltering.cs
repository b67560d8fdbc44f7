/*
 * Always-enabled command that publishes ElementToggleFilteringRequestedEvent with a null payload,
 * so subscribers of that event can toggle filtering on the element list.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "ElementToggleFilteringCommandAction")]
    [ExportMetadata("Description", "Toggles Filtering feature on Element list.")]
    public class ElementToggleFiltering : BaseCommand
    {
        public override bool CanExecute()
        {
            return true;
        }

        public override void Execute()
        {
            EventAggregator.GetEvent<ElementToggleFilteringRequestedEvent>().Publish(null);
        }
    }
}
