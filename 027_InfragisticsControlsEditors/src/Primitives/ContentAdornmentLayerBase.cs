/*
 * Hosts the visuals that a LayoutProvider creates for one layout plane. The provider is looked up
 * from the document view using this layer and its LayoutPlane, and it adds, inserts and removes
 * children through IContentElementHost, which writes to a private VisualCollection. Measure and
 * arrange are handed to the provider. A BorderRenderingSurface is kept as one extra last visual
 * child and is measured to the content extent. The Middle plane also brings the caret and
 * selection up to date after arranging, then raises the view's layout-changed event later through
 * the dispatcher.
 */
using System;

using System.Windows;
using System.Windows.Media;
using Infragistics.Documents.RichText;
using System.Collections.Generic;

namespace Infragistics.Controls.Editors.Primitives
{
	internal abstract class ContentAdornmentLayerBase : AdornmentLayer, IContentElementHost
	{
		internal ContentAdornmentLayerBase( RichDocumentView documentView, AdornmentLayerInfo adornmentLayerInfo )
			: base( documentView, adornmentLayerInfo )
		{
			_childVisuals = new VisualCollection( this );
			_borderRenderingSurface = new BorderRenderingSurface( this );
		}

		internal abstract LayoutPlane LayoutPlane 
		{
			get;
		}

		#region ArrangeOverride
		protected override Size ArrangeOverride( Size finalSize )
		{
			var documentSize = LayoutProvider.ArrangeContentElements( finalSize );
			// Only the middle layer does this, so the refresh and the event happen once per
			// arrange of that layer rather than once for each plane.
			if ( LayoutPlane == LayoutPlane.Middle )
			{
				// Caret and selection offsets are moved to the current document version before
				// listeners hear that the layout changed.
				UpdateCaretAndSelectionSnapshotPoints();
				// BeginInvoke queues the event instead of raising it inside ArrangeOverride, so
				// handlers do not run in the middle of the layout pass.
				Dispatcher.BeginInvoke( 
					new Action( () => 
					{
						var args = new RichDocumentViewLayoutChangedEventArgs();
						DocumentView.RaiseLayoutChanged( args );
					} ) );
			}

			return documentSize;
		}
		#endregion // ArrangeOverride

		#region GetVisualChild
		protected override Visual GetVisualChild( int index )
		{
			// Valid indexes run from 0 to _childVisuals.Count inclusive: with three line visuals,
			// index 3 returns the border surface and index 4 throws.
			if ( index < 0 || index > _childVisuals.Count )
				throw new ArgumentOutOfRangeException();

			// The border rendering element is the last child
			//
			if ( index == _childVisuals.Count )
				return _borderRenderingSurface;

			return _childVisuals[ index ];
		}
		#endregion // GetVisualChild

		#region MeasureOverride
		protected override Size MeasureOverride( Size availableSize )
		{
			var extent = LayoutProvider.CreateAndMeasureContentElements( availableSize );

			#region Update border rendering surface
			//
			_borderRenderingSurface.InvalidateVisual();
			_borderRenderingSurface.Measure( extent );
			#endregion // Update border rendering surface

			return extent;
		}

		#endregion // MeasureOverride

		#region VisualChildrenCount

		protected override int VisualChildrenCount
		{
			get
			{
				// The border rendering element is the last child
				// and needs to be added to the count on the fly.
				//
				return _childVisuals.Count + 1;
			}
		}

		#endregion // VisualChildrenCount

		#region LayoutProvider

		private LayoutProvider LayoutProvider
		{
			get
			{
				// Not cached: every access asks the document view for the provider registered for
				// this host and plane.
				return DocumentView.GetLayoutProviderForContentElementHost( this, LayoutPlane );
			}
		}

		#endregion // LayoutProvider
		
		#region Private Members
		private VisualCollection _childVisuals;
		private BorderRenderingSurface _borderRenderingSurface;
		#endregion //Private Members

		#region UpdateCaretAndSelectionSnapshotPoints
		private void UpdateCaretAndSelectionSnapshotPoints()
		{
			RichDocumentView documentView = this.DocumentView;

			if ( documentView != null )
			{
				documentView.Caret.TranslateDocumentOffsetToCurrentVersion( OffsetTrackingMode.ExpandIfInsertAtBoundaries );
				documentView.Selection.EnsureAllRangesAreCurrent( false );
			}
		}
		#endregion UpdateCaretAndSelectionSnapshotPoints

		#region IContentElementHost Members

		/// <summary>
		/// Children added this way become visual children through the VisualCollection parented to
		/// this layer, not entries in the Panel Children collection that AdornmentLayer arranges.
		/// </summary>
		void IContentElementHost.AddChild( DependencyObject child )
		{
			_childVisuals.Add( child as Visual );
		}

		void IContentElementHost.InsertChild( int index, DependencyObject child )
		{
			_childVisuals.Insert( index, child as Visual );
		}

		void IContentElementHost.ClearChildren()
		{
			_childVisuals.Clear();
		}

		void IContentElementHost.RemoveChild( DependencyObject child )
		{
			_childVisuals.Remove( child as Visual );
		}

		IEnumerable<Visual> IContentElementHost.GetLineVisuals()
		{
			// Lists the line visuals in visual-child order, with the border surface last to match
			// GetVisualChild.
			foreach ( var visual in _childVisuals )
				yield return visual;
			
			// The border rendering surface needs to be returned.
			yield return _borderRenderingSurface;
		}

		bool IContentElementHost.IsRootContentElementHost
		{
			get
			{
				return true;
			}
		}

		LayoutPlane IContentElementHost.LayoutPlane
		{
			get
			{
				return this.LayoutPlane;
			}
		}

		LayoutProvider IContentElementHost.LayoutProvider
		{
			get
			{
				return this.LayoutProvider;
			}
		}

		#endregion
	}
}
