/*
 * Always-enabled command that asks the element list to open its field chooser. It does this by
 * publishing an event with a null payload through the event aggregator.
 */
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using System.ComponentModel.Composition;
using cyroRel.Forms.Controls.DocumentGrid;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "ElementFieldChooserOpenCommandAction")]
    [ExportMetadata("Description", "Opens the field chooser dialog for the element list .")]
    public class ElementFieldChooserOpen :BaseCommand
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

            // The fully qualified name selects the ServerPaging event type rather than the
            // DocumentGrid type with the same short name.
            EventAggregator.GetEvent<cyroRel.Forms.Controls.Classification.Plugins.Kids.ServerPaging.ElementFieldChooserOpenCommandAction>().Publish(null);
        }
    }
}
