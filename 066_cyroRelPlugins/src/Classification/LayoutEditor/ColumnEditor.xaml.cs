using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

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

		public void Init(List<string> AllColumns, List<string> GridColumns)
		{
			// Both lists are cleared first, so calling Init again replaces the contents instead of
			// adding to them.
			AvailableList.Items.Clear();
			SelectedList.Items.Clear();
			foreach (string ColumnName in AllColumns)
				AvailableList.Items.Add(ColumnName);
			foreach (string ColumnName in GridColumns)
				SelectedList.Items.Add(ColumnName);
		}

		public List<string> Result
		{
			get
			{
				List<string> retVal = new List<string>();
				// The order of SelectedList, including changes made with Up and Down, is the order
				// of the returned column names.
				foreach (object oColumnName in SelectedList.Items)
				{
					retVal.Add(oColumnName.ToString());
				}
				return retVal;
			}
		}
		private void Left_Click(object sender, RoutedEventArgs e)
		{
			// The column only leaves SelectedList. It was never removed from AvailableList, so
			// nothing needs to be added back there.
			SelectedList.Items.Remove(SelectedList.SelectedItem);
		}
		private void Right_Click(object sender, RoutedEventArgs e)
		{
			// The column stays in AvailableList, which always shows every column. The
			// re-evaluation then disables ">" because the column is now selected.
			SelectedList.Items.Add(AvailableList.SelectedItem);
			evaluateAvailableList();
		}
		private void Up_Click(object sender, RoutedEventArgs e)
		{
			// Item and index are captured before removal because removing the item clears the
			// list's selection.
			object selectedItem = SelectedList.SelectedItem;
			int selectedIndex = SelectedList.SelectedIndex;
			if (selectedIndex > 0)
			{
				SelectedList.Items.Remove(SelectedList.SelectedItem);
				SelectedList.Items.Insert(selectedIndex - 1, selectedItem);
				// Re-selecting the moved item keeps the buttons enabled, so repeated clicks keep
				// moving it. At index 0 nothing changes.
				SelectedList.SelectedItem = selectedItem;
			}
		}
		private void Down_Click(object sender, RoutedEventArgs e)
		{
			object selectedItem = SelectedList.SelectedItem;
			int selectedIndex = SelectedList.SelectedIndex;
			// The last item cannot move further down, so nothing changes for it.
			if (selectedIndex < SelectedList.Items.Count - 1)
			{
				SelectedList.Items.Remove(SelectedList.SelectedItem);
				SelectedList.Items.Insert(selectedIndex + 1, selectedItem);
				SelectedList.SelectedItem = selectedItem;
			}
		}

		private void AvailableList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Tato udalost se nevola pokud jeden prvek v seznamu je oznacen a pak kliknu jinam do UI!
			// Proto jsem pridal AvailableList_GotFocus
			evaluateAvailableList();
		}

		private void SelectedList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Tato udalost se nevola pokud jeden prvek v seznamu je oznacen a pak kliknu jinam do UI!
			// Proto jsem pridal Selected_GotFocus
			evaluateSelectedList();
		}
		private void evaluateAvailableList()
		{
			bool enabled = false;
			if ((AvailableList.SelectedItems != null) && (AvailableList.SelectedItems.Count == 1))
			{
				// V levem seznamu je oznaceny jen jeden z cehokoli, at selected nebo ne
				enabled = true;
			}
			availableFunctions(enabled);
		}

		private void evaluateSelectedList()
		{
			bool enabled = false;
			if ((SelectedList.SelectedItems != null) && (SelectedList.SelectedItems.Count == 1))
			{
				// V pravem seznamu je oznaceny jen jeden z cehokoli - at selected nebo ne
				enabled = true;
			}
			selectedFunctions(enabled);
		}

		private void availableFunctions(bool isenabled)
		{
			// V pravam seznamu neni Selectnuty (ani selectlymi) prvek, ktery je selectnut v levem seznamu
			bool pravejeprazdny = !SelectedList.Items.Contains(AvailableList.SelectedItem);
			this.Move_right.IsEnabled = isenabled && pravejeprazdny;
		}
		private void selectedFunctions(bool isenabled)
		{
			this.Move_left.IsEnabled = isenabled;
			this.Move_up.IsEnabled = isenabled;
			this.Move_down.IsEnabled = isenabled;
		}

		/// <summary>
		/// Focusing one list switches off the other list's buttons, so at most one list's buttons
		/// are active at a time.
		/// </summary>
		private void AvailableList_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			evaluateAvailableList();
			selectedFunctions(false);
		}

		private void SelectedList_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			evaluateSelectedList();
			availableFunctions(false);
		}

		private void Ok_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			this.Close();
		}
		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}
	}
}
