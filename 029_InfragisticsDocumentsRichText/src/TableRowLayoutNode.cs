using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Infragistics.Controls.Layouts;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;


namespace Infragistics.Documents.RichText
{
    internal class TableSettingsChangeStatusInfo
    {
        /// <summary>
        /// This field indicates which row the cell that had a settingsResolved changed belonged to.
        /// Since, this may span multipul rows, this is the row the cell was in, not necessarily the ParentRow of the cell.
        /// </summary>
        internal int _rowIndex;

        /// <summary>
        /// This field indicates the index of the cell in its original row (see _rowIndex).
        /// </summary>
        internal int _cellindex;

        /// <summary>
        /// This field is the the TableCellLayoutNode that underwent a settingsResolved change.
        /// </summary>
        internal TableCellLayoutNode _cell;

        /// <summary>
        /// This field is the status that the changing cell is listening for, if this is null obviously we need to update the cell.
        /// </summary>
        internal object _cellStatusInfo;   
    }

    /// <summary>
    /// This struct is used to map each column (index, span) combination to the spanned column width (used as a key for a dictionary).
    /// </summary>
    internal struct TableSpanningKey : IEquatable<TableSpanningKey>, IComparable<TableSpanningKey>
    {
        internal int _index;
        internal int _span;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="index">index of the first column building the spanned column.</param>
        /// <param name="span">The number of columns in the spanned column.</param>
        internal TableSpanningKey(int index, int span)
        {
            _index = index;
            _span = span;
        }

        /// <summary>
        /// Overrides the GetHashCode function.
        /// </summary>
        /// <returns>a hashcode of this key.</returns>
        public override int GetHashCode()
        {
            // The span is shifted 8 bits so keys with swapped index and span values do not hash
            // alike.
            return _index.GetHashCode() ^ (_span.GetHashCode() << 8);
        }

        /// <summary>
        /// Overrides the Equals function.
        /// </summary>
        /// <param name="obj">object to compare to.</param>
        /// <returns>boolean, true if the object equals this key, and false otherwise.</returns>
        public override bool Equals(object obj)
        {
            return (obj is TableSpanningKey) && (this == (TableSpanningKey)obj);
        }

        /// <summary>
        /// Overloads the == operator.
        /// </summary>
        /// <param name="extent1">1st extent to compare.</param>
        /// <param name="extent2">2nd extent to compare.</param>
        /// <returns>boolean, true if the 2 extents are equal, and false otherwise.</returns>
        public static bool operator ==(TableSpanningKey extent1, TableSpanningKey extent2)
        {
            return (extent1._index == extent2._index) && (extent1._span == extent2._span);
        }

        /// <summary>
        /// Overloads the != operator.
        /// </summary>
        /// <param name="extent1">1st extent to compare.</param>
        /// <param name="extent2">2nd extent to compare.</param>
        /// <returns>boolean, true if the 2 extents are not equal, and false otherwise.</returns>
        public static bool operator !=(TableSpanningKey extent1, TableSpanningKey extent2)
        {
            return !(extent1 == extent2);
        }

        /// <summary>
        /// Overrides the ToString function.
        /// </summary>
        /// <returns>A string equivalent of this key.</returns>
        public override string ToString()
        {
            return string.Format("Index: {0}, Span: {1}", _index, _span);
        }

        #region IEquatable<TableSpanningKey> Members

        /// <summary>
        /// Implementes the IEquatable interface.
        /// </summary>
        /// <param name="other">object to compare to.</param>
        /// <returns>bool, true if the extents are equal, false otherwise.</returns>
        public bool Equals(TableSpanningKey other)
        {
            return this == other;
        }

        #endregion

        /// <summary>
        /// Keys order by index first, then by span, so sorting groups spans that start at the same
        /// column.
        /// </summary>
        int IComparable<TableSpanningKey>.CompareTo(TableSpanningKey other)
        {
            int result = this._index.CompareTo(other._index);

            if (result != 0)
                return result;

            return this._span.CompareTo(other._span);
        }
    }

    /// <summary>
    /// This class is used to hold information about all the columns that are spanned over by the key (index and span).
    /// </summary>
    internal class SpannedColumnsInfo
    {
        internal TableSpanningKey _key;

        // The preferred width can come from multiple cells that the col represents if those cells are
        // all part of column spans of a common column.  We should try to find a consistent preferred width
        // from all of those sources.
        internal TableExtent? _preferredWidth;
        internal MinMaxExtent _minMaxWidth;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">The key whose information this class is holding.</param>
        internal SpannedColumnsInfo(TableSpanningKey key)
        {
            _key = key;
        }

        /// <summary>
        /// Returns the maximum width allocated to a column that this key represents.
        /// </summary>
        /// <param name="constraint">The constraint.</param>
        /// <returns>Extent representing the maximum width allocated.</returns>
        internal Extent GetAllocatedMaxWidth(Extent constraint)
        {
            Extent totalWidth;
            
            if (_preferredWidth.HasValue)
            {
                // A resolvable preferred width overrides the measured maximum; otherwise the
                // maximum from content is used.
                Extent? extent = _preferredWidth.Value.GetExtent(constraint, TableExtent.AutoCellWidth);

                if (extent.HasValue)
                {
                    totalWidth = extent.Value;
                }
                else
                {
                    totalWidth = _minMaxWidth._maxValue;
                }
            }
            else
            {
                totalWidth = _minMaxWidth._maxValue;
            }

            // The spanned width is shared evenly among its columns; for example 3000 EMUs over a
            // span of 3 gives 1000 each, with integer division dropping any remainder.
            return new Extent(totalWidth.Emus / _key._span, ExtentUnitType.Emu);
        }

