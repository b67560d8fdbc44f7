/*
 * Backs a dialog that applies a chosen element format, within a chosen scope, to one hierarchy
 * element. The constructor builds the scope choices from the element's type and site type, then
 * starts an async listing of formats. That listing's completion runs on the UI thread. It adds the
 * default format, sorts the list by name and reselects the current format. Change and delete
 * events keep the list current while the dialog is open. OK and Apply both run Apply, which checks
 * rights, asks for confirmation, applies synchronously and then publishes refresh events; OK
 * closes the window only when Apply returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.FieldSelection;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Resources;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using IconPaths = cyroRel.API.IconPaths;

namespace cyroRel.Forms.ViewModel
{
    public class AssignElementFormatViewModel : ViewModelBase
    {
        /// <summary>
        /// The element the dialog works on; it is set once in the constructor and reused for every
        /// listing, rights check and apply call.
        /// </summary>
        private HierarchyElement _hierarchyElement;

        /// <summary>
        /// Format whose id is preselected after each listing; CheckAndSetElementFormat replaces it
        /// when a format of the same element type changes.
        /// </summary>
        private ElementFormat _elementFormat;
        private string _typImagePath;
        private ObservableCollection<ApplyScopeVisual> _applyScopes;

        private ObservableCollection<ElementFormatInfoVisual> _elementFormats;
        private ApplyScopeVisual _selectedApplyScope;
        private ElementFormatInfoVisual _selectedElementFormat;

        /// <summary>
        /// Commands bound by the view; CheckButtonOkAndApply refreshes their enabled state whenever
        /// a selection actually changes.
        /// </summary>
        public DelegateCommand Button_OK { get; set; }
        public DelegateCommand Button_Cancel { get; set; }
        public DelegateCommand Button_Apply { get; set; }
        public DelegateCommand Button_AddFormat { get; set; }
        /// <summary>
        /// Cancel invokes CloseWindow directly, so it must be set before Cancel runs; OK prefers
        /// CloseWindowOK and falls back to CloseWindow.
        /// </summary>
        public Action CloseWindow { get; set; }
        public Action CloseWindowOK { get; set; }

        public AssignElementFormatViewModel(HierarchyElement hierarchyElement, ElementFormat elementFormat)
        {
            _hierarchyElement = hierarchyElement;
            _elementFormat = elementFormat;
            TypImagePath = IconPaths.IconPathFromElementType(hierarchyElement.ElementType);
            Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
            Button_Apply = new DelegateCommand(Button_Apply_Execute, Button_Apply_CanExecute);
            Button_AddFormat = new DelegateCommand(Button_AddFormat_Execute, Button_AddFormat_CanExecute);

            IList<ApplyScopeVisual> applyScopesList = new List<ApplyScopeVisual>();

            // An Undefined type gets no element scopes, a Collection gets only
            // RecursiveCollectionElements, and any other defined type gets all three. For example,
            // a non-collection element on an org unit site ends up with four scopes. With an empty
            // list SelectedApplyScope stays null, and OK and Apply stay disabled.
            if (hierarchyElement.ElementType != ElementType.Undefined)
            {
                applyScopesList.Add(new ApplyScopeVisual(ElementFormatScope.RecursiveCollectionElements));
                if (hierarchyElement.ElementType != ElementType.Collection)
                {
                    applyScopesList.Add(new ApplyScopeVisual(ElementFormatScope.RecursiveCollections));
                    applyScopesList.Add(new ApplyScopeVisual(ElementFormatScope.RecursiveElements));
                }
            }

            if (hierarchyElement.SiteType == HierarchySiteType.Orgunit)
            {
                applyScopesList.Add(new ApplyScopeVisual(ElementFormatScope.RecursiveUser));
            }

            ApplyScopes = new ObservableCollection<ApplyScopeVisual>(applyScopesList);
            SelectedApplyScope = applyScopesList.FirstOrDefault(); // default


            _eventAggregator.GetEvent<ElementFormatChangedEvent>().Subscribe(updatedElementFormat => CheckAndSetElementFormat(updatedElementFormat));
            _eventAggregator.GetEvent<ElementFormatDeletedEvent>().Subscribe(deletedFormatId => CheckAndDeleteElementFormat(deletedFormatId));

            // The continuation reads res.Result and may run off the UI thread, so the handler
            // marshals its work to the dispatcher itself.
            _hierarchyProvider.ElementFormat_ListMultipleAsync(hierarchyElement.ElementType, hierarchyElement.SiteId,
                new ItemURI(_hierarchyElement.ItemUri).HierarchyID)
                .ContinueWith(res => _hierarchyProvider_ListElementFormatsCompleted(res.Result));
        }

        /// <summary>
        /// Rebuilds ElementFormats from a listing result; it is used for the first load and again
        /// after each matching format change.
        /// </summary>
        private void _hierarchyProvider_ListElementFormatsCompleted(HierarchyProviderResult<List<ElementFormatInfo>> result)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                var list = new List<ElementFormatInfoVisual>();

                // A failed or empty result still leaves a list that holds the default format
                // alone.
                if (result != null && result.IsSuccess && result.Result != null)
                    list = result.Result.Select(x => new ElementFormatInfoVisual(x)).ToList();

                // Insert Default Format
                var defaultFormat = ElementFormat.GetDefaultElementFormatInfo();
                defaultFormat.ElementType = _hierarchyElement.ElementType;

                // Inserted at the front, but the sort by Name below decides where it finally sits.
                list.Insert(0, new ElementFormatInfoVisual(defaultFormat));

                list = list.OrderBy(x => x.Name).ToList();
                // A new collection replaces the old one, so the previously selected instance is no
                // longer in it and must be found again by id.
                ElementFormats = new ObservableCollection<ElementFormatInfoVisual>(list);

                SelectElementFormat(_elementFormat.Id);
            });
        }

        /// <summary>
        /// Looks up the entry by format id and falls back to the first entry when no entry matches.
        /// After a load the list always holds the default format, so the selection ends up
        /// non-null.
        /// </summary>
        private void SelectElementFormat(int selectId)
        {
            var searched = _elementFormats.FirstOrDefault(x => x.ElementFormatInfo.FormatId == selectId);
            if (searched != null)
                SelectedElementFormat = searched;
            else
                SelectedElementFormat = _elementFormats.FirstOrDefault();
        }

        #region Properties

        public string TypImagePath
        {
            get => _typImagePath;
            set => SetProperty(ref _typImagePath, value, nameof(TypImagePath));
        }

        public ObservableCollection<ApplyScopeVisual> ApplyScopes
        {
            get => _applyScopes;
            set => SetProperty(ref _applyScopes, value, nameof(ApplyScopes));
        }

        public ObservableCollection<ElementFormatInfoVisual> ElementFormats
        {
            get => _elementFormats;
            set => SetProperty(ref _elementFormats, value, nameof(ElementFormats));
        }

        public ApplyScopeVisual SelectedApplyScope
        {
            get => _selectedApplyScope;
            set
            {
                // SetProperty returns true only when the value really changed, so command states
                // are re-evaluated only then.
                if (SetProperty(ref _selectedApplyScope, value, nameof(SelectedApplyScope)))
                    CheckButtonOkAndApply();
            }
        }

        public ElementFormatInfoVisual SelectedElementFormat
        {
            get => _selectedElementFormat;
            set
            {
                if (SetProperty(ref _selectedElementFormat, value, nameof(SelectedElementFormat)))
                    CheckButtonOkAndApply();
            }
        }
        #endregion

        public void Button_AddFormat_Execute()
        {
            // Opens the field selection dialog modally for the currently selected format id; its
            // CanExecute requires a selected format.
            var window = new FieldSelectionWindow(_hierarchyElement, _selectedElementFormat.ElementFormatInfo.FormatId, _hierarchyElement.ElementType);
            Helper.SetWindowOwner(window);
            window.ShowDialog();
        }

        public bool Button_AddFormat_CanExecute()
        {
            return _selectedElementFormat != null;
        }

        public void Button_OK_Execute()
        {
            // The window closes only after a successful Apply; a missing right, a declined
            // confirmation or a failed apply all leave it open.
            if (Apply())
            {
                (CloseWindowOK ?? CloseWindow).Invoke();
            }
        }

        public bool Button_OK_CanExecute()
        {
            return _selectedApplyScope != null && _selectedElementFormat != null;
        }

        public void Button_Cancel_Execute()
        {
            CloseWindow.Invoke();
        }

        public bool Button_Cancel_CanExecute()
        {
            return true;
        }

        public void Button_Apply_Execute()
        {
            Apply();
        }

        public bool Button_Apply_CanExecute()
        {
            return _selectedApplyScope != null && _selectedElementFormat != null;
        }

        #region Helper

        /// <summary>
        /// Only formats of this element's type matter. The changed format becomes the preselect
        /// target, and the whole list is fetched again rather than patched in place.
        /// </summary>
        private void CheckAndSetElementFormat(ElementFormat format)
        {
            if (_hierarchyElement.ElementType == format.ElementType)
            {
                _elementFormat = format;

                _hierarchyProvider.ElementFormat_ListMultipleAsync(_hierarchyElement.ElementType, _hierarchyElement.SiteId,
                    new ItemURI(_hierarchyElement.ItemUri).HierarchyID)
                    .ContinueWith(res => _hierarchyProvider_ListElementFormatsCompleted(res.Result));
            }
        }

        private void CheckAndDeleteElementFormat(int formatId)
        {
            // Ids of zero or below, and ids not present in the list, are ignored.
            if (formatId <= 0)
                return;

            var foundItem = _elementFormats.FirstOrDefault(f => f.ElementFormatInfo.FormatId == formatId);
            if (foundItem == null)
                return;

            Helper.CurrentDispatcher.Invoke(() =>
            {
                // The selected id is saved before the removal. If the removed item was the
                // selected one, SelectElementFormat finds no match and falls back to the first
                // entry.
                var selectElementFormat = SelectedElementFormat.ElementFormatInfo.FormatId;
                ElementFormats.Remove(foundItem);
                SelectElementFormat(selectElementFormat);
            });
        }

        private bool Apply()
        {
            // Needs the Modify right on the element's URI; without it a message is shown and
            // nothing is applied.
            if (!_hierarchyProvider.Security_IsAllowed(_hierarchyElement.ItemUri, FolderRights.Modify))
            {
                Helper.ShowMessageBoxNoRight(FolderRights.Modify);
                return false;
            }

            // The user must confirm that existing layouts are deleted; answering No returns false
            // without calling the provider.
            if (CommonService.MessageBoxHelper.QueryYesNo(Localization.AssignElementFormat_Question_LayoutsWillBeDeleted))
            {
                // Blocks until the async apply finishes, so its outcome can decide the return
                // value and whether the events below are published.
                var res = Utils.AsyncHelpers.RunSync(() => _hierarchyProvider.ElementFormat_ApplyAsync(_hierarchyElement, SelectedApplyScope.ApplyScope, SelectedElementFormat.ElementFormatInfo));
                if (res.IsFailure)
                {
                    CommonService.MessageBoxHelper.ShowFailure(Localization.AssignElementFormat_ApplyFailed);
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Reached only after a confirmed and successful apply; the tree item is refreshed and
            // listeners receive the element, format and scope.
            _eventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItem(_hierarchyElement.ItemUri);

            _eventAggregator.GetEvent<ElementFormatAssignedEvent>().Publish(
                new AssignedElementFormatArguments
                {
                    Element = _hierarchyElement,
                    Info = SelectedElementFormat.ElementFormatInfo,
                    Scope = SelectedApplyScope.ApplyScope
                });

            return true;
        }

        /// <summary>
        /// Called from both selection setters, because each of these commands depends on one or
        /// both selections.
        /// </summary>
        private void CheckButtonOkAndApply()
        {
            Button_Apply.RaiseCanExecuteChanged();
            Button_OK.RaiseCanExecuteChanged();
            Button_AddFormat.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
