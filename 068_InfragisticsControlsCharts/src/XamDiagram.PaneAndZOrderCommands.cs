/*
 * Handles the diagram's redo, options pane and z-order routed commands as static handlers that
 * receive the XamDiagram as sender. Each Executed handler raises CommandExecuting, returns early
 * if a listener sets Cancel, does its work, then raises CommandExecuted. The options pane handlers
 * share the pane, its popup and the pane button held by View, so showing the pane hides the button
 * and closing it restores the button. The four z-order handlers reorder the shared _sortedItems
 * list, which they treat as running from back (index 0) to front (last index), and keep each
 * item's ZIndex in step with its new slot.
 */
using Infragistics.Collections;
using Infragistics.Controls.Charts.Primitives;
using Infragistics.Undo;
using Infragistics.Windows.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Infragistics.Controls.Charts
{
	public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged
	{
		#region Internal Members

		/// <summary>
		/// Redoes the last undone edit.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnRedoCommandExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control == null) return;

			DiagramCommandExecutingEventArgs args = new DiagramCommandExecutingEventArgs((RoutedCommand)e.Command, e.Parameter);

			control.RaiseCommandExecuting(args);

			if (args.Cancel)
			{
				return;
			}

			// Redo runs only when undo logging is active and no transaction is open; otherwise
			// nothing is redone, yet CommandExecuted is still raised below.
			if (control.IsUndoLoggingActive(true) && control.UndoManager.CurrentTransaction == null)
			{
				control.UndoManager.Redo(1);

			}

			DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs((RoutedCommand)e.Command, e.Parameter);
			control.RaiseCommandExecuted(executedArgs);

		}
		#endregion


		#region Command Executed
		private static void OnShowOptionsPaneCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control != null)
			{
				// The pane needs a selection to show and is not offered while a drag is in
				// progress.
				e.CanExecute = control.SelectedItems.Count > 0 && !control.EditHelper.IsDragging;
			}
		}

		private static void OnShowOptionsPaneCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control == null) return;

			var args = new DiagramCommandExecutingEventArgs((RoutedCommand)e.Command, e.Parameter);

			control.RaiseCommandExecuting(args);

			if (args.Cancel)
			{
				return;
			}

			// When the button is not already shown, it is made visible, positioned and laid out at
			// once so that ActualWidth below holds a measured width rather than a stale or zero
			// one.
			if (control.OptionsPaneVisibility != Visibility.Visible)
			{
				control.View.OptionsPaneButton.Visibility = Visibility.Visible;
				control.PositionOptionsPaneElement(control.View.OptionsPaneButton);
				control.View.OptionsPaneButton.UpdateLayout();
			}
			double width = control.View.OptionsPaneButton.ActualWidth;

			// The button is hidden while the pane is open, and the pane takes the button's canvas
			// position; the close handler shows the button again.
			control.View.OptionsPaneButton.Visibility = Visibility.Collapsed;

			Canvas.SetLeft(control.View.OptionsPane, Canvas.GetLeft(control.View.OptionsPaneButton));
			Canvas.SetTop(control.View.OptionsPane, Canvas.GetTop(control.View.OptionsPaneButton));

			// The pane binds to the current selection through a fresh data context, which the
			// close handler clears.
			DiagramOptionsPaneDataContext context = new DiagramOptionsPaneDataContext();
			context.Items = control.SelectedItems;
			control.View.OptionsPane.DataContext = context;
			bool dropRight = SystemParameters.IsMenuDropRightAligned;
			PlacementMode mode = PlacementMode.Right;

			// Left and Right are mirrored when the system aligns menus to drop right, e.g. Left
			// with right-aligned menus gives PlacementMode.Right; Auto and ReverseAuto ignore that
			// setting.
			switch (control.OptionsPanePlacement)
			{
				case DiagramOptionsPanePlacementMode.Left:
					mode = dropRight ? PlacementMode.Right : PlacementMode.Left;
					break;
				case DiagramOptionsPanePlacementMode.Right:
					mode = dropRight ? PlacementMode.Left : PlacementMode.Right;
					break;
				case DiagramOptionsPanePlacementMode.Auto:
					mode = PlacementMode.Right;
					break;
				case DiagramOptionsPanePlacementMode.ReverseAuto:
					mode = PlacementMode.Left;
					break;
			}

			control.View.OptionsPanePopup.Placement = mode;
			// The popup is shifted by the measured button width unless _placeOptionsPaneRight is
			// set, in which case no offset is applied.
			control.View.OptionsPanePopup.HorizontalOffset = control._placeOptionsPaneRight ? 0 : width;
			control.View.OptionsPanePopup.IsOpen = true;

			DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs((RoutedCommand)e.Command, e.Parameter);
			control.RaiseCommandExecuted(executedArgs);

		}

		private static void OnCloseOptionsPaneCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			// Closing is only offered while the popup exists and is open.
			if (control != null && control.View.OptionsPanePopup != null)
			{
				e.CanExecute = control.View.OptionsPanePopup.IsOpen;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		private static void OnCloseOptionsPaneCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control == null) return;

			DiagramCommandExecutingEventArgs args = new DiagramCommandExecutingEventArgs((RoutedCommand)e.Command, e.Parameter);

			control.RaiseCommandExecuting(args);

			if (args.Cancel)
			{
				return;
			}

			control.ShowOptionsPaneButton();

			control.View.OptionsPanePopup.IsOpen = false;
			// Clearing the data context drops the pane's binding to the selection that was set
			// when it was shown.
			control.View.OptionsPane.DataContext = null;

			DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs((RoutedCommand)e.Command, e.Parameter);
			control.RaiseCommandExecuted(executedArgs);
		}

		private static void OnBringForwardCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control != null)
			{
				// Needs a selection, at least two items in the ordering and at least one
				// unselected item to move past.
				e.CanExecute = control.SelectedItems.Count > 0 && control._sortedItems.Count > 1 && control.SelectedItems.Count < control.Items.Count;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		private static void OnBringForwardCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control == null) return;

			DiagramCommandExecutingEventArgs args = new DiagramCommandExecutingEventArgs((RoutedCommand)e.Command, e.Parameter);

			control.RaiseCommandExecuting(args);

			if (args.Cancel)
			{
				return;
			}

			// Selected items are taken front to back so each steps up before the one below it,
			// keeping their relative order; e.g. with order A,B,C,D and B,C selected, C swaps with
			// D, then B swaps with D, giving A,D,B,C.
			List<DiagramItem> itemsList = control.SelectedItems.OrderByDescending((i) => { return i.ZIndex; }).ToList();
			List<DiagramItem> skipped = new List<DiagramItem>();
			for (int i = 0; i < itemsList.Count; i++)
			{
				// Selected items already filling the topmost slots in order are collected as
				// skipped since they cannot move higher; at the first selected item out of place
				// the skipped ones are dropped and the rest each move one step.
				if (control._sortedItems[control._sortedItems.Count - 1 - i] != itemsList[i])
				{
					foreach (DiagramItem skippedItem in skipped)
					{
						itemsList.Remove(skippedItem);
					}
					foreach (DiagramItem selected in itemsList)
					{
						int index = control._sortedItems.IndexOf(selected);
						if (index != control._sortedItems.Count - 1)
						{
							int zIndex = selected.ZIndex;
							int zIndexNext = control._sortedItems[index + 1].ZIndex;
							DiagramItem temp = control._sortedItems[index];
							control._sortedItems[index] = control._sortedItems[index + 1];
							control._sortedItems[index + 1] = temp;
							// The two items trade ZIndex values as well as list slots, so list
							// order and ZIndex still agree after the swap.
							selected.ZIndex = zIndexNext;
							control._sortedItems[index].ZIndex = zIndex;

						}

					}

					// Only the first mismatch triggers the moves; if every selected item is
					// already at the top, the loop ends without changes.
					break;
				}
				else
				{
					skipped.Add(itemsList[i]);
				}
			}

			DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs((RoutedCommand)e.Command, e.Parameter);
			control.RaiseCommandExecuted(executedArgs);
		}

		private static void OnSendBackwardCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control != null)
			{
				e.CanExecute = control.SelectedItems.Count > 0 && control._sortedItems.Count > 1 && control.SelectedItems.Count < control.Items.Count;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		private static void OnSendBackwardCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control == null) return;

			DiagramCommandExecutingEventArgs args = new DiagramCommandExecutingEventArgs((RoutedCommand)e.Command, e.Parameter);

			control.RaiseCommandExecuting(args);

			if (args.Cancel)
			{
				return;
			}

			// Mirror of bring forward: selected items are taken back to front and compared with
			// the bottom slots, so the lowest moves down first; e.g. A,B,C,D with B,D selected
			// gives B,A,D,C.
			List<DiagramItem> itemsList = control.SelectedItems.OrderBy((i) => { return i.ZIndex; }).ToList();
			List<DiagramItem> skipped = new List<DiagramItem>();
			for (int i = 0; i < itemsList.Count; i++)
			{
				// Selected items already occupying the bottom slots in order are skipped because
				// they cannot move lower.
				if (control._sortedItems[i] != itemsList[i])
				{
					foreach (DiagramItem skippedItem in skipped)
					{
						itemsList.Remove(skippedItem);
					}
					foreach (DiagramItem selected in itemsList)
					{
						int index = control._sortedItems.IndexOf(selected);
						// An item already at index 0 keeps its slot and ZIndex.
						if (index != 0)
						{
							int zIndex = selected.ZIndex;
							int zIndexNext = control._sortedItems[index - 1].ZIndex;
							DiagramItem temp = control._sortedItems[index];
							control._sortedItems[index] = control._sortedItems[index - 1];
							control._sortedItems[index - 1] = temp;
							selected.ZIndex = zIndexNext;
							control._sortedItems[index].ZIndex = zIndex;

						}
					}

					break;
				}
				else
				{
					skipped.Add(itemsList[i]);
				}
			}



			DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs((RoutedCommand)e.Command, e.Parameter);
			control.RaiseCommandExecuted(executedArgs);
		}

		private static void OnBringToFrontCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control != null)
			{
				e.CanExecute = control.SelectedItems.Count > 0 && control._sortedItems.Count > 1 && control.SelectedItems.Count < control.Items.Count;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		private static void OnBringToFrontCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control == null) return;

			DiagramCommandExecutingEventArgs args = new DiagramCommandExecutingEventArgs((RoutedCommand)e.Command, e.Parameter);

			control.RaiseCommandExecuting(args);

			if (args.Cancel)
			{
				return;
			}

			// Selected items are taken in ascending ZIndex order, and nothing changes when they
			// already fill the last slots of the list in that same order.
			List<DiagramItem> itemsList = control.SelectedItems.OrderBy((i) => { return i.ZIndex; }).ToList();
			for (int i = 0; i < itemsList.Count; i++)
			{
				if (control._sortedItems[control._sortedItems.Count - itemsList.Count + i] != itemsList[i])
				{
					for (int j = 0; j < itemsList.Count; j++)
					{
						// Each item is removed and re-added at the end with a ZIndex one above the
						// current top, so the selection keeps its relative order; e.g. A1,B2,C3,D4
						// with A,C selected gives B2,C3,D4,A5 and then B2,D4,A5,C6.
						control._sortedItems.Remove(itemsList[j]);
						itemsList[j].ZIndex = control._sortedItems[control._sortedItems.Count - 1].ZIndex + 1;
						control._sortedItems.Add(itemsList[j]);
					}
					break;
				}
			}

			DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs((RoutedCommand)e.Command, e.Parameter);
			control.RaiseCommandExecuted(executedArgs);
		}

		private static void OnSendToBackCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control != null)
			{
				e.CanExecute = control.SelectedItems.Count > 0 && control._sortedItems.Count > 1 && control.SelectedItems.Count < control.Items.Count;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		private static void OnSendToBackCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			var control = sender as XamDiagram;
			if (control == null) return;

			var args = new DiagramCommandExecutingEventArgs((RoutedCommand)e.Command, e.Parameter);

			control.RaiseCommandExecuting(args);

			if (args.Cancel)
			{
				return;
			}

			// Selected items are taken in ascending ZIndex order, and nothing changes when they
			// already fill the first slots in that same order.
			List<DiagramItem> itemsList = control.SelectedItems.OrderBy((i) => { return i.ZIndex; }).ToList();
			for (int i = 0; i < itemsList.Count; i++)
			{
				if (control._sortedItems[i] != itemsList[i])
				{
					// Items are inserted at index 0 from the highest down, each taking a ZIndex
					// one below the current bottom, so relative order holds and ZIndex can go
					// below zero; e.g. A1,B2,C3,D4 with B,D selected gives B-1,D0,A1,C3.
					for (int j = itemsList.Count - 1; j >= 0; j--)
					{
						control._sortedItems.Remove(itemsList[j]);
						// The bottom ZIndex is read after the item is removed, so an item that was
						// itself at the bottom is measured against the next item rather than its
						// own value.
						int zIndex = control._sortedItems[0].ZIndex - 1;
						control._sortedItems.Insert(0, itemsList[j]);
						itemsList[j].ZIndex = zIndex;
					}
					break;
				}
			}

			DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs((RoutedCommand)e.Command, e.Parameter);
			control.RaiseCommandExecuted(executedArgs);
		}

		#endregion // Command Executed
	}
}
