/*
 * Publishes a grouping-toggle request for the document list through the event aggregator, with a
 * null payload. Whether the command is enabled is decided by the shared ribbon's system value for
 * the grouping button.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Forms.ViewModel;
using System.ComponentModel.Composition;
using cyroRel.SharedRibbon;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentToggleGroupingCommandAction")]
    [ExportMetadata("Description", "Toggles Grouping feature on Document list.")]
    public class DocumentToggleGrouping : BaseCommand
    {
        public override bool CanExecute()
        {
            bool? systemVisible = MainViewModel.SharedRibbon
                .GetEnabledSystem(RibbonButtonType.DocumentListGrouping);

            // A null answer leaves the command enabled; true or false is returned unchanged.
            if (systemVisible == null)
                return true;
            return (bool)systemVisible;
        }

        public override void Execute()
        {
            EventAggregator.GetEvent<DocumenToggleGroupingRequestedEvent>().Publish(null);
        }
    }
}
