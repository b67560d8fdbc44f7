/*
 * Fetches the lists of shared elements and shared documents from the hierarchy provider at the
 * same time and wraps each entry in a ShareListItemViewModel. It then exposes them through a WPF
 * collection view whose current item drives SelectedShare. The selected share feeds four toolbar
 * commands. Detail builds an edit-attributes command action for a folder or a document and keeps
 * the last one in a one-entry cache. Open publishes an open request, Preview opens a preview
 * window, and Close calls a callback supplied by the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;
using System.Windows.Data;
using Prism.Events;
using Infragistics.Windows.DataPresenter;

using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;

using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Common.WPF;

using cyroRel.Forms.ViewModel;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Controls.Preview;

namespace cyroRel.Forms.Controls.ShareList
{
    public class ShareListViewModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// Backing list of the collection view; Reload clears and refills it on the dispatcher
        /// rather than replacing it, so the same instance is handed to GetDefaultView each time.
        /// </summary>
        readonly private List<ShareListItemViewModel> _shares;

        /// <see cref="initializeCommand"/> Creates command actions which states are pretty heavy.
        /// So for the same is this last command caching for button called Detail in menu.
        private (ShareListItemViewModel, API.Plugins.ICommandAction) _last;

        public ICommand WindowLoaded { get; set; } = null;

        public DelegateCommand Button_Detail { get; set; } = null;
        public DelegateCommand Button_Open { get; set; } = null;
        public DelegateCommand Button_Preview { get; set; } = null;
        public DelegateCommand Button_Close { get; set; } = null;

        /// <summary>
        /// Null until the owning window assigns it; Button_Close invokes it directly.
        /// </summary>
        public Action CloseWindow { get; set; } = null;

        public delegate void FilterAddRequiredHandler(RecordFilter filter);
        public event FilterAddRequiredHandler FilterAddRequired;
        bool _isLoading = true;

        /// <summary>
        /// Commands are created before Reload starts, because the SelectedShare setter raises
        /// CanExecuteChanged on them as soon as the view selects its first item.
        /// </summary>
        public ShareListViewModel()
        {
            this.Button_Detail = new DelegateCommand(button_Detail_Execute, button_Detail_CanExecute);
            this.Button_Open = new DelegateCommand(button_Open_Execute, button_Open_CanExecute);
            this.Button_Preview = new DelegateCommand(button_Preview_Execute, button_Preview_CanExecute);
            this.Button_Close = new DelegateCommand(button_Close_Execute, button_Close_CanExecute);
            this._shares = new List<ShareListItemViewModel>();

            this.Reload();
        }

        /// <summary>
        /// Gets or sets if is loading data
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            private set { SetProperty(ref _isLoading, value); }
        }

        public ICollectionView SharesView { 
            get { return _sharesView; }
            set { SetProperty(ref _sharesView, value); }
        }
        ICollectionView _sharesView = null;

        /// <summary>
        /// Set from the view's CurrentChanged handler, so each change of current row re-queries
        /// Detail, Open and Preview; Detail's query builds or reads the cached command action.
        /// </summary>
        public ShareListItemViewModel SelectedShare
        {
            get { return _selectedShare; }
            set
            {
                SetProperty(ref _selectedShare, value);
                Button_Detail.RaiseCanExecuteChanged();
                Button_Open.RaiseCanExecuteChanged();
                Button_Preview.RaiseCanExecuteChanged();
            }
        }
        ShareListItemViewModel _selectedShare = null;

        /// <summary>
        /// Fire-and-forget: returns immediately while the fetch runs on the thread pool, with
        /// IsLoading true until the work ends.
        /// </summary>
        public void Reload()
        {
            Task.Run(async () =>
            {
                // Runs on a worker thread, so IsLoading changes happen off the dispatcher; the
                // list fill and the view swap below are marshalled back.
                IsLoading = true;

                // Only the URI of the old current item is kept, because Reload creates new item
                // objects and references cannot be matched across reloads.
                var oldSelectedItem = SharesView?.CurrentItem as ShareListItemViewModel;
                var oldSelectedItemUri = oldSelectedItem?.ItemUri;

                var newShares = new List<ShareListItemViewModel>();
                var shareInfos = await getAllShareInfos();

                var elementShareInfos = shareInfos.ElementShareInfos;
                var documentShareInfos = shareInfos.DocumentShareInfos;

                // If both requests fail the view and _shares are left as they were.
                if (elementShareInfos != null || documentShareInfos != null)
                {
                    // Each successful list is added on its own, so a failed element request still
                    // shows the documents and vice versa.
                    if (elementShareInfos != null)
                        newShares.AddRange(elementShareInfos
                            .Select(s => new ShareListItemViewModel(s, s.UserPermissions.Keys, s.GroupPermissions.Keys)));

                    if (documentShareInfos != null)
                        newShares.AddRange(documentShareInfos
                            .Select(s => new ShareListItemViewModel(s, s.UserPermissions.Keys, s.GroupPermissions.Keys)));

                    await Helper.CurrentDispatcher.InvokeAsync(() =>
                    {
                        // The handler is detached from the old view before a new one is taken, so
                        // the old view no longer updates SelectedShare.
                        if (SharesView != null)
                            this.SharesView.CurrentChanged -= sharesView_CurrentChanged;

                        _shares.Clear();
                        _shares.AddRange(newShares);

                        SharesView = CollectionViewSource.GetDefaultView(_shares);
                        this.SharesView.CurrentChanged += sharesView_CurrentChanged;


                        // Example: if the old current item had URI "A" and the reloaded list holds
                        // an item with ItemUri "A", that item becomes current; if no item matches,
                        // or nothing was selected before, the first item becomes current instead.
                        var selectedShareAlreadyExists = _shares.FirstOrDefault(x => x.ItemUri == oldSelectedItemUri);
                        if (oldSelectedItemUri != null && selectedShareAlreadyExists != null)
                            this.SharesView.MoveCurrentTo(selectedShareAlreadyExists);
                        else
                            this.SharesView.MoveCurrentToFirst();

                        this.SharesView.Refresh();
                    });
                }

                IsLoading = false;
            });
        }

        /// <summary>
        /// Both provider calls start before either is awaited, so they run concurrently; a result
        /// whose IsSuccess is false is returned as null, which Reload reads as a failed list.
        /// </summary>
        async Task<(List<ElementShareInfo> ElementShareInfos, List<DocumentShareInfo> DocumentShareInfos)> getAllShareInfos()
        {
            var sharedElementsTask = _hierarchyProvider.Share_GetShareInfosElementsAsync();
            var sharedDocumentsTask = _hierarchyProvider.Share_GetShareInfosDocumentsAsync();

            await Task.WhenAll(sharedElementsTask, sharedDocumentsTask);

            return (sharedElementsTask.Result.IsSuccess ? sharedElementsTask.Result.Result : null,
                sharedDocumentsTask.Result.IsSuccess ? sharedDocumentsTask.Result.Result : null);
        }

        /// <summary>
        /// Ignores senders that are not a ListCollectionView, which leaves SelectedShare as it was.
        /// </summary>
        private void sharesView_CurrentChanged(object sender, EventArgs e)
        {
            var view = sender as ListCollectionView;

            if (view != null)
            {
                SelectedShare = view.CurrentItem as ShareListItemViewModel;
            }
        }

        /// <summary>
        /// Builds the command action, or reuses the cached one, just to ask whether it can run;
        /// returns false when no share is selected, the URI is empty or the action could not be
        /// created.
        /// </summary>
        private bool button_Detail_CanExecute()
        {
            API.Plugins.ICommandAction commandAction = initializeCommand(_selectedShare);
            if (commandAction == null)
                return false;
            return commandAction.CanExecute();
        }

        private void button_Detail_Execute()
        {
            if (button_Detail_CanExecute())
                ShowDetails(_selectedShare);
        }

        /// <summary>
        /// Public entry point that can be called with any share, not just the selected one; it does
        /// nothing when no command action can be built.
        /// </summary>
        public void ShowDetails(ShareListItemViewModel share)
        {
            API.Plugins.ICommandAction commandAction = initializeCommand(share);
            if (commandAction == null)
                return;
            commandAction.Execute();
        }

        /// <summary>
        /// Blocks the calling thread until the action is built on a worker thread, and returns null
        /// for a missing share or an empty ItemUri.
        /// </summary>
        private API.Plugins.ICommandAction initializeCommand(ShareListItemViewModel share)
        {
            if (share == null || string.IsNullOrEmpty(share.ItemUri))
                return null;

            // Caching of last.
            var (lastShare, lastCommand) = _last;
            // The cache holds one entry and is checked with ==, so repeated CanExecute queries for
            // the same selection skip the provider calls. A null action is cached as well, so that
            // share is not retried until another share is chosen.
            if (lastShare == share)
                return lastCommand;

            var commandTask = Task.Run(() =>
            {
                ItemURI itemUri = new ItemURI(share.ItemUri);
                // Share attribute must not be in itemUri, due to Element_Get failure => sharedElementsPermissions == null
                itemUri.RemoveShare();

                // A URI with no Eid is handled as a folder; one with an Eid is handled as a
                // document.
                if (!itemUri.HasEid)
                {
                    return initializeFolderEditAttributesCommand(itemUri);
                }
                return initializeDocumentEditAttributesCommand(itemUri);
            });

            commandTask.ConfigureAwait(false);
            Task.WaitAll(commandTask);

            // The result is stored before it is returned, so the next query for this same share
            // object is served from the cache.
            _last = (share, commandTask.Result);
            return commandTask.Result;
        }

        private API.Plugins.ICommandAction initializeDocumentEditAttributesCommand(ItemURI itemURI)
        {

            // The URI has to be without eid (validated as a folder URI)
            return this.initializeEditAttributesCommand<DocumentEditAttributes>(() =>
            {
                // Copies the URI through its string form, so clearing Eid and EidLink on the
                // folder URI leaves the document URI unchanged.
                var folderItemURI = new ItemURI((string)itemURI);
                folderItemURI.Eid = null;
                folderItemURI.EidLink = null;

                // The three lookups start together and are then waited on jointly.
                var documentTask = _hierarchyProvider.Document_GetByItemUriAsync(itemURI.ToString(), false);
                var elementTask = _hierarchyProvider.Element_GetAsync(folderItemURI.ToString());
                var elementFormatTask = _hierarchyProvider.ElementFormat_GetByItemUriAsync(itemURI);

                documentTask.ConfigureAwait(false);
                elementTask.ConfigureAwait(false);
                elementFormatTask.ConfigureAwait(false);

                Task.WaitAll(documentTask, elementTask, elementFormatTask);
                // The validate helpers return true on failure, so any failed call or null payload
                // makes the factory return no UI state.
                if (validateHierachyElementResult(documentTask) ||
                    validateHierachyElementResult(elementTask) ||
                    validateElementFormatResult(elementFormatTask))
                    return null;

                return new API.UIStateServiceBasic()
                {
                    SelectedDocuments = new List<HierarchyDocument>() { documentTask.Result.Result },
                    SelectedHierarchySiteType = _hierarchyProvider.GetSiteItemsSync().ByHierarchyId(itemURI.HierarchyID).SiteType,
                    SelectedDocumentFormat = elementFormatTask.Result.Result,
                    SelectedHierarchyElement = elementTask.Result.Result
                };
            });
        }

        /// <summary>
        /// Same pattern as the document case, with only the element and its format fetched by the
        /// folder URI itself.
        /// </summary>
        private API.Plugins.ICommandAction initializeFolderEditAttributesCommand(ItemURI itemURI)
        {
            return this.initializeEditAttributesCommand<FolderEditAttributes>(() =>
            {
                var elementTask = _hierarchyProvider.Element_GetAsync(itemURI.ToString());
                var elementFormatTask = _hierarchyProvider.ElementFormat_GetByItemUriAsync(itemURI);

                elementTask.ConfigureAwait(false);
                elementFormatTask.ConfigureAwait(false);

                Task.WaitAll(elementTask, elementFormatTask);
                if (validateHierachyElementResult(elementTask) ||
                    validateElementFormatResult(elementFormatTask))
                    return null;

                return new API.UIStateServiceBasic()
                {
                    SelectedHierarchyElement = elementTask.Result.Result,
                    SelectedElementFormat = elementFormatTask.Result.Result
                };
            });
        }

        /// <summary>
        /// Returns true when the call failed or yielded no item, so callers treat true as stop.
        /// </summary>
        private static bool validateHierachyElementResult<T>(Task<HierarchyProviderResult<T>> folderTask) where T : HierarchyItem
        {
            return folderTask.Result.IsFailure || folderTask.Result.Result == null;
        }

        private static bool validateElementFormatResult(Task<HierarchyProviderResult<ElementFormat>> elementFormatTask)
        {
            return elementFormatTask.Result.IsFailure || elementFormatTask.Result.Result == null;
        }

        /// <summary>
        /// Passes the provider and the event aggregator as factories, plus the given UI-state
        /// builder, to MainViewModel. It then sets CommandOption to "Share" on any action it
        /// receives back.
        /// </summary>
        private T initializeEditAttributesCommand<T>(Func<API.UIStateServiceBasic> uiStateServiceAction) where T : API.Plugins.ICommandActionBase
        {
            T result = MainViewModel.GetAndInitializeCommandAction<T>(
                () => _hierarchyProvider, uiStateServiceAction, () => _eventAggregator);

            if (result != null)
                result.CommandOption = "Share";

            return result;
        }

        /// <summary>
        /// Open needs only a selection, unlike Detail, which also needs a buildable command action.
        /// </summary>
        private bool button_Open_CanExecute()
        {
            return _selectedShare != null;
        }

        private void button_Open_Execute()
        {
            if (button_Open_CanExecute())
            {
                var itemURI = new ItemURI(_selectedShare.ItemUri);
                // Share information is removed from the URI before publishing, so subscribers get
                // the plain item URI.
                itemURI.RemoveShare();
                API.EventAggregatorService.Instance.EventAggregator
                    .GetEvent<OpenItemURIsRequestedEvent>()
                    .PublishOne(itemURI);
            }
        }

        /// <summary>
        /// Preview also requires the item to report CanShowPreview.
        /// </summary>
        private bool button_Preview_CanExecute()
        {
            return _selectedShare != null && _selectedShare.CanShowPreview;
        }

        private void button_Preview_Execute()
        {
            if (button_Preview_CanExecute())
            {
                var itemURI = new ItemURI(_selectedShare.ItemUri);
                itemURI.RemoveShare();

                // The window gets the URI as a string after the share part has been removed; it is
                // shown modeless, so several previews can be open at once.
                var previewWindow = new PreviewWindow((string)itemURI);
                Helper.SetWindowCloseHandler(previewWindow);
                previewWindow.Show();
            }
        }

        private void button_Close_Execute()
        {
            CloseWindow();
        }

        /// <summary>
        /// Close is always enabled, whatever is selected.
        /// </summary>
        private bool button_Close_CanExecute()
        {
            return true;
        }
    }
}
