/*
 * Adds the selected folder to the user's favorites, then asks the tree to refresh the children of
 * its "favorites" node. GetSelectedHierarchyElement builds one R value for all three entry points.
 * IsValid gates visibility, while IsEnabled, which also needs the Create right, gates CanExecute
 * and Execute. ShouldBeVisible also hides the command when the item fails the folder check or is
 * already a favorite.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderAddFavoriteCommandAction")]
    [ExportMetadata("Description", "Adds the current Folder as a Favorite.")]
    public class FolderAddFavorite : BaseCommandWithArgument
    {
        /// <summary>
        /// As async void, this gives the caller no task to await. The refresh is published only
        /// after the add call has finished.
        /// </summary>
        public override async void Execute(object argument)
        {
            var r = GetSelectedHierarchyElement(argument);
            if (!r.IsEnabled)
            {
                return;
            }

            await HierarchyProvider.ElementLink_AddFavoriteAsync(r.Element.ItemUri, r.Element.Item?.WebDavName);
            // Updates the children of the "favorites" tree node without the usual check, so the
            // new entry appears.
            EventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateChildrenWithoutCheck("favorites");
        }

        public override bool CanExecute(object argument)
        {
            return GetSelectedHierarchyElement(argument).IsEnabled;
        }

        public override bool ShouldBeVisible(object argument)
        {
            var r = GetSelectedHierarchyElement(argument);
            if (!r.IsValid)
            {
                return false;
            }

            // The folder check runs on the loaded item, which IsValid has already guaranteed is
            // not null.
            if (!IsValidFolderItemUri(r.Element.Item))
            {
                return false;
            }

            // Shown only when the element is not already among the favorites, so the same folder
            // is not offered twice.
            if (!HierarchyProvider.FavoriteItemUris.Contains(r.Element.ItemUri))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Read-only result of the selection check. IsEnabled is derived rather than stored, so it
        /// always agrees with IsValid and IsAllowed.
        /// </summary>
        private readonly struct R
        {
            public bool IsEnabled => IsValid && IsAllowed;
            public bool IsValid { get; }
            public bool IsAllowed { get; }
            public LazyHierarchyItem<HierarchyElement> Element { get; }

            public R(bool isValid, bool isAllowed, LazyHierarchyItem<HierarchyElement> element)
            {
                IsValid = isValid;
                IsAllowed = isAllowed;
                Element = element;
            }
        }


        private R GetSelectedHierarchyElement(object argument)
        {
            var selectedHierarchyElement = SelectedHierarchyElement(argument);
            var selectedHierarchySiteType = SelectedHierarchySiteType(argument);

            // Valid needs a loaded item that is not a StandardFolder, on an Elements, Element or
            // FilteredDocuments site. For example, a StandardFolder on an Elements site is
            // invalid, and the rights check is skipped.
            var isValid = selectedHierarchyElement?.Item != null &&
                selectedHierarchyElement.Item.ElementType != ElementType.StandardFolder &&
                new[] { HierarchySiteType.Elements, HierarchySiteType.Element, HierarchySiteType.FilteredDocuments }.Contains(selectedHierarchySiteType);
            // The Create right is queried only for valid selections, so an invalid selection never
            // triggers a server rights call.
            if (isValid && HierarchyProvider.Security_IsAllowed(selectedHierarchyElement.ItemUri, FolderRights.Create))
            {
                return new R(isValid, true, selectedHierarchyElement);
            }

            return new R(isValid, false, selectedHierarchyElement);
        }
    }
}
