namespace cyroRel.Plugins.CommandAction.ExportImport
{
    using System.Collections.ObjectModel;
    using System.Diagnostics; // Required.
    using System.Windows.Input;
    using cyroRel.Common.WPF;
    using cyroRel.Utils;


    /// <summary>
    /// EnabledSelectedListVisual allows a visual element that is Enabled, to include an Item List that can be Selected or Not.
    /// </summary>
    /// <seealso cref="cyroRel.Plugins.CommandAction.ExportImport.EnabledSelectedVisual" />
    [DebuggerDisplay("Enabled:{Enabled},Checked:{Checked}")]
    public class EnabledSelectedListVisual : EnabledSelectedVisual
    {
        /// Field to back the Available.
        private ObservableCollection<ItemSelectionVisual> _available;

        /// Field to back the Selected.
        private ObservableCollection<ItemSelectionVisual> _selected;

        /// Field to back the SelectAll.
        private ICommand _selectAll;


        /// <summary>
        /// Gets or sets the <strong>Available ItemSelectionVisual Collection</strong> of ItemSelectionVisual elements.
        /// </summary>
        /// <value>The <strong>Available ItemSelectionVisual Collection</strong> of ItemSelectionVisual elements.</value>
        /// <requiredLimitations>Required</requiredLimitations>
        public ObservableCollection<ItemSelectionVisual> Available
        {
            // Available is the source that the default SelectAll command copies into Selected, so
            // it should be assigned before that command runs.
            get => _available;
            // SetProperty takes the field by reference so that a replaced collection can be
            // announced; changes inside the same collection go out through its own
            // ObservableCollection events.
            set => SetProperty(ref _available, value);
        }

        /// <summary>
        /// Gets or sets the <strong>Selected ItemSelectionVisual Collection</strong> of ItemSelectionVisual elements.
        /// </summary>
        /// <value>The <strong>Select ItemSelectionVisual Collection</strong> of ItemSelectionVisual elements.</value>
        public ObservableCollection<ItemSelectionVisual> Selected
        {
            // Selected is replaced as a whole rather than cleared, so bindings follow the property
            // change instead of item events on the old instance.
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        /// <summary>
        /// Gets or sets the command that makes the <see cref="Selected"/> property all the <see cref="Available"/> items.
        /// </summary>
        /// <requiredLimitations>Required</requiredLimitations>
        public ICommand SelectAll
        {
            // The constructor installs a default command here; assigning another ICommand swaps
            // out the copy-from-Available behaviour.
            get => _selectAll;
            set => SetProperty(ref _selectAll, value);
        }

        /// <summary>
        /// Gets the <see cref="DelegateCommand"/> returning the <see cref="deselectAll"/> operation as <see cref="ICommand"/>.
        /// </summary>
        /// <requiredLimitations>Required</requiredLimitations>
        public ICommand DeselectAll => new DelegateCommand(deselectAll);

        /// <summary>
        /// Deselects all operation.
        /// </summary>
        private void deselectAll() => Selected = new ObservableCollection<ItemSelectionVisual>();


        /// <summary>
        /// Initializes the <see cref="EnabledSelectedListVisual"/>.
        /// </summary>
        public EnabledSelectedListVisual() => SelectAll = new DelegateCommand(defaultSelectAll);

        /// <summary>
        /// Default <code>Selected</code> Items Collection equals the <code>Available</code> Collection.
        /// </summary>
        private void defaultSelectAll() => Selected = Available.ToObservableOrDefault();
    }
}
