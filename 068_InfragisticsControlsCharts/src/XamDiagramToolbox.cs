/*
 * Keeps the toolbox's categories in Categories and mirrors a second collection, CustomCategories,
 * into it, raising a cancelable CategoryAdding notice and a CategoryAdded notice as categories
 * arrive. Adding to CustomCategories flags each category as custom and appends it to Categories,
 * and a removal from either collection is echoed to the other, with Contains checks that stop the
 * echo from bouncing back. When Initialized fires, two built-in categories (basic shapes, then
 * connections) are inserted at the front, unless a category that is neither custom nor predefined
 * was added first. ExportVisualData walks the applied template along fixed child paths to capture
 * header styling and item panels.
 */
using Infragistics.AutomationPeers;
using Infragistics.Controls.Charts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Represents a toolbox control that can be used to provide the user with pre-defined items that can be added to a diagram.
	/// </summary>
	/// <seealso cref="XamDiagram.Toolbox"/>
	/// <seealso cref="XamDiagram.ToolboxVisibility"/>
	[Windows.Licensing.UltraLicense("XamDiagramToolbox")]
	[System.ComponentModel.LicenseProvider(typeof(Infragistics.Windows.Licensing.UltraLicenseProvider))]
	public class XamDiagramToolbox : Control
	{
		#region Fields

		/// <summary>
		/// Backing store for CustomCategories; its CollectionChanged handler copies adds into
		/// Categories and removes the matching entries from Categories on remove, replace and
		/// reset.
		/// </summary>
		ObservableCollection<DiagramToolboxCategory> _customCategories;
		/// <summary>
		/// Snapshot of CustomCategories taken after every change to it, so that a Reset, which
		/// carries no old items, still knows which categories to pull out of Categories.
		/// </summary>
		DiagramToolboxCategory[] _lastCustomCategories;
		/// <summary>
		/// Set once any category that is neither custom nor predefined lands in Categories; while
		/// true, the Initialized handler skips inserting the built-in categories.
		/// </summary>
		bool _overridePredefinedCategories;

		#endregion Fields

		#region Events

		/// <summary>
		/// Occurs when the diagram is about to add a new category to the toolbox.
		/// </summary>
		public event EventHandler<DiagramToolboxCategoryAddingEventArgs> CategoryAdding;

		/// <summary>
		/// Raises the <see cref="CategoryAdding"/> event.
		/// </summary>
		protected virtual bool OnCategoryAdding(DiagramToolboxCategory category)
		{
			// With no subscribers the add is never cancelled.
			if (this.CategoryAdding != null)
			{
				var args = new DiagramToolboxCategoryAddingEventArgs(category);
				this.CategoryAdding(this, args);

				// A handler cancels by setting Cancel on the shared args, and that value is passed
				// back to the collection's CategoryAdding handler.
				return args.Cancel;
			}

			return false;
		}

		/// <summary>
		/// Occurs after a new category has been added to the toolbox.
		/// </summary>
		public event EventHandler<DiagramToolboxCategoryAddedEventArgs> CategoryAdded;

		/// <summary>
		/// Raises the <see cref="CategoryAdded"/> event.
		/// </summary>
		protected virtual void OnCategoryAdded(DiagramToolboxCategory category)
		{
			// Raised once per category from the Categories add handler, after the collection
			// already holds it.
			if (this.CategoryAdded != null)
			{
				var args = new DiagramToolboxCategoryAddedEventArgs(category);
				this.CategoryAdded(this, args);
			}
		}

		#endregion Events

		#region Dependency properties

		/// <summary>
		/// Identifies the Header dependency property.
		/// </summary>
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(XamDiagramToolbox));

		/// <summary>
		/// Identifies the HeaderBackground dependency property.
		/// </summary>
		public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(XamDiagramToolbox));

		/// <summary>
		/// Identifies the HeaderBorderBrush dependency property.
		/// </summary>
		public static readonly DependencyProperty HeaderBorderBrushProperty = DependencyProperty.Register("HeaderBorderBrush", typeof(Brush), typeof(XamDiagramToolbox));

		/// <summary>
		/// Identifies the HeaderBorderThickness dependency property.
		/// </summary>
		public static readonly DependencyProperty HeaderBorderThicknessProperty = DependencyProperty.Register("HeaderBorderThickness", typeof(Thickness), typeof(XamDiagramToolbox));

		/// <summary>
		/// Identifies the HeaderForeground dependency property.
		/// </summary>
		public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.Register("HeaderForeground", typeof(Brush), typeof(XamDiagramToolbox));

		/// <summary>
		/// Identifies the HeaderVisibility dependency property.
		/// </summary>
		public static readonly DependencyProperty HeaderVisibilityProperty = DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(XamDiagramToolbox));

		/// <summary>
		/// Identifies the Categories dependency property.
		/// </summary>
		public static readonly DependencyProperty CategoriesProperty = DependencyProperty.Register("Categories", typeof(DiagramToolboxCategoryCollection), typeof(XamDiagramToolbox),
			new PropertyMetadata(new PropertyChangedCallback(OnCategoriesPropertyChanged)));

		#endregion

		#region Constructors
		/// <summary>
		/// Points the default style key at this type, so the control takes its template from the
		/// theme style registered for XamDiagramToolbox.
		/// </summary>
		static XamDiagramToolbox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDiagramToolbox), new FrameworkPropertyMetadata(typeof(XamDiagramToolbox)));
		}

		/// <summary>
		/// Intializes a new instance of the <see cref="XamDiagramToolbox"/> class. 
		/// </summary>
		public XamDiagramToolbox()
		{
			// Assigning Categories runs OnCategoriesPropertyChanged, which hooks the collection's
			// events; at this moment _customCategories is still null, so that callback's clear
			// step is skipped.
			this.Categories = new DiagramToolboxCategoryCollection();

			_customCategories = new ObservableCollection<DiagramToolboxCategory>();
			// The handler must be attached before any caller can add to CustomCategories, or those
			// categories would never reach Categories.
			_customCategories.CollectionChanged += new NotifyCollectionChangedEventHandler(this.CustomCategories_CollectionChanged);

			// The built-in categories are inserted on Initialized rather than here, so categories
			// declared in markup get the chance to set _overridePredefinedCategories first.
			base.Initialized += new EventHandler(this.XamDiagramToolbox_Initialized);
			Infragistics.Windows.Utilities.ValidateLicense(typeof(XamDiagramToolbox), this);
		}

		#endregion Constructors

		#region Properties

		#region Public Properties

		#region Header
		/// <summary>
		/// Gets or sets a value that will appear on the toolbox header.
		/// </summary>
		public object Header
		{
			get
			{
				return this.GetValue(HeaderProperty);
			}
			set
			{
				this.SetValue(HeaderProperty, value);
			}
		}

		#endregion Header

		#region HeaderBackground
		/// <summary>
		/// Gets or sets the background brush of the diagram toolbox header.
		/// </summary>
		public Brush HeaderBackground
		{
			get
			{
				return (Brush)this.GetValue(HeaderBackgroundProperty);
			}
			set
			{
				this.SetValue(HeaderBackgroundProperty, value);
			}
		}

		#endregion HeaderBackground

		#region HeaderBorderBrush
		/// <summary>
		/// Gets or sets the border color of the diagram toolbox header.
		/// </summary>
		public Brush HeaderBorderBrush
		{
			get
			{
				return (Brush)this.GetValue(HeaderBorderBrushProperty);
			}
			set
			{
				this.SetValue(HeaderBorderBrushProperty, value);
			}
		}

		#endregion HeaderBorderBrush

		#region HeaderBorderThickness

		/// <summary>
		/// Gets or sets the border of the diagram toolbox header.
		/// </summary>
		public Thickness HeaderBorderThickness
		{
			get
			{
				return (Thickness)this.GetValue(HeaderBorderThicknessProperty);
			}
			set
			{
				this.SetValue(HeaderBorderThicknessProperty, value);
			}
		}

		#endregion HeaderBorderThickness

		#region HeaderForeground
		/// <summary>
		/// Gets or sets the foreground value of the diagram toolbox header. 
		/// </summary>
		public Brush HeaderForeground
		{
			get
			{
				return (Brush)this.GetValue(HeaderForegroundProperty);
			}
			set
			{
				this.SetValue(HeaderForegroundProperty, value);
			}
		}

		#endregion HeaderForeground

		#region HeaderVisibility
		/// <summary>
		/// Gets or sets whether the diagram toolbox header is visible or not.
		/// </summary>
		public Visibility HeaderVisibility
		{
			get
			{
				return (Visibility)this.GetValue(HeaderVisibilityProperty);
			}
			set
			{
				this.SetValue(HeaderVisibilityProperty, value);
			}
		}

		#endregion HeaderVisibility

		#region Categories

		/// <summary>
		/// Gets or sets the collection of <see cref="DiagramToolboxCategory" />'s that will be displayed in the toolbox.
		/// </summary>
		public DiagramToolboxCategoryCollection Categories
		{
			get
			{
				return (DiagramToolboxCategoryCollection)this.GetValue(CategoriesProperty);
			}
			set
			{
				this.SetValue(CategoriesProperty, value);
			}
		}

		/// <summary>
		/// Moves the adding and changed handlers from the old collection to the new one, so events
		/// from a detached collection stop reaching this toolbox.
		/// </summary>
		static void OnCategoriesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var obj = d as XamDiagramToolbox;

			if (obj != null)
			{
				var oldCategories = e.OldValue as DiagramToolboxCategoryCollection;
				if (oldCategories != null)
				{
					oldCategories.CategoryAdding -= obj.Categories_CollectionChanging;
					oldCategories.CollectionChanged -= obj.Categories_CollectionChanged;
				}

				// Clearing raises a Reset on the custom collection, whose handler runs
				// RemoveCustomCategoriesFromCategories against the current Categories value and
				// then refreshes the snapshot.
				if (obj.CustomCategories != null)
				{
					obj.CustomCategories.Clear();
				}

				var newCategories = e.NewValue as DiagramToolboxCategoryCollection;
				if (newCategories != null)
				{
					newCategories.CategoryAdding += obj.Categories_CollectionChanging;
					newCategories.CollectionChanged += obj.Categories_CollectionChanged;
				}
			}
		}
		#endregion Categories

		#region CustomCategories

		/// <summary>
		/// Gets or sets custom categories that will be displayed in the toolbox.
		/// </summary>
		public ObservableCollection<DiagramToolboxCategory> CustomCategories
		{
			get
			{
				return _customCategories;
			}
			set
			{
				// Assigning the same instance again does nothing, so its handler is not detached
				// and reattached.
				if (_customCategories != value)
				{
					if (_customCategories != null)
					{
						// Takes the categories recorded in the last snapshot out of Categories
						// before the old collection is let go.
						this.RemoveCustomCategoriesFromCategories();
					}

					// The handler is moved to the new collection; the categories already in the
					// new collection are not copied into Categories here, only later adds are.
					_customCategories.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.CustomCategories_CollectionChanged);
					_customCategories = value;
					_customCategories.CollectionChanged += new NotifyCollectionChangedEventHandler(this.CustomCategories_CollectionChanged);
				}
			}
		}

		#endregion CustomCategories

		#endregion Public Properties

		#endregion Properties

		#region Public Methods

		/// <summary>
		/// Exports Visual Data of the toolbox.
		/// </summary>
		/// <returns>The exported visual data.</returns>
		public Infragistics.Controls.Charts.VisualData.DiagramToolboxVisualData ExportVisualData()
		{
			// Builds a plain snapshot of the model and of the applied template, for use outside
			// the visual tree.
			var data = new Infragistics.Controls.Charts.VisualData.DiagramToolboxVisualData();

			// The header is recorded as text through ToString; a null header gives a null title.
			data.Title = this.Header != null ? this.Header.ToString() : null;

			try
			{
				// Takes the child at index 0 three levels down from the control and treats it as
				// the header Border, whose first child supplies the foreground.
				var border = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(this, 0), 0), 0);
				data.HeaderForeground = Infragistics.AppearanceHelper.FromBrush((VisualTreeHelper.GetChild(border, 0) as Control).Foreground);
				data.HeaderBorderBrush = Infragistics.AppearanceHelper.FromBrush((border as Border).BorderBrush);
				data.HeaderBackground = Infragistics.AppearanceHelper.FromBrush((border as Border).Background);
				// Only the top edge of the border thickness is recorded, as a single number.
				data.HeaderBorderThickness = (border as Border).BorderThickness.Top;
			}
			catch (Exception) { }

			data.Categories = new Infragistics.Controls.Charts.VisualData.DiagramToolboxCategoriesVisualData();

			foreach (var i in Categories)
			{
				var category = new Infragistics.Controls.Charts.VisualData.DiagramToolboxCategoryVisualData();

				category.Title = i.Name;
				category.Items = new Infragistics.Controls.Charts.VisualData.DiagramToolboxItemsVisualData();

				foreach (var j in i.Items)
				{
					var item = new Infragistics.Controls.Charts.VisualData.DiagramToolboxItemVisualData();

					// Items in a collapsed category are still added, one per item, but with every
					// field at its default, so the count per category matches the model.
					if (i.IsExpanded)
					{
						item.Title = j.Title;
						item.Foreground = base.Foreground.ToString();
						item.Item = j.Item.ExportViewShapes();

						// Node visibility is copied onto the exported shapes; connections keep
						// whatever ExportViewShapes set.
						if (j.Item is DiagramNode)
						{
							var node = j.Item as DiagramNode;
							item.Item.IsVisible = ((node.Visibility == Visibility.Visible) ? true : false);
						}

						// ItemType stays at its default for an item that is neither a node nor a
						// connection.
						if (j.Item is DiagramNode)
						{
							item.ItemType = Infragistics.Controls.Charts.VisualData.DiagramItemType.Node;
						}
						else if (j.Item is DiagramConnection)
						{
							item.ItemType = Infragistics.Controls.Charts.VisualData.DiagramItemType.Connection;
						}
					}

					category.Items.Add(item);
				}

				data.Categories.Add(category);
			}

			data.ToolboxItemsPanels = new System.Collections.Generic.List<DiagramToolboxItemsPanel.DiagramToolboxItemsPanelVisualData>();

			// One panel entry per category, in Categories order, read from the realized visual
			// tree rather than from the model.
			for (int i = 0; i < Categories.Count; i++)
			{
				try
				{
					// Follows a fixed chain of first or second children down the template; one
					// step in the chain uses i as the child index, picking the container of
					// category i, and the end is cast to the items panel, giving null if it is
					// another type.
					var panel = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(this, 0), 0), 1), 0), 1), 0), 0), 0), 0), i), 0), 0), 0), 1), 0), 0), 0), 0), 0) as DiagramToolboxItemsPanel;

					var panelVisualData = new DiagramToolboxItemsPanel.DiagramToolboxItemsPanelVisualData();

					// When no panel is found the entry is still added, with its item list left
					// unset, so indexes keep lining up with categories.
					if (panel != null && panel.Children != null)
					{
						panelVisualData.DiagramToolboxCategoryItems = new List<Infragistics.Controls.Charts.Primitives.DiagramToolboxCategoryItem>();

						for (int j = 0; j < panel.Children.Count; j++)
						{
							// A child that is not a DiagramToolboxCategoryItem is stored as null,
							// so the list length matches panel.Children.Count.
							panelVisualData.DiagramToolboxCategoryItems.Add(panel.Children[j] as Infragistics.Controls.Charts.Primitives.DiagramToolboxCategoryItem);
						}
					}

					// Any failure in the chain ends the loop, so ToolboxItemsPanels can hold fewer
					// entries than Categories; the entries already added are kept.
					data.ToolboxItemsPanels.Add(panelVisualData);
				}
				catch (Exception) { break; }
			}

			return data;
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// <see cref="AutomationPeers.XamDiagramToolboxAutomationPeer"/>
		/// </summary>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new XamDiagramToolboxAutomationPeer(this);
		}

		/// <summary>
		/// Removes every category from the last snapshot that is still in Categories; each removal
		/// fires the Categories remove handler, which finds nothing left to remove from
		/// CustomCategories.
		/// </summary>
		void RemoveCustomCategoriesFromCategories()
		{
			// Before the first custom change no snapshot exists, and nothing is removed.
			if (_lastCustomCategories == null)
				return;

			foreach (var i in _lastCustomCategories)
			{
				if (Categories.Contains(i))
				{
					Categories.Remove(i);
				}
			}
		}

		#endregion Private Methods

		#region Events handlers

		/// <summary>
		/// Builds the predefined basic shapes category with seventeen items, each flagged
		/// IsDefaultItem and IsPredefined on the category, so its addition does not set
		/// _overridePredefinedCategories.
		/// </summary>
		private DiagramToolboxCategory PreloadedBasicShapesToolboxCategoryHeader()
		{
			var category = new DiagramToolboxCategory() { Name = XamDiagram.GetString("BasicShapesToolboxCategoryHeader"), IsExpanded = true, IsPredefined = true };

			// Content is the small preview drawn in the toolbox, sized 30 to 40 by 30, while Item
			// is the node given to the diagram, with no size set here.
			var squareToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("SquareToolboxShapeTitle"), Content = new DiagramNode() { Width = 30, Height = 30, ShapeType = DiagramShapeType.Square }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Square }, IsDefaultItem = true };
			var rectangleToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("RectangleToolboxShapeTitle"), Content = new DiagramNode() { Width = 40, Height = 30, ShapeType = DiagramShapeType.Rectangle }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Rectangle }, IsDefaultItem = true };
			var ellipseToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("EllipseToolboxShapeTitle"), Content = new DiagramNode() { Width = 40, Height = 30, ShapeType = DiagramShapeType.Ellipse }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Ellipse }, IsDefaultItem = true };
			var circleToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("CircleToolboxShapeTitle"), Content = new DiagramNode() { Width = 30, Height = 30, ShapeType = DiagramShapeType.Circle }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Circle }, IsDefaultItem = true };
			var roundedRectangleToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("RoundedRectangleToolboxShapeTitle"), Content = new DiagramNode() { Width = 40, Height = 30, ShapeType = DiagramShapeType.RoundedRectangle }, Item = new DiagramNode() { ShapeType = DiagramShapeType.RoundedRectangle }, IsDefaultItem = true };
			var triangleToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("TriangleToolboxShapeTitle"), Content = new DiagramNode() { Width = 30, Height = 30, ShapeType = DiagramShapeType.Triangle }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Triangle }, IsDefaultItem = true };
			var pentagonToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("PentagonToolboxShapeTitle"), Content = new DiagramNode() { Width = 35, Height = 30, ShapeType = DiagramShapeType.Pentagon }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Pentagon }, IsDefaultItem = true };
			var hexagonToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("HexagonToolboxShapeTitle"), Content = new DiagramNode() { Width = 35, Height = 30, ShapeType = DiagramShapeType.Hexagon }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Hexagon }, IsDefaultItem = true };
			var heptagonToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("HeptagonToolboxShapeTitle"), Content = new DiagramNode() { Width = 30, Height = 30, ShapeType = DiagramShapeType.Heptagon }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Heptagon }, IsDefaultItem = true };
			var octagonToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("OctagonToolboxShapeTitle"), Content = new DiagramNode() { Width = 30, Height = 30, ShapeType = DiagramShapeType.Octagon }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Octagon }, IsDefaultItem = true };
			var rightTriangleToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("RightTriangleToolboxShapeTitle"), Content = new DiagramNode() { Width = 40, Height = 30, ShapeType = DiagramShapeType.RightTriangle }, Item = new DiagramNode() { ShapeType = DiagramShapeType.RightTriangle }, IsDefaultItem = true };
			var rightMirroredTriangleToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("RightMirroredTriangleToolboxShapeTitle"), Content = new DiagramNode() { Width = 40, Height = 30, ShapeType = DiagramShapeType.RightTriangleMirrored }, Item = new DiagramNode() { ShapeType = DiagramShapeType.RightTriangleMirrored }, IsDefaultItem = true };
			var chevronToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("ChevronToolboxShapeTitle"), Content = new DiagramNode() { Width = 30, Height = 30, ShapeType = DiagramShapeType.Chevron }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Chevron }, IsDefaultItem = true };
			var crossToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("CrossToolboxShapeTitle"), Content = new DiagramNode() { Width = 30, Height = 30, ShapeType = DiagramShapeType.Cross }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Cross }, IsDefaultItem = true };
			var thinCrossToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("ThinCrossToolboxShapeTitle"), Content = new DiagramNode() { Width = 30, Height = 30, ShapeType = DiagramShapeType.ThinCross }, Item = new DiagramNode() { ShapeType = DiagramShapeType.ThinCross }, IsDefaultItem = true };
			var rhombusToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("RhombusToolboxShapeTitle"), Content = new DiagramNode() { Width = 40, Height = 30, ShapeType = DiagramShapeType.Rhombus }, Item = new DiagramNode() { ShapeType = DiagramShapeType.Rhombus }, IsDefaultItem = true };
			// The label is a rectangle with transparent fill and stroke, no connection points and
			// the localized label text as content; BeginEditOnDrop is true so the text is edited
			// right after dropping, and the toolbox shows a bold "A" instead of a node.
			var labelToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("LabelToolboxShapeTitle"), Item = new DiagramNode() { ShapeType = DiagramShapeType.Rectangle, Foreground = base.Foreground, Fill = Brushes.Transparent, Stroke = Brushes.Transparent, ConnectionPoints = null, Content = XamDiagram.GetString("LabelToolboxShapeTitle") }, BeginEditOnDrop = true, Content = new TextBlock() { Text = "A", FontWeight = FontWeights.SemiBold, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, FontSize = 16 }, IsDefaultItem = true };

			// The order of these adds sets the display order, so the rectangle is listed before
			// the square although it is declared after it.
			category.Items.Add(rectangleToolboxItem);
			category.Items.Add(squareToolboxItem);
			category.Items.Add(ellipseToolboxItem);
			category.Items.Add(circleToolboxItem);
			category.Items.Add(roundedRectangleToolboxItem);
			category.Items.Add(triangleToolboxItem);
			category.Items.Add(pentagonToolboxItem);
			category.Items.Add(hexagonToolboxItem);
			category.Items.Add(heptagonToolboxItem);
			category.Items.Add(octagonToolboxItem);
			category.Items.Add(rightTriangleToolboxItem);
			category.Items.Add(rightMirroredTriangleToolboxItem);
			category.Items.Add(chevronToolboxItem);
			category.Items.Add(crossToolboxItem);
			category.Items.Add(thinCrossToolboxItem);
			category.Items.Add(rhombusToolboxItem);
			category.Items.Add(labelToolboxItem);

			return category;
		}

		/// <summary>
		/// Builds the predefined connections category with a straight and a right-angle connection,
		/// marked IsPredefined like the basic shapes category.
		/// </summary>
		private DiagramToolboxCategory PreloadedConnectionsToolboxCategoryHeader()
		{
			var category = new DiagramToolboxCategory() { Name = XamDiagram.GetString("ConnectionsToolboxCategoryHeader"), IsExpanded = true, IsPredefined = true };

			// The preview spans 20 by 20 so it fits the toolbox tile, while the dropped connection
			// spans 60 by 60 from its start point.
			var straightToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("StraightToolboxConnectionTitle"), Content = new DiagramConnection() { StartPosition = new Point(0, 0), EndPosition = new Point(20, 20), ConnectionType = DiagramConnectionType.Straight, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }, Item = new DiagramConnection() { StartPosition = new Point(0, 0), EndPosition = new Point(60, 60), ConnectionType = DiagramConnectionType.Straight }, IsDefaultItem = true };
			var rightAngleToolboxItem = new DiagramToolboxItem() { Title = XamDiagram.GetString("RightAngleToolboxConnectionTitle"), Content = new DiagramConnection() { StartPosition = new Point(0, 0), EndPosition = new Point(20, 20), ConnectionType = DiagramConnectionType.RightAngle, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }, Item = new DiagramConnection() { StartPosition = new Point(0, 0), EndPosition = new Point(60, 60), ConnectionType = DiagramConnectionType.RightAngle }, IsDefaultItem = true };
			category.Items.Add(straightToolboxItem);
			category.Items.Add(rightAngleToolboxItem);

			return category;
		}

		/// <summary>
		/// Mirrors changes in CustomCategories into Categories and then retakes the snapshot used
		/// by Reset and by the property setter.
		/// </summary>
		private void CustomCategories_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (DiagramToolboxCategory category in e.NewItems)
				{
					// The Contains check skips a category already in Categories, so it is neither
					// added twice nor flagged as custom.
					if (Categories != null && !Categories.Contains(category))
					{
						// IsCustom is set before the add, because the Categories add handler reads
						// it to decide whether the built-in categories are being overridden.
						category.IsCustom = true;

						Categories.Add(category);
					}
				}
			}

			// Replace also lists the outgoing categories in OldItems; the incoming ones are not
			// added here, because the Add branch runs only for Add.
			if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
			{
				foreach (DiagramToolboxCategory category in e.OldItems)
				{
					// The Contains check stops the echo when the removal started in Categories and
					// reached here through the Categories remove handler.
					if (Categories.Contains(category))
					{
						Categories.Remove(category);
					}
				}
			}

			// A Reset carries no old items, so the previous snapshot decides what to take out of
			// Categories.
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				this.RemoveCustomCategoriesFromCategories();
			}

			// Taken after every action, so the snapshot always matches the collection's contents
			// after this change.
			_lastCustomCategories = _customCategories.ToArray();
		}

		#endregion Events handlers

		#region DiagramToolbox

		/// <summary>
		/// Runs once the control is initialized, after markup content has been applied, so
		/// categories declared there can still suppress the built-in categories.
		/// </summary>
		void XamDiagramToolbox_Initialized(object sender, EventArgs e)
		{
			if (this.Categories != null && !_overridePredefinedCategories)
			{
				var basicShapesCategory = this.PreloadedBasicShapesToolboxCategoryHeader();
				var connectionsCategory = this.PreloadedConnectionsToolboxCategoryHeader();

				// Inserting at 0 and 1 puts basic shapes first and connections second, ahead of
				// any categories already in the collection; both inserts pass through the adding
				// and added events.
				this.Categories.Insert(0, basicShapesCategory);
				this.Categories.Insert(1, connectionsCategory);
			}
		}

		/// <summary>
		/// Forwards the collection's adding notice to the public CategoryAdding event and sets
		/// Cancel when a handler cancelled it.
		/// </summary>
		void Categories_CollectionChanging(object sender, DiagramToolboxCategoryAddingEventArgs e)
		{
			if (this.OnCategoryAdding(e.Category))
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Raises CategoryAdded for each new category and pushes removals back into
		/// CustomCategories so the two collections stay in step.
		/// </summary>
		void Categories_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (DiagramToolboxCategory category in e.NewItems)
				{
					this.OnCategoryAdded(category);

					// A category added straight to Categories, not through CustomCategories and
					// not built in, sets the flag; after Initialized has run, the flag no longer
					// changes anything.
					if (!category.IsCustom && !category.IsPredefined)
					{
						_overridePredefinedCategories = true;
					}
				}
			}

			if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
			{
				foreach (DiagramToolboxCategory category in e.OldItems)
				{
					// Removing from _customCategories re-enters its handler, whose own Contains
					// check finds the category already gone from Categories and stops there.
					if (_customCategories.Contains(category))
					{
						_customCategories.Remove(category);
					}
				}
			}
		}
		#endregion DiagramToolbox
	}
}