        /// <summary>
        /// Returns the minimum width allocated to a colun represented by the key of this object.
        /// </summary>
        /// <param name="constraint">The constraint.</param>
        /// <returns>Extent representing the minimum width allocated.</returns>
        internal Extent GetAllocatedMinWidth(Extent constraint)
        {
            Extent totalWidth;

            if (_preferredWidth.HasValue)
            {
                Extent? extent = _preferredWidth.Value.GetExtent(constraint, TableExtent.AutoCellWidth);

                if (extent.HasValue)
                {
                    // The minimum never exceeds a resolved preferred width; when the preferred
                    // width does not resolve, the measured minimum is used.
                    totalWidth = Extent.Min(_minMaxWidth._minValue, extent.Value);
                }
                else
                {
                    totalWidth = _minMaxWidth._minValue;
                }
            }
            else
            {
                totalWidth = _minMaxWidth._minValue;
            }

            return new Extent(totalWidth.Emus / _key._span, ExtentUnitType.Emu);
        }
    }

    /// <summary>
    /// Represents a node in the layout tree representing a table row.
    /// </summary>
    internal class TableRowLayoutNode : BlockLayoutNode, ILayoutNodeWithLines
    {
        #region Member Variables

        private TableRowNode _tableRow;

        private RichTextLine _rowMarkLine;

        /// <summary>
        /// The indentation of the row from the left margin.
        /// </summary>
        private Extent _indent;

        internal Extent _height;
        internal Extent? _explicitHeight;

        internal Extent _cellSpacing;
        internal Extent _extraOffsetY;
        internal List<TableCellLayoutNode> _terminatingSpannedCells;

        #endregion //Member Variables

        #region Constructor

        internal TableRowLayoutNode(LayoutNodeBase parent, TableRowNode tableRow)
            : base(parent)
        {
            // Table rows may share the same formatting so use a non-cloning listener for the row if it
            // may be shared. If the row is sealed, then this row is the only one using it, so it is safe to use a cloning listener.
            if (tableRow.IsSealed == false)
            {
                PropertyChangeListenerList.ManageListenerHelper<TableRowNode>(ref _tableRow, tableRow, this, false);
            }
            else
            {
                _tableRow = tableRow;
            }
        }
        #endregion //Constructor

        #region Base Class Overrides

        internal override bool AggregatesChildNodeHeight
        {
            get
            {
                return false;  
            }
        }

        /// <summary>
        /// Returns the horizontal contraint for this node.
        /// </summary>
        public override Extent ConstraintX
        {
            get
            {
                TableLayoutNode tableNode = this.ParentTable;
                return tableNode != null ? tableNode.ConstraintX : default(Extent);
            }
        }

        internal override Extent? ConstraintY
        {
            get
            {
                TableLayoutNode table = this.ParentTable;
                return table != null ? table.ConstraintY : default(Extent?);
            }
        }

        internal override NodeBase DocumentNode
        {
            get { return _tableRow; }
        }

        public override bool HasChildBlocks
        {
            get { return true; }
        }

        internal override Extent Height
        {
            get
            {
                // An explicit height overrides the measured content height; ContentHeight always
                // reports the measured value.
                if (_explicitHeight.HasValue)
                    return _explicitHeight.Value;

                return _height;
            }
        }

        internal override Extent HeightToAggregate
        {
            get
            {
                return Height;
            }
        }

        internal override bool HasMark
        {
            get
            {
                return true;
            }
        }

        public override int LineCount
        {
            get { return 1; }
        }

        internal override string Mark
        {
            get
            {
                return "¤";
            }
        }

        internal override FontSpecification MarkFont
        {
            get
            {
                LayoutManagerBase layoutManager = this.LayoutManager;
                return layoutManager != null ? FontSpecificationCache.Instance.GetFont(layoutManager.Document, layoutManager.MetricsProvider, this.MarkSettings, '¶') : null;
            }
        }

        internal override CharacterSettings MarkSettings
        {
            //Row Marks always use default character settings
            get { return null; }
        }

        internal override LayoutNodeType NodeType
        {
            get { return LayoutNodeType.TableRow; }
        }

        internal override Extent RelativeOffsetY
        {
            get
            {
                // Extra Y offset is added on top of the base offset, which can move the row down
                // beyond its normal stacked position.
                return base.RelativeOffsetY + _extraOffsetY;
            }
        }

        internal override Extent RelativeMarkOffsetX
        {
            get { return this.Width; }
        }

        public override Shading? Shading
        {
            get { return TableSettingsResolved?.Shading; }
        }

        /// <summary>
        /// Overrides the BlockLayoutNode class, this value for a TableRow is the entire width of the table.
        /// </summary>
        public override Rect? ShadingRect
        {
            get 
            {
                Rect? value = base.ShadingRect;

                if (value == null)
                    return null;

                // The shading covers the full span of the row's border blocks; min and max are
                // taken because the first cell is not always the leftmost.
                TableCellLayoutNode firstCell = this.GetFirstCell();
                TableCellLayoutNode lastCell = this.GetLastCell();

                Extent firstOffsetX = firstCell.BorderBlock.OverallOffsetX;
                Extent lastOffsetX = lastCell.BorderBlock.OverallOffsetX;

                Extent firstOffsetRight = firstOffsetX + firstCell.BorderBlock.Width;
                Extent lastOffsetRight = lastOffsetX + lastCell.BorderBlock.Width;

                Extent left = Extent.Min(firstOffsetX, lastOffsetX);
                Extent right = Extent.Max(firstOffsetRight, lastOffsetRight);

                return new Rect(left.LogicalPixels, value.Value.Y, (right - left).LogicalPixels, value.Value.Height);
            }
        }

