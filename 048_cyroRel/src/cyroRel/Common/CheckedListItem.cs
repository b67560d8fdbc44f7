/*
 * Pairs an item with a checked flag for data-bound lists; each setter raises PropertyChanged with
 * the property name even when the value is unchanged, while the constructor sets the fields
 * without raising anything.
 */
using System.ComponentModel;

namespace cyroRel.Common
{
    public class CheckedListItem<T> : INotifyPropertyChanged
    {
        private T _item;
        private bool _isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public CheckedListItem() { }

        public CheckedListItem(T item, bool isChecked = false)
        {
            this._item = item;
            this._isChecked = isChecked;
        }

        public T Item
        {
            get => this._item;
            set
            {
                this._item = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item"));
            }
        }

        public bool IsChecked
        {
            get => this._isChecked;
            set
            {
                this._isChecked = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
    }
}
