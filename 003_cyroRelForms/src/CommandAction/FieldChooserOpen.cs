/*
 * Always-enabled command that asks the document list to open its field chooser. It does this by
 * publishing an event with a null payload through the event aggregator.
 */
using cyroRel.API.Plugins;
using System.ComponentModel.Composition;
using cyroRel.Forms.Controls.DocumentGrid;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FieldChooserOpenCommandAction")]
    [ExportMetadata("Description", "Opens the field chooser dialog for the document list.")]
    public class FieldChooserOpen :BaseCommand
    {
        public override bool CanExecute()
        {
            return true;
        }

        public override void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            // The fully qualified name selects the DocumentGrid event type, which shares its short
            // name with the ServerPaging event.
            EventAggregator.GetEvent<cyroRel.Forms.Controls.DocumentGrid.FieldChooserOpenCommandAction>().Publish(null);
        }
    }
}
