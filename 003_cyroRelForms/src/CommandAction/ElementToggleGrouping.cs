/*
 * CanExecute always returns false, so hosts that consult it keep this command disabled. Execute
 * still publishes ElementToggleGroupingRequestedEvent with a null payload.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "ElementToggleGroupingCommandAction")]
    [ExportMetadata("Description", "Toggles Grouping feature on Element list.")]
    public class ElementToggleGrouping : BaseCommand
    {
        public override bool CanExecute()
        {
            return false;
        }

        public override void Execute()
        {
            EventAggregator.GetEvent<ElementToggleGroupingRequestedEvent>().Publish(null);
        }
    }
}
