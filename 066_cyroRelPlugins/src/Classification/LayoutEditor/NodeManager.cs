/*
 * Keeps a registry of designer nodes, looked up by the guid string stored in each node's Tag. Each
 * entry pairs a diagram node with its control, properties, control type and NodeVisual. Lookups
 * scan the list and use the first entry whose ID matches; unknown guids give null, false or a
 * default type. Update records a node's control and marks it initialized, raising LoadFinished
 * when every registered node is initialized. GetNodeVisuals walks a diagram and the diagrams of
 * nested group boxes to assign depths, while group XML content is stored separately by guid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Infragistics.Controls.Charts;
using System.Xml;
using System.Windows;
using cyroRel.Plugins.Classification.LayoutEditor.NodeProperties;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    /// <summary>
    /// ID stays null when the diagram node or its Tag is missing, so such an entry is never matched
    /// by a guid obtained from GetGuid.
    /// </summary>
    public class CNode
    {
        public DiagramNode DiagramNode;
        public Control Control;
        public NodeProperties.NodeProperties Properties;
        public DesignerControlType ControlType;
        public string ID;
        public bool Initialized;
        public NodeVisual nv;
        public bool isShadow;

        public CNode(DiagramNode diagramNode, NodeProperties.NodeProperties properties, ContentControl control, DesignerControlType controlType, bool shadowNode = false)
        {
            if (diagramNode != null && diagramNode.Tag != null)
            {
                ID = NodeManager.GetGuid(diagramNode);
            }

            DiagramNode = diagramNode;
            Properties = properties;
            Control = control;
            ControlType = controlType;
            // Created at depth 0, so its display text has no indent; processTree later changes
            // only Depth.
            nv = new NodeVisual(diagramNode, 0);
            isShadow = shadowNode;
        }

        public void SetLevel(int level)
        {
            nv.Depth = level;
        }
    }

    public class NodeManager : Baseclasses.IClearable
    {
        private List<CNode> listOfNodes = new List<CNode>();

        private Dictionary<string, XmlNode> listOfGroupXMLContents = new Dictionary<string, XmlNode>();

        public event EventHandler LoadFinished;

        /// <summary>
        /// True when no registered node is uninitialized, which includes an empty registry.
        /// </summary>
        public bool Loaded
        {
            get
            {
                var debugnodes = listOfNodes.FindAll(x => !x.Initialized);
                var returnValue = !listOfNodes.Exists(x => !x.Initialized);
                return returnValue;
            }
        }

        #region opcode

        /// <summary>
        /// Rebuilt on every read from entries of type GroupboxControl, with each control cast to
        /// XamDiagram. Dictionary.Add throws if two entries share a DiagramNode.
        /// </summary>
        public Dictionary<DiagramNode, XamDiagram> GroupBoxes
        {
            get
            {
                var fh = listOfNodes.FindAll(x => x.ControlType == DesignerControlType.GroupboxControl);
                Dictionary<DiagramNode, XamDiagram> g = new Dictionary<DiagramNode, XamDiagram>();
                foreach (var entr in fh)
                {
                    g.Add(entr.DiagramNode, (XamDiagram)(object)entr.Control);
                }

                return g;
            }
        }

        public void Add(CNode cnode)
        {
            listOfNodes.Add(cnode);
        }

        /// <summary>
        /// Dictionary.Add throws if the guid already has content stored.
        /// </summary>
        public void SetXMLContent(string guid, XmlNode node)
        {
            listOfGroupXMLContents.Add(guid, node);
        }

        #endregion

        /// <summary>
        /// Replaces the stored control only if none is set or allowReplaceControl is true.
        /// LoadFinished is checked after every call, even for an unknown guid, so once all nodes
        /// are initialized each further Update raises it again with null sender and args.
        /// </summary>
        public void Update(string guid, Control control, bool allowReplaceControl)
        {
            CNode cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null)
            {
                if (cnode.Control == null || allowReplaceControl)
                {
                    cnode.Control = control;
                }

                cnode.Initialized = true;
            }

            if (Loaded)
            {
                if (LoadFinished != null)
                {
                    LoadFinished(null, null);
                }
            }
        }

        #region nodevisual

        /// <summary>
        /// Refills and returns the shared nodeVisualList in registration order. A list a caller
        /// holds therefore changes on the next call to this or to GetNodeVisuals.
        /// </summary>
        public List<NodeVisual> FlatNodevisuals
        {
            get
            {
                nodeVisualList.Clear();
                foreach (CNode cnode in listOfNodes)
                {
                    nodeVisualList.Add(cnode.nv);
                }

                return nodeVisualList;
            }
        }

        private List<NodeVisual> nodeVisualList = new List<NodeVisual>();

        public List<NodeVisual> GetNodeVisuals(XamDiagram root)
        {
            nodeVisualList.Clear();

            processTree(root, ref nodeVisualList, 0);

            return nodeVisualList;
        }

        /// <summary>
        /// callDepth is incremented before use, so items of the root get depth 1 and items of a
        /// group nested in them get depth 2. An unknown guid adds a null entry, and a group
        /// recurses only when GroupBoxes has a diagram for it.
        /// </summary>
        private void processTree(XamDiagram noderoot, ref List<NodeVisual> flatList, int callDepth)
        {
            callDepth++;
            if (noderoot != null)
            {
                foreach (DiagramNode node in noderoot.Items)
                {
                    var nv = UpdateAddVisual(GetGuid(node), callDepth);
                    flatList.Add(nv);
                    if (isGroup(node))
                    {
                        Dictionary<DiagramNode, XamDiagram> groups = GroupBoxes;
                        if (groups.ContainsKey(node))
                        {
                            XamDiagram d = groups[node];
                            processTree(d, ref flatList, callDepth);
                        }
                    }
                }
            }
        }

        public NodeVisual GetNodeVisual(string guid)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null)
            {
                return cnode.nv; //since we are returning pointer we can change that variable directly
            }

            return null;
        }

        /// <summary>
        /// Sets the stored visual's depth in place and returns it; returns null when the guid is
        /// unknown.
        /// </summary>
        public NodeVisual UpdateAddVisual(string guid, int calldepth)
        {
            NodeVisual ret = null;
            var cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null)
            {
                cnode.nv.Depth = calldepth;
                ret = cnode.nv;
            }

            return ret;
        }
        #endregion

        #region di ke shte pollzvash ot tuk
        public XmlNode GetContent(string guid)
        {
            if (listOfGroupXMLContents.ContainsKey(guid))
            {
                return listOfGroupXMLContents[guid];
            }

            return null;
        }
        #endregion

        #region some helper functions said the dude, very busy guy, who is in charge of helper functions.

        /// <summary>
        /// Each overload reads the Tag as the guid and gives string.Empty when the object or its
        /// Tag is null, so callers need no null checks.
        /// </summary>
        public static string GetGuid(Control control)
        {
            if (control != null && control.Tag != null)
            {
                return control.Tag.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetGuid(Panel control)
        {
            if (control != null && control.Tag != null)
            {
                return control.Tag.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetGuid(DiagramNode node)
        {
            if (node != null && node.Tag != null)
            {
                return node.Tag.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion


        #region properties

        public NodeProperties.NodeProperties GetProperties(DiagramNode node)
        {
            var guid = GetGuid(node);
            return GetProperties(guid);
        }

        public NodeProperties.NodeProperties GetProperties(string guid)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null)
            {
                return cnode.Properties;
            }

            return null;
        }

        public void SetProperties(string guid, NodeProperties.NodeProperties prop)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null)
            {
                cnode.Properties = prop;
            }
        }

        public DiagramNode GetNode(string guid)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null)
            {
                return cnode.DiagramNode;
            }

            return null;
        }

        public Control GetControl(string guid)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null)
            {
                return cnode.Control;
            }

            return null;
        }

        /// <summary>
        /// An unknown guid reports TextboxControl instead of failing.
        /// </summary>
        public DesignerControlType GetControlType(string guid)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null)
            {
                return cnode.ControlType;
            }

            return DesignerControlType.TextboxControl;
        }

        public bool isGroup(DiagramNode node)
        {
            return isGroup(GetGuid(node));
        }

        public bool isNodeOfType(string guid, DesignerControlType type)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            return cnode == null ? false : cnode.ControlType == type;
        }

        /// <summary>
        /// A node counts as a header only when its content's string form is exactly "Header".
        /// </summary>
        public bool isHeader(string guid)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            if (cnode != null && cnode.DiagramNode != null && cnode.DiagramNode.Content != null && cnode.DiagramNode.Content.ToString() == "Header")
            {
                return true;
            }

            return false;
        }

        public bool isGroup(string guid)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            return cnode == null ? false : cnode.ControlType == DesignerControlType.GroupboxControl;
        }

        public bool isGrid(string guid)
        {
            var cnode = listOfNodes.Find(x => x.ID == guid);
            return cnode == null ? false : cnode.ControlType == DesignerControlType.GridControl;
        }
        #endregion

        /// <summary>
        /// Empties the visual list, node registry and group XML; LoadFinished subscribers are kept.
        /// </summary>
        public void Reset()
        {
            nodeVisualList.Clear();
            listOfNodes.Clear();
            listOfGroupXMLContents.Clear();
        }
    }
}
