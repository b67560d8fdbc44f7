/*
 * Backs a search view with two collections for bindings, one of search groups and one of result
 * items. It opens date-range and value-range dialogs owned by the current window. New query text
 * is passed on to the main view model.
 */
using System.Collections.ObjectModel;

using Prism.Mvvm;
using cyroRel.SharedRibbon;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.Common;
using cyroRel.Forms.Controls;
using cyroRel.Forms.Services;
using cyroRel.Forms.View;
using cyroRel.Forms.Controls.FullTextResult;
using cyroRel.Resources;

namespace cyroRel.Forms.ViewModel
{
    public class SearchViewModel : ViewModelBase
    {
        private MainViewModel _mainViewModel;
        private SharedRibbon.ISharedRibbon _sharedRibbon;

        private ObservableCollection<SearchGroupVisual> _contextorGroups;
        private ObservableCollection<OneSearchResultVisual> _searchResults;

        /// <summary>
        /// Both collections start empty, so bindings never see null unless a setter later assigns
        /// null.
        /// </summary>
        public SearchViewModel(MainViewModel mainViewModel, SharedRibbon.ISharedRibbon sharedRibbon)
        {
            _mainViewModel = mainViewModel;
            _sharedRibbon = sharedRibbon;
            _contextorGroups = new ObservableCollection<SearchGroupVisual>();
            _searchResults = new ObservableCollection<OneSearchResultVisual>();

            CreateDummyEntrys();
        }
        private void CreateDummyEntrys()
        {
        }

        public ObservableCollection<OneSearchResultVisual> SearchResults
        {
            get
            {
                return _searchResults;
            }
            // Replacing the collection raises the change by name; editing the current collection
            // relies on ObservableCollection's own notifications.
            set
            {
                _searchResults = value;
                this.RaisePropertyChanged("SearchResults");
            }
        }


        public ObservableCollection<SearchGroupVisual> ContextorGroups
        {
            get
            {
                return _contextorGroups;
            }
            set
            {
                _contextorGroups = value;
                this.RaisePropertyChanged("ContextorGroups");
            }
        }

        public void executeTimeFromTo()
        {
            // The dialog gets this view model and is made modal to the owner set by
            // Helper.SetWindowOwner. Its result is not used here.
            DateSearchboxWindow sb = new DateSearchboxWindow(this);
            Helper.SetWindowOwner(sb);
            bool? dialogResult = sb.ShowDialog();
        }

        public void executeNumberFromTo()
        {
            // Same pattern as executeTimeFromTo, but opens the value-range dialog.
            ValueRangeWindow sb = new ValueRangeWindow(this);
            Helper.SetWindowOwner(sb);
            bool? dialogResult = sb.ShowDialog();
        }

        public void executeSearch()
        {
            
        }

        /// <summary>
        /// Forwards the text to the main view model, which owns the list of queries.
        /// </summary>
        public void addSearchQuery(string newContent)
        {
            _mainViewModel.AddSearchQuery(newContent);
        }
    }
}
