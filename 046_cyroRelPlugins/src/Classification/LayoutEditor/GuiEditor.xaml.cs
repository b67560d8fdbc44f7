/*
 * Runs a layout editor window that builds a toolbox from design attributes, lets the user drag
 * items onto a main diagram and into nested group-box diagrams, shows the selected node's
 * properties in a grid and returns the design as a string. The constructor builds the design on
 * the main diagram, wires selection and load events and calls load, which loads from file before
 * and after building the toolbox. Init instead resets and loads from a given layout string. Each
 * hosted control's Loaded event goes through setControl, which registers it with the node manager
 * and fills in type-specific content. Selection from any diagram funnels into SelectedNode.
 */
using GongSolutions.Wpf.DragDrop;
using cyroRel.API;
using cyroRel.API.Controls.Dialogs;
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;
using cyroRel.Plugins.Classification.LayoutEditor.Node;
using cyroRel.Plugins.Classification.LayoutEditor.NodeProperties;
using Infragistics.Controls.Charts;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    /// <summary>
    /// Interaction logic for GuiEditor.xaml
    /// </summary>
    public partial class GuiEditor : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Guards the SelectedNode setter against nested entry, for example through
        /// diag_SelectionChanged, which itself assigns SelectedNode; a nested assignment while the
        /// flag is set is ignored.
        /// </summary>
        private bool _inSelectionCall = false;
        private DesignerController controller = new DesignerController();
        private DiagramToolboxCategoryCollection _categories = new DiagramToolboxCategoryCollection();
        /// <summary>
        /// Filled only by OkButton_Click; Init's layout parameter is a separate value and does not
        /// set this field.
        /// </summary>
        private string layout = string.Empty;
        private NodeVisual _selectedNV = null;
        /// <summary>
        /// Wraps the first toolbox category's items; its View is the toolbox ItemsSource, filtered
        /// by the text in ToolboxFilter.
        /// </summary>
        private System.Windows.Data.CollectionViewSource filteredRecords = new System.Windows.Data.CollectionViewSource();

        // iguana-1261 duplicate element in layout when drag and drop
        private Infragistics.Controls.Charts.DiagramNode duplicateNode;

        /// <summary>
        /// InitializeComponent must run first because the following steps use diag and
        /// toolboxSource from the XAML.
        /// </summary>
        public GuiEditor()
        {
            InitializeComponent();
            // InitializeDesign creates the view and assigns it the XamDiagram
            controller.InitializeDesign(this.diag);
            this.diag.SelectionChanged += new EventHandler<DiagramSelectionChangedEventArgs>(diag_SelectionChanged);

            //Set items to dropable
            toolboxSource.GetValue(GongSolutions.Wpf.DragDrop.DragDrop.DropHandlerProperty);
            // The toolbox list is both a drag source and a drop target for the drag-and-drop
            // library.
            toolboxSource.SetValue(GongSolutions.Wpf.DragDrop.DragDrop.IsDropTargetProperty, true);
            toolboxSource.SetValue(GongSolutions.Wpf.DragDrop.DragDrop.IsDragSourceProperty, true);

            // Bindings resolve against this window, so NodeList and SelectedNode updates reach the
            // view through NotifyPropertyChanged.
            this.DataContext = this;
            // Subscribed before load() so that reloadNodeDropdown runs when loading finishes.
            controller.activeDesign.nManager.LoadFinished += new EventHandler(this.activeDesign_LoadFinished);
            load();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public NodeVisual SelectedNode
        {
            get
            {
                return _selectedNV;
            }
            set
            {
                if (!_inSelectionCall)
                {
                    // The flag is set before clearing so that deselecting nodes cannot re-enter
                    // this setter.
                    _inSelectionCall = true;
                    Clearselection();
                    // A null value leaves the selection cleared.
                    _selectedNV = value;
                    if (_selectedNV != null)
                    {
                        _selectedNV.Node.IsSelected = true;
                        // The node's guid is the key into the node manager, which returns the
                        // design attributes shown in the property grid.
                        string guid = NodeManager.GetGuid(_selectedNV.Node);
                        propGrid.SelectedObject = controller.activeDesign.nManager.GetProperties(guid);
                    }
                    NotifyPropertyChanged(nameof(SelectedNode));
                }
                // Reset in every case, so the next assignment is processed again.
                _inSelectionCall = false;
            }
        }

        /// <summary>
        /// Only group boxes and their child nodes are deselected; a group box whose inner diagram
        /// is null keeps its own selection state.
        /// </summary>
        private void Clearselection()
        {
            //Deselect everything
            var boxes = controller.activeDesign.nManager.GroupBoxes;
            foreach (DiagramNode dNode in boxes.Keys)
            {
                var sDiag = boxes[dNode];
                if (sDiag != null)
                {
                    foreach (var item in sDiag.Items)
                    {
                        ((DiagramNode)item).IsSelected = false;
                    }
                    dNode.IsSelected = false;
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

        /// <summary>
        /// With zero or several added items nothing changes.
        /// </summary>
        private void diag_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            //only supporting single select
            if (e.AddedItems.Length == 1)
            {
                string guid = NodeManager.GetGuid((Control)e.AddedItems[0]);
                DesignAttributes layoutFormatParam = controller.activeDesign.nManager.GetProperties(guid);
                propGrid.SelectedObject = layoutFormatParam;
                // The object casts make the comparison by reference, so only the exact node
                // instance matches; if none matches, nv is null and assigning it clears the
                // selection.
                NodeVisual nv = controller.activeDesign.nManager.FlatNodevisuals.Find(x => (object)x.Node == (object)e.AddedItems[0]);
                SelectedNode = nv;
            }
        }

        /// <summary>
        /// Rebuilds the single toolbox category: _categories is cleared first, so _categories[0] is
        /// always the category built here. Each attribute becomes an item whose node has Tag and
        /// Content set to the attribute name, and a template is registered under that name.
        /// </summary>
        private void initialize(DesignAttributes da)
        {
            _categories.Clear();
            DiagramToolboxCategory cat = new DiagramToolboxCategory();
            cat.Name = "cyroRel properties";
            cat.IsExpanded = true;
            CheckboxNode gNode = new CheckboxNode();
            foreach (var da_item in da.DAttributes)
            {
                DesignerControlType ctl = Controlmapper.MapControl(da_item.Format);

                DiagramToolboxItem node = new DiagramToolboxItem();
                node.Title = da_item.Name;

                DiagramNode grp = new DiagramNode();
                grp.Geometry = gNode.ToolboxGeometry;
                grp.Tag = da_item.Name;                   // used to get display params in Datatemplatelib class
                grp.Content = da_item.Name;
                grp.ToolTip = da_item.Header;

                node.Item = grp;
                cat.Items.Add(node);

                // The resource key is the control type's name, so a type without a matching
                // resource makes FindResource throw.
                DataTemplateLib.GetInstance().AddTemplate(ctl, da_item.Name, this.FindResource(ctl.ToString()) as DataTemplate, da_item.FormatParam);
            }

            // The three container types are appended after the attribute items.
            CreateBasicNode("TabControl", DesignerControlType.TabControl, ref cat);
            CreateBasicNode("GroupboxControl", DesignerControlType.GroupboxControl, ref cat);
            CreateBasicNode("HeadingControl", DesignerControlType.HeadingControl, ref cat);
            _categories.Add(cat);
        }

        /// <summary>
        /// Here the resource key is the title itself; the node gets Content but no Tag, so addItem
        /// finds its template through Content.
        /// </summary>
        private void CreateBasicNode(string nodeTitle, DesignerControlType type, ref DiagramToolboxCategory cat)
        {
            CheckboxNode gNode = new CheckboxNode();
            DataTemplateLib.GetInstance().AddTemplate(type, nodeTitle, this.FindResource(nodeTitle) as DataTemplate, string.Empty);

            DiagramToolboxItem node = new DiagramToolboxItem();
            node.Title = nodeTitle;

            DiagramNode grp = new DiagramNode();
            grp.Geometry = gNode.ToolboxGeometry;
            grp.Content = nodeTitle;
            grp.ToolTip = nodeTitle;

            node.Item = grp;
            cat.Items.Add(node);
        }

        /// <summary>
        /// Rebuilds the toolbar from the given attributes before loading the layout string, so the
        /// templates the layout refers to are registered first.
        /// </summary>
        public void Init(string layout, List<ExtraAttributeDefinition> attributes)
        {
            controller.Reset();
            controller.InitializeToolbar(attributes);
            initialize(controller.Attributes);
            // Reuses filteredRecords, so the Filter handler attached in load still applies.
            filteredRecords.Source = _categories[0].Items;
            toolboxSource.ItemsSource = filteredRecords.View;

            controller.LoadLayoutFromString(this.diag, false, layout);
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
        /// Assigns the node a guid, then resolves its template and control type by title and hands
        /// everything to the controller. The title is Content when non-empty, otherwise Tag; that
        /// title must match a name registered in initialize or CreateBasicNode.
        /// </summary>
        public void addItem(XamDiagram sourceDiag, DiagramNode node, bool isShadow)
        {
            controller.activeDesign.SetGuid(node);
            DataTemplateLib dtl = DataTemplateLib.GetInstance();
            string aName = string.Empty;
            if (node.Content != null && !string.IsNullOrEmpty(node.Content.ToString()))
            {
                aName = node.Content.ToString();
            }
            else
            {
                aName = node.Tag.ToString();
            }

            DataTemplate dt = dtl.GetTemplateByTitle(aName);
            DesignerControlType ctrltype = dtl.GetKeyByTitle(aName);
            controller.ItemAdded(sourceDiag, node, this.diag, dt, ctrltype);
        }

        /// <summary>
        /// Items added directly to a diagram take the same path as drops handled by DropHnd.
        /// </summary>
        private void XamDiagram_ItemAdded_1(object sender, DiagramItemAddedEventArgs e)
        {
            XamDiagram sourceDiagram = (XamDiagram)sender;
            DiagramNode nodeAdded = (DiagramNode)e.Item;

            addItem(sourceDiagram, nodeAdded, false);
        }

        /// <summary>
        /// The controller is notified only when the sender's type is exactly XamDiagram.
        /// </summary>
        private void diag_NodeMoved(object sender, DiagramNodeMovedEventArgs e)
        {
            var type = sender.GetType();

            if (type == typeof(XamDiagram))
            {
                controller.NodeMoved((XamDiagram)sender, e.NewPosition, e.Node, true);
            }
            // After a drag ends, the shadow node created in diagChild_NodeMoving is taken out of
            // the sender diagram.
            var source = (XamDiagram)sender;

            // iguana-1261 remove duplicate control from XamDiagram
            if (duplicateNode != null)
            {
                source.Items.Remove(duplicateNode);
                duplicateNode = null;
            }
        }

        /// <summary>
        /// Saves the design into the Layout property before closing with a true dialog result.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            layout = controller.SaveToString();
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The layout file is loaded with true before the toolbox is built and again with false
        /// afterwards, once templates are registered.
        /// </summary>
        private void load()
        {
            controller.Reset();

            controller.LoadLayoutFromFile(this.diag, true);

            initialize(controller.Attributes);
            filteredRecords.Source = _categories[0].Items;
            // The filter handler is attached only here, once per window.
            filteredRecords.Filter += this.filteredRecords_Filter;

            ToolboxFilter.TextChanged += this.ToolboxFilter_TextChanged;
            clearFilter.Click += this.clearFilter_Click;
            toolboxSource.ItemsSource = filteredRecords.View;
            toolboxSource.Items.Refresh();
            NotifyPropertyChanged("toolboxSource");
            filteredRecords.View.Refresh();

            controller.LoadLayoutFromFile(this.diag, false);
            logs.ItemsSource = ErrorLogger.Instance.Values;
        }

        private void clearFilter_Click(object sender, RoutedEventArgs e)
        {
            ToolboxFilter.Text = string.Empty;
            filteredRecords.View.Refresh();
        }

        private void ToolboxFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            filteredRecords.View.Refresh();
        }

        /// <summary>
        /// Case-insensitive substring match on the title; empty text accepts every item, so "tab"
        /// keeps "TabControl" and an empty filter shows all.
        /// </summary>
        private void filteredRecords_Filter(object sender, FilterEventArgs e)
        {
            DiagramToolboxItem diagramToolboxItem = (DiagramToolboxItem)e.Item;
            string filterString = ToolboxFilter.Text;
            if (diagramToolboxItem.Title.ToLower().Contains(filterString.ToLower()))
            {
                e.Accepted = true;
                return;
            }
            e.Accepted = false;
        }

        /// <summary>
        /// Expects the property grid to hold a GridProperties. When the column editor returns true,
        /// the columns are replaced and the ListView, if the node manager has it, is rebuilt.
        /// </summary>
        private void EditColumns_Click(object sender, RoutedEventArgs e)
        {
            var gp = (GridProperties)propGrid.SelectedObject;
            ColumnEditor win = new ColumnEditor();
            var nn = gp.Columns;
            win.Init(nn, nn);
            var res = win.ShowDialog();
            if (res == true)
            {
                gp.Columns = win.Result;
                var control = controller.activeDesign.nManager.GetControl(NodeManager.GetGuid(gp.Node));
                if (control != null)
                    updateGridColumns(gp, (ListView)control);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void activeDesign_LoadFinished(object sender, EventArgs e)
        {
            reloadNodeDropdown();
        }

        /// <summary>
        /// Clears the selection first, then rebinds the node dropdown and recomputes tree heights
        /// before refreshing the layout.
        /// </summary>
        private void reloadNodeDropdown()
        {
            SelectedNode = null;
            objectDropDown.ItemsSource = NodeList;
            controller.processTreeHeights(diag);
            controller.ForceRefreshLayout();
        }

        private void diagNewTarget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skipped while the layout is updating, so size changes caused by the layout itself do
            // not start another pass.
            if (!DiagonalLayout.CurrentlyUpdating)
            {
                ((DiagonalLayout)diag.Layout).MinimumHeight = scrollviewer.ActualHeight;
                // Forces the diagram to resize itself widthwise instead of waiting until a resize of the main window re-draws everything.
                ((DiagonalLayout)diag.Layout).Width = diag.ActualWidth;
                diag.RefreshLayout();
                controller.ForceRefreshLayout();
            }
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            var nl = NodeList;
            var flat = controller.activeDesign.nManager.Loaded;
            // Raising NodeList makes bindings read the controller's current node list again.
            NotifyPropertyChanged("NodeList");
            controller.ForceRefreshLayout();
        }

        /// <summary>
        /// Replaces the ListView's view with a fresh GridView, one column per name, each 100 wide;
        /// Columns {"A","B"} gives two columns.
        /// </summary>
        private void updateGridColumns(GridProperties gp, ListView control)
        {
            GridView gv = new GridView();
            control.View = gv;
            gv.Columns.Clear();
            foreach (var c in gp.Columns)
            {
                var column = new GridViewColumn();
                column.Header = c;
                column.Width = 100;
                gv.Columns.Add(column);
            }
        }

        /// <summary>
        /// Called for each hosted control once it has loaded. The control's guid comes from
        /// whichever of Control or Panel it is; if neither applies the guid stays empty.
        /// </summary>
        private void setControl(object control)
        {
            var guid = String.Empty;

            // Each nested diagram gets its own DropHnd that forwards drops to this window's
            // addItem; it accepts drops but cannot be dragged from.
            if (control is XamDiagram)
            {
                DependencyObject child = (XamDiagram)control;

                child.SetValue(GongSolutions.Wpf.DragDrop.DragDrop.IsDropTargetProperty, true);
                child.SetValue(GongSolutions.Wpf.DragDrop.DragDrop.IsDragSourceProperty, false);
                child.SetValue(GongSolutions.Wpf.DragDrop.DragDrop.DropHandlerProperty, new DropHnd(this));
            }
            if (control is Control)
            {
                guid = NodeManager.GetGuid((Control)control);
                // Only Control instances are pushed into the node manager; panels are just looked
                // up by guid.
                controller.activeDesign.nManager.Update(guid, (Control)control, false);
            }
            if (control is Panel)
            {
                guid = NodeManager.GetGuid((Panel)control);
            }
            DiagramNode node = controller.activeDesign.nManager.GetNode(guid);
            var controlType = controller.activeDesign.nManager.GetControlType(guid);
            switch (controlType)
            {
                case DesignerControlType.TabControl:
                    controller.InitializeTabControl((TabControl)control, node);
                    break;
                case DesignerControlType.GridControl:
                    var gp = (GridProperties)controller.activeDesign.nManager.GetProperties(guid);
                    updateGridColumns(gp, (ListView)control);
                    break;
                // Group boxes get the same size and selection handlers as the main diagram, so
                // selecting inside them updates SelectedNode too.
                case DesignerControlType.GroupboxControl:
                    var myDiagram = (XamDiagram)control;
                    controller.InitializeGroup(myDiagram, node);

                    // size_change_stuff
                    myDiagram.SizeChanged += new SizeChangedEventHandler(this.diagNewTarget_SizeChanged);

                    // Event handlers to treat child context the same as parent.
                    myDiagram.SelectionChanged += new EventHandler<DiagramSelectionChangedEventArgs>(this.diag_SelectionChanged);

                    break;
                // The format parameter is read by the node's Content and split on commas; "Yes,No"
                // yields two disabled radio buttons added to the panel.
                case DesignerControlType.List_Radio_Horizontal:
                    {
                        var child = (StackPanel)control;

                        var formatloaded = DataTemplateLib.GetInstance().GetFormatParamByKey(node.Content.ToString());
                        var splitted = formatloaded.Split(',');

                        foreach (var item in splitted)
                        {
                            RadioButton newBtn = new RadioButton();
                            newBtn.Content = item;
                            newBtn.IsEnabled = false;
                            newBtn.VerticalAlignment = VerticalAlignment.Center;

                            child.Children.Add(newBtn);
                        }
                        break;
                    }
            }

            // Runs after every loaded control, so the dropdown always reflects the latest
            // registrations.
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
        /// iguana-1261 duplicate control added when dragging over a group box
        /// </summary>
        private void diagChild_NodeMoving(object sender, DiagramNodeMovingEventArgs e)
        {
            // Keeps one shadow node that follows the dragged node, tagged "shadow_" plus the
            // node's tag; a node tagged "Name" gets a shadow tagged "shadow_Name".
            XamDiagram source = (XamDiagram)sender;
            DiagramNode movedNode = e.Node;

            // A new shadow is built when none exists or the current one belongs to a different
            // node, which is detected by comparing tags.
            if (duplicateNode == null || duplicateNode.Tag.ToString() != ("shadow_" + movedNode.Tag.ToString()))
            {
                if (duplicateNode != null)
                {
                    // control is taken out of the box and we need to remove the duplicate
                    source.Items.Remove(duplicateNode);
                }
                // The shadow copies size, content and position so it occupies the same space as
                // the dragged node.
                duplicateNode = new DiagramNode();
                duplicateNode.Width = movedNode.Width;
                duplicateNode.Height = movedNode.Height;
                duplicateNode.Content = movedNode.Content;
                duplicateNode.Tag = "shadow_" + movedNode.Tag?.ToString();
                duplicateNode.Position = movedNode.Position;

                source.Items.Add(duplicateNode);
            }

            // The controller moves the shadow, not the dragged node, to the new position;
            // diag_NodeMoved removes the shadow when the move ends.
            controller.NodeMoved(source, e.NewPosition, duplicateNode, false);

            var children = source.Items;
            var cs = children.Cast<DiagramNode>();
            (source.Layout as DiagonalLayout).ArrangeLayout(cs, movedNode.Tag.ToString());
        }
    }
}
