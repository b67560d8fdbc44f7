/*
 * Wraps a list of MicroItem entries and a selected entry as a bindable view model for the
 * drop-down control, whose code-behind only loads its XAML. Items come from the internal
 * constructor with a preselection, from the public constructor that maps objects through name and
 * value functions, or from FromIEnumerable. Setting the selection to a different non-null item
 * passes that item's Value to the base class's valueChangedCallbacks.
 */
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.MicroControls;
using cyroRel.Forms.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.DropDown
{
    /// <summary>
    /// Interaction logic for DropDownControl.xaml
    /// </summary>
    public partial class DropDownControl : UserControl
    {
        public DropDownControl()
        {
            InitializeComponent();
        }
    }
    [DebuggerDisplay("DropDownViewModel({SelectedDDItem} of {DDItems})")]
    public class DropDownViewModel : MicroViewModelBase
    {
        MicroItem? _selectedDDItem;
        List<MicroItem>? _ddItems;
        /// <summary>
        /// The list is assigned before the selection, so the items are already in place when
        /// setting SelectedDDItem raises its notification and callbacks.
        /// </summary>
        internal DropDownViewModel(MicroItem preSelect, List<MicroItem> source)
        {
            DDItems = source;
            SelectedDDItem = preSelect;
        }
        /// <summary>
        /// No item is preselected here, so SelectedDDItem stays null until it is set.
        /// </summary>
        public DropDownViewModel(IEnumerable<object> source, Func<object, string> nameMapper, Func<object, object> valueMapper)
        {
            List<MicroItem> newDDItems = new List<MicroItem>();
            foreach (var item in source)
            {
                newDDItems.Add(new MicroItem(nameMapper(item), valueMapper(item)));
            }

            DDItems = newDDItems;
        }

        public static DropDownViewModel FromIEnumerable<T>(IEnumerable<T> source, Func<T, MicroItem> mapper, T selected = default)
        {
            MicroItem? selectedItem = null;
            List<MicroItem> list = new List<MicroItem>();
            foreach (var item in source)
            {
                var newItem = mapper(item);
                // With no selected argument, items equal to default(T) still match: for T = int
                // and source 1, 0, 2, the item mapped from 0 becomes the selection, and when
                // several items match the last one wins.
                if (EqualityComparer<T>.Default.Equals(item, selected))
                {
                    selectedItem = newItem;
                }
                list.Add(newItem);
            }
            if (selectedItem == null)
            {
                selectedItem = list.Count > 0 ? list.First() : null;
            }
            
            return new DropDownViewModel(selectedItem, list);
        }

        public MicroItem? SelectedDDItem
        {
            get { return _selectedDDItem; }
            set
            {
                var oldValue = _selectedDDItem;
                SetProperty(ref _selectedDDItem, value);
                if (_selectedDDItem != oldValue && _selectedDDItem != null)
                {
                    valueChangedCallbacks.Invoke(_selectedDDItem.Value);
                }
            }
        }

        public List<MicroItem>? DDItems
        {
            get { return _ddItems; }
            set
            {
                SetProperty(ref _ddItems, value);
            }
        }
    }
}
