using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Reflection;
using System.Windows.Markup;
using System.Xml;
using System.ComponentModel;
using System.Windows.Shapes;
using System.Windows.Threading;

using Infragistics.Controls.Charts.Primitives;
using Infragistics.Controls.Charts.VisualData;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// 	<para class="body">
	/// Represents an abstract element that can be a child of the <see cref="XamDiagram"/> control. Its concrete implementations
	/// include <see cref="DiagramShape"/> and <see cref="DiagramConnector"/>.
	/// </para>	
	/// 	<para class="body">
	/// The <b>DiagramItem</b> class provides functionalities common to both shapes and connectors. Its most important properties are
	/// <b>Content</b>, <b>Fill</b>, <b>Stroke</b>, <b>StrokeThickness</b>, <b>StrokeDashArray</b> and <b>Style</b>. 
	/// </para>
	/// 	<para class="body">
	/// Setting the <b>Content</b> property is the most common way to populate a shape or a connector with data. Of the different
	/// ways to set a Content, the simplest one is to use a string.
	/// </para>
	/// </summary>
	[ContentProperty("Content")]
	public abstract class DiagramItem : Control, INotifyPropertyChanged, ISelectableObject
	{
		#region Constants
		private const bool DEFAULT_ALLOW_EDIT = true;
		private const bool DEFAULT_ALLOW_DELETE = true;
		private const bool DEFAULT_ALLOW_RESIZE = true;
		#endregion // Constants

		#region Members
		private Point? _mouseDownPoint;
		private bool forceExitEditMode;
		private ContentPresenter editPresenter;
		private ControlTemplate _editorErrorTemplate;
		#endregion // Members

		#region Constructors
		static DiagramItem()
		{
			// Name changes are routed to OnNameChanged, so derived items can react to renames.
			NameProperty.OverrideMetadata(typeof(DiagramItem), new FrameworkPropertyMetadata(OnNamePropertyChanged));
		}
		#endregion // Constructors

		#region Public Events
		internal event EventHandler<EventArgs> ContentChanged; 
		#endregion // Public Events

		#region Public Methods

		/// <summary>
		/// Creates a deep copy of the current DiagramItem including the <see cref="Content"/>
		/// </summary>
		/// <returns>Copy of the current DiagramItem</returns>
		public abstract DiagramItem Clone();

		/// <summary>
		/// Creates a deep copy of the current DiagramItem
		/// </summary>
		/// <returns>Copy of the current DiagramItem</returns>
		/// <param name="cloneContent">Indicates whether the <see cref="Content"/> will also be cloned or not</param>
		public abstract DiagramItem Clone(bool cloneContent);

		/// <summary>
		/// 	<para class="body">
		/// Moves the <see cref="DiagramItem"/> by the specified offsets.
		/// </para>
		/// </summary>
		/// <param name="offsetX">The horizontal offset.</param>
		/// <param name="offsetY">The vertical offset.</param>
		public abstract void Move(double offsetX, double offsetY);
		#endregion // Public Methods

		#region Internal Methods

		internal abstract void CreateEditControls();

		internal abstract void Resize(double offset, EdgeType handlePosition);

		internal abstract void Unregister();
		#endregion // Internal Methods

		#region Protected Methods

		/// <summary>
		/// 	<para class="body">
		/// Initializes the shape path with the item's fill, stroke, stroke thickness and stroke dash array.
		/// </para>
		/// </summary>
		protected virtual void InitializeShapePath()
		{
			// ShapePath must be set before this is called. Unlike the change handlers, there is no
			// null check here.
			ShapePath.Fill = Fill;
			ShapePath.Stroke = Stroke;
			ShapePath.StrokeThickness = StrokeThickness;
			ShapePath.StrokeDashArray = StrokeDashArray;
		}

		/// <summary>
		/// 	<para class="body">
		/// This method clones the properties of a <see cref="DiagramItem"/> - they are required to perform cloning of shapes and
		/// connectos.
		/// </para>
		/// </summary>
		/// <param name="source">The item whose properties are copied.</param>
		/// <param name="target">The item that receives the copied properties.</param>
        protected internal static void CloneDiagramItemProperties(DiagramItem source, DiagramItem target)
		{
            CloneDiagramItemProperties(source, target, true);
        }

		/// <summary>
		/// 	<para class="body">
		/// This method clones the properties of a <see cref="DiagramItem"/> - they are required to perform cloning of shapes and
		/// connectos.
		/// </para>
		/// </summary>
		/// <param name="source">The item whose properties are copied.</param>
		/// <param name="target">The item that receives the copied properties.</param>
		/// <param name="cloneContent">Indicates whether the <see cref="Content"/> should also be cloned or not</param>
		protected internal static void CloneDiagramItemProperties(DiagramItem source, DiagramItem target, bool cloneContent)
		{
			CloneBaseDiagramItemProperties(source, target);

			CloneDiagramItemContent(source, target, cloneContent);
		}

		protected internal static void CloneDependencyProperty(DependencyObject source, DependencyObject target, DependencyProperty property)
		{
			// Only locally set values are copied. Values from styles, inheritance or defaults are
			// left for the target to resolve on its own, so the clone still follows its own style
			// and tree.
			if (DependencyPropertyHelper.GetValueSource(source, property).BaseValueSource == BaseValueSource.Local)
			{
				object val = source.GetValue(property);
				target.SetValue(property, val);
			}
		}
		#endregion // Protected Methods

		#region Private Methods

        private void UpdateVirtualizedContent()
        {
            if (Diagram == null)
                return;

            // An item that touches the visible window has its content materialized. Any other item
            // is virtualized.
            if (Bounds.IntersectsWith(Diagram.WindowRect) == true)
            {
                Diagram.DevirtualizeItem(this);
            }
            else
            {
                Diagram.VirtualizeItem(this);
            }
        }

        private void UpdateBoundsValues(Rect oldRect, Rect newRect)
        {
            if (Diagram == null)
                return;

            BoundsManager boundsManager = Diagram.BoundsManager;
            if (boundsManager == null)
                return;

            // Only edges that changed are pushed to the bounds manager. For example, moving a
            // 0,0,50,20 rect right by 10 updates Left (0→10) and Right (50→60) but not Top or
            // Bottom.
            if (oldRect.Top != newRect.Top)
                boundsManager.UpdateBoundsValue(BoundIndexes.Top, newRect.Top, EdgeType.Top);
            if (oldRect.Left != newRect.Left)
                boundsManager.UpdateBoundsValue(BoundIndexes.Left, newRect.Left, EdgeType.Left);
            if (oldRect.Bottom != newRect.Bottom)
                boundsManager.UpdateBoundsValue(BoundIndexes.Bottom, newRect.Bottom, EdgeType.Bottom);
            if (oldRect.Right != newRect.Right)
                boundsManager.UpdateBoundsValue(BoundIndexes.Right, newRect.Right, EdgeType.Right);

            // The world rect is recalculated on every call, even when no edge changed.
            Diagram.RecalculateWorldRect();
        }

        private void EditPresenter_Loaded(object sender, RoutedEventArgs e)
        {
            ContentPresenter cp = (ContentPresenter)sender;
            AdvancedFocusTextBox textbox = FindTextboxChild(cp);
            if (textbox != null)
            {
                textbox.Focus();
                //if the style is not explicitly specified, apply a template that
                //shows red border for data errors
                if (Diagram.SupportDataErrorInfo && textbox.Style == null)
                {
                    if (_editorErrorTemplate == null)
                        _editorErrorTemplate = Diagram.TryFindResource("EditorErrorTemplate") as ControlTemplate;
                    if (_editorErrorTemplate != null)
                        textbox.SetValue(Validation.ErrorTemplateProperty, _editorErrorTemplate);
                }
            }
            else
            {
                // With no text box in the edit template, focus falls back to the presenter.
                cp.Focus();
            }
        }

        /// <summary>
        /// This is a depth-first search that returns the first AdvancedFocusTextBox found, or null.
        /// </summary>
        private AdvancedFocusTextBox FindTextboxChild(DependencyObject parent)
        {
            AdvancedFocusTextBox result = null;
            if (parent != null)
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                    result = child as AdvancedFocusTextBox;
                    if (result == null)
                        result = FindTextboxChild(child);

                    if (result != null)
                        break;
                }
            return result;
        }

		private static void CloneBaseDiagramItemProperties(DiagramItem source, DiagramItem target)
		{
			CloneDependencyProperty(source, target, FillProperty);
			CloneDependencyProperty(source, target, StrokeProperty);
			CloneDependencyProperty(source, target, StrokeThicknessProperty);
			CloneDependencyProperty(source, target, StrokeDashArrayProperty);
			CloneDependencyProperty(source, target, FontFamilyProperty);
			CloneDependencyProperty(source, target, FontSizeProperty);
			CloneDependencyProperty(source, target, FontStyleProperty);
			CloneDependencyProperty(source, target, FontWeightProperty);
			CloneDependencyProperty(source, target, OpacityProperty);
			CloneDependencyProperty(source, target, ForegroundProperty);
			CloneDependencyProperty(source, target, DisplayTemplateProperty);
			CloneDependencyProperty(source, target, EditTemplateProperty);
			CloneDependencyProperty(source, target, StyleProperty);
			CloneDependencyProperty(source, target, AllowEditProperty);
			CloneDependencyProperty(source, target, AllowDeleteProperty);
			CloneDependencyProperty(source, target, AllowResizeProperty);
			CloneDependencyProperty(source, target, DragDropDataProperty);
		}

		private static void CloneDiagramItemContent(DiagramItem source, DiagramItem target, bool cloneContent)
		{
			if (source.Content == null)
				return;

			if (cloneContent)
			{
				// Strings and boxed value types are assigned as is rather than duplicated.
				if (source.Content is string || source.Content is ValueType)
				{
					target.Content = source.Content;

					return;
				}
				// UIElements are copied by a XAML write and read round trip. The copy holds only
				// what XamlWriter serializes.
				if (source.Content is UIElement)
				{
					CloneContentUsingXamlWriter(source, target);
				}
				else
				{
					CloneContentUsingReflection(source, target);
				}
			}
		}

		private static void CloneContentUsingXamlWriter(DiagramItem source, DiagramItem target)
		{
			try
			{
				string ss = XamlWriter.Save(source.Content);
				using(XmlReader reader = XmlReader.Create(new System.IO.StringReader(ss)))
				{
					target.Content = XamlReader.Load(reader);
				}
			}
			catch (Exception)
			{				
				// Cloning will not be supported for this element
			}
		}

        private static void CloneContentUsingReflection(DiagramItem source, DiagramItem target)
        {
            target.Content = DeepCopy(source.Content);
        }

        private static object DeepCopy(object obj) 
 		{ 
 			if (obj == null) 
 				return null; 
 					 					 
 			// Freezables, such as brushes and geometries, are copied with their own Clone.
 			if (obj is Freezable) 
 				return DeepCopyFreezable(obj);
 					 
 			Type type = obj.GetType(); 
 			if (type.IsValueType || type == typeof(string))  
 				return obj; 
 					 
 			// Non-generic classes are copied field by field. Generic types, and any other kind not
 			// matched here, yield null rather than a shared reference.
 			if (type.IsArray) 
 				return DeepCopyArray(type, obj); 
 			else if (type.IsClass && !type.IsGenericType) 
 				return DeepCopyObject(type, obj); 
 				 
 			return null; 
 		} 
 		 
 		private static object DeepCopyArray(Type type, object obj) 
 		{ 
 			Array array = obj as Array; 
 			try 
 			{ 
 				// The element type is looked up by name with "[]" removed, for example
 				// "System.Int32[]" becomes "System.Int32". If Type.GetType cannot resolve that
 				// name, the result is null.
 				Type baseType = Type.GetType(type.FullName.Replace("[]", string.Empty)); 
 				if (baseType != null && array != null) 
 				{ 
 					Array copy = Array.CreateInstance(baseType, array.Length); 
 					for (int i = 0; i < array.Length; i++) 
 					{ 
 						// Copy each element to the new array 
 						copy.SetValue(DeepCopy(array.GetValue(i)), i); 
 					} 
 					// When the copy's type matches the source type, ChangeType returns the copy
 					// itself. Any exception in this method yields null.
 					return Convert.ChangeType(copy, obj.GetType()); 
 				} 
 			} 
 			catch (Exception) { } 
			return null;
 		} 
 		 
 		private static object DeepCopyObject(Type type, object obj) 
 		{ 
 			try
 			{
 				// This needs a parameterless constructor. If creation or any field copy throws,
 				// the whole object copies to null.
 				object copy = Activator.CreateInstance(obj.GetType());
 				FieldInfo[] fields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance); 
 				foreach (FieldInfo fieldInfo in fields) 
 				{ 
 					object item = fieldInfo.GetValue(obj); 
 					// Null fields are skipped and keep whatever value the constructor gave the
 					// copy.
 					if (item != null) 
 						fieldInfo.SetValue(copy, DeepCopy(item)); 
 				} 
 				return copy; 
 			}
 			catch (Exception) { } 
 			return null;  
 		} 
 		 
 		private static object DeepCopyFreezable(object obj) 
 		{ 
 			return ((Freezable)obj).Clone(); 
 		} 
 		#endregion // Private Methods

		#region Input Handling

		/// <summary>
		/// 	<para class="body">
		/// Handles the <see cref="E:System.Windows.UIElement.KeyDown"/> event.
		/// </para>
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Enter selects the item only when the item itself holds keyboard focus, not one of
			// its children.
			if (e.Key == System.Windows.Input.Key.Enter &&
				IsKeyboardFocused)
			{
				if (Diagram != null)
					Diagram.SelectDiagramItem(this, false);
			}

			base.OnKeyDown(e);
		}


		/// <summary>
		/// Handles the <see cref="E:System.Windows.UIElement.MouseDoubleClick"/> event.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			// The event is marked handled even when BeginEdit refuses to start editing.
			BeginEdit();
			e.Handled = true;

			base.OnMouseDoubleClick(e);
		}

		/// <summary>
		/// Handles the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown"/> event.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			_mouseDownPoint = e.GetPosition(this);

			// If capture fails, the press is forgotten, so neither a drag nor a selection will
			// follow from it.
			if (CaptureMouse() == false)
				_mouseDownPoint = null;

			if (Diagram != null)
			{
				// Pressing on any item, including the one being edited, ends the current edit.
				// Focus then moves to the diagram.
				if (Diagram.EditedItem != null)
					Diagram.EditedItem.EndEdit();

				Diagram.Focus();
			}

			e.Handled = true;

			base.OnMouseLeftButtonDown(e);
		}

		/// <summary>
		/// Handles the <see cref="E:System.Windows.UIElement.MouseMove"/> event.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// There is no distance threshold. Any move while the captured button is down starts a
			// drag from the original press point, not from the current position.
			if (_mouseDownPoint != null)
			{
				Point currentPoint = e.GetPosition(this);
				Point initialPoint = _mouseDownPoint.Value;

				// In WPF, releasing capture raises LostMouseCapture, which clears _mouseDownPoint.
				// As a result, the first move after a press starts a drag only once, and the
				// following button-up does not also select the item.
				ReleaseMouseCapture();

				InitiateDrag(initialPoint);

				e.Handled = true;
			}
		}


		/// <summary>
		/// Handles the <see cref="E:System.Windows.UIElement.MouseLeftButtonUp"/> event.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			// The item is selected on button-up only if the press began on it with capture held
			// and no drag has cleared the point since.
			if (_mouseDownPoint != null &&
				IsEnabled)
			{
				if (Diagram != null &&
					Diagram.SelectionMode != DiagramSelectionMode.None)
					Diagram.SelectDiagramItem(this, false);
			}

			EndMouseCapture();

			e.Handled = true;

			base.OnMouseLeftButtonUp(e);
		}

		/// <summary>
		/// Handles the <see cref="E:System.Windows.UIElement.LostMouseCapture"/> event.
		/// </summary>
		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			base.OnLostMouseCapture(e);
			_mouseDownPoint = null;
		}

		private void EndMouseCapture()
		{
			if (_mouseDownPoint != null)
				ReleaseMouseCapture();
		}

		/// <summary>
		/// Starts dragging the item from the specified point.
		/// </summary>
		/// <param name="mouseDownPoint">The point where the mouse button was pressed.</param>
		/// <returns>True if the drag operation was started; otherwise false.</returns>
		protected virtual bool InitiateDrag(Point mouseDownPoint)
		{
			// Holding Ctrl at the start of the drag is passed to BeginDrag as a flag.
			return Diagram != null &&
				   Diagram.EditHelper.BeginDrag(this, mouseDownPoint, (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control, false, 0d, 0d);
		}
		#endregion // Input Handling

		#region Internal Methods

        internal virtual void OnItemAddingCancelled()
        {
            // No default implementation
            return;
        }

        protected virtual DataTemplate ResolveContentTemplate()
        {
            // A DisplayTemplate set anywhere other than the default style always wins. Otherwise a
            // data-type template is used, then no template for UIElement content, and finally the
            // default style's template.
            if (DependencyPropertyHelper.GetValueSource(this, DisplayTemplateProperty).BaseValueSource != BaseValueSource.DefaultStyle)
                return DisplayTemplate;

            if (ContentPresenter != null)
            {
                DataTemplate dataBasedTemplate = ContentPresenter.GetDataTypeTemplate();
                if (dataBasedTemplate != null)
                    return dataBasedTemplate;
            }
            if (Content is UIElement)
                return null;

            return DisplayTemplate;
        }
		#endregion // Internal Methods

		#region Public Properties
		/// <summary>
		/// Identifies the <see cref="Content"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ContentProperty =
			DependencyProperty.Register(ContentPropertyName,
										typeof(object),
										typeof(DiagramItem),
										new PropertyMetadata(OnContentChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets the <see cref="DiagramItem"/> content.
		/// </para>
		/// </summary>
		/// <remarks>
		/// DiagramItem content can be everything starting with a <see cref="T:System.String"/>, <see cref="T:System.Windows.UIElement"/>, CLR object and more complex such as a collection or even another <b>XamDiagram</b> control.
		/// </remarks>
		/// <seealso cref="P:System.Windows.FrameworkElement.DataContext"/>
		public object Content
		{
			get { return GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		private static void OnContentChanged(DependencyObject d,
											 DependencyPropertyChangedEventArgs e)
		{
			DiagramItem diagramItem = (DiagramItem)d;
			diagramItem.OnContentChanged(e.OldValue, e.NewValue);
			// Layout is updated synchronously, so size-dependent code sees the new content
			// immediately.
			diagramItem.UpdateLayout();
		}

		private const string ContentPropertyName = "Content";

		/// <summary>
		/// Called when <see cref="Content"/> changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnContentChanged(object oldValue, object newValue)
		{
			if (ContentChanged != null)
				ContentChanged(this, EventArgs.Empty);

			OnPropertyChanged(ContentPropertyName);

			if (Diagram != null)
			{
				// Every content change made while the item is in a diagram, including text typed
				// in the editor, becomes an undo step.
				Diagram.AddUndoPropertyChange(this, ContentPropertyName, oldValue, newValue);
				Diagram.DiagramItemContentChanged(this, oldValue, newValue);
			}

            if (ContentPresenter != null)
                ContentPresenter.Content = newValue;
        }

		/// <summary>
		/// 	<para class="body">
		/// Identifies the DependencyProperty.
		/// </para>
		/// </summary>
		public static readonly DependencyProperty DisplayTemplateProperty =
			DependencyProperty.Register(DisplayTemplatePropertyName,
										typeof(DataTemplate),
										typeof(DiagramItem),
										new PropertyMetadata(OnDisplayTemplateChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets a data template to be used for displaying the current item.
		/// </para>
		/// </summary>
		/// <seealso cref="P:Infragistics.Controls.Charts.DiagramItem.EditTemplate"/>
		public DataTemplate DisplayTemplate
		{
			get { return (DataTemplate)GetValue(DisplayTemplateProperty); }
			set { SetValue(DisplayTemplateProperty, value); }
		}

		private static void OnDisplayTemplateChanged(DependencyObject d,
													 DependencyPropertyChangedEventArgs e)
		{
			((DiagramItem)d).OnDisplayTemplateChanged((DataTemplate)e.OldValue, (DataTemplate)e.NewValue);
		}

		private const string DisplayTemplatePropertyName = "DisplayTemplate";

		/// <summary>
		/// Called when <see cref="DisplayTemplate"/> changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnDisplayTemplateChanged(DataTemplate oldValue,
														DataTemplate newValue)
		{
            if (ContentPresenter != null)
                ContentPresenter.ContentTemplate = ResolveContentTemplate();

			OnPropertyChanged(DisplayTemplatePropertyName);
		}

		/// <summary>
		/// 	<para class="body">
		/// Identifies the DependencyProperty.
		/// </para>
		/// </summary>
		public static readonly DependencyProperty EditTemplateProperty =
			DependencyProperty.Register(EditTemplatePropertyName,
										typeof(DataTemplate),
										typeof(DiagramItem),
										new PropertyMetadata(OnEditTemplateChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets the data template for the edit panel of diagram item.
		/// </para>
		/// </summary>
		/// <seealso cref="P:Infragistics.Controls.Charts.DiagramItem.DisplayTemplate"/>
		public DataTemplate EditTemplate
		{
			get { return (DataTemplate)GetValue(EditTemplateProperty); }
			set { SetValue(EditTemplateProperty, value); }
		}

		private static void OnEditTemplateChanged(DependencyObject d,
												  DependencyPropertyChangedEventArgs e)
		{
			((DiagramItem)d).OnEditTemplateChanged((DataTemplate)e.OldValue, (DataTemplate)e.NewValue);
		}

		private const string EditTemplatePropertyName = "EditTemplate";

		/// <summary>
		/// Called when <see cref="EditTemplate"/> changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnEditTemplateChanged(DataTemplate oldValue,
													 DataTemplate newValue)
		{
			OnPropertyChanged(EditTemplatePropertyName);
		}

        internal const string StrokeDashArrayPropertyName = "StrokeDashArray";

		/// <summary>
		/// 	<para class="body">
		/// Identifies the DependencyProperty.
		/// </para>
		/// </summary>
		public static readonly DependencyProperty StrokeDashArrayProperty =
			DependencyProperty.Register(StrokeDashArrayPropertyName,
										typeof(DoubleCollection),
										typeof(DiagramItem),
										new PropertyMetadata(StrokeDashArrayPropertyChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets a <see cref="DoubleCollection"/> that contains the lengths of the dashes and spaces in the stroke.
		/// </para>
		/// </summary>
		public DoubleCollection StrokeDashArray
		{
			get { return (DoubleCollection)GetValue(StrokeDashArrayProperty); }
			set { SetValue(StrokeDashArrayProperty, value); }
		}

		private static void StrokeDashArrayPropertyChanged(DependencyObject d,
														   DependencyPropertyChangedEventArgs e)
		{
			DiagramItem diagramItem = (DiagramItem)d;
			if (diagramItem.ShapePath != null)
				diagramItem.ShapePath.StrokeDashArray = diagramItem.StrokeDashArray;

			diagramItem.OnPropertyChanged(StrokeDashArrayPropertyName);

			if (diagramItem.Diagram != null)
				diagramItem.Diagram.AddUndoPropertyChange(diagramItem, StrokeDashArrayPropertyName, (DoubleCollection)e.OldValue, (DoubleCollection)e.NewValue);
		}

		private const string FillPropertyName = "Fill";

		/// <summary>
		/// 	<para class="body">
		/// Identifies the DependencyProperty.
		/// </para>
		/// </summary>
		public static readonly DependencyProperty FillProperty =
			DependencyProperty.Register(FillPropertyName,
										typeof(Brush),
										typeof(DiagramItem),
										new PropertyMetadata(OnFillChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets a brush that describes the item's background.
		/// </para>
		/// </summary>
		public Brush Fill
		{
			get { return (Brush)GetValue(FillProperty); }
			set { SetValue(FillProperty, value); }
		}

		private static void OnFillChanged(DependencyObject d,
										  DependencyPropertyChangedEventArgs e)
		{
			((DiagramItem)d).OnFillChanged((Brush)e.OldValue, (Brush)e.NewValue);
		}

		/// <summary>
		/// Called when <see cref="Fill"/> changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnFillChanged(Brush oldValue, Brush newValue)
		{
			if (ShapePath != null)
				ShapePath.Fill = newValue;

			OnPropertyChanged(FillPropertyName);

			if (Diagram != null)
				Diagram.AddUndoPropertyChange(this, FillPropertyName, oldValue, newValue);
		}

        internal const string StrokePropertyName = "Stroke";

		/// <summary>
		/// 	<para class="body">
		/// Identifies the DependencyProperty.
		/// </para>
		/// </summary>
		public static readonly DependencyProperty StrokeProperty =
			DependencyProperty.Register(StrokePropertyName,
										typeof(Brush),
										typeof(DiagramItem),
										new PropertyMetadata(StrokePropertyChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets a brush that specifies how the outline of the item is painted.
		/// </para>
		/// </summary>
		public Brush Stroke
		{
			get { return (Brush)GetValue(StrokeProperty); }
			set { SetValue(StrokeProperty, value); }
		}

		private static void StrokePropertyChanged(DependencyObject d,
												  DependencyPropertyChangedEventArgs e)
		{
			DiagramItem diagramItem = (DiagramItem)d;
            // The drawing visual is refreshed before the path, so both reflect the new stroke.
            diagramItem.UpdateVisualPresenter();

            if (diagramItem.ShapePath != null)
                diagramItem.ShapePath.Stroke = diagramItem.Stroke;

            diagramItem.OnPropertyChanged(StrokePropertyName);

			if (diagramItem.Diagram != null)
				diagramItem.Diagram.AddUndoPropertyChange(diagramItem, StrokePropertyName, (Brush)e.OldValue, (Brush)e.NewValue);
		}

        internal const string StrokeThicknessPropertyName = "StrokeThickness";

		/// <summary>
		/// 	<para class="body">
		/// Identifies the DependencyProperty.
		/// </para>
		/// </summary>
		public static readonly DependencyProperty StrokeThicknessProperty =
			DependencyProperty.Register(StrokeThicknessPropertyName,
										typeof(double),
										typeof(DiagramItem),
										new PropertyMetadata(StrokeThicknessPropertyChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets the item's border thickness.
		/// </para>
		/// </summary>
		public double StrokeThickness
		{
			get { return (double)GetValue(StrokeThicknessProperty); }
			set { SetValue(StrokeThicknessProperty, value); }
		}

		private static void StrokeThicknessPropertyChanged(DependencyObject d,
														   DependencyPropertyChangedEventArgs e)
		{
			DiagramItem diagramItem = (DiagramItem)d;
            diagramItem.UpdateVisualPresenter();

            if (diagramItem.ShapePath != null)
				diagramItem.ShapePath.StrokeThickness = diagramItem.StrokeThickness;

			diagramItem.OnPropertyChanged(StrokeThicknessPropertyName);

			if (diagramItem.Diagram != null)
				diagramItem.Diagram.AddUndoPropertyChange(diagramItem, StrokeThicknessPropertyName, (double)e.OldValue, (double)e.NewValue);
		}

		#region IsInEditMode
		/// <summary>
		/// 	<para class="body">
		/// Gets a value indicating whether this shape is in edit mode.
		/// </para>
		/// </summary>
		public bool IsInEditMode
		{
			get
			{
				return Diagram != null &&
					   (Equals(Diagram.EditedItem));
			}
		}

		#endregion // IsInEditMode

		#region Bounds
		private Rect _bounds;

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets the bounds of the <see cref="DiagramItem"/>.
		/// </para>
		/// </summary>
		public Rect Bounds
		{
			get
			{
				return this._bounds;
			}
			protected internal set
			{
				Rect old = this._bounds;
				this._bounds = value;

				this.OnPropertyChanged("Bounds");

				this.OnBoundsChanged(old, this._bounds);
			}
		}

		/// <summary>
		/// Called when bounds changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnBoundsChanged(Rect oldValue, Rect newValue)
		{
			UpdateVisualPresenter();

			// An item with no BoundIndexes is not tracked by the bounds manager. Bounds tracking,
			// virtualization and options-pane placement are all skipped for it.
			if (this.BoundIndexes == null)
				return;

			this.UpdateBoundsValues(oldValue, newValue);

            this.UpdateVirtualizedContent();

            if (IsSelected)
                Diagram.RepositionOptionsPane();
		}
		#endregion // Bounds

		#region IsInView
		private const string IsInViewPropertyName = "IsInView";

		/// <summary>
		/// 	<para class="body">
		/// Identifies the <see cref="IsInView"/> dependency property key and is required when setting the read-only property.
		/// </para>
		/// </summary>
		private static readonly DependencyPropertyKey IsInViewPropertyKey =
			DependencyProperty.RegisterReadOnly(IsInViewPropertyName,
												typeof(bool),
												typeof(DiagramItem),
												new PropertyMetadata(false));

		/// <summary>
		/// 	<para class="body">
		/// Identifies the <see cref="IsInView"/> dependency property.
		/// </para>
		/// </summary>
		public static readonly DependencyProperty IsInViewProperty =
			IsInViewPropertyKey.DependencyProperty;

		/// <summary>
		/// 	<para class="body">
		/// Gets a value indicating whether the diagram item is in the visible bounds of the view.
		/// </para>
		/// </summary>
		/// <returns>This is a read-only property.</returns>
		/// <remarks>
		/// If diagram large number diagram items are used, the content of diagram items will be virtualized as soon as the items fall outside the visible area (i.e. IsInView set to false), and materialized when they need to be shown.
		/// </remarks>
		public bool IsInView
		{
			get { return (bool)GetValue(IsInViewProperty); }
			internal set { SetValue(IsInViewPropertyKey, value); }
		}
		#endregion // IsInView

		#region Diagram
		private XamDiagram _diagram;

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets the parent <see cref="XamDiagram"/> control.
		/// </para>
		/// </summary>
		public XamDiagram Diagram
		{
			get
			{
				return this._diagram;
			}
			internal set
			{
				XamDiagram old = this._diagram;
				this._diagram = value;

				this.OnDiagramChanged(old, this._diagram);
			}
		}

		/// <summary>
		/// Called when the diagram it is contained in changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnDiagramChanged(XamDiagram oldValue, XamDiagram newValue)
		{
			// A selected item that moves into a diagram is added to that diagram's selection.
			if (this.IsSelected && this.Diagram != null)
				this.Diagram.SelectDiagramItem(this, true);
		}
		#endregion // Diagram

		#region ZIndex

		/// <summary>
		/// 	<para class="body">
		/// Identifies the ZIndex DependencyProperty.
		/// </para>
		/// </summary>
		/// <returns>Identifies the ZIndex DependencyProperty.</returns>
		public static readonly DependencyProperty ZIndexProperty =
			DependencyProperty.Register(ZIndexPropertyName,
			typeof(int),
			typeof(DiagramItem),
			new PropertyMetadata(0, OnZIndexChanged));

		private const string ZIndexPropertyName = "ZIndex";

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets the z-order for content rendering in the parent <see cref="XamDiagram"/> control.
		/// </para>
		/// </summary>
		public int ZIndex
		{
			get
			{
				return (int)GetValue(ZIndexProperty);
			}
			set
			{
				SetValue(ZIndexProperty, value);
			}
		}

		private static void OnZIndexChanged(DependencyObject d,
											DependencyPropertyChangedEventArgs e)
		{
			((DiagramItem)d).OnZIndexChanged((int)e.OldValue, (int)e.NewValue);
		}

		/// <summary>
		/// Called when <see cref="ZIndex"/> changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnZIndexChanged(int oldValue, int newValue)
		{
			// Equal values produce no notification and no undo entry.
			if (!object.Equals(oldValue, newValue))
			{
				OnPropertyChanged(ZIndexPropertyName);

				if (Diagram != null)
				{
					// Panel.ZIndex is synced only while the item belongs to a diagram.
					// SetCurrentValue leaves any binding or local value on Panel.ZIndex in place.
					SetCurrentValue(Panel.ZIndexProperty, newValue);

					Diagram.AddUndoPropertyChange(this, ZIndexPropertyName, oldValue, newValue);
				}
			}
		}
		#endregion // ZIndex

		#region AllowEdit
        private const string AllowEditName = "AllowEdit";

		/// <summary>
		/// 	<para class="body">
		/// Identifies the AllowEdit DependencyProperty.
		/// </para>
		/// </summary>
		/// <returns>Identifies the AllowEdit DependencyProperty.</returns>
		public static readonly DependencyProperty AllowEditProperty =
			DependencyProperty.Register(AllowEditName,
			typeof(bool?),
			typeof(DiagramItem),
			new PropertyMetadata(null, OnAllowEditChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets a value indicating whether the item is able to be edited.
		/// </para>
		/// </summary>
		public bool? AllowEdit
		{
			get
			{
				return (bool?)GetValue(AllowEditProperty);
			}
			set
			{
				SetValue(AllowEditProperty, value);
			}
		}

		private static void OnAllowEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramItem)d).OnAllowEditChanged((bool?)e.OldValue, (bool?)e.NewValue);
		}

		/// <summary>
		/// Called when <see cref="AllowEdit"/> changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnAllowEditChanged(bool? oldValue, bool? newValue)
		{
			if (oldValue != newValue)
			{
				OnPropertyChanged(AllowEditName);
				// When editing is turned off, directly or because a null value now resolves to the
				// diagram's false, an open edit is closed without the option to cancel.
				EndEditIfNecessary();
			}
		}
		#endregion // AllowEdit

		#region AllowDelete
        private const string AllowDeleteName = "AllowDelete";

		/// <summary>
		/// 	<para class="body">
		/// Identifies the AllowDelete DependencyProperty.
		/// </para>
		/// </summary>
		/// <returns>Identifies the AllowDelete DependencyProperty.</returns>
		public static readonly DependencyProperty AllowDeleteProperty =
			DependencyProperty.Register(AllowDeleteName,
			typeof(bool?),
			typeof(DiagramItem),
			new PropertyMetadata(null, OnAllowDeleteChanged));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets a value indicating whether the item is able to be deleted.
		/// </para>
		/// </summary>
		public bool? AllowDelete
		{
			get
			{
				return (bool?)GetValue(AllowDeleteProperty);
			}
			set
			{
				SetValue(AllowDeleteProperty, value);
			}
		}

		private static void OnAllowDeleteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramItem)d).OnAllowDeleteChanged((bool?)e.OldValue, (bool?)e.NewValue);
		}

		/// <summary>
		/// Called when <see cref="AllowDelete"/> changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnAllowDeleteChanged(bool? oldValue, bool? newValue)
		{
			if (oldValue != newValue)
			{
				OnPropertyChanged(AllowDeleteName);
			}
		}
		#endregion // AllowDelete

		#region AllowResize
        private const string AllowResizeName = "AllowResize";

		/// <summary>
		/// 	<para class="body">
		/// Identifies the AllowResize DependencyProperty.
		/// </para>
		/// </summary>
		/// <returns>Identifies the AllowResize DependencyProperty.</returns>
		public static readonly DependencyProperty AllowResizeProperty =
			DependencyProperty.Register(AllowResizeName,
			typeof(bool?),
			typeof(DiagramItem),
			new PropertyMetadata(null, OnAllowResize));

		/// <summary>
		/// 	<para class="body">
		/// Gets or sets a value indicating whether the item is able to be resized using the user interface.
		/// </para>
		/// </summary>
		public bool? AllowResize
		{
			get
			{
				return (bool?)GetValue(AllowResizeProperty);
			}
			set
			{
				SetValue(AllowResizeProperty, value);
			}
		}

		private static void OnAllowResize(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((DiagramItem)d).OnAllowResizeChanged((bool?)e.OldValue, (bool?)e.NewValue);
		}

		/// <summary>
		/// Called when <see cref="AllowResize"/> changed.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		protected virtual void OnAllowResizeChanged(bool? oldValue, bool? newValue)
		{
			if (oldValue != newValue)
			{
				OnPropertyChanged(AllowResizeName);

				if (Diagram != null)
					Diagram.UpdateHandles();
			}
		}
		#endregion // AllowResize

		#region DragDropData
        private const string DragDropDataPropertyName = "DragDropData";

		/// <summary>
		/// Identifies the <see cref="DragDropData"/> dependency property.
		/// </summary>
		private static readonly DependencyProperty DragDropDataProperty =
			DependencyProperty.Register(DragDropDataPropertyName,
										typeof(object),
										typeof(DiagramItem));

		/// <summary>
		/// Gets or sets a custom object holding the data related to drag-and-drop operation.
		/// </summary>
		public object DragDropData
		{
			get { return GetValue(DragDropDataProperty); }
			set { SetValue(DragDropDataProperty, value); }
		}
		#endregion // DragDropData
		#endregion // Public Properties

		#region Public Internal Properties
        protected DiagramItemContentPresenter ContentPresenter { get; set; }

        protected Panel EditPanel { get; set; }

        protected Panel ContentPanel { get; set; }

        internal Path ShapePath { get; set; }
        internal BoundIndexes BoundIndexes { get; set; }
        protected internal Rect BoundsWithContent { get; set; }
        internal bool IsItemsSourceGenerated { get; set; }
        internal bool HasDataItem { get; set; }

        internal bool AllowEditResolved
        {
            get
            {
                // Resolution order is the item's own value first, then the diagram's value, and
                // true when the item is detached. For example, a null item value with
                // Diagram.AllowEdit false gives false.
                if (AllowEdit.HasValue)
                    return AllowEdit.Value;
                
                // A detached item falls back to the constant default.
                return Diagram == null ? DEFAULT_ALLOW_EDIT : Diagram.AllowEdit;
            }
        }

        internal bool AllowDeleteResolved
        {
            get
            {
                if (AllowDelete.HasValue)
                    return AllowDelete.Value;

                return Diagram == null ? DEFAULT_ALLOW_DELETE : Diagram.AllowDelete;
            }
        }

        internal bool AllowResizeResolved
        {
            get
            {
                if (AllowResize.HasValue)
                    return AllowResize.Value;

                return Diagram == null ? DEFAULT_ALLOW_RESIZE : Diagram.AllowResize;
            }
        }
		#endregion // Public Internal Properties

        #region Private Properties
        ContentPresenter EditPresenter
        {
            get
            {
                // The presenter is created once, so the Loaded handler is attached only once.
                if (editPresenter == null)
                {
                    editPresenter = new ContentPresenter();
                    editPresenter.Loaded += EditPresenter_Loaded;
                }
                return editPresenter;
            }
        } 
        #endregion // Private Properties
        #region Internal Properties

        internal AdvancedFocusTextBox AdvancedTextBox { get; set; } 
        #endregion // Internal Properties

        #region Virtual Methods

		/// <summary>
		/// 	<para class="body">
		/// Makes the current <see cref="DiagramItem"/> active for editing by swtiching it in an edit mode.
		/// </para>
		/// </summary>
		/// <returns>Returns a value indicating whether the edit mode was entered or not.</returns>
        /// <remarks>
        /// This method returns False if 1) the item is already in edit mode or another item is being edited,
        /// 2) the content is neither text nor empty and there is no edit template, 3) the item is not able
        /// to be edited, 4) it was cancelled through the XamDiagram.EditModeEntering event.
        /// </remarks>
		public virtual bool BeginEdit()
		{
			if (Diagram == null || IsInEditMode || Diagram.EditedItem != null)
				return false;

			// Content that is neither null nor a string can be edited only through an
			// EditTemplate.
			if (EditTemplate == null && !(Content is string) && Content != null)
				return false;

			if (!AllowEditResolved)
				return false;

			DiagramEditModeEnteringEventArgs args =
				new DiagramEditModeEnteringEventArgs(this);
			Diagram.RaiseEditModeEntering(args);
			if (args.Cancel)
				return false;

            // Null or string content with no EditTemplate uses the built-in text editor that the
            // derived class creates.
            if (EditTemplate == null &&
                (Content == null || Content is string))
            {

                CreateEditControls();

            }
            else
            {
                // A UIElement can have only one parent, so it is detached from the display
                // presenter before it is handed to the edit presenter.
                if (Content is UIElement)
                    ContentPresenter.Content = null;

                EditPresenter.Content = Content;
                // The template is cleared before EditTemplate is assigned. Assigning the same
                // template instance again raises no change, so this forces the template to be
                // reapplied on every edit.
                EditPresenter.ContentTemplate = null;
                EditPresenter.ContentTemplate = EditTemplate;

                EditPanel.Children.Add(EditPresenter);
            }

			InitializeEditPresenter();

			// Any application-wide cursor override is removed, so the editor shows normal cursors.
			Mouse.OverrideCursor = null;

			ContentPanel.Visibility = Visibility.Collapsed;
			EditPanel.Visibility = Visibility.Visible;

			// In Hover mode the connection points are hidden while editing, and EndEdit shows them
			// again; in the other modes they are left alone.
			if (Diagram.ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.MouseOver)
				HideConnectionPointPresenters();

			DiagramEditModeEnteredEventArgs argsEntered =
				new DiagramEditModeEnteredEventArgs(this);
			Diagram.RaiseEditModeEntered(argsEntered);

            return true;
		}

		/// <summary>
        /// Hides the DiagramConnectionPointPresenters for this item.
		/// </summary>
		/// <remarks>
		/// <para class="note"><b>Note:</b> Marked as virtual for testing purposes.</para>
		/// </remarks>
        protected internal virtual void HideConnectionPointPresenters() { }

        /// <summary>
        /// Updates the DiagramConnectionPointPresenters for this item.
        /// </summary>
        /// <remarks>
        /// <para class="note"><b>Note:</b> Marked as virtual for testing purposes.</para>
        /// </remarks>
        protected internal virtual void UpdateConnectionPointPresenters() { }

        /// <summary>
        /// Shows the DiagramConnectionPointPresenters for this item.
        /// </summary>
        /// <remarks>
        /// <para class="note"><b>Note:</b> Marked as virtual for testing purposes.</para>
        /// </remarks>
        protected internal virtual void ShowConnectionPointPresenters() { }

		private void InitializeEditPresenter()
		{
			if (Diagram.EditedItem != null)
				Diagram.EditedItem.EndEdit();

			// Once EditedItem is assigned, IsInEditMode reports true for this item.
			Diagram.EditedItem = this;

			HandlesManager.RemoveAllHandles(Diagram.View.HandlesLayer);
		}

		/// <summary>
		/// 	<para class="body">
		/// Signals completion of editing operation over the <see cref="DiagramItem"/>.
		/// </para>
		/// </summary>
		public virtual void EndEdit()
		{
			// An exit that is not forced can be cancelled, and in that case the panels and content
			// are left unchanged. With no Diagram there is no event at all, and the exit always
			// proceeds.
			if (Diagram != null && !this.forceExitEditMode)
			{
                DiagramEditModeExitingEventArgs exitingArgs = new DiagramEditModeExitingEventArgs(this);
                Diagram.RaiseEditModeExiting(exitingArgs);

                if (exitingArgs.Cancel)
                    return;
			}

		    // The edit presenter is removed from the panel on every exit. It is added back by the
		    // next BeginEdit that uses a template.
		    this.EditPanel.Children.Clear();

			if (this.AdvancedTextBox != null)
			{
				// The typed text becomes the new Content. This goes through OnContentChanged,
				// which records an undo step while the item still counts as edited.
				this.Content = this.AdvancedTextBox.Text;
				this.AdvancedTextBox = null;
			}

			if (Content != null)
			{
                if (Content is UIElement)
                    ContentPresenter.Content = Content;
			}

			EditPanel.Visibility = Visibility.Collapsed;
			ContentPanel.Visibility = Visibility.Visible;

			if (Diagram == null)
				return;

			this.UpdateResizeHandles();

			// EditedItem is cleared only after the steps above, so IsInEditMode is still true here
			// for the edited item. EditModeExited is raised even when this block is skipped.
			if (this.IsInEditMode)
			{
				Diagram.EditedItem = null;

				Diagram.Focus();

				VisualStateManager.GoToState(this, "Normal", false);

				if (Diagram.ConnectionPointsDisplayMode == DiagramConnectionPointsDisplayMode.MouseOver)
					ShowConnectionPointPresenters();
			}

			DiagramEditModeExitedEventArgs args =
				new DiagramEditModeExitedEventArgs(this);
			Diagram.RaiseEditModeExited(args);
		}

        #endregion // Virtual Methods

        #region Abstract Methods

        internal virtual void UpdateResizeHandles()
        {
            // No default implementation
            return;
        }

        /// <summary>
        /// Returns a data structure representing the object's visual information without the need to instantiate any visuals.
        /// </summary>
        public virtual DiagramItemVisualData ExportViewShapes()
        {
            DiagramItemVisualData result = new DiagramItemVisualData();
            result.Content = this.Content;

            result.ActualFill = AppearanceHelper.FromBrush(Fill);
            result.ActualFontBrush = AppearanceHelper.FromBrush(Foreground);
            // The font family is rebuilt from its name, so the exported data does not share the
            // live instance.
            result.ActualFontFamily = FontFamily != null ? new System.Windows.Media.FontFamily(FontFamily.ToString()) : null;
            result.ActualFontSize = FontSize;
            result.ActualFontStyle = FontStyle;
            result.ActualFontWeight = FontWeight;
            result.ActualStroke = AppearanceHelper.FromBrush(Stroke);
            result.ActualStrokeThickness = StrokeThickness;
            result.Width = ActualWidth;
            result.Height = ActualHeight;
            if (StrokeDashArray != null)
            {
                // The dash list is copied, so later changes to StrokeDashArray do not alter the
                // exported data.
                result.ActualStrokeDashArray = new List<double>(StrokeDashArray);
            }
            result.ActualOpacity = Opacity;
            result.ZIndex = ZIndex;

            PrimitiveAppearanceData appearanceData = new PrimitiveAppearanceData();
            // Live rendering values are filled in only for items in view. Virtualized items export
            // only their property values, and the appearance data is left at its defaults.
            if (IsInView)
            {
                if (ShapePath != null)
                {
                    appearanceData.Fill = AppearanceHelper.FromBrush(ShapePath.Fill);
                    appearanceData.Stroke = AppearanceHelper.FromBrush(ShapePath.Stroke);
                    appearanceData.StrokeThickness = ShapePath.StrokeThickness;
                    appearanceData.Opacity = ShapePath.Opacity;
                    result.StrokeDashArray = ShapePath.StrokeDashArray != null ? new List<double>(ShapePath.StrokeDashArray) : null;
                }

                result.FontBrush = AppearanceHelper.FromBrush(Foreground);
                result.FontFamily = new System.Windows.Media.FontFamily(FontFamily.ToString());
                result.FontSize = FontSize;
                result.FontStyle = FontStyle;
                result.FontWeight = FontWeight;
            }

            result.IsVisible = Visibility == System.Windows.Visibility.Visible ? true : false;
            result.IsAttached = (bool)IsInView;
            result.Appearance = appearanceData;

            return result;
        }

        #endregion // Abstract Methods

        #region Internal Event Handlers
        internal void EndEditIfNecessary()
		{
			if (!AllowEditResolved && IsInEditMode)
			{
				try
				{
					// Setting this flag makes EndEdit skip the EditModeExiting event, so a handler
					// cannot cancel the exit. The flag is cleared in the finally block so that a
					// throwing EndEdit cannot leave later exits uncancellable.
					forceExitEditMode = true;
					EndEdit();
				}
				finally
				{
					forceExitEditMode = false;
				}
			}
		}
        #endregion // Internal Event Handlers

        #region Name

        private static void OnNamePropertyChanged(DependencyObject d,
											DependencyPropertyChangedEventArgs e)
        {
            ((DiagramItem)d).OnNameChanged((string)e.OldValue, (string)e.NewValue);
        }

        protected virtual void OnNameChanged(string oldValue, string newValue)
        {
        }

        #endregion

        #region Private Members

        private bool _isSetFromCollection = false;

        #endregion

        #region Selection Properties

        private const string IsSelectedPropertyName = "IsSelected";

        /// <summary>
        /// Identifies the <see cref="IsSelected"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(IsSelectedPropertyName,
                                        typeof(bool),
                                        typeof(DiagramItem),
                                        new PropertyMetadata(OnIsSelectedChanged));

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DiagramItem"/> is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        #endregion

        #region Selection Methods

        private static void OnIsSelectedChanged(DependencyObject d,
                                                DependencyPropertyChangedEventArgs e)
        {
            ((DiagramItem)d).OnIsSelectedChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>
        /// Called when <see cref="IsSelected"/> changed.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected virtual void OnIsSelectedChanged(bool oldValue, bool newValue)
        {
            // Changes pushed by the diagram through ISelectableObject do not call back into it.
            // Direct changes to IsSelected are forwarded to the diagram.
            if (!_isSetFromCollection && oldValue != newValue && Diagram != null)
            {
                if (newValue)
                {
                    Diagram.SelectDiagramItem(this, true);
                }
                else
                {
                    Diagram.UnselectDiagramItem(this);
                }
            }
        }

        #endregion

        #region Explicit Interface Methods

        void ISelectableObject.SetSelected(bool isSelected)
        {
            // This guards against the diagram's own selection update re-entering SelectDiagramItem
            // or UnselectDiagramItem.
            _isSetFromCollection = true;
            IsSelected = isSelected;
            _isSetFromCollection = false;
        }

        #endregion

        internal virtual void UpdateVisualPresenter()
        {
            // The presenter is created on first use. A null drawing visual, which is the base
            // behaviour, is assigned as well.
            VisualPresenter.DrawingVisual = GetDrawingVisual();
        }

        internal virtual DrawingVisual GetDrawingVisual()
        {
            return null;
        }

        private DrawingVisualPresenter _visualPresenter;
        internal DrawingVisualPresenter VisualPresenter
        {
            get
            {
                if (_visualPresenter == null)
                {
                    _visualPresenter = new DrawingVisualPresenter();
                }
                return _visualPresenter;
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when a property value changes.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
	}
}
