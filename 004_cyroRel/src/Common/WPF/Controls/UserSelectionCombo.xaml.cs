/*
 * Wraps an Infragistics XamComboEditor so that a bindable collection of users or groups tracks
 * which items are selected in the list. AvailableTargets supplies the editor's items, and
 * SelectedTargets holds the chosen entries. When the user changes the selection, entries are added
 * to or removed from the SelectedTargets collection. When a new SelectedTargets collection is
 * assigned, editor items are checked or unchecked to match it by RecipientById. A shared counter
 * keeps selection events raised during that sync from writing back into SelectedTargets.
 */
using Infragistics.Controls.Editors;
using cyroRel.Common.WPF.Visuals;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Common.WPF.Controls;

public partial class UserSelectionCombo : UserControl
{
  /// <summary>
  /// Matches editor selections against SelectedTargets entries, so a different instance that
  /// compares equal counts as already present.
  /// </summary>
  private static readonly IEqualityComparer<UserOrGroupVisual> _comparer = new UserOrGroupVisualEqualityComparer();

  public static readonly DependencyProperty AvailableTargetsProperty = DependencyProperty.Register(nameof(AvailableTargets), typeof(ObservableCollection<UserOrGroupVisual>), typeof(UserSelectionCombo), new PropertyMetadata(null, AvailableTargetsChanged));
  /// <summary>
  /// Each control gets its own default collection in the constructor, so items added through the UI
  /// stay with that control when SelectedTargets is never set.
  /// </summary>
  public static readonly DependencyProperty SelectedTargetsProperty = DependencyProperty.Register(nameof(SelectedTargets), typeof(ObservableCollection<UserOrGroupVisual>), typeof(UserSelectionCombo), new PropertyMetadata(null, SelectedTargetsChanged));

  private ObservableCollection<UserOrGroupVisual> _currentItemsSource;
  /// <summary>
  /// Nonzero while SelectedTargetsChanged is updating the editor, which tells
  /// cbList_SelectionChanged to ignore the events this raises.
  /// </summary>
  private int _inSelectedTargetsChanged = 0;

  public UserSelectionCombo()
  {
    InitializeComponent();
    // HandleSelectedTargetsChanged is still false here, so this assignment does not touch the
    // editor's selection.
    SetCurrentValue(SelectedTargetsProperty, new ObservableCollection<UserOrGroupVisual>());
  }

  [Bindable(true)]
  public ObservableCollection<UserOrGroupVisual> AvailableTargets
  {
    get => (ObservableCollection<UserOrGroupVisual>)GetValue(AvailableTargetsProperty);
    set => SetValue(AvailableTargetsProperty, value);
  }

  private static void AvailableTargetsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    (d as UserSelectionCombo)?.AvailableTargetsChanged(e.OldValue as ObservableCollection<UserOrGroupVisual>, e.NewValue as ObservableCollection<UserOrGroupVisual>);
  }

  /// <summary>
  /// When false, assigning SelectedTargets leaves the editor's checked items alone, but user
  /// selections still update the collection.
  /// </summary>
  [Bindable(true)]
  public bool HandleSelectedTargetsChanged { get; set; }

  [Bindable(true)]
  public ObservableCollection<UserOrGroupVisual> SelectedTargets
  {
    get => (ObservableCollection<UserOrGroupVisual>)GetValue(SelectedTargetsProperty);
    set => SetValue(SelectedTargetsProperty, value);
  }

  private static void SelectedTargetsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    (d as UserSelectionCombo)?.SelectedTargetsChanged(e.OldValue as ObservableCollection<UserOrGroupVisual>, e.NewValue as ObservableCollection<UserOrGroupVisual>);
  }

  private void AvailableTargetsChanged(ObservableCollection<UserOrGroupVisual> oldItems, ObservableCollection<UserOrGroupVisual> newItems)
  {
    // Unsubscribing the old collection means a replaced collection no longer calls into this
    // control.
    if (oldItems != null)
    {
      oldItems.CollectionChanged -= new NotifyCollectionChangedEventHandler(AvailableTargetsCollectionChanged);
    }

    if (newItems != null)
    {
      newItems.CollectionChanged += new NotifyCollectionChangedEventHandler(AvailableTargetsCollectionChanged);
    }

    cbList.ItemsSource = _currentItemsSource = newItems;
  }

  private void AvailableTargetsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
  {
  }

  /// <summary>
  /// Runs only when the SelectedTargets reference changes, not when items are added to or removed
  /// from the same collection.
  /// </summary>
  private void SelectedTargetsChanged(ObservableCollection<UserOrGroupVisual> oldItems, ObservableCollection<UserOrGroupVisual> newItems)
  {
    if (!HandleSelectedTargetsChanged) return;
    try
    {
      // The finally block decrements even on this early return, so the counter stays balanced.
      if (System.Threading.Interlocked.Increment(ref _inSelectedTargetsChanged) > 1) return;
      var currentIds = cbList.Items.Where(a => a.IsSelected).Select(a => ((UserOrGroupVisual)a.Data).RecipientById).ToArray();
      if (currentIds == null) return;
      var newIds = newItems?.Select(a => a.RecipientById).ToArray() ?? Array.Empty<MessageRecipientById>();
      // Example: if A and B are checked and the new IDs are B and C, then toSelect is C and
      // toUnselect is A.
      var toSelect = newIds.Where(a => !currentIds.Contains(a)).ToArray();
      var toUnselect = currentIds.Where(a => !newIds.Contains(a)).ToArray();

      // Only items whose state differs are flipped, so B stays checked without raising a change.
      foreach (var cb in cbList.Items)
      {
        MessageRecipientById item = (cb.Data as UserOrGroupVisual)?.RecipientById;
        if (cb.IsSelected)
        {
          if (toUnselect.Contains(item))
          {
            cb.IsSelected = false;
          }
        }
        else
        {
          if (toSelect.Contains(item))
          {
            cb.IsSelected = true;
          }
        }
      }
    }
    finally
    {
      System.Threading.Interlocked.Decrement(ref _inSelectedTargetsChanged);
    }
  }

  private void cbList_SelectionChanged(object sender, Infragistics.Controls.Editors.SelectionChangedEventArgs e)
  {
    if (_inSelectedTargetsChanged > 0) return;

    var w = (XamComboEditor)sender;
    // With no collection bound, a new one is built and assigned at the end.
    var selected = SelectedTargets ?? new ObservableCollection<UserOrGroupVisual>();
    UserOrGroupVisual[] selectedInUI = w.SelectedItems?.Cast<UserOrGroupVisual>().ToArray() ?? Array.Empty<UserOrGroupVisual>();
    foreach (var item in selectedInUI)
    {
      if (!selected.Any(a => _comparer.Equals(a, item)))
      {
        selected.Add(item);
      }
    }
    foreach (var item in selected.ToList())
    {
      // Removes any entry that no item currently selected in the editor matches.
      if (!(selectedInUI?.FirstOrDefault(a => _comparer.Equals(a, item)) is not null)) selected.Remove(item);
    }
    if (SelectedTargets == null) SelectedTargets = selected;
  }

  private void cbList_Loaded(object sender, RoutedEventArgs e)
  {
  }

}
