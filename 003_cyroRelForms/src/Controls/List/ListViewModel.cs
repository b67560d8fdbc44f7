/*
 * Keeps a list of MicroItem entries together with the item under the mouse and the selected item,
 * and updates both from the items' own events. The constructor subscribes to each item's
 * IsMouseOver change and MouseDown event before storing the list, so hover and click on an item
 * flow back into MouseOverItem and SelectedDDItem. FromIEnumerable maps typed items and chooses
 * the preselection, falling back to the first item only when the mode has AutoSelectFirst.
 */
using cyroRel.Forms.Controls.MicroControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Forms.Controls.List
{
    public class ListViewModel : MicroViewModelBase
    {
        private MicroItem _mouseOverItem = null;
        private MicroItem _selectedDDItem;
        private List<MicroItem> _ddItems;

        public ListViewModel(MicroItem preSelect, List<MicroItem> source)
        {
            foreach (var item in source)
            {
                item.OnPropertyChanged(() => item.IsMouseOver, (newVal) =>
                {
                    var isOver = (bool)newVal;
                    isMouseOverChanged(isOver, item);
                });
                item.MouseDown += item_MouseDown;
            }
            DDItems = source;
            SelectedDDItem = preSelect;
        }

        private void item_MouseDown(object? sender, EventArgs e)
        {
            // A sender that is not a MicroItem sets the selection to null.
            SelectedDDItem = sender as MicroItem;
        }

        private void isMouseOverChanged(bool isMouseOver, MicroItem item)
        {
            if (isMouseOver)
            {
                MouseOverItem = item;
            }
            else
            {
                // On leaving, the hover item is cleared only when no item reports the mouse over
                // it, so if B's enter arrives before A's leave, MouseOverItem stays B.
                if (DDItems.All(x => !x.IsMouseOver)) MouseOverItem = null;
            }
        }

        public static ListViewModel FromIEnumerable<T>(IEnumerable<T> source, Func<T, MicroItem> mapper, ListViewModelMode mode = ListViewModelMode.AutoSelectFirst, T selected = default)
        {
            MicroItem? selectedItem = null;
            List<MicroItem> list = new List<MicroItem>();
            foreach (var item in source)
            {
                var newItem = mapper(item);
                if (EqualityComparer<T>.Default.Equals(item, selected))
                {
                    selectedItem = newItem;
                }
                list.Add(newItem);
            }
            // Without AutoSelectFirst and with no match, the list starts with no selection, and an
            // empty source always yields null.
            if (selectedItem == null && mode.HasFlag(ListViewModelMode.AutoSelectFirst))
            {
                selectedItem = list.Count > 0 ? list.First() : null;
            }
            
            return new ListViewModel(selectedItem, list);
        }

        public MicroItem MouseOverItem
        {
            get { return _mouseOverItem; }
            set
            {
                SetProperty(ref _mouseOverItem, value);
            }
        }

        public MicroItem SelectedDDItem
        {
            get { return _selectedDDItem; }
            set
            {
                // Value callbacks fire only when the selected reference really changes to an item.
                var oldValue = _selectedDDItem;
                SetProperty(ref _selectedDDItem, value);
                if (_selectedDDItem != oldValue && _selectedDDItem != null)
                {
                    valueChangedCallbacks.Invoke(_selectedDDItem.Value);
                }
            }
        }

        public List<MicroItem> DDItems
        {
            get { return _ddItems; }
            set
            {
                SetProperty(ref _ddItems, value);
            }
        }
    }
}
