/*
 * Lets the user pick and order grid columns in a two-list dialog. Init fills the left list with
 * all columns and the right list with the current ones. The arrow buttons copy, remove and reorder
 * entries in the right list, and Result reads the right list back in its on-screen order.
 * Selection and focus handlers keep the arrows enabled only for the focused list, and only when it
 * has exactly one selected item. The caller checks DialogResult after ShowDialog before using
 * Result.
 */
using System.Collections.Generic;
using System.Windows;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    /// <summary>
    /// Interaction logic for ColumnEditor.xaml
    /// </summary>
    public partial class ColumnEditor : Window
    {
        public ColumnEditor()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clears both lists first, so calling Init again replaces their contents rather than
        /// appending; entries keep the order of the given lists.
        /// </summary>
        public void Init(List<string> AllColumns, List<string> GridColumns)
        {
            AvailableList.Items.Clear();
            SelectedList.Items.Clear();
            foreach (string column in AllColumns)
            {
                AvailableList.Items.Add(column);
            }
            foreach (string column in GridColumns)
            {
                SelectedList.Items.Add(column);
            }
        }

        /// <summary>
        /// Builds a new list on each read from the right-hand items' ToString, so the caller gets
        /// the order left by Up and Down.
        /// </summary>
        public List<string> Result
        {
            get
            {
                List<string> result = new List<string>();
                foreach (var item in SelectedList.Items)
                {
                    result.Add(item.ToString());
                }
                return result;
            }
        }

        /// <summary>
        /// Removes the highlighted column from the chosen list only; it stays in the available list
        /// and can be added again.
        /// </summary>
        private void Left_Click(object sender, RoutedEventArgs e)
        {
            SelectedList.Items.Remove(SelectedList.SelectedItem);
        }

        /// <summary>
        /// Copies rather than moves, so the item stays in the available list; adding it twice is
        /// blocked only by availableFunctions disabling Move_right.
        /// </summary>
        private void Right_Click(object sender, RoutedEventArgs e)
        {
            SelectedList.Items.Add(AvailableList.SelectedItem);
        }

        /// <summary>
        /// Remove then Insert at i - 1 swaps the item with its upper neighbour: with [a, b, c] and
        /// c selected (i = 2) the list becomes [a, c, b], and reselecting c lets repeated clicks
        /// keep moving it.
        /// </summary>
        private void Up_Click(object sender, RoutedEventArgs e)
        {
            object s = SelectedList.SelectedItem;
            int i = SelectedList.SelectedIndex;
            if (i > 0)
            {
                SelectedList.Items.Remove(SelectedList.SelectedItem);
                SelectedList.Items.Insert(i - 1, s);
                SelectedList.SelectedItem = s;
            }
        }

        /// <summary>
        /// Mirror of Up_Click: it acts only while the index is below the last position, and
        /// reinserts the item at i + 1.
        /// </summary>
        private void Down_Click(object sender, RoutedEventArgs e)
        {
            object s = SelectedList.SelectedItem;
            int i = SelectedList.SelectedIndex;
            if (i < SelectedList.Items.Count - 1)
            {
                SelectedList.Items.Remove(SelectedList.SelectedItem);
                SelectedList.Items.Insert(i + 1, s);
                SelectedList.SelectedItem = s;
            }
        }

        private void AvailableList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            evaluateAvailableList();
        }

        private void SelectedList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            evaluateSelectedList();
        }

        /// <summary>
        /// Enables moving only when exactly one item is selected; the result is passed on to
        /// availableFunctions.
        /// </summary>
        private void evaluateAvailableList()
        {
            bool isenabled = false;
            if (AvailableList.SelectedItems != null && AvailableList.SelectedItems.Count == 1)
            {
                isenabled = true;
            }
            availableFunctions(isenabled);
        }

        private void evaluateSelectedList()
        {
            bool isenabled = false;
            if (SelectedList.SelectedItems != null && SelectedList.SelectedItems.Count == 1)
            {
                isenabled = true;
            }
            selectedFunctions(isenabled);
        }

        private void availableFunctions(bool isenabled)
        {
            // Example: if "Name" is highlighted on the left and already in the right list,
            // Move_right stays disabled even though one item is selected.
            bool alreadyInList = SelectedList.Items.Contains(AvailableList.SelectedItem);
            Move_right.IsEnabled = isenabled && !alreadyInList;
        }

        private void selectedFunctions(bool isenabled)
        {
            Move_left.IsEnabled = isenabled;
            Move_up.IsEnabled = isenabled;
            Move_down.IsEnabled = isenabled;
        }

        /// <summary>
        /// Disabling the other list's buttons means only the focused list's arrows can act at a
        /// time.
        /// </summary>
        private void AvailableList_GotFocus(object sender, RoutedEventArgs e)
        {
            evaluateAvailableList();
            selectedFunctions(false);
        }

        private void SelectedList_GotFocus(object sender, RoutedEventArgs e)
        {
            evaluateSelectedList();
            availableFunctions(false);
        }

        /// <summary>
        /// Setting DialogResult requires the window to have been opened with ShowDialog; true tells
        /// the caller to read Result.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }
    }
}
