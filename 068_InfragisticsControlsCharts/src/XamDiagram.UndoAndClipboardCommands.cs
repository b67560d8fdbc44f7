/*
 * Implements the diagram's undo logging helpers and its clipboard, delete, select-all, edit-mode
 * and undo/redo command handlers, along with options-pane placement, items-source rebuilding, and
 * overview-pane zoom and preview. Every command handler first raises a cancelable executing event
 * and returns at once if it is cancelled, then raises an executed event at its end. Cut, Paste and
 * Delete group their edits in a transaction from StartUndoTransaction and commit it only when one
 * was opened, while the Add* helpers log single changes only when IsUndoLoggingActive allows. Copy
 * and Cut fill CopiedItems and set IsCutCommandExecuted, which Paste reads to decide whether to
 * offset the clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;
using System.Windows.Threading;
using Infragistics.Themes;
using System.Windows.Media.Effects;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using Infragistics.Collections;
using System.Windows.Media;
using Infragistics.Undo;
using Infragistics.Windows;
namespace Infragistics.Controls.Charts {
    public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged {
        /// <summary>
        /// Logging is active only when the local suspend flag is off, IsUndoEnabled is true, an
        /// UndoManager exists and that manager is not suspended. If logging is inactive because
        /// undo is disabled and the argument is true, the history is also cleared. A mere
        /// suspension leaves the history in place.
        /// </summary>
        internal bool IsUndoLoggingActive(bool clearUndoHistoryIfInactive = true) { bool ok = !_suspendUndoLogging && IsUndoEnabled && UndoManager != null && !UndoManager.IsSuspended; if (!ok && clearUndoHistoryIfInactive && !IsUndoEnabled) { this.ClearUndoRedoHistory(true); }
 return ok; }
/// <summary>
/// Wraps a dependency property change in an undo unit and hands it to UndoManager, but only while
/// logging is active. Passing true means a call made while undo is disabled also wipes the history.
/// </summary>
internal void AddUndoPropertyChange(DependencyObject obj, DependencyPropertyChangedEventArgs args) { if (this.IsUndoLoggingActive(true)) { DiagramDependencyPropertyChangeUndoUnit undoUnit = new DiagramDependencyPropertyChangeUndoUnit(this, obj, args); this.UndoManager.AddChange(undoUnit); }
 }
/// <summary>
/// Same as the dependency-property overload, but for a plain property identified by name with
/// explicit old and new values.
/// </summary>
internal void AddUndoPropertyChange<TOwner, TProperty>(TOwner obj, string propertyName, TProperty oldValue, TProperty newValue) where TOwner : class { if (this.IsUndoLoggingActive(true)) { DiagramPropertyChangeUndoUnit<TOwner, TProperty> undoUnit = new DiagramPropertyChangeUndoUnit<TOwner, TProperty>(this, obj, propertyName, oldValue, newValue); this.UndoManager.AddChange(undoUnit); }
 }
/// <summary>
/// Logs a collection change described by the collection-changed event arguments.
/// </summary>
internal void AddUndoCollectionChange<TItem>(ICollection<TItem> items, NotifyCollectionChangedEventArgs args) { if (this.IsUndoLoggingActive(true)) { DiagramCollectionChangedUndoUnit<TItem> undoUnit = new DiagramCollectionChangedUndoUnit<TItem>(this, items, args); this.UndoManager.AddChange(undoUnit); }
 }
/// <summary>
/// Logs a collection change built from an explicit action, item array and index, for callers that
/// have no event arguments.
/// </summary>
internal void AddUndoCollectionChange<TItem>(ICollection<TItem> collection, NotifyCollectionChangedAction action, TItem[] items, int index) { if (this.IsUndoLoggingActive(true)) { DiagramCollectionChangedUndoUnit<TItem> undoUnit = new DiagramCollectionChangedUndoUnit<TItem>(this, collection, action, items, index); this.UndoManager.AddChange(undoUnit); }
 }
/// <summary>
/// Returns null when logging is inactive or while the manager is rolling back, so callers must
/// null-check the result before calling Commit.
/// </summary>
internal Infragistics.Undo.UndoTransaction StartUndoTransaction(string description, string detailedDescription) { if (this.IsUndoLoggingActive(true) && !this.UndoManager.IsPerformingRollback) { return this.UndoManager.StartTransaction(description, detailedDescription); }
 return null; }
        #region Business Logic Properties
        /// <summary>
        /// Copy is allowed only when something is selected and no drag is in progress. A sender
        /// that is not a XamDiagram disables the command.
        /// </summary>
        private static void OnCopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null) { e.CanExecute = diagram.SelectedItems.Count > 0 && !diagram.EditHelper.IsDragging; }
 else { e.CanExecute = false; }
 }
private static void OnCopyCommandExecuted(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 // Clearing the cut flag makes the next Paste offset its clones. CopiedItems is rebuilt with one
 // entry per selected item, in selection order.
 diagram.CopiedItems.Clear(); diagram.IsCutCommandExecuted = false; foreach (var item in diagram.SelectedItems) { diagram.CopyItem(item, false); }
 // Points each copied connection at the copies of its selected end nodes, found by the node's
 // position in SelectedItems. This relies on CopiedItems[i] being the copy of SelectedItems[i].
 // Example: selection [A, B, A→B] gives copies [A', B', c'], and c' is relinked to A' and B'.
 for (int i = 0; i < diagram.SelectedItems.Count; i++) { if (diagram.SelectedItems[i] is DiagramConnection) { DiagramConnection connection = diagram.SelectedItems[i] as DiagramConnection; DiagramConnection copiedConnection = diagram.CopiedItems[i] as DiagramConnection; if (connection.StartNode != null && connection.StartNode.IsSelected) { int index = diagram.SelectedItems.IndexOf(connection.StartNode); copiedConnection.StartNode = diagram.CopiedItems[index] as DiagramNode; }
 if (connection.EndNode != null && connection.EndNode.IsSelected) { int index = diagram.SelectedItems.IndexOf(connection.EndNode); copiedConnection.EndNode = diagram.CopiedItems[index] as DiagramNode; }
 }
}
 DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
/// <summary>
/// Paste is allowed only when CopiedItems is not empty and no drag is in progress.
/// </summary>
private static void OnPasteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null) { e.CanExecute = diagram.CopiedItems.Count > 0 && !diagram.EditHelper.IsDragging; }
 else { e.CanExecute = false; }
 }
private static void OnPasteCommandExecuted(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 // Copies that came from Copy are shifted by MinimumNodeSpacing on each paste, so repeated pastes
 // step away from the source instead of stacking. After a Cut, the flag is cleared on the last
 // item, so every item in that paste keeps its place.
 Infragistics.Undo.UndoTransaction undoTransaction = diagram.StartUndoTransaction(GetString("PasteAction"), GetString("PasteActionLongDescription")); diagram.SelectedItems.BeginSelectionChange(); diagram.SelectedItems.Clear(); for (int i = 0; i < diagram.CopiedItems.Count; i++) { if (!diagram.IsCutCommandExecuted) { diagram.CopiedItems[i].Move(MinimumNodeSpacing, MinimumNodeSpacing); }
 else if (i == diagram.CopiedItems.Count - 1) { diagram.IsCutCommandExecuted = false; }
 // Because the last entry of Items is selected right after AddDiagramItem, this relies on each
 // clone being appended at the end of Items.
 var diagramItem = diagram.CopiedItems[i].Clone(); diagram.AddDiagramItem(diagramItem); diagram.Items[diagram.Items.Count - 1].IsSelected = true; }
 // The pasted clones are the last CopiedItems.Count entries of Items, in CopiedItems order, so
 // copied item i maps to Items[itemsCount - CopiedItems.Count + i]. Example: 5 items plus 3 pasted
 // gives itemsCount 8, so clones sit at 5, 6 and 7. Each pasted connection is rewired to the
 // pasted clones of its copied end nodes.
 diagram.SelectedItems.EndSelectionChange(); int itemsCount = diagram.Items.Count; int connectionPoints = diagram.CopiedItems.Count; for (int i = 0; i < diagram.CopiedItems.Count; i++) { if (diagram.CopiedItems[i] is DiagramConnection) { DiagramConnection connection = diagram.CopiedItems[i] as DiagramConnection; DiagramConnection copiedConnection = diagram.Items[itemsCount - connectionPoints + i] as DiagramConnection; if (connection.StartNode != null && connection.StartNode.IsSelected) { int index = diagram.CopiedItems.IndexOf(connection.StartNode); copiedConnection.StartNode = diagram.Items[itemsCount - connectionPoints + index] as DiagramNode; }
 if (connection.EndNode != null && connection.EndNode.IsSelected) { int index = diagram.CopiedItems.IndexOf(connection.EndNode); copiedConnection.EndNode = diagram.Items[itemsCount - connectionPoints + index] as DiagramNode; }
 }
 // Lays out the stored copy, not the clone that was added to Items.
 diagram.CopiedItems[i].UpdateLayout(); }
 // The transaction is null when undo logging was inactive at the start.
 if (undoTransaction != null) { undoTransaction.Commit(); }
 DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
/// <summary>
/// Cut needs at least one selected item that may be deleted, and no drag in progress.
/// </summary>
private static void OnCutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null) { e.CanExecute = diagram.SelectedItems.Any(i => i.AllowDeleteResolved) && !diagram.EditHelper.IsDragging; }
 else { e.CanExecute = false; }
 }
private static void OnCutCommandExecuted(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 // Copies are taken from the last selected item back to the first, so CopiedItems holds the
 // selection in reverse order. Unlike Copy, Cut does not relink connection endpoints.
 Infragistics.Undo.UndoTransaction undoTransaction = diagram.StartUndoTransaction(GetString("CutAction"), GetString("CutActionLongDescription")); diagram.CopiedItems.Clear(); for (int i = diagram.SelectedItems.Count - 1; i >= 0; i--) { DiagramItem selectedDiagramItem = diagram.SelectedItems[i]; diagram.CopyItem(selectedDiagramItem, true); }
 // Deletable items are deselected before removal, while items that may not be deleted stay
 // selected. Walking backward keeps the lower indices valid if a removal also drops the item from
 // SelectedItems.
 diagram.SelectedItems.BeginSelectionChange(); for (int i = diagram.SelectedItems.Count - 1; i >= 0; i--) { DiagramItem selectedDiagramItem = diagram.SelectedItems[i]; if (selectedDiagramItem != null) { selectedDiagramItem.IsSelected = !selectedDiagramItem.AllowDeleteResolved; diagram.RemoveDiagramItem(selectedDiagramItem); }
 }
 // Setting this flag makes the next paste skip the offset for all of its items.
 diagram.SelectedItems.EndSelectionChange(); diagram.IsCutCommandExecuted = true; if (undoTransaction != null) { undoTransaction.Commit(); }
 DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
private static void OnDeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null) { e.CanExecute = diagram.SelectedItems.Any(i => i.AllowDeleteResolved) && !diagram.EditHelper.IsDragging; }
 else { e.CanExecute = false; }
 }
/// <summary>
/// Removes every selected item from last to first inside one batched selection change and one undo
/// transaction.
/// </summary>
private static void OnDeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 // With an items source, the local suspend flag makes IsUndoLoggingActive false during the
 // removals, so the Add* helpers log nothing. Because undo stays enabled, the history is not
 // cleared. The transaction was opened before the flag was set.
 Infragistics.Undo.UndoTransaction undoTransaction = diagram.StartUndoTransaction(GetString("DeleteAction"), GetString("DeleteActionLongDescription")); if (diagram._isUsingItemsSource) { diagram._suspendUndoLogging = true; }
 diagram.SelectedItems.BeginSelectionChange(); for (int i = diagram.SelectedItems.Count - 1; i >= 0; i--) { diagram.RemoveDiagramItem(diagram.SelectedItems[i]); }
 diagram.SelectedItems.EndSelectionChange(); if (diagram._isUsingItemsSource) { diagram._suspendUndoLogging = false; }
 if (undoTransaction != null) { undoTransaction.Commit(); }
 DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
/// <summary>
/// Because &amp;&amp; binds tighter than ||, this reads as (Multiple and at least one item) or
/// (Single and exactly one item), and in both cases no drag may be in progress.
/// </summary>
private static void OnSelectAllCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null) { e.CanExecute = ((diagram.SelectionMode == DiagramSelectionMode.Multiple && diagram.Items.Count > 0 || (diagram.SelectionMode == DiagramSelectionMode.Single && diagram.Items.Count == 1))) && !diagram.EditHelper.IsDragging; }
 else { e.CanExecute = false; }
 }
private static void OnSelectAllCommandExecuted(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 // Each item is selected inside one batch, so selection-change handling runs once at
 // EndSelectionChange.
 diagram.SelectedItems.BeginSelectionChange(); diagram.SelectedItems.Clear(); foreach (var item in diagram.Items) { diagram.SelectedItems.SelectItem(item, false); }
 diagram.SelectedItems.EndSelectionChange(); DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
/// <summary>
/// Entering edit mode needs exactly one selected item that allows editing, no item already being
/// edited and no drag in progress. When the sender is not a XamDiagram, CanExecute is left
/// untouched.
/// </summary>
private static void OnEnterEditModeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null) { e.CanExecute = diagram.SelectedItems.Count == 1 && diagram.EditedItem == null && !diagram.IsDragging && diagram.SelectedItems[0].AllowEditResolved; }
 }
private static void OnEnterEditModeCommandExecuted(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 // If BeginEdit refuses, the handler returns without raising the executed event.
 if (!diagram.SelectedItems[0].BeginEdit()) { return; }
 DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
private static void OnExitEditModeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null) { e.CanExecute = diagram.EditedItem != null; }
 }
private static void OnExitEditModeCommandExecuted(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 if (diagram.EditedItem != null) { diagram.EditedItem.EndEdit(); }
 DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
/// <summary>
/// Toggling is allowed to leave an active edit at any time, or to start one when exactly one item
/// is selected and nothing is being dragged.
/// </summary>
private static void OnToggleEditModeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null) { e.CanExecute = (diagram.SelectedItems.Count == 1 && !diagram.IsDragging) || diagram.EditedItem != null; }
 }
private static void OnToggleEditModeCommandExecuted(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 // Starts editing the first selected item when nothing is being edited, and ends the current edit
 // otherwise. A refused BeginEdit skips the executed event.
 if (diagram.EditedItem == null) { if (!diagram.SelectedItems[0].BeginEdit()) { return; }
 }
 else { diagram.EditedItem.EndEdit(); }
 DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
/// <summary>
/// CanExecute is set only while logging is active; it then requires something to undo and no drag
/// in progress.
/// </summary>
private static void OnUndoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null && diagram.IsUndoLoggingActive(true)) { e.CanExecute = diagram.UndoManager.CanUndo && !diagram.EditHelper.IsDragging; }
 }
private static void OnUndoCommandExecute(object sender, ExecutedRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram == null) { return; }
 DiagramCommandExecutingEventArgs executingArgs = new DiagramCommandExecutingEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuting(executingArgs); if (executingArgs.Cancel) { return; }
 // Undoes a single step, and only when no transaction is open. The executed event is raised even
 // when nothing was undone.
 if (diagram.IsUndoLoggingActive(true) && diagram.UndoManager.CurrentTransaction == null) { diagram.UndoManager.Undo(1); }
 DiagramCommandExecutedEventArgs executedArgs = new DiagramCommandExecutedEventArgs(e.Command, e.Parameter); diagram.RaiseCommandExecuted(executedArgs); }
/// <summary>
/// Mirrors the undo check, using CanRedo instead.
/// </summary>
private static void OnRedoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) { XamDiagram diagram = sender as XamDiagram; if (diagram != null && diagram.IsUndoLoggingActive(true)) { e.CanExecute = diagram.UndoManager.CanRedo && !diagram.EditHelper.IsDragging; }
 }
#endregion
internal void HideOptionsPaneButton() { View.OptionsPaneButton.Visibility = Visibility.Collapsed; }
/// <summary>
/// The button is shown only with a non-empty selection and a visible options pane, and it is
/// repositioned each time it appears.
/// </summary>
internal void ShowOptionsPaneButton() { if (SelectedItems.Count == 0 || OptionsPaneVisibility != Visibility.Visible) { return; }
 View.OptionsPaneButton.Visibility = Visibility.Visible; RepositionOptionsPane(); }
/// <summary>
/// This guard also keeps PositionOptionsPaneElement from indexing an empty selection.
/// </summary>
internal void RepositionOptionsPane() { if (SelectedItems.Count == 0 || OptionsPaneVisibility != Visibility.Visible) { return; }
 var element = View.OptionsPaneButton; PositionOptionsPaneElement(element); }
/// <summary>
/// Requires at least one selected item. The placement mode is resolved into _placeOptionsPaneRight:
/// Auto places the pane on the side opposite the system menu-drop alignment, and ReverseAuto places
/// it on the same side.
/// </summary>
private void PositionOptionsPaneElement(FrameworkElement element) { double top, left; var dropRightAligned = SystemParameters.IsMenuDropRightAligned;
   switch (OptionsPanePlacement) {
     case DiagramOptionsPanePlacementMode.Left: { 
         _placeOptionsPaneRight = false; break;
}
 
     case DiagramOptionsPanePlacementMode.Right: { 
         _placeOptionsPaneRight = true; break;
}
 
     case DiagramOptionsPanePlacementMode.Auto: { 
         _placeOptionsPaneRight = !dropRightAligned; break;
}
 
     case DiagramOptionsPanePlacementMode.ReverseAuto: { 
         _placeOptionsPaneRight = dropRightAligned; break;
}
 
}
 #region Compute Position
   // For a single connection, the top comes from the endpoint on the chosen side: the larger X
   // when placing right, the smaller X when placing left. When both X values are equal,
   // EndPosition is used either way.
   var connection = SelectedItems[0] as DiagramConnection; if (SelectedItems.Count == 1 && connection != null) { if (_placeOptionsPaneRight) { top = connection.StartPosition.X > connection.EndPosition.X ? connection.StartPosition.Y : connection.EndPosition.Y; }
 else { top = connection.StartPosition.X < connection.EndPosition.X ? connection.StartPosition.Y : connection.EndPosition.Y; }
 left = _placeOptionsPaneRight ? connection.Bounds.Right : connection.Bounds.Left; }
 else { var bounds = SelectedItems[0].Bounds; for (int i = 1; i < SelectedItems.Count; i++) { bounds = Rect.Union(bounds, SelectedItems[i].Bounds); }
 // For a multiple selection, the 5-unit gap and the 5-unit lift are applied in world coordinates
 // before conversion. Example: union Right 200, Top 100, placing right gives world (205, 95).
 // UpdateLayout refreshes ActualWidth before it is subtracted.
 left = _placeOptionsPaneRight ? bounds.Right : bounds.Left; top = bounds.Top; if (SelectedItems.Count > 1) { if (_placeOptionsPaneRight) { left += 5; }
 else { element.UpdateLayout(); left -= element.ActualWidth + 5; }
 top -= 5; }
 }
 // For a single selection, the 5-unit gap is applied after conversion, in viewport units. Only the
 // X coordinate is adjusted, and Y comes straight from the converted point.
 var point = WorldToViewport(new Point(left, top)); left = point.X; if (SelectedItems.Count == 1) { if (_placeOptionsPaneRight) { left += 5; }
 else { element.UpdateLayout(); left -= element.ActualWidth + 5; }
 }
 Canvas.SetLeft(element, left); Canvas.SetTop(element, point.Y);
 #endregion
 }
/// <summary>
/// Only relevant when an items source is used. Keeps the data-item lookup for nodes in step with
/// content changes by removing the old key and adding the new one.
/// </summary>
internal void DiagramItemContentChanged(DiagramItem diagramItem, object oldValue, object newValue) { if (!_isUsingItemsSource) { return; }
 var node = diagramItem as DiagramNode; if (node != null) { if (oldValue != null && _createdNodes.ContainsKey(oldValue)) { _createdNodes.Remove(oldValue); }
 if (newValue != null) { _createdNodes.Add(newValue, node); }
 }
 else { var connection = diagramItem as DiagramConnection; if (connection != null && (connection.Origin != ConnectionOrigin.Children && connection.Origin != ConnectionOrigin.ChildKeys)) { if (oldValue != null && _createdConnections.ContainsKey(oldValue)) { _createdConnections.Remove(oldValue); }
 if (newValue != null) { _createdConnections.Add(newValue, connection); }
 }
 }
 }
/// <summary>
/// Does nothing until the control is initialized.
/// </summary>
internal void InitializeItemsSource() { if (!IsInitialized) { return; }
 // The selected data items are copied before teardown so the selection can be restored once the
 // items are rebuilt.
 List<object> selectedItemsSource = null; if (SelectedDataItems != null) { selectedItemsSource = new List<object>(SelectedDataItems); }
 _itemsToAdd.Clear(); _itemsToRemove.Clear(); if (_rootNodesFastItemsSource != null) { _rootNodesFastItemsSource.Detach(); _rootNodesFastItemsSource = null; }
 if (_connectionsFastItemsSource != null) { _connectionsFastItemsSource.Detach(); _connectionsFastItemsSource = null; }
 // Detaches both fast item sources, clears every data-to-item map and the items, and removes any
 // connection point visuals.
 _nodeChildrenItemsSourcesForward.Clear(); _nodeChildrenItemsSourcesReverse.Clear(); _connectionPointCollections.Clear(); _createdNodes.Clear(); _createdConnections.Clear(); _createdConnectionPoints.Clear(); _nodeChildKeysCollectionsForward.Clear(); _nodeChildKeysCollectionsReverse.Clear(); _nodeContainingItemsSources.Clear(); this.InternalClearItems(); if (View != null && View.ConnectionPointsLayer != null) { View.ConnectionPointsLayer.Children.Clear(); }
 // Items becomes read-only exactly when ItemsSource or ConnectionsSource is set. Nodes are added
 // with a null parent first, then connections, so connection sources are processed after the node
 // map is filled.
 Items.IsReadOnly = false; _isUsingItemsSource = false; if (ItemsSource != null || ConnectionsSource != null) { Items.IsReadOnly = true; _isUsingItemsSource = true; if (ItemsSource != null) { AddNodeItemsSource(null, ItemsSource); }
 if (ConnectionsSource != null) { AddConnectionsSource(); }
 if (_pendingSelectedDataItemsOperation != null) { ProcessPendingSelectedDataItems(); }
 // Restoring the snapshot is skipped while a SelectedDataItems assignment is already in progress.
 IsArrangeDirty = true; if (selectedItemsSource != null && !_isSettingSelectedDataItems) { SetSelectedDataItemsExternal(selectedItemsSource.ToArray()); }
 }
 }
internal static string GetString(string name) { return GetString(name, null); }
/// <summary>
/// Looks up a resource string by name and formats it with args; the single-argument overload passes
/// null.
/// </summary>
internal static string GetString(string name, params object[] args) { return SR.GetString(name, args); }
/// <summary>
/// Paths are recomputed only after the control is loaded, and when line jumps are off only if
/// forced. Middle points are refreshed for every connection before collisions are recomputed across
/// all of them.
/// </summary>
internal void UpdateAllConnectionPaths(bool forceUpdate) { if (!IsLoaded || (ConnectionLineJumps == ConnectionLineJumps.None && !forceUpdate)) { return; }
 foreach (var connection in Items.OfType<DiagramConnection>()) { connection.UpdateMiddlePoints(); }
 UpdateCollisionsForAllConnections(); }
#region IOverviewPlusDetailControl Members
bool IOverviewPlusDetailControl.IsDirty { get; set; }
public void ZoomTo100() { ZoomLevel = 1.0; }
/// <summary>
/// Does nothing when either the viewport or the world rect is empty.
/// </summary>
public void ScaleToFit() { Rect viewport = ViewportRect; if (viewport.IsEmpty || WorldRect.IsEmpty) { return; }
 // Each dimension is grown to at least the viewport's size, with the world centered in the extra
 // space. Example: world X 0, width 100 and viewport width 300 give width 300 and left -100, so
 // the world spans 0..100 in the middle.
 Rect world = WorldRect; double width, height; double left = world.X; double top = world.Y; if (world.Width >= viewport.Width) { width = world.Width; }
 else { width = viewport.Width; left += (world.Width - width) / 2; }
 if (world.Height >= viewport.Height) { height = world.Height; }
 else { height = viewport.Height; top += (world.Height - height) / 2; }
 // A set _initialZoomLevel overrides the zoom that fitting produced.
 Rect rect = new Rect(left, top, width, height); WindowRect = Adjust(rect, AdjustmentPriority.Worst); if (!double.IsNaN(_initialZoomLevel)) { ZoomLevel = _initialZoomLevel; }
 }
public string ZoomLevelDisplayText { get { return _zoomLevelDisplayText; }
 // PropertyChanged is raised only when the text actually changes.
 private set { if (ZoomLevelDisplayText != value) { _zoomLevelDisplayText = value; this.OnPropertyChanged(new PropertyChangedEventArgs(ZoomLevelDisplayTextPropertyName)); }
 }
}
/// <summary>
/// The preview rectangle is added once. The visual host is made visible while the VisualBrush is
/// created, and its previous visibility is restored afterwards.
/// </summary>
public void RenderPreview() { if (!NavigationPane.PreviewCanvas.Children.Contains(_rectangle)) { NavigationPane.PreviewCanvas.Children.Add(_rectangle); var currentVisibility = View.VisualHost.Visibility; View.VisualHost.Visibility = Visibility.Visible; VisualBrush vb = new VisualBrush(View.VisualHost); _rectangle.Fill = vb; View.VisualHost.Visibility = currentVisibility; }
 // The rectangle is sized to the preview canvas only when both dimensions are set, truncated to
 // whole numbers (150.7 becomes 150).
 if (!double.IsNaN(NavigationPane.PreviewCanvas.Width) && !double.IsNaN(NavigationPane.PreviewCanvas.Height)) { int width = (int)NavigationPane.PreviewCanvas.Width; int height = (int)NavigationPane.PreviewCanvas.Height; _rectangle.Width = width; _rectangle.Height = height; }
 }
/// <summary>
/// Always reports Both, and setting the value throws NotSupportedException.
/// </summary>
InteractionState IOverviewPlusDetailControl.DefaultInteraction { get { return InteractionState.Both; }
 set { throw new NotSupportedException(); }
}
#endregion
/// <summary>
/// Both the changing and changed handlers copy the thumbnail's rect into WindowRect, so the diagram
/// follows the thumbnail while it is being dragged, not just when the drag ends.
/// </summary>
void Thumbnail_WindowRectChanging(object sender, PropertyChangedEventArgs<Rect> e) { WindowRect = e.NewValue; }
void Thumbnail_WindowRectChanged(object sender, PropertyChangedEventArgs<Rect> e) { WindowRect = e.NewValue; }
#region MinimumZoomLevel
    /// <summary> /// Returns or sets the value of the <see cref="MinimumZoomLevel"/> dependency property /// </summary>
     public double MinimumZoomLevel { get { return (double)this.GetValue(XamDiagram.MinimumZoomLevelProperty); }
 set { this.SetValue(XamDiagram.MinimumZoomLevelProperty, value); }
 
}
    private static void OnMinimumZoomLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((XamDiagram)d).OnMinimumZoomLevelChanged((double)e.OldValue, (double)e.NewValue); }

/// <summary>
/// Called when the value of the <see cref="MinimumZoomLevel"/> property gets changed
/// </summary>
/// <param name="oldValue">Old value of the property</param>
/// <param name="newValue">New value of the property</param> 
protected virtual void OnMinimumZoomLevelChanged(double oldValue, double newValue) { ZoomLevel = ZoomLevel; }
#endregion // MinimumZoomLevel
#region MaximimZoomLevel
    /// <summary> /// Returns or sets the value of the <see cref="MaximumZoomLevel"/> dependency property /// </summary>
     public double MaximumZoomLevel { get { return (double)this.GetValue(XamDiagram.MaximumZoomLevelProperty); }
 set { this.SetValue(XamDiagram.MaximumZoomLevelProperty, value); }
 
}
    private static void OnMaximumZoomLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((XamDiagram)d).OnMaximumZoomLevelChanged((double)e.OldValue, (double)e.NewValue); }

/// <summary>
/// Called when the value of the <see cref="MaximumZoomLevel"/> property gets changed
/// </summary>
/// <param name="oldValue">Old value of the property</param>
/// <param name="newValue">New value of the property</param> 
protected virtual void OnMaximumZoomLevelChanged(double oldValue, double newValue) { ZoomLevel = ZoomLevel; }
#endregion // MaximumZoomLevel

#region INotifyPropertyChanged Members
public event PropertyChangedEventHandler PropertyChanged;
/// <summary>
/// Raises the PropertyChanged event
/// </summary>
protected void OnPropertyChanged(PropertyChangedEventArgs e) {
 if (this.PropertyChanged != null) { this.PropertyChanged(this, e); }
 }
#endregion
}
}
