/*
 * A user control keeps its SelectedItems dependency property in step with the selection of the
 * XamComboEditor named cbList, in both directions. Assigning a new collection to SelectedItems
 * runs SelectItems, which maps each visual to the editor item whose Data is that visual and
 * replaces the editor's selection. User choices in the editor are mirrored back by adding to or
 * removing from the existing SelectedItems collection, which does not re-run the change callback.
 * When the editor loads, the stored selection is copied into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

using cyroRel.Common;
using cyroRel.Utils;
using Infragistics.Controls.Editors;

using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
	/// <summary>
	/// Interaction logic for ItemsSelectionCombo.xaml
	/// </summary>
	public partial class ItemsSelectionCombo:UserControl
	{
		public static readonly DependencyProperty AvailableItemsProperty =
			DependencyProperty.Register(
				"AvailableItems",
				typeof(ObservableCollection<ItemSelectionVisual>),
				typeof(ItemsSelectionCombo),
				new PropertyMetadata(new ObservableCollection<ItemSelectionVisual>()));

		[System.ComponentModel.Bindable(true)]
		public ObservableCollection<ItemSelectionVisual> AvailableItems
		{
			get { return (ObservableCollection<ItemSelectionVisual>)GetValue(AvailableItemsProperty); }
			set { SetValue(AvailableItemsProperty,value); }
		}

		/// <summary>
		/// The default is null, and the callback fires only when a whole new collection is
		/// assigned, not when the current one is changed in place.
		/// </summary>
		public static readonly DependencyProperty SelectedItemsProperty =
			DependencyProperty.Register(
				"SelectedItems",
				typeof(ObservableCollection<ItemSelectionVisual>),
				typeof(ItemsSelectionCombo),
				new PropertyMetadata(null,SelectedItemsPropertyChanged));

		private static void SelectedItemsPropertyChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			var instance = (ItemsSelectionCombo)d;
			var values = (ObservableCollection<ItemSelectionVisual>)e.NewValue;
			instance.SelectItems(values);
		}

		private void SelectItems(ObservableCollection<ItemSelectionVisual> values)
		{
			// Visuals that match no editor item are dropped, so selecting three visuals of which
			// one is missing gives an array of two; a null collection gives a null array.
			var comboEditorItems = values?.Select(visual =>
				cbList.Items
					.FirstOrDefault(item => item.Data==visual))
				.Where(item => item!=null)
				.ToArray();

			// A new collection holding exactly the current selection leaves the editor unchanged.
			if((cbList.SelectedItems?.Count??0)==(comboEditorItems?.Length??0)
				&&(comboEditorItems==null||comboEditorItems.All(a => cbList.SelectedItems.Cast<object>().Contains(a.Data))))
				return;
			// When the mapping is null, the editor gets an empty selection.
			cbList.SelectedItems=
				comboEditorItems?.Select(a => a.Data).Cast<object>().ToObservableOrDefault()
				??new ObservableCollection<object>();
		}

		[System.ComponentModel.Bindable(true)]
		public ObservableCollection<ItemSelectionVisual> SelectedItems
		{
			get { return (ObservableCollection<ItemSelectionVisual>)GetValue(SelectedItemsProperty); }
			set { SetValue(SelectedItemsProperty,value); }
		}

		public ItemsSelectionCombo()
		{
			InitializeComponent();
		}

		private void cbList_SelectionChanged(
			object sender,
			Infragistics.Controls.Editors.SelectionChangedEventArgs e)
		{
			// This assignment runs SelectedItemsPropertyChanged, while the Add and Remove calls
			// below do not.
			if(SelectedItems==null)
				SelectedItems=new ObservableCollection<ItemSelectionVisual>();
			try
			{
				foreach(var item in e.AddedItems)
				{
					if(!(item is ItemSelectionVisual itemSelectionVisual))
						continue;
					// The Contains check keeps a visual from being added twice.
					if(!SelectedItems.Contains(itemSelectionVisual))
						SelectedItems.Add(itemSelectionVisual);
				}
				foreach(var item in e.RemovedItems)
				{
					if(!(item is ItemSelectionVisual itemSelectionVisual))
						continue;
					if(SelectedItems.Contains(itemSelectionVisual))
						SelectedItems.Remove(itemSelectionVisual);
				}
			}
			catch
			{
				// ignored
			}
		}

		private void cbList_Loaded(object sender,RoutedEventArgs e)
		{
			try
			{
				// This local shadows the cbList field and uses the sender instead.
				var cbList = sender as XamComboEditor;
				if(SelectedItems==null)
					SelectedItems=new ObservableCollection<ItemSelectionVisual>();
				// The snapshot is taken before the editor is cleared, so the list to restore does
				// not depend on what the clearing does to SelectedItems through the selection
				// handler.
				var value = new ItemSelectionVisual[SelectedItems.Count];
				SelectedItems.CopyTo(value,0);
				cbList.SelectedItems.Clear();
				foreach(var item in value)
					cbList.SelectedItems.Add(item);
			}
			catch
			{
				// ignored
			}
		}
	}
}
