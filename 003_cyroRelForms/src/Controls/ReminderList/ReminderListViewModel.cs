/*
 * Loads the current user's reminders through `_hierarchyProvider` into a collection view and keeps
 * the list selection and a timeline's selected time in step with each other. The constructor
 * starts an asynchronous load, and when a filter item is given it also asks for that item's
 * breadcrumb and raises a filter for it. Each completed load rebuilds the list on the dispatcher,
 * restores the previous selection by reminder ID, and asks the view to reset its timeline source.
 * `SelectedReminder` and `SelectedTime` update each other, and a one-second tolerance stops the
 * loop once both agree. Commands open, preview, edit or export the selected reminder.
 */
namespace cyroRel.Forms.Controls.ReminderList
{
using Helper = cyroRel.Forms.Helper;
    using cyroRel.API;
    using cyroRel.API.Events;
    using cyroRel.Common.WPF;
    using cyroRel.Common.WPF.CommonServices;
    using cyroRel.Forms.Controls.Preview;
    using cyroRel.Forms.Controls.ReminderAdd;
    using cyroRel.Forms.Services;
    using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
    using cyroRel.Resources;
    using Localization = cyroRel.Resources.Localization;
    using cyroRel.Utils;
    using Infragistics.Windows.Controls;
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.Helpers;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.CommonItemURI;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    public class ReminderListViewModel : ViewModelBase
    {
        #region Fields

        private static readonly ILogger _log = Log.ForContext<ReminderListViewModel>();
        /// <summary>
        /// Backing list of the default collection view. It is cleared and refilled in place on
        /// every reload rather than replaced.
        /// </summary>
        private readonly List<ReminderListItemViewModel> _reminders;

        private bool _isLoading;
        private ICollectionView _remindersView;
        private ReminderListItemViewModel _selectedReminder;
        /// <summary>
        /// Last list handed in through `SetVisibleReminders`, which the two split lists below are
        /// built from.
        /// </summary>
        private List<ReminderListItemViewModel> _visibleReminderVMs;
        /// <summary>
        /// Represents active visible event items.
        /// </summary>
        private List<ReminderListItemViewModel> _visibleReminderVMsActive;
        /// <summary>
        /// Represents inactive visible event items.
        /// </summary>
        private List<ReminderListItemViewModel> _visibleReminderVMsInActive;
        /// <summary>
        /// Represents two-way binded selected time of the timeline.
        /// </summary>
        private DateTime _selectedTime;

        #endregion

        #region Events

        /// <summary>
        /// Raised with a "Breadcrumb" equals-filter when the constructor's breadcrumb lookup
        /// succeeds.
        /// </summary>
        public delegate void FilterAddRequiredHandler(RecordFilter filter);
        public event FilterAddRequiredHandler FilterAddRequired;

        /// <summary>
        /// Raised on the dispatcher after each successful reload, once the current item has been
        /// restored.
        /// </summary>
        public delegate void SetTimelineSourceRequiredHandler();
        public event SetTimelineSourceRequiredHandler SetTimelineSourceRequired;

        #endregion

        #region Commands

        /// <summary>
        /// Must be assigned before `Button_Close` runs, because its execute method calls it without
        /// a check.
        /// </summary>
        public Action CloseWindow { get; set; }
        public ICommand WindowLoaded { get; set; }

        public Window Owner { get; }

        public DelegateCommand Button_Close
        {
            get;
        }
        public DelegateCommand Button_Detail
        {
            get;
        }
        public DelegateCommand Button_Open
        {
            get;
        }
        public DelegateCommand Button_Preview
        {
            get;
        }
        public DelegateCommand Button_Calendar
        {
            get;
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Both loads run at the same time, so the breadcrumb filter may arrive before or after the
        /// reminders. `FilterAddRequired` is raised only if a handler is attached when the
        /// breadcrumb arrives, so subscribe straight after construction.
        /// </summary>
        public ReminderListViewModel(ItemURI filteredByItemURI = null, Window owner = null)
        {
            Owner = owner;

            Button_Close = new DelegateCommand(Button_Close_Execute, Button_Close_CanExecute);
            Button_Detail = new DelegateCommand(Button_Detail_Execute, Button_Detail_CanExecute);
            Button_Open = new DelegateCommand(Button_Open_Execute, Button_Open_CanExecute);
            Button_Preview = new DelegateCommand(Button_Preview_Execute, Button_Preview_CanExecute);
            Button_Calendar = new DelegateCommand(Button_Calendar_Execute, Button_Calendar_CanExecute);

            _reminders = new List<ReminderListItemViewModel>();

            if (filteredByItemURI != null)
            {
                _hierarchyProvider.BreadCrumb_GetAsync((string)filteredByItemURI)
                .ContinueWith(resTask =>
                {
                    breadcrumbReceived(resTask.Result);
                });
            }
            retrieveReminders();
        }

        private void breadcrumbReceived(HierarchyProviderResult<string> result)
        {
            if (result.IsSuccess)
            {
                RecordFilter recordFilter = new RecordFilter() { FieldName = "Breadcrumb" };
                ComparisonCondition comparisonCondition = new ComparisonCondition(ComparisonOperator.Equals, result.Result);
                recordFilter.Conditions.Add(comparisonCondition);

                FilterAddRequired?.Invoke(recordFilter);
            }
            else
            {
                _log.Error("WCF method was not successful");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on the continuation thread, so list and view changes are marshalled through the
        /// dispatcher. Example: if reminder 42 was current and is still present after the reload,
        /// it becomes current again; otherwise the first item does. `IsLoading` is reset whether
        /// the call succeeded or not.
        /// </summary>
        private void remindersReceived(HierarchyProviderResult<List<Reminder>> result)
        {
            if (result.IsSuccess)
            {
                Helper.CurrentDispatcher.Invoke(() =>
                {
                    // -1 marks "nothing was selected", which sends the code to
                    // `MoveCurrentToFirst` below.
                    int oldSelectedId = -1;
                    if (RemindersView != null && RemindersView.CurrentItem != null)
                    {
                        oldSelectedId = (RemindersView.CurrentItem as ReminderListItemViewModel).ReminderID.Value;
                    }

                    _reminders.Clear();

                    foreach (var r in result.Result)
                    {
                        var eventVisual = new ReminderListItemViewModel(r);
                        _reminders.Add(eventVisual);
                    }

                    RemindersView = System.Windows.Data.CollectionViewSource.GetDefaultView(_reminders);
                    // Routes current-item changes into `SelectedReminder`, which in turn syncs
                    // `SelectedTime`.
                    RemindersView.CurrentChanged += _remindersView_CurrentChanged;

                    var x = _reminders.FirstOrDefault(x => x.ReminderID.Value == oldSelectedId);
                    if (oldSelectedId != -1 && x != null)
                    {
                        RemindersView.MoveCurrentTo(x);
                    }
                    else
                    {
                        RemindersView.MoveCurrentToFirst();
                    }

                    RemindersView.Refresh();

                    SetTimelineSourceRequired?.Invoke();
                });
            }
            else
                _log.Error("WCF call not successful");

            IsLoading = false;
        }

        #endregion

        #region Commands Execution

        /// <summary>
        /// Detail and Preview depend on the selection, so the `SelectedReminder` setter re-queries
        /// them; Open and Close always stay enabled.
        /// </summary>
        private bool Button_Detail_CanExecute()
        {
            return _selectedReminder != null;
        }
        private void Button_Detail_Execute()
        {
            if (_selectedReminder != null)
            {
                ShowDetails(_selectedReminder);
            }
        }

        private bool Button_Close_CanExecute()
        {
            return true;
        }
        private void Button_Close_Execute()
        {
            CloseWindow();
        }

        private bool Button_Open_CanExecute()
        {
            return true;
        }
        private void Button_Open_Execute()
        {
            if (_selectedReminder != null)
            {
                EventAggregatorService.Instance.EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOne(new ItemURI(_selectedReminder.GetReminderDTO().ItemURI));
            }
        }
        
        /// <summary>
        /// Preview is offered only for reminders whose item is a document.
        /// </summary>
        private bool Button_Preview_CanExecute()
        {
            bool result = false;
            if (_selectedReminder != null && _selectedReminder.GetReminderDTO().IsDocument)
            {
                result = true;
            }
            return result;
        }
        private void Button_Preview_Execute()
        {
            if (_selectedReminder != null)
            {
                PreviewWindow window2 = new PreviewWindow(_selectedReminder.GetReminderDTO().ItemUri);
                Helper.SetWindowCloseHandler(window2);
                window2.Show();
            }
        }

        /// <summary>
        /// Calendar export is offered only when identity authentication is off and the current
        /// environment has a non-empty core URL.
        /// </summary>
        private bool Button_Calendar_CanExecute()
        {
            return !HierarchyProviderService.Instance.HierarchyProvider.IsIdentityAuthentication 
                && !string.IsNullOrEmpty(HierarchyProviderService.Instance.HierarchyProvider.Configuration.CurrentEnvironment.CoreUrl);
        }
        /// <summary>
        /// Blocks the calling thread until the calendar text arrives. On success it copies the text
        /// to the clipboard and tells the user; on failure it shows an error message.
        /// </summary>
        private void Button_Calendar_Execute()
        {
            HierarchyProviderResult<string> cresult = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.Reminder_GetAsCalendarAsync());
            if (cresult.IsSuccess)
            {
                string ical = cresult.Result;
                _log.Information("Using Reminder-Calendar URL for user #{UserId} {User}", _hierarchyProvider.GetCurrentUserIdOrAnonymousSync(), _hierarchyProvider.GetCurrentUserNameOrIdForLogging());

                ClipboardHelper.SetText(ical);
                CommonService.MessageBoxHelper.ShowInfo(this.Owner, Localization.Reminder_CalendarCopied, null);
            }
            else
            {
                CommonService.MessageBoxHelper.ShowFailure(this.Owner, Localization.Reminder_CalendarError, null);
            }
        }

        #endregion

        #region Properties

        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        public ICollectionView RemindersView
        {
            get { return _remindersView; }
            set
            {
                this.SetProperty(ref _remindersView, value);
            }
        }

        /// <summary>
        /// Setting the selection re-evaluates the Detail and Preview commands and moves the
        /// timeline to the reminder's date.
        /// </summary>
        public ReminderListItemViewModel SelectedReminder
        {
            get { return _selectedReminder; }
            set
            {
                this.SetProperty(ref _selectedReminder, value);
                Button_Detail.RaiseCanExecuteChanged();
                Button_Preview.RaiseCanExecuteChanged();
                setSelectedEventToCurrentItem();
            }
        }

        /// <summary>
        /// Splits the list by `Active`. Example: three reminders with two active give an active
        /// list of two and an inactive list of one. Assigning null leaves both split lists as they
        /// were.
        /// </summary>
        public List<ReminderListItemViewModel> VisibleReminderVMs
        {
            get { return _visibleReminderVMs; }
            set
            {
                this.SetProperty(ref _visibleReminderVMs, value);
                if (_visibleReminderVMs != null)
                {
                    VisibleReminderVMsActive = _visibleReminderVMs.Where(x => x.Active).ToList();
                    VisibleReminderVMsInActive = _visibleReminderVMs.Where(x => !x.Active).ToList();
                }
            }
        }

        public List<ReminderListItemViewModel> VisibleReminderVMsActive
        {
            get { return _visibleReminderVMsActive; }
            set
            {
                this.SetProperty(ref _visibleReminderVMsActive, value);
            }
        }

        public List<ReminderListItemViewModel> VisibleReminderVMsInActive
        {
            get { return _visibleReminderVMsInActive; }
            set
            {
                this.SetProperty(ref _visibleReminderVMsInActive, value);
            }
        }

        /// <summary>
        /// Represents two-way binded selected time of the timeline.
        /// </summary>
        public DateTime SelectedTime
        {
            get { return _selectedTime; }
            set
            {
                this.SetProperty(ref _selectedTime, value);
                // Selects the reminder that lies at the new time, if there is one.
                setCurrentItemToSelectedEvent();
            }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Opens the edit dialog modally and reloads all reminders only when the dialog returns
        /// true.
        /// </summary>
        public void ShowDetails(ReminderListItemViewModel rmndrVisual)
        {
            var win2 = new AddReminderWindow(rmndrVisual.GetReminderDTO());
            Helper.SetWindowOwner(win2);
            // Assigned after the helper call, so `this.Owner`, even when null, is the owner the
            // dialog ends up with.
            win2.Owner = this.Owner;
            var dialogResult = win2.ShowDialog();

            if (dialogResult == true)
            {
                retrieveReminders();
            }
        }

        public void SetVisibleReminders(List<ReminderListItemViewModel> visibleReminderVMs)
        {
            this.VisibleReminderVMs = visibleReminderVMs;
        }
   
        #endregion

        /// <summary>
        /// Only a `ListCollectionView` sender is handled; any other sender leaves the selection
        /// unchanged.
        /// </summary>
        private void _remindersView_CurrentChanged(object sender, EventArgs e)
        {
            ListCollectionView v = sender as ListCollectionView;
            if (v != null)
            {
                this.SelectedReminder = v.CurrentItem as ReminderListItemViewModel;
            }
        }

        /// <summary>
        /// The time is set only when it differs by one second or more. That way the resulting
        /// `setCurrentItemToSelectedEvent` call finds the times equal and does not move the current
        /// item again.
        /// </summary>
        private void setSelectedEventToCurrentItem()
        {
            if (_selectedReminder != null && !equalToSeconds(_selectedReminder.ReminderDate, this.SelectedTime))
            {
                this.SelectedTime = _selectedReminder.ReminderDate;
            }
        }

        /// <summary>
        /// Looks for the first reminder whose date lies within one second of `_selectedTime`. Both
        /// branches search only when the current selection does not already match that time.
        /// </summary>
        private void setCurrentItemToSelectedEvent()
        {
            if (_selectedReminder != null)
            {
                if (!equalToSeconds(_selectedReminder.ReminderDate, _selectedTime))
                {
                    var x = _reminders.FirstOrDefault(x => equalToSeconds(x.ReminderDate, _selectedTime));
                    if (x != null)
                    {
                        // Clearing the current item first guarantees a real change, so
                        // `CurrentChanged` fires for `x` and `SelectedReminder` follows it.
                        RemindersView.MoveCurrentTo(null);
                        RemindersView.MoveCurrentTo(x);
                        // The refresh is needed so bound controls pick up the new current item.
                        RemindersView.Refresh();
                    }
                }
            }
            else
            {
                var x = _reminders.FirstOrDefault(x => equalToSeconds(x.ReminderDate, _selectedTime));
                if (x != null)
                {
                    RemindersView.MoveCurrentTo(null);
                    RemindersView.MoveCurrentTo(x);
                    RemindersView.Refresh();
                }
            }
        }

        /// <summary>
        /// Shows the loading state and starts the request. Completion is handled in the
        /// continuation, which may run on a background thread.
        /// </summary>
        private void retrieveReminders()
        {
            IsLoading = true;

            _hierarchyProvider.Reminder_GetAsync(_hierarchyProvider.GetCurrentUserIdOrAnonymousSync(), _hierarchyProvider.GetCurrentUserIdOrAnonymousSync())
                .ContinueWith(resTask =>
                {
                    // A faulted or cancelled task is logged and the loading indicator is reset.
                    if (resTask.IsFaulted || resTask.IsCanceled)
                    {
                        _log.Error(resTask.Exception, "WCF call failed");
                        IsLoading = false;
                        return;
                    }
                    // Reached only when the task completed successfully, so reading `Result` does
                    // not throw for a fault here.
                    remindersReceived(resTask.Result);
                });
        }

        /// <summary>
        /// True when the two times are less than one second apart. Example: 10:00:00.4 and
        /// 10:00:01.2 are 0.8 s apart and count as equal, while 10:00:00 and 10:00:01 are exactly 1
        /// s apart and do not.
        /// </summary>
        private bool equalToSeconds(DateTime d1, DateTime d2)
        {
            return Math.Abs((d1 - d2).TotalSeconds) < 1;
        }
    }
}
