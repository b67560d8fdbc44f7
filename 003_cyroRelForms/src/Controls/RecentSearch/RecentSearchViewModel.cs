/*
 * Holds a fixed list of two child view models, a recent-searches list followed by a forms list,
 * for a view to bind to. Replacing the list goes through the base class SetProperty, which raises
 * change notification.
 */
using System.Collections.Generic;
using cyroRel.Forms.Controls.ResultListRecent;
using cyroRel.Forms.Controls.ResultListForms;
using cyroRel.Forms.ViewModel;
using Prism.Events;

namespace cyroRel.Forms.Controls.RecentSearch
{
    public class RecentSearchViewModel : ViewModelBase
    {
        public List<ViewModelBase> _emptySearchTextViewModels;
        public RecentSearchViewModel()
        {
            _emptySearchTextViewModels = new List<ViewModelBase>()
            {
                new ResultListRecentViewModel(),
                new ResultListFormsViewModel()
            };
        }

        public List<ViewModelBase> EmptySearchTextViewModels
        {
            get { return _emptySearchTextViewModels; }
            set { SetProperty(ref _emptySearchTextViewModels, value); }
        }

        public bool IsDebug
        {
            // Hard-coded to false, so anything bound to it always sees the non-debug state.
            get { return false; }
        }
    }
}