        #region Visitor Pattern

        internal override void Accept(LayoutNodeVisitor visitor)
        {
            visitor.VisitTableRowLayoutNode(this);
        }

        internal override TReturn Accept<TReturn>(LayoutNodeVisitor<TReturn> visitor)
        {
            return visitor.VisitTableRowLayoutNode(this);
        }

        internal override TReturn Accept<TArg, TReturn>(LayoutNodeVisitor<TArg, TReturn> visitor, TArg argument)
        {
            return visitor.VisitTableRowLayoutNode(this, argument);
        }

        #endregion //Visitor Pattern

        #region Caret Navigation

        internal override CaretLayoutInfo? GetCaretLayoutFromDocumentOffset(int documentOffset, CharacterSettings settingsOverride, LayoutManagerBase.CaretContext context)
        {
            // To get the caret layout of a row, we should return the very end of the
            // trailing offsets of the cell
            int cellOffset = _tableRow.GetDocumentOffset();
            int aggregateCount = _tableRow.AggregateOffsetCount;
            int postfixCount = _tableRow.PostfixOffsetCount;

            // The offset within this node is measured from the start of the row's postfix run, the
            // same position GetDocumentOffsetOfLine returns; an offset at the mark itself gives 0.
            int offsetInNode = documentOffset - (cellOffset + aggregateCount - postfixCount);

            return new CaretLayoutInfo(
                this,
                0, //paragraphIndex is not relevant for a TableRow
                0,//lineIndexInParagraph is not relevant for TableRow,
                documentOffset,
                offsetInNode,
                this.RowMarkLine[0].CharacterSettings,
                context);
        }
        #endregion //Caret Navigation

