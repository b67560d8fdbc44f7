/*
 * Provides view-model pieces for checkbox-style selection. EnabledSelectedVisual holds a Checked
 * flag and an Enabled flag that can depend on a parent. While the parent is unchecked the child
 * reads as disabled, and each change to the parent's Checked raises Enabled on the child.
 * EnabledSelectedListVisual adds Available and Selected collections with typed views and commands.
 * These commands replace Selected wholesale: select all assigns it from Available, and deselect
 * all assigns an empty collection.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using cyroRel.Utils;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    [DebuggerDisplay("Enabled:{Enabled},Checked:{Checked}")]
    public class EnabledSelectedVisual : BindableBase
    {
        private readonly EnabledSelectedVisual _dependsOn;

        public EnabledSelectedVisual()
        {
        }

        public EnabledSelectedVisual(EnabledSelectedVisual dependsOn)
        {
            // The handler captures this child, so the parent's event keeps the child reachable for
            // as long as the parent lives.
            _dependsOn = dependsOn ?? throw new ArgumentNullException(nameof(dependsOn));
            dependsOn.PropertyChanged += (s, e) => 
            {
                if (e.PropertyName == nameof(Checked))
                {
                    RaisePropertyChanged(nameof(Enabled));
                }
            };
        }

        private bool _checked;
        private bool _enabled = true;
        public bool Enabled
        {
            // Example: if _enabled is true and the parent is unchecked, Enabled reads false. The
            // stored flag is kept, so checking the parent again makes it read true without setting
            // Enabled.
            get => _enabled && parentChecked;
            set => SetProperty(ref _enabled, value);
        }
        public bool Checked
        {
            get => _checked;
            set => SetProperty(ref _checked, value);
        }
        /// <summary>
        /// Without a parent the child counts as checked, so Enabled then depends only on _enabled.
        /// </summary>
        private bool parentChecked => _dependsOn == null || _dependsOn.Checked;
    }
    [DebuggerDisplay("Enabled:{Enabled}, Checked:{Checked}")]
    public class EnabledSelectedListVisual<TVisual> : EnabledSelectedVisual  where TVisual : ItemSelectionVisual
    {
        public EnabledSelectedListVisual()
        {
            SelectAll = new cyroRel.Common.WPF.DelegateCommand(DefaultSelectAll_Execute);
        }
        public bool HasAvailable => Available?.Any() == true;
        public bool HasSelected => Selected?.Any() == true;

        public IEnumerable<TVisual> AvailableVisuals 
        { 
            // Cast is lazy, so an element that is not a TVisual throws only when the sequence is
            // enumerated.
            get => Available?.Cast<TVisual>() ?? Array.Empty<TVisual>(); 
            // Assigning null sets Available to null rather than to an empty collection.
            set => Available = value?.Cast<ItemSelectionVisual>()?.ToObservableOrDefault();
        }
        public IEnumerable<TVisual> SelectedVisuals 
        {
            get => Selected?.Cast<TVisual>() ?? Array.Empty<TVisual>();
            set => Selected = value?.Cast<ItemSelectionVisual>()?.ToObservableOrDefault();
        }

        private ObservableCollection<ItemSelectionVisual> _available;
        public ObservableCollection<ItemSelectionVisual> Available
        {
            get => _available;
            set => SetProperty(ref _available, value);
        }

        private ObservableCollection<ItemSelectionVisual> _selected;
        public ObservableCollection<ItemSelectionVisual> Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        private ICommand _selectAll;
        public ICommand SelectAll
        {
            // The constructor assigns the default, so this fallback only applies if SelectAll is
            // later set to null, and it then builds a new command on each read.
            get => _selectAll ?? new cyroRel.Common.WPF.DelegateCommand(DefaultSelectAll_Execute);
            set => SetProperty(ref _selectAll, value);
        }

        public ICommand DeselectAll => new cyroRel.Common.WPF.DelegateCommand(DeselectAll_Execute);

        private void DeselectAll_Execute()
        {
            // A new collection is assigned through the setter rather than clearing the old one, so
            // bindings get a change notification for Selected.
            Selected = new ObservableCollection<ItemSelectionVisual>();
        }

        private void DefaultSelectAll_Execute()
        {
            // The result of ToObservableOrDefault on Available goes through the setter, which
            // raises the change notification for Selected.
            Selected = Available.ToObservableOrDefault();
        }
    }
}
