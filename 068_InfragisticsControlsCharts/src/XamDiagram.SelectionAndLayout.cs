#region Using directives

using System.Collections.Specialized;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Collections.Generic;

using System.Linq;
using System.Collections;
using Infragistics.Controls.Charts;
using Infragistics.Controls.Charts.Primitives;
using Infragistics.Undo;
using System.Windows.Threading;
using Infragistics.Controls.Editors;
using Infragistics.Collections;

#endregion // Using directives

namespace Infragistics.Controls.Charts
{
	#region XamDiagram

	public partial class XamDiagram : Control, IOverviewPlusDetailControl, INotifyPropertyChanged
	{
		#region Methods

		#region Public Methods

		#region Internal Methods

		#region SelectDiagramItem

		/// <summary>
		/// Selects diagram item by adding to selected items.
		/// </summary>
		/// <param name="diagramItem">Item to add to the selection.</param>
		/// <param name="isSetFromCode">Hint about who initiated the selection.</param>
		protected internal void SelectDiagramItem( DiagramItem diagramItem, bool isSetFromCode = false )
		{
			bool isControlDown = ( Keyboard.Modifiers & ModifierKeys.Control ) == ModifierKeys.Control;
			bool isShiftDown = ( Keyboard.Modifiers & ModifierKeys.Shift ) == ModifierKeys.Shift;

			DiagramSelectionMode selectionMode = this.SelectionMode;
			SelectedDiagramItemCollection selectedItems = this.SelectedItems;
			List<DiagramItem> selectedItemsList = selectedItems.ToList( );

			if ( isSetFromCode )
			{
				// A selection made from code bypasses the keyboard modifiers and selection mode
				// entirely.
				selectedItems.SelectItem( diagramItem, false );
				return;
			}


			if ( DiagramSelectionMode.Single == selectionMode )
			{
				DiagramItem firstSelectedItem = null;
				if ( 0 != this.SelectedItems.Count )
					firstSelectedItem = this.SelectedItems[0];

				// In single mode, clicking the already selected item does nothing, but Ctrl+click
				// clears the selection instead.
				if ( firstSelectedItem == diagramItem )
				{
					if ( isControlDown )
					{
						selectedItems.Clear( );
					}
					return;
				}

				// The clear and the add happen inside one selection change, so listeners see a
				// single change instead of an empty selection in between.
				this.SelectedItems.BeginSelectionChange( );

				selectedItems.Clear( );
				selectedItems.SelectItem( diagramItem, false );

				this.SelectedItems.EndSelectionChange( );
				return;
			}


			if ( DiagramSelectionMode.Multiple == selectionMode )
			{
				// With Shift or Ctrl held, clicking toggles the item: a selected item is removed
				// silently, and an unselected one is added to the selection.
				if ( isShiftDown || isControlDown )
				{
					if( selectedItems.Contains( diagramItem ) )
					{
						int index = selectedItems.IndexOf( diagramItem );
						selectedItems.InternalRemoveItemSilently( index );

						return;
					}

					selectedItems.SelectItem( diagramItem, false );
				}
				else
				{
					// A plain click on the only selected item returns early to avoid a redundant
					// clear and reselect.
					if ( 1 == selectedItems.Count && this.SelectedItems[0] == diagramItem )
						return;

					this.SelectedItems.BeginSelectionChange( );

					selectedItems.Clear( );
					selectedItems.SelectItem( diagramItem, false );

					this.SelectedItems.EndSelectionChange( );
				}
			}
		}


		#endregion // SelectDiagramItem

		#region UnselectDiagramItem

		/// <summary>
		/// Removes the item from the selection.
		/// </summary>
		/// <param name="diagramItem">Item to remove from the selection.</param>
		protected internal void UnselectDiagramItem(DiagramItem diagramItem)
		{
			if (this.SelectedItems.Contains(diagramItem))
				this.SelectedItems.Remove(diagramItem);
		}

		#endregion // UnselectDiagramItem

		#endregion // Internal Methods

		#endregion // Public Methods

		#region Private Methods

		#region ExportHandlesLayerVisualData

