/*
 * Decides which view model fills the search result area: type-ahead (SAYT) results, full-text
 * results, recent searches or the shown search form. It reacts to events from the event aggregator
 * and to the completion events of the two result view models. The _ignoreSAYTResults flag keeps
 * type-ahead completions from replacing full-text results. It is set when full-text results are
 * requested or complete, and cleared when a new type-ahead search is requested. At most one
 * ShowSearchFormViewModel is kept, reused for the same form ID and otherwise disposed and rebuilt,
 * and its callbacks are bridged back into aggregator events.
 */
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Archive;
using cyroRel.Forms.Controls.RecentSearch;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchForm;
using cyroRel.Forms.Controls.SearchFormWizard;
using cyroRel.Forms.Controls.SearchResultPagingFullText;
using cyroRel.Forms.Controls.SearchResultSAYT;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.Utils;
using cyroRel.Web.Secure;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.SearchResult
{
    public class SearchResultViewModel : ViewModelBase, IDisposable
    {
        private static readonly ILogger _log = Serilog.Log.ForContext<SearchResultViewModel>();

        public SearchResultViewModel(SearchFormConfig config, Window owner)
        {
            Config = config;
            _owner = owner;
            _ignoreSAYTResults = false;

            _resultSAYTViewModel = new SearchResultSAYTViewModel();
            _resultFullTextViewModel = new SearchResultFullTextViewModel();
            _recentSearchVM = new RecentSearchViewModel();

            _resultSAYTViewModel.ResultCompleted += ResultTypeAheadVM_ResultCompleted;
            _resultFullTextViewModel.ResultCompleted += ResultFTVM_ResultCompleted;

            // Each aggregator event maps to one handler below; the handlers either swap
            // ContentViewModel or manage the search form.
            _eventAggregator.GetEvent<SearchFormRequestedEvent>().Subscribe(SearchFormRequestedEventOccured);
            _eventAggregator.GetEvent<SearchBoxFocusReceivedEvent>().Subscribe(SearchBoxFocusReceivedOccured);
            _eventAggregator.GetEvent<SearchSAYTRequestedEvent>().Subscribe(SearchSAYTRequestedEventOccurred);
            _eventAggregator.GetEvent<SearchFormWizardRequestedEvent>().Subscribe(SearchFormWizardRequestedEventOccured);
            _eventAggregator.GetEvent<SearchResultRequestedEvent>().Subscribe(SearchResultRequestedEventOccured);
            _eventAggregator.GetEvent<SearchFormClose>().Subscribe(SearchFormCloseOccured);
        }

        /// <summary>
        /// Only the type-ahead view model is disposed here; the search form is disposed on its
        /// close or replacement paths.
        /// </summary>
        public void Dispose()
        {
            _resultSAYTViewModel.Dispose();
        }

        private void SearchResultRequestedEventOccured(SearchResultRequestedEventPayload payload)
        {
            // Shows the full-text results at once and sets the flag, so a type-ahead completion
            // arriving afterwards is ignored.
            if (this.ContentViewModel != _resultFullTextViewModel)
            {
                this.ContentViewModel = _resultFullTextViewModel;
            }

            _ignoreSAYTResults = true;
        }

        private void SearchFormWizardRequestedEventOccured(object obj)
        {
            // Opens a non-modal wizard with no existing form, with the owner set through
            // Helper.SetWindowOwner.
            var sfwve = new SearchFormWizardWindow(this.Config, null);
            Helper.SetWindowOwner(sfwve);
            sfwve.Show();
        }

        private void SearchFormRequestedEventOccured(SearchFormRequestedEventPayLoad payload)
        {
            // The reuse path applies when the same form ID is already loaded and no forced reload
            // is asked for. The load event and the current query are republished instead, so
            // listeners resync as they would after a fresh load.
            if (_searchFormVM != null && _searchFormVM.SearchForm != null && _searchFormVM.SearchForm.SearchForm.ID == payload.FormID && !payload.ForceReload)
            {
                _eventAggregator.GetEvent<SearchFormAfterLoadEvent>().Publish(_searchFormVM.SearchForm.SearchForm);
                _eventAggregator.GetEvent<SearchBoxFillFromFormRequested>().Publish(_searchFormVM.CurrentSearchURI);
            }
            else
            {
                if (_searchFormVM != null)
                {
                    // The old form's TryFireSearch subscription is removed before disposal, so
                    // that event no longer reaches the disposed form.
                    _eventAggregator.GetEvent<SearchFormTryFireSearch>().Unsubscribe(_searchFormVM.TryFireSearch);
                    _searchFormVM.Dispose();
                }
                // Each callback republishes on the aggregator. SearchChanged forwards only the
                // query and drops the call counter, and loading or unloading toggles
                // UIStateService.Instance.SearchFormActive.
                _searchFormVM = new ShowSearchFormViewModel(payload, new ShowSearchFormViewModel.Events()
                {
                    AfterFormLoaded = newForm =>
                    { _eventAggregator.GetEvent<SearchFormAfterLoadEvent>().Publish(newForm); },
                    SearchChanged = (a) =>
                    { _eventAggregator.GetEvent<SearchBoxFillFromFormRequested>().Publish(a.Search); },
                    OnLoaded = () => { UIStateService.Instance.SearchFormActive = true; },
                    OnUnloaded = () => { UIStateService.Instance.SearchFormActive = false; },
                    DoSearch = () => { _eventAggregator.GetEvent<SearchBoxFireSearchRequested>().Publish(null); },
                    CreateCalendarLink = (searchResultStartCommonName) => { _eventAggregator.GetEvent<SearchBoxFireCreateCalendarLinkRequested>().Publish(searchResultStartCommonName); },
                    DoClose = () => { _eventAggregator.GetEvent<SearchFormClose>().Publish(null); }
                },
                Config,
                _owner,
                syncToggleButtonsWithUri: true);
                // Only the current form is subscribed, so at most one form receives TryFireSearch.
                _eventAggregator.GetEvent<SearchFormTryFireSearch>().Subscribe(_searchFormVM.TryFireSearch);
            }
            
            // Both paths end by showing the form, and the ContentViewModel setter then schedules
            // focus into it.
            ContentViewModel = _searchFormVM;
        }

        private void SearchSAYTRequestedEventOccurred(SearchQuery searchQuery)
        {
            _log.Information("SearchSAYTRequestedEventOccurred called");

            if (this.ContentViewModel != _resultSAYTViewModel)
            {
                this.ContentViewModel = _resultSAYTViewModel;
            }
            // A new type-ahead request re-enables SAYT completions.
            _ignoreSAYTResults = false;
        }

        private void SearchBoxFocusReceivedOccured(SearchQuery searchQuery)
        {
            // Focusing the search box returns to the open search form if there is one, and
            // otherwise shows recent searches.
            if (_searchFormVM != null)
            {
                this.ContentViewModel = _searchFormVM;
            }
            else
            {
                ContentViewModel = _recentSearchVM;
            }
        }


        private void SearchFormCloseOccured(object o)
        {
            // After this the next form request always builds a new form, because no form is left
            // to reuse.
            if (_searchFormVM != null)
            {
                _eventAggregator.GetEvent<SearchFormTryFireSearch>().Unsubscribe(_searchFormVM.TryFireSearch);
                _searchFormVM.Dispose();
                _searchFormVM = null;
            }
            ContentViewModel = _recentSearchVM;
        }

        private void ResultFTVM_ResultCompleted(object sender, EventArgs e)
        {
            _log.Information("ResultFTVM_ResultCompleted called");
            // A full-text completion always takes over the area and blocks later SAYT completions.
            this.ContentViewModel = this._resultFullTextViewModel;
            this._ignoreSAYTResults = true;
        }

        private void ResultTypeAheadVM_ResultCompleted(object sender, EventArgs e)
        {
            _log.Information("ResultTypeAheadVM_ResultCompleted called");

            // For example, SAYT is requested (flag false), then full text is requested (flag
            // true), then SAYT completes, and that result is ignored.
            if (!this._ignoreSAYTResults)
            {
                _log.Debug("sayt not ignored");
                this.ContentViewModel = this._resultSAYTViewModel;
            }
            else
            {
                _log.Debug("sayt ignored");
            }

        }

        public SearchFormConfig Config { get; }

        private SearchResultSAYTViewModel _resultSAYTViewModel;
        private SearchResultFullTextViewModel _resultFullTextViewModel;
        private readonly RecentSearchViewModel _recentSearchVM;
        readonly Window _owner;
        private ShowSearchFormViewModel _searchFormVM;
        private ViewModelBase _contentViewModel;
        private bool _ignoreSAYTResults;

        public ViewModelBase ContentViewModel
        {
            get => _contentViewModel;
            set
            {
                // Runs only when the content actually changes to a search form. After 100 ms on a
                // background task, focus goes to the SearchResultControl instance on the UI
                // thread, and if that succeeds it moves right into the form.
                if (SetProperty(ref _contentViewModel, value) && _contentViewModel is ShowSearchFormViewModel)
                {
                    Task.Run(async () =>
                    {
                        await Task.Delay(100);
                        DispatcherHelper.InvokeUi(() =>
                        {
                            if (SearchResultControl.Instance?.Focus() == true)
                            {
                                MoveFocus(FocusNavigationDirection.Right);
                            }
                        });
                    }).ConfigureAwait(false);
                }
            }
        }

        #region move between regions

        /// <summary>
        /// Use the focus on the ribbon control
        /// </summary>
        /// <param name="direction"></param>
        /// <returns>null if the target was null (not found), otherwise returns focus being moved</returns>
        public static bool? MoveFocus(FocusNavigationDirection direction)
        {
            // couldnt use FocusManager for this since the ribbon control uses another focus scope
            return AssignmentViewModel.MoveFocus(direction);
        }

        #endregion

    }
}
