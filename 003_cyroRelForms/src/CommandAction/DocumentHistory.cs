/*
 * Shows the history of the single selected document in a modal window. Execute needs the selection
 * to be a HierarchyDocument with the show-details right, and otherwise shows the no-right message.
 */
using System.ComponentModel.Composition;
using System.Linq;
using cyroRel.API.Plugins;
using Nornenia.Security;
using cyroRel.Forms.Controls.DocHistory;

namespace cyroRel.Forms.CommandAction
{
  /// <summary>
  /// Defines a DocumentHistory CommandAction.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", nameof(DocumentHistory) + "CommandAction")]
  [ExportMetadata("Description", "Shows all History for the selected Document")]
  public class DocumentHistory : BaseCommand
  {
    public override void Execute()
    {
      if (!this.CanExecute())
        return;

      // A selected item of another type becomes null through the as cast, so it is reported as a
      // missing right.
      var document = ( this.UIStateInstance.SelectedDocuments?.FirstOrDefault() as Nornenia.Unify.Common.HierarchyDocument );
      if (document == null || !this.HierarchyProvider.Security_IsAllowed(document.ItemUri, DocumentRights.ShowDetails))
      {
        Helper.ShowMessageBoxNoRight(DocumentRights.ShowDetails);
        return;
      }
      DocumentHistoryWindow documentHistoryWindow = new DocumentHistoryWindow(document);
      Helper.SetWindowOwner(documentHistoryWindow);
      documentHistoryWindow.ShowDialog();
    }

    public override bool CanExecute()
    {
      // HasUIStateInstance is tested first, so the selection is never read without a UI state.
      return this.HasUIStateInstance &&
        this.UIStateInstance.SelectedDocuments != null &&
        this.UIStateInstance.SelectedDocuments.Count == 1;
    }
  }
}
