/*
 * Hosts a WPF dialog that edits a form layout on an Infragistics XamDiagram, with a filterable
 * toolbox of attribute and container nodes. The constructor wires up the main diagram and the
 * toolbox, then load() reads the layout file and builds the single toolbox category; Init instead
 * rebuilds from given attributes and loads a layout string. Nodes added to any diagram go through
 * addItem, which looks up a template and hands them to the DesignerController; each templated
 * control comes back through setControl once loaded. Diagram selection drives SelectedNode and the
 * property grid, and OK stores the serialized layout in Layout.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using cyroRel.Plugins.Classification.LayoutEditor;
    using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;
    using cyroRel.Plugins.Classification.LayoutEditor.Node;
    using cyroRel.Plugins.Classification.LayoutEditor.NodeProperties;
    using Infragistics.Controls.Charts;
    using Nornenia.Unify.Common;

    public partial class GuiEditor : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Guards the SelectedNode setter against re-entry. Selecting a node can raise
        /// SelectionChanged, which assigns SelectedNode again. A nested assignment made while the
        /// flag is set is ignored, but it still clears the flag when it returns.
        /// </summary>
        private bool _inSelectionCall;
        private NodeVisual _selectedNV;
        /// <summary>
        /// Placeholder node shown while a node is being dragged. diagChild_NodeMoving creates it
        /// and diag_NodeMoved removes it; it stays null between moves.
        /// </summary>
        private DiagramNode duplicateNode;

        public GuiEditor()
        {
            // These fields are set before InitializeComponent, so they already exist when XAML
            // wiring or bindings read them.
            this.controller = new DesignerController();
            this._categories = new DiagramToolboxCategoryCollection();
            this.layout = string.Empty;
            this.filteredRecords = new CollectionViewSource();
            this.InitializeComponent();
            // Runs after InitializeComponent because diag is only created by it.
            this.controller.InitializeDesign(this.diag);
            this.diag.SelectionChanged += (diag_SelectionChanged);
            GongSolutions.Wpf.DragDrop.DragDrop.GetDropHandler(this.toolboxSource);
            // The toolbox is both a drag source and a drop target for the GongSolutions
            // drag-and-drop.
            GongSolutions.Wpf.DragDrop.DragDrop.SetIsDropTarget(this.toolboxSource, true);
            GongSolutions.Wpf.DragDrop.DragDrop.SetIsDragSource(this.toolboxSource, true);
            // Bindings in the window resolve against this window's own properties, such as
            // SelectedNode and NodeList.
            base.DataContext = this;
            // Subscribed before load() runs, so a LoadFinished raised during loading is still
            // handled.
            controller.activeDesign.nManager.LoadFinished += (new EventHandler(activeDesign_LoadFinished));
            this.load();
        }

        private DesignerController controller;
        private DiagramToolboxCategoryCollection _categories;
        private string layout;
        private CollectionViewSource filteredRecords;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string name)
        {
            // Copying the handler to a local first means an unsubscribe between the check and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged == null)
                return;
            propertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The setter selects the assigned node; null leaves everything deselected.
        /// </summary>
        public NodeVisual SelectedNode
        {
            get
            {
                return this._selectedNV;
            }
            set
            {
                // Order matters: every node is deselected first, then the new node is marked, then
                // the property grid switches to its properties. With null, everything is
                // deselected but propGrid keeps its previous object.
                if (!this._inSelectionCall)
                {
                    this._inSelectionCall = true;
                    this.Clearselection();
                    this._selectedNV = value;
                    if (this._selectedNV != null)
                    {
                        this._selectedNV.Node.IsSelected = true;
                        string guid = NodeManager.GetGuid(_selectedNV.Node);
                        this.propGrid.SelectedObject = this.controller.activeDesign.nManager.GetProperties(guid);
                    }
                    this.NotifyPropertyChanged("SelectedNode");
                }
                this._inSelectionCall = false;
            }
        }

        /// <summary>
        /// Walks every registered group box and deselects the box node and each node in its
        /// diagram. An entry whose diagram is null is skipped entirely, so its box node keeps its
        /// selection state.
        /// </summary>
        private void Clearselection()
        {
            Dictionary<DiagramNode, XamDiagram> groupBoxes = controller.activeDesign.nManager.GroupBoxes;
            foreach (DiagramNode key in groupBoxes.Keys)
            {
                XamDiagram xamDiagram = groupBoxes[key];
                if (xamDiagram != null)
                {
                    foreach (DiagramNode item in xamDiagram.Items)
                        item.IsSelected = false;
                    key.IsSelected = false;
                }
            }
        }

        public List<NodeVisual> NodeList
        {
            get
            {
                return controller.Nodes;
            }
        }

        private void diag_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            // Only a selection that adds exactly one item is handled. Multi-selections and pure
            // deselections, where zero items are added, are ignored.
            if (e.AddedItems.Length != 1)
                return;
            string guid = NodeManager.GetGuid(e.AddedItems[0]);
            this.propGrid.SelectedObject = this.controller.activeDesign.nManager.GetProperties(guid);
            // Find returns null when no NodeVisual wraps the node. SelectedNode then clears all
            // selection, while propGrid keeps the properties set just above.
            NodeVisual nodeVisual = this.controller.activeDesign.nManager.FlatNodevisuals.Find(x => x.Node == e.AddedItems[0]);
            this.SelectedNode = nodeVisual;
        }

        /// <summary>
        /// Rebuilds the one toolbox category that the rest of the class reads as _categories[0].
        /// Each design attribute becomes an item whose Tag and Content are the attribute name, and
        /// whose tooltip is its header.
        /// </summary>
        private void initialize(DesignAttributes da)
        {
                this._categories.Clear();
                DiagramToolboxCategory cat = new DiagramToolboxCategory();
                cat.Name = "cyroRel properties";
                cat.IsExpanded = true;
                // Used only for its ToolboxGeometry, which every item in the toolbox shares.
                CheckboxNode node = new CheckboxNode();
                foreach (DesignAttribute designAttribute in da.DAttributes)
                {
                    DesignerControlType key = Controlmapper.MapControl(designAttribute.Format);
                    DiagramToolboxItem diagramToolboxItem = new DiagramToolboxItem();
                    diagramToolboxItem.Title = designAttribute.Name;
                    DiagramNode diagramNode = new DiagramNode();
                    diagramNode.Geometry = node.ToolboxGeometry;
                    diagramNode.Tag = designAttribute.Name;
                    diagramNode.Content = designAttribute.Name;
                    diagramNode.ToolTip = designAttribute.Header;
                    diagramToolboxItem.Item = diagramNode;
                    cat.Items.Add(diagramToolboxItem);
                    // The template is found in the window resources under the name of the mapped
                    // control type. FindResource throws if that key is missing, and the as cast
                    // yields null if the resource is not a DataTemplate.
                    DataTemplateLib.GetInstance().AddTemplate(key, designAttribute.Name, FindResource(key.ToString()) as DataTemplate, designAttribute.FormatParam);
                }
                // The three container nodes are added after the attributes, so they are listed
                // last in the toolbox.
                this.CreateBasicNode("TabControl", DesignerControlType.TabControl, ref cat);
                this.CreateBasicNode("GroupboxControl", DesignerControlType.GroupboxControl, ref cat);
                this.CreateBasicNode("HeadingControl", DesignerControlType.HeadingControl, ref cat);
                this._categories.Add(cat);
        }

        /// <summary>
        /// The resource key equals the title, so "TabControl" needs a DataTemplate resource named
        /// "TabControl". Unlike attribute items, these nodes get no Tag, so addItem finds their
        /// template through their Content.
        /// </summary>
        private void CreateBasicNode(string nodeTitle, DesignerControlType type, ref DiagramToolboxCategory cat)
        {
            CheckboxNode checkboxNode = new CheckboxNode();
            DataTemplateLib.GetInstance().AddTemplate(type, nodeTitle, FindResource(nodeTitle) as DataTemplate, string.Empty);
            DiagramToolboxItem diagramToolboxItem = new DiagramToolboxItem();
            diagramToolboxItem.Title = nodeTitle;
            DiagramNode diagramNode = new DiagramNode();
            diagramNode.Geometry = checkboxNode.ToolboxGeometry;
            diagramNode.Content = nodeTitle;
            diagramNode.ToolTip = nodeTitle;
            diagramToolboxItem.Item = diagramNode;
            cat.Items.Add(diagramToolboxItem);
        }

        /// <summary>
        /// The layout parameter only feeds LoadLayoutFromString; the Layout property keeps its
        /// value until OK saves. The filter handler attached in load() stays on filteredRecords
        /// when Source is repointed here.
        /// </summary>
        public void Init(string layout, List<ExtraAttributeDefinition> attributes)
        {
            this.controller.Reset();
            this.controller.InitializeToolbar(attributes);
            initialize(controller.Attributes);
            filteredRecords.Source = this._categories[0].Items;
            toolboxSource.ItemsSource = filteredRecords.View;
            this.controller.LoadLayoutFromString(diag, false, layout);
            logs.ItemsSource = ErrorLogger.Instance.Values;
        }

        public string Layout
        {
            get
            {
                return layout;
            }
        }

        /// <summary>
        /// The guid is assigned before anything else. The template key is the node's Content text,
        /// or its Tag when Content is null or empty. For example, an attribute node dropped from
        /// the toolbox with Content "Weight" uses "Weight". In the fallback case Tag must be
        /// non-null.
        /// </summary>
        public void addItem(XamDiagram sourceDiag, DiagramNode node, bool isShadow)
        {
            controller.activeDesign.SetGuid(node);
            DataTemplateLib templateLib = DataTemplateLib.GetInstance();
            string key = string.Empty;
            if (node.Content != null && !string.IsNullOrEmpty(node.Content.ToString()))
            {
                key = node.Content.ToString();
            }
            else
            {
                key = node.Tag.ToString(); 
            }
            
            DataTemplate templateByTitle = templateLib.GetTemplateByTitle(key);
            DesignerControlType keyByTitle = templateLib.GetKeyByTitle(key);
            // Both the diagram that received the node and the main diagram are passed to the
            // controller.
            controller.ItemAdded(sourceDiag, node, diag, templateByTitle, keyByTitle);
        }

        private void XamDiagram_ItemAdded_1(object sender, DiagramItemAddedEventArgs e)
        {
            XamDiagram xamDiagram = (XamDiagram)sender;
            DiagramNode item = (DiagramNode)e.Item;
            this.addItem(xamDiagram, item, false);
        }

        /// <summary>
        /// Reports the final position to the controller with the flag true, then removes the drag
        /// placeholder from the sender diagram. It also resets the field, so the next drag builds a
        /// new one.
        /// </summary>
        private void diag_NodeMoved(object sender, DiagramNodeMovedEventArgs e)
        {
            if (sender.GetType() == typeof(XamDiagram))
            {
                controller.NodeMoved((XamDiagram)sender, e.NewPosition, e.Node, true);
            }
            XamDiagram xamDiagram = (XamDiagram)sender;
            if (duplicateNode != null)
            {
                xamDiagram.Items.Remove(this.duplicateNode);
                this.duplicateNode = null;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Layout is only written here, so after Cancel it keeps its earlier value.
            layout = controller.SaveToString();
            DialogResult = true;
            Close();
        }

        private void load()
        {
            // The layout file is read once before initialize, which reads controller.Attributes,
            // and again at the end with the flag false.
            controller.Reset();
            controller.LoadLayoutFromFile(this.diag, true);
            this.initialize(controller.Attributes);
            filteredRecords.Source = this._categories[0].Items;
            // The filter and the text-box and clear-button events are attached only here, so Init
            // relies on load() having run first, which the constructor does.
            filteredRecords.Filter += new FilterEventHandler(filteredRecords_Filter);
            ToolboxFilter.TextChanged += ToolboxFilter_TextChanged;
            clearFilter.Click += clearFilter_Click;
            toolboxSource.ItemsSource = filteredRecords.View;
            toolboxSource.Items.Refresh();
            
            NotifyPropertyChanged("toolboxSource");
            filteredRecords.View.Refresh();
            
            controller.LoadLayoutFromFile(diag, false);
            // The log list shows the shared ErrorLogger values.
            logs.ItemsSource = ErrorLogger.Instance.Values;
        }


        private void clearFilter_Click(object sender, RoutedEventArgs e)
        {
            // Empty filter text matches every title, since any string contains "", so the whole
            // toolbox reappears.
            this.ToolboxFilter.Text = string.Empty;
            this.filteredRecords.View.Refresh();
        }

        private void ToolboxFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.filteredRecords.View.Refresh();
        }

        /// <summary>
        /// Case-insensitive substring match on the item title. For example, the text "tab" accepts
        /// "TabControl" and rejects "HeadingControl".
        /// </summary>
        private void filteredRecords_Filter(object sender, FilterEventArgs e)
        {
            DiagramToolboxItem i = (DiagramToolboxItem)e.Item;
            var filtertext = this.ToolboxFilter.Text;
            if(i.Title.ToLower().Contains(filtertext.ToLower()))
            {
                e.Accepted = true;
            }
            else
            {
                e.Accepted = false;
            }
        }

        private void EditColumns_Click(object sender, RoutedEventArgs e)
        {
            // Assumes the property grid currently shows a GridProperties; any other object makes
            // the cast throw.
            GridProperties input = (GridProperties)this.propGrid.SelectedObject;
            ColumnEditor f = new ColumnEditor();
            List<string> columns = input.Columns;
            f.Init(columns, columns);
            bool? nullable = f.ShowDialog();
            bool flag = true;
            // Only a dialog result of true applies the change. False or null, such as when the
            // dialog is closed, leaves the columns as they were.
            if (nullable.GetValueOrDefault() == flag && nullable.HasValue)
            {
                input.Columns = f.Result;
                // The live ListView is rebuilt only if the node manager returns a control for the
                // node's guid.
                Control control = controller.activeDesign.nManager.GetControl(NodeManager.GetGuid(input.Node));
                if (control != null)
                    this.updateGridColumns(input, (ListView)control);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = new bool?(false);
            this.Close();
        }

        private void activeDesign_LoadFinished(object sender, EventArgs e)
        {
            reloadNodeDropdown();
        }

        /// <summary>
        /// Clears the selection, rebinds the dropdown to the controller's current nodes, and then
        /// recomputes heights and layout. setControl calls this for every loaded control, so each
        /// control load drops the current selection.
        /// </summary>
        private void reloadNodeDropdown()
        {
            this.SelectedNode = null;
            objectDropDown.ItemsSource = NodeList;
            controller.processTreeHeights(diag);
            controller.ForceRefreshLayout();
        }

        private void diagNewTarget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // While DiagonalLayout is already updating, resizes are ignored, so a resize caused by
            // a layout pass does not start another one. Whichever diagram raises the event, it is
            // always the main diag that gets the viewer's height as its minimum height and its own
            // width.
            if (!DiagonalLayout.CurrentlyUpdating)
            {
                (diag.Layout as DiagonalLayout).MinimumHeight = scrollviewer.ActualHeight;
                (diag.Layout as DiagonalLayout).Width = diag.ActualWidth;
                diag.RefreshLayout();
                controller.ForceRefreshLayout();
            }
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            List<NodeVisual> nodeList = this.NodeList;
            bool loaded = this.controller.activeDesign.nManager.Loaded;
            // Tells bindings to read NodeList again, which returns controller.Nodes as it is now.
            this.NotifyPropertyChanged("NodeList");
            controller.ForceRefreshLayout();
        }

        /// <summary>
        /// Replaces the ListView's view with a fresh GridView holding one header-only column, 100
        /// units wide, per name. For example, Columns ["Name","Size"] gives two columns.
        /// </summary>
        private void updateGridColumns(GridProperties gp, ListView control)
        {
            GridView gridView = new GridView();
            control.View = gridView;
            gridView.Columns.Clear();
            foreach (string column in gp.Columns)
            {
                GridViewColumn gridViewColumn = new GridViewColumn();
                gridViewColumn.Header = column;
                gridViewColumn.Width = 100.0;
                gridView.Columns.Add(gridViewColumn);
            }
        }

        /// <summary>
        /// Runs when each templated control loads. A nested XamDiagram becomes a drop target, but
        /// not a drag source, whose DropHnd routes drops back into this editor. A Control is
        /// registered with the node manager under its guid, while a Panel only supplies its guid.
        /// The control type stored for that guid then selects any extra setup.
        /// </summary>
        private void setControl(object control)
        {
            string guid = string.Empty;

            if (control is XamDiagram)
            {
                XamDiagram dropTarget = (XamDiagram)control;
                GongSolutions.Wpf.DragDrop.DragDrop.SetIsDropTarget(dropTarget, true);
                GongSolutions.Wpf.DragDrop.DragDrop.SetIsDragSource(dropTarget, false);
                GongSolutions.Wpf.DragDrop.DragDrop.SetDropHandler(dropTarget, new DropHnd(this));
            }
            
            if (control is Control)
            {
                guid = NodeManager.GetGuid((Control)control);
                controller.activeDesign.nManager.Update(guid, (Control)control, false);
            }
            if (control is Panel)
            {
                guid = NodeManager.GetGuid((Panel)control);
            }
            
            DiagramNode node = controller.activeDesign.nManager.GetNode(guid);
            DesignerControlType controlType = controller.activeDesign.nManager.GetControlType(guid);
            switch (controlType)
            {
                
                case DesignerControlType.TabControl:
                    controller.InitializeTabControl((TabControl)control, node);
                    break;
                
                case DesignerControlType.GridControl:
                    GridProperties properties = (GridProperties)controller.activeDesign.nManager.GetProperties(guid);
                    this.updateGridColumns(properties, (ListView)control);
                    break;
                
                case DesignerControlType.GroupboxControl:
                    // Group box diagrams get the same resize and selection handlers as the main
                    // diagram, so selecting inside a group also updates SelectedNode.
                    XamDiagram xamDiagram = (XamDiagram)control;
                    controller.InitializeGroup(xamDiagram, node);
                    xamDiagram.SizeChanged += (diagNewTarget_SizeChanged);
                    xamDiagram.SelectionChanged += (diag_SelectionChanged);
                    break;
                
                case DesignerControlType.List_Radio_Horizontal:
                    StackPanel stackPanel = (StackPanel)control;
                    // The format parameter is stored under the node's Content and split on commas,
                    // one disabled radio button per part. For example, "Yes,No" yields buttons
                    // "Yes" and "No".
                    string formatParamByKey = DataTemplateLib.GetInstance().GetFormatParamByKey(node.Content.ToString());
                    char[] chArray = new char[1] { ',' };
                    foreach (string str in formatParamByKey.Split(chArray))
                    {
                        RadioButton radioButton = new RadioButton();
                        radioButton.Content = str;
                        radioButton.IsEnabled = false;
                        radioButton.VerticalAlignment = VerticalAlignment.Center;
                        stackPanel.Children.Add(radioButton);
                    }
                    break;

                default: break;

            }
            // Runs for every control type, including the default case.
            reloadNodeDropdown();
            logs.ItemsSource = ErrorLogger.Instance.Values;
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            setControl(sender);
        }

        private void diagChild_DragOver(object sender, DragEventArgs e)
        {
        }

        private void diagChild_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void diagChild_Drop(object sender, DragEventArgs e)
        {
        }

        private void diagChild_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Shows a placeholder with the dragged node's size at its start position. It is rebuilt
        /// when a drag starts or a different node starts moving: dragging the node tagged "A"
        /// creates "shadow_A" and removes any earlier placeholder.
        /// </summary>
        private void diagChild_NodeMoving(object sender, DiagramNodeMovingEventArgs e)
        {
            XamDiagram xamDiagram = (XamDiagram)sender;
            DiagramNode node = e.Node;
            // The placeholder is rebuilt when none exists or when its tag is not "shadow_" plus
            // the moving node's tag. Otherwise the same placeholder is reused on every moving
            // event of one drag.
            if (duplicateNode == null || duplicateNode.Tag.ToString() != "shadow_" + node.Tag.ToString())
            {
                if (duplicateNode != null)
                {
                    xamDiagram.Items.Remove(duplicateNode);
                }
                duplicateNode = new DiagramNode();
                duplicateNode.Width = node.Width;
                duplicateNode.Height = node.Height;
                duplicateNode.Content = node.Content;
                duplicateNode.Tag = ("shadow_" + node.Tag);
                duplicateNode.Position = node.Position;
                xamDiagram.Items.Add(duplicateNode);
            }
            // While the drag is in progress, the controller gets the placeholder rather than the
            // dragged node, with the flag false. diag_NodeMoved later reports the real node with
            // true.
            controller.NodeMoved(xamDiagram, e.NewPosition, duplicateNode, false);
            // The sender of the event will be the diagram on which the items reside.
            // You can use the diagram to access and modify it's layout at will.
            DiagramItemsCollection items = xamDiagram.Items;
            ((DiagonalLayout)xamDiagram.Layout).ArrangeLayout(Enumerable.Cast<DiagramNode>(items), node.Tag.ToString());
        }
    }
}
