/*
 * Keeps a registry of diagram nodes for the layout editor. Each entry pairs a diagram node with
 * its control, properties, control type and a display entry, and is looked up by the guid string
 * stored in the node's Tag. Callers register nodes with Add and report each control through
 * Update; LoadFinished fires once no registered node is uninitialized. GetNodeVisuals walks a
 * diagram, and the diagrams inside its group boxes, to build an indented flat list. Lookups are
 * linear searches, and Reset empties all stored state.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Controls;
using Infragistics.Controls.Charts;
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    /// <summary>
    /// The Node Class contains all relative information
    /// about a diagram node and is saved in our NodeManager.
    /// The NodeManager is responsible for all node related stuff. It manages all nodes.
    /// </summary>
    /// 
    public class CNode
    {
        public DiagramNode DiagramNode;
        public Control Control;
        public NodeProperties.NodeProperties Properties;
        public DesignerControlType ControlType;
        /// <summary>
        /// Left null when the diagram node or its Tag is null; lookups that pass a GetGuid result
        /// then get an empty string and do not match this entry.
        /// </summary>
        public String ID;
        /// <summary>
        /// Set by NodeManager.Update; Loaded is true only when every registered node has it set.
        /// </summary>
        public bool Initialized;
        /// <summary>
        /// Created with depth 0; processTree and UpdateAddVisual later overwrite its Depth.
        /// </summary>
        public NodeVisual nv;
        public bool isShadow = false;

        /// <summary>The control will be initialized when the NodeManager starts initialization</summary>        
        public CNode(DiagramNode diagramNode, NodeProperties.NodeProperties properties, ContentControl control, DesignerControlType controlType, bool shadowNode)
        {
            if (diagramNode != null && diagramNode.Tag != null)
            {
                this.ID = NodeManager.GetGuid(diagramNode);
            }
            this.DiagramNode = diagramNode;
            this.Properties = properties;
            this.Control = control;
            this.ControlType = controlType;
            this.nv = new NodeVisual(diagramNode,0);
            this.isShadow = shadowNode;
        }

        public void SetLevel(int level)
        {
            this.nv.Depth = level;
        }
    }


    /// <summary>
    /// Manages all nodes.
    /// </summary>
    /// 
    public class NodeManager : IClearable
    {
        /// <summary>
        /// Lookups use Find, which returns the first entry whose ID matches, so a repeated guid
        /// only ever reaches its earliest entry.
        /// </summary>
        private List<CNode> listOfNodes = new List<CNode>();
        /// <summary>
        /// Keyed by group guid; Dictionary.Add in SetXMLContent throws ArgumentException if the
        /// same guid is stored twice.
        /// </summary>
        Dictionary<string, XmlNode> listOfGroupXMLContents = new Dictionary<string, XmlNode>();

        public event EventHandler LoadFinished;

        /// <summary>
        /// True when no registered node is still uninitialized, which includes the case where
        /// nothing is registered.
        /// </summary>
        public bool Loaded
        {
            get
            {
                List<CNode> tmp = listOfNodes.FindAll(delegate (CNode x) { return x.Initialized == false; });
                bool uninitializedNodeFound = listOfNodes.Exists(delegate (CNode x) { return x.Initialized == false; });
                return !uninitializedNodeFound;
            }
        }

        public Dictionary<DiagramNode, XamDiagram> GroupBoxes
        {
            get
            {
                // Each group-box node's control must be a XamDiagram, or the cast below throws
                // InvalidCastException; a DiagramNode added twice makes Add throw.
                List<CNode> matches = listOfNodes.FindAll(delegate (CNode x) { return x.ControlType == DesignerControlType.GroupboxControl; });

                Dictionary<DiagramNode, XamDiagram> tmp = new Dictionary<DiagramNode, XamDiagram>();

                foreach (CNode x in matches)
                {
                    tmp.Add(x.DiagramNode, (XamDiagram)(object)x.Control);
                }

                return tmp;
            }
        }

        public void Add(CNode cnode)
        {
            listOfNodes.Add(cnode);
        }

        public void SetXMLContent(string guid, XmlNode node)
        {
            listOfGroupXMLContents.Add(guid, node);
        }

        /// <summary>
        /// Shared by FlatNodevisuals and GetNodeVisuals: each clears and refills this same
        /// instance, so a list returned earlier changes under the caller on the next call.
        /// </summary>
        private List<NodeVisual> nodeVisualList = new List<NodeVisual>();

        public List<NodeVisual> FlatNodevisuals
        {
            get
            {
                nodeVisualList.Clear();
                foreach (CNode x in listOfNodes)
                {
                    nodeVisualList.Add(x.nv);
                }
                return nodeVisualList;
            }
        }

        public List<NodeVisual> GetNodeVisuals(XamDiagram root)
        {
            nodeVisualList.Clear();
            processTree(root, ref nodeVisualList, 0);
            return nodeVisualList;
        }

        private void processTree(XamDiagram noderoot, ref List<NodeVisual> flatList, int callDepth)
        {
            // Incremented before the null check, so items on the root get depth 1, items in a
            // group box on the root get depth 2, and so on.
            callDepth++;
            if (noderoot == null)
            {
                return;
            }
            foreach (DiagramItem node in noderoot.Items)
            {
                // Adds whatever UpdateAddVisual returns, which is null for an item whose guid is
                // not registered.
                NodeVisual nv = UpdateAddVisual(GetGuid((Control)node), callDepth);
                flatList.Add(nv);
                                
                if (isGroup((DiagramNode)node))
                {
                    // Rebuilt from the node list for every group item, so a nested diagram is
                    // followed only if its node was registered as a GroupboxControl.
                    Dictionary<DiagramNode, XamDiagram> groupboxes = GroupBoxes;
                    if (groupboxes.ContainsKey((DiagramNode)node))
                    {
                        XamDiagram contained = groupboxes[(DiagramNode)node]; 
                        processTree(contained, ref flatList, callDepth);
                    }
                }
            }
        }

        public NodeVisual GetNodeVisual(string guid)
        {
            CNode tmp = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (tmp != null)
            {
                return tmp.nv;
            }
            return null;
            
        }

        /// <summary>
        /// Returns null and changes nothing when the guid is unknown; otherwise records the depth
        /// on the stored display entry.
        /// </summary>
        public NodeVisual UpdateAddVisual(string guid, int calldepth)
        {
            NodeVisual result = null;
            CNode tmp = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (tmp != null)
            {                
                tmp.nv.Depth = calldepth;
                result = tmp.nv;
            }
            return result;
        }

        public XmlNode GetContent(string guid)
        {
            if (listOfGroupXMLContents.ContainsKey(guid))
            {
                return listOfGroupXMLContents[guid];
            }
            return null;
        }

        /// <summary>
        /// All three overloads follow one rule: the Tag's text, or an empty string when the control
        /// or its Tag is null.
        /// </summary>
        public static string GetGuid(Control control)
        {
            if (control != null && control.Tag != null)
            {
                return control.Tag.ToString();
            }
            return string.Empty;
        }

        public static string GetGuid(System.Windows.Controls.Panel control)
        {
            if (control != null && control.Tag != null)
            {
                return control.Tag.ToString();
            }
            return string.Empty;
        }

        public static string GetGuid(DiagramNode node)
        {
            if (node != null && node.Tag != null)
            {
                return node.Tag.ToString();
            }
            return string.Empty;
        }

        public void Update(string guid, Control control, bool allowReplaceControl)
        {
            CNode tmp = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (tmp != null)
            {
                // The non-short-circuit | evaluates both operands. The stored control is replaced
                // only when none is set yet or the caller allows replacement, and Initialized is
                // set either way.
                if (tmp.Control == null | allowReplaceControl)
                {
                    tmp.Control = control;
                }
                tmp.Initialized = true;
            }

            // Checked after every Update, so LoadFinished fires again on each later Update once
            // all nodes are initialized, including one with an unknown guid; both sender and args
            // are null.
            if (Loaded && LoadFinished != null)
            {
                LoadFinished(null, null);
            }
        }

        public NodeProperties.NodeProperties GetProperties(DiagramNode node)
        {
            return GetProperties(GetGuid(node));
        }

        public NodeProperties.NodeProperties GetProperties(string guid)
        {
            CNode tmp = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (tmp != null)
            {
                return tmp.Properties;
            }
            return null;
        }

        public void SetProperties(string guid, NodeProperties.NodeProperties prop)
        {
            CNode tmp = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (tmp != null)
            {
                tmp.Properties = prop;
            }
        }

        public DiagramNode GetNode(string guid)
        {
            CNode tmp = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (tmp != null)
            {
                return tmp.DiagramNode;
            }
            return null;
        }

        public Control GetControl(string guid)
        {
            CNode tmp = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (tmp != null)
            {
                return tmp.Control;
            }
            return null;
        }

        public DesignerControlType GetControlType(string guid)
        {
            CNode tmp = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (tmp != null)
            {
                return tmp.ControlType;
            }
            // An unknown guid falls back to TextboxControl, so this method cannot tell it apart
            // from a real text box.
            return DesignerControlType.TextboxControl;
        }

        public bool isGroup(DiagramNode node)
        {
            return isGroup(GetGuid(node));
        }

        public bool isNodeOfType(string guid, DesignerControlType type)
        {
            CNode node = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            return (node != null && node.ControlType == type);
        }        

        /// <summary>
        /// A node counts as a header only when its diagram node's content text is exactly "Header".
        /// </summary>
        public bool isHeader(string guid)
        {
            CNode node = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            if (node != null && node.DiagramNode != null && node.DiagramNode.Content != null && node.DiagramNode.Content.ToString() == "Header")
            {
                return true;
            }
            return false;
        }

        public bool isGroup(string guid)
        {
            CNode node = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            return (node != null && node.ControlType == DesignerControlType.GroupboxControl);
        }

        public bool isGrid(string guid)
        {
            CNode node = listOfNodes.Find(delegate (CNode x) { return x.ID == guid; });
            return (node != null && node.ControlType == DesignerControlType.GridControl);
        }

        /// <summary>
        /// Clears the registry, the display list and the stored group XML, but leaves LoadFinished
        /// handlers attached.
        /// </summary>
        public void Reset()
        {
            this.nodeVisualList.Clear();
            this.listOfNodes.Clear();
            this.listOfGroupXMLContents.Clear();
        }
    }

    /// <summary>
    /// A display entry for a node in a list: ToString gives the node content indented by three
    /// spaces per depth level, or "empty" when there is no content.
    /// </summary>
    public class NodeVisual
    {
        string toDisplay;
        DiagramNode _node;
        int _depth;

        public NodeVisual(DiagramNode node, int depth)
        {
            string content = "empty";
            if (node != null && node.Content!=null)
            {
                content = node.Content.ToString();
            }
            // Example: depth 2 and content "Name" give six spaces followed by Name. The text is
            // built only here, so setting Depth later leaves it unchanged.
            toDisplay = (new string(' ', depth * 3)) + content;
            _node = node;
            _depth = depth;
        }

        public DiagramNode Node
        {
            get { return _node; }
        }

        public int Depth
        {
            get { return _depth; }
            set { _depth = value; }
        }

        public override string ToString()
        {
            return toDisplay;
        }
    }
}
