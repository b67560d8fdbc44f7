/*
 * Copies the selected documents to the clipboard through Helper.DocumentsToClipboard, passing
 * false as its first argument. The command is enabled only when at least one document is selected
 * in a Local, Favorits or Recycling site.
 */
namespace cyroRel.Forms.CommandAction;

[Export(typeof(ICommandAction))]
[ExportMetadata(name: "Name", value: "DocumentCopyCommandAction")]
[ExportMetadata(name: "Description", value: "Copies a Document into the Clipboard.")]
public class DocumentCopy : BaseCommand
{
    // Collected and used when copying a doc
    private HierarchyDocument[] docs;

    public override void Execute()
    {
        if (!CanExecute())
        {
            return;
        }

        // docs is passed by ref, so whatever Helper stores in it stays on this instance for later
        // calls.
        Helper.DocumentsToClipboard(false, ref docs, _log, UIStateInstance, HierarchyProvider);
    }

    public override bool CanExecute()
    {
        if (UIStateInstance.SelectedDocuments != null && UIStateInstance.SelectedDocuments.Count > 0)
        {
            if (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Local
                || UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Favorits
                || UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Recycling)
            {
                return true;
            }
        }

        return false;
    }
}
