/*
 * Builds and manages a form-designer diagram from XML: an Infragistics XamDiagram whose
 * DiagonalLayout arranges nodes in a layout table, which is a list of rows, each row a list of
 * DiagramNodes. InitNewDesign must run first, because Reset, Layout and ForceRefreshLayout use the
 * root diagram and layout it sets. loadNodeContent dispatches XML elements by name: tab, box,
 * tabitem and cols elements become container nodes, csv text becomes rows of field nodes, and
 * CDATA is parsed and loaded in turn. Each node's properties and XML are registered with the
 * shared NodeManager under the node's id. Tab controls and groups are filled later from that
 * stored XML, when their hosting diagrams are initialized or loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using Infragistics.Controls.Charts;
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;

namespace cyroRel.Plugins.Classification.LayoutEditor;

public class DesignerModel : IClearable
{
	public DesignerModel()
	{
	}

	/// <summary>
	/// Root layout, set only by InitNewDesign; null until then.
	/// </summary>
	private DiagonalLayout _layout;

	public NodeManager nManager = new NodeManager();

	/// <summary>
	/// Records the TreeNode hierarchy built while loading; each initialized group or tab item adds
	/// one top node.
	/// </summary>
	private TreeNodeManager tman = new TreeNodeManager();
	
	public XamDiagram baseDiagram;

	public DesignAttributes designAttributes = new DesignAttributes();

	/// <summary>
	/// Casts the root layout to DiagonalLayout, so a root diagram using another layout type makes
	/// this getter throw; returns null when there is no diagram or no layout yet.
	/// </summary>
	public List<List<DiagramNode>> LayoutTable
	{
		get
		{
			return ((baseDiagram != null && baseDiagram.Layout != null) ? ((DiagonalLayout)baseDiagram.Layout).LayoutTable : null);
		}
	}

	/// <summary>
	/// Needs InitNewDesign to have run, since _layout and baseDiagram are dereferenced without
	/// checks.
	/// </summary>
	public void Reset()
	{
		_layout.Reset();
		baseDiagram.Items.Clear();
		designAttributes.Reset();
		nManager.Reset();
	}

	public DiagonalLayout Layout
	{
		get
		{
			return this._layout;
		}
	}

	/// <summary>
	/// Looks up the diagram hosted inside a group node; returns null for a null node or one not
	/// registered in GroupBoxes.
	/// </summary>
	public XamDiagram GetGroupContents(DiagramNode node)
	{
		if (node != null && nManager.GroupBoxes.ContainsKey(node))
		{
			return nManager.GroupBoxes[node];
		}
		return null;
	}

	/// <summary>
	/// The width argument is not used; the root layout has no parent node and a zero offset.
	/// </summary>
	public void InitNewDesign(int width, XamDiagram baseDiag)
	{
		_layout = new DiagonalLayout(this, baseDiag, null);
		_layout.IsOnRootLevel = true;
		_layout.Offset = 0.0;
		baseDiagram = baseDiag;
		baseDiagram.Layout = _layout;
	}

	/// <summary>
	/// Each node gets ROWHEIGHT as its height, and a csv row adds ROWHEIGHT plus ROWOFFSETHEIGHT
	/// (25 + 8 = 33) to the height that loadContentIntoContainer reports.
	/// </summary>
	public static int ROWHEIGHT = 25;

	public static int ROWOFFSETHEIGHT = 8;

	public static int BOTTOMOFFSET = 10;

	public static int LABELWIDTH = 180;

	/// <summary>
	/// Builds one TabItem per child of the XML stored for this tab-control node; each tab hosts its
	/// own XamDiagram, tagged with a new GUID under which the child's XML is stored, so
	/// tabItemHost_loaded can find it again.
	/// </summary>
	public void InitializeTabControl(TabControl tabControlHost, DiagramNode node)
	{
		string key = NodeManager.GetGuid(node);
		XmlNode c = nManager.GetContent(key); // content of tabcontrol
		int offset;
		offset = 0;
		if (c != null)
		{
			// Replaces the tab list and clears the old tabs, but only when the node has XML
			// content.
			tabhostContent = new List<Foo>();
			tabControlHost.Items.Clear();

			foreach (XmlNode xn in c.ChildNodes)
			{
				string header = string.Empty;

				foreach (XmlAttribute xa in xn.Attributes)
				{
					if (xa.Name.ToLower() == "header")
					{
						header = xa.Value;
					}
				}
				string g = getNewGuid();
				nManager.SetXMLContent(g, xn);

				XamDiagram xamDiag = new XamDiagram();
				xamDiag.Loaded += tabItemHost_loaded;
				xamDiag.Tag = g;

				xamDiag.Layout = DiagonalLayout.newLayout(this, xamDiag, node);
				xamDiag.HorizontalAlignment = HorizontalAlignment.Stretch;
				xamDiag.VerticalAlignment = VerticalAlignment.Stretch;

				TabItem tabItem = new TabItem();
				tabItem.Header = header;
				tabItem.Content = xamDiag;
				tabItem.Tag = g;

				tabControlHost.Items.Add(tabItem);
				xamDiag.RefreshLayout();
			}
			tabControlHost.SelectedIndex = 0;
		}
		// offset is still zero at this point, so the node and the host always get a height of 150.
		offset += 150;
		if (offset > 0)
		{
			node.Height = offset;
			tabControlHost.Height = offset;
		}
	}

	/// <summary>
	/// Fills a tab's diagram only after WPF has loaded it. The handler unsubscribes first so that
	/// reloading the tab, for example when switching tabs, does not add the content a second time.
	/// </summary>
	private void tabItemHost_loaded(object sender, RoutedEventArgs e)
	{
		var xamdiag = (XamDiagram)sender;
		if (xamdiag != null)
		{
			xamdiag.Loaded -= tabItemHost_loaded;
			XmlNode cont = nManager.GetContent(xamdiag.Tag.ToString());
			InitializeGroupInTabItem(xamdiag, cont);
		}
	}

	/// <summary>
	/// Depth-first, pre-order walk of the visual tree. A matching child is yielded and its
	/// descendants are still searched, so nested matches appear after their ancestor. A null root
	/// yields nothing.
	/// </summary>
	public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
	{
		if (depObj != null)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
				if (child != null && child is T)
				{
					yield return (T)child;
				}

				foreach (T childOfChild in FindVisualChildren<T>(child))
				{
					yield return childOfChild;
				}
			}
		}
	}

	/// <summary>
	/// Returns the first match in the same depth-first order, checking a child before its subtree
	/// and that subtree before later siblings; null when nothing matches.
	/// </summary>
	public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
	{
		if (depObj != null)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
				if (child != null && child is T)
				{
					return (T)child;
				}

				T childOfChild = FindVisualChild<T>(child);
				if (childOfChild != null)
					return childOfChild;
			}
		}
		return null;
	}
	public List<Foo> tabhostContent { get; set; }
	public class Foo
	{
		public cTabItem tItem { get; set; }

		public Foo(cTabItem titem)
		{
			tItem = titem;
		}
	}

	public class cTabItem
	{
		public string Tg { get; set; }
		public string Tit { get; set; }

		public cTabItem()
		{
		}
	}

	/// <summary>
	/// Used for tab items: children are loaded with autoFill set to true, so any groups they
	/// contain get the 800x600 default size. The top TreeNode has no DiagramNode, only the diagram.
	/// </summary>
	public void InitializeGroupInTabItem(XamDiagram targetDiagram, XmlNode node)
	{
		// Selection stays off until the diagram gets focus; the two focus handlers switch between
		// Single and None.
		targetDiagram.SelectionMode = DiagramSelectionMode.None;
		targetDiagram.GotFocus += diagNewTarget_GotFocus;
		targetDiagram.LostFocus += diagNewTarget_LostFocus;

		int offset = 0;

		if (targetDiagram.Layout == null)
		{
			targetDiagram.Layout = DiagonalLayout.newLayout(this, targetDiagram, null);
		}
		
		TreeNode tNode = new TreeNode(default(TreeNode), default, targetDiagram);

		tman.TopNodes.Add(tNode);

		foreach (XmlNode currentNode in node.ChildNodes)
		{
			offset += loadNodeContent(currentNode, targetDiagram, true, ref tNode);
		}
	}

	/// <summary>
	/// Fills a group's inner diagram from the XML stored under that diagram's id, then sizes both
	/// the diagram and the outer node to the summed csv row heights. With no stored XML, or no csv
	/// children, both heights become 0.
	/// </summary>
	public void InitializeGroup(XamDiagram targetDiagram, DiagramNode node)
	{
		targetDiagram.SelectionMode = DiagramSelectionMode.None;

		targetDiagram.GotFocus += diagNewTarget_GotFocus;
		targetDiagram.LostFocus += diagNewTarget_LostFocus;

		if (targetDiagram.Layout == null)
		{
			targetDiagram.Layout = DiagonalLayout.newLayout(this, targetDiagram, node);
		}

		string id = NodeManager.GetGuid(targetDiagram);
		DiagramNode tabcontrol = nManager.GetNode(id);
		XmlNode xmlNode = nManager.GetContent(id);
		
		// This replaces any layout assigned above, so the layout's parent is the node registered
		// for this diagram's id, not the node argument.
		targetDiagram.Layout = DiagonalLayout.newLayout(this, targetDiagram, tabcontrol);
		var treeNode = new TreeNode(null, tabcontrol, targetDiagram);
		tman.TopNodes.Add(treeNode);

		int offset = 0;

		if (xmlNode != null)
		{
			foreach (XmlNode currentNode in xmlNode.ChildNodes)
			{
				offset += loadNodeContent(currentNode, targetDiagram, ref treeNode);
			}
		}
		node.Height = offset;
		targetDiagram.Height = offset;
	}

	private void diagNewTarget_LostFocus(object sender, RoutedEventArgs e)
	{
		((XamDiagram)sender).SelectionMode = DiagramSelectionMode.None;
	}

	private void diagNewTarget_GotFocus(object sender, RoutedEventArgs e)
	{
		((XamDiagram)sender).SelectionMode = DiagramSelectionMode.Single;
	}

	/// <summary>
	/// Properties are created only when none are registered for the node's id, so properties set
	/// earlier, as in loadContentIntoContainer, are kept. A grid's columns come from the
	/// comma-separated format parameter stored for its content text.
	/// </summary>
	public void SetNodeBasicProperties(XamDiagram sourceDiag, DiagramNode node, DiagonalLayout layout, DataTemplate displayTemplate)
	{
		node.DisplayTemplate = displayTemplate;
		node.ShapeType = DiagramShapeType.Rectangle;
		node.Height = ROWHEIGHT;
		
		// Set Node properties
		string id = NodeManager.GetGuid(node);

		if (nManager.GetProperties(id) == null)
		{
			switch (nManager.GetControlType(id))
			{
				case DesignerControlType.GridControl:
					NodeProperties.GridProperties prop = new NodeProperties.GridProperties(node);
					prop.Columns = new List<string>();
					prop.Width = prop.WidthDefault;

					String format = DataTemplateLib.GetInstance().GetFormatParamByKey(node.Content.ToString());
					prop.Columns = new List<string>(format.Split(','));

					nManager.SetProperties(id, prop);
				break;
				case DesignerControlType.GroupboxControl:
					NodeProperties.GroupProperties groupProp = new NodeProperties.GroupProperties(node);
					nManager.SetProperties(id, groupProp);
				break;
				case DesignerControlType.HeadingControl:
					NodeProperties.HeaderProperties headerprop = new NodeProperties.HeaderProperties(node);
					nManager.SetProperties(id, headerprop);
					break;
				default:
					NodeProperties.NodeProperties nodeprop = new NodeProperties.NodeProperties(node);
					nodeprop.Width = nodeprop.WidthDefault;
					nManager.SetProperties(id, nodeprop);
					break;
			}
			
		}

		// Sets the width of the layout passed in, which is not necessarily sourceDiag's own
		// layout, to sourceDiag's current rendered width.
		layout.Width = sourceDiag.ActualWidth;
		node.SizeChanged += node_SizeChanged;
	}

	private void node_SizeChanged(object sender, SizeChangedEventArgs e)
	{
	}

	/// <summary>
	/// When the node goes into a nested diagram, the group node hosting it grows by the new node's
	/// height. An unset (NaN) parent height counts as 30, so a 25-high node makes it 55. A parent
	/// at 100 becomes 125. The node's height is read before SetNodeBasicProperties sets it to
	/// ROWHEIGHT.
	/// </summary>
	public void ItemAdded(XamDiagram toWichDiag, DiagramNode node, XamDiagram rootDiag, DataTemplate displayTemplate, DesignerControlType key)
	{
		// resize the containing Box in case of Child-Box was added
		if (rootDiag != toWichDiag)
		{
			// this should resize the parent box
			double currentSizeParent = ((DiagramNode)((FrameworkElement)toWichDiag.Parent).TemplatedParent).Height;
			
			if (double.IsNaN(currentSizeParent))
			{
				currentSizeParent = 30;
			}

			var t = currentSizeParent + node.Height;

			((DiagramNode)((FrameworkElement)toWichDiag.Parent).TemplatedParent).Height = t;
		}
		// Updates Node-Management state: use to rebuild a model
		nManager.Add(new CNode(node, null, null, key));
		// Passes the root Layout, while the row is added to toWichDiag's own layout table below.
		SetNodeBasicProperties(toWichDiag, node, Layout, displayTemplate);

		List<List<DiagramNode>> layoutTable = ((DiagonalLayout)toWichDiag.Layout).LayoutTable;

		List<DiagramNode> layoutTableEntry = new List<DiagramNode>();
		layoutTableEntry.Add(node);
		((DiagonalLayout)toWichDiag.Layout).Width = toWichDiag.ActualWidth;
		layoutTable.Add(layoutTableEntry);
		// Each added item becomes a new single-node row at the bottom of the target diagram's
		// table.
		toWichDiag.RefreshLayout();
	}

	/// <summary>
	/// Refreshes the root diagram first, then every non-null group diagram in the manager.
	/// </summary>
	public void ForceRefreshLayout()
	{
		baseDiagram.RefreshLayout();

		foreach (XamDiagram xd in nManager.GroupBoxes.Values)
		{
			if(xd != null)
			{
				xd.RefreshLayout();
			}
		}
	}

	/// <summary>
	/// Gives the node a fresh GUID string in Tag.
	/// </summary>
	public DiagramNode CreateEmptyDiagramNode(string title)
	{
		var node = new DiagramNode();
		node.Content = title;
		node = SetGuid(node);
		return node;
	}

	private string getNewGuid()
	{
		return Guid.NewGuid().ToString();
	}

	public DiagramNode SetGuid(DiagramNode node)
	{
		string id = getNewGuid();
		node.Tag = id;
		return node;
	}

	/// <summary>
	/// Creates the tab-control node as its own single-node row and stores its XML element under the
	/// node's id. InitializeTabControl later reads that XML to build the tabs.
	/// </summary>
	private DiagramNode addTabcontrol(XamDiagram targetDiag, XmlNode currentNode)
	{
		if (targetDiag != null)
		{
			List<List<DiagramNode>> layoutTable = ((DiagonalLayout)targetDiag.Layout).LayoutTable;
		}

		List<DiagramNode> layoutTableEntry = new List<DiagramNode>();
		DiagramNode node = CreateEmptyDiagramNode(string.Empty);
		layoutTableEntry.Add(node);
		
		node.DisplayTemplate = DataTemplateLib.GetInstance().GetTemplateByKey(DesignerControlType.TabControl);

		// Set Properties
		NodeProperties.GroupProperties groupProperties = new NodeProperties.GroupProperties(node);
		node.Content = groupProperties.Title;

		// Attach/Include node to diagram for visualization purposes
		targetDiag.Items.Add(node);
		
		// Updates Node-Management state: use to rebuild a model
		nManager.Add(new CNode(node, groupProperties, null, DesignerControlType.TabControl));
		
		nManager.SetXMLContent(NodeManager.GetGuid(node), currentNode);

		// Init and Register
		SetNodeBasicProperties(targetDiag, node, (DiagonalLayout)targetDiag.Layout, node.DisplayTemplate);

		((DiagonalLayout)targetDiag.Layout).AddToLayout(layoutTableEntry);
		return node;
	}

	/// <summary>
	/// Reads group settings from the element's attributes, matching names case-insensitively. Width
	/// goes through Convert.ToInt16, so a value that is not numeric or is above 32767 throws. Type
	/// goes through Enum.Parse, which throws on an unknown name.
	/// </summary>
	private DiagramNode addGroup(XamDiagram targetDiag, XmlNode currentNode, bool autoFill)
	{
		DiagramNode node = CreateEmptyDiagramNode(string.Empty);
		node.DisplayTemplate = DataTemplateLib.GetInstance().GetTemplateByKey(DesignerControlType.GroupboxControl);

		// Set Properties
		NodeProperties.GroupProperties groupProperties = new NodeProperties.GroupProperties(node);

		foreach (XmlAttribute xa in currentNode.Attributes)
		{
			if (xa.Name.ToLower() == NodeProperties.GroupProperties.IsOpenKey.ToLower())
			{
				groupProperties.IsOpen = Convert.ToBoolean(xa.Value);
			}

			if (xa.Name.ToLower() == NodeProperties.GroupProperties.TitleKey.ToLower())
			{
				groupProperties.Title = xa.Value;
			}
			if (xa.Name.ToLower() == NodeProperties.NodeProperties.WidthKey.ToLower())
			{
				groupProperties.Width = Convert.ToInt16(xa.Value);
			}
			if (xa.Name.ToLower() == NodeProperties.GroupProperties.TypeKey.ToLower())
			{
				groupProperties.Type = (NodeProperties.GroupTypes)Enum.Parse(typeof(NodeProperties.GroupTypes), xa.Value);
			}
		}
		groupProperties.AutoFill = autoFill;

		node.Content = groupProperties.Title;

		// Attach/Include node to diagram for visualization purposes
		targetDiag.Items.Add(node);

		// Updates Node-Management state: use to rebuild a model
		nManager.Add(new CNode(node, groupProperties, null, DesignerControlType.GroupboxControl));

		nManager.SetXMLContent(NodeManager.GetGuid(node), currentNode);

		// Init and Register
		SetNodeBasicProperties(targetDiag, node, (DiagonalLayout)targetDiag.Layout, node.DisplayTemplate);
		// This runs after SetNodeBasicProperties, so the 800x600 size replaces the ROWHEIGHT it
		// set.
		if (autoFill)
		{
			node.Height = 600; //render default
			node.Width = 800; //render default
		}
		return node;
	}

	private int loadNodeContent(XmlNode current, XamDiagram targetDiag, ref TreeNode parentTreenode)
	{
		return loadNodeContent(current, targetDiag, false, ref parentTreenode);
	}

	/// <summary>
	/// Returns a height offset only for csv elements; every other case returns 0. Element names are
	/// matched case-insensitively, and unknown names are ignored.
	/// </summary>
	private int loadNodeContent(XmlNode current, XamDiagram targetDiag, bool autoFill, ref TreeNode parentTreenode)
	{
		int offset = 0;

		switch (current.Name.ToLower())
		{
			// The CDATA text is parsed as its own XML document, and its root's children are loaded
			// into the same diagram, with throwaway tree nodes that are not linked to
			// parentTreenode.
			case "#cdata-section":
				XmlDocument xml = new XmlDocument();
				xml.LoadXml(current.InnerText);
				XmlNode root = xml.DocumentElement;
				loadNodeContents(root, targetDiag);
				break;
			case "csv":
				offset = loadContentIntoContainer(current.InnerXml, targetDiag);
				break;
			case "tab":
				DiagramNode tabcontrol = addTabcontrol(targetDiag, current);
				TreeNode tNode = new TreeNode(parentTreenode, tabcontrol, null);
				parentTreenode.Children.Add(tNode);
			break;
			// A box or tab item becomes a group node on a row of its own.
			case "box":
			case "tabitem":
				List<List<DiagramNode>> layoutTable = ((DiagonalLayout)targetDiag.Layout).LayoutTable;

				List<DiagramNode> layoutTableEntry = new List<DiagramNode>();
				DiagramNode groupBox = addGroup(targetDiag, current, autoFill);
				layoutTableEntry.Add(groupBox);

				TreeNode tNodeb = new TreeNode(parentTreenode, groupBox, null);

				parentTreenode.Children.Add(tNodeb);

				layoutTable.Add(layoutTableEntry);
				break;
			// All children of a cols element are placed as groups in one row, side by side.
			case "cols":
				List<List<DiagramNode>> _layoutTable = ((DiagonalLayout)targetDiag.Layout).LayoutTable;

				List<DiagramNode> _layoutTableEntry = new List<DiagramNode>();

				foreach (XmlNode currentNode in current.ChildNodes)
				{
					DiagramNode _groupBox = addGroup(targetDiag, currentNode, autoFill);

					_layoutTableEntry.Add(_groupBox);
					TreeNode tNode_ = new TreeNode(parentTreenode, _groupBox, null);
					parentTreenode.Children.Add(tNode_);
				}
				_layoutTable.Add(_layoutTableEntry);
				((DiagonalLayout)targetDiag.Layout).LayoutTable = _layoutTable;
				break;
		}

		return offset;
	}

	public void loadNodeContents(XmlNode root, XamDiagram targetDiag)
	{
		// Enumerating an XmlNode walks its child nodes. Each child gets a fresh parentless
		// TreeNode that is not added to tman.
		IEnumerator ienum = root.GetEnumerator();

		while (ienum.MoveNext())
		{
			XmlNode currentNode = (XmlNode)ienum.Current;
			TreeNode tNode = new TreeNode(null, null, null);
			loadNodeContent(currentNode, targetDiag, ref tNode);
		}
	}

	/// <summary>
	/// Turns csv text into rows of field nodes. Lines are split on Environment.NewLine, tabs are
	/// removed, and cells are split on commas. A cell like "Name=120" gives title "Name" and width
	/// 120; otherwise the whole cell is the title. Returns the count of rows with at least one
	/// non-blank cell times 33, so three such rows return 99.
	/// </summary>
	private int loadContentIntoContainer(string content, XamDiagram diagTarget)
	{
		if (diagTarget != null)
		{
			List<List<DiagramNode>> layoutTable = ((DiagonalLayout)diagTarget.Layout).LayoutTable;
		}

		string[] rows = content.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		// Text containing "cdata", in any case, adds nothing and returns 0.
		if (content.ToLower().Contains("cdata"))
		{
			rows = new string[] { content };
			return 0;
		}
		int locOffset = 0;
		bool _locOffset = false;

		foreach (string c in rows)
		{
			string _content = c.Replace("\t", string.Empty);
			string[] cells = _content.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

			List<DiagramNode> layoutTableEntry = new List<DiagramNode>();
			_locOffset = false;

			foreach (var cell in cells)
			{
				if (!string.IsNullOrEmpty(cell.Trim()))
				{
					if (!_locOffset)
					{
						locOffset += 1;
						_locOffset = true;
					}

					NodeProperties.NodeProperties prop;
					bool hasSpecifiedWidth = false;
					int width = 0;
					string title = string.Empty;

					if (cell.Contains("="))
					{
						string[] tmp = cell.Split('=');
						title = tmp[0];
						hasSpecifiedWidth = true;
						width = Convert.ToInt16(tmp[1]);
					}
					else
					{
						title = cell;
					}

					DiagramNode node = CreateEmptyDiagramNode(title);

					node.DisplayTemplate = DataTemplateLib.GetInstance().GetTemplateByTitle(title);


					DesignerControlType controlType = DataTemplateLib.GetInstance().GetKeyByTitle(title);

					// Inside a diagram whose registered node has the content "Header", every cell
					// becomes a heading, whatever its title.
					if(nManager.GetNode(diagTarget.Tag.ToString()) != null && nManager.GetNode(diagTarget.Tag.ToString()).Content != null && nManager.GetNode(diagTarget.Tag.ToString()).Content.ToString() == "Header")
					{
						node.DisplayTemplate = DataTemplateLib.GetInstance().GetTemplateByKey(DesignerControlType.HeadingControl);
						controlType = DesignerControlType.HeadingControl;
					}

					switch (controlType)
					{
						case DesignerControlType.GridControl:
							String format = DataTemplateLib.GetInstance().GetFormatParamByKey(title);					

							prop = new NodeProperties.GridProperties(node);
							((NodeProperties.GridProperties)prop).Columns = new List<string>(format.Split(','));
							
							break;
						case DesignerControlType.HeadingControl:
							prop = new NodeProperties.HeaderProperties(node);	
							break;
						default:
							prop = new NodeProperties.NodeProperties(node);
							break;
					}
					
					if (hasSpecifiedWidth == true)
					{
						prop.Width = width;
					}
					// Registered before SetNodeBasicProperties, which creates default properties
					// only for ids that have none.
					nManager.Add(new CNode(node, prop, null, controlType));

					if (diagTarget != null)
					{
						SetNodeBasicProperties(diagTarget, node, (DiagonalLayout)diagTarget.Layout, node.DisplayTemplate);
					}

                    if (diagTarget != null)
                    {
						diagTarget.Items.Add(node);

						layoutTableEntry.Add(node);
					}
				}
			}
			((DiagonalLayout)diagTarget.Layout).AddToLayout(layoutTableEntry);
		}
		// A row with no usable cell still passes an empty list to AddToLayout, but it is not
		// counted here.
		return locOffset * (ROWHEIGHT + ROWOFFSETHEIGHT);
	}

	private class TreeNodeManager
	{
		public List<TreeNode> TopNodes = new List<TreeNode>();

		public TreeNodeManager()
		{

		}

	}

	/// <summary>
	/// Links a loaded node to its parent and children; top nodes hold a diagram, while nodes added
	/// during loading hold a DiagramNode.
	/// </summary>
	public class TreeNode
	{
		public TreeNode Parent;
		public DiagramNode Node;
		public XamDiagram Diagram;
		public List<TreeNode> Children = new List<TreeNode>();
		public TreeNode(TreeNode parent, DiagramNode node, XamDiagram diagram)
		{
			this.Parent = parent;
			this.Node = node;
			this.Diagram = diagram;
		}
	}
}
