/*
 * Opens the attribute window of the single selected document with the option "Reminders" by
 * handing off to DocumentEditAttributes. A fresh instance gets this command's provider, UI state
 * and event aggregator, and its own Execute then does the rights checks and window handling.
 * CanExecute matches the attribute command but also refuses when the selected element is a
 * reminder site item.
 */
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Resources;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.CommandAction
{
  /// <summary>
  /// Defines a DocumentFollowUp CommandAction.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", nameof(DocumentFollowUp) + "CommandAction")]
  [ExportMetadata("Description", "Sets a Reminder for a Document.")]
  public class DocumentFollowUp : BaseCommand
  {
    public override void Execute()
    {
      if (!this.CanExecute())
        return;

      DocumentEditAttributes action = MainViewModel.GetAndInitializeCommandAction<DocumentEditAttributes>(
                         () => this.HierarchyProvider,
                         () => this.UIStateInstance,
                         () => this.EventAggregator
                        );
      if (action != null)
      {
        // The option must be set before Execute, because createWindow reads it when it builds the
        // window.
        action.CommandOption = "Reminders";
        action.Execute();
      }
    }

    public override bool CanExecute()
    {
      if (this.UIStateInstance.SelectedDocuments != null
          && this.UIStateInstance.SelectedDocuments.Count == 1
          && (this.UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Classification ||
              this.UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.HierarchyTree ||
              this.UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.SearchResults))
      {
        if (!string.IsNullOrEmpty(this.UIStateInstance.SelectedHierarchyElementStringItemUri)
            && HierarchyProvider.HasSiteItemSync(HierarchySiteType.Reminder, this.UIStateInstance.SelectedHierarchyElementStringItemUri))
        {
          return false;
        }

        return true;
      }
      else
      {
        return false;
      }
    }
  }
}
