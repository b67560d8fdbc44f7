/*
 * Holds the active DesignerModel and connects it to XamDiagram controls: it creates a design bound
 * to a main diagram, forwards node add, move, group and tab requests to the model, and swallows
 * mouse-wheel input on every diagram it sets up. Layouts come in as XML from a fixed file or a
 * string, where either the attributes section fills the toolbox list or the layout section is
 * handed to the model. Export walks the model's layout table and writes it back as XML. In that
 * XML, rows of plain nodes become comma-separated text in csv elements, multi-node rows containing
 * groups are wrapped in cols, and each group becomes a nested box. InitializeDesign must run
 * first, because most members dereference activeDesign without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;
using Infragistics.Controls.Charts;
using System.Xml;
using System.IO;
using Nornenia.Unify.Common;
using System.Windows;
using System.Windows.Input;
using cyroRel.Plugins.Classification.LayoutEditor.NodeProperties;
using Infragistics.Controls;
using System.Windows.Controls;
namespace cyroRel.Plugins.Classification.LayoutEditor
{
    class DesignerController : IClearable
    {
        /// <summary>
        /// The design every other member reads or changes; it is null until InitializeDesign runs,
        /// and only InitializeTabControl and InitializeGroup test for null.
        /// </summary>
        public DesignerModel activeDesign;

        /// <summary>
        /// Separator placed after each node entry in an exported csv line; its length is also used
        /// to cut the trailing separator off the finished line.
        /// </summary>
        const string DELIM = ", ";

        public void InitializeDesign(XamDiagram mainDiagram)
        {
            activeDesign = new DesignerModel();
            initDisplay(mainDiagram);
        }

        /// <summary>
        /// Initializes the XamDiagram representing the active design.
        /// </summary>
        /// <param name="diagram">The diagram object that will represent the active design</param>
        private void initDisplay(XamDiagram diagram)
        {
            
            activeDesign = new DesignerModel();
            activeDesign.InitNewDesign(500, diagram);
            diagram.NodeDefinitions.Clear();
            overrideZoomEvents(diagram);
        }

        /// <summary>
        /// Hooks the tunnelling PreviewMouseWheel event; it is applied to the main diagram and to
        /// each group diagram set up by InitializeGroup.
        /// </summary>
        private void overrideZoomEvents(XamDiagram diagram)
        {
             diagram.PreviewMouseWheel += diagram_PreviewMouseWheel;
        }

        private void diagram_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
                // Marking the preview event handled stops the wheel input from reaching the
                // diagram's own wheel handling.
                e.Handled = true;
            
        }


        /// <summary>
        /// Drops each listed key; keys absent from the dictionary are skipped by Dictionary.Remove
        /// without error.
        /// </summary>
        public void RemoveKeys(ref Dictionary<DiagramNode, XamDiagram> dict, List<DiagramNode> keysToRemove)
        {
            foreach (DiagramNode n in keysToRemove)
                dict.Remove(n);

        }

        /// <summary>
        /// Depth-first search for the tree node whose diagram contains item.Key. There it appends a
        /// child TreeNode for the key and its diagram and records the key so the caller can later
        /// drop it with RemoveKeys. If this level does not hold the key, each child is searched and
        /// reassigned with the node the recursion returns, which is the same child. Once a match is
        /// found at one level, that node's children are not searched.
        /// </summary>
        public DesignerModel.TreeNode updateNode(DesignerModel.TreeNode sourceRoot, KeyValuePair<DiagramNode, XamDiagram> item, ref List<DiagramNode> keysToRemove)
        {
            if (sourceRoot.Diagram.Items.Contains(item.Key) == true)
            {
                //add node, add children
                sourceRoot.Children.Add(new DesignerModel.TreeNode(sourceRoot, item.Key, item.Value));
                keysToRemove.Add(item.Key);
            }
            else
            {
                for (var i = 0; i < sourceRoot.Children.Count; i++)
                {
                    sourceRoot.Children[i] = updateNode(sourceRoot.Children[i], item, ref keysToRemove);
                }

            }

            return sourceRoot;
        }

        /// <summary>
        /// Gets a list of NodeVisuals representing whole designhierarchy
        /// </summary>
        public List<NodeVisual> Nodes
        {
            // Recomputes the heights of the whole tree first, so every item's Height is current
            // before the node manager builds the visuals.
            get
            {
                XamDiagram root = activeDesign.baseDiagram;
                double height = processTreeHeights(root);
                return activeDesign.nManager.GetNodeVisuals(root);
            }
        }

        /// <summary>
        /// Recursive height pass that writes heights onto items as it goes. Nodes that are keys in
        /// GroupBoxes are groups, and their child diagram is measured first. Example: a child
        /// diagram with one plain node gives 35 + 25 = 60, so that group node gets Height 60; its
        /// parent, holding two plain nodes and that group, returns 35 + 25 + 25 + 60 = 145. A null
        /// diagram returns 0.
        /// </summary>
        public double processTreeHeights(XamDiagram noderoot)
        {
            double border = 35; // bottommost border of parent itself included
            if (noderoot == null)
                return 0;
            foreach (DiagramItem n in noderoot.Items)
            {
                var nodes = activeDesign.nManager.GroupBoxes;
                if (nodes.ContainsKey(n as DiagramNode) == true)
                {
                    double height = 0;
                    var xxx = nodes[n as DiagramNode];
                    height = processTreeHeights(xxx);
                    n.Height = height;
                    // The group's child diagram is sized to match the node that hosts it.
                    if (xxx != null)
                        xxx.Height = n.Height;
                    border += height;
                }
                else
                {
                    // Every non-group item takes a fixed height of 25.
                    n.Height = 25;
                    border += n.Height;
                }
            }
            return border;
        }



        public DesignAttributes Attributes { get { return activeDesign.designAttributes; } }

        public void ItemAdded(XamDiagram sourceDiagram, DiagramNode node, XamDiagram rootDiag, DataTemplate displayTemplate, DesignerControlType key)
        {
            activeDesign.ItemAdded(sourceDiagram, node, rootDiag, displayTemplate, key);
        }



        /// <summary>
        /// Each child of root becomes one DesignAttribute. Its child elements named Name, Format,
        /// Header, FormatParam, IsReadonly and IsRequired fill the matching property as raw text.
        /// Names are matched case-sensitively, other names are ignored, and missing ones leave the
        /// property at its default. Entries are appended, so loading twice duplicates them.
        /// </summary>
        private void loadToolboxEntriesFromNode(XmlNode root)
        {
            foreach (XmlNode n in root)
            {
                DesignAttribute da = new DesignAttribute();
                foreach (XmlNode nn in n.ChildNodes)
                {
                    switch (nn.Name)
                    {
                        case ("Name"):
                            {
                                da.Name = nn.InnerText;
                                break;

                            }
                        case ("Format"):
                            {
                                da.Format = nn.InnerText;
                                break;

                            }
                        case ("Header"):
                            {
                                da.Header = nn.InnerText;
                                break;

                            }
                        case ("FormatParam"):
                            {
                                da.FormatParam = nn.InnerText;
                                break;

                            }
                        case ("IsReadonly"):
                            {
                                da.IsReadonly= nn.InnerText;
                                break;

                            }
                        case ("IsRequired"):
                            {
                                da.IsRequired= nn.InnerText;
                                break;

                            }

                    }
                }
                activeDesign.designAttributes.DAttributes.Add(da);
            }
            return;
        }

        private void loadLayoutFromXmlNode(XamDiagram mainDiagram, XmlNode root)
        {
            activeDesign.loadNodeContents(root, mainDiagram);
        }


        /// <summary>
        /// Initializes the active design's xml structure with values from the chosen file.
        /// </summary>
        public void LoadLayoutFromFile(XamDiagram mainDiagram, bool toolbarOnly)
        {
            // Input always comes from this fixed path; the method takes no path argument.
            string path = @"c:\temp\csv_tabsComplex.xml";
            string content = string.Empty;

            using (StreamReader stream_read = new StreamReader(path))
            {
                content = stream_read.ReadToEnd();
            }


            XmlDocument xdoc = new XmlDocument();

            // Assigned before parsing so the static NodeMan of NodePropConverter points at this
            // design's node manager.
            NodePropConverter.NodeMan = activeDesign.nManager;
            // The saved layout wraps the csv text in CDATA; these replacements strip that
            // wrapping and the split-CDATA sequence, so that csv is read as plain element text.
            content = content.Replace(@"]]]]><![CDATA[>", string.Empty);
            content = content.Replace("<csv><![CDATA[", "<csv>");
            content = content.Replace("]]></csv>", "</csv>");
            xdoc.LoadXml(content);

            XmlElement root = xdoc.DocumentElement;

            XmlNode layout = null;
            XmlNode attributes = null;




            // Only direct children of the document element are examined. Their names are
            // lowercased, so layout and attributes match regardless of case, and a later match
            // replaces an earlier one.
            foreach (XmlNode n in root)
            {
                switch (n.Name.ToLower())
                {
                    case ("layout"):
                        {
                            layout = n;
                            break;
                        }
                    case ("attributes"):
                        {

                            attributes = n;
                            break;
                        }
                    case ("LabelWidth"):
                        break;
                    case ("FormTitle"):
                        break;
                    case ("IconTemplate"):
                        break;
                    case ("IconOverlayTemplate"):
                        break;
                    case ("FolderNameTemplate"):
                        break;

                }

            }
                // toolbarOnly selects a single section: true applies only the attribute entries to
                // the toolbox list, false applies only the layout, and the other section is
                // ignored.
                if (attributes != null & toolbarOnly)
                {
                    loadToolboxEntriesFromNode(attributes);
                }
                if (layout != null && !toolbarOnly)
                {
                    loadLayoutFromXmlNode(mainDiagram, layout);
                }
        }




        /// <summary>
        /// Initializes the active design's xml structure with values from the provided parameter.
        /// </summary>
        public void LoadLayoutFromString(XamDiagram mainDiagram, bool toolbarOnly, string content)
        {
            XmlDocument xdoc = new XmlDocument();

            NodePropConverter.NodeMan = activeDesign.nManager;
            xdoc.LoadXml(content);

            XmlElement root = xdoc.DocumentElement;
            XmlNode layout = null;
            XmlNode attributes = null;
            // Unlike the file variant, the document element itself may be the layout, which is the
            // shape produced by SaveToString; a child named layout still takes precedence.
            if (root.Name.ToLower() == "layout")
                layout = root;



            foreach (XmlNode n in root)
            {
                switch (n.Name.ToLower())
                {
                    case ("layout"):
                        {
                            layout = n;
                            break;
                        }
                    case ("attributes"):
                        {

                            attributes = n;
                            break;
                        }
                    case ("LabelWidth"):
                        break;
                    case ("FormTitle"):
                        break;
                    case ("IconTemplate"):
                        break;
                    case ("IconOverlayTemplate"):
                        break;
                    case ("FolderNameTemplate"):
                        break;
                }
            }
            if (attributes != null & toolbarOnly)
            {
                loadToolboxEntriesFromNode(attributes);
            }
            if (layout != null && !toolbarOnly)
            {
                loadLayoutFromXmlNode(mainDiagram, layout);
            }
        }


        public void NodeMoved(XamDiagram diagram, Point point, DiagramNode node, bool refresh)
        {
            activeDesign.Layout.nodeMoved(diagram, point, node, refresh);
        }
        /// <summary>
        /// Converts each definition into a DesignAttribute and appends it. Format, IsReadonly and
        /// IsRequired are turned into strings with ToString, matching the text form that
        /// loadToolboxEntriesFromNode reads from XML.
        /// </summary>
        public void InitializeToolbar(List<ExtraAttributeDefinition> attributes)
        {
            foreach (ExtraAttributeDefinition ea in attributes)
            {
                DesignAttribute da = new DesignAttribute();
                da.Format = ea.Format.ToString();
                da.FormatParam = ea.FormatParam;
                da.Header = ea.Header;
                da.IsReadonly = ea.IsReadonly.ToString();
                da.IsRequired = ea.IsRequired.ToString();
                da.Name = ea.Name;
                activeDesign.designAttributes.DAttributes.Add(da);
            }
        }
        /// <summary>
        /// Same as the four-argument overload with refresh set to false.
        /// </summary>
        public void NodeMoved(XamDiagram diagram, Point point, DiagramNode node)
        {
            activeDesign.Layout.nodeMoved(diagram, point, node, false);
        }

        public void ForceRefreshLayout()
        {
            activeDesign.ForceRefreshLayout();
        }




        /// <summary>
        /// Sets up tabbed interface representation of the provided target
        /// </summary>
        /// <param name="tabControlHost">The control to load the representation on</param>
        /// <param name="diagNode">The node that has display data. This node should be a group-typed node</param>
        public void InitializeTabControl(System.Windows.Controls.TabControl tabControlHost, DiagramNode diagNode)
        {
            if (activeDesign != null)
                activeDesign.InitializeTabControl(tabControlHost, diagNode);
        }

        /// <summary>
        /// Loads the chosen layout onto the provided diagram control
        /// </summary>
        /// <param name="diagNewTarget">The diagram on which to load the layout</param>
        /// <param name="diagNode">The node providing the data setup</param>
        public void InitializeGroup(XamDiagram diagNewTarget, DiagramNode diagNode)
        {
            if (activeDesign != null)
            {
                // After the model loads the group, its diagram also gets the wheel override so it
                // behaves like the main diagram.
                activeDesign.InitializeGroup(diagNewTarget, diagNode);
                overrideZoomEvents(diagNewTarget);

            }
        }


        public void SaveToFile()
        {
            // Output always goes to this fixed path.
            exportToPath(@"c:\temp\csv2.xml");
        }
        public string SaveToString()
        {
            return exportToString();
        }

        /// <summary>
        /// Writes the exported table to a file: indented, with no XML declaration, inside a single
        /// layout root element.
        /// </summary>
        private void getCSVFromCurrent(string targetPath)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineHandling = NewLineHandling.Replace;
            settings.OmitXmlDeclaration = true;
            using (XmlWriter xw = XmlWriter.Create(targetPath, settings))
            {
                xw.WriteStartDocument();
                xw.WriteStartElement("layout");
                exportPTableToXmlWriter(activeDesign.LayoutTable, xw);
                xw.WriteEndElement();
                xw.WriteEndDocument();
            }

        }

        private string getCSVFromCurrent()
        {
            using (StringWriter sw = new StringWriter())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.NewLineHandling = NewLineHandling.Replace;
                settings.OmitXmlDeclaration = true;
                using (XmlWriter xw =  XmlWriter.Create(sw) )
                {
                    xw.WriteStartDocument();
                    xw.WriteStartElement("layout");
                    exportPTableToXmlWriter(activeDesign.LayoutTable, xw);
                    xw.WriteEndElement();
                    xw.WriteEndDocument();
                }

                // The text is read only after the inner using block has disposed the writer, which
                // flushes everything into sw.
                return sw.ToString();
            }
        }

        /// <summary>
        /// Writes one layout table. Rows with no group node go into a csv element, and consecutive
        /// such rows share one element. Rows of several nodes that include a group go into a cols
        /// element in the same way; switching between the two kinds closes the open element first.
        /// A row holding a single group opens no wrapper, so its box lands inside whichever element
        /// is currently open. The open wrapper is closed after the last row.
        /// </summary>
        private void exportPTableToXmlWriter(List<List<DiagramNode>> pTable, XmlWriter xw)
        {
            // These flags record which wrapper element is currently open; at most one of them is
            // true at a time.
            bool addedCSV = false;
            bool addedCols = false;
            for (int i = 0, max = pTable.Count; i < max; ++i)
            {
                string line = string.Empty;

                List<DiagramNode> oneLayoutLine = pTable[i];
                // A row counts as csv text only when none of its nodes is a group.
                if (oneLayoutLine.Any(oneNode => activeDesign.nManager.isGroup(oneNode)) == false)
                {
                    if (!addedCSV)
                    {
                        if (addedCols)
                        {
                            xw.WriteEndElement();
                        }
                        xw.WriteStartElement("csv");
                    }
                    addedCSV = true;
                    addedCols = false;
                }
                else
                {
                    // A row with one group node skips this branch, so it neither opens nor closes
                    // a wrapper and both flags keep their values.
                    if (oneLayoutLine.Count > 1)
                    {
                        if (!addedCols)
                        {
                            if (addedCSV)
                            {
                                xw.WriteEndElement();
                            }
                            xw.WriteStartElement("cols");
                        }
                        addedCols = true;
                        addedCSV = false;
                    }
                }

                foreach (DiagramNode d in oneLayoutLine)
                {
                    if (activeDesign.nManager.isGroup(d))
                    {
                        xw.WriteStartElement("box");

                        GroupProperties gp = (GroupProperties)activeDesign.nManager.GetProperties(d);

                        // Each group property is written as an attribute only when it differs from
                        // its default, so an all-default group produces a bare box element.
                        if (gp.IsOpen != gp.IsOpenDefault)
                            xw.WriteAttributeString(GroupProperties.IsOpenKey, gp.IsOpen.ToString());
                        if (gp.Title != null && gp.Title != gp.TitleDefault)
                            xw.WriteAttributeString(GroupProperties.TitleKey, gp.Title.ToString());
                        if (gp.Type != gp.TypeDefault)
                            xw.WriteAttributeString(GroupProperties.TypeKey, gp.Type.ToString());
                        if (gp.Width != gp.WidthDefault)
                            xw.WriteAttributeString(NodeProperties.NodeProperties.WidthKey, gp.Width.ToString());

                        // The group's child diagram is looked up by the node's guid. When one
                        // exists, its own layout table is exported recursively inside this box, so
                        // XML nesting mirrors group nesting.
                        XamDiagram childDiagram = (XamDiagram)activeDesign.nManager.GetControl(NodeManager.GetGuid(d));
                        if (childDiagram != null)
                        {
                            exportPTableToXmlWriter(((DiagonalLayout)childDiagram.Layout).LayoutTable, xw);
                        }
                        xw.WriteEndElement();
                    }
                    else
                    {
                        NodeProperties.NodeProperties np = activeDesign.nManager.GetProperties(d);

                        // A width equal to 0, the default for double, is treated as no explicit
                        // width and only the content is written.
                        if (np.Width != default(double))
                        {
                            line += d.Content.ToString() + "=" + np.Width.ToString() + DELIM;
                        }
                        else
                        {
                            line += d.Content.ToString() + DELIM;
                        }



                    }
                }
                // Removes the trailing separator and ends the line; for example, nodes A with
                // width 120 and B with width 0 build "A=120, B, ", which becomes "A=120, B" plus a
                // newline. Rows without plain nodes leave line empty, so no text is written for
                // them.
                if (!string.IsNullOrEmpty(line))
                    line = line.Substring(0, line.Length - DELIM.Length) + Environment.NewLine;
                xw.WriteString(line);
                // Wrappers are otherwise closed only when the row kind switches; this closes
                // whichever one is still open after the final row.
                if (i == pTable.Count - 1 && (addedCols || addedCSV))
                {
                    xw.WriteEndElement();
                }
            }
        }






        private string exportToString()
        {
            return getCSVFromCurrent();
        }
        private void exportToPath(string targetPath)
        {
            getCSVFromCurrent(targetPath);
        }








        #region IClearable Members

        public void Reset()
        {
            activeDesign.Reset();
        }

        #endregion





    }
}
