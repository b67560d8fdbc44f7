/*
 * Lays out diagram nodes as rows stacked top to bottom. A table of rows holds the nodes, and
 * ArrangeLayout drops nodes that are no longer present. It then sizes each node from its stored
 * properties, places the nodes left to right within their row, and finally sets the height of the
 * hosting diagram or parent group. nodeMoved moves a node into the row under a drop point, working
 * on the table of the layout attached to the given diagram. A static flag shared by all instances
 * stops ArrangeLayout from starting while another arrangement is in progress, and node data comes
 * from the design's node manager by the node's guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Charts;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    public class DiagonalLayout : IDiagramLayout, Baseclasses.IClearable
    {
        /// <summary>
        /// Each inner list is one row, in top-to-bottom order; nodes inside a row are placed left
        /// to right in list order.
        /// </summary>
        List<List<DiagramNode>> layoutTable = new List<List<DiagramNode>>();

        public DiagramNode parentNode;

        public List<List<DiagramNode>> LayoutTable
        {
            get => layoutTable;
            set => layoutTable = value;
        }

        /// <summary>
        /// Lower bound for the base diagram's height when arranging on root level.
        /// </summary>
        public double MinimumHeight = 800;

        private const int UPPERMARGIN = 30;

        /// <summary>
        /// Extra width added on top of a node's own width when that width has been set explicitly.
        /// </summary>
        private const int LABELWIDTH = 180;

        public double Offset
        {
            get;
            set;
        }

        public double Width
        {
            get;
            set;
        }

        public double DEFAULTWIDTH = 500;

        private XamDiagram rootDiagram;

        public bool IsOnRootLevel { get; set; }

        private DesignerModel activeDesign;

        /// <summary>
        /// Static, so it is shared by every DiagonalLayout; ArrangeLayout returns at once while it
        /// is set.
        /// </summary>
        private static bool _currentlyUpdating;

        public static bool CurrentlyUpdating => _currentlyUpdating;

        /// <summary>
        /// Uses node as the parent only when the node manager reports it as a group; otherwise the
        /// layout has no parent. Both results start with IsOnRootLevel false and Offset 0, so
        /// callers needing root behaviour must set IsOnRootLevel themselves. ActiveDesign is only
        /// dereferenced when node is non-null.
        /// </summary>
        public static DiagonalLayout newLayout(DesignerModel ActiveDesign, XamDiagram RootDiagram, DiagramNode node)
        {
            if (node != null && ActiveDesign.nManager.isGroup(NodeManager.GetGuid(node)))
            {
                return new DiagonalLayout(ActiveDesign, RootDiagram, node)
                {
                    IsOnRootLevel = false,
                    Offset = 0.0
                };
            }
            return new DiagonalLayout(ActiveDesign, RootDiagram, null)
            {
                IsOnRootLevel = false,
                Offset = 0.0
            };
        }

        protected DiagonalLayout()
        {
        }

        public void AddToLayout(List<DiagramNode> nodes)
        {
            layoutTable.Add(nodes);
        }

        public DiagonalLayout(DesignerModel ActiveDesign, XamDiagram RootDiagram, DiagramNode ParentNode)
        {
            parentNode = ParentNode;
            activeDesign = ActiveDesign;
            rootDiagram = RootDiagram;
        }

        public void Reset()
        {
            layoutTable.Clear();
        }

        /// <summary>
        /// A node whose guid equals skipGuid is neither sized nor positioned and does not advance
        /// the x position. It still counts in the first width pass.
        /// </summary>
        public void ArrangeLayout(IEnumerable<DiagramNode> nodes, string skipGuid)
        {
            if (_currentlyUpdating)
            {
                return;
            }

            _currentlyUpdating = true;

            // Prunes the table to the nodes passed in. Each missing node is removed and the index
            // stepped back so the following element isn't skipped, and rows left empty are removed
            // the same way.
            for (int rowNumber = 0; rowNumber < layoutTable.Count; rowNumber++)
            {
                List<DiagramNode> nodeRow = layoutTable[rowNumber];
                for (int i = 0; i < nodeRow.Count; i++)
                {
                    if (!nodes.Contains(nodeRow[i]))
                    {
                        nodeRow.Remove(nodeRow[i]);
                        i--;
                    }
                }

                if (nodeRow.Count == 0)
                {
                    layoutTable.Remove(nodeRow);
                    rowNumber--;
                }
            }

            int heightOffset = 0;
            bool first = true;
            foreach (List<DiagramNode> list in LayoutTable)
            {
                if (list.Count == 0)
                {
                    continue;
                }

                // Available row width is the parent's width when set, else the root diagram's
                // actual width on root level, else DEFAULTWIDTH.
                if (parentNode != null && !double.IsNaN(parentNode.Width))
                {
                    Width = Convert.ToInt16(parentNode.Width);
                }
                else
                {
                    if (IsOnRootLevel && rootDiagram != null)
                    {
                        Width = rootDiagram.ActualWidth;
                    }
                    else
                    {
                        Width = DEFAULTWIDTH;
                    }
                }

                int highest = 0;

                int itcount = 0;
                int xcount = 0;
                double offsetx = 0;
                //calc amount of x for each entity

                for (int i = 0; i < list.Count; i++)
                {
                    DiagramNode d = list[i];
                    var x = activeDesign.nManager.GetProperties(NodeManager.GetGuid(d));
                    var c = activeDesign.nManager.GetControl(NodeManager.GetGuid(d));
                    if (x != null)
                    {
                        var prop = x;
                        if (prop.Width == prop.WidthDefault || prop.Width < 0)
                        {
                            xcount++;
                        }
                        else
                        {
                            offsetx += prop.Width + LABELWIDTH;
                        }
                    }
                }

                //desired label width
                double labelwidth = 100;
                // Example: with Width 500, one node of width 100 (reserving 280) and two default
                // nodes, labelwidth is (500 - 280) / 2 = 110. With no default-width nodes it stays
                // 100.
                if (xcount > 0)
                    labelwidth = (Width - offsetx) / xcount;

                double tmpx = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    DiagramNode d = list[i];
                    var g = NodeManager.GetGuid(d);

                    if (g == skipGuid)
                        continue;

                    bool isGroup = activeDesign.nManager.isGroup(g);
                    bool isHeader = activeDesign.nManager.isHeader(g);
                    bool isGrid = activeDesign.nManager.isNodeOfType(g, DesignerControlType.GridControl);
                    // Inside a group, the last node of each row is made 40 narrower.
                    int margin = !IsOnRootLevel && i == list.Count - 1 ? 40 : 0;

                    var x = activeDesign.nManager.GetProperties(g);
                    double finalW = 0;
                    if (x != null)
                    {
                        var prop = x;
                        if (prop.Width == prop.WidthDefault || prop.Width < 0)
                        {
                            finalW = labelwidth - margin;
                        }
                        else
                        {
                            finalW = LABELWIDTH + prop.Width - margin;
                        }
                    }
                    else
                    {
                        finalW = labelwidth - margin;
                    }

                    // A non-positive width leaves the node's existing width in place, and tmpx
                    // then advances by that existing width.
                    if (finalW > 0)
                        d.Width = finalW;
                    // Groups start at x = -2 instead of Offset, and grids sit UPPERMARGIN lower.
                    // On root level, every row after the first is pushed down by an extra
                    // ROWOFFSETHEIGHT.
                    d.Position = new Point((isGroup ? -2 : Offset) + tmpx, (isGrid ? UPPERMARGIN : 0) + heightOffset + (IsOnRootLevel && !first ? DesignerModel.ROWOFFSETHEIGHT : 0));
                    // Row height is the tallest node's ROWOFFSETHEIGHT, plus 40 for a non-header
                    // group, plus the node's rendered height (or ROWHEIGHT before it has
                    // rendered).
                    highest = Math.Max(highest, (DesignerModel.ROWOFFSETHEIGHT + (isGroup && !isHeader ? 40 : 0) + Convert.ToInt32(d.ActualHeight > 0 ? d.ActualHeight : DesignerModel.ROWHEIGHT)));

                    tmpx += d.Width;
                }

                heightOffset += highest;
                first = false;
            }

            // On root level the base diagram gets the larger of this height and MinimumHeight.
            // Inside a group, the parent node gets this height and its control gets 5 less.
            int finalheight = heightOffset + DesignerModel.BOTTOMOFFSET;
            if (IsOnRootLevel)
            {
                if (finalheight > MinimumHeight)
                {
                    activeDesign.baseDiagram.Height = finalheight;
                }
                else
                {
                    activeDesign.baseDiagram.Height = MinimumHeight;
                }
            }
            else if (parentNode != null)
            {
                parentNode.Height = finalheight;
                var ctrl = activeDesign.nManager.GetControl(NodeManager.GetGuid(parentNode));
                if (ctrl != null)
                {
                    ctrl.Height = finalheight - 5;
                }
            }

            // Released so the next arrangement, from this or any other instance, can run.
            _currentlyUpdating = false;
        }

        public void ArrangeNodes(IEnumerable<DiagramNode> nodes)
        {
            ArrangeLayout(nodes, string.Empty);
        }

        public void nodeMoved(XamDiagram sourceDiagram, Point point, DiagramNode node, bool refresh)
        {
            // Row index is the drop point's Y divided by the row pitch ROWHEIGHT +
            // ROWOFFSETHEIGHT, rounded to the nearest integer by Convert.ToInt16; negative rows
            // are ignored.
            int row = Convert.ToInt16(point.Y / (DesignerModel.ROWHEIGHT + DesignerModel.ROWOFFSETHEIGHT));
            if (row < 0)
            {
                return;
            }

            // Works on the table of the layout attached to sourceDiagram, which need not be this
            // instance. The node is taken out of every row before it is reinserted.
            List<List<DiagramNode>> currentTable = ((DiagonalLayout)sourceDiagram.Layout).layoutTable;

            removeNodeFromTable(ref currentTable, node);

            ((DiagonalLayout)sourceDiagram.Layout).layoutTable = currentTable;
            // A row index past the end appends exactly one new row holding the node, rather than
            // padding with empty rows.
            if (row >= currentTable.Count)
            {
                List<DiagramNode> newRow = new List<DiagramNode>();
                newRow.Add(node);
                currentTable.Add(newRow);
            }
            else
            {
                currentTable[row].Add(node);
            }

            if (refresh)
            {
                sourceDiagram.RefreshLayout();
            }
        }

        /// <summary>
        /// Removes the first occurrence of node from each row; rows left empty stay until
        /// ArrangeLayout prunes them.
        /// </summary>
        private void removeNodeFromTable(ref List<List<DiagramNode>> pTable, DiagramNode node)
        {
            for (int row = 0; row < pTable.Count; row++)
            {
                List<DiagramNode> nodeRow = pTable[row];
                if (nodeRow.Contains(node))
                {
                    nodeRow.Remove(node);
                }

                pTable[row] = nodeRow;
            }
        }
    }
}
