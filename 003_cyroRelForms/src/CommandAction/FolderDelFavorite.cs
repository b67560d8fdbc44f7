/*
 * Removes the selected folder from the favourites, then refreshes the favourites node of the tree.
 * ShouldBeVisible requires CanExecute, a valid folder URI and the URI being in
 * HierarchyProvider.FavoriteItemUris. So the entry appears only for folders that are already
 * favourites. Execute repeats CanExecute, awaits the removal and reports a failure in a message
 * box.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using cyroRel.Utils.WPF;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Linq;
using Events = cyroRel.API.Events;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderDelFavoriteCommandAction")]
    [ExportMetadata("Description", "Deletes the current Folder as a Favorite.")]
    public class FolderDelFavorite : BaseCommandWithArgument
    {
        private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;
        /// <summary>
        /// Declared async void to fit the synchronous Execute override, so no caller waits for the
        /// removal to finish.
        /// </summary>
        public override async void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            var selectedHierarchyElement = SelectedHierarchyElement(argument);
            var result = await HierarchyProvider.ElementLink_RemoveFavoriteAsync(selectedHierarchyElement.ItemUri);
            // A failed call and a call that returns false both count as failure.
            if (result.IsFailure || !result.Result)
            {
                MessageBoxHelper.ShowFailureUI(Localization.Failure_DeleteFavorite);
            }

            // The favourites node is refreshed after the attempt whether or not the removal
            // succeeded.
            EventAggregator.GetEvent<Events.TreeItemUriRefresh>().PublishUpdateChildrenWithoutCheck("favorites", "favorites");
        }

        public override bool CanExecute(object argument)
        {
            var selectedHierarchyElement = SelectedHierarchyElement(argument);
            var type = SelectedHierarchySiteType(argument);
            // Returns true when no element is resolved, which lets ShouldBeVisible continue with
            // the raw URI string. Otherwise the item must not be a document and the site must be
            // Case, Archive or ArchiveCase.
            return (selectedHierarchyElement?.Item == null || (selectedHierarchyElement.Item.ElementType != ElementType.Document && new[] { HierarchySiteType.ArchiveCase, HierarchySiteType.Case, HierarchySiteType.Archive }.Contains(type)));
        }
        public override bool ShouldBeVisible(object argument)
        {
            if (!CanExecute(argument))
            {
                return false;
            }
            var itemUriString = SelectedHierarchyElementStringItemUri(argument);
            // Without a resolved element, a HierarchyElement is built from the URI string with
            // type Undefined, so IsValidFolderItemUri can still examine it.
            var element = SelectedHierarchyElement(argument)?.Item ?? new HierarchyElement { ItemUri = itemUriString, ElementType = ElementType.Undefined };
            if (!IsValidFolderItemUri(element))
            {
                return false;
            }
            if (element.ElementType == ElementType.Undefined)
            {
                element.ElementType = ElementType.Document;
            }
            // Membership in FavoriteItemUris is by the exact URI string taken from the selection.
            if (!HierarchyProvider.FavoriteItemUris.Contains(itemUriString))
            {
                return false;
            }
            return true;
        }

    }
}
