/*
 * Lays out one document paragraph as a block of lines and answers geometry, caret, hit-test and
 * line queries against that layout. Layout is incremental: ProcessLayout keeps a
 * ParagraphLayoutHelper in the caller's processStatusInfo. It builds the content groups first and
 * then the lines, so later calls resume where the time budget stopped the work. The _lines
 * collection is the state all the queries share: Height, BorderRect, GetLines, HitTest and the
 * caret methods all read it, and it is cleared whenever layout restarts or the children are
 * cleared. Child changes are handled by building run and leaf subtrees and reporting the affected
 * leaves. Property changes on the paragraph, received through a listener attached only to unsealed
 * paragraphs, mark settings or layout dirty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows;
using Infragistics.Documents.RichText;
using System.Collections;

namespace Infragistics.Documents.RichText
{
	#region ParagraphLayoutNode Class
	internal partial class ParagraphLayoutNode :
		BlockLayoutNode,
		ILayoutNodeWithLines,
		ILeafLayoutNodeAncestor,
		IRunLayoutNodeContainer
	{
		#region Member Variables

		/// <summary>
		/// The document paragraph laid out here. The constructor attaches a change listener only
		/// when the paragraph is unsealed, and OnDisposed detaches it under the same condition.
		/// </summary>
		private ParagraphNode            _paragraph;
		/// <summary>
		/// Lines produced by layout. ProcessLayout, ProcessSettingsChanged and OnChildrenCleared
		/// clear them before rebuilding, so any query made mid-layout sees only the lines finished
		/// so far.
		/// </summary>
		private ParagraphLineCollection  _lines;
		/// <summary>
		/// Floating group info for this paragraph. When it is non-null the node reports the
		/// Foreground plane and notifies it on disposal.
		/// </summary>
		private FloatingParagraphGroupInfo _layoutInfo;

		/// <summary>
		/// Created lazily by ParagraphMarkGroup. Its content items are cleared whenever the
		/// resolved mark font or settings change.
		/// </summary>
		private TextContentGroup            _paragraphMarkGroup;
		/// <summary>
		/// Cached by ListNumberGroup. It is set back to null when the indicator or list item info
		/// changes, so the next access rebuilds it.
		/// </summary>
		private ListNumberContentGroup      _listNumberGroup;
		/// <summary>
		/// Content groups for the paragraph. They are cleared when descendant settings are dirty at
		/// the start of layout, and trimmed once group processing completes.
		/// </summary>
		private ElasticArray<RichTextContentGroupBase> _groups;

		private InternalFlags _flags;
		private MinMaxExtent _minMaxWidth;

		/// <summary>
		/// Width constraint captured only on the first ProcessLayout call of a pass. BorderRect
		/// also uses it as a lower bound on the border width.
		/// </summary>
		private Extent _constraintX;
		/// <summary>
		/// Optional height constraint captured with _constraintX. When set, Height never exceeds
		/// it.
		/// </summary>
		private Extent? _constraintY;

		#endregion // Member Variables

		#region Constructor

		/// <summary>
		/// A sealed paragraph is stored directly with no listener. An unsealed one goes through
		/// ManageListenerHelper so that property changes reach OnPropertyChanged.
		/// </summary>
		internal ParagraphLayoutNode( LayoutNodeBase parent, ParagraphNode paragraph )
			: base( parent )
		{
			_lines = new ParagraphLineCollection();

			if ( !paragraph.IsSealed )
				PropertyChangeListenerList.ManageListenerHelper<ParagraphNode>( ref _paragraph, paragraph, this, false );
			else
				_paragraph = paragraph;
		} 

		#endregion // Constructor

		#region Base Class Overrides

		#region AggregatesChildNodeHeight

		/// <summary>
		/// The paragraph's height comes from its own lines, as computed in Height, rather than from
		/// summing child node heights.
		/// </summary>
		internal override bool AggregatesChildNodeHeight
		{
			get { return false; }
		} 

		#endregion // AggregatesChildNodeHeight

		#region BorderRect

		/// <summary>
		/// Starts from the node's overall offset, its Height, and a width equal to the larger of
		/// Width and ConstraintX less half the paragraph mark width, rounded to a device pixel and
		/// floored at 0. That box is then inset by CalculateRectInsideMargins. Example: Width 200,
		/// ConstraintX 300 and a mark width of 8 give 300 - 4 = 296. Returns null without a layout
		/// manager or when the margin calculation yields no rect.
		/// </summary>
		public override Rect? BorderRect
		{
			get
			{
				LayoutManagerBase lm = this.LayoutManager;
				if ( null == lm )
					return null;

				CharacterSettings settings = this.RunSettingsResolved;
				// The font here is used only for WidthOfParagraphMark. A null font makes the
				// subtraction zero.
				FontSpecification font = FontSpecificationCache.Instance.GetFont( lm.Document, lm.MetricsProvider, settings, 'A' );

				double x = this.OverallOffsetX.LogicalPixels;
				double y = this.OverallOffsetY.LogicalPixels;
				double h = this.Height.LogicalPixels;
				double w = Math.Max( 0, Extent.RoundToIntegralDevicePixel( Extent.Max( this.Width, _constraintX ).LogicalPixels - ((font == null) ? new Extent() : font.WidthOfParagraphMark).LogicalPixels / 2 ) );

				Rect? rect = this.CalculateRectInsideMargins( x, y, w, h );
				if ( false == rect.HasValue )
					return null;

				Rect r = rect.Value;

				// If we merge the bottom boreder with the next sibling
				// then have the height stretch beyond to it.
				if ( this.GetFlag( InternalFlags.MergesBordersWithNextSibling ) )
				{
					// Stretches the bottom down to the paragraph's own bottom plus half a device
					// pixel, so the border joins the next sibling's border.
					double diff = (y + h) - r.Bottom;
					r.Height += diff + Extent.HalfLogicalToDevicePixelFactor;
				}

				// If we merge the top boreder with the previous sibling
				// then have the height stretch up to it.
				if ( this.GetFlag( InternalFlags.MergesBordersWithPreviousSibling ) )
				{
					// Moves the top to half a device pixel above y and grows the height by the
					// removed gap plus a full pixel factor. The net effect is that the bottom also
					// moves down by half a pixel factor.
					double diff = r.Top - y;
					r.Y = y - Extent.HalfLogicalToDevicePixelFactor;
					r.Height += diff + Extent.LogicalToDevicePixelFactor;
				}

				return r;
			}
		}
		#endregion // BorderRect

		#region ConstraintX

		public override Extent ConstraintX
		{
			get { return _constraintX; }
		}

		#endregion // ConstraintX

		#region ConstraintY

		internal override Extent? ConstraintY
		{
			get { return _constraintY; }
		} // ConstraintY 

		#endregion // ConstraintY

		#region DocumentNode

		internal override NodeBase DocumentNode
		{
			get { return _paragraph; }
		}

		#endregion // DocumentNode
	
		#region FloatingBlockInfo

		public override FloatingBlockInfoBase FloatingBlockInfo
		{
			get { return _layoutInfo; }
		}

		#endregion // FloatingBlockInfo
	
		#region HasChildBlocks

		public override bool HasChildBlocks
		{
			get { return false; }
		}

		#endregion // HasChildBlocks

		#region Height

		/// <summary>
		/// Zero when the content is collapsed. Otherwise it is the line height plus the top and
		/// bottom margin and border extents, capped at ConstraintY and rounded to a device pixel.
		/// Example: 40 of lines plus 5 and 5 of extents gives 50, but with ConstraintY 45 the
		/// result is 45.
		/// </summary>
		internal override Extent Height
		{
			get
			{
				if ( this.IsContentCollapsed )
					return new Extent();

				RichTextMargin? extents = this.CalculateMarginAndBorderExtents();
				Extent total = extents.HasValue
					? extents.Value.Top + extents.Value.Bottom
					: new Extent( 0, ExtentUnitType.LogicalPixel );

				Extent h = _lines.Height + total;

				if ( _constraintY != null
					&& _constraintY.Value < h )
				{
					return Extent.RoundToIntegralDevicePixelExtent( _constraintY.Value );
				}

				return Extent.RoundToIntegralDevicePixelExtent( h );
			}
		}

		#endregion // Height

		#region HeightToAggregate

		/// <summary>
		/// Inside a cell the whole Height is used. Elsewhere the base calculation applies, and a
		/// collapsed paragraph contributes nothing.
		/// </summary>
		internal override Extent HeightToAggregate
		{
			get
			{
				if ( this.IsContentCollapsed )
					return new Extent();

				// Since paragraphs in cells determin their own height, we will
				// return the height of the entire paragraph here
				if ( this.ParentCell != null )
					return this.Height;

				return base.HeightToAggregate;
			}
		}

		#endregion // HeightToAggregate

		#region IsContentCollapsed

		/// <summary>
		/// True only for the trailing empty paragraph after a table in a cell while the caret is
		/// not in it. Height and HeightToAggregate then return zero.
		/// </summary>
		public override bool IsContentCollapsed
		{
			get
			{
				return this.GetFlag( InternalFlags.IsLastEmptyParagraphTrailingTableInCell ) && false == this.GetFlag( InternalFlags.HasCaret );
			}
		}

		#endregion // IsContentCollapsed

		#region IsDropCap

		/// <summary>
		/// Requires resolved frame settings and a paragraph that is not inside a table cell. An
		/// unset DropCap resolves to None, which means no drop cap.
		/// </summary>
		public override bool IsDropCap
		{
			get
			{
				TextFrameSettings frame = this.FrameSettings;
				if ( null == frame )
					return false;

				if ( null != this.ParentCell )
					return false;

				TextFrameDropCap dropCap = Utilities.GetResolvedValue<TextFrameDropCap>( frame.DropCap, TextFrameDropCap.None );
				return (dropCap != TextFrameDropCap.None);
			}
		}

		#endregion // IsDropCap

		#region LineCount

		public override int LineCount
		{
			get { return _lines.Count; }
		}

		#endregion // LineCount

		#region NodeType

		internal override LayoutNodeType NodeType
		{
			get { return LayoutNodeType.Paragraph; }
		} 

		#endregion // NodeType

		#region Plane

		/// <summary>
		/// Floating paragraphs are in the foreground, paragraphs in a cell inherit the cell's
		/// plane, and all others use the middle plane.
		/// </summary>
		public override LayoutPlane Plane
		{
			get
			{
				if ( _layoutInfo != null )
					return LayoutPlane.Foreground;

				TableCellLayoutNode cell = this.ParentCell;
				if ( null != cell )
					return cell.Plane;

				return LayoutPlane.Middle;
			}
		}

		#endregion // Plane

		#region ProcessesLayout

		internal override bool ProcessesLayout
		{
			get { return true; }
		} 

		#endregion // ProcessesLayout

		#region Shading

		public override Shading? Shading
		{
			get
			{
				// Without resolved settings there is no shading.
				ParagraphSettings settings = this.SettingsResolved;
				if ( null == settings )
					return null;

				return settings.Shading;
			}
		}

		#endregion // Shading

		#region ShadingRect

		/// <summary>
		/// Insets BorderRect by the thickness of each border that exists; missing borders
		/// contribute 0. Example: a border rect of 0,0,100,50 with left and right 2 and top 1 gives
		/// 2,1,96,50 - 1.
		/// </summary>
		public override Rect? ShadingRect
		{
			get
			{
				// The shading will be an inset of the border rect. Insetting
				// will depend on the borders for the paragraph though.
				Rect? borderRect = this.BorderRect;

				if ( false == borderRect.HasValue )
					return null;

				BlockNodeBorders borders = this.Borders;

				double leftWidth = 0;
				double topWidth = 0;
				double rightWidth = 0;
				double bottomWidth = 0;

				if ( null != borders )
				{
					if ( null != borders.Left )
						leftWidth = borders.Left.BorderThickness.LogicalPixels;

					if ( null != borders.Top )
						topWidth = borders.Top.BorderThickness.LogicalPixels;

					if ( null != borders.Right )
						rightWidth = borders.Right.BorderThickness.LogicalPixels;

					if ( null != borders.Bottom )
						bottomWidth = borders.Bottom.BorderThickness.LogicalPixels;
				}

				return new Rect(
					borderRect.Value.Left + leftWidth,
					borderRect.Value.Top + topWidth,
					borderRect.Value.Width - (leftWidth + rightWidth),
					borderRect.Value.Height - (topWidth + bottomWidth) );
			}
		}

		#endregion // ShadingRect

		#region Accept
		/// <summary>
		/// Double dispatch: the visitor receives this node through its paragraph-specific overload.
		/// </summary>
		internal override void Accept( LayoutNodeVisitor visitor )
		{
			visitor.VisitParagraphLayoutNode( this );
		}
		
		#region Accept<TReturn>

		internal override TReturn Accept<TReturn>( LayoutNodeVisitor<TReturn> visitor )
		{
			return visitor.VisitParagraphLayoutNode( this );
		}

		#endregion //Accept<TReturn>

		#region Accept<TArg, TReturn>

		internal override TReturn Accept<TArg, TReturn>( LayoutNodeVisitor<TArg, TReturn> visitor, TArg argument )
		{
			return visitor.VisitParagraphLayoutNode( this, argument );
		}

		#endregion // Accept<TArg, TReturn> 
		#endregion //Accept

		#region GetCaretLayoutFromDocumentOffset

		/// <summary>
		/// Converts an absolute offset to one relative to the paragraph and picks one of three
		/// cases. An offset inside the prefix goes to the first non-spacer line. An empty paragraph
		/// at offset 0 goes to the last item of the last line. Any other offset goes to the last
		/// item of the last line, with the relative offset re-based onto the start of the postfix.
		/// Example: aggregate 10, postfix 1 and a relative offset of 9 give 9 - 9 = 0.
		/// </summary>
		internal override CaretLayoutInfo? GetCaretLayoutFromDocumentOffset(int documentOffset, CharacterSettings settingsOverride, LayoutManagerBase.CaretContext context)
		{
			int relativeOffset = documentOffset - _paragraph.GetDocumentOffset();
			int prefixCount = _paragraph.PrefixOffsetCount;
			int postfixCount = _paragraph.PostfixOffsetCount;
			// Offsets that are neither prefix nor postfix. Zero means the paragraph has no content
			// of its own.
			int remainingCount = _paragraph.AggregateOffsetCount - (prefixCount + postfixCount);
			int lineIndex;
			int contentIndex = -1;

			// Position at the start or end of the prefix
			if ( prefixCount > 0 && relativeOffset <= prefixCount )
			{
				lineIndex = this.GetIndexOfFirstNonSpacerLine();
				// Content index 0 on the first non-spacer line, or -1 when no such line was found.
				contentIndex = (lineIndex >= 0) ? 0 : -1;

				if ( relativeOffset > 0 && _lines.Count > 0 ) // This will be the case after deletion via the keyboard
				{								
					// Adjust the relative offset for how we are counting our
					// content indices below
					relativeOffset--;
					contentIndex++;

					RichTextLine line = _lines[lineIndex];
					// Starting at item 1 of the line, advances the content index past list-number
					// items and stops at the first item of any other group. If every item is a
					// list-number item, the index ends equal to line.Count.
					for ( int i = line.Count; contentIndex < i; contentIndex++ )
					{
						RichTextContentGroupBase group = line._contentItems.Array[contentIndex]._group;
						if ( false == group is ListNumberContentGroup )
							break;
					}	
				}
			}
			// Position at the end of the paragraph if it is empty
			else if ( 0 == remainingCount && 0 == relativeOffset )
			{
				lineIndex = _lines.Count - 1;
				contentIndex = (lineIndex >= 0) ? _lines[lineIndex]._contentItems.Count - 1 : -1;
			}
			// Position after the prefix from either start or end
			else
			{
				// Re-bases the offset so that 0 is the start of the postfix.
				relativeOffset -= _paragraph.AggregateOffsetCount - postfixCount;

				if ( _lines.Count > 0 )
				{
					lineIndex = _lines.Count - 1;
					contentIndex = _lines[lineIndex].Count - 1;
				}
				else
				{
					lineIndex = -1;
					contentIndex = -1;
				}
			}

			return new CaretLayoutInfo( this, lineIndex, contentIndex, documentOffset, relativeOffset, settingsOverride, context );
		} 

		#endregion // GetCaretLayoutFromDocumentOffset

		#region GetChildBlocksInViewPort

		/// <summary>
		/// Walks the lines top to bottom and stops at the first one whose top lies below the
		/// viewport. It skips lines without block content and lines entirely left of the viewport,
		/// then yields only ILayoutBlock items gathered up to the viewport's right edge.
		/// </summary>
		public override IEnumerable<ILayoutBlock> GetChildBlocksInViewPort( Rect viewport )
		{
			if ( _lines.Count <= 0 )
				yield break;

			double parentOffsetX = this.OverallOffsetX.LogicalPixels;
			double parentOffsetY = this.OverallOffsetY.LogicalPixels;

			foreach ( RichTextLine line in _lines )
			{
				// once a line starts below the viewport the rest will too
				if ( parentOffsetY + line.RelativeOffsetY.LogicalPixels > viewport.Bottom )
					yield break;

				if ( false == line.HasBlockContent )
					continue;

				// Lines whose right edge lies left of the viewport's left edge are skipped. Content is
				// then gathered only up to the viewport's right side.
				if ( parentOffsetX + line.Width.LogicalPixels < viewport.Left )
					continue;

				foreach ( RichTextLineContent content in line.GetLineContent( parentOffsetX, viewport.Right - parentOffsetX ) )
				{
					ILayoutBlock block = content.Content as ILayoutBlock;
					if ( null != block )
						yield return block;
				}
			}
		}

		#endregion // GetChildBlocksInViewPort

		#region GetFirstParagraph

		/// <summary>
		/// A paragraph has no child blocks, so it is its own first and last paragraph.
		/// </summary>
		internal override ParagraphLayoutNode GetFirstParagraph()
		{
			return this;
		}

		#endregion // GetFirstParagraph
	
		#region GetLastParagraph

		internal override ParagraphLayoutNode GetLastParagraph()
		{
			return this;
		}

		#endregion // GetLastParagraph
	
		#region GetIndexOfLine

		/// <summary>
		/// Anything not in _lines, including lines of another type, is expected to give a negative
		/// index, which GetLineBounds treats as not found.
		/// </summary>
		public override int GetIndexOfLine( IRichTextLine line )
		{
			return _lines.IndexOf( line as RichTextLine );
		}

		#endregion // GetIndexOfLine

		#region GetLineAtDocumentOffset

        public override IRichTextLine GetLineAtDocumentOffset( int documentOffset )
		{
			// Always include the prefix/postfix when locating the leaf at the
			// specified character as otherwise we might not have a leaf since
			// content might be empty
			LeafLayoutNode leaf = this.GetLeafNodeAtDocumentOffset( documentOffset );

			// If we didn't find any leaf node and the offset is one, that should
			// mean there is no content in this paragraph so return the first line
			if ( null == leaf
				&& 0 == documentOffset
				&& _lines.Count > 0 )
			{
				return _lines[0];
			}

			int lineIndex, lineBreaksAtOffset, wordIndex;
			if ( false == this.GetLineInfoFromDocumentOffsetHelper( documentOffset, leaf, 
				false, out lineIndex, out lineBreaksAtOffset, out wordIndex ) )
			{
				return null;
			}

			// If the desired text position is beyond the number of lines
			// then we are just going to return the last line
			return this.GetLineAtIndex( System.Math.Min( lineIndex, _lines.Count - 1 ) );
		}

		#endregion // GetLineAtDocumentOffset
	
		#region GetLineAtIndex

		/// <summary>
		/// No range check is made here. The int overload of GetLineBounds validates the index
		/// before calling this.
		/// </summary>
		public override IRichTextLine GetLineAtIndex( int index )
		{
			return _lines[index];
		}

		#endregion // GetLineAtIndex
	
		#region GetLineBounds

		/// <summary>
		/// Returns null for a line that does not belong to this paragraph.
		/// </summary>
		public override Rect? GetLineBounds( IRichTextLine line, bool includeParagraphMarks )
		{
			int index = this.GetIndexOfLine( line );

			if ( index < 0 )
				return null;

			return this.GetLineBoundsHelper( line, includeParagraphMarks );
		}
		
		/// <summary>
		/// Returns null for an out-of-range index. Example: index 3 with 3 lines is rejected.
		/// </summary>
		internal Rect? GetLineBounds( int lineIndex, bool includeParagraphMarks )
		{
			int lineCount = _lines.Count;
			if ( lineIndex < 0 || lineIndex >= lineCount )
				return null;

			var line = this.GetLineAtIndex( lineIndex );

			return this.GetLineBoundsHelper( line, includeParagraphMarks );
		}

		#endregion //GetLineBounds		  	

		#region GetLines

		/// <summary>
		/// Without a rect, yields every line. With a rect, it exits early when the whole paragraph
		/// lies below, right of, above or left of the rect. It then starts at the line containing
		/// the rect's top and stops at the first line whose top is below the rect. Lines whose rect
		/// does not intersect are skipped.
		/// </summary>
		public override global::System.Collections.Generic.IEnumerable<IRichTextLine> GetLines( Rect? overallRect = null )
		{
			if ( _lines.Count <= 0 )
				yield break;

			if ( overallRect.HasValue )
			{
				double paraOffsetY = this.ContentOverallOffsetY.LogicalPixels;
				double endY = overallRect.Value.Bottom;

				// if we're past the bottom of the desired overallRect,
				// then there's no point to get any lines
				if ( paraOffsetY > endY )
					yield break;

				double paraOffsetX = this.ContentOverallOffsetX.LogicalPixels;
				var margins = this.Margins;
				double leftMargin = margins.HasValue ? margins.Value.Left.LogicalPixels : 0;
				// The horizontal tests use the paragraph's left edge including its margin, not its
				// content edge.
				paraOffsetX -= leftMargin;

				// similarly, if we're past the right side of the desired overallRect,
				// there's no point to check for anything else.
				if ( paraOffsetX > overallRect.Value.Right )
					yield break;

				// if we're above the desired overallRect, 
				// don't bother checking further for rendering.
				if ( this.Height.LogicalPixels + paraOffsetY < overallRect.Value.Top )
					yield break;

				// if the parapraph on the left of overallRect, 
				// don't bother checking further for rendering.
				if ( this.Width.LogicalPixels + leftMargin + paraOffsetX < overallRect.Value.Left )
					yield break;

				// now get the lines that are in range:
				endY -= paraOffsetY;

				// Clamped at 0 so that a rect starting above the paragraph begins at the first
				// line.
				double curY = Math.Max( overallRect.Value.Top - paraOffsetY, 0 );

				RichTextLine beginLine = _lines.GetLineContainingOffsetY( new Extent( curY, ExtentUnitType.DefaultLogicalPixel ) );

				foreach (RichTextLine line in _lines.GetLines(beginLine))
				{
					// if no overlap in y Direction z, then return control to render as it is past the visible area of the paragraph
					var lineRelativeOffsetY = line.RelativeOffsetY.LogicalPixels;
					if ( lineRelativeOffsetY > endY )
						yield break;

					// check the x direction
					Rect lineRect = new Rect(paraOffsetX, paraOffsetY + lineRelativeOffsetY, line._width.LogicalPixels, line._contentHeight.LogicalPixels);
					lineRect.Intersect( overallRect.Value );
					if ( lineRect.IsEmpty )
						continue;

					yield return line;
				}
			}
			else
			{
				foreach ( RichTextLine l in _lines )
					yield return l;
			}
		}

		#endregion // GetLines
	
		#region HitTest

		/// <summary>
		/// Works in paragraph coordinates and returns null when the point is above or below the
		/// paragraph. It then tests the list indicator, then the line under the point, mapping that
		/// to a document node so hyperlinks can be reported. Anything else in range hits the
		/// paragraph itself.
		/// </summary>
		public override RichTextHitTestResult? HitTest( Point layoutPoint )
		{
			double y = this.OverallOffsetY.LogicalPixels;
			double x = this.OverallOffsetX.LogicalPixels;
			double h = this.Height.LogicalPixels;
			Point point = new Point( layoutPoint.X - x, layoutPoint.Y - y );

			if ( point.Y < 0 || point.Y > h )
				return null;

			// The list indicator hit area exists only when the first item of the first line
			// belongs to a ListNumberContentGroup. Its rect is built in layout coordinates,
			// shifted by the left and top margin and border extents.
			if (this.ListNumberGroup != null && _lines.Count > 0)
			{
				RichTextLine line = _lines[0];

				if (line.Count > 0)
				{
					RichTextLineContent lineContent = line[0];

					if (lineContent.Group is ListNumberContentGroup)
					{
						var margins = this.CalculateMarginAndBorderExtents();
						Extent lineContentX = this.OverallOffsetX + lineContent.RelativeOffsetX;
						Extent lineContentY = this.OverallOffsetY + lineContent.RelativeOffsetY;

						if (margins.HasValue)
						{
							lineContentX += margins.Value.Left;
							lineContentY += margins.Value.Top;
						}

						Rect rect = new Rect(lineContentX.LogicalPixels, lineContentY.LogicalPixels, lineContent.ContentWidth.LogicalPixels, lineContent.Height.LogicalPixels);
						if (rect.Contains(layoutPoint))
							return new RichTextHitTestResult(RichTextHitTestResultArea.ParagraphListIndicator, this, this, this);
					}
				}
			}

			// Lines are positioned relative to the content origin, so the point is re-based there
			// before the line lookup.
			Point contentPoint = new Point( layoutPoint.X - this.ContentOverallOffsetX.LogicalPixels, layoutPoint.Y - this.ContentOverallOffsetY.LogicalPixels );

			RichTextLine targetLine = _lines.GetLineContainingOffsetY( new Extent( contentPoint.Y, ExtentUnitType.DefaultLogicalPixel ) );

			// If we don't have any lines then we would have hit the caret
            // already since it has a height of 20.
            if ( targetLine != null && targetLine.Count > 0 )
            {
				// Check the x coordinate to make sure it is within the bounds of the line.
				// An easy policy change could be to just adjust the x coordinate up to the bounds. If so, 
				// we should do that before we pass it to the targetLine.hitTest.
				// 
				if ( ( targetLine.RelativeOffsetY + targetLine.ContentHeight ).LogicalPixels >= contentPoint.Y
					&& targetLine[0].RelativeOffsetX.LogicalPixels < contentPoint.X
					&& targetLine.Width.LogicalPixels > contentPoint.X )
				{
	                int? docOffset = this.GetDocumentOffsetFromLayoutPoint( contentPoint, false, true );

	                if ( null != docOffset )
	                {
	                    RichTextDocument document = this.Document;

	                    if ( null != document )
	                    {
	                        NodeBase node = document.GetNodeAtDocumentOffset( docOffset.Value );
	                        LayoutNodeBase nodeLayout;

	                        if ( null != node && this.LayoutManager.NodeMap.TryGetValue( node, out nodeLayout ) )
	                        {
	                            // A hyperlink ancestor is reported only when it has a layout node.
	                            // If it has none, this falls through to the plain paragraph result
	                            // at the end.
	                            HyperlinkNode hyperlink = (node != null) ? node.GetAncestorNode<HyperlinkNode>() : null;

	                            if ( null != hyperlink )
	                            {
	                                LayoutNodeBase hyperlinkLayout;

	                                if ( this.LayoutManager.NodeMap.TryGetValue( hyperlink, out hyperlinkLayout ) )
	                                    return new RichTextHitTestResult( RichTextHitTestResultArea.Hyperlink, this, hyperlinkLayout, nodeLayout );
	                            }
	                            else
	                                return new RichTextHitTestResult( RichTextHitTestResultArea.Paragraph, this, this, nodeLayout );
	                        }
	                    }
	                }
				}
            }

            // Fallback for points in the paragraph's vertical range that hit no specific content:
            // the paragraph is passed as all three result nodes.
            return new RichTextHitTestResult( RichTextHitTestResultArea.Paragraph, this, this, this );
		}

		#endregion // HitTest

		#region OnAddedToTree

		/// <summary>
		/// The base registration runs first. The paragraph is then announced to floating group
		/// tracking before sibling links are updated.
		/// </summary>
		protected internal override void OnAddedToTree( LayoutNodeBase afterNode, LayoutNodeBase beforeNode )
		{
			base.OnAddedToTree( afterNode, beforeNode );

			FloatingParagraphGroupInfo.OnParagraphNodeAdded( this );

			// update our sibling links
			this.VerifyContextualLaoutInfo_Impl( afterNode, beforeNode );
		}

		#endregion // OnAddedToTree

		#region OnChildrenCleared

		/// <summary>
		/// The old size is read before the lines and groups are cleared, so InvalidateMinMaxWidth
		/// can compare it against the now-empty layout.
		/// </summary>
		protected override void OnChildrenCleared()
		{
			Extent oldWidth = this.Width;
			Extent oldHeight = this.Height;

			_groups.Clear();
			_lines.Clear();

			this.VerifyLastLine( null, true );
			this.VerifyIsLastEmptyParagraphTrailingTableInCell( true );

			this.InvalidateMinMaxWidth( oldWidth, oldHeight );
		}

		#endregion // OnChildrenCleared
	
		#region OnChildrenAddedAndRemoved

		/// <summary>
		/// Does nothing without a layout manager. Removed leaves are gathered before the added
		/// subtrees are built. A null list means nothing was passed in that direction.
		/// OnLeavesAddedAndRemoved runs only when at least one leaf was added or removed, while
		/// MarkAddedChildrenLoaded always runs.
		/// </summary>
		protected override void OnChildrenAddedAndRemoved( global::System.Collections.Generic.IEnumerable<LayoutNodeBase> addedNodes, global::System.Collections.Generic.IEnumerable<LayoutNodeBase> removedNodes )
		{
			LayoutManagerBase lm = this.LayoutManager;

			if ( null == lm )
				return;

			// removed resources first
			List<LayoutNodeBase> removedLeafNodes = null;
			if ( removedNodes != null )
			{
				removedLeafNodes = new List<LayoutNodeBase>();
				GetAllDescendantLeafNodes(removedNodes, removedLeafNodes);
			}

			List<LayoutNodeBase> addedLeafNodes = null;
			if ( addedNodes != null )
			{
				addedLeafNodes = new List<LayoutNodeBase>();
				CreateAddedSubTree( addedNodes, lm, addedLeafNodes );
			}


			if ((addedLeafNodes != null && addedLeafNodes.Count > 0) ||
				(removedLeafNodes != null && removedLeafNodes.Count > 0) )
				this.OnLeavesAddedAndRemoved( addedLeafNodes, removedLeafNodes );

			MarkAddedChildrenLoaded(addedNodes);		
		}

		#endregion // OnChildrenAddedAndRemoved

		#region OnDisposed

		protected override void OnDisposed()
		{
			if ( null != _paragraph )
			{
				NodeCollection children = _paragraph.ParentCollection;
				// -1 when the paragraph is no longer in a collection.
				int oldIndex = (null != children) ? children.IndexOf( _paragraph ) : -1;

				// then verify all the siblings to notify them that we are leaving. putting
				// thsi code in VerifySiblingFlags would infer too much with the verify of
				// sibling body nodes within the same cell/body which is desired.
				this.VerifySiblingFlags( oldIndex, false, true, false, null );
				this.VerifySiblingFlags( oldIndex, true, true, false, null );

				if ( false == _paragraph.IsSealed )
					PropertyChangeListenerList.ManageListenerHelper<ParagraphNode>( ref _paragraph, null, this, false );
			}

			// Lets the floating group drop this block.
			if ( null != _layoutInfo )
				_layoutInfo.OnBlockDisposed( this );
		} 

		#endregion // OnDisposed

		#region OnPreDisposed

		/// <summary>
		/// Runs before disposal: the layout manager and the floating group tracking are told the
		/// paragraph is going away, while its state is still intact.
		/// </summary>
		protected override void OnPreDisposed()
		{
			// Notify the layout manager that we are detaching
			LayoutManagerBase lm = this.LayoutManager;
			if ( null != lm )
				lm.OnParagraphDisposing( this );

			FloatingParagraphGroupInfo.OnParagraphNodeDisposed( this );
		}

		#endregion // OnPreDisposed

		#region OnPropertyChanged

		/// <summary>
		/// A change to the mark settings invalidates the whole layout only if the mark group was
		/// ever built. SettingsResolved re-verifies the layout info. Indicator or list info changes
		/// drop the cached list number group, unless there is none and the paragraph is not a list
		/// item, in which case nothing is dirtied. Each of these three cases then invalidates
		/// margins and dirties settings. StyleId re-verifies contextual info.
		/// </summary>
		protected override void OnPropertyChanged( object sender, string property, object extraInfo )
		{
			base.OnPropertyChanged( sender, property, extraInfo );

			if ( property == "ParagraphMarkSettingsResolved" )
			{
				if ( null != _paragraphMarkGroup && null != LayoutManager )
				{
					this.LayoutManager.InvalidateLayout( );
				}
			}
			else if ( property == "SettingsResolved" || property == "IndicatorSettingsResolved" || property == "ListItemInfoResolved" )
			{
				if ( "SettingsResolved" == property )
				{
					this.VerifyLayoutInfo();
				}
				else
				{
					if ( _listNumberGroup == null && false == _paragraph.IsListItemResolved )
						return;

					_listNumberGroup = null;
				}

				this.SetFlag( InternalFlags.AreMarginsValid, false );
				this.DirtySettings();
			}
			else if ( property == "StyleId" )
			{
				this.VerifyContextualLayoutInfo();
			}
		}

		#endregion // OnPropertyChanged

		#region ProcessLayout

		/// <summary>
		/// The first call of a pass has a null processStatusInfo. It resets width and lines, stores
		/// the constraints and creates the helper that later calls resume with. Constraint
		/// arguments on later calls are not read. Returns the result of LayoutLines, or false while
		/// group processing is still incomplete.
		/// </summary>
		internal override bool ProcessLayout( ref object processStatusInfo, LayoutNodeBase.TimeKeeper timeKeeper, Extent constraintX, Extent? constraintY )
		{
			ParagraphLayoutHelper layoutHelper = processStatusInfo as ParagraphLayoutHelper;

			// This is the start of layout...
			if ( null == layoutHelper )
			{
				this.SetWidth( new Extent() );
				_constraintX = constraintX;
				_constraintY = constraintY;
				layoutHelper = new ParagraphLayoutHelper( this );
				processStatusInfo = layoutHelper;

				_lines.Clear();

				// if we are starting to process layout but our descendants are still 
				// dirty then dump the content groups...
				if ( this.AreDescendantSettingsDirty)
				{
					_groups.Clear();
					this.SetFlag( InternalFlags.AreGroupsValid, false );
				}

				this.ClearDirtySettingsFlags();
			}

			// if our groups are valid then process the lines - otherwise process the
			// layout info for the groups for the paragraph...
			if ( this.GetFlag( InternalFlags.AreGroupsValid ) )
				return layoutHelper.LayoutLines( timeKeeper );
			else if ( layoutHelper.ProcessGroups( timeKeeper ) )
			{
				// Groups become valid only after ProcessGroups reports completion, so a resumed
				// call goes straight to LayoutLines.
				_groups.TrimExcess();
				this.SetFlag( InternalFlags.AreGroupsValid, true );
				return layoutHelper.LayoutLines( timeKeeper );
			}

			return false;
		} 

		#endregion // ProcessLayout

		#region ProcessSettingsChanged

		/// <summary>
		/// Returns true at once when neither this node nor its descendants have dirty settings.
		/// Otherwise it rebuilds groups and lines using TimeKeeper.Perpetual rather than the given
		/// time keeper. When the lines complete, min/max width is invalidated using the size the
		/// helper recorded.
		/// </summary>
		internal override bool ProcessSettingsChanged( ref object processStatusInfo, LayoutNodeBase.TimeKeeper timeKeeper, Extent constraintX, Extent? constraintY )
		{
			ParagraphLayoutHelper layoutHelper = processStatusInfo as ParagraphLayoutHelper;

			// We are starting to process layout...
			if ( null == layoutHelper )
			{
				// Just because a node is currently in a layout queue doesn't mean the node needs settings work. In particular
				// this was an issue when .something external* to the layout manager forced it to process while we were in the 
				// layout queue.
				if ( !AreSettingsDirty && !AreDescendantSettingsDirty )
					return true;

				Debug.Assert( false == this.NeedsLayout );

				layoutHelper = new ParagraphLayoutHelper( this );
				_groups.Clear();
				_lines.Clear();

				processStatusInfo = layoutHelper;
				layoutHelper.ProcessGroups( TimeKeeper.Perpetual );
				_groups.TrimExcess( );
			}

			bool completedLayout = layoutHelper.LayoutLines( TimeKeeper.Perpetual);
			if ( completedLayout )
				this.InvalidateMinMaxWidth( layoutHelper._previousWidth, layoutHelper._previousHeight );

			return completedLayout;
		}

		#endregion // ProcessSettingsChanged

		#region ProcessSettingsChangedAborted

		/// <summary>
		/// No cleanup is performed for an aborted settings pass.
		/// </summary>
		internal override void ProcessSettingsChangedAborted( object processStatusInfo )
		{
		}

		#endregion // ProcessSettingsChangedAborted
	
		#region ToString

		/// <summary>
		/// Produces "Paragraph", followed by the first visible leaf's parent run when there is one.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append( "Paragraph" );

            LeafLayoutNode leaf = this.FirstVisibleLeafNode;

            if ( null != leaf )
            {
                sb.AppendFormat( ": first run='{0}'", leaf.ParentLayoutNode );
            }

            return sb.ToString();
        }

		#endregion // ToString
		#endregion // Base Class Overrides

		#region Internal Methods

		/// <summary>
		/// Runs are handed to CreateAddedSubTreeForRun. A hyperlink gets a fresh child collection
		/// with one run per document child that creates as a RunLayoutNode; other children are
		/// skipped. Each run is built, cleared of dirty settings and marked loaded. Added nodes
		/// that are neither runs nor hyperlinks are ignored.
		/// </summary>
		internal static void CreateAddedSubTree( global::System.Collections.Generic.IEnumerable<LayoutNodeBase> addedNodes, LayoutManagerBase lm, List<LayoutNodeBase> addedLeafNodes )
		{
			foreach ( LayoutNodeBase node in addedNodes )
			{
				// add a placeholder for the run
				RunLayoutNode run = node as RunLayoutNode;

				// handle the 'hyperlink as parent' scenario
				if ( null == run )
				{
					HyperlinkLayoutNode hyperlink = node as HyperlinkLayoutNode;
					if ( null != hyperlink )
					{
						NonAggregatingLayoutNodeCollection runs = new NonAggregatingLayoutNodeCollection();
						hyperlink.ChildNodes = runs;

						// now create a structure in the hyperlink for each child of that run
						NodeBase hyperlinkNode = hyperlink.DocumentNode;
                        if ( null == hyperlinkNode.ChildNodes )
                        {
                            // A hyperlink with no document children is marked loaded only when the
                            // caller is not collecting leaves.
                            if (null == addedLeafNodes)
                                hyperlink.IsSubTreeLoaded = true;
                            continue;
                        }

						foreach ( NodeBase child in hyperlinkNode.ChildNodes )
						{
							run = LayoutNodeBase.Create( child, lm, hyperlink ) as RunLayoutNode;

							// skip unknown ones we might not support
							if ( null == run )
								continue;

							runs.Add( run );

							CreateAddedSubTreeForRun( lm, addedLeafNodes, run );

							run.ClearDirtySettingsFlags();
							run.IsSubTreeLoaded = true;
						}
					}

					// no need to continue with the addition of the rest of runs at this level
					// as we were doing so for the hyperlink's run early on also; unknown
					// nodes are skipped
					continue;
				}

				CreateAddedSubTreeForRun( lm, addedLeafNodes, run );
			}
		} 

        /// <summary>
        /// Replaces the run's children with a new leaf collection holding one leaf per document
        /// child that LayoutNodeBase.Create supports. When a list is supplied, each new leaf is
        /// also added to it and IsSubTreeLoaded is left unchanged. When the list is null, the run
        /// is marked loaded. Dirty settings flags are cleared only when the run has document
        /// children.
        /// </summary>
        internal static void CreateAddedSubTreeForRun( LayoutManagerBase lm, List<LayoutNodeBase> addedLeafNodes, RunLayoutNode run )
        {
            NonAggregatingLayoutNodeCollection leaves = new NonAggregatingLayoutNodeCollection();

            run.ChildNodes = leaves;

            // now create a structure underneath
            NodeBase runNode = run.DocumentNode;
            if ( null == runNode.ChildNodes )
			{
				if (null == addedLeafNodes)
					run.IsSubTreeLoaded = true;
				return;
			}

			foreach ( NodeBase child in runNode.ChildNodes )
			{
				LayoutNodeBase leaf = LayoutNodeBase.Create( child, lm, run );

				// skip unknown ones
				if ( null == leaf )
					continue;

				leaves.Add( leaf );

				if ( null != addedLeafNodes )
					addedLeafNodes.Add( leaf );
			}

			if (null == addedLeafNodes)
				run.IsSubTreeLoaded = true;

			run.ClearDirtySettingsFlags();
		}

		#endregion // CreateAddedSubTree

		#region Properties

		#region FirstVisibleLeafNode
		/// <summary>
		/// Gets the first visible leaf descendant.
		/// </summary>
		public LeafLayoutNode FirstVisibleLeafNode
		{
			// Scans children in order and returns the first leaf any ParagraphChildLayoutNodeBase
			// reports. Other child types are skipped, and null means there is none.
			get
			{
				LayoutNodeCollection children = this.ChildNodes;
				if ( null != children )
				{
					for ( int i = 0, count = children.Count; i < count; i++ )
					{
						ParagraphChildLayoutNodeBase childBase = children[i] as ParagraphChildLayoutNodeBase;
						if ( null != childBase )
						{
							LeafLayoutNode leaf = childBase.FirstVisibleLeafNode;
							if ( null != leaf )
								return leaf;
						}
					}
				}

				return null;
			}
		}
		#endregion //FirstVisibleLeafNode

		#region FrameSettings

		/// <summary>
		/// Null when the paragraph has no resolved settings.
		/// </summary>
		internal TextFrameSettings FrameSettings
		{
			get
			{
				ParagraphSettings settings = this.SettingsResolved;

				if ( null == settings )
					return null;

				return settings.Frame;
			}
		} 

		#endregion // FrameSettings	


        internal int GroupCount
		{
			get { return _groups.Count; }
		}
    
		#region Indentation

		/// <summary>
		/// The paragraph's own resolved indentation wins over the list level definition's. Reading
		/// ListNumberGroup here may build and cache that group.
		/// </summary>
		internal ParagraphIndentationSettings Indentation
		{
			get
			{
				ParagraphSettings settings = this.SettingsResolved;
				if (settings != null && settings.Indentation != null)
					return settings.Indentation;
 
				if (this.ListNumberGroup != null && _listNumberGroup._indentation != null)
					return _listNumberGroup._indentation;

				return null;
			}
		} 

		#endregion //Indentation

		#region IsContextual

		internal bool IsContextual
		{
			get
			{
				if ( null == _paragraph )
					return false;

				return _paragraph.IsContextual;
			}
		}

		#endregion // IsContextual

		#region LastLine

		/// <summary>
		/// Null when layout has produced no lines.
		/// </summary>
		internal RichTextLine LastLine
		{
			get
			{
				if ( _lines.Count <= 0 )
					return null;

				return _lines[_lines.Count - 1];
			}
		}
		#endregion //LastLine

        #region LastVisibleLeafNode

        /// <summary>
        /// Gets the last visible leaf descendant.
        /// </summary>
        public LeafLayoutNode LastVisibleLeafNode
        {
            // Scans children from last to first. Unlike FirstVisibleLeafNode, children whose
            // IsVisible is false are skipped outright.
            get
            {
                LayoutNodeCollection children = this.ChildNodes;
                if ( null != children )
                {
                    for ( int i = children.Count - 1; i >= 0; i-- )
					{
                        ParagraphChildLayoutNodeBase childBase = children[i] as ParagraphChildLayoutNodeBase;

						if(childBase != null && childBase.IsVisible)
						{
							LeafLayoutNode leaf = childBase.LastVisibleLeafNode;
							if ( null != leaf )
								return leaf;
						}
					}
                }

                return null;
            }
        }
        #endregion //LastVisibleLeafNode

		#region ListNumberGroup

		/// <summary>
		/// Built on first access and cached until OnPropertyChanged resets it. A null result is not
		/// cached, so the lookup repeats on every access. Returns null without list item info,
		/// without a layout manager, or when the indicator is not a non-empty string.
		/// </summary>
		internal ListNumberContentGroup ListNumberGroup
		{
			get
			{
				if ( null != _listNumberGroup )
					return _listNumberGroup;

				RichTextListItemInfo itemInfo = _paragraph != null ? _paragraph.ListItemInfoResolved : null;

				if ( null == itemInfo )
					return null;

				LayoutManagerBase lm = this.LayoutManager;
				if ( null == lm )
					return null;

				string indicator = itemInfo._indicator as string;

				if ( string.IsNullOrEmpty( indicator ) )
					return null;

				_listNumberGroup = new ListNumberContentGroup();

				CharacterSettings indicatorSettings = itemInfo.IndicatorSettingsResolved;
				// Indicator settings fall back to the paragraph's run settings. The font is chosen
				// for the indicator's first character.
				if ( null == indicatorSettings )
					indicatorSettings = this.RunSettingsResolved;

				FontSpecification font;
				font = FontSpecificationCache.Instance.GetFont( this.Document, lm.MetricsProvider, indicatorSettings, indicator[0] );
				
				_listNumberGroup._font = font;
				_listNumberGroup._characterSettings = indicatorSettings;
				_listNumberGroup._height = font.Height;

				_listNumberGroup._numberSuffix = itemInfo._levelDefinition.NumberSuffix.GetValueOrDefault();
				_listNumberGroup._numberAlignment = itemInfo._levelDefinition.NumberAlignment.GetValueOrDefault();

				_listNumberGroup._indentation = itemInfo._levelDefinition.ParagraphSettings != null
					? itemInfo._levelDefinition.ParagraphSettings.Indentation
					: null;

				// The indicator text item gets its measured width. Its byte argument is 1 only for
				// a Space suffix.
				_listNumberGroup._contentItems.Add( new RichTextGroupContentItem( indicator, new Extent( lm.MetricsProvider.GetTextWidth( indicator, font ), 
					ExtentUnitType.DefaultLogicalPixel ), (byte)(_listNumberGroup._numberSuffix == NumberSuffix.Space ? 1 : 0), 1 ) );

				// A Tab suffix adds a tab item with a width of one space.
				if ( _listNumberGroup._numberSuffix == NumberSuffix.Tab )
					_listNumberGroup._contentItems.Add(new RichTextGroupContentItem(new TabContent(), font.WidthOfSpace, 0, 1));

				// Every item of the group is flagged as belonging to the list number group.
				for ( int i = 0; i < _listNumberGroup._contentItems.Count; i++ )
				{
					_listNumberGroup._contentItems.Array[i]._isInListNumberGroup = true;
				}

				return _listNumberGroup;
			}
		}


		#endregion // ListNumberGroup

		#region OverlapsFloatingContent
		/// <summary>
		/// Indicates if the paragraph contains a line that overlaps with floating content.
		/// </summary>
		internal bool OverlapsFloatingContent
		{
			get { return this.GetFlag( InternalFlags.OverlapsFloatingContent ); }
			set { this.SetFlag( InternalFlags.OverlapsFloatingContent, value ); }
		}
		#endregion //OverlapsFloatingContent

		#region ParagraphMarkGroup

		/// <summary>
		/// The group object is created even when no layout manager is present, but null is returned
		/// in that case. Items are cleared whenever the resolved mark font or settings differ from
		/// those cached. VerifyMarkContent then runs on every access.
		/// </summary>
		internal TextContentGroup ParagraphMarkGroup
		{
			get
			{
				if ( null == _paragraphMarkGroup )
					_paragraphMarkGroup = new TextContentGroup();

				LayoutManagerBase lm = this.LayoutManager;
				if ( null == lm )
					return null;

				CharacterSettings settings = _paragraph.ParagraphMarkSettingsResolved;

				FontSpecification font;
				font = FontSpecificationCache.Instance.GetFont( this.Document, lm.MetricsProvider, settings, '¶' );

				if ( (_paragraphMarkGroup._font != font)
					|| (_paragraphMarkGroup._characterSettings != settings) )
				{
					_paragraphMarkGroup._font = font;
					_paragraphMarkGroup._characterSettings = settings;
					_paragraphMarkGroup._contentItems.Clear();
				}

				this.VerifyMarkContent();

				return _paragraphMarkGroup;
			}
		}

		#endregion // ParagraphMarkGroup

		#region ParentCell

		/// <summary>
		/// Null unless the direct parent is a table cell. ParentRow and ParentTable chain from this
		/// and stay null outside a table.
		/// </summary>
		internal TableCellLayoutNode ParentCell
		{
			get { return this.ParentLayoutNode as TableCellLayoutNode; }
		}

		#endregion // ParentCell

		#region ParentRow

		internal TableRowLayoutNode ParentRow
		{
			get
			{
				TableCellLayoutNode cell = this.ParentCell;
				return (null != cell) ? cell.ParentRow : null;
			}
		}

		#endregion // ParentRow

		#region ParentTable

		internal TableLayoutNode ParentTable
		{
			get
			{
				TableRowLayoutNode row = this.ParentRow;
				return (null != row) ? row.ParentTable : null;
			}
		}

		#endregion // ParentTable
    
		#region RunSettingsResolved

		/// <summary>
		/// Reads through _paragraph with no null check, unlike IsContextual.
		/// </summary>
		internal CharacterSettings RunSettingsResolved
		{
			get { return _paragraph.RunSettingsResolved; }
		}

		#endregion // RunSettingsResolved

		#region SettingsResolved

		internal ParagraphSettings SettingsResolved
		{
			get { return _paragraph.SettingsResolved; }
		} 
    
		#endregion // SettingsResolved	
	
		#region Spacing

		internal ParagraphSpacingSettings Spacing
		{
			get
			{
				ParagraphSettings settings = this.SettingsResolved;

				return (null != settings) ? settings.Spacing : null;
			}
		}

		#endregion // Spacing 
		#endregion // Properties

		#region IRunLayoutNodeContainer methods
        #region GetDocumentOffsetCountOfLine

        /// <summary>
        /// When the line's offset cannot be found, returns 0 without a paragraph, or else the
        /// paragraph's own document offset. Otherwise it returns the line's offset count plus any
        /// hidden content offsets between the line's start and end. Example: a line at 40 with
        /// length 10 and 2 hidden offsets in 40..50 gives 12.
        /// </summary>
        public int GetDocumentOffsetCountOfLine( IRichTextLine line, bool includeListNumber, bool includeNewLine )
        {
            RichTextLine lineImpl = line as RichTextLine;

            int? lineOffset = this.GetDocumentOffsetOfLine( line, includeListNumber );
            if ( null == lineOffset )
            {
                if ( null == _paragraph )
                    return 0;

                // if we couldn't obtain the offset because the line was from another node
                // then just return that node's offset as opposed to our's
                return _paragraph.GetDocumentOffset();
            }

            int lineLength = lineImpl.GetDocumentOffsetCount( includeListNumber, includeNewLine );
            int endOffset = lineOffset.Value + lineLength;

            return lineLength + this.GetHiddenContentOffsetCount( lineOffset.Value, endOffset );
        }

        #endregion GetDocumentOffsetCountOfLine
        #endregion IRunLayoutNodeContainer methods
    } 
	#endregion // ParagraphLayoutNode Class
}
