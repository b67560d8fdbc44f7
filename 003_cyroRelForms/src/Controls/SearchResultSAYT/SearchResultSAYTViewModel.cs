/*
 * Builds the collection of search-as-you-type child lists: a recent-searches list first, then a
 * contextor list. It funnels each child's completion into its own ResultCompleted event, logging
 * which child finished. Dispose releases only the contextor child.
 */
using Nornenia.Unify.Common.Search;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using cyroRel.Forms.Controls.ResultListContextor;
using cyroRel.Forms.Controls.ResultListForms;
using cyroRel.Forms.Controls.ResultListRecent;
using cyroRel.Forms.ViewModel;
using Serilog;

namespace cyroRel.Forms.Controls.SearchResultSAYT
{
    public class SearchResultSAYTViewModel : ViewModelBase, IDisposable
    {
        public event EventHandler ResultCompleted;

        /// <summary>
        /// Copying to a local first means an unsubscribe between the null check and the call cannot
        /// cause a null invocation.
        /// </summary>
        private void RaiseResultCompleted()
        {
            var handler = ResultCompleted;
            handler?.Invoke(this, new EventArgs());
        }

        private readonly static ILogger _log = Log.ForContext<SearchResultSAYTViewModel>();

        ResultListContextorViewModel _resultListContextorViewModel;

        public ResultListContextorViewModel ResultListContextorViewModel
        {
            get { return _resultListContextorViewModel; }
        }

        ObservableCollection<ViewModelBase> _SAYTViewModels;

        public ObservableCollection<ViewModelBase> SAYTResultLists
        {
            get { return _SAYTViewModels; }
            set { SetProperty(ref _SAYTViewModels, value); }
        }

        public SearchResultSAYTViewModel()
        {
            SAYTResultLists = new ObservableCollection<ViewModelBase>();
            SAYTResultLists.Add(new ResultListRecentViewModel());

            // Only children implementing IResultCompleted are hooked. At this point the collection
            // holds just the recent-searches view model.
            foreach (var item in SAYTResultLists)
            {
                if (item is IResultCompleted resComp)
                    resComp.ResultCompleted += Res_ResultCompleted;
            }

            // The contextor is subscribed directly and added after the loop, so it is hooked once
            // and sits last in the collection.
            _resultListContextorViewModel = new ResultListContextorViewModel();
            _resultListContextorViewModel.ResultCompleted += Res_ResultCompleted;
            SAYTResultLists.Add(_resultListContextorViewModel);
        }
        public void Dispose()
        {
            _resultListContextorViewModel.Dispose();
        }
        private void Res_ResultCompleted(object sender, EventArgs e)
        {
            // Logs the child as sender, then re-raises with this view model as the sender.
            _log.Information("{Sender} raised resultcompleted", sender);
            RaiseResultCompleted();
        }
    }
}
