/*
 * Shows a modal field-selection window for the selected hierarchy element, passing 0 as its second
 * argument. CanExecute needs one of the classification, hierarchy-tree or search-results sites and
 * a valid folder item URI. It also needs the selected element not to be a reminder site item.
 */
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Forms.Controls.FieldSelection;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.CommandAction
{
  /// <summary>
  /// Defines a DocumentFieldSelection Command Action.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", nameof(DocumentFieldSelection) + "CommandAction")]
  [ExportMetadata("Description", "Shows Document's FieldSelection.")]
  public class DocumentFieldSelection : BaseCommand
  {
    public override void Execute()
    {
      if (!this.CanExecute())
        return;

      FieldSelectionWindow fieldSelectionWindow = new FieldSelectionWindow(
        this.UIStateInstance.SelectedHierarchyElement,
        0);
      Helper.SetWindowOwner(fieldSelectionWindow);
      // ShowDialog blocks until the window closes, and no refresh event is published afterwards.
      fieldSelectionWindow.ShowDialog();
    }

    public override bool CanExecute()
    {
      if ((this.UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Classification ||
           this.UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.HierarchyTree ||
           this.UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.SearchResults) &&
          IsValidFolderItemUri() &&
          !this.HierarchyProvider.HasSiteItemSync(HierarchySiteType.Reminder, this.UIStateInstance.SelectedHierarchyElementStringItemUri))
      {
        return true;
      }

      return false;
    }
  }
}
