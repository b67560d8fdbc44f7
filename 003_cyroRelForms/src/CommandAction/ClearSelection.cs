/*
 * Clears the document grid selection by publishing DocumentGridAddItemUrisForPreselect with a null
 * payload. The command is enabled only while at least one document URI is selected, and Execute
 * does nothing otherwise.
 */
using cyroRel.Forms.Controls.DocumentGrid;

namespace cyroRel.Forms.CommandAction;

[Export(typeof(ICommandAction))]
[ExportMetadata(name: "Name", value: "ClearSelectionCommandAction")]
[ExportMetadata(name: "Description", value: "Clears the document selection in the DocList.")]
public class ClearSelection : BaseCommand
{
    public override void Execute()
    {
        if (!CanExecute())
        {
            return;
        }

        EventAggregator.GetEvent<DocumentGridAddItemUrisForPreselect>().Publish(null);
    }

    public override bool CanExecute()
    {
        if (UIStateInstance.SelectedDocumentsItemUris?.Any() == true)
        {
            return true;
        }

        return false;
    }
}
