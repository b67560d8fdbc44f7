/*
 * A WPF user control that keeps a bindable collection of ItemSelectionVisual values in step with
 * the multi-selection of the combo editor cbList. Items in cbList are matched to visuals through
 * their Data value. Setting SelectedItems pushes the matching items into cbList's selection. The
 * selection-change handler adds and removes visuals in the bound collection, and the load handler
 * copies that collection into the editor's selection.
 */
using cyroRel.Utils;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;

namespace cyroRel.Plugins.CommandAction.ExportImport;

/// <summary>
/// Interaction logic for ItemsSelectionCombo.xaml
/// </summary>
public partial class ItemsSelectionCombo : UserControl {
    public static readonly DependencyProperty AvailableItemsProperty = DependencyProperty.Register(nameof(AvailableItems),
        typeof(ObservableCollection<ItemSelectionVisual>),
        typeof(ItemsSelectionCombo),
        new PropertyMetadata(defaultValue: new ObservableCollection<ItemSelectionVisual>(), propertyChangedCallback: null));

    /// <summary>
    /// Only this property has a change callback, so replacing the whole collection re-selects items
    /// in cbList, while Add or Remove on the same instance does not.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems),
        typeof(ObservableCollection<ItemSelectionVisual>),
        typeof(ItemsSelectionCombo),
        new PropertyMetadata(defaultValue: null, SelectedItemsPropertyChanged));

    public ItemsSelectionCombo() {
        InitializeComponent();
    }

    [Bindable(true)]
    public ObservableCollection<ItemSelectionVisual> AvailableItems {
        get => (ObservableCollection<ItemSelectionVisual>)GetValue(AvailableItemsProperty);
        set => SetValue(AvailableItemsProperty, value);
    }

    private static void SelectedItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        var thisControl = (ItemsSelectionCombo)d;
        var values = (ObservableCollection<ItemSelectionVisual>)e.NewValue;
        thisControl.SelectItems(values);
    }

    /// <summary>
    /// Visuals with no cbList item whose Data equals them are dropped. For example, with visuals A
    /// and B bound but only A present in cbList, items has length 1, and if cbList already has
    /// exactly A selected, nothing is reassigned.
    /// </summary>
    private void SelectItems(ObservableCollection<ItemSelectionVisual> values) {
        var items = values?
            .Select(visual => cbList.Items.FirstOrDefault(item => item.Data == visual))
            .Where(item => item != null)
            .ToArray();

        // When cbList already holds exactly the requested items, the selection is not reassigned.
        if ((cbList.SelectedItems?.Count ?? 0) == (items?.Length ?? 0)
            && (items == null || items.All(a => cbList.SelectedItems!.Cast<object>().Contains(a!.Data)))) {
            return;
        }

        // A null values collection clears the selection by assigning an empty collection.
        cbList.SelectedItems = items?.Select(a => a.Data).Cast<object>().ToObservableOrDefault() ?? new ObservableCollection<object>();
    }

    [Bindable(true)]
    public ObservableCollection<ItemSelectionVisual> SelectedItems {
        get => (ObservableCollection<ItemSelectionVisual>)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    private void cbList_SelectionChanged(object sender, Infragistics.Controls.Editors.SelectionChangedEventArgs e) {
        // When the collection is first created here, the assignment goes through SetValue and so
        // runs SelectedItemsPropertyChanged.
        SelectedItems ??= [];

        try {
            // The Contains checks keep each visual in SelectedItems at most once.
            foreach (object item in e.AddedItems) {
                if (item is ItemSelectionVisual curItem && !SelectedItems.Contains(curItem)) {
                    SelectedItems.Add(curItem);
                }
            }

            foreach (object item in e.RemovedItems) {
                if (item is ItemSelectionVisual curItem && SelectedItems.Contains(curItem)) {
                    SelectedItems.Remove(curItem);
                }
            }
        } catch {
            // ignored
        }
    }

    private void cbList_Loaded(object sender, RoutedEventArgs e) {
        try {
            var current = sender as XamComboEditor;

            SelectedItems ??= new ObservableCollection<ItemSelectionVisual>();
            // The snapshot is taken before the editor's selection is cleared, so the loop re-adds
            // the values as they were, even if the clear changes SelectedItems.
            var list = new ItemSelectionVisual?[SelectedItems.Count];
            SelectedItems.CopyTo(list, 0);
            current!.SelectedItems.Clear();

            foreach (var item in list) {
                current.SelectedItems.Add(item);
            }
        } catch {
            // ignored
        }
    }
}
