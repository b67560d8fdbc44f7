/*
 * Draws the current text selection of a rich document view as filled rectangles on an adornment
 * layer, plus a separate translucent overlay for selected list indicators. The constructor
 * subscribes to the view's layout, activation and focus events and to the selection manager's
 * property changes, and each handler recomputes the fill colors, the geometry or both. The drawing
 * objects (one canvas holding two paths) are built once by InitializeAdornments, and the update
 * methods return early until that has happened, so nothing is drawn before the adornment layer
 * exists. Selection geometry is rebuilt from scratch on each update by intersecting the sorted
 * selection ranges with the currently visible lines. OnUnloaded detaches every handler and removes
 * the adornment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Media;
using System.ComponentModel;

using Infragistics.Documents.RichText;

namespace Infragistics.Controls.Editors
{
    internal class SelectionAdornmentGenerator : RichTextAdornmentGeneratorBase
    {
        /// <summary>
        /// Per-line values cached once per geometry rebuild, so the range loop can reuse a line's
        /// end offset and paragraph-mark choice instead of asking the line proxy again for every
        /// selection range.
        /// </summary>
        internal struct LineElementProxyInfo
        {
            internal int LineEndDocumentOffset;
            internal bool IncludeParagraphMark;

            internal LineElementProxyInfo(int lineEndDocumentOffset, bool includeParagraphMark)
            {
                this.LineEndDocumentOffset = lineEndDocumentOffset;
                this.IncludeParagraphMark = includeParagraphMark;
            }
        }

        #region LineElementProxyOffsetComparer class

        internal class LineElementProxyOffsetComparer : IComparer<LineElementProxy>
        {
            internal LineElementProxyOffsetComparer() { }

            #region IComparer<LineElementProxy> Members

            int IComparer<LineElementProxy>.Compare(LineElementProxy x, LineElementProxy y)
            {
                // Orders proxies by the start offset cached on them during the rebuild; for
                // offsets 10 and 25 this returns -15, so the line starting at 10 sorts first.
                return x.CachedOffsetForSelectionAdornmentGenerator - y.CachedOffsetForSelectionAdornmentGenerator;
            }

            #endregion
        }

        #endregion // LineElementProxyOffsetComparer class




        private Canvas _selectionPathCanvas;
        private Path _selectionPath;
        private Path _selectionPathListIndicators;
        private AdornmentInfo _selectionAdornmentInfo;

        private RichDocumentView _documentView;
        private ViewSelectionManager _selectionManager;
        private bool _adornmentsInitialized;

        /// <summary>
        /// Each thread lazily creates its own brush, since a WPF brush that is not frozen can only
        /// be used on the thread that created it.
        /// </summary>
        [ThreadStatic]
        private static SolidColorBrush s_listIndicatorSelectionBrush;

        private const double MIN_LINE_SELECTION_WIDTH = 6d;

        /// <summary>
        /// Subscribes before initializing; if the adornment layer does not exist yet,
        /// InitializeAdornments does nothing and OnTextAreaInitialized retries it later.
        /// </summary>
        internal SelectionAdornmentGenerator(RichDocumentView documentView)
            : base(documentView, AdornmentLayerInfo.Selection)
        {
            Infragistics.CoreUtilities.ValidateNotNull(documentView, "documentView");
            Infragistics.CoreUtilities.ValidateNotNull(documentView.SelectionManager, "documentView.SelectionManager");

            this._documentView = documentView;
            this._selectionManager = documentView.SelectionManager;
            documentView.LayoutChanged += this._documentView_LayoutChanged;
            this._documentView.Activated += this._documentView_ActivationChanged;
            this._documentView.Deactivated += this._documentView_ActivationChanged;
            this._documentView.FocusLost += this._documentView_FocusChange;
            this._documentView.FocusReceived += this._documentView_FocusChange;
            this._selectionManager.PropertyChanged += this._selectionManager_PropertyChanged;

            this.InitializeAdornments();
        }

        static Brush ListIndicatorSelectionBrush
        {
            get
            {
                if (s_listIndicatorSelectionBrush == null)
                {
                    // Alpha 90 of 255 makes the gray roughly 35% opaque, so list indicator text
                    // stays visible beneath it.
                    s_listIndicatorSelectionBrush = new SolidColorBrush(Color.FromArgb(90,96,96,96));
                }

                return s_listIndicatorSelectionBrush;
            }
        }


        private void _documentView_ActivationChanged(object sender, EventArgs e)
        {
            this.UpdateSelectionPathColors();
        }

        private void _documentView_FocusChange(object sender, EventArgs e)
        {
            this.UpdateSelectionPathColors();
        }

        /// <summary>
        /// A layout change can move every line, so colors and both geometries are recomputed rather
        /// than only the part that changed.
        /// </summary>
        private void _documentView_LayoutChanged(object sender, RichDocumentViewLayoutChangedEventArgs e)
        {
            this.UpdateSelectionPathColors();
            this.UpdateSelectionPathGeometry();
            this.UpdateListIndicatorSelectionPathGeometry();
        }

        private void _selectionManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The paths are null until InitializeAdornments has run, so property changes arriving
            // earlier are ignored.
            if (this._adornmentsInitialized == false)
                return;

            string propName = e.PropertyName;
            if (propName == "Length")
            { 
                ViewSelectionManager selMgr = this._selectionManager;

                // Only display the selection Adornment generator if the selection is active
                if (selMgr.Selection.Start == selMgr.Selection.End &&
                    selMgr.CurrentMouseActivityType != ViewSelectionManager.MouseActivityType.MultiSelect)
                    this._selectionPath.Visibility = Visibility.Collapsed;
                else
                {
                    // Colors and geometry are brought up to date before the path is made visible,
                    // so a stale shape is never shown.
                    this.UpdateSelectionPathColors();
                    this.UpdateSelectionPathGeometry();
                    this._selectionPath.Visibility = Visibility.Visible;
                }
            }
            else if (propName == "ListIndicatorSelections")
            {
                // With no list indicator selected the overlay is hidden but its geometry is left
                // as it was; it is rebuilt the next time it becomes visible.
                if (this._selectionManager.Selection.IsListIndicatorSelected == false)
                {
                    this._selectionPathListIndicators.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.UpdateSelectionPathColors();
                    this.UpdateListIndicatorSelectionPathGeometry();
                    this._selectionPathListIndicators.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Walks from the node at the offset up through its parents and returns the nearest
        /// enclosing table cell, or null when the offset lies outside any cell or no node is found
        /// there.
        /// </summary>
        private TableCellNode GetTableCellNodeFromOffset(int documentOffset, RichTextDocument document)
        {
            NodeBase bnode = document.GetNodeAtDocumentOffset(documentOffset);
            while (bnode != null)
            {
                TableCellNode tnode = bnode as TableCellNode;
                if (tnode != null)
                {
                    return tnode;
                }
                else
                {
                    bnode = bnode.Parent;
                }
            }

            return null;
        }

        private void InitializeAdornments()
        {
            // Guard makes the method safe to call from both the constructor and
            // OnTextAreaInitialized; it runs only once, and only once a layer exists.
            if (this._adornmentsInitialized || this.AdornmentLayer == null)
                return;

            this._selectionPathCanvas = new Canvas();
            this._selectionPath = new Path();
            this._selectionPathListIndicators = new Path();
            // The list indicator path is added first, so with equal Z-index the main selection
            // path renders above it.
            this._selectionPathCanvas.Children.Add(this._selectionPathListIndicators);
            this._selectionPathCanvas.Children.Add(this._selectionPath);
            // Anchoring the canvas at (0,0) lets the geometry use text-area coordinates directly.
            this._selectionAdornmentInfo = this.AdornmentLayer.AddAdornment(this._selectionPathCanvas, new Point(0, 0));
            this._adornmentsInitialized = true;
        }

        /// <summary>
        /// Only the main selection geometry is refreshed here, and only when the selection is not a
        /// bare caret.
        /// </summary>
        protected internal override void OnRefreshAdornments()
        {
            if (this._selectionManager.Selection.Start != this._selectionManager.Selection.End)
                this.UpdateSelectionPathGeometry();
        }

        protected internal override void OnTextAreaInitialized()
        {
            base.OnTextAreaInitialized();
            this.InitializeAdornments();
        }

        /// <summary>
        /// Builds one rectangle per selected list indicator range, from the X positions of its
        /// start and end offsets and the vertical extent of the line holding its start. Example: a
        /// paragraph at Y 300 with a line at relative Y 20, scrolled by 250 and 18 pixels tall,
        /// gives a rectangle from Y 70 to 86.
        /// </summary>
        private void UpdateListIndicatorSelectionPathGeometry()
        {
            if (this._adornmentsInitialized == false)
                return;

            List<Range> selectedListIndicators = this._selectionManager.Selection.SelectedListIndicators;

            int count = selectedListIndicators.Count;
            if (count < 1)
            {
                // Clearing Data removes rectangles left over from an earlier selection.
                this._selectionPathListIndicators.Data = null;
                return;
            }

            RichDocumentView docView = this.DocumentView;

            int i = 0;

            GeometryGroup selectionGeometryGroup = new GeometryGroup();

            while (i < count)
            {
                var range = selectedListIndicators[i];

                ILayoutBlock block;
                IRichTextLine line;

                if (docView.LayoutBlockLineFromDocumentOffset(range.Start, out block, out line))
                {
                    ParagraphLayoutNode para = block as ParagraphLayoutNode;

                    var startPoint = docView.TextAreaPointFromDocumentOffset(range.Start, false);
                    var endPoint = docView.TextAreaPointFromDocumentOffset(range.End, false);

                    if (startPoint != null && endPoint != null)
                    { 
                        double y = line.RelativeOffsetY.LogicalPixels + para.OverallOffsetY.LogicalPixels;
                        y -= docView.VerticalViewOffset;
                        var p1 = new Point(startPoint.Value.X, y);
                        var p2 = new Point(endPoint.Value.X, y + line.OverallHeight.LogicalPixels - 2);

                        RectangleGeometry spanGeometry = new RectangleGeometry();
                        spanGeometry.Rect = new Rect(p1, p2);
                        selectionGeometryGroup.Children.Add(spanGeometry);
                    }
                }

                i++;
            }

            this._selectionPathListIndicators.Data = selectionGeometryGroup;
        }

        /// <summary>
        /// Works in three phases: cache each visible line's offsets and sort the lines by start
        /// offset, then for each non-empty range clip it against every overlapping line and add one
        /// rectangle per line, and finally add one rectangle for each fully selected table cell.
        /// The result replaces the main path's geometry.
        /// </summary>
        private void UpdateSelectionPathGeometry()
        {
            if (this._adornmentsInitialized == false)
                return;

            RichDocumentView docView = this._documentView;

            bool includeListIndicators = this._selectionManager.Selection.IsListIndicatorSelected;

            // With no visible lines the method returns without touching Data, so the previous
            // geometry stays in place.
            if (docView.VisibleLinesInMiddleLayerCount < 1)
                return;

            List<Range> ranges = docView.Selection.GetSortedRanges();

            int i = 0;

            // Nonzero makes overlapping rectangles fill as a union; the default EvenOdd rule would
            // leave the overlaps unfilled.
            GeometryGroup selectionGeometryGroup = new GeometryGroup { FillRule = FillRule.Nonzero };

            List<LineElementProxy> lineProxies = docView.GetAllVisibleLinesInAllLayoutPlanes();

            double verticalViewOffset = docView.VerticalViewOffset;

            // Log and cache the table cell layout nodes that need to occupy more space around the top and
            // left sides in order to look good.
            // 
            Dictionary<TableCellLayoutNode, Rect> tableCellUniqueLayoutNodesToRects = new Dictionary<TableCellLayoutNode, Rect>();

            int countLineProxies = lineProxies.Count;

            Dictionary<LineElementProxy, LineElementProxyInfo> elementToInfo = new Dictionary<LineElementProxy, LineElementProxyInfo>(countLineProxies);

            LineElementProxyInfo elementInfo;

            foreach (var lineProxy in lineProxies)
            {
                // Lines whose layout block is zombied get no cached values and are skipped again
                // in the range loop.
                if (lineProxy.IsLayoutBlockZombied)
                    continue;

                // The start offset is stored on the proxy itself because the comparer sorts on
                // that field.
                lineProxy.CachedOffsetForSelectionAdornmentGenerator = lineProxy.GetLineStartDocumentOffset(includeListIndicators, false);
                // Drop-cap blocks never count the paragraph mark as part of the line.
                bool includeParagraphMark = lineProxy.LayoutBlock.IsDropCap == false;
                int lineEndDocumentOffset = lineProxy.GetLineEndDocumentOffset(false, includeParagraphMark);

                elementInfo = new LineElementProxyInfo(lineEndDocumentOffset, includeParagraphMark);

                elementToInfo.Add(lineProxy, elementInfo);
            }

            // Sorting into document order lets the line loop stop at the first line that contains
            // the range end.
            lineProxies.Sort(new LineElementProxyOffsetComparer());

            while (i < ranges.Count)
            {
                var range = ranges[i];

                // A zero-length range is a caret and draws nothing.
                if (range.Length < 1)
                {
                    i++;
                    continue;
                }

                int rangeStart = range.Start;
                int rangeEnd = range.End;

                // If the layout is dirty since the range is not visible
                // in the view and the document and layout are not congruent
                // then just go to the next range
                int? firstVisibleDocumentOffset = docView.FirstVisibleDocumentOffset;
                int? lastVisibleDocumentOffset = docView.LastVisibleDocumentOffset;
                // When the visible offsets are unknown and layout is dirty or partial, offsets and
                // layout may disagree, so the range is skipped; if layout is otherwise settled,
                // the null offsets make both comparisons below false and the range is still
                // processed.
                if (firstVisibleDocumentOffset == null ||
                    lastVisibleDocumentOffset == null)
                {
                    if (docView.LayoutManager.Status == LayoutManagerProcessStatus.Dirty ||
                        docView.LayoutManager.Status == LayoutManagerProcessStatus.Partial)
                    {
                        i++;
                        continue;
                    }
                }

                // The range ends before the visible window, so a later range may still be visible.
                if (rangeEnd < firstVisibleDocumentOffset)
                {
                    i++;
                    continue;
                }

                // Ranges are sorted, so once one starts past the visible window every later one
                // does too.
                if (rangeStart > lastVisibleDocumentOffset)
                {
                    break;
                }

                foreach (var lineProxy in lineProxies)
                {
                    // Table rows with no content height have nothing to highlight.
                    if (lineProxy.LayoutBlock is TableRowLayoutNode &&
                        lineProxy.ContentHeight == 0)
                        continue;

                    if (lineProxy.IsLayoutBlockZombied)
                        continue;

                    int lineStartDocumentOffset = 0;
                    int lineEndDocumentOffset = 0;
                    bool includeParagraphMark = false;

                    // Cached values are used when present; otherwise the same values are computed
                    // directly from the proxy.
                    if (elementToInfo.TryGetValue(lineProxy, out elementInfo))
                    {
                        lineStartDocumentOffset = lineProxy.CachedOffsetForSelectionAdornmentGenerator;
                        lineEndDocumentOffset = elementInfo.LineEndDocumentOffset;
                        includeParagraphMark = elementInfo.IncludeParagraphMark;
                    }
                    else
                    {
                        lineStartDocumentOffset = lineProxy.GetLineStartDocumentOffset(includeListIndicators, false);
                        includeParagraphMark = lineProxy.LayoutBlock.IsDropCap == false;
                        lineEndDocumentOffset = lineProxy.GetLineEndDocumentOffset(false, includeParagraphMark);
                    }

                    // These two checks skip lines that do not overlap the range.
                    if (rangeEnd < lineStartDocumentOffset)
                        continue;

                    if (rangeStart >= lineEndDocumentOffset)
                        continue;

                    int tempStart;

                    // Clips the range to the line. Example: range [40,95) and line [50,80) give
                    // start 50 and end 80 with lastLine true; the next line [80,100) gives start
                    // 80 and end 95, where endRange becomes true and the line loop stops.
                    if (rangeStart >= lineStartDocumentOffset)
                        tempStart = rangeStart;
                    else
                        tempStart = lineStartDocumentOffset;

                    int tempEnd;
                    bool lastLine = false;

                    if (rangeEnd >= lineEndDocumentOffset)
                    {
                        tempEnd = lineEndDocumentOffset;
                        lastLine = true;
                    }
                    else
                        tempEnd = rangeEnd;

                    bool endRange = rangeEnd <= lineEndDocumentOffset;

                    Point? pStart = docView.TextAreaPointFromDocumentOffset(tempStart, false);

                    Point? pEnd = null;
                    // When the selection runs to the end of the line, the right edge comes from
                    // the line's bounds, including the paragraph mark where counted, rather than
                    // from the position of the last character.
                    if (lastLine)
                    {
                        var lineBounds = lineProxy.LayoutBlock.GetLineBounds(lineProxy.RichTextLine, includeParagraphMark);

                        if (lineBounds != null)
                            pEnd = new Point(lineBounds.Value.Right, lineBounds.Value.Top);
                    }

                    if (pEnd == null)
                        pEnd = docView.TextAreaPointFromDocumentOffset(tempEnd, lastLine);

                    // If either position cannot be resolved the line is skipped, and if the range
                    // would have ended on this line there is nothing more to draw for it.
                    if (pStart == null || pEnd == null)
                    {
                        if (endRange == true)
                            break;
                        else
                            continue;
                    }

                    // One pixel that trims table cell rectangles and, for partially selected
                    // cells, the bottom edge of line rectangles.
                    double lineSpan = 1d;
                    bool includeParagraphMarkAdjustment = false;
                    bool isListNumber = false;

                    // Check for list number offsets
                    if (docView.Document.GetIsDocumentOffsetListNumber(tempStart))
                    {
                        // Since there may be multiple paragraphs with the same list number associated
                        // with the list indicator at the current index, ask the LayoutManager for the
                        // paragraph at the current document offset
                        var para = docView.LayoutManager.GetParagraphAtDocumentOffset(tempStart);
                        if (para != null && para.LineCount > 0)
                        {
                            // now we need to use the width of the first visible span
                            var line = para.GetLineAtIndex(0);
                            // The rectangle keeps its start X and takes its width from the first
                            // item of the paragraph's first line, so it covers the list number;
                            // the end Y is kept.
                            pEnd = new Point(pStart.Value.X + line[0].ContentWidth.LogicalPixels, pEnd.Value.Y);
                            isListNumber = true;
                        }
                    }
                    else
                    {
                        TableCellNode cellNode = GetTableCellNodeFromOffset(tempStart, docView.Document);
                        if (cellNode != null)
                        {
                            var cellViewNode = docView.LayoutManager.NodeMap[cellNode] as TableCellLayoutNode;
                            if (cellViewNode != null)
                            {
                                DocumentSpan tableSpan = cellViewNode.DocumentNode.GetDocumentSpan();

                                // When the selection covers the whole cell, its parent block's
                                // border rectangle is recorded once, shifted by the scroll offset
                                // and shrunk by one pixel, and no per-line rectangle is drawn for
                                // this line.
                                if (range.Contains(tableSpan.Start, tableSpan.End))
                                {
                                    Rect r = cellViewNode.ParentBlock.BorderRect.Value;
                                    r = new Rect(r.Left, r.Top - verticalViewOffset, r.Width - lineSpan, r.Height - lineSpan);

                                    if (tableCellUniqueLayoutNodesToRects.ContainsKey(cellViewNode))
                                        continue;
                                    else
                                        tableCellUniqueLayoutNodesToRects.Add(cellViewNode, r);
                                        continue;
                                }
                                else
                                {
                                    // A partially selected cell keeps per-line rectangles, with
                                    // the bottom pulled up by one pixel.
                                    includeParagraphMarkAdjustment = true;
                                }
                            }
                        }
                    }

                    ILayoutNodeWithLines node = lineProxy.LayoutBlock as ILayoutNodeWithLines;

                    IRichTextLine line2 = lineProxy.RichTextLine;

                    // The node's extra spacing above and below the line extends the rectangle over
                    // that spacing.
                    double topEdge = node.GetExtraSpacingAtTop(line2).LogicalPixels;
                    double bottomEdge = node.GetExtraSpacingAtBottom(line2).LogicalPixels;
                    double lineHeight = line2.OverallHeight.LogicalPixels;


                    double y = lineProxy.TextAreaOffsetY - topEdge;

                    // Example: line Y 100, top spacing 2, height 16, bottom spacing 3 and no cell
                    // adjustment give Y 98 to 119, then 119.5 after the half-pixel added below.
                    double y2 = lineProxy.TextAreaOffsetY + lineHeight - (includeParagraphMarkAdjustment ? lineSpan : 0d) + bottomEdge;

                    // For a 16-pixel line this trims 0.08 pixels instead of adding the half pixel.
                    if (isListNumber)
                        // Since the typography requires a small adjustment we need to take the height of the line into
                        // account since it may be larger than the line render height when dealing with real text
                        //
                        y2 -= (lineHeight * 0.005);
                    else
                        y2 += 0.5;

                    Point p1 = new Point(pStart.Value.X, y);

                    Point p2 = new Point(pEnd.Value.X, y2);

                    RectangleGeometry spanGeometry = new RectangleGeometry();
                    spanGeometry.Rect = new Rect(p1, p2);
                    selectionGeometryGroup.Children.Add(spanGeometry);

                    // This line holds the end of the range, so later lines cannot overlap it.
                    if (endRange == true)
                        break;
                }

                i++;

            }

            // Cell rectangles are added after all ranges, once per cell, however many of its lines
            // were visited.
            foreach (var kvp in tableCellUniqueLayoutNodesToRects)
            {
                Rect tableLeftTopRect = kvp.Value;

                RectangleGeometry cellSelGeometry2 = new RectangleGeometry();
                cellSelGeometry2.Rect = tableLeftTopRect;
                selectionGeometryGroup.Children.Add(cellSelGeometry2);
            }

            this._selectionPath.Data = selectionGeometryGroup;
        }

        /// <summary>
        /// Detaches every handler subscribed in the constructor and, if drawing objects were
        /// created, removes them from the layer and resets the initialized flag.
        /// </summary>
        protected internal override void OnUnloaded()
        {
            this._documentView.LayoutChanged -= this._documentView_LayoutChanged;
            this._documentView.Activated -= this._documentView_ActivationChanged;
            this._documentView.Deactivated -= this._documentView_ActivationChanged;
            this._documentView.FocusLost -= this._documentView_FocusChange;
            this._documentView.FocusReceived -= this._documentView_FocusChange;
            this._selectionManager.PropertyChanged -= this._selectionManager_PropertyChanged;
            if (this._adornmentsInitialized)
            {
                this.AdornmentLayer.RemoveAdornment(this._selectionAdornmentInfo);
                this._selectionAdornmentInfo = null;
                this._selectionPathCanvas = null;
                this._selectionPath = null;
                this._selectionPathListIndicators = null;
                this._adornmentsInitialized = false;
            }
        }

        /// <summary>
        /// Uses the active highlight while the find/replace dialog is open or while the view is
        /// active and its presenter has focus, and the inactive highlight otherwise; the list
        /// indicator overlay always uses the shared translucent brush.
        /// </summary>
        private void UpdateSelectionPathColors()
        {
            if (this._adornmentsInitialized == false)
                return;

            RichDocumentView docView = this._documentView;

            if (docView.RichTextEditor.IsFindReplaceDialogActive ||
                (docView.IsActive && docView.Presenter.HasFocusResolved))
            {
                this._selectionPath.Fill = RichTextEditor.SelectionHighlightActiveBrush;
            }
            else
            {
                this._selectionPath.Fill = RichTextEditor.SelectionHighlightInactiveBrush;
            }
            this._selectionPathListIndicators.Fill = ListIndicatorSelectionBrush;
        }
    }
}
