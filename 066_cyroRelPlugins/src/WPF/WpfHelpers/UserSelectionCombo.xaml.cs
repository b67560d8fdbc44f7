/*
 * Keeps an Infragistics multi-select combo and the SelectedTargets collection of user or group
 * visuals in step in both directions. Picking items in the combo rewrites SelectedTargets, either
 * by refilling the existing collection in place or by creating one when it is null. When
 * HandleSelectedTargetsChanged is on, assigning a new SelectedTargets collection selects and
 * deselects combo items by recipient id to match it, and a counter stops nested runs. When the
 * combo loads, the selection held beforehand is applied again to the loaded items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Infragistics.Controls.Editors;
using cyroRel.Common.WPF.Visuals;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.WpfHelpers;

[Obsolete("Replaced by cyroRel.Common.WPF.Controls.UserSelectionCombo")]
public partial class UserSelectionCombo
{
    /// <summary>
    /// The AvailableTargets default collection is created once in the metadata and shared by every
    /// instance that never sets it. SelectedTargets gets its own collection per instance in the
    /// constructor.
    /// </summary>
    public static readonly DependencyProperty AvailableTargetsProperty =
        DependencyProperty.Register("AvailableTargets", typeof(ObservableCollection<UserOrGroupVisual>),
            typeof(UserSelectionCombo), new PropertyMetadata(new ObservableCollection<UserOrGroupVisual>()));

    /// <summary>
    /// Its change callback runs only when the collection object is replaced, not when items are
    /// added to or removed from it.
    /// </summary>
    public static readonly DependencyProperty SelectedTargetsProperty =
        DependencyProperty.Register("SelectedTargets", typeof(ObservableCollection<UserOrGroupVisual>),
            typeof(UserSelectionCombo),
            new PropertyMetadata(null, selectedTargetsChanged));

    private int _inSelectedTargetsChanged;

    [Obsolete("Replaced by cyroRel.Common.WPF.Controls.UserSelectionCombo")]
    public UserSelectionCombo()
    {
        DataContext = this;
        InitializeComponent();
        // Gives this instance its own empty collection. The change callback runs but returns at
        // once because HandleSelectedTargetsChanged is still false.
        SetCurrentValue(SelectedTargetsProperty, new ObservableCollection<UserOrGroupVisual>());
    }

    [Bindable(true)]
    public ObservableCollection<UserOrGroupVisual> AvailableTargets
    {
        get => (ObservableCollection<UserOrGroupVisual>)GetValue(AvailableTargetsProperty);
        set => SetValue(AvailableTargetsProperty, value);
    }

    [Bindable(true)] public bool HandleSelectedTargetsChanged { get; set; } = false;

    [Bindable(true)]
    public ObservableCollection<UserOrGroupVisual> SelectedTargets
    {
        get => (ObservableCollection<UserOrGroupVisual>)GetValue(SelectedTargetsProperty);
        set => SetValue(SelectedTargetsProperty, value);
    }


    private static void selectedTargetsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as UserSelectionCombo)?.selectedTargetsChanged(e.NewValue as ObservableCollection<UserOrGroupVisual>);
    }

    private void selectedTargetsChanged(ObservableCollection<UserOrGroupVisual> newValues)
    {
        if (!HandleSelectedTargetsChanged) return;
        try
        {
            // A call nested inside a running sync returns here. The finally block still
            // decrements, so the counter falls back to zero after each call.
            if (System.Threading.Interlocked.Increment(ref _inSelectedTargetsChanged) > 1) return;

            var currentIds = cbList.Items
                .Where(a => a.IsSelected)
                .Select(a => ((UserOrGroupVisual)a.Data).RecipientById).ToArray();

            if (currentIds == null) return;

            var newIds = newValues?
                .Select(a => a.RecipientById)
                .ToArray() ?? new MessageRecipientById[] { };

            // Items are compared by recipient id. With {A, B} selected and new values {B, C}, need
            // is {C} and remove is {A}, so A is deselected, C is selected and B is left untouched.
            var need = newIds.Where(a => !currentIds.Contains(a)).ToArray();
            var remove = currentIds.Where(a => !newIds.Contains(a)).ToArray();
            foreach (var item in cbList.Items)
            {
                var id = (item.Data as UserOrGroupVisual)?.RecipientById;
                if (item.IsSelected)
                {
                    if (remove.Contains(id))
                        item.IsSelected = false;
                }
                else if (need.Contains(id))
                {
                    item.IsSelected = true;
                }
            }
        }
        finally
        {
            System.Threading.Interlocked.Decrement(ref _inSelectedTargetsChanged);
        }
    }


    private void cbList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var combo = (XamComboEditor)sender;

        // With no collection yet, a new one is assigned, which goes through the change callback.
        // Otherwise the existing collection is refilled in place, so anything holding it sees the
        // new contents.
        if (SelectedTargets == null)
        {
            SelectedTargets = new ObservableCollection<UserOrGroupVisual>(combo.SelectedItems?.Cast<object>().Select(item => item as UserOrGroupVisual) ?? Enumerable.Empty<UserOrGroupVisual>());
            return;
        }
        else
            SelectedTargets.Clear();

        if (combo.SelectedItems != null)
            foreach (object userOrGroupVisual in combo.SelectedItems)
                SelectedTargets.Add(userOrGroupVisual as UserOrGroupVisual);
    }

    private void cbList_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is not XamComboEditor combo) return;
        // A snapshot is taken first, so the loop does not walk SelectedTargets while selection
        // changes on the combo clear and refill it.
        var oldSelectedItems = new UserOrGroupVisual[SelectedTargets?.Count ?? 0];
        SelectedTargets?.CopyTo(oldSelectedItems, 0);
        var loadedItems = combo.Items
            ?.Select(item => new { item, visual = item?.Data as UserOrGroupVisual })
            .Where(a => a.visual != null)
            .Select(a => a.visual)
            .ToArray();
        foreach (var target in oldSelectedItems)
        {
            // Matching uses Equals on the visuals, and a target with no equal loaded item is
            // skipped.
            var newSelection = loadedItems?.FirstOrDefault(a => Equals(a, target));
            if (newSelection != null)
                combo.SelectedItems.Add(newSelection);
        }
    }
}
