/*
 * Backs a WPF dialog that lists, adds, edits and deletes the reminders attached to one item URI.
 * Initialize loads the receiver list, the stored reminders, the breadcrumb, the item name and a
 * reminder count from the hierarchy provider, and each callback pushes its result onto the UI
 * thread. Rows live in Reminders as ReminderItemViewModel instances, and changes to the collection
 * recompute IsDirty and IsValid, which in turn enable or disable the commands. ApplyChanges
 * deletes marked rows and saves new or edited rows on pool threads, creating Outlook calendar or
 * task entries and mail notifications as it goes. It then blocks until all of that work ends,
 * copies the server IDs back into the rows and publishes refresh events. Callers construct the
 * view model, await Initialize and assign CloseWindow and CloseWindowOK before any command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.Templates;
using cyroRel.Forms.Controls.ReminderList;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using cyroRel.Common.WPF;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using Serilog;
using cyroRel.API.Events;
using CommonServices = cyroRel.Common.WPF.CommonServices;
using PrincipalSearchOptions = Nornenia.API.PrincipalSearchOptions;
using UserType = cyroRel.API.Service.UserType;
using PrincipalSearchResult = Nornenia.API.PrincipalSearchResult;

namespace cyroRel.Forms.Controls.ReminderAdd
{
    public partial class AddReminderViewModel : ViewModelBase, IErrorTracker
    {
        /// <summary>
        /// One logger for every instance, tagged with this type so its entries can be filtered by
        /// source.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<AddReminderViewModel>();

        /// <summary>
        /// Every row shares this view model and the single ErrorTracker. Passing null, which is the
        /// default, produces an empty row for a new reminder; passing a stored Reminder wraps that
        /// entry.
        /// </summary>
        ReminderItemViewModel createReminderItemViewModel(Reminder dbReminder = null)
        {
            return new ReminderItemViewModel(this, ErrorTracker, dbReminder);
        }

        /// <summary>
        /// A null itemURI leaves ItemURI null, and Initialize then takes its "no reminder" path.
        /// The commands are created before Reminders is assigned because the IsDirty and IsValid
        /// setters call RaiseCanExecuteChanged on them.
        /// </summary>
        public AddReminderViewModel(ItemURI itemURI, Window owner)
        {
            // The linked item URI is stored instead of the one passed in, so every later query,
            // save and refresh event targets that linked item.
            this.ItemURI = itemURI?.GetLinkedItemUri();
            Owner = owner;
            Button_Add = new DelegateCommand<object>(Button_Add_Execute, Button_Add_CanExecute);
            Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
            Button_Apply = new DelegateCommand(Button_Apply_Execute, Button_Apply_CanExecute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
            Button_Close = new DelegateCommand(Button_Close_Execute, Button_Close_CanExecute);
            Button_ViewMore = new DelegateCommand(Button_ViewMore_Execute, Button_ViewMore_CanExecute);

            // Must exist before any row is created, because createReminderItemViewModel hands this
            // same tracker to every row.
            ErrorTracker = new ErrorCollectorTracker(this);

            // Assigning through the property setter, not the field, is what attaches
            // reminders_CollectionChanged to the new collection.
            Reminders = new ObservableCollection<ReminderItemViewModel>();
        }

        /// <summary>
        /// Deprecated constructor. Will be removed in the future.
        /// </summary>
        /// <param name="reminder"></param>
        [Obsolete("Better use AddReminderViewModel(reminder.ItemUriTyped) and await Initialize(reminder)")]
        public AddReminderViewModel(Reminder reminder) : this(new ItemURI(reminder.ItemURI), null)
        {
            // Blocks the constructing thread until all of Initialize, including every server call,
            // has completed.
            AsyncHelpers.RunSync(() => Initialize(reminder));
        }

        /// <summary>
        /// The awaits run one after another: receivers, then reminders, then breadcrumb, then item
        /// name, then count. Receivers are therefore in place before any row can be saved. With a
        /// null ItemURI only the receivers are loaded.
        /// </summary>
        public async Task Initialize(Reminder reminder = null, bool autoInsertNewReminder = true)
        {
            var searchOptions = new PrincipalSearchOptions() { IncludeGroups = true, IncludeUsers = true };
            // Receivers is read during saving to find the current user's display name, so it is
            // loaded before anything else.
            GroupsReceived(await _hierarchyProvider.UserGroup_ListAsync(searchOptions));
            // Without an item there is nothing to load, so the spinner is dropped at once and the
            // empty-state message is shown.
            if (ItemURI == null)
            {
                IsLoading = false;
                ShowNoReminderMessage = true;
            }
            else
            {
                if (reminder == null)
                {
                    _autoInsertNewReminder = autoInsertNewReminder;
                    // The autoInsertNewReminder flag only matters on this path, where
                    // remindersReceivedCallback reads it after the stored reminders arrive.
                    await _hierarchyProvider.Reminder_GetActiveFromUserAndItemURIAsync(ItemURI).ContinueWith(resTask => remindersReceivedCallback(resTask.Result));
                }
                else
                {
                    // Shows just the passed reminder, as a row built from its clone. On this path
                    // no blank row is inserted and _remindersReceived stays false, so
                    // trySetViewOthersText never offers the view-all link.
                    DispatcherHelper.InvokeUi(() =>
                    {
                        this.Reminders.Replace(createReminderItemViewModel(reminder.Clone()));
                    });
                }

                // get breadcrumb
                await _hierarchyProvider.BreadCrumb_GetAsync(ItemURI).ContinueWith(resTask =>
                {
                    // A faulted or cancelled breadcrumb request, or an unsuccessful one, leaves
                    // Breadcrumb null, and BreadcrumbVisible stays false.
                    if (resTask.Status == TaskStatus.RanToCompletion)
                    {
                        if (resTask.Result.IsSuccess)
                        {
                            breadcrumbReceived(resTask.Result);
                        }
                    }
                });

                // An item URI with an EID refers to a document, so its name comes from the
                // document lookup; otherwise it comes from the folder tree item.
                if (ItemURI.HasEid)
                {
                    await _hierarchyProvider.Document_GetByItemUriAsync(ItemURI, false).ContinueWith(result => documentReceived(result.Result));
                }
                else
                {
                    await _hierarchyProvider.TreeItem_GetWithLinksAsync(ItemURI).ContinueWith(res => folderReceived(res.Result));
                }

                // The count that arrives here is one of the two signals trySetViewOthersText waits
                // for. The other is the stored reminder list.
                await _hierarchyProvider.Reminder_GetCountAsync(null, null, null, null, ItemURI, false).ContinueWith(resTask => otherRemindersCountReceived(resTask.Result));
            }
        }

        /// <summary>
        /// Read only by remindersReceivedCallback. When true, a blank focused row is put on top of
        /// the loaded reminders.
        /// </summary>
        private bool _autoInsertNewReminder = true;

        /// <summary>
        /// -1 until otherRemindersCountReceived stores a successful result. _otherRemindersCountSet
        /// records whether that has happened, since the count value alone is not used as the
        /// signal.
        /// </summary>
        private int _otherRemindersCount = -1;
        private bool _otherRemindersCountSet = false;

        /// <summary>
        /// Set once the stored reminders are shown. trySetViewOthersText needs both this and the
        /// count before it compares them.
        /// </summary>
        private bool _remindersReceived = false;

        /// <summary>
        /// Starts true so the dialog stays in its loading state until trySetViewOthersText or the
        /// missing-item path clears it.
        /// </summary>
        bool _isLoading = true;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        bool _showNoReminderMessage = false;
        public bool ShowNoReminderMessage
        {
            get
            {
                return _showNoReminderMessage;
            }
            set
            {
                SetProperty(ref _showNoReminderMessage, value);
            }
        }

        string _itemName = null;
        public string ItemName
        {
            get
            {
                return _itemName;
            }
            set
            {
                // The new name is copied into every row only when the value actually changes, so
                // rows added later get the name when ApplyChangesInternal stamps it before saving.
                if (SetProperty(ref _itemName, value))
                {
                    // update all reminders
                    foreach (var reminder in Reminders)
                    {
                        reminder.ItemName = _itemName;
                    }
                }
            }
        }

        /// <summary>
        /// Starts as the localized title. folderReceived and documentReceived append the item name
        /// in quotes, for example Title becomes Title 'Report.docx'.
        /// </summary>
        string _windowTitle = Localization.AddFollowUp_Title;
        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }
            set
            {
                SetProperty(ref _windowTitle, value);
            }
        }

        string _breadcrumb = null;
        public string Breadcrumb
        {
            get
            {
                return _breadcrumb;
            }
            set
            {
                // BreadcrumbVisible is computed from Breadcrumb, so the binding is told to re-read
                // it whenever the text changes.
                if (SetProperty(ref _breadcrumb, value))
                {
                    RaisePropertyChanged(nameof(BreadcrumbVisible));
                }
            }
        }

        public bool BreadcrumbVisible => !string.IsNullOrEmpty(this.Breadcrumb);

        List<UserOrGroupVisual> _receivers;

        /// <summary>
        /// Holds users plus groups, sorted by Name, and is filled by GroupsReceived. It stays null
        /// if that request fails.
        /// </summary>
        public List<UserOrGroupVisual> Receivers
        {
            get => _receivers;
            private set => SetProperty(ref _receivers, value);
        }

        bool _isDirty = false;
        public bool IsDirty
        {
            get => _isDirty;
            private set
            {
                // Each listed command's CanExecute and ViewMoreVisible read IsDirty, so they are
                // re-evaluated on every change. Cancel is left out because it is always enabled.
                if (SetProperty(ref _isDirty, value))
                {
                    Button_OK.RaiseCanExecuteChanged();
                    Button_Apply.RaiseCanExecuteChanged();
                    Button_Close.RaiseCanExecuteChanged();
                    Button_ViewMore.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(ViewMoreVisible));
                }
            }
        }

        bool _viewMoreVisible;
        public bool ViewMoreVisible
        {
            // Hidden while there are unsaved edits, even after trySetViewOthersText has turned the
            // link on. It reappears once IsDirty clears.
            get => _viewMoreVisible && !IsDirty;
            private set => SetProperty(ref _viewMoreVisible, value);
        }

        string _viewMoreText;
        public string ViewMoreText
        {
            get => _viewMoreText;
            set => SetProperty(ref _viewMoreText, value);
        }

        ObservableCollection<ReminderItemViewModel> _reminders;
        public ObservableCollection<ReminderItemViewModel> Reminders
        {
            get => _reminders;
            set
            {
                var oldVal = _reminders;
                // The handler moves from the old collection to the new one, so events from a
                // replaced collection no longer trigger dirty or validity checks.
                if (SetProperty(ref _reminders, value))
                {
                    if (_reminders != null)
                    {
                        _reminders.CollectionChanged += reminders_CollectionChanged;
                    }

                    if (oldVal != null)
                    {
                        oldVal.CollectionChanged -= reminders_CollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Created once in the constructor and shared with every row.
        /// </summary>
        public ErrorCollectorTracker ErrorTracker { get; }

        void trySetViewOthersText()
        {
            // Runs only after both the stored reminders and the count have arrived, whichever
            // comes second. Each arrival calls this method, so the comparison happens exactly when
            // the later one lands.
            if (_remindersReceived && _otherRemindersCountSet)
            {
                var otherRemindersCount = Reminders.Count(x => x.IsDBEntry);
                // The local count is the number of stored rows shown here. For example, a count of
                // 5 with 2 stored rows shows the view-all text with 5; a count of 2 with 2 rows
                // shows nothing.
                if (_otherRemindersCount > otherRemindersCount)
                {
                    DispatcherHelper.InvokeUi(() =>
                    {
                        ViewMoreText = string.Format(Localization.AddFollowUp_ViewAll, _otherRemindersCount);
                        ViewMoreVisible = true;
                    });
                }
            }

            // showing up the window only if all the requests have been received
            DispatcherHelper.InvokeUi(() => IsLoading = false);
        }

        void breadcrumbReceived(HierarchyProviderResult<string> result)
        {
            if (result.IsSuccess)
            {
                DispatcherHelper.InvokeUi(() => Breadcrumb = result.Result);
            }
            else
            {
                _log.Error("breadcrumbReceived: WCF method was not successful");
            }
        }

        /// <summary>
        /// Builds the receiver list off the UI thread and assigns it on the UI thread. Users are
        /// always kept; groups are filtered first.
        /// </summary>
        void GroupsReceived(HierarchyProviderResult<PrincipalSearchResult> result)
        {
            if (result.IsSuccess && result.Result != null)
            {
                var tmp = new List<UserOrGroupVisual>();
                foreach (var user in result.Result.Users)
                {
                    tmp.Add(new UserOrGroupVisual(user));
                }
                foreach (var group in result.Result.Groups)
                {
                    var userOrGroupVisual = new UserOrGroupVisual(group);
                    // Groups of type AlwaysAllowedGroup are left out of the list of selectable
                    // receivers.
                    if (userOrGroupVisual.UserGroupDTO?.Type != UserType.AlwaysAllowedGroup) 
                    {
                        tmp.Add(userOrGroupVisual);
                    }       
                }

                // Users and groups end up mixed together in a single list ordered by Name.
                tmp = tmp.OrderBy(x => x.Name).ToList();
                DispatcherHelper.InvokeUi(() => Receivers = tmp);
            }
            else
            {
                _log.Error("GroupsReceived: WCF method was not successful");
            }
        }

        /// <summary>
        /// A failed count only logs. _otherRemindersCountSet stays false, so the view-all link is
        /// never shown, and IsLoading is cleared only by the reminder list's own call to
        /// trySetViewOthersText.
        /// </summary>
        void otherRemindersCountReceived(HierarchyProviderResult<int> result)
        {
            if (result.IsSuccess)
            {
                _otherRemindersCount = result.Result;
                _otherRemindersCountSet = true;
                trySetViewOthersText();
            }
            else
            {
                _log.Error("otherRemindersCountReceived: WCF method was not successful");
            }
        }

        void folderReceived(HierarchyProviderResult<TreeItem> result)
        {
            if (result.IsSuccess)
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    // A successful result with no tree item sets an empty name and leaves the
                    // title unchanged.
                    if (result.Result != null)
                    {
                        WindowTitle += $" '{result.Result.WebDavName}'";
                        ItemName = result.Result.WebDavName;
                    }
                    else
                    {
                        ItemName = "";
                    }
                });
            }
            else
            {
                _log.Error("folderReceived: result from WCF has errors");
            }
        }

        /// <summary>
        /// Unlike folderReceived, a successful result with a null document is treated as an error
        /// and leaves ItemName and the title untouched.
        /// </summary>
        void documentReceived(HierarchyProviderResult<HierarchyDocument> result)
        {
            if (result.IsSuccess && result.Result != null)
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    WindowTitle += $" '{result.Result.WebDavName}'";
                    ItemName = result.Result.WebDavName;
                });
            }
            else
            {
                _log.Error("documentReceived: result from WCF has errors");
            }
        }

        void remindersReceivedCallback(HierarchyProviderResult<List<Reminder>> result)
        {
            // A failed or empty load shows an error box and never sets _remindersReceived, so the
            // view-all link is not offered.
            if (result.IsFailure || result.Result == null)
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    CommonServices.CommonService.MessageBoxHelper.ShowFailure(Owner, Localization.Reminder_ErrorLoading);
                });
            }
            else
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    // reminders that already exist in DB
                    var resList = new List<ReminderItemViewModel>();
                    // Stored reminders are wrapped in rows ordered by ReminderDate. The blank row
                    // added below is always put on top, ahead of that order.
                    foreach (var r in result.Result.OrderBy(x => x.ReminderDate))
                    {
                        var reminderVM = createReminderItemViewModel(r);
                        resList.Add(reminderVM);
                    }

                    // 1st unordered, insert new, order by time
                    Reminders.Replace(resList.OrderBy(x => x.ReminderDate));
                    // When a blank row is inserted it also raises CollectionChanged, which hooks
                    // the row and recomputes dirty and validity.
                    if (_autoInsertNewReminder)
                    {
                        var reminderVM = createReminderItemViewModel();
                        reminderVM.IsFocused = true;
                        Reminders.Insert(0, reminderVM);
                    }
                    else if (resList.Count == 0)
                    {
                        // This value is recomputed by updateIsDirty below from the count of rows
                        // not marked for deletion.
                        ShowNoReminderMessage = true;
                    }

                    // Refreshes the state explicitly, because the list replacement may raise a
                    // collection action that reminders_CollectionChanged does not handle one by
                    // one.
                    updateIsDirty();
                    updateIsValid();

                    // Marks the list as shown, then lets trySetViewOthersText compare it with the
                    // count and clear IsLoading.
                    _remindersReceived = true;
                    trySetViewOthersText();
                });
            }
        }

        void reminders_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Remove and Add adjust the per-row PropertyChanged subscriptions. Every action,
            // including any other kind, still recomputes IsDirty and IsValid at the end.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    ((ReminderItemViewModel)item).PropertyChanged -= reminderItemViewModel_PropertyChanged;
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (ReminderItemViewModel reminderVM in e.NewItems)
                {
                    // Removing before adding keeps a single subscription even if the same row is
                    // added again.
                    reminderVM.PropertyChanged -= reminderItemViewModel_PropertyChanged;
                    reminderVM.PropertyChanged += reminderItemViewModel_PropertyChanged;
                }
            }
            updateIsDirty();
            updateIsValid();
        }

        /// <summary>
        /// Any exception from saving is logged and shown to the user as a failure box, and the
        /// method returns false instead of throwing.
        /// </summary>
        internal bool ApplyChanges()
        {
            try
            {
                ApplyChangesInternal();
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to apply changes");
                CommonServices.CommonService.MessageBoxHelper.ShowFailure(Owner, "Failed to save changes.");
                return false;
            }
        }

        /// <summary>
        /// Runs on the caller's thread and blocks it in waitHelper until every delete and save task
        /// ends. Deletions are processed first, then creates and updates, then the results are
        /// copied back and refresh events are published.
        /// </summary>
        private void ApplyChangesInternal()
        {
            _log.Information("ApplyChangesInternal called");
            var tasks = new List<Task>();
            var saveTasks = new List<Task<Tuple<int, ReminderItemViewModel>>>();
            var itemUris = new List<ItemURI>();
            // A snapshot copy, so rows can be removed from Reminders inside the delete loop
            // without affecting the later create/update pass.
            var reminders = Reminders.ToList();

            // update item name before update in db
            foreach (var reminderVM in Reminders)
            {
                // Stamps the current item name into every row, including rows added after ItemName
                // was last changed, so saved reminders carry it.
                reminderVM.ItemName = ItemName;
            }

            // start saving
            foreach (ReminderItemViewModel reminderVM in Reminders.Where(x => x.ToDelete).ToList())
            {
                // Only stored rows need a server delete. A new row marked for deletion is simply
                // dropped from both lists.
                if (reminderVM.IsDBEntry)
                {
                    // delete from db
                    itemUris.Add(new ItemURI(reminderVM.GetReminder().ItemURI));
                    var task = _hierarchyProvider.Reminder_DeleteAsync(reminderVM.GetReminder());
                    task.ContinueWith(resTask => _log.Debug("delete task #{TaskId} finished", resTask.Id));
                    _log.Debug("Adding delete task #{TaskId}", task.Id);
                    tasks.Add(task);
                }

                // remove from list
                reminders.Remove(reminderVM);
                // Removing from the observable list raises CollectionChanged, which unhooks the
                // row and recomputes dirty and validity.
                Reminders.Remove(reminderVM);
            }

            // create/update existing
            foreach (ReminderItemViewModel reminder in reminders)
            {
                // New rows are always saved; stored rows are saved only when edited. Unchanged
                // stored rows cause no server call and no refresh event.
                if (!reminder.IsDBEntry || reminder.IsDirty)
                {
                    // Collected so that each affected item gets one refresh event after the writes
                    // finish. Duplicates are dropped with Distinct.
                    itemUris.Add(new ItemURI(reminder.GetReminder().ItemURI));

                    // calendar and mail notifications currently can not be updated

                    // delete old outlook and mail entries and let's handle that below
                    Task deleteNotificationsTask = Task.CompletedTask;
                    if (reminder.IsDBEntry && reminder.IsDirty)
                    {
                        // For a stored reminder that has been edited, the old Outlook and mail
                        // entries are removed. CreateTaskCalendarNotification inside the save task
                        // then recreates them from the current values. The save task awaits this
                        // delete first, so the delete never removes the recreated entries.
                        var task = deleteNotificationsTask = Task.Run(() =>
                        {
                            return _hierarchyProvider.Reminder_DeleteTaskCalendarNotificationAsync(reminder.GetReminder());
                        });
                        task.ContinueWith(resTask => _log.Debug("delete notifications task #{TaskId} finished", resTask.Id));
                        _log.Debug("Adding delete notifications task #{TaskId}", task.Id);
                        tasks.Add(task);
                    }

                    var saveTask = Task.Run(async () =>
                    {
                        _log.Debug("Create/update reminder #{ReminderID}...", reminder.ReminderID);
                        await deleteNotificationsTask;
                        await CreateTaskCalendarNotification(reminder);

                        var reminderToCreateUpdate = reminder.GetReminder();

                        // The current user ID is used both as the modifier and as the key for
                        // looking up that user's name in Receivers.
                        var currentUserId = _hierarchyProvider.GetCurrentUserIdOrAnonymousSync();
                        reminderToCreateUpdate.LastModifiedUserId = currentUserId;

                        // Only an entry of type User with a matching ID counts. If none matches,
                        // the display name on the reminder is left as it was.
                        var recipients = Receivers.FirstOrDefault(x => x.UserGroupDTO != null && x.UserGroupDTO.Type == UserType.User && x.UserGroupDTO.Id == currentUserId);
                        if (recipients != null)
                        {
                            reminderToCreateUpdate.LastModifiedUserDisplayName = recipients.Name;
                        }

                        reminderToCreateUpdate.LastModifiedDate = DateTime.Now;
                        // A null ReminderID marks a reminder not yet stored, so only then is a
                        // creation date set.
                        if (reminderToCreateUpdate.ReminderID == null)
                        {
                            reminderToCreateUpdate.CreationDate = DateTime.Now;
                        }

                        // Blocks the pool thread until the server call returns. If the call fails,
                        // the error is logged and the save task faults, so ApplyChanges reports a
                        // failed save and the row keeps its ID and dirty state.
                        var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Reminder_CreateUpdateAsync(reminderToCreateUpdate));

                        // Throwing here faults the save task. Reading its Result after waitHelper
                        // then raises the error into ApplyChanges' catch.
                        if (result.IsFailure)
                        {
                            _log.Error("Failed to create/update reminder #{ReminderID}", reminder.ReminderID);
                            throw new InvalidOperationException("Error while creating/updating the reminder.", result.Exception);
                        }

                        _log.Debug("Finished create/update reminder #{ReminderID}...", reminder.ReminderID);
                        return new Tuple<int, ReminderItemViewModel>(result.Result, reminder);
                    });
                    saveTasks.Add(saveTask);
                    tasks.Add(saveTask);
                }
            }

            // wait for db writes
            waitHelper(tasks);

            // update all reminder
            foreach (var saveTask in saveTasks)
            {
                // Item1 is the ID the server returned and Item2 is the row it belongs to. New rows
                // receive their ID here.
                var reminderVM = saveTask.Result.Item2;
                var reminder = reminderVM.GetReminder();
                reminder.ReminderID = saveTask.Result.Item1;
                reminderVM.CreationDate = reminder.CreationDate;
                reminderVM.LastModifiedDate = reminder.LastModifiedDate;
                reminderVM.LastModifiedUserDisplayName = reminder.LastModifiedUserDisplayName;
                reminderVM.ReminderID = reminder.ReminderID;
                // Cleared only after a successful save. The final updateIsDirty then recomputes
                // the dialog's own IsDirty from the rows.
                reminderVM.IsDirty = false;
            }

            // send update
            foreach (ItemURI itemUri in itemUris.Distinct())
            {
                // A document matching the currently selected element, compared case-insensitively
                // on the short URL, gets the content-changed event with that element. Every other
                // item gets an item URI refresh.
                if (itemUri.HasEid && UIStateService.Instance.SelectedHierarchyElementItemURI != null && UIStateService.Instance.SelectedHierarchyElement != null &&
                    UIStateService.Instance.SelectedHierarchyElementItemURI.ShortUrl.Equals(itemUri.ShortItemUrl, StringComparison.InvariantCultureIgnoreCase))
                {
                    // hierarchyelement, especially preview are not updated in case of itemurirefresh update, so the selected hierarchyelement
                    // is passed to all viewmodels (if it has the same itemuri)
                    _eventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(UIStateService.Instance.SelectedHierarchyElement);
                }
                else
                {
                    _eventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItem(itemUri);
                }
            }

            updateIsDirty();
            updateIsValid();
        }

        /// <summary>
        /// Logs each task's status, then waits only for those still running. Tasks that already
        /// faulted are skipped here, but a faulted save task still throws when its Result is read
        /// afterwards.
        /// </summary>
        private void waitHelper(List<Task> tasks)
        {
            // wait for db writes and compute imports
            _log.Information("Waiting for all tasks to finish...");
            foreach (Task t in tasks)
            {
                _log.Debug("#{TaskId}: {Status}", t.Id, t.Status);
            }

            // Task.WaitAll blocks the calling thread and throws an AggregateException if any task
            // it waits on faults.
            Task.WaitAll(tasks.Where(x => x != null && !x.IsCompleted && !x.IsFaulted && !x.IsCanceled).ToArray());
            _log.Information("All tasks finished.");
        }

        /// <summary>
        /// Keys under which reminder values are handed to the calendar and task templates. Both
        /// template renders in CreateTaskCalendarNotification fill all six.
        /// </summary>
        const string TemplateVarCreatorUserDisplayName = "creatorDisplayName";
        const string TemplateVarReminderDate = "reminderDate";
        const string TemplateVarPriority = "priority";
        const string TemplateVarCreatorID = "creatorId";
        const string TemplateVarReason = "reason";
        const string TemplateVarItemUri = "itemUri";

        /// <summary>
        /// Runs inside a save task after any old notifications are deleted. It fills the Outlook
        /// entry IDs and the notification message ID on the row before the reminder is written.
        /// Failures to get settings or templates throw, while Outlook errors are caught.
        /// </summary>
        async Task CreateTaskCalendarNotification(ReminderItemViewModel reminder)
        {
            var reminderObj = reminder.GetReminder();
            // The document or folder variant of each template is chosen by whether the item URI
            // has an EID.
            var hasEid = new ItemURI(reminderObj.ItemURI).HasEid;
            var currentUser = _hierarchyProvider.GetCurrentUserDetailsSync();
            var getClientSettingsResult = await _hierarchyProvider.Setting_GetClientSettingsAsync();
            // Without client settings there is no culture for the templates, so the whole save of
            // this reminder fails.
            if (getClientSettingsResult.IsFailure || getClientSettingsResult.Result == null)
            {
                throw new InvalidOperationException("Error while getting client settings.", getClientSettingsResult.Exception);
            }

            var clientSettings = getClientSettingsResult.Result.ClientSettings;

            if (reminder.IsCheckedCalendar)
            {
                // calendar is only for owner
                if (reminder.GetReminder().RecipientUserId.HasValue)
                {
                    // Calendar and task entries are created only when the recipient is the current
                    // user. Reminders without a recipient or for others skip them.
                    if (reminder.GetReminder().RecipientUserId.Value == _hierarchyProvider.GetCurrentUserIdOrAnonymousSync())
                    {
                        try
                        {
                            var renderRes = await _hierarchyProvider.Template_RenderAsync(new TemplateContext
                            {
                                Culture = clientSettings.Language,
                                TemplateId = hasEid ? "hs.cyrorel.reminder.single.document.calendar" : "hs.cyrorel.reminder.single.folder.calendar",
                                Values = new Dictionary<string, object>
                                {
                                    { TemplateVarCreatorUserDisplayName, reminderObj.CreatorUserDisplayName ?? currentUser.DisplayName },
                                    { TemplateVarReminderDate, reminderObj.ReminderDate },
                                    { TemplateVarPriority, (int)reminderObj.Priority },
                                    { TemplateVarCreatorID, reminderObj.CreatorID },
                                    { TemplateVarReason, reminderObj.Reason },
                                    { TemplateVarItemUri, reminder.ItemUri },
                                }
                            });
                            if (renderRes.IsFailure)
                            {
                                throw new InvalidOperationException("Error while rendering the calendar template.", renderRes.Exception);
                            }

                            // The rendered content is converted to RTF with links for the body,
                            // and the template's "title" argument becomes the entry subject.
                            Helper.RTFFormatter rtf = new Helper.RTFFormatter();
                            rtf.AddLinkedText(renderRes.Result.Content);
                            byte[] rtfFormatted = rtf.GetRTF();
                            reminder.OutlookCalendarEntryID = OutlookFunctions.CreateUpdateReminderCalendarEntry(reminder.ReminderDate, renderRes.Result.Arguments["title"], rtfFormatted, reminder.Priority);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex, "OutlookFunctions.CreateUpdateReminderCalendarEntry: reminder.ReminderDate={ReminderDate}, reminder.ItemName={ItemName}, reminder.Priority={Priority}", reminder.ReminderDate, reminder.ItemName, reminder.Priority);

                            // A failed calendar entry does not stop the save. The checkbox is
                            // cleared and the ID emptied, so the reminder is stored without it,
                            // and the user is told.
                            reminder.IsCheckedCalendar = false;
                            reminder.OutlookCalendarEntryID = string.Empty;
                            ShowFailureWithNoWait(string.Format(Localization.Outlook_CreateCalendarFailed, reminder.ItemName));
                        }
                    }
                }
            }

            if (reminder.IsCheckedTask)
            {
                // task is only for owner
                if (reminder.GetReminder().RecipientUserId.HasValue)
                {
                    if (reminder.GetReminder().RecipientUserId.Value == _hierarchyProvider.GetCurrentUserIdOrAnonymousSync())
                    {
                        // add duetime to task = reminder time + 1 hour
                        var dueTime = reminder.ReminderDate.AddHours(1);

                        // The due time is one hour after the reminder date, for example a reminder
                        // at 14:00 gives a due time of 15:00. Failures are handled the same way as
                        // for the calendar entry.
                        try
                        {
                            var renderRes = await _hierarchyProvider.Template_RenderAsync(new TemplateContext
                            {
                                Culture = clientSettings.Language,
                                TemplateId = hasEid ? "hs.cyrorel.reminder.single.document.task" : "hs.cyrorel.reminder.single.folder.task",
                                Values = new Dictionary<string, object>
                                {
                                    { TemplateVarCreatorUserDisplayName, reminderObj.CreatorUserDisplayName ?? currentUser.DisplayName },
                                    { TemplateVarReminderDate, reminderObj.ReminderDate },
                                    { TemplateVarPriority, (int)reminderObj.Priority },
                                    { TemplateVarCreatorID, reminderObj.CreatorID },
                                    { TemplateVarReason, reminderObj.Reason },
                                    { TemplateVarItemUri, reminder.ItemUri },
                                }
                            });
                            if (renderRes.IsFailure)
                            {
                                throw new InvalidOperationException("Error while rendering the task template.", renderRes.Exception);
                            }

                            Helper.RTFFormatter rtf = new Helper.RTFFormatter();
                            rtf.AddLinkedText(renderRes.Result.Content);
                            byte[] rtfFormatted = rtf.GetRTF();
                            reminder.OutlookTaskID = OutlookFunctions.CreateUpdateReminderTask(reminder.ReminderDate, dueTime, renderRes.Result.Arguments["title"], rtfFormatted, reminder.Priority);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex, "OutlookFunctions.CreateUpdateReminderTask: reminder.ReminderDate={ReminderDate}, dueTime={DueTime}, reminder.ItemName={ItemName}, reminder.Priority={Priority}", reminder.ReminderDate, dueTime, reminder.ItemName, reminder.Priority);

                            reminder.IsCheckedTask = false;
                            reminder.OutlookTaskID = string.Empty;
                            ShowFailureWithNoWait(string.Format(Localization.Outlook_CreateTaskFailed, reminder.ItemName));
                        }
                    }
                }
            }

            if (reminder.IsCheckedMail)
            {
                // Mail notifications are not limited to the owner, unlike the calendar and task
                // entries.
                var result = await _hierarchyProvider.Notification_CreateForReminderAsync(reminderObj);
                if (result.IsSuccess)
                {
                    reminder.NotificationMessageID = result.Result;
                }
                else
                {
                    // A failed notification is reported but the save continues, and
                    // NotificationMessageID keeps its previous value.
                    ShowFailureWithNoWait($"Failed to create the reminder notification for {reminder.ItemName}");
                }
            }
        }

        /// <summary>
        /// Posts the failure box from a separate pool task and returns immediately, so the save
        /// task calling this never waits for the box to be shown or closed.
        /// </summary>
        private void ShowFailureWithNoWait(string message)
        {
            Task.Run(() =>
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    CommonServices.CommonService.MessageBoxHelper.ShowFailure(Owner, message);
                });
            }).ConfigureAwait(false);
        }

        #region Buttons

        public Window Owner { get; }
        public DelegateCommand<object> Button_Add { get; }
        public DelegateCommand Button_ViewMore { get; }
        public DelegateCommand Button_OK { get; }
        public DelegateCommand Button_Apply { get; }
        public DelegateCommand Button_Cancel { get; }
        public DelegateCommand Button_Close { get; }

        /// <summary>
        /// Must be assigned by the view before Close, Cancel or ViewMore run, since they call it
        /// without a null check.
        /// </summary>
        public Action CloseWindow { get; set; }
        public Action CloseWindowOK { get; set; }

        public ItemURI ItemURI { get; }

        private bool _isValid = true;
        public bool IsValid
        {
            get => _isValid;
            // The incoming value is ignored: validity is always recomputed from the rows. A debug
            // entry is logged when the requested value differs from the result.
            set
            {
                updateIsValid();
                if (_isValid != value)
                {
                    _log.Debug("Call to IsValid={Value} ignored. updateIsValid() already set IsValid={IsValid}.", value, _isValid);
                }
            }
        }
        /// <summary>
        /// Command state is refreshed only when the value actually changes.
        /// </summary>
        private void setIsValid(bool value)
        {
            if (SetProperty(ref _isValid, value))
            {
                Button_OK.RaiseCanExecuteChanged();
                Button_Apply.RaiseCanExecuteChanged();
                Button_Close.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Closing without saving is allowed only when there are no unsaved edits. Cancel stays
        /// available for discarding.
        /// </summary>
        bool Button_Close_CanExecute()
        {
            return IsDirty == false;
        }

        void Button_Close_Execute()
        {
            // The close action runs on the dispatcher from Helper, whatever thread the command
            // fired on.
            Helper.CurrentDispatcher.Invoke(() =>
            {
                CloseWindow();
            });
        }

        /// <summary>
        /// OK requires at least one changed row and every remaining row valid.
        /// </summary>
        bool Button_OK_CanExecute()
        {
            return IsValid && IsDirty;
        }

        void Button_OK_Execute()
        {
            ApplyChanges();

            Helper.CurrentDispatcher.Invoke(() =>
            {
                CloseWindowOK();
            });
        }

        bool Button_Apply_CanExecute()
        {
            return IsValid && IsDirty;
        }

        /// <summary>
        /// Performs the same steps as OK: it saves, then closes through CloseWindowOK.
        /// </summary>
        void Button_Apply_Execute()
        {
            ApplyChanges();

            Helper.CurrentDispatcher.Invoke(() =>
            {
                CloseWindowOK();
            });
        }

        bool Button_Cancel_CanExecute()
        {
            return true;
        }

        void Button_Cancel_Execute()
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                CloseWindow();
            });
        }

        bool Button_ViewMore_CanExecute()
        {
            return IsDirty == false;
        }

        /// <summary>
        /// Asks the reminder list window to open for the same item, then closes this dialog. It is
        /// enabled only without unsaved edits.
        /// </summary>
        void Button_ViewMore_Execute()
        {
            _eventAggregator.GetEvent<OpenReminderListWindow>().Publish(new OpenReminderListWindowPayload
            {
                ItemURI = ItemURI,
            });

            Helper.CurrentDispatcher.Invoke(() =>
            {
                CloseWindow();
            });
        }

        bool Button_Add_CanExecute(object context)
        {
            return true;
        }

        /// <summary>
        /// Each new row goes to the top with focus, and the insert triggers the dirty and validity
        /// refresh.
        /// </summary>
        internal void Button_Add_Execute(object context)
        {
            var reminderVM = createReminderItemViewModel();
            reminderVM.IsFocused = true;
            Reminders.Insert(0, reminderVM);
        }

        /// <summary>
        /// Called after every collection change and after loading or saving, so IsDirty and the
        /// empty message always reflect the current rows.
        /// </summary>
        void updateIsDirty()
        {
            IsDirty = Reminders.Any(x => x.IsDirty);

            // Rows marked for deletion do not count, so marking the last row for deletion shows
            // the empty message.
            ShowNoReminderMessage = Reminders == null || Reminders.Count(r => !r.ToDelete) == 0;
        }

        /// <summary>
        /// Rows marked for deletion are exempt. An empty list, or one whose only invalid row is
        /// marked for deletion, counts as valid.
        /// </summary>
        void updateIsValid()
        {
            setIsValid(Reminders.All(x => x.IsValid || x.ToDelete));
        }
        #endregion
    }
}
