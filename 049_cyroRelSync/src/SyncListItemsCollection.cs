/*
 * An ObservableCollection that keeps its change handlers out of serialization. CollectionChanged
 * and PropertyChanged are both stored in fields marked NonSerialized, so serializing the
 * collection writes the items but not the subscribed listeners.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace cyroRel.Sync
{
    [Serializable]
    public class SyncListItemsCollection<T> : ObservableCollection<T>, INotifyPropertyChanged
    {
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChangedEventHandler;

        [field: NonSerialized]
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChangedEventHandler = Delegate.Combine(_propertyChangedEventHandler, value) as PropertyChangedEventHandler; }
            remove { _propertyChangedEventHandler = Delegate.Remove(_propertyChangedEventHandler, value) as PropertyChangedEventHandler; }
        }

        /// <summary>
        /// Raises only the handlers stored here; the base implementation isn't called.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            _propertyChangedEventHandler?.Invoke(this, e);
        }
    }
}
