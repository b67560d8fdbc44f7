/*
 * Backs a window that lists the items currently locked on the share and lets the user open,
 * preview, unlock or show properties for the selected rows. Loading runs on a background task that
 * looks up each lock's user through a per-instance cache. It then refills the bound list on the UI
 * thread and tries to keep the row that was current before. While deciding whether Detail can run,
 * the code builds and checks a DocumentEditAttributes plugin command for each selected item and
 * stores them in _commandCache, which ShowDetails then reuses. Unlock passes the fetched documents
 * to the unlock plugin and reloads the list once that command has been dispatched.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;

using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.WCF;

using Serilog;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using cyroRel.Forms.Controls.Preview;

namespace cyroRel.Forms.Controls.LockList
{
    /// <summary>
    /// The view feeds the grid selection into SelectedDataItems. Every change re-queries the four
    /// commands that depend on the selection; Close is always enabled.
    /// </summary>
    public class LockListViewModel : ViewModelBase
    {
        private static readonly ILogger _log = Log.ForContext<LockListViewModel>();
        /// <summary>
        /// Users resolved by id, kept for the life of this view model. A user fetched once, or the
        /// placeholder made after a failed lookup, is reused on every later Reload.
        /// </summary>
        private readonly Dictionary<int, UnifyUser> _users = new Dictionary<int, UnifyUser>();
        /// <summary>
        /// The one list instance behind LocksView; ReloadAsync clears and refills it in place on
        /// the UI thread instead of replacing it.
        /// </summary>
        private readonly List<LockListItemViewModel> _locks;
        /// <summary>
        /// Runnable commands from the last Detail check, keyed by item URI string. The whole
        /// dictionary is replaced on each check that has a non-empty selection, and ShowDetails
        /// reads it.
        /// </summary>
        private Dictionary<string, DocumentEditAttributes> _commandCache;
        /// <summary>
        /// Together with _inShowDetailExecute, this stops a second Detail run from starting while
        /// one is in flight.
        /// </summary>
        private readonly object _showDetailExecuteLock = new object();
        private bool _inShowDetailExecute;
        /// <summary>
        /// Starts true because the constructor begins a load at once.
        /// </summary>
        private bool _isLoading = true;

        public delegate void FilterAddRequiredHandler(Infragistics.Windows.DataPresenter.RecordFilter filter);

        public event FilterAddRequiredHandler FilterAddRequired;

        public ICommand WindowLoaded { get; set; }
        public DelegateCommand Button_Detail { get; set; }
        public DelegateCommand Button_Open { get; set; }
        public DelegateCommand Button_Preview { get; set; }
        public DelegateCommand Button_Unlock { get; set; }
        public DelegateCommand Button_Close { get; set; }

        /// <summary>
        /// Assigned by the view; button_Close_Execute calls it directly, so it must be set before
        /// Close can run.
        /// </summary>
        public Action CloseWindow { get; set; }
        public Window Owner { get; set; }

        public bool IsLoading
        {
            get => _isLoading;
            private set => SetProperty(ref _isLoading, value);
        }

        public LockListViewModel()
        {
            Button_Detail = new DelegateCommand(button_Detail_Execute, button_Detail_CanExecute);
            Button_Open = new DelegateCommand(button_Open_Execute, button_Open_CanExecute);
            Button_Preview = new DelegateCommand(button_Preview_Execute, button_Preview_CanExecute);
            Button_Unlock = new DelegateCommand(button_Unlock_Execute, button_Unlock_CanExecute);
            Button_Close = new DelegateCommand(button_Close_Execute, button_Close_CanExecute);
            _locks = new List<LockListItemViewModel>();

            // Starts the first load on a thread-pool task, so the constructor returns before any
            // rows exist.
            Reload();
        }

        /// <summary>
        /// Looked up by name on each access and then cast, so the cast throws if the plugin under
        /// that name is of another type.
        /// </summary>
        private DocumentEditAttributes GetDocumentEditAttributesCommand => (DocumentEditAttributes)MainViewModel.GetPluginByName("DocumentEditAttributesCommandAction");

        private ICommandAction DocumentUnlockCommand => MainViewModel.GetPluginByName("DocumentUnlockCommandAction");

        private ICollectionView _locksView;
        private string _lockDetails;
        /// <summary>
        /// Close is left out because its CanExecute does not depend on the selection.
        /// </summary>
        private void buttonsRaiseCanExecuteChanged()
        {
            Button_Detail.RaiseCanExecuteChanged();
            Button_Open.RaiseCanExecuteChanged();
            Button_Preview.RaiseCanExecuteChanged();
            Button_Unlock.RaiseCanExecuteChanged();
        }
        public ICollectionView LocksView
        {
            get => _locksView;
            set => SetProperty(ref _locksView, value);
        }

        /// <summary>
        /// The task is not awaited, so callers cannot tell when rows arrive; progress shows only
        /// through IsLoading and LockDetails.
        /// </summary>
        public void Reload()
            => Task.Run(ReloadAsync);


        private object[] _selectedDataItems = Array.Empty<object>();

        /// <summary>
        /// Never yields null: a null assignment is stored as an empty array, and the getter also
        /// falls back to an empty array.
        /// </summary>
        public object[] SelectedDataItems
        {
            get => _selectedDataItems ?? Array.Empty<object>();

            set
            {
                SetProperty(ref _selectedDataItems, value ?? Array.Empty<object>());
                buttonsRaiseCanExecuteChanged();
            }
        }

        public string LockDetails
        {
            get => _lockDetails;
            set => SetProperty(ref _lockDetails, value);
        }

        private async Task ReloadAsync()
        {
            IsLoading = true;
            try
            {
                // Save current selection before reload
                var currentSelection = LocksView?.CurrentItem as LockListItemViewModel;
                // Rows are matched by their ItemUri string because every load builds new row
                // objects.
                var oldSelectedItemUri = currentSelection?.ItemUri;
                
                // New rows are collected in a separate list; the bound list is refilled on the UI thread.
                var newLocks = new List<LockListItemViewModel>();
                var locksResult = await _hierarchyProvider.Share_GetLockInfosWithLinksAsync(null);
                if (locksResult.IsSuccess && locksResult.Result != null)
                {
                    foreach (var item in locksResult.Result.Locks)
                    {
                        // Users are resolved one at a time, in lock order. With ten locks held by
                        // two users not yet cached, this makes at most two user lookups.
                        var vm = new LockListItemViewModel(item, await LoadUser(item.LockUserId));
                        newLocks.Add(vm);
                    }

                    // The count shown is the number of locks returned. When the server marked the
                    // result as clipped, the clipped format string is used instead.
                    var details = locksResult.Result.ResultClipped
                        ? string.Format(Localization.Locks_DetailsClippedFormat, locksResult.Result.Locks.Count)
                        : string.Format(Localization.Locks_DetailsFormat, locksResult.Result.Locks.Count);

                    DispatcherHelper.InvokeUi(() =>
                    {
                        _locks.Clear();
                        _locks.AddRange(newLocks);
                        // Taken after the list is refilled, so the view holds the new rows before
                        // the current item is moved.
                        LocksView = CollectionViewSource.GetDefaultView(_locks);

                        // Restore selection if old item still exists
                        if (oldSelectedItemUri != null)
                        {
                            var itemToSelect = _locks.FirstOrDefault(x => x.ItemUri == oldSelectedItemUri);
                            if (itemToSelect != null)
                            {
                                LocksView.MoveCurrentTo(itemToSelect);
                            }
                            else
                            {
                                // Old item no longer exists, select first
                                LocksView.MoveCurrentToFirst();
                            }
                        }
                        else
                        {
                            // No old selection, select first
                            LocksView.MoveCurrentToFirst();
                        }

                        // Refresh runs after the current item is set, so the grid redraws from the
                        // refilled list.
                        LocksView.Refresh();
                        LockDetails = details;
                    });
                }
                else
                {
                    // Reached when the call reports failure or returns no result. The list is
                    // emptied so rows from an earlier load do not stay on screen.
                    DispatcherHelper.InvokeUi(() =>
                    {
                        _locks.Clear();
                        LocksView = CollectionViewSource.GetDefaultView(_locks);
                        LocksView.MoveCurrentToFirst();
                        LocksView.Refresh();
                        LockDetails = "ERROR: Could not load locks!";
                    });
                }
            }
            catch (Exception ex)
            {
                // An exception, including one from a user lookup, adds its message to the text
                // already in LockDetails instead of replacing it.
                LockDetails = LockDetails + " ERROR: " + ex.Message;
            }
            finally
            {
                // Runs on success, failure and exception alike, so the loading flag always clears.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Checks the cache first. On a failed lookup it caches a placeholder user that carries the
        /// id, so that id is not queried again on later reloads.
        /// </summary>
        private async Task<UnifyUser> LoadUser(int userId)
        {
            if (!_users.TryGetValue(userId, out var user))
            {
                var userResult = await _hierarchyProvider.UserGroup_GetUserByIdAsync(userId);
                if (userResult.IsSuccess)
                {
                    user = userResult.Result;
                }
                else
                {
                    user = new UnifyUser { ID = userId, DisplayName = $"Unknown user #{userId}" };
                }
                _users.Add(userId, user);
            }
            return user;
        }

        /// <summary>
        /// Each use re-reads the current selection and keeps only the row view models in it.
        /// </summary>
        private IEnumerable<LockListItemViewModel> SelectedItems => SelectedDataItems?.OfType<LockListItemViewModel>() ?? Array.Empty<LockListItemViewModel>();

        /// <summary>
        /// Returns false while a Detail run is active, which greys out the button during the run.
        /// Otherwise it blocks the caller until a command has been resolved for every selected
        /// item.
        /// </summary>
        private bool button_Detail_CanExecute()
        {
            if (_inShowDetailExecute) return false;
            return AsyncHelpers.RunSync(() => button_Detail_CanExecute_internal());
        }

        /// <summary>
        /// Builds a fresh dictionary on every call, so each item is resolved again each time.
        /// Returns true when at least one selected item gives a runnable command. For example, with
        /// three rows selected and one URI without an element id, two commands are cached and the
        /// result is true.
        /// </summary>
        private async Task<bool> button_Detail_CanExecute_internal()
        {
            var start = Stopwatch.StartNew();
            var selectedItems = SelectedItems.ToArray();
            if (selectedItems.Length == 0)
                return false;

            var commandCache = new Dictionary<string, DocumentEditAttributes>();
            foreach (var selectedItem in selectedItems)
                await getCommand(selectedItem, commandCache);
            // Assigned only after every item has been processed, so ShowDetails never reads a
            // half-filled dictionary from this pass.
            _commandCache = commandCache;
            var result = commandCache.Any();

            _log.Debug("button_Detail_CanExecute for {ItemsCount} items returned {Result} after {Duration}",
                selectedItems.Length, result, start.Elapsed);
            return result;
        }

        private void button_Detail_Execute()
        {
            // The flag is checked once outside the lock, so the common case skips locking, and
            // again inside it, so two callers cannot both set it.
            if (_inShowDetailExecute) return;
            lock (_showDetailExecuteLock)
            {
                if (_inShowDetailExecute) return;
                _inShowDetailExecute = true;
                // Raised here so the button disables at once, because CanExecute now sees the
                // flag.
                Button_Detail.RaiseCanExecuteChanged();
            }
            // The work runs off the calling thread; the flag is cleared in the task's finally
            // block.
            Task.Run(button_Detail_ExecuteTask).ConfigureAwait(false);
        }

        private async Task button_Detail_ExecuteTask()
        {
            try
            {
                // Checks the selection again and rebuilds _commandCache, because the selection may
                // have changed since the button was enabled.
                if (await button_Detail_CanExecute_internal())
                {
                    await ShowDetails(SelectedItems.ToArray());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Execution of button_Detail_Execute task failed.");
            }
            finally
            {
                // Cleared before CanExecuteChanged is raised on the UI thread, so the re-query
                // shows the button as available again.
                _inShowDetailExecute = false;
                DispatcherHelper.InvokeUi(() =>
                {
                    Button_Detail.RaiseCanExecuteChanged();
                });
            }
        }

        /// <summary>
        /// With more than five items it asks for confirmation first: with six selected, the user
        /// sees the count, and answering No opens nothing. Each item's command comes from
        /// _commandCache; an uncached item is built by getCommand and added to that cache. Commands
        /// run on the UI thread one after another.
        /// </summary>
        public async Task ShowDetails(LockListItemViewModel[] lockedItems)
        {
            var start = DateTime.Now;
            if (lockedItems.Length > 5)
            {
                var message = string.Format(Localization.Locks_OpenManyClassifications, lockedItems.Length);
                if (!DispatcherHelper.InvokeUi(() =>
                {
                    return CommonService.MessageBoxHelper.QueryYesNo(Owner, message);
                }))
                    return;
            }
            foreach (var lockedItem in lockedItems)
            {
                var command = await getCommand(lockedItem, _commandCache);
                if (command is null)
                {
                    _log.Debug("ShowDetails({Count} items) not opening {ItemUri}!",
                        lockedItems.Count(), lockedItem.ItemUri);
                }
                else
                {
                    _log.Debug("ShowDetails({Count} items) opening {ItemUri}!",
                        lockedItems.Count(), lockedItem.ItemUri);
                    DispatcherHelper.InvokeUi(() =>
                    {
                        command.Execute();
                    });
                }
            }
            _log.Debug("ShowDetails({Count} items) returned after {Duration}", lockedItems.Count(), DateTime.Now - start);
        }

        /// <summary>
        /// Returns the cached command when there is one. Otherwise a command is built, and it is
        /// cached only if it was created and reports CanExecute. A null or non-runnable result is
        /// returned as null and tried again on the next call.
        /// </summary>
        private async Task<DocumentEditAttributes> getCommand(LockListItemViewModel model, Dictionary<string, DocumentEditAttributes> commandCache)
        {
            if (commandCache.TryGetValue(model.ItemUri, out var command))
                return command;

            var start = Stopwatch.StartNew();
            try
            {
                command = await initializeCommand(model);
                if (command is null)
                    return null;
                if (!command.CanExecute())
                    return null;

                commandCache.Add(model.ItemUri, command);
                return command;
            }
            finally
            {
                if (command is null)
                    _log.Debug("getCommand() did not create a command for {ItemUri} in {Duration}", model.ItemUri, start.Elapsed);
                else
                    _log.Debug("getCommand() created new command for {ItemUri} in {Duration}", model.ItemUri, start.Elapsed);
            }
        }

        /// <summary>
        /// The share part is stripped from the URI first. Only URIs that carry an element id get a
        /// command; all others yield null.
        /// </summary>
        private async Task<DocumentEditAttributes> initializeCommand(LockListItemViewModel lockedItem)
        {
            if (lockedItem is null || string.IsNullOrEmpty(lockedItem.ItemUri))
                return null;

            var _itemURI = new ItemURI(lockedItem.ItemUri);
            _itemURI.RemoveShare();
            if (_itemURI.HasEid)
                return await initializeDocumentEditAttributesCommand(_itemURI);
            return null;
        }

        private async Task<DocumentEditAttributes> initializeDocumentEditAttributesCommand(ItemURI itemURI)
        {
            var command = GetDocumentEditAttributesCommand;
            if (command is null)
                return null;

            // The three lookups run at the same time, and all of them finish before any result is
            // read.
            var parentElementTask = _hierarchyProvider.Element_GetAsync(itemURI);
            var elementFormatTask = _hierarchyProvider.ElementFormat_GetByItemUriAsync(itemURI);
            var documentTask = _hierarchyProvider.Document_GetByItemUriAsync(itemURI);
            await Task.WhenAll(parentElementTask, elementFormatTask, documentTask);

            // validateSuccess returns true for a failed or empty lookup, so any such lookup ends
            // this method with null. Because of short-circuiting, only the first failing lookup is
            // logged.
            if (validateSuccess(parentElementTask, () => $"getElement({itemURI})") ||
                validateSuccess(elementFormatTask, () => $"getFormat({itemURI})") ||
                validateSuccess(documentTask, () => $"getDocument({itemURI})"))
            {
                return null;
            }

            // Builds the selection the command acts on: the fetched element, its format, the
            // single document and the site type found by the URI's hierarchy id.
            var service = new UIStateServiceBasic
            {
                SelectedHierarchyElement = parentElementTask.Result.Result,
                SelectedDocumentFormat = elementFormatTask.Result.Result,
                SelectedDocuments = new List<HierarchyDocument> { documentTask.Result.Result },
                SelectedHierarchySiteType = _hierarchyProvider.GetSiteItemsSync().ByHierarchyId(itemURI.HierarchyID).SiteType
            };

            command.Initialize(_hierarchyProvider, service, _eventAggregator);
            // The command option is set after Initialize. The command is returned without being
            // executed, and getCommand checks CanExecute afterwards.
            command.CommandOption = "FileProperties";
            return command;
        }

        /// <summary>
        /// Reads Result, so it must only be called on tasks that have finished, as after the
        /// WhenAll above. The operation text is built only when a warning is logged.
        /// </summary>
        private static bool validateSuccess<T>(Task<HierarchyProviderResult<T>> folderTask, Func<string> operation)
        {
            if (folderTask.Result.IsFailure)
            {
                _log.Warning("Operation {Operation} failed with {OperationResult}", operation(), folderTask.Result.OperationResult);
                return true;
            }
            if (folderTask.Result.Result is null)
            {
                _log.Warning("Operation {Operation} failed with result is null", operation());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Open and Preview both need exactly one selected row.
        /// </summary>
        private bool button_Open_CanExecute() => SelectedItems.Count() == 1;

        private void button_Open_Execute()
        {
            if (button_Open_CanExecute())
            {
                var itemURI = new ItemURI(SelectedItems.First().ItemUri);
                // The share part is stripped here, as it is for detail commands, before the URI is
                // published to the global event aggregator.
                itemURI.RemoveShare();
                EventAggregatorService.Instance.EventAggregator
                        .GetEvent<OpenItemURIsRequestedEvent>().PublishOne(itemURI);
            }
        }

        private bool button_Preview_CanExecute()
        {
            if (SelectedItems.Count() != 1)
            {
                return false;
            }

            return true;
        }

        private void button_Preview_Execute()
        {
            if (button_Preview_CanExecute())
            {
                var itemURI = new ItemURI(SelectedItems.First().ItemUri);
                itemURI.RemoveShare();
                // Each Preview opens a new window, and the close handler is attached before Show.
                var previewWindow = new PreviewWindow(itemURI);

                Helper.SetWindowCloseHandler(previewWindow);
                previewWindow.Show();
            }
        }

        private bool button_Unlock_CanExecute()
        {
            return SelectedItems.Any();
        }

        private void button_Unlock_Execute()
        {
            if (button_Unlock_CanExecute())
                Task.Run(async () => await UnlockDocuments(SelectedItems.Select(a => a.ItemUri).ToList())).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets IsLoading on the UI thread, fetches the documents, hands them to the unlock plugin
        /// and reloads only if dispatch got that far. Each failure path shows a message box and
        /// returns without a reload.
        /// </summary>
        private async Task UnlockDocuments(List<string> itemURIs)
        {
            var success = false;
            DispatcherHelper.InvokeUi(() => IsLoading = true);
            try
            {
                var documents = await _hierarchyProvider.Document_GetMultipleAsync(itemURIs, false, true);
                if (documents.IsFailure)
                {
                    // The message shown comes from VerifyCheckOutError, which is given the generic
                    // loading-error text and a factory for the missing-Lock-right text.
                    var error = await HierarchyProvider.VerifyCheckOutError(documents, null, Localization.Locks_ErrorLoadingDocuments,
                        null, () => Localizations.FormatNoRightMessage(DocumentRights.Lock));
                    _log.Error(documents.Exception, "{Msg}", error);
                    CommonService.MessageBoxHelper.ShowFailureUI(error, owner: Owner);
                    return;
                }
                // Nothing was found, so there is nothing to unlock; success stays false and no
                // reload follows.
                if (documents.Result.Count == 0)
                    return;

                var cmd = DocumentUnlockCommand;
                if (cmd is null)
                {
                    var msg = string.Format(Localization.Locks_ErrorFetchingCommandAction, "DocumentUnlock");
                    _log.Error(documents.Exception, "{Msg}", msg);
                    CommonService.MessageBoxHelper.ShowFailureUI(msg, owner: Owner);
                    return;
                }

                // The unlock command gets the app's current hierarchy selection from
                // UIStateService, together with the fetched documents and their URIs.
                var state = UIStateService.Instance;
                var service = new UIStateServiceBasic
                {
                    SelectedDocuments = documents?.Result,
                    SelectedHierarchySiteType = state.SelectedHierarchySiteType,
                    SelectedHierarchyElement = state.SelectedHierarchyElement,
                    SelectedHierarchyElementItemURI = state.SelectedHierarchyElementItemURI,
                    SelectedHierarchyElementStringItemUri = state.SelectedHierarchyElementStringItemUri,
                    SelectedDocumentsItemUris = documents.Result.Select(a => a.ItemUri).ToList()
                };
                cmd.Initialize(_hierarchyProvider, service, _eventAggregator);
                // Execution is dispatched to the UI thread, and success is set only after that
                // call returns without throwing.
                DispatcherHelper.InvokeUi(() => cmd.Execute());
                success = true;
            }
            catch (Exception ex)
            {
                var msg = Localization.Locks_ErrorUnlocking;
                _log.Error(ex, "{Msg}", msg);
                CommonService.MessageBoxHelper.ShowFailureUI(msg, owner: Owner);
            }
            finally
            {
                DispatcherHelper.InvokeUi(() => IsLoading = false);
            }
            // Runs after the finally block has dispatched IsLoading = false; Reload then starts
            // its own loading cycle.
            if (success)
                Reload();
        }

        private void button_Close_Execute()
        {
            CloseWindow();
        }

        /// <summary>
        /// Always enabled, which is why buttonsRaiseCanExecuteChanged never re-queries it.
        /// </summary>
        private bool button_Close_CanExecute()
        {
            return true;
        }
    }
}
