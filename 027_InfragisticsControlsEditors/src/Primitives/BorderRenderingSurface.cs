/*
 * Draws the border lines, underlines and strikethroughs of a content layer in OnRender, using the
 * line proxies held by the host's LayoutProvider: vertical borders first, then horizontal ones,
 * then underline and strikethrough proxies. Each proxy gets a frozen Pen, reused through a cache
 * keyed on the text of its brush, thickness and dash array. Endpoints are snapped with the DPI
 * adjustment, shifted by half the stroke thickness across the line, and moved by the DPI
 * adjustment of the presenter's window position. That adjustment is captured in LayoutUpdated,
 * which also forces a redraw whenever it changes.
 */
using System;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Infragistics.Collections;
using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors.Primitives
{
	internal class BorderRenderingSurface : Control
	{
		#region Constructor
		internal BorderRenderingSurface( IContentElementHost contentElementHost )
		{
			this.ContentElementHost = contentElementHost;
			_penCache = new WeakDictionary<string, Pen>( false, true, 10 );
			this.LayoutUpdated += new EventHandler( OnLayoutUpdated );
		}
		#endregion //Constructor

		#region Overrides
		protected override Size MeasureOverride( Size availableSize )
		{
			// With an unbounded width or height there is no finite area to report, so the surface
			// asks for no space instead of passing infinity back up.
			if ( double.IsInfinity( availableSize.Width ) || double.IsInfinity( availableSize.Height ) )
				return new Size( 0, 0 );

			return RichTextEditorUtilities.GetNonNanSize( availableSize, availableSize );
		}

		protected override void OnRender( DrawingContext drawingContext )
		{
			base.OnRender( drawingContext );
			// The provider is looked up through the host on every render rather than stored, so
			// the surface always draws whatever proxy lists that provider currently holds.
			LayoutProvider layoutProvider = this.ContentElementHost.LayoutProvider;
			ProcessBorderElementProxys( layoutProvider.BorderElementProxysVertical, drawingContext );
			ProcessBorderElementProxys( layoutProvider.BorderElementProxysHorizontal, drawingContext );
			ProcessBorderElementProxys( layoutProvider.UnderlineStrikethroughElementProxys, drawingContext );
		}
		#endregion //Overrides

		#region Private Members
		private IContentElementHost ContentElementHost { get; set; }
		#endregion //Private Members

		#region Event Handlers
		/// <summary>
		/// Only the DPI adjustment of the offset is compared, so layout passes that leave it
		/// unchanged do not cause another render.
		/// </summary>
		private void OnLayoutUpdated( object sender, EventArgs e )
		{
			// When the layout updates, invalidate the visual elements if our offset has updated
			// due to dpi changes.
			//
			Point windowOffset = this.GetWindowOffset( );
			windowOffset = new Point( Extent.CalculateDpiOffsetAdjustment( windowOffset.X, true ),
				Extent.CalculateDpiOffsetAdjustment( windowOffset.Y, true ) );

			if ( windowOffset != _lastWindowOffset )
			{
				_lastWindowOffset = windowOffset;
				this.InvalidateVisual();
			}
		}
		/// <summary>
		/// Holds the DPI adjustments of the presenter's window position, not the position itself;
		/// it starts at (0,0) until the first LayoutUpdated that sees a different value.
		/// </summary>
		private Point _lastWindowOffset;
		#endregion Event Handlers

		#region ProcessBorderElementProxys

		private void ProcessBorderElementProxys( List<BorderElementProxy> borderElementProxys, System.Windows.Media.DrawingContext drawingContext )
		{
			foreach ( BorderElementProxy borderElementProxy in borderElementProxys )
			{
				Brush stroke = borderElementProxy.Stroke;
				double thickness = borderElementProxy.StrokeThickness;
				DoubleCollection dashArray = borderElementProxy.StrokeDashArray;
				
				// Proxies whose brush, thickness and dash array print the same text share one pen;
				// a null dash array adds nothing to the key.
				string penCacheKey = stroke.ToString() + thickness.ToString() + ( dashArray != null ? dashArray.ToString() : "" );
				Pen pen;
				if ( !_penCache.TryGetValue( penCacheKey, out pen ) )
				{
					pen = new Pen();
					pen.Brush = borderElementProxy.Stroke;
					pen.Thickness = thickness;
					//
					if ( borderElementProxy.StrokeDashArray != null )
						pen.DashStyle = new DashStyle( borderElementProxy.StrokeDashArray, 0 );
					else
						pen.DashStyle = System.Windows.Media.DashStyles.Solid;

					// The pen is made immutable before it is cached and reused across draws.
					pen.Freeze();
					_penCache.Add( penCacheKey, pen );
				}

				// When we are drawing left aligned strikethroughs that are multiple characters, we will
				// check for and combine these strikethroughs. When determining this, there was an issue
				// where we could run into overlapped lines when one of the strikethroughs was smaller 
				// than the line on the prior or next line. To resolve this I increased the check size 
				// to account for the thickness of the line.
				//
				double thicknessAdjustment = thickness / 2;

				double horizontalOffset = 0;
				double verticalOffset = 0;

				// The half-thickness shift goes across the line: along X for a vertical line,
				// along Y for a horizontal one.
				if ( borderElementProxy.IsVertical )
					horizontalOffset = -thicknessAdjustment;
				else
					verticalOffset = -thicknessAdjustment;

				// Both offsets are subtracted from the endpoints, so they end up added: with
				// thickness 2 and a stored offset of (0,0), a vertical proxy's X lands 1 unit
				// right of its snapped value while its Y stays at the snapped value.
				horizontalOffset -= _lastWindowOffset.X;
				verticalOffset -= _lastWindowOffset.Y;
				
				Point pt1 = new Point( this.SnapDouble( borderElementProxy.X1InTextAreaCoords ) - horizontalOffset,
					this.SnapDouble( borderElementProxy.Y1InTextAreaCoords ) - verticalOffset );

				Point pt2 = new Point( this.SnapDouble( borderElementProxy.X2InTextAreaCoords ) - horizontalOffset,
					this.SnapDouble( borderElementProxy.Y2InTextAreaCoords ) - verticalOffset );

				drawingContext.DrawLine( pen, pt1, pt2 );
			}
		}

		#region GetWindowOffset
		/// <summary>
		/// Returns the presenter's top-left corner in window coordinates, or (0,0) when the editor
		/// has no Window or the presenter is not inside it, since TransformToAncestor needs that
		/// ancestry.
		/// </summary>
		private Point GetWindowOffset()
		{
			RichDocumentView documentView = this.ContentElementHost.LayoutProvider.DocumentView;

			Window window = Window.GetWindow( documentView.RichTextEditor );

			FrameworkElement documentViewPresenter = documentView.Presenter;

			if ( window != null && documentViewPresenter.IsDescendantOf( window ) )
				return documentViewPresenter.TransformToAncestor( window ).Transform( new Point() );

			return new Point( 0, 0 );
		}
		#endregion // GetWindowOffset

		#region SnapDouble
		// We need to snap it to the actual pixels.
		//
		private double SnapDouble( double value )
		{
			// Uses the same Extent helper that OnLayoutUpdated applies to the window offset, here
			// added to the coordinate itself.
			return value + Infragistics.Documents.RichText.Extent.CalculateDpiOffsetAdjustment( value, true );
		} 
		#endregion // SnapDouble

		#endregion //ProcessBorderElementProxys

		#region Members

		/// <summary>
		/// Pens reused across renders, looked up by the string key built in
		/// ProcessBorderElementProxys.
		/// </summary>
		private WeakDictionary<string, Pen> _penCache;
		#endregion //Members
	}
}
