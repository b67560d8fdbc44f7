/*
 * Hosts a search form inside a window and relays its activity to callbacks supplied through the
 * nested Events class. The constructor either wraps a form handed over in the payload or fetches
 * one asynchronously; either way SearchFormReceived builds a SearchFormViewModel on the dispatcher
 * thread. Query changes from that form land in CurrentSearchURI and are forwarded through
 * SearchChanged. The search and calendar commands re-check their enablement whenever the query or
 * loaded state changes. Closing notifies the listener and then disposes the hosted form.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Display;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchFormWizard;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SearchFormAttributeType = Nornenia.Unify.Common.SearchFormAttributeType;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace cyroRel.Forms.Controls.SearchForm
{
    public class ShowSearchFormViewModel : ViewModelBase, IDisposable
    {
        public ShowSearchFormViewModel(SearchFormRequestedEventPayLoad payLoad, Events eventListener, SearchFormConfig config, Window owner, bool hideButtonsAndLocationAndTokens = false, bool syncToggleButtonsWithUri = true)
        {
            // Hiding buttons also disables searching, because Search_CanExecute requires
            // _showButtons, and it suppresses the hosted form's title.
            ShowButtonsAndTokens = !hideButtonsAndLocationAndTokens;

            SearchFormLoaded = false;
            SearchFormUnavailable = false;

            _disposed = false;

            _payLoad = payLoad;
            Config = config;
            _owner = owner;

            SearchCommand = new DelegateCommand(Search_Execute, Search_CanExecute);
            EditCommand = new DelegateCommand(Edit_Execute);
            CalendarCommand = new DelegateCommand(Calendar_Execute, Calendar_CanExecute);
            CloseForm = new DelegateCommand(Close_Execute);
            // Falls back to an empty Events object so later callback calls only have to handle
            // unset individual callbacks.
            EventListener = eventListener ?? new Events();
            // A FormID of -1 together with a supplied Form marks a form that already exists
            // locally, so it is wrapped in a successful result instead of being fetched.
            if (payLoad != null && payLoad.FormID == -1 && payLoad.Form != null)
            {
                // Create a task result with the received SearchForm after creation
                var taskResult = TaskResultTools.NewSuccessHierarchyProviderResult(payLoad.Form);
                SearchFormReceived(taskResult, payLoad.PreFill, syncToggleButtonsWithUri);
            }
            else
            {
                // The continuation runs off the UI thread, which is why SearchFormReceived
                // marshals its work through the dispatcher.
                _hierarchyProvider.Search_GetFormAsync(payLoad.FormID)
                    .ContinueWith(resTask =>
                    {
                        SearchFormReceived(resTask.Result, payLoad.PreFill, syncToggleButtonsWithUri);
                    })
                    .ConfigureAwait(false);
            }

            // Tenant administrators get the edit and calendar buttons; for everyone else both
            // flags keep their default false.
            if (_hierarchyProvider.IsTenantAdmin)
            {
                this.SearchFormEditVisible = true;
                this.SearchFormCalendarVisible = true;
            }
        }

        /// <summary>
        /// The argument is ignored; the search fires only when the same gate as SearchCommand
        /// passes.
        /// </summary>
        public void TryFireSearch(object arg)
        {
            if (Search_CanExecute())
            {
                Search_Execute();
            }
        }

        private void SearchFormReceived(HierarchyProviderResult<Nornenia.Unify.Common.SearchForm> result, SearchQuery searchQuery, bool syncToggleButtonsWithUri)
        {
            // On failure neither SearchFormLoaded nor SearchFormUnavailable changes, so the view
            // stays in its initial not-loaded state.
            if (result.IsFailure)
            {
                _log.Error("SearchFormReceived: error when receiving SearchForm");
                return;
            }

            Helper.CurrentDispatcher.Invoke(() =>
            {
                if (result.Result == null)
                {
                    this.SearchFormUnavailable = true;
                }
                else
                {
                    // Every SearchBox attribute has its caption replaced by the localized default
                    // before the view model is built, so the displayed caption never comes from
                    // the received form.
                    var y = result.Result.Attributes?.Where(a => a.SearchFormAttributeType == SearchFormAttributeType.SearchBox);
                    if (y != null)
                    {
                        foreach (var yItem in y)
                        {
                            yItem.Caption = Localization.SearchFormAttributeWizardViewModel_SearchBox_DefaultCaption;
                        }
                    }

                    var newForm = new SearchFormViewModel(result.Result, searchQuery, this.Config, syncToggleButtonsWithUri)
                    {
                        SuppressTitle = !ShowButtonsAndTokens
                    };

                    newForm.SearchQueryChangedEvent += this.NewForm_SearchURIChangedEvent;

                    // The handler is called directly so the listener receives the form's initial
                    // query at once. Note that it reassigns CurrentSearchURI with a clone.
                    this.CurrentSearchURI = newForm.CurrentSearchQuery;
                    this.NewForm_SearchURIChangedEvent(this.CurrentSearchURI);

                    // The previous form is unsubscribed and disposed only after the new one is
                    // wired up, so a reload leaves exactly one subscribed form.
                    if (this.SearchForm != null)
                    {
                        this.SearchForm.SearchQueryChangedEvent -= this.NewForm_SearchURIChangedEvent;
                        this.SearchForm.Dispose();
                    }

                    this.SearchForm = newForm;

                    // Setting this raises CanExecuteChanged, letting the buttons re-evaluate now
                    // that attributes exist.
                    this.SearchFormLoaded = true;

                    // Set context form of search form (for viewing objects in search results)
                    this.SearchForm.SearchForm.SearchContextForm = result.Result.SearchContextForm;

                    EventListener.AfterFormLoaded?.Invoke(result.Result);
                }
            });
        }

        /// <summary>
        /// Stores a clone, so later edits inside the form do not silently change the stored query.
        /// After disposal the query is still stored, but the listener is no longer notified.
        /// </summary>
        private void NewForm_SearchURIChangedEvent(SearchQuery newValue)
        {
            CurrentSearchURI = newValue.Clone();

            if (!_disposed)
                EventListener.SearchChanged?.Invoke((CurrentSearchURI, _callCount++));
        }

        private void Search_Execute()
        {
            EventListener.DoSearch?.Invoke();
        }

        public DelegateCommand SearchCommand { get; }

        /// <summary>
        /// A true result from ValidateFields means at least one attribute reported an error, which
        /// disables the command before the query is examined.
        /// </summary>
        private bool Search_CanExecute()
        {
            if (ValidateFields())
                return false;
            
            return _showButtons && CurrentSearchURI != null && CurrentSearchURI.SearchText.IsValidSearchText();
        }

        /// <summary>
        /// An attribute counts only if its display view model implements
        /// IValidationDisplayViewModel. Any non-null message from ValidateInputIfRequired is an
        /// error. With no form or no attributes the result is false.
        /// </summary>
        private bool ValidateFields()
        {
            List<string> validateErrors = new List<string>();

            if (SearchForm?.Attributes != null)
            {
                foreach (var searchFormAttributeViewModel in SearchForm.Attributes)
                {
                    if (searchFormAttributeViewModel?.DisplayVM is IValidationDisplayViewModel validationDisplayViewModel)
                    {
                        var result = validationDisplayViewModel.ValidateInputIfRequired(null);
                        if (result != null)
                            validateErrors.Add(result);
                    }
                }
            }

            return validateErrors.Any() ? (true) : false;
        }

        public ICommand EditCommand { get; }

        /// <summary>
        /// Opens the wizard modally on the hosted form's underlying SearchForm. It does nothing
        /// until a form has loaded.
        /// </summary>
        private void Edit_Execute()
        {
            if (SearchForm != null)
            {
                var sfwve = new SearchFormWizardWindow(this.Config, this.SearchForm.SearchForm);
                Helper.SetWindowOwner(sfwve);
                sfwve.ShowDialog();
            }
        }

        public DelegateCommand CalendarCommand { get; }

        private void Calendar_Execute()
        {
            // Passes the owning window so the callback can parent any dialog it shows.
            EventListener.CreateCalendarLink?.Invoke(_owner);
        }

        private bool Calendar_CanExecute()
        {
            // The calendar link depends only on field validation, not on the query text or on
            // button visibility.
            if (ValidateFields())
                return false;

            return true;
        }

        public ICommand CloseForm { get; }

        private void Close_Execute()
        {
            // The listener is told first, so it can still read the hosted form before it is
            // disposed.
            EventListener.DoClose?.Invoke();
            Dispose();
        }

        public bool SearchFormLoaded
        {
            get => _searchFormLoaded;
            set
            {
                // CanExecuteChanged is raised only when the value actually changes.
                if (SetProperty(ref _searchFormLoaded, value))
                {
                    RaiseButtonsCanExecuteChanged();
                }
            }
        }

        public bool SearchFormUnavailable
        {
            get => _searchFormUnavailable; 
            set => SetProperty(ref _searchFormUnavailable, value);
        }

        public SearchQuery CurrentSearchURI
        {
            get => _currentSearchURI;
            // Unlike SearchFormLoaded, this raises CanExecuteChanged on every assignment, even
            // when the value is unchanged.
            set
            {
                SetProperty(ref _currentSearchURI, value);
                RaiseButtonsCanExecuteChanged();
            }

        }

        private void RaiseButtonsCanExecuteChanged()
        {
            SearchCommand.RaiseCanExecuteChanged();
            CalendarCommand.RaiseCanExecuteChanged();
        }

        public bool ShowButtonsAndTokens
        {
            get => _showButtons;
            set => SetProperty(ref _showButtons, value);            
        }

        public bool SearchFormEditVisible
        {
            get => _searchFormEditVisible;
            set => SetProperty(ref _searchFormEditVisible, value);
        }

        public bool SearchFormCalendarVisible
        {
            get => _searchFormCalendarVisible;
            set => SetProperty(ref _searchFormCalendarVisible, value);
        }

        public SearchFormViewModel SearchForm
        {
            get => _searchForm;
            set => SetProperty(ref _searchForm, value);
        }

        public static readonly ILogger _log = Log.ForContext<ShowSearchFormViewModel>();
        readonly SearchFormRequestedEventPayLoad _payLoad;
        private bool _disposed;
        private int _callCount;
        private readonly Window _owner;

        private bool _searchFormLoaded;
        private bool _searchFormUnavailable;
        private SearchQuery _currentSearchURI;
        private bool _showButtons;
        private bool _searchFormEditVisible;
        private bool _searchFormCalendarVisible;
        private SearchFormViewModel _searchForm;

        public SearchFormConfig Config { get; }
        public Events EventListener { get; }

        /// <summary>
        /// A bag of optional callbacks; each is invoked with a null-conditional call, so any left
        /// unset is simply skipped.
        /// </summary>
        public class Events
        {
            public Action<Nornenia.Unify.Common.SearchForm> AfterFormLoaded { get; set; }

            public Action<(SearchQuery Search, int payloadCallCount)> SearchChanged { get; set; }

            public Action OnLoaded { get; set; }
            public Action OnUnloaded { get; set; }
            public Action DoSearch { get; set; }
            public Action<Window> CreateCalendarLink { get; set; }
            public Action DoClose { get; set; }
        }

        /// <summary>
        /// Forwards the view's load notification to the listener.
        /// </summary>
        internal void OnLoad()
        {
            EventListener.OnLoaded?.Invoke();
        }

        /// <summary>
        /// Forwards the view's unload notification to the listener.
        /// </summary>
        internal void OnUnload()
        {
            EventListener.OnUnloaded?.Invoke();
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops and also stops
            // NewForm_SearchURIChangedEvent from notifying the listener.
            if (!_disposed)
            {
                if (disposing)
                {
                    // The hosted form is disposed only on an explicit Dispose call, not when
                    // disposing is false.
                    if (SearchForm != null)
                    {
                        SearchForm.Dispose();
                    }
                }

                _disposed = true;
            }
        }
        #endregion
    }
}