        /// <summary>
        /// Returns a list of children for this node that intersect the associated viewport.
        /// </summary>
        /// <param name="viewport">Intersecting rectangle of the viewport.</param>
        /// <returns>List of children.</returns>
        public override IEnumerable<ILayoutBlock> GetChildBlocksInViewPort(Rect viewport)
        {
            if (this.HasChildBlocks == false)
                yield break;

            if ((this.ChildNodes == null || this.ChildNodes.Count <= 0))
                yield break;

            double offsetLeft = this.OverallOffsetX.LogicalPixels;
            double offsetTop = this.OverallOffsetY.LogicalPixels;

            LayoutNodeCollection children = this.ChildNodes;

            IEnumerable<LayoutNodeBase> nodesToEnumerate = null;
            AggregatingLayoutNodeCollection aggregatingCollection = 
                            children as AggregatingLayoutNodeCollection;

            // WorkItem 9372
            // Here we want to determine a node that contains the top of 
            // the viewport.  We will then start enumerating nodes at the 
            // identified node.
            if (aggregatingCollection != null && viewport.Top > 0)
            {
                LayoutNodeBase node = aggregatingCollection.GetLayoutNodeContainingOffsetY(
                    new Extent(
                        Math.Max(viewport.Top - offsetTop, 0), 
                        ExtentUnitType.DipLogical));

                nodesToEnumerate = aggregatingCollection.GetLayoutNodes(node);
            }

            // If nothing has been found we should start enumerating at the beginning.
            if (nodesToEnumerate == null)
            {
                nodesToEnumerate = children;
            }

            foreach (LayoutNodeBase node in nodesToEnumerate)
            {
                TableCellLayoutNode cell = node as TableCellLayoutNode;

                if (cell == null)
                    continue;

                // Placeholder cells of a row span carry no border block of their own; the starting
                // cell is returned instead, but only when the table cache reports it as newly
                // added, so a tall spanned cell is yielded once across all the rows it covers.
                if (cell.IgnoreCell)
                {
                    TableCellLayoutNode rowSpanStarter = cell.RowSpanStarter;

                    if (this.ParentTable.CacheRowSpanStarters(rowSpanStarter))
                    {
                        if (rowSpanStarter.BorderBlock != null)
                        {
                            double offsetX = rowSpanStarter.BorderBlock.OverallOffsetX.LogicalPixels;

                            if (offsetX <= viewport.Right)
                            {
                                double width = rowSpanStarter.BorderBlock.Width.LogicalPixels;

                                if (offsetX + width >= viewport.Left)
                                {
                                    yield return rowSpanStarter.BorderBlock;
                                }
                            }
                        }
                    }
                }
                else
                {
                    TableCellLayoutBorderBlock border = cell.BorderBlock;

                    if (border != null)
                    {
                        double offsetX = border.OverallOffsetX.LogicalPixels;
                        double offsetY = border.OverallOffsetY.LogicalPixels;

                        // Cells are laid out left to right, so once one starts past the viewport's
                        // right or bottom edge no later cell can be visible and the loop stops.
                        if (offsetX > viewport.Right || offsetY > viewport.Bottom)
                            break;

                        double height = border.Height.LogicalPixels;
                        double width = border.Width.LogicalPixels;

                        // A cell ending before the viewport's left or top edge is skipped but
                        // later cells are still checked.
                        if (offsetX + width < viewport.Left || offsetY + height < viewport.Top)
                            continue;

                        if (cell.RowSpan > 1)
                        {
                            // Recording a visible spanning cell here keeps the placeholder branch
                            // in following rows from yielding it a second time.
                            this.ParentTable.CacheRowSpanStarters(cell);
                        }

                        yield return border;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first ParagraphLayoutNode for a row (at the first cell of the row).
        /// </summary>
        internal override ParagraphLayoutNode GetFirstParagraph()
        {
            TableCellLayoutNode firstCell = this.GetFirstCell();
            return firstCell != null ? firstCell.GetFirstParagraph() : null;
        }

        /// <summary>
        /// Returns the last ParagraphLayoutNode for a row (at the last cell of the row).
        /// </summary>
        internal override ParagraphLayoutNode GetLastParagraph()
        {
            TableCellLayoutNode lastCell = this.GetLastCell();
            return lastCell != null ? lastCell.GetLastParagraph() : null;
        }

        public override int GetIndexOfLine(IRichTextLine line)
        {
            return line == this.RowMarkLine ? 0 : -1;
        }

        public override IRichTextLine GetLineAtDocumentOffset(int documentOffset)
        {
            {
                int cellOffset = _tableRow.GetDocumentOffset();
                int aggregateCount = _tableRow.AggregateOffsetCount;

                // Any offset inside the row's aggregate range, including offsets that belong to
                // its cells, resolves to the row-mark line here; the range is half-open, so start
                // + count is excluded.
                if (documentOffset >= cellOffset && documentOffset < cellOffset + aggregateCount)
                {
                    return this.RowMarkLine;
                }
            }

            return null;
        }

        public override IRichTextLine GetLineAtIndex(int index)
        {
            if (index == 0)
                return this.RowMarkLine;

            return base.GetLineAtIndex(index);
        }

        public override Rect? GetLineBounds(IRichTextLine line, bool includeParagraphMarks)
        {
            if (line != this.RowMarkLine)
                return null;

            var overallRect = this.OverallRect;

            if (overallRect != null && includeParagraphMarks)
                overallRect = new Rect(
                    overallRect.Value.Left, 
                    overallRect.Value.Top,
                    this.RowMarkLine.WidthIncludingParagraphMark.LogicalPixels,
                    overallRect.Value.Height);

            return overallRect;
        }

        public override IEnumerable<IRichTextLine> GetLines(Rect? overallRect = null)
        {
            if (overallRect != null)
            {
                var lineBounds = this.GetLineBounds(this.RowMarkLine, true);

                if (lineBounds == null || CoreUtilities.IntersectsWith(lineBounds.Value, overallRect.Value) == false)
                    yield break;
            }

            yield return this.RowMarkLine;
        }

        internal override ILayoutNodeWithLines GetNodeWithLinesAtPoint(ref Point point)
        {
            Point pointLocal = point;

            // The point becomes row-local and is clamped at 0 so points above or left of the row
            // still resolve to the first cell instead of going negative.
            point.X = Math.Max(point.X - (this.RelativeOffsetX + this.ContentRelativeOffsetX).LogicalPixels, 0);
            point.Y = Math.Max(point.Y - (this.RelativeOffsetY + this.ContentRelativeOffsetY).LogicalPixels, 0);

            TableLayoutNode tableLayoutNode = this.ParentTable;
            RichTextMargin? rtmargin = (tableLayoutNode == null) ? null : tableLayoutNode.Margins;

            if (rtmargin != null)
            {
                // The table margins are added back because the cells' relative offsets include the
                // table's left and top margins.
                point.X += rtmargin.Value.Left.LogicalPixels;
                point.Y += rtmargin.Value.Top.LogicalPixels;

            }

            LayoutNodeCollection cells = this.ChildNodes;

            int ci = 0;
            for (int ie = cells != null ? cells.Count : 0; ci < ie; ci++)
            {
                TableCellLayoutNode cell = cells[ci] as TableCellLayoutNode;

                if (cell == null)
                    continue;

                TableCellLayoutBorderBlock border = cell.BorderBlock;
                double offsetLeft = border.RelativeOffsetX.LogicalPixels;

                // A cell is skipped only when the point lies past its right edge; this relies on
                // cells being in ascending X order, so the first cell not skipped is the one that
                // holds the point or lies to its right.
                if (offsetLeft <= point.X && offsetLeft + border.Width.LogicalPixels < point.X)
                    continue;

                if (cell.IgnoreCell)
                {
                    // If we are in a spanned cell on a given row (where spanned cells only appear on the first row on which they appear) 
                    // we need to use the offsets of the left coordinates, which would differ from the left coordinates of the original cell (that
                    // is the cell that spans the other cells), and we need to use the original start point which has not been modified by the row
                    point = pointLocal;

                    TableRowLayoutNode rowNode = this;

                    while(rowNode != null)
                    {
                        // Walks down through following rows, adding each row's height, until one
                        // has a real cell at the spanned column; if the table ends first there is
                        // no target and null is returned.
                        rowNode = rowNode.GetSiblingBlock(false, false) as TableRowLayoutNode;

                        if (rowNode == null)
                        {
                            return null;
                        }

                        point.Y += rowNode.Height.LogicalPixels;

                        if (rowNode.GetCellAtColumn(cell.Column) != null)
                        {
                            return rowNode.GetNodeWithLinesAtPoint(ref point);
                        }
                    }

                    return null;
                }

                point.X = Math.Max(point.X - border.RelativeOffsetX.LogicalPixels, 0);
                point.Y = Math.Max(point.Y - border.RelativeOffsetY.LogicalPixels, 0);

                ILayoutNodeWithLines returnNode = cell.GetNodeWithLinesAtPoint(ref point);

                if (returnNode != null)
                {
                    return returnNode;
                }
                
                // Only the first candidate cell is tried; if it has no line under the point the
                // row itself answers, so the caret lands on the row mark rather than a later cell.
                break;
            }

            return this;
        }

        public override RichTextHitTestResult? HitTest(Point layoutPoint)
        {
            // To avoid duplicate calls into the getter, store the value of the OverallRect property in a local variable
            Rect? overallRect = this.OverallRect;

            if (overallRect == null)
                return null;

            RichTextLine rowMarkLine = this.RowMarkLine;

            // The row-mark glyph is tested first, against its own line and content offsets, so it
            // wins over cells and the row body.
            if (rowMarkLine != null && rowMarkLine.Count > 0)
            {
                RichTextLineContent rowMarkLineContent = rowMarkLine[0];

                double offsetX = layoutPoint.X - overallRect.Value.Left;
                double offsetY = layoutPoint.Y - overallRect.Value.Top;

                double top = rowMarkLine.RelativeOffsetY.LogicalPixels + rowMarkLineContent.RelativeOffsetY.LogicalPixels;
                double left = rowMarkLineContent.RelativeOffsetX.LogicalPixels;

                if (offsetY >= top && offsetY <= top + rowMarkLineContent.Height.LogicalPixels)
                {
                    if (offsetX >= left && offsetX <= left + rowMarkLineContent.OverallWidth.LogicalPixels)
                    {
                        return new RichTextHitTestResult(RichTextHitTestResultArea.TableRowMark, this, this, this);
                    }
                }
            }

            // 5.5 px outside the selectable boundary adding a margin of 5px for this
            Rect expandedRect = overallRect.Value;
            expandedRect.X -= 5;
            expandedRect.Width += 7.5;
            expandedRect.Height += 2.5;

            if (!expandedRect.Contains(layoutPoint))
                return null;

            if (this.HasChildBlocks)
            {
                // First, we need to hit test the table cells
                foreach (var childBlock in this.GetChildBlocksInViewPort(overallRect.Value))
                {
                    var childResult = childBlock.HitTest(layoutPoint);

                    if (childResult != null)
                    {
                        return childResult;
                    }
                }
            }

            // Cells whose row span ends on this row belong to an earlier row, so
            // GetChildBlocksInViewPort does not return them; they are tested separately so points
            // in their lower part still reach them.
            if (this._terminatingSpannedCells != null)
            {
                foreach (TableCellLayoutNode termCell in _terminatingSpannedCells)
                {
                    ILayoutBlock childBlock = termCell.BorderBlock;

                    if (childBlock != null)
                    {
                        var childResult = childBlock.HitTest(layoutPoint);

                        if (childResult != null)
                        {
                            return childResult;
                        }
                    }
                }
            }

            // Don't hit test paragraph marks, since they aren't really content

            return new RichTextHitTestResult(RichTextHitTestResultArea.TableRow, this, this, this);
        }
        #endregion //Base Class Overrides

        #region Event Handlers

        /// <summary>
        /// Overrides the OnAddedToTree method in the LayoutNodeBase class.
        /// <see cref="Infragistics.Documents.RichText.LayoutNodeBase.OnAddedToTree"/>
        /// </summary>
        protected internal override void OnAddedToTree(LayoutNodeBase afterNode, LayoutNodeBase beforeNode)
        {
            base.OnAddedToTree(afterNode, beforeNode);

            this.InitializeBordersAndMargins();
        }

        /// <summary>
        /// Overrides the OnChildrenCleared method in the LayoutNodeBase class.
        /// <see cref="Infragistics.Documents.RichText.LayoutNodeBase.OnChildrenCleared"/>
        /// </summary>
        protected override void OnChildrenCleared()
        {
            this.InvalidatelayoutGrid(true);
        }

        /// <summary>
        /// Overrides the OnChildrenAddedAndRmoved method in the LayoutNodeBase class.
        /// <see cref="Infragistics.Documents.RichText.LayoutNodeBase.OnChildrenAddedAndRemoved"/>
        /// </summary>
        protected override void OnChildrenAddedAndRemoved(IEnumerable<LayoutNodeBase> addedNodes,
                                                         IEnumerable<LayoutNodeBase> removedNodes)
        {
            if (addedNodes != null)
            {
                // New cells get their paragraph layout built before the grid is invalidated, so
                // the rebuilt grid sees complete cells.
                TableRowLayoutNode.CreateAddedSubTree(addedNodes, this.LayoutManager);
            }

            this.InvalidatelayoutGrid(true);
        }

        /// <summary>
        /// Overrides the OnDisposed method in the LayoutNodeBase class.
        /// <see cref="Infragistics.Documents.RichText.LayoutNodeBase.OnDisposed"/>
        /// </summary>
        protected override void OnDisposed()
        {
            if (_tableRow != null && _tableRow.IsSealed == false)
            {
                PropertyChangeListenerList.ManageListenerHelper<TableRowNode>(ref _tableRow, null, this, false);
            }
        }

        /// <summary>
        /// Overrides the OnPreDisposed method in the LayoutNodeBase class.
        /// <see cref="Infragistics.Documents.RichText.LayoutNodeBase.OnPreDisposed"/>
        /// </summary>
        protected override void OnPreDisposed()
        {
            // Work Item #254434 :
            // We need to de-register ourselves from the layout grid if we know it.
            TableLayoutNode parentTable = this.ParentTable;

            if (parentTable != null)
            {
                parentTable.InvalidateLayoutGrid(true);
            }

            base.OnPreDisposed();
        }

        /// <summary>
        /// Overrides the OnPropertyChanged method in the LayoutNodeBase class.
        /// <see cref="Infragistics.Documents.RichText.LayoutNodeBase.OnPropertyChanged"/>
        /// </summary>
        protected override void OnPropertyChanged(object sender, string property, object extraInfo)
        {
            base.OnPropertyChanged(sender, property, extraInfo);

            // Settings changes re-read the cell spacing and invalidate the grid, unless the table
            // is applying document settings and will do so itself.
            if (property == "SettingsResolved" || property == "TableSettingsResolved")
            {
                TableLayoutNode table = this.ParentTable;

                if (table != null && table.IsUpdatingDocumentSettings)
                    return;

                this.InitializeBordersAndMargins();

                this.InvalidatelayoutGrid(true);
            }
        }

        #endregion //Event Handlers

        #region DebuggerStepThrough Overrides

        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("Table row: {0}", this.Row);
        }
        #endregion //DebuggerStepThrough Overrides
        #region Properties

        internal TableAlignment Alignment
        {
            get { return this.SettingsResolved.Alignment ?? TableAlignment.Start; }
        }

        internal TableBorderSettings BorderSettingsResolved
        {
            get
            {
                TableSettings settings = this.TableSettingsResolved;
                return settings != null ? settings.Borders : null;
            }
        }

        internal Extent CellSpacing
        {
            get
            {
                return _cellSpacing;
            }
        }

        internal Extent ContentHeight
        {
            get
            {
                return _height;
            }
        }

        internal Extent Indent
        {
            get { return _indent; }
        }

        internal bool IsFirstRowInTable
        {
            // Uses the parent's child list directly, so the row must already be in the tree.
            get { return (this.ParentLayoutNode.ChildNodes.IndexOf(this) == 0); }
        }

        internal bool IsLastRowInTable
        {
            get
            {
                LayoutNodeCollection rows = this.ParentLayoutNode.ChildNodes;
                return (rows.IndexOf(this) == rows.Count - 1);
            }
        }

        internal TableRowLayoutNode NextSiblingRow
        {
            get
            {
                TableLayoutNode table = this.ParentTable;

                if (table == null)
                    return null;

                LayoutNodeCollection rows = table.ChildNodes;

                int myIndex = rows.IndexOf(this);

                // The last row and a row not found in the table both have no next sibling.
                return (myIndex < 0 || myIndex >= rows.Count - 1) ? null : rows[myIndex + 1] as TableRowLayoutNode;
            }
        }

        internal TableLayoutNode ParentTable
        {
            get { return this.ParentLayoutNode as TableLayoutNode; }
        }

        internal TableRowLayoutNode PreviousSiblingRow
        {
            get
            {
                TableLayoutNode table = this.ParentTable;

                if (table == null)
                    return null;

                LayoutNodeCollection rows = table.ChildNodes;

                int myIndex = rows.IndexOf(this);

                return myIndex > 0 ? rows[myIndex - 1] as TableRowLayoutNode : null;
            }
        }

        /// <summary>
        /// Index of this row within the overall table.
        /// </summary>
        internal int Row
        {
            get
            {
                TableLayoutNode table = this.ParentTable;

                return table == null ? -1 : table.ChildNodes.IndexOf(this);
            }
        }

        internal RichTextLine RowMarkLine
        {
            get
            {
                // The line is built lazily and cached; each early return leaves the cache empty so
                // a later call can retry once the manager, document, root and children exist.
                if (_rowMarkLine == null)
                {
                    LayoutManagerBase layoutManager = this.LayoutManager;

                    if (layoutManager == null)
                        return null;

                    RichTextDocument doc = layoutManager.Document;

                    if (doc == null)
                        return null;

                    if (doc.RootNode == null)
                        return null;

                    if (this.ChildNodes == null)
                        return null;

                    _rowMarkLine = new RichTextLine();

                    // The line uses the row-mark settings of the document row, while MarkFont
                    // resolves with null settings; both are used for the same mark.
                    CharacterSettings markSettings = _tableRow.RowMarkSettingsResolved;
                    TextContentGroup group = new TextContentGroup();

                    group._characterSettings = markSettings;

                    char specialChar = '¤';

                    group._font = FontSpecificationCache.Instance.GetFont(doc, layoutManager.MetricsProvider, markSettings, specialChar);
                    group._contentItems.Add(new RichTextGroupContentItem("¤", group._font.WidthOfParagraphMark, 0, 1));

                    group._firstLine = _rowMarkLine;
                    group._firstLineContentIndex = 0;

                    RichTextLineContentData content = default(RichTextLineContentData);
                    content._group = group;
                    content._contentItemIndexInGroup = 0;

                    _rowMarkLine._contentItems.Add(content);

                    _rowMarkLine.IsLastLineInParagraph = true;

                    Extent offsetY;
                    TableCellLayoutNode firstChild = null;

                    // The first child may be something other than a cell; then the no-cell offset
                    // rule below applies.
                    if (this.ChildNodes.Count > 0)
                        firstChild = this.ChildNodes[0] as TableCellLayoutNode;

                    // If this row has a child, it would be the borderblock. We use it
                    // to compute the local logical top of this row mark line
                    if (firstChild !=  null)
                    {
                        offsetY = firstChild.BorderBlock.GetTopAdjustment(true);
                    }
                    else
                    {

                        // In this case, the row mark is the only thing on
                        // this row. We can compute the top relative offset
                        // here from the cell spacing and top margin
                        Extent cellSpacing = this.CellSpacing;
                        TableCellMargins cellMargins = this.TableSettingsResolved.CellMargins;

                        // Without cells the top is one cell spacing, two for the first row since
                        // the table's outer spacing also comes before it, plus the top cell margin
                        // when set.
                        offsetY = cellSpacing;

                        if (this.IsFirstRowInTable)
                            offsetY += cellSpacing;

                        if (cellMargins != null)
                            if (cellMargins.Top != null)
                                offsetY += cellMargins.Top.Value;
                    }

                    _rowMarkLine._width = this.Width;

                    // The mark is drawn 2 logical pixels past the row's right edge; the width is
                    // captured at creation, so ClearRowMarkLine has to be called when the row
                    // width changes.
                    _rowMarkLine._contentItems.Array[0]._offsetX = _rowMarkLine._width + new Extent(2, ExtentUnitType.DipLogical);
                    _rowMarkLine._contentItems.Array[0]._offsetY = offsetY;
                }

                return _rowMarkLine;
            }
        }

        /// <summary>
        /// Return the resolved settings used by this row.
        /// </summary>
        internal TableRowSettings SettingsResolved
        {
            get { return _tableRow.SettingsResolved; }
        }

        internal TableSettings TableSettingsResolved
        {
            get { return _tableRow.TableSettingsResolved; }
        }

        #endregion //Properties

        #region Methods

        internal void ClearRowMarkLine()
        {
            _rowMarkLine = null;
        }

        internal static void CreateAddedSubTree(IEnumerable<LayoutNodeBase> addedNodes, LayoutManagerBase lm)
        {
            List<LayoutNodeBase> doList = new List<LayoutNodeBase>();

            foreach (LayoutNodeBase node in addedNodes)
            {
                TableCellLayoutNode cellNode = node as TableCellLayoutNode;

                if (cellNode != null)
                {
                    // Each added cell gets a new aggregating collection, replacing any child list
                    // it had, so viewport searches by Y offset work inside it.
                    var nodes = new AggregatingLayoutNodeCollection();
                    cellNode.ChildNodes = nodes;

                    var parentNode = cellNode.DocumentNode;

                    // A cell with no document children has nothing to build and is marked loaded
                    // right away.
                    if (parentNode.ChildNodes == null || parentNode.ChildNodes.Count == 0)
                    {
                        cellNode.IsSubTreeLoaded = true;
                        continue;
                    }

                    foreach (NodeBase node2 in parentNode.ChildNodes)
                    {
                        LayoutNodeBase layoutNode = LayoutNodeBase.Create(node2, lm, cellNode);

                        if (layoutNode != null)
                        {
                            nodes.Add(layoutNode);
                            doList.Add(layoutNode);
                        }
                    }

                    // The cell's paragraphs are built out before the cell is marked loaded, and
                    // the shared list is cleared so the next cell starts empty.
                    TableCellLayoutNode.CreateAddedSubTree(doList, lm);
                    doList.Clear();

                    cellNode.IsSubTreeLoaded = true;
                }
            }
        }

        internal TableCellLayoutNode GetCellAtColumn(
            int columnIndex, bool includeCellsThatTerminateOnThisRow = false)
        {
            LayoutNodeCollection cells = this.ChildNodes;
            int count = cells != null ? cells.Count : 0;

            for (int i = 0; i < count; i++)
            {
                TableCellLayoutNode cell = cells[i] as TableCellLayoutNode;

                if (cell != null && cell.IgnoreCell == false)
                {
                    // A cell matches when the column falls in its half-open range [Column, Column
                    // + ColumnSpan); placeholder cells are ignored.
                    if (columnIndex >= cell.Column && columnIndex < cell.Column + cell.ColumnSpan)
                    {
                        return cell;
                    }

                    if (columnIndex < cell.Column)
                    {
                        // The cells are in ascending column order so no need to search further,
                        // if the columnIndex is less than the column we are checking, get out
                        break;
                    }
                }
            }

            // Cells ending their row span on this row are not child cells here, so they are
            // searched only on request.
            if (includeCellsThatTerminateOnThisRow && _terminatingSpannedCells != null)
            {
                count = _terminatingSpannedCells.Count;
                for (int i = 0; i < count; i++)
                {
                    TableCellLayoutNode cell = _terminatingSpannedCells[i];
                    if (cell != null && columnIndex >= cell.Column && columnIndex < cell.Column + cell.ColumnSpan)
                    {
                        return cell;
                    }
                }
            }

            return null;
        }

        public int? GetDocumentOffsetOfLine(IRichTextLine line, bool includeListNumber)
        {
            if (_tableRow == null)
                return null;

            // Mirrors the caret computation: the single row-mark line always starts at the first
            // postfix offset of the row, whatever line is passed in.
            return _tableRow.GetDocumentOffset() + _tableRow.AggregateOffsetCount - _tableRow.PostfixOffsetCount;
        }

        public Extent GetExtraSpacingAtBottom(IRichTextLine line)
        {
            return default(Extent);
        }

        public Extent GetExtraSpacingAtTop(IRichTextLine line)
        {
            return default(Extent);
        }

        /// <summary>
        /// Returns the TableCellLayoutNode associated with the first column of this table row.
        /// </summary>
        /// <returns></returns>
        internal TableCellLayoutNode GetFirstCell()
        {
            LayoutNodeCollection children = this.ChildNodes;
            return (children != null && children.Count > 0) ? children[0] as TableCellLayoutNode : null;
        }

        /// <summary>
        /// Returns the TableCellLayoutNode associated with the last column of this table row.
        /// </summary>
        internal TableCellLayoutNode GetLastCell()
        {
            LayoutNodeCollection children = this.ChildNodes;
            return (children != null && children.Count > 0) ? children[children.Count - 1] as TableCellLayoutNode : null;
        }

        internal Extent GetMinHeight(bool includeExactHeightSetting = false)
        {
            Extent extent = this.ContentHeight;

            LayoutManagerBase layoutManager = this.LayoutManager;

            if (layoutManager != null && layoutManager.IsPageLayout)
            {
                TableRowSettings settings = this.SettingsResolved;

                if (settings != null)
                {
                    if (settings.Height != null)
                    {
                        // An exact row height only applies in page layout and can only lower the
                        // minimum below the content height, never raise it.
                        if (settings.Height.Value.Rule == ExtentRule.Exact)
                            return Extent.Min(settings.Height.Value.Extent, extent);
                    }
                }
            }

            return extent;
        }

        internal void InitializeIndent()
        {
            _indent = this.TableSettingsResolved.TableIndent ?? default(Extent);
        }

        internal void InvalidatelayoutGrid(bool processLayoutAsynchronously = false)
        {
            TableLayoutNode tableLayoutNode = this.ParentLayoutNode as TableLayoutNode;

            if (tableLayoutNode != null)
            {
                tableLayoutNode.InvalidateLayoutGrid(processLayoutAsynchronously);
            }
        }

        internal void OnInvalidateMinMaxWidth(TableCellLayoutNode cell)
        {
            TableLayoutNode table = this.ParentLayoutNode as TableLayoutNode;

            if (table != null)
            {
                table.OnInvalidateMinMaxWidth(cell);
            }
        }

        internal void PerformFinalAlignments(Extent widthConstraint)
        {
            TableSettings tableSettings = this.TableSettingsResolved;

            // The row mark has to be taken into account.
            Extent availableWidth = widthConstraint - (this.Indent + 
                (this.RowMarkLine == null ? default(Extent) : this.RowMarkLine.WidthIncludingParagraphMark));

            Extent indentAdjust = default(Extent);

            // With no spare width the adjustment stays zero, so a row wider than the constraint is
            // placed at indent plus margin without shifting left.
            if (availableWidth.Emus > 0)
            {
                if (tableSettings.Alignment != null && availableWidth.LogicalPixels > 0)
                {
                    switch (tableSettings.Alignment.Value)
                    {
                        // Center alignment
                        case TableAlignment.Center:

                            // Center
                            indentAdjust = new Extent(availableWidth.Emus / 2, ExtentUnitType.Emu);

                            break;

                        case TableAlignment.End:

                            indentAdjust = availableWidth;
                            break;
                    }
                }
            }

            RichTextMargin? parentMargins = this.ParentTable.Margins;

            // Final X is alignment shift + table indent + table left margin; the cells then align
            // themselves inside that offset.
            Extent rowOffsetX = indentAdjust + Indent + (parentMargins != null ? parentMargins.Value.Left : default(Extent));

            this.SetRelativeOffsetX(rowOffsetX);

            LayoutNodeCollection cells = this.ChildNodes;

            int ci = 0;
            for (int ie = cells != null ? cells.Count : 0; ci < ie; ci++)
            {
                TableCellLayoutNode cell = cells[ci] as TableCellLayoutNode;

                if (cell != null)
                {
                    cell.BorderBlock.PerformFinalAlignments();
                }
            }
        }

        private void InitializeBordersAndMargins()
        {
            TableRowSettings settings = _tableRow.SettingsResolved;

            // Spacing is rounded to whole device pixels so cell edges stay crisp; when unset it is
            // zero.
            _cellSpacing = settings.CellSpacing == null ? default(Extent) : 
                 Extent.RoundToIntegralDevicePixelExtent(settings.CellSpacing.Value, null);
        }

        int? ILayoutNodeWithLines.GetDocumentOffsetFromLayoutPoint(System.Windows.Point relativePoint, bool includeListNumbers, bool includeParagraphMarks)
        {
            int paragraphMarkLength = _tableRow.PostfixOffsetCount;

            // Points left of the row's width fall on the cells, so only a point at or past the
            // row's right edge maps to the row mark; a row with no postfix offsets has no mark to
            // map to and yields null.
            if (paragraphMarkLength == 0 || relativePoint.X < this.Width.LogicalPixels)
                return null;

            // The row mark's offset is the last postfix run of the row: start plus aggregate count
            // minus postfix count. For example a row at offset 100 with 40 aggregate offsets and 1
            // postfix offset puts the mark at 139.
            return _tableRow.GetDocumentOffset() + _tableRow.AggregateOffsetCount - paragraphMarkLength;
        }

        int ILayoutNodeWithLines.GetDocumentOffsetCountOfLine(IRichTextLine line, bool includeListNumber, bool includeNewLine)
        {
            return 1;
        }

        #endregion //Methods
    }
}
