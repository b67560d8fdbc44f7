/*
 * Supports the diagram editing UI. One part is an options pane that rebuilds its data context each
 * time the bound diagram's selection changes, and can export its own visual state by walking fixed
 * child positions in its template. Another part is a toolbox items control that turns each toolbox
 * entry into a drag source and, on drop, adds a clone to the diagram inside an undo transaction.
 * The rest is a color picker that tracks whether its drop-down or its advanced dialog is open, and
 * a converter that maps a connection type to a checked flag.
 */
namespace Infragistics.Controls.Charts.Primitives
{
    /// <summary>
    /// Converts between a DiagramConnectionType and a checked flag for a toggle-style binding, such
    /// as a radio group. The converter parameter names the type that one toggle stands for.
    /// </summary>
    public class DiagramConnectionTypeConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Returns true when the bound value equals the parameter and false when it does not. It
        /// returns null when the value is not a DiagramConnectionType at all. For example, a value
        /// of type A with a parameter of A gives true, and with a parameter of B gives false.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DiagramConnectionType? connectionType = value as DiagramConnectionType?;
            if (connectionType.HasValue)
            {
                // The parameter must be a boxed DiagramConnectionType here, or the unboxing cast
                // throws.
                DiagramConnectionType expected = (DiagramConnectionType)parameter;
                return connectionType.Value == expected;
            }
            return null;
        }

        /// <summary>
        /// Returns the parameter's connection type only when the toggle is checked. Both an
        /// unchecked toggle and a non-bool value give null, so unchecking one toggle never writes a
        /// type of its own.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? isChecked = value as bool?;
            if (isChecked.HasValue)
            {
                DiagramConnectionType connectionType = (DiagramConnectionType)parameter;
                if (isChecked.Value)
                {
                    return connectionType;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Options pane that follows one XamDiagram. It reads the diagram's selection into a fresh
    /// DiagramOptionsPaneDataContext and exposes choice lists that its template can offer.
    /// </summary>
    public class DiagramOptionsPane : System.Windows.Controls.Control
    {
        private const string DiagramPropertyName = "Diagram";
        /// <summary>
        /// Registered in the static constructor with a change callback that moves the
        /// SelectionChanged subscription from the old diagram to the new one.
        /// </summary>
        public static System.Windows.DependencyProperty DiagramProperty;

        public Infragistics.Controls.Charts.XamDiagram Diagram
        {
            get { return (Infragistics.Controls.Charts.XamDiagram)GetValue(DiagramProperty); }
            set { SetValue(DiagramProperty, value); }
        }

        private const string StrokeDashArraysPropertyName = "StrokeDashArrays";
        public static System.Windows.DependencyProperty StrokeDashArraysProperty;
        private const string FontSizesPropertyName = "FontSizes";
        public static System.Windows.DependencyProperty FontSizesProperty;

        public System.Collections.ObjectModel.ObservableCollection<string> StrokeDashArrays
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<string>)GetValue(StrokeDashArraysProperty); }
            set { SetValue(StrokeDashArraysProperty, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<double> FontSizes
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<double>)GetValue(FontSizesProperty); }
            set { SetValue(FontSizesProperty, value); }
        }

        /// <summary>
        /// All three properties are registered here, before any instance exists. The default style
        /// key override makes WPF look up the pane's own theme style.
        /// </summary>
        static DiagramOptionsPane()
        {
            DiagramProperty = System.Windows.DependencyProperty.Register(DiagramPropertyName, typeof(Infragistics.Controls.Charts.XamDiagram), typeof(DiagramOptionsPane), new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback(OnDiagramChanged)));
            StrokeDashArraysProperty = System.Windows.DependencyProperty.Register(StrokeDashArraysPropertyName, typeof(System.Collections.ObjectModel.ObservableCollection<string>), typeof(DiagramOptionsPane));
            FontSizesProperty = System.Windows.DependencyProperty.Register(FontSizesPropertyName, typeof(System.Collections.ObjectModel.ObservableCollection<double>), typeof(DiagramOptionsPane));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DiagramOptionsPane), new System.Windows.FrameworkPropertyMetadata(typeof(DiagramOptionsPane)));
        }

        /// <summary>
        /// Each instance gets its own collections, so changing one pane's lists leaves other panes
        /// untouched.
        /// </summary>
        public DiagramOptionsPane()
        {
            // Seven string entries; the first is an empty string.
            StrokeDashArrays = new System.Collections.ObjectModel.ObservableCollection<string> { string.Empty, "17 8", "9 4", "3 1", "9 4 2 4", "9 4 2 4 2 4", "21 4 5 4" };
            // Fourteen font sizes in ascending order, from 6 to 60.
            FontSizes = new System.Collections.ObjectModel.ObservableCollection<double> { 6d, 8d, 9d, 10d, 11d, 12d, 14d, 16d, 18d, 24d, 30d, 36d, 48d, 60d };
        }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new Infragistics.AutomationPeers.DiagramOptionsPaneAutomationPeer(this);
        }

        /// <summary>
        /// Builds a snapshot of the pane from its live template. It finds the TabControl and then
        /// reads controls at fixed child indexes inside each tab's Grid: edit, fill, stroke and
        /// text, in that order. Any part that is missing or of a different type gives false or null
        /// for that field rather than stopping the export. Moving a control within the template
        /// shifts these indexes.
        /// </summary>
        public Infragistics.Controls.Charts.VisualData.DiagramOptionsPaneVisualData ExportVisualData()
        {
            Infragistics.Controls.Charts.VisualData.DiagramOptionsPaneVisualData visualData = new Infragistics.Controls.Charts.VisualData.DiagramOptionsPaneVisualData();
            DiagramOptionsPaneDataContext dataContext = DataContext as DiagramOptionsPaneDataContext;
            visualData.IsVisible = IsVisible;
            visualData.Width = ActualWidth;
            visualData.Height = ActualHeight;
            // Canvas.GetLeft and Canvas.GetTop return NaN when the pane was never positioned on a
            // Canvas.
            visualData.X = System.Windows.Controls.Canvas.GetLeft(this);
            visualData.Y = System.Windows.Controls.Canvas.GetTop(this);
            // With no visual children the template has not been applied, so only visibility, size
            // and position are filled in.
            if (System.Windows.Media.VisualTreeHelper.GetChildrenCount(this) <= 0)
            {
                return visualData;
            }

            System.Windows.Controls.TabControl tabControl = ExportTabControl();
            if (tabControl == null)
            {
                return visualData;
            }

            // Edit tab: children 0 to 3 of its Grid are read as the cut, copy, paste and delete
            // buttons.
            System.Windows.Controls.Grid editContainer = ExportContainer(tabControl, 0);
            visualData.IsCutEnabled = ExportButtonIsEnabled(editContainer, 0);
            visualData.IsCopyEnabled = ExportButtonIsEnabled(editContainer, 1);
            visualData.IsPasteEnabled = ExportButtonIsEnabled(editContainer, 2);
            visualData.IsDeleteEnabled = ExportButtonIsEnabled(editContainer, 3);

            // Fill tab: color at child 1 and opacity at child 3. Node geometry comes from children
            // 5, 7, 10 and 12, and connection endpoints from 14, 16, 18 and 20. Which set is read
            // depends on the data context's Mode.
            System.Windows.Controls.Grid fillContainer = ExportContainer(tabControl, 1);
            visualData.ItemFill = ExportColor(fillContainer, 1);
            visualData.ItemOpacity = ExportOpacity(fillContainer, 3);
            // Without a DiagramOptionsPaneDataContext neither geometry set is exported.
            if (dataContext != null && dataContext.Mode == DiagramOptionsPaneMode.Nodes)
            {
                visualData.NodeWidth = ExportNumericInput(fillContainer, 5);
                visualData.NodeHeight = ExportNumericInput(fillContainer, 7);
                visualData.NodeX = ExportNumericInput(fillContainer, 10);
                visualData.NodeY = ExportNumericInput(fillContainer, 12);
            }
            else if (dataContext != null && dataContext.Mode == DiagramOptionsPaneMode.Connections)
            {
                visualData.ConnectionStartX = ExportNumericInput(fillContainer, 14);
                visualData.ConnectionStartY = ExportNumericInput(fillContainer, 16);
                visualData.ConnectionEndX = ExportNumericInput(fillContainer, 18);
                visualData.ConnectionEndY = ExportNumericInput(fillContainer, 20);
            }

            // Stroke tab: color at child 1, thickness at child 3 and dash choice at child 5.
            // Connection-only settings sit in a nested Grid at child 6.
            System.Windows.Controls.Grid strokeContainer = ExportContainer(tabControl, 2);
            visualData.ItemStroke = ExportColor(strokeContainer, 1);
            visualData.ItemStrokeThickness = ExportNumericInput(strokeContainer, 3);
            visualData.ItemDashType = ExportItemDashType(strokeContainer, 5);
            if (dataContext != null && dataContext.Mode == DiagramOptionsPaneMode.Connections)
            {
                // Inside the nested Grid, children 2 and 3 are the start and end cap combo boxes,
                // and children 4 and 5 are the start and end cap sizes.
                visualData.ConnectionStartCapType = ExportPropertyInGrid<System.Windows.Controls.ComboBox>(strokeContainer, 6, 2);
                visualData.ConnectionStartCapSize = ExportPropertyInGrid<Infragistics.Controls.Editors.XamNumericInput>(strokeContainer, 6, 4);
                visualData.ConnectionEndCapType = ExportPropertyInGrid<System.Windows.Controls.ComboBox>(strokeContainer, 6, 3);
                visualData.ConnectionEndCapSize = ExportPropertyInGrid<Infragistics.Controls.Editors.XamNumericInput>(strokeContainer, 6, 5);
                visualData.IsConnectionStraight = ExportIsConnectionStraight(strokeContainer);
            }

            // Text tab: a TextBox at child 0 and a Grid at child 1 holding the font family and
            // size combos. A Grid at child 2 holds the bold and italic toggles at 0 and 1 and the
            // text color picker at 2.
            System.Windows.Controls.Grid textContainer = ExportContainer(tabControl, 3);
            visualData.ItemText = ExportText(textContainer, 0);
            visualData.ItemFontFamily = ExportPropertyInGrid<System.Windows.Controls.ComboBox>(textContainer, 1, 0);
            visualData.ItemFontSize = ExportPropertyInGrid<System.Windows.Controls.ComboBox>(textContainer, 1, 1);
            visualData.IsTextBold = ExportButtonIsChecked(textContainer, 0);
            visualData.IsTextItalic = ExportButtonIsChecked(textContainer, 1);
            visualData.ItemTextColor = ExportColor(textContainer, 2, 2);
            return visualData;
        }

        /// <summary>
        /// Walks three levels down the visual tree, taking the first child at each level, and
        /// expects the TabControl at the third level. The template must keep that nesting.
        /// </summary>
        private System.Windows.Controls.TabControl ExportTabControl()
        {
            System.Windows.DependencyObject firstChild = System.Windows.Media.VisualTreeHelper.GetChild(this, 0);
            if (firstChild == null)
            {
                return null;
            }
            System.Windows.DependencyObject secondChild = System.Windows.Media.VisualTreeHelper.GetChild(firstChild, 0);
            if (secondChild == null)
            {
                return null;
            }
            return System.Windows.Media.VisualTreeHelper.GetChild(secondChild, 0) as System.Windows.Controls.TabControl;
        }

        /// <summary>
        /// Returns false for a missing container, or when the child is not a Button. A disabled
        /// button and an absent button therefore read the same.
        /// </summary>
        private bool ExportButtonIsEnabled(System.Windows.Controls.Grid container, int index)
        {
            if (container == null)
            {
                return false;
            }
            // The null checks cover a wrong child type, but the index itself must exist in
            // Children.
            System.Windows.Controls.Button button = container.Children[index] as System.Windows.Controls.Button;
            if (button == null)
            {
                return false;
            }
            return button.IsEnabled;
        }

        /// <summary>
        /// Follows stroke Grid child 6, then its child 1, then child 2 as a RadioButton. It returns
        /// the RadioButton's IsChecked, which is itself nullable for three-state buttons.
        /// </summary>
        private bool? ExportIsConnectionStraight(System.Windows.Controls.Grid container)
        {
            if (container == null)
            {
                return null;
            }
            System.Windows.Controls.Grid outerGrid = container.Children[6] as System.Windows.Controls.Grid;
            if (outerGrid == null)
            {
                return null;
            }
            System.Windows.Controls.Grid innerGrid = outerGrid.Children[1] as System.Windows.Controls.Grid;
            if (innerGrid == null)
            {
                return null;
            }
            System.Windows.Controls.RadioButton radioButton = innerGrid.Children[2] as System.Windows.Controls.RadioButton;
            if (radioButton != null)
            {
                return radioButton.IsChecked;
            }
            return null;
        }

        /// <summary>
        /// Reads a ToggleButton from the Grid at child 2 of the container. propertyIndex picks the
        /// toggle within that Grid, for example 0 for bold and 1 for italic in the text tab.
        /// </summary>
        private bool? ExportButtonIsChecked(System.Windows.Controls.Grid container, int propertyIndex)
        {
            if (container == null)
            {
                return null;
            }
            System.Windows.Controls.Grid buttonGrid = container.Children[2] as System.Windows.Controls.Grid;
            if (buttonGrid == null)
            {
                return null;
            }
            System.Windows.Controls.Primitives.ToggleButton toggleButton = buttonGrid.Children[propertyIndex] as System.Windows.Controls.Primitives.ToggleButton;
            if (toggleButton != null)
            {
                return toggleButton.IsChecked;
            }
            return null;
        }

        /// <summary>
        /// Returns the Grid that is the content of the tab at the given position. It gives null if
        /// the item is not a TabItem or its content is not a Grid.
        /// </summary>
        private System.Windows.Controls.Grid ExportContainer(System.Windows.Controls.TabControl tabControl, int index)
        {
            System.Windows.Controls.TabItem tabItem = tabControl.Items[index] as System.Windows.Controls.TabItem;
            if (tabItem == null)
            {
                return null;
            }
            return tabItem.Content as System.Windows.Controls.Grid;
        }

        /// <summary>
        /// With the default secondIndex of -1 the picker is read directly at
        /// container.Children[index]. Otherwise index selects a nested Grid and secondIndex the
        /// picker inside it. For example, ExportColor(textContainer, 2, 2) reads
        /// textContainer.Children[2].Children[2].
        /// </summary>
        private string ExportColor(System.Windows.Controls.Grid container, int index, int secondIndex = -1)
        {
            if (container == null)
            {
                return null;
            }
            System.Windows.Controls.Grid pickerContainer;
            if (secondIndex != -1)
            {
                pickerContainer = container.Children[index] as System.Windows.Controls.Grid;
                if (pickerContainer == null)
                {
                    return null;
                }
            }
            else
            {
                pickerContainer = container;
            }
            // One expression covers both cases: the picker's slot is index when there is no nested
            // Grid, and secondIndex when there is.
            Infragistics.Controls.Editors.XamColorPicker colorPicker = pickerContainer.Children[secondIndex == -1 ? index : secondIndex] as Infragistics.Controls.Editors.XamColorPicker;
            if (colorPicker == null || !colorPicker.SelectedColor.HasValue)
            {
                return null;
            }
            // Gives the selected color's string form. An empty selection returns null instead of a
            // string.
            return colorPicker.SelectedColor.ToString();
        }

        /// <summary>
        /// The slider value is formatted with the current culture, so the decimal separator follows
        /// the thread's culture.
        /// </summary>
        private string ExportOpacity(System.Windows.Controls.Grid container, int index)
        {
            if (container == null)
            {
                return null;
            }
            System.Windows.Controls.Slider slider = container.Children[index] as System.Windows.Controls.Slider;
            if (slider != null)
            {
                return slider.Value.ToString();
            }
            return null;
        }

        /// <summary>
        /// Null is returned both for a missing input and for an input with no value, so callers
        /// cannot tell the two apart.
        /// </summary>
        private string ExportNumericInput(System.Windows.Controls.Grid container, int index)
        {
            if (container == null)
            {
                return null;
            }
            Infragistics.Controls.Editors.XamNumericInput numericInput = container.Children[index] as Infragistics.Controls.Editors.XamNumericInput;
            if (numericInput != null && numericInput.Value != null)
            {
                return numericInput.Value.ToString();
            }
            return null;
        }

        /// <summary>
        /// Reports the combo box's SelectedValue as text, or null when nothing is selected.
        /// </summary>
        private string ExportItemDashType(System.Windows.Controls.Grid container, int index)
        {
            if (container == null)
            {
                return null;
            }
            System.Windows.Controls.ComboBox comboBox = container.Children[index] as System.Windows.Controls.ComboBox;
            if (comboBox != null && comboBox.SelectedValue != null)
            {
                return comboBox.SelectedValue.ToString();
            }
            return null;
        }

        private string ExportText(System.Windows.Controls.Grid container, int index)
        {
            if (container == null)
            {
                return null;
            }
            System.Windows.Controls.TextBox textBox = container.Children[index] as System.Windows.Controls.TextBox;
            if (textBox != null)
            {
                return textBox.Text;
            }
            return null;
        }

        /// <summary>
        /// Reads a control at propertyIndex inside the Grid at container.Children[panelIndex]. For
        /// example, &lt;ComboBox&gt;(strokeContainer, 6, 2) reads
        /// strokeContainer.Children[6].Children[2].
        /// </summary>
        private string ExportPropertyInGrid<T>(System.Windows.Controls.Grid container, int panelIndex, int propertyIndex) where T : System.Windows.Controls.Control
        {
            if (container == null)
            {
                return null;
            }
            System.Windows.Controls.Grid panel = container.Children[panelIndex] as System.Windows.Controls.Grid;
            if (panel == null)
            {
                return null;
            }
            // Dispatches on the simple type name, so only ComboBox and XamNumericInput are
            // handled. Any other T returns null.
            switch (typeof(T).Name)
            {
                case "ComboBox":
                    System.Windows.Controls.ComboBox comboBox = panel.Children[propertyIndex] as System.Windows.Controls.ComboBox;
                    if (comboBox != null && comboBox.SelectedValue != null)
                    {
                        return comboBox.SelectedValue.ToString();
                    }
                    // When no value is selected, the combo box's Text is used instead, which
                    // covers text typed into an editable combo.
                    if (comboBox != null && comboBox.Text != null)
                    {
                        return comboBox.Text;
                    }
                    break;
                case "XamNumericInput":
                    Infragistics.Controls.Editors.XamNumericInput numericInput = panel.Children[propertyIndex] as Infragistics.Controls.Editors.XamNumericInput;
                    if (numericInput != null && numericInput.Value != null)
                    {
                        return numericInput.Value.ToString();
                    }
                    break;
            }
            return null;
        }

        private static void OnDiagramChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((DiagramOptionsPane)d).OnDiagramChanged((Infragistics.Controls.Charts.XamDiagram)e.OldValue, (Infragistics.Controls.Charts.XamDiagram)e.NewValue);
        }

        /// <summary>
        /// Unhooks the old diagram before hooking the new one, so only the diagram currently
        /// assigned drives the pane. Setting the property to null leaves the pane with no
        /// subscription.
        /// </summary>
        protected virtual void OnDiagramChanged(Infragistics.Controls.Charts.XamDiagram oldValue, Infragistics.Controls.Charts.XamDiagram newValue)
        {
            if (oldValue != null)
            {
                oldValue.SelectionChanged -= Diagram_SelectedDiagramItemsChanged;
            }
            if (newValue != null)
            {
                newValue.SelectionChanged += Diagram_SelectedDiagramItemsChanged;
            }
        }

        /// <summary>
        /// Each selection change replaces DataContext with a new object rather than updating the
        /// old one. This makes every binding in the template re-evaluate against the new selection.
        /// </summary>
        private void Diagram_SelectedDiagramItemsChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            DiagramOptionsPaneDataContext dataContext = new DiagramOptionsPaneDataContext();
            // Reads the selection from the Diagram property, not from the event sender; the two
            // agree because only the current Diagram is subscribed.
            dataContext.Items = Diagram.SelectedItems;
            DataContext = dataContext;
        }
    }

    /// <summary>
    /// Container that the toolbox items control creates for each entry. Its template must supply a
    /// Grid named MainGrid and a DragTemplate resource.
    /// </summary>
    [System.Windows.TemplatePartAttribute(Name = "MainGrid", Type = typeof(System.Windows.Controls.Grid))]
    public class DiagramToolboxCategoryItem : System.Windows.Controls.HeaderedContentControl
    {
        /// <summary>
        /// Null until OnApplyTemplate runs. The drag handlers add the drag popup into this Grid and
        /// later remove it.
        /// </summary>
        private System.Windows.Controls.Grid _mainGrid;

        static DiagramToolboxCategoryItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DiagramToolboxCategoryItem), new System.Windows.FrameworkPropertyMetadata(typeof(DiagramToolboxCategoryItem)));
        }

        internal System.Windows.Controls.Grid MainGrid { get { return _mainGrid; } }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new Infragistics.AutomationPeers.DiagramToolboxCategoryItemAutomationPeer(this);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The explicit cast throws if the template part is not a Grid. A missing part leaves
            // the field null.
            _mainGrid = (System.Windows.Controls.Grid)GetTemplateChild("MainGrid");
        }
    }

    /// <summary>
    /// Toolbox list whose containers are drag sources. A drag onto a XamDiagram adds a clone of the
    /// entry's DiagramItem at the drop point.
    /// </summary>
    public class DiagramToolboxCategoryItemsControl : System.Windows.Controls.ItemsControl
    {
        /// <summary>
        /// Set at drag start and removed at drag end. One field serves all containers, so it
        /// follows the current drag.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup popup;

        /// <summary>
        /// Every item gets a DiagramToolboxCategoryItem container, whatever the item's type.
        /// </summary>
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new DiagramToolboxCategoryItem();
        }

        /// <summary>
        /// Only items that are DiagramToolboxItem with a non-null Item become draggable. Other
        /// items get a plain container.
        /// </summary>
        protected override void PrepareContainerForItemOverride(System.Windows.DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            DiagramToolboxItem toolboxItem = item as DiagramToolboxItem;
            DiagramToolboxCategoryItem categoryItem = (DiagramToolboxCategoryItem)element;
            if (toolboxItem != null && toolboxItem.Item != null)
            {
                Infragistics.DragDrop.DragSource dragSource = new Infragistics.DragDrop.DragSource();
                // The drag data object is a clone used for the drag preview. Drop makes its own
                // clone from the toolbox entry, so any transform put on this clone does not reach
                // the diagram.
                DiagramItem diagramItem = toolboxItem.Item.Clone();
                dragSource.DataObject = diagramItem;
                dragSource.IsDraggable = true;
                // Reads the DragTemplate from the container's template resources, so the
                // container's template must already be set when items are prepared.
                dragSource.DragTemplate = (System.Windows.DataTemplate)categoryItem.Template.Resources["DragTemplate"];
                // The three cursor templates are set to empty templates; the handlers below set
                // the cursor through Mouse.OverrideCursor instead.
                dragSource.MoveCursorTemplate = new System.Windows.DataTemplate();
                dragSource.CopyCursorTemplate = new System.Windows.DataTemplate();
                dragSource.DropNotAllowedCursorTemplate = new System.Windows.DataTemplate();
                Infragistics.DragDrop.DragDropManager.SetDragSource(categoryItem, dragSource);
                dragSource.Drop += dragSource_Drop;
                dragSource.DragEnter += dragSource_DragEnter;
                dragSource.DragStart += dragSource_DragStart;
                dragSource.DragLeave += dragSource_DragLeave;
                dragSource.DragEnd += dragSource_DragEnd;
                // Drop later reads the toolbox entry back from the drag source's DataContext.
                categoryItem.DataContext = toolboxItem;
            }
        }

        /// <summary>
        /// Undoes everything DragStart and DragEnter set up: the preview scale, the cursor override
        /// and the popup placed in MainGrid.
        /// </summary>
        private void dragSource_DragEnd(object sender, Infragistics.DragDrop.DragDropEventArgs e)
        {
            DiagramItem diagramItem = ((Infragistics.DragDrop.DragSource)sender).DataObject as DiagramItem;
            if (diagramItem != null)
            {
                diagramItem.LayoutTransform = null;
            }
            // Setting OverrideCursor to null hands cursor control back to the elements under the
            // mouse.
            System.Windows.Input.Mouse.OverrideCursor = null;
            ((DiagramToolboxCategoryItem)e.DragSource).MainGrid.Children.Remove(popup);
        }

        /// <summary>
        /// When leaving a diagram, drops the zoom scale from the preview and shows an arrow cursor.
        /// The drop target's visual parent must be the XamDiagram itself.
        /// </summary>
        private void dragSource_DragLeave(object sender, Infragistics.DragDrop.DragDropEventArgs e)
        {
            Infragistics.Controls.Charts.XamDiagram diagram = System.Windows.Media.VisualTreeHelper.GetParent(e.DropTarget) as Infragistics.Controls.Charts.XamDiagram;
            DiagramItem diagramItem = ((Infragistics.DragDrop.DragSource)sender).DataObject as DiagramItem;
            if (diagram != null && diagramItem != null)
            {
                diagramItem.LayoutTransform = null;
            }
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Hosts the drag manager's popup inside the source container's MainGrid and fixes the
        /// popup content width at 200.
        /// </summary>
        private void dragSource_DragStart(object sender, Infragistics.DragDrop.DragDropStartEventArgs e)
        {
            // Stored so DragEnd can remove the same popup instance from the Grid.
            popup = (System.Windows.Controls.Primitives.Popup)Infragistics.DragDrop.DragDropManager.DragPopup;
            ((DiagramToolboxCategoryItem)e.DragSource).MainGrid.Children.Add(popup);
            ((System.Windows.FrameworkElement)popup.Child).Width = 200d;
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Over a diagram, scales the preview by the diagram's ZoomLevel on both axes, so the
        /// preview is drawn at the size the item will have there. At a zoom of 2, a 100-wide item
        /// previews 200 wide. The cursor changes to SizeAll.
        /// </summary>
        private void dragSource_DragEnter(object sender, Infragistics.DragDrop.DragDropCancelEventArgs e)
        {
            Infragistics.Controls.Charts.XamDiagram diagram = System.Windows.Media.VisualTreeHelper.GetParent(e.DropTarget) as Infragistics.Controls.Charts.XamDiagram;
            DiagramItem diagramItem = ((Infragistics.DragDrop.DragSource)sender).DataObject as DiagramItem;
            if (diagram != null && diagramItem != null)
            {
                diagramItem.LayoutTransform = new System.Windows.Media.ScaleTransform(diagram.ZoomLevel, diagram.ZoomLevel);
            }
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeAll;
        }

        /// <summary>
        /// Adds a fresh clone of the toolbox item at the drop point inside one undo transaction.
        /// The clone is centered and becomes the only selected item. If AddDiagramItem fails, the
        /// transaction is rolled back.
        /// </summary>
        private void dragSource_Drop(object sender, Infragistics.DragDrop.DropEventArgs e)
        {
            Infragistics.Controls.Charts.XamDiagram diagram = System.Windows.Media.VisualTreeHelper.GetParent(e.DropTarget) as Infragistics.Controls.Charts.XamDiagram;
            if (diagram == null)
            {
                return;
            }

            diagram.Focus();
            // The mouse position is taken relative to the diagram and then converted from viewport
            // to world coordinates, so placement accounts for the diagram's zoom and scroll.
            System.Windows.Point dropPoint = e.GetPosition(diagram);
            dropPoint = diagram.ViewportToWorld(dropPoint);
            DiagramToolboxItem toolboxItem = ((System.Windows.FrameworkElement)e.DragSource).DataContext as DiagramToolboxItem;
            DiagramItem templateItem = toolboxItem.Item;
            if (templateItem == null)
            {
                return;
            }

            DiagramItem newItem = templateItem.Clone();
            // Both branches below restore SuspendUndoLogging before they commit or roll back, so
            // suspension never outlives this drop.
            Infragistics.Undo.UndoTransaction transaction = diagram.StartUndoTransaction(Infragistics.Controls.Charts.XamDiagram.GetString("DropAction"), Infragistics.Controls.Charts.XamDiagram.GetString("DropActionLongDescription"));
            // With an ItemsSource bound, undo logging is suspended while the item is added and
            // positioned, inside the transaction.
            if (diagram.IsUsingItemsSource)
            {
                diagram.SuspendUndoLogging = true;
            }

            if (diagram.AddDiagramItem(newItem))
            {
                // Forces a layout pass so the new item's DesiredSize and endpoints are measured
                // before they are used for placement.
                newItem.UpdateLayout();
                DiagramConnection connection = newItem as DiagramConnection;
                if (connection != null)
                {
                    // Shifts both endpoints by the drop point minus half the span on each axis.
                    // With Start (0,0), End (100,40) and a drop at (300,200), the offset is
                    // (250,180), giving Start (250,180) and End (350,220), whose midpoint is the
                    // drop point. In general the midpoint lands at the drop point plus the smaller
                    // original coordinate on each axis.
                    double offsetX = dropPoint.X - System.Math.Abs(connection.StartPosition.X - connection.EndPosition.X) / 2d;
                    double offsetY = dropPoint.Y - System.Math.Abs(connection.StartPosition.Y - connection.EndPosition.Y) / 2d;
                    connection.StartPosition = new System.Windows.Point(connection.StartPosition.X + offsetX, connection.StartPosition.Y + offsetY);
                    connection.EndPosition = new System.Windows.Point(connection.EndPosition.X + offsetX, connection.EndPosition.Y + offsetY);
                }

                DiagramNode node = newItem as DiagramNode;
                if (node != null)
                {
                    // Centers the node on the drop point. A 120 by 60 node dropped at (300,200)
                    // gets Position (240,170).
                    System.Windows.Size size = newItem.DesiredSize;
                    node.Position = new System.Windows.Point(dropPoint.X - size.Width / 2d, dropPoint.Y - size.Height / 2d);
                }

                // Clearing and selecting happen between BeginSelectionChange and
                // EndSelectionChange, so the two changes are grouped as one selection change.
                diagram.SelectedItems.BeginSelectionChange();
                ((Infragistics.Collections.CollectionBase<DiagramItem>)diagram.SelectedItems).Clear();
                newItem.IsSelected = true;
                diagram.SelectedItems.EndSelectionChange();
                // Editing starts only when the toolbox entry asks for it through BeginEditOnDrop.
                if (toolboxItem != null && toolboxItem.BeginEditOnDrop)
                {
                    newItem.BeginEdit();
                }
                if (diagram.IsUsingItemsSource)
                {
                    diagram.SuspendUndoLogging = false;
                }
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
            else
            {
                // On failure, logging is restored first and then the transaction is rolled back,
                // leaving the diagram as it was before the drop.
                if (diagram.IsUsingItemsSource)
                {
                    diagram.SuspendUndoLogging = false;
                }
                if (transaction != null)
                {
                    transaction.Rollback();
                }
            }
        }
    }

    /// <summary>
    /// Color picker that exposes IsInEditMode. The flag is true from the moment the drop-down opens
    /// until both the drop-down and the advanced color dialog are closed.
    /// </summary>
    internal class DiagramOptionsPaneColorPicker : Infragistics.Controls.Editors.XamColorPicker
    {
        /// <summary>
        /// Defaults to false and is registered privately; outside code reads and writes it through
        /// the IsInEditMode wrapper.
        /// </summary>
        private static readonly System.Windows.DependencyProperty IsInEditModeProperty = System.Windows.DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(DiagramOptionsPaneColorPicker), new System.Windows.PropertyMetadata((object)false, new System.Windows.PropertyChangedCallback(IsInEditModeChanged)));

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        private static void IsInEditModeChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Hooks the drop-down's open and close events. It also watches the dialog's IsOpen
        /// property through a DependencyPropertyDescriptor, since that property has no change event
        /// of its own to subscribe to.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            DropDownPopup.Opened += DropDownPopup_Opened;
            DropDownPopup.Closed += DropDownPopup_Closed;
            // If no descriptor is found for IsOpen, closing the dialog no longer clears edit mode.
            System.ComponentModel.DependencyPropertyDescriptor descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Infragistics.Controls.Editors.Primitives.ColorPickerDialog.IsOpenProperty, typeof(Infragistics.Controls.Editors.Primitives.ColorPickerDialog));
            if (descriptor != null)
            {
                descriptor.AddValueChanged(ColorPickerDialog, AdvancedColorPicker_IsOpenChanged);
            }
        }

        /// <summary>
        /// Opening the drop-down always starts edit mode.
        /// </summary>
        private void DropDownPopup_Opened(object sender, System.EventArgs e)
        {
            IsInEditMode = true;
        }

        /// <summary>
        /// Closing the drop-down while the advanced dialog is still open keeps edit mode on; the
        /// dialog's IsOpen handler clears it later.
        /// </summary>
        private void DropDownPopup_Closed(object sender, System.EventArgs e)
        {
            if (!ColorPickerDialog.IsOpen)
            {
                IsInEditMode = false;
            }
        }

        /// <summary>
        /// Clears edit mode whenever IsOpen changes and the dialog ends up closed. This covers the
        /// dialog closing after the drop-down already has.
        /// </summary>
        private void AdvancedColorPicker_IsOpenChanged(object sender, System.EventArgs e)
        {
            if (!ColorPickerDialog.IsOpen)
            {
                IsInEditMode = false;
            }
        }
    }
}
