/*
 * Models checkbox-like view state in which an option can be on only while the option it depends on
 * is checked. A dependent instance listens to its parent's change notifications. When the parent's
 * Checked changes, it raises its own Enabled change so that bindings update. The list variant adds
 * a collection of available item visuals and one of selected item visuals, typed views of both,
 * and commands that replace the whole selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using cyroRel.Common.WPF;
using cyroRel.Utils;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.ExportImport;

[DebuggerDisplay("Enabled:{Enabled},Checked:{Checked}")]
public class EnabledSelectedVisual : BindableBase
{
    private readonly EnabledSelectedVisual _dependsOn;
    private bool _checked;
    private bool _enabled = true;

    public EnabledSelectedVisual()
    {
    }

    public EnabledSelectedVisual(EnabledSelectedVisual dependsOn)
    {
        _dependsOn = dependsOn ?? throw new ArgumentNullException(nameof(dependsOn));
        // The handler captures this instance, so the parent keeps it reachable for as long as the
        // parent lives.
        dependsOn.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(Checked)) RaisePropertyChanged(nameof(Enabled));
        };
    }


    public bool Enabled
    {
        // Combines the stored flag with the parent's state: if _enabled is true but the parent is
        // unchecked, this reads false.
        get => _enabled && parentChecked;
        // Only the instance's own flag is stored, so reading Enabled back can still give false
        // while the parent is unchecked.
        set => SetProperty(ref _enabled, value);
    }

    public bool Checked
    {
        get => _checked;
        set => SetProperty(ref _checked, value);
    }

    /// <summary>
    /// An instance with no parent counts as checked.
    /// </summary>
    private bool parentChecked => _dependsOn == null || _dependsOn.Checked;
}

[DebuggerDisplay("Enabled:{Enabled},Checked:{Checked}")]
public class EnabledSelectedListVisual<TVisual> : EnabledSelectedVisual where TVisual : ItemSelectionVisual
{
    private ObservableCollection<ItemSelectionVisual> _available;
    private ObservableCollection<ItemSelectionVisual> _selected;
    private ICommand _selectAll;

    public EnabledSelectedListVisual()
    {
        SelectAll = new DelegateCommand(DefaultSelectAll_Execute);
    }

    /// <summary>
    /// A null collection gives false here as well as an empty one.
    /// </summary>
    public bool HasAvailable => Available?.Any() == true;
    public bool HasSelected => Selected?.Any() == true;

    public System.Collections.Generic.IEnumerable<TVisual> AvailableVisuals
    {
        // A null collection reads as empty, and an element that is not a TVisual throws
        // InvalidCastException once the sequence is enumerated.
        get => Available?.Cast<TVisual>() ?? [];
        set => Available = value?.Cast<ItemSelectionVisual>().ToObservableOrDefault();
    }

    public System.Collections.Generic.IEnumerable<TVisual> SelectedVisuals
    {
        get => Selected?.Cast<TVisual>() ?? [];
        set => Selected = value?.Cast<ItemSelectionVisual>().ToObservableOrDefault();
    }

    public ObservableCollection<ItemSelectionVisual> Available
    {
        get => _available;
        set => SetProperty(ref _available, value);
    }

    public ObservableCollection<ItemSelectionVisual> Selected
    {
        get => _selected;
        set => SetProperty(ref _selected, value);
    }

    public ICommand SelectAll
    {
        // If SelectAll has been set to null, each read returns a new default command.
        get => _selectAll ?? new DelegateCommand(DefaultSelectAll_Execute);
        set => SetProperty(ref _selectAll, value);
    }

    public ICommand DeselectAll => new DelegateCommand(DeselectAll_Execute);

    #region Selection Handling

    private void DeselectAll_Execute()
    {
        // Assigning a new collection instead of clearing the old one raises the Selected change
        // through SetProperty.
        Selected = new ObservableCollection<ItemSelectionVisual>();
    }

    private void DefaultSelectAll_Execute()
    {
        Selected = Available.ToObservableOrDefault();
    }

    #endregion
}
