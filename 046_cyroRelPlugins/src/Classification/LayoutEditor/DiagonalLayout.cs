using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Charts;
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;
using cyroRel.Plugins.Classification.LayoutEditor.NodeProperties;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    /// <summary>
    /// The diagonal layout arranges the nodes horizontally in rows.
    /// The height of the row depends on the height of the highest object in the row. This is a custom layout
    /// implemented for the layout editor, as xamDiagram does not provide this kind of layouting in the standard installation.
    /// </summary>
    /// 
    public class DiagonalLayout : IDiagramLayout, IClearable
    {
        public DiagramNode parentNode;
        private List<List<DiagramNode>> layoutTable = new List<List<DiagramNode>>();
        public List<List<DiagramNode>> LayoutTable
        {
            get { return layoutTable; }
            set { layoutTable = value; }
        }

        public double Offset { get; set; }
        public double Width { get; set; }
        public bool IsOnRootLevel { get; set; }

        public double MinimumHeight = 800;
        public double DEFAULTWIDTH = 500;        

        private XamDiagram rootDiagram;

        private DesignerModel activeDesign;
        private const int UPPERMARGIN = 30;
        private const int LABELWIDTH = 180;
        private static bool _currentlyUpdating = false;

        public static bool CurrentlyUpdating
        {
            get { return _currentlyUpdating; }
        }

        protected DiagonalLayout()
        {

        }

        public static DiagonalLayout newLayout(DesignerModel ActiveDesign, XamDiagram RootDiagram, DiagramNode node)
        {
            //determine node type.        
            if (node != null && ActiveDesign.nManager.isGroup(NodeManager.GetGuid(node)))
            {
                //treat as as group (e.g. on xamDiagram)
                return new DiagonalLayout(ActiveDesign, RootDiagram, node) { IsOnRootLevel = false, Offset = 0 };
            }
            //treat as grid or panel or standard (has no group characteristics, listarrangment may not work correctly here)            
            return new DiagonalLayout(ActiveDesign, RootDiagram, null) { IsOnRootLevel = false, Offset = 0 };

        }

        /// <summary>Add layout nodes for one level.</summary>
        /// 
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

        /// <summary>Arranges the list of nodes to their proper positions.
        /// A meaningful width depends on existing nodes. We always use property values for asserting a width, so we may initially use the 
        /// full width of the enclosing area.
        /// Nodes may have predefined widths. The remaining spare space is equally distributed among the remaining nodes.
        /// Example: Spare space is 100 pixel. It should be distributed to the three nodes of a group .
        /// First node has 40 pixel predefined width. 60 pixel of the spare space can now be distributed among the remaining nodes.
        /// 30 pixel is added to each of the remaining nodes</summary>
        public void ArrangeLayout(IEnumerable<DiagramNode> nodes, string skipGuid)
        {
            // The flag is static, so a nested ArrangeLayout call on any instance, including
            // layouts of other diagrams, returns at once while an arrangement runs; if an
            // exception escapes before the flag is cleared, every later call returns without
            // arranging.
            if (_currentlyUpdating)
            {
                return;
            }
            _currentlyUpdating = true;

            //for performance reasons find is not used here, because the list might be long
            //get remaining nodes for iteration - only remove true remainder from table
            for (int row = 0; row < layoutTable.Count; row++)
            {
                List<DiagramNode> list = layoutTable[row];
                for (int i = 0; i < list.Count; i++)
                {
                    if (!nodes.Contains(list[i]))
                    {
                        list.Remove(list[i]);
                        i--;
                    }
                }
                //remove existing list if element is empty
                if (list.Count == 0)
                {
                    layoutTable.Remove(list);
                    row--;
                }
            }

            int UpperHeight = 0;
            bool first = true;
            foreach (var list in layoutTable)
            {
                if (list.Count == 0)
                {
                    continue;
                }

                // The width is recomputed for every row but depends only on the parent, the root
                // flag and the default, so all rows share it; Convert.ToInt16 rounds the parent
                // width and throws OverflowException above 32767.
                if (parentNode != null && !double.IsNaN(parentNode.Width))
                {
                    Width = Convert.ToInt16(parentNode.Width);
                }
                else if (IsOnRootLevel && rootDiagram != null)
                {
                    Width = rootDiagram.ActualWidth;
                }
                else
                {
                    Width = DEFAULTWIDTH;
                }

                int MaxHeight = 0;
                int nonAssertingNodes = 0;
                double sizeOccupation = 0;

                // First pass: a node counts as sizing itself when its width is neither the default
                // nor negative, and then it occupies its width plus the label column. Nodes
                // without properties are not counted here but still get the shared width below.
                for (int i = 0; i < list.Count; i++)
                {
                    DiagramNode node = list[i];
                    NodeProperties.NodeProperties prop = activeDesign.nManager.GetProperties(NodeManager.GetGuid(node));
                    System.Windows.Controls.Control controli = activeDesign.nManager.GetControl(NodeManager.GetGuid(node));

                    if (prop != null)
                    {
                        NodeProperties.NodeProperties nprop = prop;
                        if (nprop.Width == nprop.WidthDefault || nprop.Width < 0)
                        {
                            //use default value
                            nonAssertingNodes++;
                        }
                        else
                        {
                            sizeOccupation += nprop.Width + LABELWIDTH;
                        }
                    }
                }

                //calculate node width
                double NODEWIDTH = 100;
                if (nonAssertingNodes > 0)
                {
                    NODEWIDTH = (Width - sizeOccupation) / nonAssertingNodes;
                }

                double LeftOffset = 0;

                for (int i = 0; i < list.Count; i++)
                {
                    DiagramNode node = list[i];
                    string guid = NodeManager.GetGuid(node);
                    // The skipped node is neither moved nor resized and adds no width to
                    // LeftOffset, so the nodes after it close up into its place.
                    if (guid == skipGuid)
                    {
                        continue;
                    }

                    bool isGroup = activeDesign.nManager.isGroup(guid);
                    bool isHeader = activeDesign.nManager.isHeader(guid);
                    bool isGrid = activeDesign.nManager.isNodeOfType(guid, DesignerControlType.GridControl);
                    // Only in a nested layout the last node of a row gives up 40 pixels so the
                    // group box's remove button has room.
                    int ExtraOffset = (!IsOnRootLevel && i == list.Count - 1) ? 40 : 0; //add some offset for remove-button with group box
                    NodeProperties.NodeProperties prop = activeDesign.nManager.GetProperties(guid);

                    double DESIGNSETSIZE = 0;
                    if (prop != null)
                    {
                        if (prop.Width == prop.WidthDefault || prop.Width < 0)
                        {
                            //use default value
                            DESIGNSETSIZE = NODEWIDTH - ExtraOffset;
                        }
                        else
                        {
                            //use specified value
                            DESIGNSETSIZE = LABELWIDTH + prop.Width - ExtraOffset;
                        }
                    }
                    else
                    {
                        DESIGNSETSIZE = NODEWIDTH - ExtraOffset;
                    }

                    // A width of zero or less is never assigned, so the node keeps its previous
                    // width and LeftOffset advances by that old width.
                    if (DESIGNSETSIZE > 0)
                    {
                        node.Width = DESIGNSETSIZE;
                    }
                    // Groups start at a fixed -2 instead of Offset; grids sit UPPERMARGIN lower;
                    // on the root level every row after the first is shifted down by
                    // ROWOFFSETHEIGHT in addition.
                    node.Position = new Point((isGroup ? -2 : Offset) + LeftOffset, ((isGrid ? UPPERMARGIN : 0) + UpperHeight + (IsOnRootLevel && !first ? DesignerModel.ROWOFFSETHEIGHT : 0)));
                    // A node not yet measured counts with ROWHEIGHT; a group that is not a header
                    // adds 40 for its frame. The tallest node sets the row height.
                    MaxHeight = Math.Max(MaxHeight, DesignerModel.ROWOFFSETHEIGHT + (isGroup && !isHeader ? 40 : 0) + Convert.ToInt32(node.ActualHeight > 0 ? node.ActualHeight : DesignerModel.ROWHEIGHT));

                    LeftOffset += node.Width;
                }
                //start next row
                UpperHeight += MaxHeight;

                first = false;
            }

            // The root diagram is never made lower than MinimumHeight; a nested parent gets the
            // exact height and its control 5 pixels less.
            int HeightGuideline = UpperHeight + DesignerModel.BOTTOMOFFSET;

            if (IsOnRootLevel)
            {
                if (HeightGuideline > MinimumHeight)
                {
                    activeDesign.baseDiagram.Height = HeightGuideline;
                }
                else
                {
                    activeDesign.baseDiagram.Height = MinimumHeight;
                }
            }
            else if (parentNode != null)
            {
                parentNode.Height = HeightGuideline;
                //there is a XamDiagram behind this parentNode - so we have to check if the control needs to be resized as well                
                System.Windows.Controls.Control control = activeDesign.nManager.GetControl(NodeManager.GetGuid(parentNode));
                if (control != null)
                {
                    control.Height = HeightGuideline - 5;
                }
            }

            _currentlyUpdating = false;
        }

        /// <summary>Arrange all nodes to their positions.</summary>
        /// 
        public void ArrangeNodes(IEnumerable<DiagramNode> nodes)
        {
            ArrangeLayout(nodes, string.Empty);
        }

        /// <summary>When a node is moved, it has to be replaced in the layout</summary>
        /// 
        public void nodeMoved(XamDiagram sourceDiagram, Point point, DiagramNode node, bool refresh)
        {
            DiagonalLayout layout = (DiagonalLayout)sourceDiagram.Layout;
            int Row = Convert.ToInt16(point.Y / (DesignerModel.ROWHEIGHT + DesignerModel.ROWOFFSETHEIGHT));

            if (Row < 0)
                return;

            //Calculate new row position
            List<List<DiagramNode>> pTable = layout.layoutTable;
            // The node is removed from every row before it is added, so it is never listed twice;
            // rows emptied here stay until the next ArrangeLayout.
            removeNodeFromTable(ref pTable, node);

            ((DiagonalLayout)sourceDiagram.Layout).layoutTable = pTable;
            if (Row >= pTable.Count)
            {
                //Add new row
                List<DiagramNode> newrow = new List<DiagramNode>();
                newrow.Add(node);
                pTable.Add(newrow);
            }
            else
            {
                pTable[Row].Add(node);
            }

            if (refresh)
            {
                sourceDiagram.RefreshLayout();
            }
        }

        private void removeNodeFromTable(ref List<List<DiagramNode>> pTable, DiagramNode node)
        {
            for (int i = 0; i < pTable.Count; i++)
            {
                List<DiagramNode> l = pTable[i];
                if (l.Contains(node))
                {
                    l.Remove(node);
                }
                pTable[i] = l;

            }
        }

    }
}
