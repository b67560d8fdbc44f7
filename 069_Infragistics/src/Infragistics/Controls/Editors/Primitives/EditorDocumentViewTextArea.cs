/*
 * A panel that lays out the text surface of a document view. Every child is stretched over the
 * whole area, and the text foreground adornment layer is measured and arranged first, with its
 * desired size deciding how the other children are measured. The panel also answers pointer hit
 * tests: whether a point is inside or beyond an edge, and how deep it sits in one of the 35-unit
 * auto-scroll bands along each edge. Initialize must be called with a document view before layout
 * runs, because arranging and the offset-based tests read DocumentView and SyntaxEditor. The tests
 * on X first shift the point by the view's horizontal line offset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32.SafeHandles;
using System.ComponentModel.Design;
using System.Linq;

namespace Infragistics.Controls.Editors.Primitives
{
	public class EditorDocumentViewTextArea : Panel
	{
		#region Fields

		private EditorDocumentViewPresenter _documentViewPresenter = null;
		private AdornmentLayersManager		_layersManager = null;

		private const double AUTOSCROLLAREA_LEFTEDGE_EXTENT = 35;
		private const double AUTOSCROLLAREA_TOPEDGE_EXTENT = 35;
		private const double AUTOSCROLLAREA_RIGHTEDGE_EXTENT = 35;
		private const double AUTOSCROLLAREA_BOTTOMEDGE_EXTENT = 35;

		#endregion //Fields

		#region Base class overrides

		#region ArrangeOverride

		/// <summary>
		/// Arranges the element and its children.
		/// </summary>
		/// <param name="finalSize">The size available to this element for arranging its children.</param>
		/// <returns>The size that was actually required by this element.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			UIElementCollection children = this.Children;
			int count = children.Count;

			
			// All children share the full final rectangle, so the layers overlap exactly.
			Rect rect = new Rect(0, 0, finalSize.Width, finalSize.Height);

            UIElement firstChild = null;
            // The foreground layer is arranged before the others, and remembering it lets the loop
            // skip it so it is arranged only once.
            AdornmentLayer foreground = this.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.TextForeground);

            if (null != foreground)
			{
                firstChild = foreground;
                foreground.Arrange(rect);
			}

            for(int i=0; i<children.Count; i++)
            {
                if (firstChild != children[i])
                    children[i].Arrange(rect);
            }

            // Queued on the dispatcher after every arrange, so scroll bar ranges follow size
            // changes without being updated in the middle of the layout pass.
            this.SyntaxEditor.Dispatcher.BeginInvoke(
                new Action(delegate()
                {
                    this.DocumentView.ScrollManager.UpdateScrollBarRanges();
                }));
			return finalSize;
		}

		#endregion //ArrangeOverride		

		#region MeasureOverride

		/// <summary>
		/// Measures the size in layout required for child elements and determines a size for the <see cref="FrameworkElement"/>-derived class.
		/// </summary>
		/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
		/// <returns>The size that this element determines it needs during layout, based on its calculations of child element sizes.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			UIElementCollection children = this.Children;
			int count = children.Count;
			Size desiredSize = availableSize;

			AdornmentLayer foreground = this.AdornmentLayersManager.GetAdornmentLayer(AdornmentLayerInfo.TextForeground);

			// Without a foreground layer nothing else is measured and the panel asks for zero
			// size. With one, the other children are measured against the layer's desired size
			// rather than the available size.
			if (foreground != null)
			{
				foreground.Measure(availableSize);
				desiredSize = foreground.DesiredSize;

				for (int i = 0; i < count; i++)
				{
					UIElement child = children[i];

					if (child != foreground)
						child.Measure(desiredSize);
				}
			}
			else
			{
				desiredSize = new Size(0, 0);
			}


			return SyntaxEditorUtilities.GetNonNanSize(availableSize, desiredSize);
		}

		#endregion //MeasureOverride

		#endregion //Base class overrides

		#region Properties

		internal AdornmentLayersManager AdornmentLayersManager
		{
			get
			{
				// Created on first access with this panel as its owner; the same manager is
				// returned on every later read.
				if (this._layersManager == null)
					this._layersManager = new AdornmentLayersManager(this);

				return this._layersManager;
			}
		}

		internal DocumentViewBase DocumentView { get; private set;}
		internal XamSyntaxEditor	SyntaxEditor { get; private set; }

		#endregion //Properties

		#region Methods

		#region AdjustTextAreaPointForHorizontalLineOffset

		internal Point AdjustTextAreaPointForHorizontalLineOffset(Point pointIntextAreaCoordinates)
		{
			return new Point(pointIntextAreaCoordinates.X - this.DocumentView.HorizontalLineOffset, pointIntextAreaCoordinates.Y);
		}

		#endregion //AdjustTextAreaPointForHorizontalLineOffset

		#region ContainsPoint

		internal bool ContainsPoint(Point pointInTextAreaCoordinates)
		{
			double currentHorizontalLineOffset = this.DocumentView.HorizontalLineOffset;

			// The rectangle starts at the horizontal line offset. With offset 20 and width 300, X
			// from 20 to 320 and Y from 0 to ActualHeight count as inside, and the edges are
			// inclusive.
			Rect rAdjusted = new Rect(currentHorizontalLineOffset, 0, this.ActualWidth, this.ActualHeight);

			return rAdjusted.Contains(pointInTextAreaCoordinates);
		}

		#endregion //ContainsPoint

		#region ContainsX

		internal bool ContainsX(Point pointRelativeToTextArea)
		{
			double currentHorizontalLineOffset = this.DocumentView.HorizontalLineOffset;

			// Accepts X from the horizontal line offset through ActualWidth, both inclusive, with
			// the point taken unshifted.
			return pointRelativeToTextArea.X >= currentHorizontalLineOffset && pointRelativeToTextArea.X <= this.ActualWidth;
		}

		#endregion //ContainsX

		#region ContainsY

		internal bool ContainsY(Point pointRelativeToTextArea)
		{
			double currentHorizontalLineOffset = this.DocumentView.HorizontalLineOffset;

			return pointRelativeToTextArea.Y >= 0 && pointRelativeToTextArea.Y <= this.ActualHeight;
		}

		#endregion //ContainsY

		#region Initialize

		internal void Initialize(DocumentViewBase documentView)
		{
			CoreUtilities.ValidateNotNull(documentView, "documentView");
			CoreUtilities.ValidateNotNull(documentView.Presenter, "documentView.Presenter");
			CoreUtilities.ValidateNotNull(documentView.SyntaxEditor, "documentView.SyntaxEditor");

			// Stored before VerifyLayers and OnTextAreaInitialized run, so any code reached from
			// those calls already sees the view, the presenter and the editor.
			this.DocumentView = documentView;
			this._documentViewPresenter = documentView.Presenter;
			this.SyntaxEditor = documentView.SyntaxEditor;

            this.AdornmentLayersManager.VerifyLayers();
			documentView.OnTextAreaInitialized();
		}

		#endregion //Initialize

		#region IsPointAbove

		internal bool IsPointAbove(Point pointInTextAreaCoordinates)
		{
			return pointInTextAreaCoordinates.Y < 0;				
		}

		#endregion //IsPointAbove		

		#region IsPointBelow		
		
		internal bool IsPointBelow(Point pointInTextAreaCoordinates)
		{
			return pointInTextAreaCoordinates.Y > this.ActualHeight;
		}

		#endregion //IsPointBelow

		#region IsPointLeft
		
		internal bool IsPointLeft(Point pointInTextAreaCoordinates)
		{
			// The offset is removed first: with offset 20, X 15 becomes -5 and counts as left.
			return AdjustTextAreaPointForHorizontalLineOffset(pointInTextAreaCoordinates).X < 0;
		}

		#endregion //IsPointLeft

		#region IsPointRight


		internal bool IsPointRight(Point pointInTextAreaCoordinates)
		{
			return AdjustTextAreaPointForHorizontalLineOffset(pointInTextAreaCoordinates).X > this.ActualWidth;
		}

		#endregion //IsPointRight

		#region IsPointInAnyAutoScrollArea
		internal bool IsPointInAnyAutoScrollArea(Point pointInTextAreaCoordinates)
		{
			// Each getter returns -1 outside its band and a value from 0 to 1 inside. A point
			// exactly on a band's inner boundary gives 0 and still counts.
			return (GetBottomAutoScrollAreaPenetrationPct(pointInTextAreaCoordinates) != -1 ||
				GetLeftAutoScrollAreaPenetrationPct(pointInTextAreaCoordinates) != -1 ||
				GetRightAutoScrollAreaPenetrationPct(pointInTextAreaCoordinates) != -1 ||
				GetTopAutoScrollAreaPenetrationPct(pointInTextAreaCoordinates) != -1);
		}

		#endregion //IsPointInAnyAutoScrollArea

		#region GetBottomAutoScrollAreaPenetrationPct

		internal double GetBottomAutoScrollAreaPenetrationPct(Point pointInTextAreaCoordinates)
		{
			Point adjustedPoint = AdjustTextAreaPointForHorizontalLineOffset(pointInTextAreaCoordinates);

			// With ActualHeight 200, Y 190 gives (35 - 10) / 35, about 0.71. Y 200 gives 1 and Y
			// 165 gives 0, while points below the area return -1 rather than a value above 1.
			if (adjustedPoint.Y <= this.ActualHeight && (adjustedPoint.Y >= this.ActualHeight - AUTOSCROLLAREA_BOTTOMEDGE_EXTENT))
			{
				return (AUTOSCROLLAREA_BOTTOMEDGE_EXTENT - (this.ActualHeight - adjustedPoint.Y)) / AUTOSCROLLAREA_BOTTOMEDGE_EXTENT;
			}
			else
				return -1;
		}

		#endregion //GetBottomAutoScrollAreaPenetrationPct

		#region GetLeftAutoScrollAreaPenetrationPct

		internal double GetLeftAutoScrollAreaPenetrationPct(Point pointInTextAreaCoordinates)
		{
			Point adjustedPoint = AdjustTextAreaPointForHorizontalLineOffset(pointInTextAreaCoordinates);

			// After the offset shift, X 7 gives (35 - 7) / 35 = 0.8, so a point nearer the left
			// edge gives a larger value. A negative X returns -1.
			if (adjustedPoint.X <= AUTOSCROLLAREA_LEFTEDGE_EXTENT && adjustedPoint.X >= 0)
			{
				return (AUTOSCROLLAREA_LEFTEDGE_EXTENT - adjustedPoint.X) / AUTOSCROLLAREA_LEFTEDGE_EXTENT;
			}
			else
				return -1;
		}

		#endregion //GetLeftAutoScrollAreaPenetrationPct

		#region GetRightAutoScrollAreaPenetrationPct

		internal double GetRightAutoScrollAreaPenetrationPct(Point pointInTextAreaCoordinates)
		{
			Point adjustedPoint = AdjustTextAreaPointForHorizontalLineOffset(pointInTextAreaCoordinates);

			// Mirrors the bottom case on X: ActualWidth 300 and an adjusted X of 293 give (35 - 7)
			// / 35 = 0.8.
			if (adjustedPoint.X <= this.ActualWidth && (adjustedPoint.X >= this.ActualWidth - AUTOSCROLLAREA_RIGHTEDGE_EXTENT))
			{
				return (AUTOSCROLLAREA_RIGHTEDGE_EXTENT - (this.ActualWidth - adjustedPoint.X)) / AUTOSCROLLAREA_RIGHTEDGE_EXTENT;
			}
			else
				return -1;
		}

		#endregion //GetRightAutoScrollAreaPenetrationPct

		#region GetTopAutoScrollAreaPenetrationPct

		internal double GetTopAutoScrollAreaPenetrationPct(Point pointInTextAreaCoordinates)
		{
			Point adjustedPoint = AdjustTextAreaPointForHorizontalLineOffset(pointInTextAreaCoordinates);

			if (adjustedPoint.Y <= AUTOSCROLLAREA_TOPEDGE_EXTENT && adjustedPoint.Y >= 0)
			{
				return (AUTOSCROLLAREA_TOPEDGE_EXTENT - adjustedPoint.Y) / AUTOSCROLLAREA_TOPEDGE_EXTENT;
			}
			else
				return -1;
		}

		#endregion //GetTopAutoScrollAreaPenetrationPct

		#endregion //Methods
	}
}