		private VisualData.DiagramHandlesLayer ExportHandlesLayerVisualData()
		{
			VisualData.DiagramHandlesLayer result = new VisualData.DiagramHandlesLayer();

			foreach (var o in View.HandlesLayer.Children)
			{
				// The handles layer holds a single bounding Rectangle. Every other child is
				// treated as a DiagramResizeHandleBase.
				if (o is Rectangle)
				{
					var rect = o as Shape;

					var rectVD = new RectangleVisualData();

					rectVD.Width = rect.ActualWidth;
					rectVD.Height = rect.ActualHeight;
					rectVD.Appearance.CanvasLeft = Canvas.GetLeft(rect);
					rectVD.Appearance.CanvasTop = Canvas.GetTop(rect);
					rectVD.Appearance.Stroke = Infragistics.AppearanceHelper.FromBrush(rect.Stroke);
					rectVD.Appearance.StrokeExtended = Infragistics.AppearanceHelper.FromBrushExtended(rect.Stroke);
					rectVD.Appearance.StrokeThickness = rect.StrokeThickness;
					result.ResizeRectangle = rectVD;

					continue;
				}

				result.Handles.Add((o as DiagramResizeHandleBase).ExportVisualData());
			}

			return result;
		}

		#endregion //ExportHandlesLayerVisualData

		#region ExportMainGridVisualData

		private VisualData.DiagramMainGridVisualData ExportMainGridVisualData()
		{
			VisualData.DiagramMainGridVisualData diagramMainGridVisualData = new VisualData.DiagramMainGridVisualData();
			TransformGroup transformGroup = View.MainGrid.RenderTransform as TransformGroup;
			// This assumes the MainGrid transform is the group built by ApplyPanZoomTransform,
			// with translate at index 0 and scale at index 1.
			TranslateTransform translateTransform = (TranslateTransform)transformGroup.Children[0];
			ScaleTransform scaleTransform = (ScaleTransform)transformGroup.Children[1];
			diagramMainGridVisualData.X = translateTransform.X;
			diagramMainGridVisualData.Y = translateTransform.Y;
			diagramMainGridVisualData.ScaleX = scaleTransform.ScaleX;
			diagramMainGridVisualData.ScaleY = scaleTransform.ScaleY;

			return diagramMainGridVisualData;
		}

		#endregion // ExportMainGridVisualData



		#region ExportConnectionPointsLayerVisualData

		private VisualData.DiagramConnectionPointsLayerVisualData ExportConnectionPointsLayerVisualData()
		{
			VisualData.DiagramConnectionPointsLayerVisualData result = new VisualData.DiagramConnectionPointsLayerVisualData();

			foreach (var o in View.ConnectionPointsLayer.Children)
			{
				result.ConnectionPointPresenters.Add(((DiagramConnectionPointPresenter)o).ExportVisualData());
			}

			return result;
		}

		#endregion //ExportConnectionPointsLayerVisualData	
    
        #region ItemsCollectionChanged

		//
        //This method manages the addition, removal of, and diagram observation of the DiagramItems
		//
        private void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Wrap the changes in an undo transaction
            UndoTransaction transaction = null;

			// Don't save information about changes in items source mode or for reset actions.
            if ( !_isUsingItemsSource && e.Action != NotifyCollectionChangedAction.Reset )
            {
                string actionText = string.Empty;
                string actionDescription = string.Empty;

                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        actionText = GetString("AddAction");
                        actionDescription = GetString("AddActionLongDescription");
                        break; 
                    
                    case NotifyCollectionChangedAction.Remove:
                        actionText = GetString("DeleteAction");
                        actionDescription = GetString("DeleteActionLongDescription");
                        break;
                    
                    case NotifyCollectionChangedAction.Replace:
                        actionText = GetString("ReplaceAction");
                        actionDescription = GetString("ReplaceActionLongDescription");
                        break;

                    case NotifyCollectionChangedAction.Move:
                        actionText = GetString("MoveAction");
                        actionDescription = GetString("MoveActionLongDescription");
                        break;                       
                }

                transaction = this.StartUndoTransaction(actionText, actionDescription);
                this.AddUndoCollectionChange(this._items, e);
            }

            if ( e.Action == NotifyCollectionChangedAction.Add ||
                 e.Action == NotifyCollectionChangedAction.Replace)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    DiagramItem newItem = (DiagramItem)e.NewItems[i];

