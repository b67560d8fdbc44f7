/*
 * Removes the selected documents from the favorites and then asks the views to reload the selected
 * element's document list. Execute awaits one remove call per URI in turn and shows a failure box
 * for each one that fails. It publishes the content-changed event once, after the loop. CanExecute
 * needs a non-empty selection in search results, the hierarchy tree or classification, and
 * ShouldBeVisible also needs at least one selected URI to be among the provider's favorites.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.CommandAction
{
  /// <summary>
  /// Defines a DocumentDelFavorite CommandAction.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", nameof(DocumentDelFavorite) + "CommandAction")]
  [ExportMetadata("Description", "Deletes the current Document(s) as a Favorite.")]
  public class DocumentDelFavorite : BaseCommand
  {
    public override async void Execute()
    {
      if (!this.CanExecute())
        return;

      foreach (string curDocUri in this.UIStateInstance.SelectedDocumentsItemUris)
      {
        var delDocFavorite = await HierarchyProvider.ElementLink_RemoveFavoriteAsync(curDocUri);
        // A call counts as failed when the provider reports a failure or when it succeeds with a
        // false result; the loop still goes on to the remaining documents.
        if (delDocFavorite.IsFailure || !delDocFavorite.Result)
        {
          this.MessageBoxHelper.ShowFailureUI(cyroRel.Resources.Localization.Failure_DeleteFavorite, null, this.MessageBoxHelper.NoOwner);
        }
      }

      EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(this.UIStateInstance.SelectedHierarchyElement);
    }

    public override bool CanExecute()
    {
      return this.UIStateInstance.SelectedDocumentsItemUris != null
          && this.UIStateInstance.SelectedHierarchyElement != null
          && this.UIStateInstance.SelectedDocumentsItemUris.Count > 0
          && new HierarchySiteType[]
          {
            HierarchySiteType.SearchResults,
            HierarchySiteType.HierarchyTree,
            HierarchySiteType.Classification,
          }.Contains(this.UIStateInstance.SelectedHierarchySiteType);
    }

    public override bool ShouldBeVisible()
    {
      if (!CanExecute())
        return false;

      foreach (string curDocUri in this.UIStateInstance.SelectedDocumentsItemUris)
      {
        // The command is visible as soon as one selected document is a favorite, even when the
        // others are not.
        if (HierarchyProvider.FavoriteItemUris.Contains(curDocUri))
          return true;
      }

      return false;
    }

    private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;
  }
}
