/*
 * Keeps an Infragistics multi-select combo editor's selected items and the SelectedTargets
 * collection in step. Selection changes in the editor rewrite SelectedTargets, usually in place.
 * When the editor loads, the items that match SelectedTargets are selected again. If
 * HandleSelectedTargetsChanged is set, assigning a new SelectedTargets collection selects and
 * deselects editor items to match it, and a counter stops that path from running again inside
 * itself.
 */
using Infragistics.Controls.Editors;
using Infragistics.Windows.Editors.Events;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using Nornenia.Unify.Common;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// Interaction logic for UserSelectionCombo.xaml
    /// </summary>
    public partial class UserSelectionCombo : UserControl
    {
        public UserSelectionCombo()
        {
            // The control is its own DataContext so the XAML can bind directly to AvailableTargets
            // and SelectedTargets.
            DataContext = this;
            InitializeComponent();
            // Starts SelectedTargets as an empty collection; the change callback returns at once
            // because HandleSelectedTargetsChanged is still false here.
            SetCurrentValue(SelectedTargetsProperty, new ObservableCollection<UserOrGroupVisual>());
        }

        public static readonly DependencyProperty AvailableTargetsProperty = DependencyProperty.Register("AvailableTargets", typeof(ObservableCollection<UserOrGroupVisual>), typeof(UserSelectionCombo), new PropertyMetadata(new ObservableCollection<UserOrGroupVisual>()));
        [Bindable(true)]
        public ObservableCollection<UserOrGroupVisual> AvailableTargets
        {
            get => (ObservableCollection<UserOrGroupVisual>)GetValue(AvailableTargetsProperty);
            set => SetValue(AvailableTargetsProperty, value);
        }

        /// <summary>
        /// Passes the new collection, or null, to the instance handler below.
        /// </summary>
        private static void selectedTargetsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UserSelectionCombo)?.selectedTargetsChanged(e.NewValue as ObservableCollection<UserOrGroupVisual>);
        }

        /// <summary>
        /// The callback runs only when the collection instance is replaced, not when its items are
        /// added or removed.
        /// </summary>
        public static readonly DependencyProperty SelectedTargetsProperty = DependencyProperty.Register("SelectedTargets", typeof(ObservableCollection<UserOrGroupVisual>), typeof(UserSelectionCombo), new PropertyMetadata(null, selectedTargetsChanged));
        [Bindable(true)]
        public ObservableCollection<UserOrGroupVisual> SelectedTargets
        {
            get => (ObservableCollection<UserOrGroupVisual>)GetValue(SelectedTargetsProperty);
            set => SetValue(SelectedTargetsProperty, value);
        }

        /// <summary>
        /// Turns on pushing a newly assigned SelectedTargets back into the editor; while false,
        /// only the editor-to-property direction works.
        /// </summary>
        [Bindable(true)]
        public bool HandleSelectedTargetsChanged { get; set; } = false;

        private void cbList_SelectionChanged(object sender, Infragistics.Controls.Editors.SelectionChangedEventArgs e)
        {
            var cbList = (XamComboEditor)sender;

            // With no collection yet, a new one is assigned, which raises the change callback;
            // otherwise the existing instance is cleared and refilled, so bindings see item
            // changes on the same object.
            if (SelectedTargets == null)
            {
                SelectedTargets = new ObservableCollection<UserOrGroupVisual>(cbList.SelectedItems?.Cast<object>().Select(item => item as UserOrGroupVisual) ?? Enumerable.Empty<UserOrGroupVisual>());
                return;
            }
            else
            {
                SelectedTargets.Clear();
            }

            if (cbList.SelectedItems != null)
            {
                foreach (var item in cbList.SelectedItems)
                {
                    // An item that is not a UserOrGroupVisual is added as null.
                    SelectedTargets.Add(item as UserOrGroupVisual);
                }
            }
        }

        // keep combobox item selections in sync when xaml view switches between document states
        private void cbList_Loaded(object sender, RoutedEventArgs e)
        {
            XamComboEditor cb = sender as XamComboEditor;
            // A snapshot, so the loop does not enumerate SelectedTargets while the selections it
            // adds may change it.
            UserOrGroupVisual[] availablePresentationTargets = SelectedTargets?.ToArray() ?? new UserOrGroupVisual[] { };
            var availableTargets = (cb?.Items?.Select((ComboEditorItem item) => new
            {
                item,
                visual = (item?.Data as UserOrGroupVisual)
            }).Where(a => a.visual != null).Select(a => a.visual))?.ToArray();
            foreach (UserOrGroupVisual target in availablePresentationTargets)
            {
                // Matching uses UserOrGroupVisual.EqualsTo instead of reference equality, so a
                // target object from elsewhere can still select the editor's own item.
                UserOrGroupVisual match = availableTargets?.FirstOrDefault(a => UserOrGroupVisual.EqualsTo(a, target));
                if (match != null)
                {
                    cb.SelectedItems.Add(match);
                }
            }
        }

        private int _inSelectedTargetsChanged = 0;
        private void selectedTargetsChanged(ObservableCollection<UserOrGroupVisual> newValues)
        {
            // This returns before the try block, so the counter changes only when handling is
            // enabled.
            if (HandleSelectedTargetsChanged != true)
            {
                return;
            }

            // The increment is inside the try, so the finally block's decrement balances it on
            // every path, including the early returns.
            try
            {
                //required to avoid reentry due to selection changed events when updated programatically
                if (Interlocked.Increment(ref _inSelectedTargetsChanged) > 1)
                {
                    // Setting IsSelected below can raise cbList_SelectionChanged. If
                    // SelectedTargets is null, that handler assigns a new collection and calls
                    // back here, where a count of 2 ends the nested call.
                    return;
                }

                //find existing presentation targets
                var currentIds = cbList.Items.Where(a => a.IsSelected).Select(a => ((UserOrGroupVisual)a.Data).RecipientById).ToArray();
                if (currentIds == null)
                {
                    return;
                }

                //find new targets
                MessageRecipientById[] newIds = newValues?.Select(a => a.RecipientById).ToArray() ?? new MessageRecipientById[] { };
                // Example: selected {A, B} and new {B, C} give added {C} and removed {A}, so A is
                // deselected, C is selected and B is left alone; Contains uses
                // MessageRecipientById's own equality.
                MessageRecipientById[] changesAdded = newIds?.Where(a => !currentIds.Contains(a)).ToArray();
                MessageRecipientById[] changesRemoved = currentIds?.Where(a => !newIds.Contains(a)).ToArray();

                foreach (ComboEditorItem item in cbList.Items)
                {
                    UserOrGroupVisual user = item.Data as UserOrGroupVisual;
                    MessageRecipientById itemId = user?.RecipientById;
                    // Only items whose state must flip are changed, which keeps the selection
                    // events it raises to a minimum.
                    if (item.IsSelected)
                    {
                        if (changesRemoved.Contains(itemId))
                        {
                            item.IsSelected = false;
                        }
                    }
                    else
                    {
                        if (changesAdded.Contains(itemId))
                        {
                            item.IsSelected = true;
                        }
                    }
                }
            }
            finally
            {
                Interlocked.Decrement(ref _inSelectedTargetsChanged);
            }
        }
    }
}