                    if (newItem != null)
                    {
                        newItem.Diagram = this;
                        _itemsToAdd.Add(newItem);

                        // Also add the newly added item at the right index in the _sortedItems collection.
                        // 
                        if ( DependencyPropertyHelper.GetValueSource( newItem, DiagramItem.ZIndexProperty ).BaseValueSource
                            != BaseValueSource.Default )
                        {
                            _sortedItems.Add( newItem );

                            // OrderBy is a stable sort, so items with equal ZIndex keep their
                            // insertion order.
                            _sortedItems = _sortedItems.OrderBy( it => it.ZIndex ).ToList( );
                        }
                        else if ( e.NewStartingIndex >= _sortedItems.Count )
                        {
                            // Newly added nodes and connections need to have z-index values assigned in addition to being added in _sortedItems collection. 

                            if ( 0 == _sortedItems.Count )
                            {
                                newItem.SetCurrentValue( DiagramItem.ZIndexProperty, 0 );
                                
                                // In some instances setting the ZIndex attached property does not propagate up to our canvas...
                                // So explicitly set the Panel.ZIndex as well.
                                newItem.SetCurrentValue(Panel.ZIndexProperty, 0);
                            }
                            else
                            {
                                // Appended items go one above the current topmost sorted item. For
                                // example, if the last sorted ZIndex is 7, the new item gets 8,
                                // which keeps _sortedItems ordered without a re-sort.
                                newItem.SetCurrentValue( DiagramItem.ZIndexProperty, _sortedItems[ _sortedItems.Count - 1 ].ZIndex + 1 ); 
                            }

                            _sortedItems.Add(newItem);
                        }
                        else
                        {
							if (e.NewStartingIndex > 0)
							{
								// An item inserted at a middle index takes the same ZIndex as the
								// item just before it. The later OrderBy then places it among
								// equal ZIndex values in the order they were added.
								newItem.SetCurrentValue(DiagramItem.ZIndexProperty, this.Items[e.NewStartingIndex - 1].ZIndex);
							}
							else
							{
								// An item inserted at index 0 (not appended) takes one less than
								// the ZIndex of the item now at index 1, so it draws below the
								// former first item. This reads Items[1], so it relies on the
								// collection already holding at least two items.
								newItem.SetCurrentValue(DiagramItem.ZIndexProperty, this.Items[1].ZIndex - 1);
							}
       
                            _sortedItems.Add( newItem );

                            _sortedItems = _sortedItems.OrderBy( it => it.ZIndex ).ToList( );
                        }
                    }
                }
            }

            if ( e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach ( object removedItem in e.OldItems )
                {
                    if (removedItem != null)
                    {
                        DiagramItem item = (DiagramItem)removedItem;

                        // notify removal
                        item.IsSelected = false;
                        item.HideConnectionPointPresenters();
						if (item.IsInEditMode)
							this.EditedItem = null; 
                        item.Unregister();

                        _itemsToRemove.Add(item);
                        _presentersToRemove.Add(item);

                        //remove the item from the add collection in case the removed item was not rendered
                        _itemsToAdd.Remove(item);

                        _sortedItems.Remove( item );
                    }
                }
            }
				
			// On reset the various structures need to be cleaned up.
			//
			if ( e.Action == NotifyCollectionChangedAction.Reset )
			{
                this.ClearRegisteredItems();
					
				this.BoundsManager = null;

				if ( 0 < this.SelectedItems.Count )
				{
                    this.EditedItem = null; 
					this.SelectedItems.Clear( );
				}

				// On reset with an empty collection, every rendered presenter is queued for
				// removal. Otherwise every current item is re-queued for adding, and presenters
				// are rebuilt on the next render.
				if ( 0 == this.Items.Count )
				{
					foreach (DiagramItem item in this._presenterItems)
					{
						item.HideConnectionPointPresenters();
						this._presentersToRemove.Add(item);
					}
				}
				else
				{
					foreach (DiagramItem item in this.Items)
					{
						item.Diagram = this;
                        this._itemsToAdd.Add(item);
					}
				}
				
				// _sortedItems is emptied after the re-queue, so stacking order is rebuilt from
				// scratch when items are added again.
				if ( null != _sortedItems )
					_sortedItems.Clear( );
			}

			//make sure we refresh the next render
            this.IsRenderDirty = true;

			// When an item/presenter is added or removed the bounds of the children change,
			// which requires a re-arrange.
			//
			this.View.ScheduleArrange( );

			// Commit the transaction if one was started
			if (transaction != null)
				transaction.Commit();
        }
        #endregion //ItemsCollectionChanged
        
		#region SelectedDiagramItemsCollectionChanged

		// Update the handles whenever the selection changes.
		//
        private void SelectedDiagramItemsCollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
            UpdateHandles( );

            //display option pane button
            if (this.View.OptionsPaneButton != null)
            {
                if ( 0 < this.SelectedItems.Count)
                    this.ShowOptionsPaneButton();
                else
                {
                    //hide the option button when there are no items selected so the user can't activate it
                    this.View.OptionsPaneButton.Visibility = Visibility.Collapsed;
                    //close the option pane if opened
                    this.View.OptionsPanePopup.IsOpen = false;
                }
            }
			
		}

		#endregion // SelectedDiagramItemsCollectionChanged

		#region UpdateHandles

		internal void UpdateHandles( )
		{
			if (null != View.HandlesLayer)
			{
                HandlesManager.RemoveAllHandles(View.HandlesLayer);
			
				List<DiagramItem> selectedOnes = _selectedItems.ToList();
				int count = selectedOnes.Count;

                // One selected node gets resize handles and one selected connection gets
                // connection handles. Several selected items share a single bounding rectangle.
                if (1 == count)
                {
                    if (selectedOnes[0] is DiagramNode)
                    {
                        HandlesManager.AddResizeHandles(selectedOnes[0], View.HandlesLayer);
                    }
                    else if (selectedOnes[0] is DiagramConnection)
                    {
                        HandlesManager.AddConnectionResizeHandles(selectedOnes[0], View.HandlesLayer);
                    }
                }
                else if ( 1 <= count )
                {
                    HandlesManager.AddBoundingRectangle(selectedOnes, View.HandlesLayer);
                }
			}
		}

		#endregion // UpdateHandles

		#region Update ConnectionPointPresenters
		private void UpdateConnectionPointPresenters()
		{
            IEnumerable<DiagramItem> nodes;
			
            // In non-Auto modes, only the nodes near the pointer are refreshed. In Auto mode every
            // item shows presenters, so all are updated.
            if ((ConnectionPointsDisplayMode != DiagramConnectionPointsDisplayMode.Auto))
            {
                //Only update the diagram items that should be showing presenters, i.e. the
                //diagram nodes closest to the mouse position.
                nodes = _nodesCloseToMousePoint;
            }
			else //auto
			{
            	nodes = this.Items;
			}
            

            foreach (DiagramItem item in nodes)
            {
                item.UpdateConnectionPointPresenters();
            }
			
            base.InvalidateArrange();
		}

		#endregion //Update ConnectionPointPresenters

		#region ShowConnectionPointPresenters

		private void ShowConnectionPointPresenters()
		{
			if (ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.Auto)
			{
                foreach (DiagramItem item in this.Items)
				{
					item.ShowConnectionPointPresenters();
				}
			}
		}

		#endregion //ShowConnectionPointPresenters

		#region HideConnectionPointPresenters

		private void HideConnectionPointPresenters()
		{
			// For some display modes we are only showing presenters on the node
			// the mouse is closest to. We need to hide them here
			foreach (DiagramNode diagramNode in _nodesCloseToMousePoint)
			{
				diagramNode.HideConnectionPointPresenters();
			}

			// The cache is reset so the next pointer update does not hide the same nodes again.
			_nodesCloseToMousePoint = Enumerable.Empty<DiagramNode>();
		}

		#endregion //HideConnectionPointPresenters

		#region UpdateConnectionPointPresentersForMousePoint
		private void UpdateConnectionPointPresentersForMousePoint(Point point)
		{
			// In auto mode the presenters are shown on all nodes so we can abort this method.
			if (ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.Auto)
				return;

			// translate the viewport point to world coordinates
			Point worldPoint = ViewportToWorld(point);

			// crate a mouse rect around that point
			Rect mouseRect = GetInflatedRectFromPoint(worldPoint, MinimumConnectionPointsHighlightDistance);

			// get a list of nodes from among the diagram items whose bounds intersects the mouse rect
			var nodesCloseToMousePoint = from n in Items.OfType<DiagramNode>() let nodeBounds = n.Bounds where nodeBounds.IntersectsWith(mouseRect) select n;

			// if any nodes in the old list aren't in the new list tell them to hide their presenters
			foreach (DiagramNode diagramNode in _nodesCloseToMousePoint)
			{
				// While an item is being edited, all cached nodes are hidden, even those still
				// near the pointer.
				if (this.EditedItem != null || !nodesCloseToMousePoint.Contains(diagramNode))
					diagramNode.HideConnectionPointPresenters();
			}

			// if we are in a mouseOver mode AND 
			// we are using the connector tool AND
			// we are not editing an item
			// tell each item to show their presenters
			if ((this.DefaultDragInteraction != DiagramDragInteraction.None) &&
				(this.ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.MouseOver ||
				(this.ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.Auto && this.Tool == DiagramTool.Connector)) &&
				this.EditedItem == null)
			{
				foreach (DiagramNode diagramNode in nodesCloseToMousePoint)
				{
					diagramNode.ShowConnectionPointPresenters();
				}
			}

			// cache the ones we are showing
			_nodesCloseToMousePoint = nodesCloseToMousePoint.ToList();
		}
		#endregion //UpdateConnectionPointPresentersForMousePoint

		#region InitializeLayout
		private void InitializeLayout( )
		{			
			_rectangle = new Rectangle();
			
			// Check if the NavigationPane exists first so we can unhook from its events
			if(this.NavigationPane != null)
			{	
				// set SurfaceViewer to null first
				this.NavigationPane.SurfaceViewer = null;

				this.NavigationPane.WindowChanging -= new EventHandler<PropertyChangedEventArgs<Rect>>(this.Thumbnail_WindowRectChanging);
				this.NavigationPane.WindowChanged -= new EventHandler<PropertyChangedEventArgs<Rect>>(this.Thumbnail_WindowRectChanged);
			}

			this.NavigationPane = this.GetTemplateChild(ThumbnailName) as XamOverviewPlusDetailPane;

			// Check if we got a pane before trying to hook up event handlers
			if (this.NavigationPane != null)
			{
				this.NavigationPane.SurfaceViewer = this;

				this.NavigationPane.WindowChanging += new EventHandler<PropertyChangedEventArgs<Rect>>(this.Thumbnail_WindowRectChanging);
				this.NavigationPane.WindowChanged += new EventHandler<PropertyChangedEventArgs<Rect>>(this.Thumbnail_WindowRectChanged);
			}
			
			Panel drawingPanel = this.View.DrawingPanel;

			if (drawingPanel != null)
				SetControl(drawingPanel, this);

			if (this.View.MainGrid != null)
			{
				ApplyPanZoomTransform(View.MainGrid);
				
				if (_helperPanel == null)
				{
					_helperPanel = new Grid();
					View.MainGrid.Children.Add(_helperPanel);
					
					_helperPanel.Width = 0;
					_helperPanel.Height = 0;
					_helperPanel.IsHitTestVisible = false;
					// The helper panel has zero size, no hit testing and a clip, and is moved far
					// off-screen. It only gives the definitions and layout a place in the element
					// tree without showing anything.
					_helperPanel.RenderTransform = new TranslateTransform { X = -1000, Y = -1000 };
					_helperPanel.Clip = new RectangleGeometry();
				}

				PresentationUtilities.ReparentElement( View.MainGrid, _helperPanel, true );

				// Add the definitions to the element hierarchy so it can pick up 
				// resources declared on the diagram itself.
				//
				foreach (NodeDefinition nodeDefinition in NodeDefinitions)
					PresentationUtilities.ReparentElement( _helperPanel, nodeDefinition, true );

				foreach (ConnectionDefinitionBase connectionDefinition in ConnectionDefinitions)
					PresentationUtilities.ReparentElement( _helperPanel, connectionDefinition, true );

				foreach (ConnectionPointDefinition connectionPointDefinition in ConnectionPointDefinitions)
					PresentationUtilities.ReparentElement( _helperPanel, connectionPointDefinition, true );

				FrameworkElement layoutFE = this.Layout as FrameworkElement;
				if ( null != layoutFE )
					PresentationUtilities.ReparentElement( _helperPanel, layoutFE, true );
			}
			
			if (View.PreviewPath != null)
			{
				// The preview path expects a group of exactly two rectangle geometries.
				GeometryGroup combinedGeometry = new GeometryGroup();
				combinedGeometry.Children.Add(new RectangleGeometry());
				combinedGeometry.Children.Add(new RectangleGeometry());
				View.PreviewPath.Data = combinedGeometry;
			}

            // handling MouseLeftButtonDown event - prevent it from bubbling out to the preview area
            if (View.OptionsPanePopup != null)
			{
            	View.OptionsPanePopup.MouseLeftButtonDown += OptionsPanePopupMouseLeftButtonDown;
				View.OptionsPanePopup.Opened += OptionsPanePopup_Opened;
				View.OptionsPanePopup.Closed += OptionsPanePopup_Closed;
			}

			UpdateNavigators( );

			// Call UpdateHandles here to draw handles at the time the control is initalized.
			//
			UpdateHandles( );
		}
        
        // handling MouseLeftButtonDown event - prevent it from bubbling out to the preview area
        private void OptionsPanePopupMouseLeftButtonDown (object o, MouseButtonEventArgs args)
        {
            args.Handled = true;
        }

        private void OptionsPanePopup_Opened(object sender, EventArgs e)
        {
            // Every edit made while the options pane is open is grouped into one undo transaction.
            // That transaction is committed when the pane closes.
            _optionsPaneTransaction =  this.StartUndoTransaction( GetString( "OptionsPaneEditItemsAction" ), GetString( "OptionsPaneEditItemsActionLongDescription" ) );
        }

        private void OptionsPanePopup_Closed(object sender, EventArgs e)
        {
            if (_optionsPaneTransaction != null)
            {
                _optionsPaneTransaction.Commit();
                _optionsPaneTransaction = null;
            }				

            //reset the options button visibility on close.
            if (this.SelectedItems.Count > 0)
                this.ShowOptionsPaneButton();

            this.Focus();
            
        }

		#endregion // InitializeLayout

		#region MeasureAndArrangeNodes

		private void MeasureAndArrangeNodes( )
		{
			IEnumerable<DiagramNode> nodes = from i in this.Items
											 let node = i as DiagramNode
											 where null != node
											 select node;

			this.MeasureNodes( nodes );

			// Every node is measured, but arranging runs only when the layout has been marked
			// dirty.
			if ( this.IsArrangeDirty )
				this.ArrangeNodes( nodes );

			// Clear the _itemsToAdd list so that the next run will only arrange
			// the newly added nodes.
			// 
			_itemsToAdd.Clear( );
		}

		private void ArrangeNodes( IEnumerable<DiagramNode> nodes )
		{
			// Wrap the arrange call in an undo transaction in case any of 
			// the node properties are changed by one of the layouts.
			//
			NodesManager nodesManager = new NodesManager( nodes, this.Layout );

			UndoTransaction transaction = this.StartUndoTransaction( GetString( "RefreshLayoutAction" ), GetString( "RefreshLayoutActionLongDescription" ) );
			nodesManager.ArrangeNodes( );

			if ( transaction != null )
				transaction.Commit( );

			this.IsArrangeDirty = false;
		}

		#endregion // MeasureAndArrangeNodes	
    
        #region AddPreviewItemInZIndex

		private void AddPreviewItemInZIndex( DiagramItem diagramItem, int? index = null )
		{
			if (null != View.VisualHost)
			{
				if ( null == index )
				{
					// When no draw index is given, the position is the item's place among the
					// sorted items that are in view, counting the item itself. This keeps preview
					// order matching ZIndex.
					List<DiagramItem> sortedPreviewItems = this._sortedItems.Where( i => i.IsInView || i == diagramItem ).ToList( );
					index = sortedPreviewItems.IndexOf( diagramItem );
				}
				
				View.VisualHost.Children.Remove( diagramItem.VisualPresenter );

				if ( null != index )
				{
					// An index of -1 or one past the current children is appended instead of
					// inserted, which avoids an out-of-range insert.
					if ( ( -1 == index ) || ( View.VisualHost.Children.Count <= index ) )
						View.VisualHost.Children.Add( diagramItem.VisualPresenter );
					else
						View.VisualHost.Children.Insert( index.Value, diagramItem.VisualPresenter );
				}
			}
		}

        #endregion //AddPreviewItemInZIndex

        #region MeasureNodes

        private void MeasureNodes( IEnumerable<DiagramNode> nodes )
		{
			Size infiniteSize = new Size( double.PositiveInfinity, double.PositiveInfinity );
			foreach (DiagramNode node in nodes)
			{
				node.Measure(infiniteSize);

				// Set the new bounds of the node itself. These values may be overridden
                // by the layout.
                Point pos = node.Position;
                node.Bounds = new Rect(pos.X, pos.Y, node.DesiredSize.Width, node.DesiredSize.Height);
			}
		}			
		#endregion //MeasureNodes

		#region ClearPresenters

		private void ClearPresenters( )
		{
			if ( false == this.IsValid( ) )
				return;

			foreach ( DiagramItem presenter in _presentersToRemove )
			{
				// Take NavigationPaneVisibility into account. If it's not visible, then the visual presenter
				// won't be in the visual host's children.
				// 
				if ( NavigationPaneVisibility == Visibility.Visible )
					View.VisualHost.Children.Remove( presenter.VisualPresenter );

				View.DrawingPanel.Children.Remove(presenter);

				// Keep track of whether it is currently in any canvas.
				//
				presenter.IsInView = false;

				presenter.HideConnectionPointPresenters( );
			
				this._presenterItems.Remove( presenter );
			}

			_presentersToRemove.Clear( );
		}
		#endregion //ClearPresenters

		#region CreatePresenters

		// Creates containers only for the items that intersect the window rectangle.
		//
		private void CreatePresenters( )
		{
			if ( false == this.IsValid( ) )
				return;

			for( int i = 0; i < _itemsToAdd.Count; i++ )
			{
				int? drawIndex = null;
				DiagramItem diagramItem = _itemsToAdd[i];

				// Only items intersecting the visible window get a drawing container. Every item
				// still counts as presented, so it can be tracked for removal later.
				if ( diagramItem.Bounds.IntersectsWith( this.WindowRect ) )
				    drawIndex = AddContainerForItem( diagramItem );

				if ( NavigationPaneVisibility == Visibility.Visible )
					this.AddPreviewItemInZIndex( diagramItem, drawIndex );


				this._presenterItems.Add( diagramItem );
			}

			// When new diagram items are added we need to call UpdateHandles() so they will reflect
			// the current selected items.
			this.UpdateHandles();
		}

		#endregion //CreatePresenters

		#region GetDrawingRect

		// GetDrawingRect returns the current bounds of the drawing panel.
		//
		private Rect GetDrawingRect( )
		{
			return LayoutInformation.GetLayoutSlot( View.DrawingPanel );
		}
		#endregion // GetDrawingRect

		#region ApplyPanZoomTransform

		private void ApplyPanZoomTransform( Panel panel )
		{
			if ( null == _panZoomTransformGroup ) {
				_panZoomTransformGroup = new TransformGroup(  );
				_panTransform = new TranslateTransform(  );
				_zoomTransform = new ScaleTransform(  );

				_panZoomTransformGroup.Children.Add( _panTransform );
				_panZoomTransformGroup.Children.Add( _zoomTransform );
			}

			panel.RenderTransform = _panZoomTransformGroup;
		}
		#endregion // ApplyPanZoomTransform

		#region UpdateNavigators

		private void UpdateNavigators( )
		{
            if (_pendingUpdateNavigators == null)
            {
                // Repeated requests before the dispatcher runs are merged into a single deferred
                // update.
                _pendingUpdateNavigators = this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                                                  new Action(this.UpdateNavigatorsImpl));
            }
        }

		private void UpdateNavigatorsImpl( )
		{
			_pendingUpdateNavigators = null;

			if ( null != NavigationPane )
			{
				// The handlers are detached while World, Window and Preview are assigned, so these
				// assignments do not feed back as user window changes.
				this.NavigationPane.WindowChanging -= this.Thumbnail_WindowRectChanging;
				this.NavigationPane.WindowChanged -= this.Thumbnail_WindowRectChanged;

				// A world with zero width or height is replaced by a 1x1 rect at the same origin,
				// so the pane never gets a degenerate world.
				this.NavigationPane.World = WorldRect.Height == 0 || WorldRect.Width == 0
					? new Rect( WorldRect.X, WorldRect.Y, 1, 1 )
					: this.NavigationPane.World = WorldRect;



				this.NavigationPane.Window = this.WindowRect;
				this.NavigationPane.Preview = this.PreviewRect;


				this.NavigationPane.WindowChanging += this.Thumbnail_WindowRectChanging;
				this.NavigationPane.WindowChanged += this.Thumbnail_WindowRectChanged;
			}
		}
		#endregion // UpdateNavigators

		#region UpdateZoomLevelDisplayText

		// use the Round method instead of Ceiling to keep the ZoomLevel text
		// in sync with the description ZoomToFit menu item
		private void UpdateZoomLevelDisplayText()
		{
			// For example, a ZoomLevel of 1.254 displays as 125.
			ZoomLevelDisplayText = string.Format("{0:N0}", Math.Round(100 * ZoomLevel));
		}
		#endregion // UpdateZoomLevelDisplayText

		#region FitRectInZoom

		// Adjust the specified visualRect so that it fits within the view after accounting for the zoom levels.
		private Rect FitRectInZoom(Rect rect)
		{
			// first figure out how much we'll clamp...
			var scale = this.ViewportRect.Width / rect.Width;
			// Scale is the viewport width over the rect width. For example, 800 / 200 gives 4. If
			// the maximum zoom is 2, outScale is 2 and the magnitude is 2, so the rect doubles in
			// size about its centre to 400 wide.
			var outScale = this.ClampZoomLevel(scale);

			// if were aren't causing any clamping then just return
			if (scale == outScale)
				return rect;

			// determine how much we'll need to readjust the rect given the clamp
			var magnitude = scale / outScale;

			// if our rect is not in the center then we have to adjust... 
			// note that this doent take into account the content since we want the entire object to be visible
			var center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

			// now use the magnitude to stretch/shrink each side of the rect from its current center
			var left = magnitude * (rect.Left - center.X) + center.X;
			var bottom = magnitude * (rect.Bottom - center.Y) + center.Y;
			var right = magnitude * (rect.Right - center.X) + center.X;
			var top = magnitude * (rect.Top - center.Y) + center.Y;

			rect = new Rect(left, top, right - left, bottom - top);

			return rect;
		}
		#endregion //FitRectInZoom

		#region ClampZoomLevel
		private double ClampZoomLevel(double scale)
		{
			if (!double.IsNaN(MinimumZoomLevel))
				scale = Math.Max(this.MinimumZoomLevel, scale);

			if (!double.IsNaN(MaximumZoomLevel))
				scale = Math.Min(this.MaximumZoomLevel, scale);

			// always apply the minimum as an addtional clamp
			scale = Math.Max( scale, MinScale );

			return scale;
		}
		#endregion // ClampZoomLevel

		#region UpdateUnresolvedConnections
		private void UpdateUnresolvedConnections(DiagramNode node)
		{
			UpdateUnresolvedConnectionsDictionary(node, DiagramConnectionHandleType.End);
			UpdateUnresolvedConnectionsDictionary(node, DiagramConnectionHandleType.Start);
		}

	    private void UpdateUnresolvedConnectionsDictionary(DiagramNode node, DiagramConnectionHandleType connectionType)
		{
			// End handles resolve against pending targets, and start handles resolve against
			// pending sources. Each key is removed once its connections are bound.
			Dictionary<object, List<DiagramConnection>> dictionary = (connectionType == DiagramConnectionHandleType.End) ?
				this._unresolvedConnectionTargets : this._unresolvedConnectionSources;

			if (dictionary.ContainsKey(node.Key))
			{
				foreach (DiagramConnection connection in dictionary[node.Key])
				{
					connection.SetNode(node, connectionType);
				}

				dictionary.Remove(node.Key);
			}
		}
        #endregion //UpdateUnresolvedConnections

		#region SetSelectedDataItemsExternal

		private void SetSelectedDataItemsExternal( object[] newItems )
		{
			// A null argument is stored as DBNull, so that a request to clear is distinguishable
			// from no pending operation.
			this._pendingSelectedDataItemsOperation = ( null == newItems ) ? (object)DBNull.Value : newItems;
			this.ProcessPendingSelectedDataItems( );
		}

		/// <summary>
		/// Processes the pending selected data items operation. When items source is assigned
		/// and if SelectedDataItems is set before ItemsSource, then selected data items 
		/// have to be processed when both properties have been set before we can get the
		/// relevant DiagramItems that is required when setting SelectedItems property.
		/// </summary>
		private void ProcessPendingSelectedDataItems( )
		{
			// Processing waits until an items source is in use and the control is initialized.
			// Otherwise the data items cannot be mapped to diagram items.
			if ( false == this._isUsingItemsSource || !this.IsInitialized )
				return;

			bool processedPendingOperation = false;
			object[] newSelectedDataItems =
				this._pendingSelectedDataItemsOperation as object[];

			try
			{
				DiagramItem[] items = this.GetDiagramItemsFromDataItems( newSelectedDataItems );
				if ( null == items || 0 == items.Length )
				{
					this.SelectedItems.Clear( );
					// An empty result marks the operation as processed only when an array was
					// actually pending. A DBNull clear only empties the selection.
					processedPendingOperation = null != newSelectedDataItems;
				}
				else
				{
					this.SelectedItems.BeginSelectionChange( );

					// We need to wipe out old selection before adding new ones.
					// 
					this.SelectedItems.Clear( );

					this.SelectedItems.AddRange( items );
					this.SelectedItems.EndSelectionChange( );

					processedPendingOperation = true;
				}
			}
			finally
			{
				// The pending operation is dropped even if mapping throws, so a failed request is
				// never retried.
				this._pendingSelectedDataItemsOperation = null;

				if ( processedPendingOperation )
					this.SetSelectedDataItemsInternal( );
			}
		}

		private bool VerifyPendingSelectedDataItems( )
		{
			if ( null == this._pendingSelectedDataItemsOperation )
				return false;

			object[] newSelectedDataItems =
				this._pendingSelectedDataItemsOperation as object[];

			if ( null != this._selectedItems )
			{
				if ( null == newSelectedDataItems || 0 == newSelectedDataItems.Length )
					return false;

				List<DiagramItem> selectedDiagramItems = this._selectedItems.Where( i => i.HasDataItem ).ToList( );
				int selCount = selectedDiagramItems.Count;

				// The selection matches only if the items with data match the pending array in
				// count and order, compared by reference.
				bool isCorrect = selCount == newSelectedDataItems.Length;
				if ( isCorrect )
				{
					for ( int i = 0; i < selCount; i++ )
					{
						DiagramItem diagramItem = selectedDiagramItems[i];

						if ( null == diagramItem || newSelectedDataItems[i] != diagramItem.Content )
						{
							isCorrect = false;
							break;
						}
					}
				}

				return isCorrect;
			}
			else if ( null != newSelectedDataItems && 0 != newSelectedDataItems.Length )
			{
				return false;
			}

			// With no selection collection yet, a pending clear or empty array counts as already
			// satisfied.
			return true;
		}

		#endregion // SetSelectedDataItemsExternal
		
		#endregion // Private Methods

		#endregion // Methods
	}

	#endregion // XamDiagram
}
