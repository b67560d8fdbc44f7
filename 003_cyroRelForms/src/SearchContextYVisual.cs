/*
 * Three layers of view models form a tree for showing search results: a named entry with a count,
 * a titled group of those entries, and a titled group of groups. Every settable property raises a
 * change notification through ViewModelBase. The Add methods append to ObservableCollection
 * instances, which already notify bound views of each insertion. The optional update flag also
 * raises a change for the whole collection property.
 */
using cyroRel.Forms.ViewModel;
using System.Collections.ObjectModel;

namespace cyroRel.Forms
{
    public class SearchContextorVisual : ViewModelBase
    {

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged(nameof(Name)); }
        }

        private int _count;
        public int Count
        {
            get { return _count; }
            set { _count = value; RaisePropertyChanged(nameof(Count)); }
        }

        /// <summary>
        /// Fields are written directly, so no change notifications fire while the object is being
        /// built.
        /// </summary>
        public SearchContextorVisual(string name, int count)
        {
            _name = name;
            _count = count;
        }
    }

    public class SearchGroupContextorVisual : ViewModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged(nameof(Title)); }
        }

        private ObservableCollection<SearchContextorVisual> _searchContextors;
        public ObservableCollection<SearchContextorVisual> SearchContextors
        {
            get { return _searchContextors; }
            // Assigning a new collection raises a notification, and later AddContextor calls go
            // into that new collection.
            set { _searchContextors = value; RaisePropertyChanged(nameof(SearchContextors)); }
        }

        public SearchGroupContextorVisual(string title)
        {
            _title = title;
            _searchContextors = new ObservableCollection<SearchContextorVisual>();
        }

        /// <summary>
        /// With update left false, only the collection's own insertion event reaches the view.
        /// Passing true also reports the SearchContextors property as changed.
        /// </summary>
        public void AddContextor(SearchContextorVisual contextor, bool update = false)
        {
            _searchContextors.Add(contextor);
            if (update)
                RaisePropertyChanged(nameof(SearchContextors));
        }
    }

    public class SearchGroupVisual : ViewModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged(nameof(Title)); }
        }

        private ObservableCollection<SearchGroupContextorVisual> _searchGroupContextors;
        public ObservableCollection<SearchGroupContextorVisual> SearchGroupContextors
        {
            get { return _searchGroupContextors; }
            set { _searchGroupContextors = value; RaisePropertyChanged(nameof(SearchGroupContextors)); }
        }

        /// <summary>
        /// Starts with an empty collection, so AddGroupContextor never finds it null unless the
        /// setter has been given null.
        /// </summary>
        public SearchGroupVisual(string title)
        {
            _title = title;
            _searchGroupContextors = new ObservableCollection<SearchGroupContextorVisual>();
        }

        public void AddGroupContextor(SearchGroupContextorVisual contextor, bool update = false)
        {
            _searchGroupContextors.Add(contextor);
            if (update)
                RaisePropertyChanged(nameof(SearchGroupContextors));
        }
    }

}
