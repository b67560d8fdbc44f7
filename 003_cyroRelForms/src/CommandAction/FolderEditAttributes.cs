/*
 * Defines three exported folder commands that share a base class and each start by re-running
 * their own CanExecute, returning silently when it fails. FolderEditAttributes opens a
 * classification window for a folder. It records the window in MainViewModel.AllOpenWindows as a
 * weak reference keyed by the folder's item URI, so a second request brings back the visible
 * window instead of opening another. FolderFollowUp builds a FolderEditAttributes instance, sets
 * its CommandOption to "Reminders" and delegates to it. FolderNew asks for a name and format in a
 * modal dialog, then either adds the element directly or goes through a classification window, and
 * finally publishes a tree refresh for the parent folder.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Events;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Forms.Controls.Import;
using cyroRel.Forms.View;
using Nornenia;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.Utils;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction)), ExportMetadata("Name", "FolderEditAttributesCommandAction"),
        ExportMetadata("Description", "Shows Attributes dialog for a Folder.")]
    public class FolderEditAttributes : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            // The check is repeated here because Execute is also called directly, for example by
            // FolderFollowUp, without the UI having checked first.
            if (!CanExecute(argument))
            {
                return;
            }

            var selectedHierarchyElement = SelectedHierarchyElement(argument);
            if (selectedHierarchyElement == null) return;

            _ = selectedHierarchyElement?.ItemUri;

            // The add factory runs when no entry exists for the key. The update factory runs when
            // one does: a window that is still alive and visible is restored and activated, and
            // its reference is kept. A collected or closed window is replaced by a newly built
            // one.
            MainViewModel.AllOpenWindows.AddOrUpdate("FolderAttributes_" + selectedHierarchyElement?.ItemUri, (key) =>
            {
                return createWindow(selectedHierarchyElement);
            }, (key, existingRef) =>
            {
                // TryGetTarget fails once the window has been garbage collected, and IsVisible is
                // false after it has been closed, so both cases lead to a new window.
                if (existingRef.TryGetTarget(out Window window) && window.IsVisible)
                {
                    window.WindowState = WindowState.Normal;
                    window.Activate();
                    return existingRef;
                }
                else
                {
                    return createWindow(selectedHierarchyElement);
                }
            });
        }

        /// <summary>
        /// Builds, owns and shows the classification window, then returns it as a weak reference so
        /// the shared map does not keep a closed window alive. It throws on null because a window
        /// cannot be built without an element.
        /// </summary>
        private WeakReference<Window> createWindow(LazyHierarchyElement selectedHierarchyElement)
        {
            if (selectedHierarchyElement == null)
                throw new ArgumentNullException(nameof(selectedHierarchyElement));

            var classificationWindow = new ClassificationWindow(null);
            Helper.SetWindowOwner(classificationWindow);

            // Fetches the current element from the provider, blocking until the call completes. If
            // the provider returns null, it falls back to the element already cached on the lazy
            // wrapper.
            var currentHierarchyElement = AsyncHelpers.RunSync(() => HierarchyProvider.Element_GetAsync(selectedHierarchyElement.ItemUri)).Result ?? selectedHierarchyElement.Item;

            var format = selectedHierarchyElement.ElementFormat;

            // CommandOption is passed through unchanged. FolderFollowUp sets it to "Reminders"
            // before calling Execute.
            classificationWindow.StartEditElement(currentHierarchyElement, format, base.CommandOption);

            // Only a true result publishes the change, item refresh and Documents-tree
            // reinitialize events. False or null leaves the tree untouched.
            MainViewModel.ShowClassificationWindow(classificationWindow, (resultClassification) =>
            {
                if (resultClassification == true)
                {
                    EventAggregator.GetEvent<HierarchyItemChangedEvent>().Publish(currentHierarchyElement.ItemUri);

                    EventAggregator.GetEvent<TreeItemUriRefresh>()
                    .PublishUpdateItem(currentHierarchyElement.ItemUri, new string[] { currentHierarchyElement.ItemUri });

                    EventAggregator.GetEvent<TreeReInitializeAndSelectEvent>()
                    .Publish(TreeReInitializeAndSelectArguments
                        .Create(null, [HierarchySiteType.Documents]));
                }
            });

            return new WeakReference<Window>(classificationWindow);
        }

        /// <summary>
        /// Rejects a missing element, any element of type Document, and the "shareddocuments"
        /// entry.
        /// </summary>
        public override bool CanExecute(object argument)
        {
            LazyHierarchyElement element = SelectedHierarchyElement(argument);

            HierarchyElement selectedHierarchyElement = element?.Item;
            if (selectedHierarchyElement == null || selectedHierarchyElement.ElementType == Nornenia.Unify.Common.ElementType.Document
                || string.Equals(element.ItemUri, "shareddocuments"))
                return false;

            return true;
        }

        /// <summary>
        /// Visibility depends only on the URI check, so the command can be visible while CanExecute
        /// returns false.
        /// </summary>
        public override bool ShouldBeVisible(object argument)
        {
            return IsValidFolderItemUri(argument);
        }
    }

    [Export(typeof(ICommandAction)), ExportMetadata("Name", "FolderFollowUpCommandAction"),
    ExportMetadata("Description", "Creates a Reminder on an Folder.")]
    public class FolderFollowUp : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            // The lambdas hand this command's provider, UI state and event aggregator to the new
            // FolderEditAttributes instance.
            var folderEditAttributtesCommandAction = MainViewModel
              .GetAndInitializeCommandAction<FolderEditAttributes>(() => HierarchyProvider, () => UIStateInstance, () => EventAggregator);

            if (folderEditAttributtesCommandAction != null)
            {
                // The option must be set before Execute so that createWindow passes it on. If a
                // visible window for the same folder already exists, that window is only
                // activated, and the option applies only when a new window is built.
                folderEditAttributtesCommandAction.CommandOption = "Reminders";
                folderEditAttributtesCommandAction.Execute(argument);
            }
        }

        public override bool CanExecute(object argument)
        {
            // Follow-ups are offered only while the Structure, Tasks or Documents site is
            // selected.
            if (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Structure
              || UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Tasks
                  || UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Documents)
            {
                var selectedElement = SelectedHierarchyElement(argument);
                var itemUri = SelectedHierarchyElementStringItemUri(argument);

                // Excludes documents, empty URIs, the special shareddocuments, favorites and
                // favoritesearches entries, URIs with the listed hierarchy-zero prefix, and items
                // that exist in the Structure1 site.
                if (selectedElement?.Item == null
                    || String.IsNullOrEmpty(itemUri)
                    || selectedElement.Item.ElementType == Nornenia.Unify.Common.ElementType.Document
                    || String.Equals(selectedElement.ItemUri, "shareddocuments")
                    || String.Equals(selectedElement.ItemUri, "favorites")
                    || String.Equals(selectedElement.ItemUri, "favoritesearches")

                    || selectedElement.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=")
                    || HierarchyProvider.HasSiteItemSync(HierarchySiteType.Structure1, itemUri))
                    return false;

                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool ShouldBeVisible(object argument)
        {
            return IsValidFolderItemUri(argument);
        }
    }

    [Export(typeof(ICommandAction)), ExportMetadata("Name", "FolderNewCommandAction"),
        ExportMetadata("Description", "Creates a new Folder.")]
    public class FolderNew : BaseCommandWithArgument
    {
        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            HierarchyElement folder = SelectedHierarchyElement(argument)?.Item;

            // The Create right is checked on the parent folder, and a missing right is reported to
            // the user before any dialog opens.
            if (!HierarchyProvider.Security_IsAllowed(folder?.ItemUri, FolderRights.Create))
            {
                Helper.ShowMessageBoxNoRight(FolderRights.Create);
                return;
            }

            var elementNewView = new NewElementWindow(folder, null, true);
            Helper.SetWindowOwner(elementNewView);
            // Anything other than true, such as a cancel or a close, ends the command without
            // creating anything.
            bool? showresult = elementNewView.ShowDialog();
            if (showresult != true)
            {
                return;
            }

            // Format id 0 with the per-folder classification setting off (default false) takes the
            // quick path and adds the element directly. For example, format 0 with the setting on,
            // or any format other than 0, goes to the classification window instead.
            if (elementNewView.SelectedElementFormatId == 0 && !MainViewModel.MainSettingsProvider.Convert<bool>(SettingsName.ShowClassificationWindowForEachFolder, false))
            {
                HierarchyElement element = ImportHelper.GetNewHierarchyElement(elementNewView.ElementName, elementNewView.SelectedElementType
                        , elementNewView.SelectedElementFormatId
                        , folder.SiteId, folder.Id);

                var result = AsyncHelpers.RunSync(() => HierarchyProvider.Element_AddAsync(element, folder.ItemUri));
                // The refresh happens only when the add succeeds and returns at least one new URI,
                // and only the first URI is used.
                if (result.IsSuccess && result.Result != null && result.Result.NewItemUris != null && result.Result.NewItemUris.Count > 0)
                {
                    ItemURI newItemUri = CreateCommonItemURI(result.Result.NewItemUris.First());

                    RefreshAndOpenItemURI(folder.ItemUri, newItemUri);
                }
            }
            else
            {
                var response = AsyncHelpers.RunSync(() => HierarchyProvider.ElementFormat_GetByIdAsync(elementNewView.SelectedElementFormatId));
                ElementFormat elementFormat = response.Result;

                ItemURI newItemUri = null;
                // The classification window reports only a bool, so the new item's URI is captured
                // from the created event while the window is open.
                var subtoken = EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe((itemUri) => { newItemUri = itemUri; });

                var attributeWindow = new ClassificationWindow(null);
                Helper.SetWindowOwner(attributeWindow);
                attributeWindow.StartNewElement(folder, elementFormat, elementNewView.ElementName, elementNewView.SelectedElementFormatId, elementNewView.SelectedElementType, null);
                MainViewModel.ShowClassificationWindow(attributeWindow, (resultClassification) =>
                {
                    if (resultClassification == true)
                    {
                        RefreshAndOpenItemURI(folder.ItemUri, newItemUri);
                    }

                    // Unsubscribes whatever the result, so the handler does not outlive the
                    // window.
                    EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(subtoken);
                });
            }
        }

        /// <summary>
        /// Wraps ItemURI parsing: a parse exception is logged and null is returned instead.
        /// </summary>
        private ItemURI CreateCommonItemURI(string itemUri)
        {
            try
            {
                return new ItemURI(itemUri);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in CreateCommonItemURI({ItemUri})", itemUri);
            }
            return null;
        }

        /// <summary>
        /// Publishes an update for the parent node that names the new item as the changed child.
        /// </summary>
        private void RefreshAndOpenItemURI(string currentNode, ItemURI newItemUri)
        {
            EventAggregator.GetEvent<TreeItemUriRefresh>()
                .PublishUpdateItem(currentNode, new string[] { newItemUri.ToString() });
        }

        /// <summary>
        /// The checks run in order: a null URI, a missing element, shared documents or Structure1
        /// membership, the folder type, then the depth limit.
        /// </summary>
        public override bool CanExecute(object argument)
        {
            var itemUri = SelectedHierarchyElementStringItemUri(argument);
            var element = SelectedHierarchyElement(argument);

            if (itemUri == null)
            {
                return false;
            }

            if (element == null || string.Equals(element.ItemUri, "shareddocuments")
                || HierarchyProvider.HasSiteItemSync(HierarchySiteType.Structure1, itemUri))
            {
                return false;
            }

            // Exceptions in this block are only logged and do not disable the command; control
            // still reaches the depth check.
            try
            {
                if (IsValidFolderItemUri(argument) == false || element?.Item == null || element.Item.ElementType == Nornenia.Unify.Common.ElementType.Document)
                    return false;//Element of Type Document cannot contain elements.

            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in CanExecute({Argument})", argument);
            }

            try
            {
                // A linked item is resolved to its target first, so depth is measured at the real
                // location.
                ItemURI commonItemUri = new ItemURI(element.ItemUri);
                if (commonItemUri.HasLink)
                    commonItemUri = commonItemUri.GetLinkedItemUri();

                // For example, a level count of 9 allows a new child, while 10 or more disables
                // the command.
                if (commonItemUri.GetLevelCount() >= 10)
                    return false; // Level zu hoch
            }
            catch (Exception ex)
            {
                // Any failure to parse or resolve the URI disables the command after logging.
                _log.Error(ex, "Error in CanExecute({Argument})", argument);
                return false;
            }

            return true;
        }

        public override bool ShouldBeVisible(object argument)
        {
            return IsValidFolderItemUri(argument);
        }
    }
}
