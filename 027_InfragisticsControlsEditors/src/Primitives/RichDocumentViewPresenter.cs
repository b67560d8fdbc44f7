using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

using Infragistics;
using Infragistics.Controls.Menus;
using Infragistics.Controls.Primitives;
using Infragistics.Documents.RichText;
using Infragistics.Windows.Ime;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Undo;

namespace Infragistics.Controls.Editors.Primitives
{
	#region RichDocumentViewPresenter Class

	/// <summary>
	/// Class responsible for rendering a <see cref="RichDocumentView"/> instance.
	/// </summary>
	[TemplatePart(Name = TextAreaName, Type = typeof(RichDocumentViewTextArea))]
	[TemplatePart(Name = TextAreaBorderName, Type = typeof(Border))]
	[TemplatePart(Name = TextAreaHostGridName, Type = typeof(Grid))]
	[TemplatePart(Name = VerticalScrollBarAreaName, Type = typeof(RichDocumentViewScrollBarArea))]
	[TemplatePart(Name = HorizontalScrollBarAreaName, Type = typeof(RichDocumentViewScrollBarArea))]
	[TemplatePart(Name = LeftMarginAreaName, Type = typeof(RichDocumentViewMarginPanel))]
	[TemplatePart(Name = TopMarginAreaName, Type = typeof(RichDocumentViewMarginPanel))]
	[TemplatePart(Name = RightMarginAreaName, Type = typeof(RichDocumentViewMarginPanel))]
	[TemplatePart(Name = BottomMarginAreaName, Type = typeof(RichDocumentViewMarginPanel))]
	[TemplatePart(Name = TextAreaLayoutTransformerName, Type = typeof(LayoutTransformer))]
	[TemplatePart(Name = TextAreaScaleTransformName, Type = typeof(ScaleTransform))]
	public class RichDocumentViewPresenter : Control, IImeEditor
	{
		#region Constants
		private const string TextAreaName = "TextArea";
		private const string TextAreaBorderName = "TextAreaBorder";
		private const string TextAreaHostGridName = "TextAreaHostGrid";
		private const string VerticalScrollBarAreaName = "VerticalScrollBarArea";
		private const string HorizontalScrollBarAreaName = "HorizontalScrollBarArea";
		private const string LeftMarginAreaName = "LeftMarginArea";
		private const string TopMarginAreaName = "TopMarginArea";
		private const string RightMarginAreaName = "RightMarginArea";
		private const string BottomMarginAreaName = "BottomMarginArea";
		private const string TextAreaLayoutTransformerName = "TextAreaLayoutTransformer";
		private const string TextAreaScaleTransformName = "TextAreaScaleTransform";
		#endregion //Constants

		#region Member Variables
		private RichDocumentViewTextArea _textArea;
		private Border _textAreaBorder;
		private Grid _textAreaHostGrid;
		private RichDocumentViewScrollBarArea _verticalScrollBarArea;
		private RichDocumentViewScrollBarArea _horizontalScrollBarArea;
		private RichDocumentViewMarginPanel _leftMarginArea;
		private RichDocumentViewMarginPanel _topMarginArea;
		private RichDocumentViewMarginPanel _rightMarginArea;
		private RichDocumentViewMarginPanel _bottomMarginArea;

		private PropertyValueTracker _customMarginVersionTracker;
		private PropertyValueTracker _zoomLevelTracker;
        private ScaleTransform _textAreaScaleTransform;
		private LayoutTransformer _textAreaLayoutTransformer;

		private bool _hasFocus;

        private ImeEditorHelper _imeEditorHelper;
        private EditorUndoTransaction _currentCompositionTransaction;
        private CharacterSettings _pendingCharacterSettingsForComposition;
		#endregion //Member Variables

		#region Dependency Properties

			#region ScrollbarIntersectionBrush
		/// <summary>
		/// Identifies the <see cref="ScrollbarIntersectionBrush"/> dependency property
		/// </summary>
		public static readonly DependencyProperty ScrollbarIntersectionBrushProperty = DependencyPropertyUtilities.Register("ScrollbarIntersectionBrush",
			typeof(Brush), typeof(RichDocumentViewPresenter),
			DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Colors.Black), null)
			);
			#endregion //ScrollbarIntersectionBrush

			#region MarginDefinition (Attached, Read-Only)

		internal static readonly DependencyPropertyKey MarginDefinitionPropertyKey =
			DependencyPropertyUtilities.RegisterAttachedReadOnly("MarginDefinition",
				typeof(MarginBase), typeof(RichDocumentViewPresenter),
				null,
				null
			);

		internal static readonly DependencyProperty MarginDefinitionProperty = MarginDefinitionPropertyKey.DependencyProperty;

		internal static MarginBase GetMarginDefinition(DependencyObject d)
		{
			return (MarginBase)d.GetValue(RichDocumentViewPresenter.MarginDefinitionProperty);
		}
			#endregion //MarginDefinition (Attached, Read-Only)

			#region MarginPosition (Attached, Read-Only)

		internal static readonly DependencyPropertyKey MarginPositionPropertyKey =
			DependencyPropertyUtilities.RegisterAttachedReadOnly("MarginPosition",
				typeof(int), typeof(RichDocumentViewPresenter),
				0,
				null
			);

		internal static readonly DependencyProperty MarginPositionProperty = MarginPositionPropertyKey.DependencyProperty;

		internal static int GetMarginPosition(DependencyObject d)
		{
			return (int)d.GetValue(RichDocumentViewPresenter.MarginPositionProperty);
		}
			#endregion //MarginPosition (Attached, Read-Only)			

		#endregion //Dependency Properties

		#region Constructors
		static RichDocumentViewPresenter()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RichDocumentViewPresenter), new FrameworkPropertyMetadata(typeof(RichDocumentViewPresenter)));

			// To preserve legacy visuals, we need to set a default style which effectively prevents the focus visual from 
			// showing by default.
			//
			Style focusVisualStyle = new Style();
			// The empty style is sealed before it is used as shared default metadata for every
			// instance. It suppresses the focus visual.
			focusVisualStyle.Seal();
			FocusVisualStyleProperty.OverrideMetadata(
				typeof(RichDocumentViewPresenter), 
				new FrameworkPropertyMetadata(focusVisualStyle));
		}

		internal RichDocumentViewPresenter(RichDocumentView documentView)
		{
            // Both the view and its editor are required. The trackers and IME setup below read
            // from the editor.
            CoreUtilities.ValidateNotNull(documentView, "documentView");
			CoreUtilities.ValidateNotNull(documentView.RichTextEditor, "documentView.RichTextEditor");

			this.DocumentView = documentView;
            this.RichTextEditor = documentView.RichTextEditor;

			// The trackers watch the editor's properties so margin and zoom changes reach this
			// presenter without a binding.
			_customMarginVersionTracker = new PropertyValueTracker(this.RichTextEditor, DependencyPropertyUtilities.GetName(XamRichTextEditor.CustomMarginVersionProperty),
				new PropertyValueTracker.PropertyValueChangedHandler(this.OnCustomMarginVersionChanged));

			_zoomLevelTracker = new PropertyValueTracker(this.RichTextEditor, DependencyPropertyUtilities.GetName(XamRichTextEditor.ZoomLevelProperty), 
				new PropertyValueTracker.PropertyValueChangedHandler(this.OnZoomLevelChanged));

            this.UpdateImeEditorHelperStatus();

            this.BindImeAttachedPropertiesToRichTextEditor();
		}
		#endregion //Constructors

		#region Base Class Overrides

			#region ArrangeOverride
		/// <summary>
		/// Arranges the content of an element.
		/// </summary>
		/// <param name="finalSize">The final size that the element generates for its content and descendants</param>
		/// <returns>The actual size that the element uses for its content and descendants</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// Arrangement is left to the base implementation.
			return base.ArrangeOverride(finalSize);
		}
			#endregion //ArrangeOverride

			#region OnApplyTemplate
		/// <summary>
		/// Invoked when the <see cref="T:System.Windows.Controls.Control"/> has been fully instantiated from its XAML or other markup.
		/// </summary>
		/// <remarks>
		/// <para class="body">OnApplyTemplate is called after I<see cref="T:System.Windows.Controls.Template"/> has been attached to the Control. This method is the most frequently used method to get a reference to template parts and elements within your template. Use GetTemplateChild to get a reference to a template element within this method. At the time this method is called, a template element will exist within the visual tree only if you specify the template explicitly, or if you are using the default control template. If a template exists from a base class, your implementation will also be called.</para>
		/// <para class="note">When deriving from a control that implements standard ControlTemplate parts, you should write your OnApplyTemplate method in such a way that it does not interfere with derived style or template cases. In situations where the base implementation retrieves a template part, such as VisualStateManager, always check for nulls when you are processing an element from base class implementation. You might want to guard against re-processing retrieval operations on occasions when your own override is called after a derived instance is defined, which can occur after you have already retrieved the same element during processing of your base class.</para>
		/// </remarks>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Adornment generators are created before the text area is initialized with the view.
			if (this.DocumentView != null)
				this.DocumentView.CreateAdornmentGeneratorsIfNecessary();

			// required template parts....
			_textArea = this.GetTemplateChild(RichDocumentViewPresenter.TextAreaName) as RichDocumentViewTextArea;
			// Every part except the host grid is required, and a missing required part throws. The
			// grid is optional, so each use of it checks for null.
			if (_textArea == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.TextAreaName,
					typeof(RichDocumentViewTextArea).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// The text area is initialized only after the required-part check, so it is never null
			// here.
			_textArea.Initialize(this.DocumentView);

			// TextAreaBorder
			// we use this border when the scroll bars are shown to highlight the area representing the text area.
			_textAreaBorder = this.GetTemplateChild(RichDocumentViewPresenter.TextAreaBorderName) as Border;
			if (_textAreaBorder == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.TextAreaBorderName,
					typeof(System.Windows.Controls.Border).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// TextAreaHostGrid
			_textAreaHostGrid = this.GetTemplateChild(RichDocumentViewPresenter.TextAreaHostGridName) as Grid;

			// Enable clipping so the margins don't overlap the visible text area.
			//
			if (_textAreaHostGrid != null)
				_textAreaHostGrid.ClipToBounds = true;

			// We had a problem where the textarea bg would be transparent if 
			// the table visibility changed and the DeferredUpdateTextAreaBegin
			// was a bit too aggressive about clearing the area. Since it is only
			// the document that is the bg then we can just bind to that property.
			//
			Binding textAreaHostGridBackgroundBinding = new Binding();
			// The background comes from the editor's document background, so it tracks that
			// property rather than a template value.
			textAreaHostGridBackgroundBinding.Source = this.RichTextEditor;
			textAreaHostGridBackgroundBinding.Path = new PropertyPath("DocumentBackground");
			textAreaHostGridBackgroundBinding.Mode = BindingMode.OneWay;
			if (_textAreaHostGrid != null)
				_textAreaHostGrid.SetBinding(Panel.BackgroundProperty, textAreaHostGridBackgroundBinding);

			// VerticalScrollBarArea
			_verticalScrollBarArea = this.GetTemplateChild(RichDocumentViewPresenter.VerticalScrollBarAreaName) as RichDocumentViewScrollBarArea;
			if (_verticalScrollBarArea == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.VerticalScrollBarAreaName,
					typeof(RichDocumentViewScrollBarArea).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// HorizontalScrollBarArea
			_horizontalScrollBarArea = this.GetTemplateChild(RichDocumentViewPresenter.HorizontalScrollBarAreaName) as RichDocumentViewScrollBarArea;
			if (_horizontalScrollBarArea == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.HorizontalScrollBarAreaName,
					typeof(RichDocumentViewScrollBarArea).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// LeftMarginArea
			_leftMarginArea = this.GetTemplateChild(RichDocumentViewPresenter.LeftMarginAreaName) as RichDocumentViewMarginPanel;
			if (_leftMarginArea == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.LeftMarginAreaName,
					typeof(RichDocumentViewMarginPanel).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// TopMarginArea
			_topMarginArea = this.GetTemplateChild(RichDocumentViewPresenter.TopMarginAreaName) as RichDocumentViewMarginPanel;
			if (_topMarginArea == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.TopMarginAreaName,
					typeof(RichDocumentViewMarginPanel).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// RightMarginArea
			_rightMarginArea = this.GetTemplateChild(RichDocumentViewPresenter.RightMarginAreaName) as RichDocumentViewMarginPanel;
			if (_rightMarginArea == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.RightMarginAreaName,
					typeof(RichDocumentViewMarginPanel).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// BottomMarginArea
			_bottomMarginArea = this.GetTemplateChild(RichDocumentViewPresenter.BottomMarginAreaName) as RichDocumentViewMarginPanel;
			if (_bottomMarginArea == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.BottomMarginAreaName,
					typeof(RichDocumentViewMarginPanel).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// TextAreaLayoutTransform
			_textAreaLayoutTransformer = this.GetTemplateChild(RichDocumentViewPresenter.TextAreaLayoutTransformerName) as LayoutTransformer;
			if (_textAreaLayoutTransformer == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.TextAreaLayoutTransformerName,
					typeof(LayoutTransformer).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// TextAreaScaleTransform
			_textAreaScaleTransform = this.GetTemplateChild(RichDocumentViewPresenter.TextAreaScaleTransformName) as ScaleTransform;
			if (_textAreaScaleTransform == null)
				throw new InvalidOperationException(
					RichTextEditorUtilities.GetString(
					"LE_MissingTemplatePart",
					RichDocumentViewPresenter.TextAreaScaleTransformName,
					typeof(ScaleTransform).Name,
					typeof(RichDocumentViewPresenter).Name
					)
				);

			// One last background binding - i am not convinced it is necessary but is to handle when only 
			// part of the control is invalidated and refreshed and the background might show through.
			Binding presenterBackgroundBinding = new Binding();
			presenterBackgroundBinding.Source = this.RichTextEditor;
			presenterBackgroundBinding.Path = new PropertyPath("DocumentBackground");
			presenterBackgroundBinding.Mode = BindingMode.OneWay;
			// The presenter itself also takes the document background.
			this.SetBinding(Control.BackgroundProperty, presenterBackgroundBinding);

			// make sure we're sync'd up with the current zoom level
			this.SyncZoomLevel();

			this.CreateBuiltInMargins();

			this.VerifyCustomMargins();

			this.EnsureVisualStates();
		}
			#endregion //OnApplyTemplate

			#region Focus

				#region OnGotFocus
		/// <summary>
		/// Invoked when this object gains input focus.
		/// </summary>
		/// <remarks>
		/// <p class="note">When deriving from a class that represents a focusable control and overriding OnGotFocus, you should include a base.OnGotFocus call in your implementation. You can then handle the e event if needed.</p>
		/// </remarks>
		/// <param name="e">Event data for the System.Windows.RoutedEventArgs event.</param>		
		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);

			// The flag is set before the caret is updated so the caret's visibility check sees the
			// new focus state.
			this._hasFocus = true;

			// make sure the caret is visible
			RichDocumentView docView = this.DocumentView;
			if (docView != null)
				docView.Caret.UpdateVisibility();

            if (this.TextArea != null)
                // we want to update the caret
                this.TextArea.AdornmentLayersManager.InvalidateAllLayers();
		}
				#endregion //OnGotFocus

				#region OnLostFocus
		/// <summary>
		/// Invoked when this object loses input focus.
		/// </summary>
		/// <remarks>
		/// <p class="note">When deriving from a class that represents a focusable control and overriding OnLostFocus, you should include a base.OnLostFocus call in your implementation. You can then handle the e event if needed.</p>
		/// </remarks>
		/// <param name="e">Event data for the System.Windows.RoutedEventArgs event.</param>		
		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);

			// The flag is cleared before the caret update so the caret hides on focus loss.
			this._hasFocus = false;

			// update the caret visibility
			RichDocumentView docView = this.DocumentView;
			if (docView != null)
				docView.Caret.UpdateVisibility();

            if (this.TextArea != null)
                // we want to update the caret
                this.TextArea.AdornmentLayersManager.InvalidateAllLayers();
		}
				#endregion //OnLostFocus

			#endregion //Focus

			#region Keyboard

				#region OnKeyDown
		/// <summary>
		/// Is invoked when an unhandled System.Windows.Input.Keyboard.KeyDown attached event reaches an element in its route that is derived from this class.
		/// </summary>
		/// <remarks>
		/// <para class="note">When deriving from a class that represents a focusable control and overriding OnKeyDown, you should include a base.OnKeyDown call in your implementation. You can then handle the e event if needed.</para>
		/// </remarks>
		/// <param name="e">The event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (this.DocumentView != null)            
                this.DocumentView.KeyboardHandler.OnKeyDown(ref e);

			base.OnKeyDown(e);
		}
				#endregion //OnKeyDown

				#region OnKeyUp
		/// <summary>
		/// Is invoked when an unhandled System.Windows.Input.Keyboard.KeyUp attached event reaches an element in its route that is derived from this class.
		/// </summary>
		/// <remarks>
		/// <para class="note">When deriving from a class that represents a focusable control and overriding OnKeyUp, you should include a base.OnKeyUp call in your implementation. You can then handle the e event if needed.</para>
		/// </remarks>
		/// <param name="e">The event data.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (this.DocumentView != null)
                this.DocumentView.KeyboardHandler.OnKeyUp(ref e);

			base.OnKeyUp(e);
		}
				#endregion //OnKeyUp

			#endregion //Keyboard

			#region Mouse

				#region OnMouseEnter
		/// <summary>
		/// Invoked before an unhandled System.Windows.UIElement.MouseEnter event reaches an element in its route that is derived from this class.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			if (this.DocumentView != null)
                this.DocumentView.MouseHandler.OnMouseEnter(e);

			// The view sees the enter before base handling.
			base.OnMouseEnter(e);
		}
				#endregion //OnMouseEnter

				#region OnMouseLeave
		/// <summary>
		/// Called before the MouseLeave routed event occurs.
		/// </summary>
		/// <param name="e">An object that contains the event data.</param>
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			if (this.DocumentView != null)
                this.DocumentView.MouseHandler.OnMouseLeave(e);

			// The view sees the leave before base handling.
			base.OnMouseLeave(e);
		}
				#endregion //OnMouseLeave

				#region OnMouseLeftButtonDown
		/// <summary>
		/// Called before the MouseLeftButtonDown routed event occurs on the object.
		/// </summary>
		/// <param name="e">An object that contains the event data.</param>		
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			RichDocumentView docView = this.DocumentView;

			if (docView != null)
			{
                // Only a click count of exactly 2 is treated as a double click, which skips
                // activation and focusing. Single and triple clicks take the other branch.
                if (e.ClickCount == 2)
                {
                    docView.MouseHandler.OnMouseDoubleClick(e);
                }
                else
                {
                    docView.Activate();

                    // we need to ensure we have the focus so the caret is shown and the h-scrollbar thumb is active
                    ForceFocus();

                    docView.MouseHandler.OnMouseLeftButtonDown(e);
                }

				// Marking the event handled keeps ancestors from reacting to clicks the view has
				// consumed. The base handler still runs afterwards.
				e.Handled = true;
			}

			base.OnMouseLeftButtonDown(e);
		}
				#endregion //OnMouseLeftButtonDown

				#region OnMouseLeftButtonUp
		/// <summary>
		/// Called before the MouseLeftButtonUp routed event occurs on the object.
		/// </summary>
		/// <param name="e">An object that contains the event data.</param>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			if (this.DocumentView != null)
			{
				// A release is passed to the view even without a matching press.
				this.DocumentView.MouseHandler.OnMouseLeftButtonUp(e);
			}

			base.OnMouseLeftButtonUp(e);
		}
				#endregion //OnMouseLeftButtonUp

				#region OnMouseRightButtonDown
		/// <summary>
		/// Called before the MouseRightButtonDown routed event occurs on the object.
		/// </summary>
		/// <param name="e">An object that contains the event data.</param>
		protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
		{
			RichDocumentView docView = this.DocumentView;

			// The view is activated before focus so the caret belongs to this view.
			docView.Activate();

            // we need to ensure we have the focus so the caret is shown and the h-scrollbar thumb is active
            ForceFocus();

			// The view handles the press after focus has been forced.
			docView.MouseHandler.OnMouseRightButtonDown(e);

			base.OnMouseRightButtonDown(e);
		}
				#endregion //OnMouseRightButtonDown

				#region OnMouseRightButtonUp
		/// <summary>
		/// Called before the MouseRightButtonUp routed event occurs on the object.
		/// </summary>
		/// <param name="e">An object that contains the event data.</param>
		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			// The release goes straight to the view's mouse handler.
			this.DocumentView.MouseHandler.OnMouseRightButtonUp(e);

			base.OnMouseRightButtonUp(e);
		}
				#endregion //OnMouseRightButtonUp

				#region OnMouseMove
		/// <summary>
		/// Invoked before an unhandled System.Windows.UIElement.MouseMove event reaches an element in its route that is derived from this class.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.DocumentView != null)
                this.DocumentView.MouseHandler.OnMouseMove(e);

			base.OnMouseMove(e);
		}
				#endregion //OnMouseMove

				#region OnMouseWheel
		/// <summary>
		/// Called before the MouseWheel routed event occurs.
		/// </summary>
		/// <param name="e">An object that contains the event data.</param>
		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			// When the editor decides the wheel should zoom, the view's wheel handling is skipped
			// so the document does not also scroll.
			if (this.DocumentView != null &&
				false == this.RichTextEditor.ShouldZoom())
			{
				this.DocumentView.MouseHandler.OnMouseWheel(e);
			}

			base.OnMouseWheel(e);
		}
				#endregion //OnMouseWheel

			#endregion //Mouse

			#region OnTextInput
        /// <summary>
		/// Is invoked when an unhandled System.Windows.UIElement.TextInput attached event reaches an element in its route that is derived from this class.
		/// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // The view's keyboard handler sees the text before base handling.
            this.DocumentView.KeyboardHandler.OnTextInput(ref e);

            // This debug message is written after the keyboard handler has processed the text.
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   In RichDocumentViewPresenter.OnTextInput. Text = '" + e.Text + "'", ((IImeEditor)this).DebugId);

            base.OnTextInput(e);
        }
			#endregion //OnTextInput

		#endregion //Base Class Overrides

		#region Properties

			#region ScrollbarIntersectionBrush

		/// <summary>
		/// Returns or sets the brush used to fill the panel that is within the horizontal and vertical scroll bar areas.
		/// </summary>
		/// <seealso cref="ScrollbarIntersectionBrushProperty"/>
		public Brush ScrollbarIntersectionBrush
		{
			get { return (Brush)this.GetValue(RichDocumentViewPresenter.ScrollbarIntersectionBrushProperty); }
			set { this.SetValue(RichDocumentViewPresenter.ScrollbarIntersectionBrushProperty, value); }
		} 
			#endregion //ScrollbarIntersectionBrush

			#region DocumentView

		internal RichDocumentView DocumentView
		{
			get;
			private set;
		} 
			#endregion //DocumentView

			#region HasFocusResolved

		internal bool HasFocusResolved
		{
			get
			{
                // Focus counts only if this presenter holds focus and keyboard focus is also
                // within the owning editor. Focus inside the presenter while the editor has lost
                // keyboard focus yields false.
                if (_hasFocus || this.IsFocused || this.IsKeyboardFocusWithin)
                    return this.DocumentView.RichTextEditor.IsKeyboardFocusWithin;

                return false;
            }
		}			
			#endregion //HasFocusResolved

			#region HorizontalScrollBarArea

		internal RichDocumentViewScrollBarArea HorizontalScrollBarArea
		{
			get { return _horizontalScrollBarArea; }
		} 
			#endregion //HorizontalScrollBarArea

			#region RichTextEditor

		internal XamRichTextEditor RichTextEditor
		{
            get;
			private set;
		}

			#endregion //RichTextEditor

			#region TextArea

		internal RichDocumentViewTextArea TextArea
		{
			get { return _textArea; }
		} 
			#endregion //TextArea

			#region TextAreaHostGrid

		internal Grid TextAreaHostGrid
		{
			get { return _textAreaHostGrid; }
		} 
			#endregion //TextAreaHostGrid

			#region VerticalScrollBarArea

		internal RichDocumentViewScrollBarArea VerticalScrollBarArea
		{
			get { return _verticalScrollBarArea; }
		} 	
			#endregion //VerticalScrollBarArea	
		
		#endregion //Properties

		#region Methods

			#region Internal Methods

				#region EnsureVisualStates
		/// <summary>
		/// This runs at the end of each template application.
		/// </summary>
		internal void EnsureVisualStates()
		{
		}
				#endregion //EnsureVisualStates

				#region ForceFocus
		internal void ForceFocus()
		{
			// Focus() moves logical focus and Keyboard.Focus asks for keyboard focus directly, so
			// the caret and scroll bars see the presenter as focused.
			this.Focus();
			Keyboard.Focus(this);
		}
				#endregion //ForceFocus

                #region ForceImeCompositionEnd
        internal void ForceImeCompositionEnd()
        {
            // A composition is completed only when a helper exists and the view reports one in
            // progress. The false argument is passed to CompleteComposition.
            if (_imeEditorHelper != null && this.DocumentView.ImeEditorHelperState.IsInComposition)
            {
                _imeEditorHelper.CompleteComposition(false);
            }
        }
                #endregion //ForceImeCompositionEnd

				#region GetMarginAreaHeight
		internal double GetMarginAreaHeight(RichDocumentViewMarginLocation marginLocation)
		{
			switch (marginLocation)
			{
				case RichDocumentViewMarginLocation.Left:
					// The value is the panel's last arranged height.
					return _leftMarginArea.ActualHeight;
				case RichDocumentViewMarginLocation.Top:
					return _topMarginArea.ActualHeight;
				case RichDocumentViewMarginLocation.Right:
					return _rightMarginArea.ActualHeight;
				case RichDocumentViewMarginLocation.Bottom:
					return _bottomMarginArea.ActualHeight;
				// An unrecognized location reports a size of zero.
				default:
					break;
			}

			return 0;
		}
				#endregion //GetMarginAreaHeight
				
				#region GetMarginAreaWidth
		internal double GetMarginAreaWidth(RichDocumentViewMarginLocation marginLocation)
		{
			switch (marginLocation)
			{
				case RichDocumentViewMarginLocation.Left:
					// The value is the panel's last arranged width.
					return _leftMarginArea.ActualWidth;
				case RichDocumentViewMarginLocation.Top:
					return _topMarginArea.ActualWidth;
				case RichDocumentViewMarginLocation.Right:
					return _rightMarginArea.ActualWidth;
				case RichDocumentViewMarginLocation.Bottom:
					return _bottomMarginArea.ActualWidth;
				default:
					break;
			}

			return 0;
		}
				#endregion //GetMarginAreaWidth

				#region OnDocumentReadOnlyStatusChange

		internal void OnDocumentReadOnlyStatusChange()
		{
			// The IME helper is re-evaluated when the document's read-only status changes.
			this.UpdateImeEditorHelperStatus();
        }

				#endregion //OnDocumentReadOnlyStatusChange

				#region OnCursorChanged

		internal void OnCursorChanged(Cursor newCursor)
		{
			// The cursor is set on the border as well as on the presenter, so the border shows the
			// same cursor.
			this.Cursor = newCursor;

			if (_textAreaBorder != null)
				_textAreaBorder.Cursor = newCursor;
		}
				#endregion //OnCursorChanged

                #region OnImeStateChanged
        internal void OnImeStateChanged()
        {
            // The IME helper is re-evaluated when the IME state changes.
            this.UpdateImeEditorHelperStatus();
        }
                #endregion //OnImeStateChanged

				#region RemoveAllMarginPresenters
		internal void RemoveAllMarginPresenters()
		{
			// Built-in margin presenters are removed along with custom ones.
			this.RemoveMarginPresentersFromMarginPanel(_leftMarginArea, true);
			this.RemoveMarginPresentersFromMarginPanel(_topMarginArea, true);
			this.RemoveMarginPresentersFromMarginPanel(_rightMarginArea, true);
			this.RemoveMarginPresentersFromMarginPanel(_bottomMarginArea, true);
		}

				#endregion //RemoveAllMarginPresenters

			#endregion //Internal Methods

			#region Private Methods

				#region AddMarginToPanel

		/// <summary>
		/// Adds a margin presenter to the panel corresponding to the margin type.
		/// </summary>
		private void AddMarginToPanel(MarginBase margin, FrameworkElement marginPresenter)
		{
			// The margin definition is attached before the presenter is added. Sorting and removal
			// find margins only through this attached value.
			marginPresenter.SetValue(RichDocumentViewPresenter.MarginDefinitionPropertyKey, margin);

			// A margin with an unrecognized location is never added to any panel.
			switch (margin.Location)
			{
				case RichDocumentViewMarginLocation.Left:
					_leftMarginArea.Children.Add(marginPresenter);
					break;
				case RichDocumentViewMarginLocation.Top:
					_topMarginArea.Children.Add(marginPresenter);
					break;
				case RichDocumentViewMarginLocation.Right:
					_rightMarginArea.Children.Add(marginPresenter);
					break;
				case RichDocumentViewMarginLocation.Bottom:
					_bottomMarginArea.Children.Add(marginPresenter);
					break;
				default:
					break;
			}
		}

				#endregion //AddMarginToPanel

				#region BindBuiltInMarginVisibility

		/// <summary>
		/// Binds the visibility of a builtin margin to a builtin margin visibility property on the <see cref="XamRichTextEditor"/>.
		/// </summary>
		/// <param name="marginPresenter"></param>
		/// <param name="property"></param>
		private void BindBuiltInMarginVisibility(FrameworkElement marginPresenter, DependencyProperty property)
		{
			// The binding path is the name of the given editor property, so the margin shows or
			// hides with that property.
			Binding b = new Binding(DependencyPropertyUtilities.GetName(property));
			b.Source = this.RichTextEditor;
			b.Mode = BindingMode.OneWay;
			marginPresenter.SetBinding(FrameworkElement.VisibilityProperty, b);
		}

				#endregion //BindBuiltInMarginVisibility

                #region BindImeAttachedPropertiesToRichTextEditor
        /// <summary>
        /// The input language and preferred IME state flow one way from the editor to this
        /// presenter. This presenter is the element that receives keyboard focus, and these
        /// bindings make it use the editor's IME settings.
        /// </summary>
        private void BindImeAttachedPropertiesToRichTextEditor()
        {
            Binding b = new Binding();
            b.Path = new PropertyPath(InputLanguageManager.InputLanguageProperty);
            b.Source = this.DocumentView.RichTextEditor;
            b.Mode = BindingMode.OneWay;
            this.SetBinding(InputLanguageManager.InputLanguageProperty, b);

            b = new Binding();
            // The preferred IME state follows the editor as well.
            b.Path = new PropertyPath(InputMethod.PreferredImeStateProperty);
            b.Source = this.DocumentView.RichTextEditor;
            b.Mode = BindingMode.OneWay;
            this.SetBinding(InputMethod.PreferredImeStateProperty, b);
        }
                #endregion //BindImeAttachedPropertiesToRichTextEditor

				#region CreateBuiltInMargins

		/// <summary>
		/// Lazily creates the builtin margins supported by the document view.
		/// </summary>
		private void CreateBuiltInMargins()
		{
			RichDocumentView docView = this.DocumentView;

			if (docView != null)
			{
				// A presenter is created for each built-in margin on every template application.
				foreach (MarginBase margin in docView.BuiltInMargins)
				{
					FrameworkElement marginPresenter = margin.CreatePresenter(this.DocumentView);
					this.AddMarginToPanel(margin, marginPresenter);
				}
			}

			// Iterate over the margin presenters in each margin panel and set the margin's index 
			this.SortAllMarginPositions();
		}
				#endregion //CreateBuiltInMargins

                #region GetIsImeEnabledOnControl
        private bool GetIsImeEnabledOnControl()
        {
            // The IME counts as enabled only when input-method suspension is off and the input
            // method is explicitly enabled on the editor.
            return InputMethod.GetIsInputMethodSuspended(this.RichTextEditor) == false && InputMethod.GetIsInputMethodEnabled(this.RichTextEditor) == true;
        }
                #endregion //GetIsImeEnabledOnControl

                #region GetPreferredCompositionWindowRect

        [System.Security.SecuritySafeCritical]
        private Rect GetPreferredCompositionWindowRect()
        {
            // Not going bigger than 100 mostly to make sure that if the composition window positioning is
            // affected we don't end up potentially blocking any visible text in the present for previewing.
            //
            Point loc = this.RichTextEditor.Caret.PixelLocation;
            Point point = new Point(loc.X, loc.Y);
            Rect result = new Rect(point.X, point.Y, 100, 100);

            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            Visual visual2 = presentationSource.RootVisual;
            // When there is no root visual, the rectangle is returned in caret coordinates without
            // any transform.
            if (visual2 != null)
            {
                Point topLeft = this.TransformToAncestor(visual2).Transform(new Point(result.Left, result.Top));
                result = new Rect(topLeft.X, topLeft.Y, result.Width, result.Height);
                Matrix matrix = presentationSource.CompositionTarget.TransformToDevice;
                result.Transform(matrix);
                
                return result;
            }
            else
            {
                return result;
            }
        }

                #endregion //GetPreferredCompositionWindowRect

                #region GetTransformedRectFromTextAreaPoints
        [System.Security.SecuritySafeCritical]
        private Rect GetTransformedRectFromTextAreaPoints(Point topLeft, Point bottomRight, Rect defaultRect)
        {
            Rect result = defaultRect;

            if (_textAreaScaleTransform != null)
            {
                // IME caret IME location X/Y should take zooming into account...
                topLeft.X = topLeft.X * _textAreaScaleTransform.ScaleX;
                topLeft.Y = topLeft.Y * _textAreaScaleTransform.ScaleY;
                bottomRight.X = bottomRight.X * _textAreaScaleTransform.ScaleX;
                bottomRight.Y = bottomRight.Y * _textAreaScaleTransform.ScaleY;
            }

            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            // With no presentation source, for example when the presenter is not in a window, the
            // default rectangle is returned unchanged.
            if (presentationSource != null)
            {
                Visual visual2 = presentationSource.RootVisual;
                if (visual2 != null)
                {
                    GeneralTransform transform = this.TransformToAncestor(visual2);
                    
                    // The points are taken to root-visual coordinates and then to device pixels,
                    // which is what the IME window positioning works in. With a 1.5 device scale,
                    // (60, 30) plus any ancestor offset is multiplied by 1.5 again.
                    transform.TryTransform(topLeft, out topLeft);
                    transform.TryTransform(bottomRight, out bottomRight);

                    HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
                    // The device transform comes from the hosting window's composition target.
                    topLeft = hwndSource.CompositionTarget.TransformToDevice.Transform(topLeft);
                    bottomRight = hwndSource.CompositionTarget.TransformToDevice.Transform(bottomRight);
                    
                    result.X = topLeft.X;
                    result.Y = topLeft.Y;
                    // The result is never smaller than 100 by 30 device pixels. A narrow
                    // composition still excludes a usable area from the candidate window.
                    result.Width = Math.Max(100, bottomRight.X - topLeft.X);
                    result.Height = Math.Max(30, bottomRight.Y - topLeft.Y);
                }
            }

            return result;
        }
                #endregion //GetTransformedRectFromTextAreaPoints

				#region OnCustomMarginVersionChanged
		/// <summary>
		/// Invoked when the <see cref="XamRichTextEditor.CustomMarginVersion"/> is changed.
		/// </summary>
		private void OnCustomMarginVersionChanged()
		{
			// The check runs again on every margin version change.
			this.VerifyCustomMargins();
		}

				#endregion //OnCustomMarginVersionChanged

				#region OnZoomLevelChanged
		/// <summary>
		/// Invoked when the <see cref="XamRichTextEditor.ZoomLevel"/> is changed.
		/// </summary>
		private void OnZoomLevelChanged()
		{
			// Zoom changes are applied through the scale transform.
			this.SyncZoomLevel();
		}

				#endregion //OnZoomLevelChanged

				#region RemoveMarginPresentersFromMarginPanel

		private void RemoveMarginPresentersFromMarginPanel(RichDocumentViewMarginPanel marginPanel, bool includeBuiltInMarginPresenters)
		{
			if (marginPanel == null)
				return;

			// The collection is modified in place during the loop.
			UIElementCollection children = marginPanel.Children;

			// The loop runs backwards because RemoveAt shifts the later children down. A forward
			// loop would skip the child after each removal.
			for (int i = children.Count - 1; i > -1; i--)
			{
				UIElement child = children[i];

				// Children without a margin definition are never removed here.
				MarginBase marginBase = GetMarginDefinition(child);

				// legacy margin presenters don't have attached property values
				if (marginBase != null)
				{
					// Custom margins are always removed. Built-in margins are removed only when
					// includeBuiltInMarginPresenters is true.
					if (marginBase.IsBuiltInMargin == false || includeBuiltInMarginPresenters)
					{
						// The margin is told its presenter is being discarded before the presenter
						// leaves the panel.
						marginBase.OnPresenterDiscarded(child as FrameworkElement);

						children.RemoveAt(i);
					}
				}
			}
		}

				#endregion //RemoveMarginPresentersFromMarginPanel

				#region SortAllMarginPositions

		private void SortAllMarginPositions()
		{
			// Each location is sorted on its own, so positions restart at zero in every panel.
			this.SortMarginPositionsInLocation(_leftMarginArea);
			this.SortMarginPositionsInLocation(_topMarginArea);
			this.SortMarginPositionsInLocation(_rightMarginArea);
			this.SortMarginPositionsInLocation(_bottomMarginArea);
		}

				#endregion //SortAllMarginPositions

				#region SortMarginPositionsInLocation

		private void SortMarginPositionsInLocation(RichDocumentViewMarginPanel marginPanel)
		{
			UIElementCollection children = marginPanel.Children;
			// The count is read once. Children are not added or removed during the sort.
			int count = children.Count;
			// Capacity is the child count, which is the upper bound on the number of margins to
			// sort.
			List<ISupportPositioning> marginsToSort = new List<ISupportPositioning>(count);
			
			// This is set by the sorter.
			bool allMarginPositionsAreUnchanged;

			for (int i = 0; i < count; i++)
			{
				// Only children with a margin definition take part in the sort.
				MarginBase marginBase = GetMarginDefinition(children[i]);

				// legacy margin presenters don't have attached property values
				if (marginBase != null)
					marginsToSort.Add(marginBase);
			}

			// The sort still goes ahead when the positioning info is inconsistent. The problem is
			// only logged as a debugger error.
			PositionSorter.Sort(marginsToSort, out allMarginPositionsAreUnchanged);

			if (allMarginPositionsAreUnchanged == false)
			{
				// The log text comes from resource strings.
				RichTextEditorUtilities.LogDebuggerError(TraceLevel.Error,
					RichTextEditorUtilities.GetString("DBG_LayoutCategory"),
					RichTextEditorUtilities.GetString("DBG_InvalidISupportPositioningInfo")
				);
			}

			for (int i = 0; i < count; i++)
			{
				MarginBase marginBase = GetMarginDefinition(children[i]);

				// A child's position is its index in the sorted list. A child without a margin
				// definition gets IndexOf(null), which is -1.
				int position = marginsToSort.IndexOf(marginBase);

				FrameworkElement child = children[i] as FrameworkElement;
				// The position is written through the read-only key, so only this class sets it.
				child.SetValue(RichDocumentViewPresenter.MarginPositionPropertyKey, position);
			}
		}

				#endregion //SortMarginPositionsInLocation

				#region SyncZoomLevel

		private void SyncZoomLevel()
		{
			// Zoom is uniform: X and Y always get the same resolved zoom level.
			if (_textAreaScaleTransform == null)
				return;

			_textAreaScaleTransform.ScaleX = this.RichTextEditor.ZoomLevelResolved;
			_textAreaScaleTransform.ScaleY = this.RichTextEditor.ZoomLevelResolved;
		}

				#endregion //SyncZoomLevel

                #region UpdateImeEditorHelperStatus
        /// <summary>
        /// This is re-evaluated at construction, on read-only changes and on IME state changes, so
        /// the helper follows both conditions.
        /// </summary>
        private void UpdateImeEditorHelperStatus()
        {
            bool isImeEnabled = this.GetIsImeEnabledOnControl();
            // The resolved read-only state is read from the editor.
            bool isReadOnly = this.RichTextEditor.IsReadOnlyResolved;

            // An IME helper exists only while the IME is enabled on the editor and the editor is
            // not read-only. Otherwise the helper is disposed and released.
            if (isImeEnabled && !isReadOnly)
            {
                if (_imeEditorHelper == null)
                {
                    // A single helper is reused while the conditions hold.
                    _imeEditorHelper = new ImeEditorHelper(this);
                }
            }
            else if (_imeEditorHelper != null)
            {
                // Disposing before clearing the reference releases the IME hooks the helper holds.
                _imeEditorHelper.Dispose();
                _imeEditorHelper = null;
            }
        }
                #endregion //UpdateImeEditorHelperStatus
				
				#region VerifyCustomMargins

		/// <summary>
		/// This runs on template application and on every custom margin version change.
		/// </summary>
		private void VerifyCustomMargins()
		{

		} 

				#endregion //VerifyCustomMargins

			#endregion //Private Methods

		#endregion //Methods

        #region IImeEditor Members

		string IImeEditor.DebugId
		{
			// This identifier only labels IME debug messages.
			get { return "XamRichTextEditor"; }
		}

		FrameworkElement IImeEditor.EditorElement
		{
			// This presenter itself is the element the IME works with.
			get { return this; }
		}

        ImeMessageHookMode IImeEditor.ImeMessageHookMode
        {
            // The IME message hook is attached automatically whenever this element gets keyboard
            // focus.
            get { return ImeMessageHookMode.ImeMessageHookModeAutomaticOnKeyboardFocus; }
        }

        ImeEditorHelperState IImeEditor.ImeEditorHelperState
        {
            // The composition state is owned by the view, so it survives template changes.
            get { return this.DocumentView.ImeEditorHelperState; }
        }

        Rect IImeEditor.PreferredCompositionWindowRect
        {
            get
            {
                // The rectangle is computed on every read from the current caret position.
                return this.GetPreferredCompositionWindowRect();
            }
        }

        int IImeEditor.SelectionLength
        {
            // Selection offsets are reported in document offsets, the same units DeleteRange and
            // InsertText receive.
            get { return this.DocumentView.Selection.Length; }
        }

        int IImeEditor.SelectionStart
        {
            // The start comes straight from the view's selection.
            get { return this.DocumentView.Selection.Start; }
        }

        int IImeEditor.SelectionEnd
        {
            // The end comes straight from the view's selection.
            get { return this.DocumentView.Selection.End; }
        }

        void IImeEditor.DeleteRange(int start, int length)
        {
            RichDocumentView docView = this.DocumentView;
            // The range covers length characters from start.
            DocumentSpan range = new DocumentSpan(start, length);
            // The start offset is bound to the current document version.
            VersionedDocumentOffset offset = new VersionedDocumentOffset(docView.Document, start);
                
            // A delete is a replace with an empty string. It carries the composition's pending
            // settings so the formatting at that spot is handed on to the text the IME inserts
            // next.
            RichTextEditorUtilities.ReplaceTextHelper(docView, docView.Document, offset, "", range, _pendingCharacterSettingsForComposition, null);

            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.DeleteRange Start= '" + start.ToString() + "', Length='" + length.ToString() + "'", ((IImeEditor)this).DebugId);
        }

        void IImeEditor.EnsureCaretIsVisible()
        {
            // The caret check is deferred until after the next layout pass.
            this.DocumentView.VerifyLineWithCaretIsFullyInViewAfterNextLayout();

            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.EnsureCaretIsVisible", ((IImeEditor)this).DebugId);
        }

        Rect IImeEditor.GetCandidateWindowExclusionRect(int compositionStartOffset, int compositionEndOffset)
        {
            RichDocumentView docView = this.DocumentView;

            // Not going bigger than 30 mostly to make sure that we don't exclude too much from the candidate window volume.
            //
            Rect defaultCandidateWindowExclusionRect = new Rect(new Size(100, 30));

            // ensure the offsets are valid
            compositionStartOffset = RichTextEditorUtilities.EnsureOffsetIsValid(compositionStartOffset, docView.Document);
            compositionEndOffset = RichTextEditorUtilities.EnsureOffsetIsValid(compositionEndOffset, docView.Document);

            Point? topLeftResult = docView.TextAreaPointFromDocumentOffset(compositionStartOffset, false);
            // If no point exists for the composition start, the default 100 by 30 rectangle at the
            // origin is returned. It is returned without any zoom or screen transform.
            if (!topLeftResult.HasValue)    // If we can't get the corresponding point for the composition start, we can't position the candidate window
            {
                return defaultCandidateWindowExclusionRect;
            }

            Point topLeft = topLeftResult.Value;

            // The text-area point is shifted by the horizontal scroll offset and clamped at zero.
            // This keeps a composition that starts in scrolled-off text from giving a negative X.
            // For example, X 40 with offset 60 gives 0.
            topLeft.X = Math.Max(0, topLeft.X - docView.HorizontalViewOffset);

            // This value is replaced in both branches below.
            Point bottomRight = defaultCandidateWindowExclusionRect.BottomRight;

            // The caret layout is requested at the composition end offset.
            CaretLayoutInfo? caretInfo = docView.GetCaretLayoutInfo(compositionEndOffset, null, default(LayoutManagerBase.CaretContext));

            // The bottom-right corner is the end caret's top-left plus the caret height, so the
            // rectangle covers the full line height of the composed text. If no caret layout is
            // available, it falls back to the default corner at (100, 30).
            if (caretInfo.HasValue)
            {
                // The corner X is the end caret's left edge.
                bottomRight = new Point(
                    caretInfo.Value.OverallTopLeftCaretPoint.X, 
                    caretInfo.Value.OverallTopLeftCaretPoint.Y + caretInfo.Value.CaretHeight);
            }
            else
            {
                bottomRight = defaultCandidateWindowExclusionRect.BottomRight;
            }
            // This is the same scroll shift and zero clamp as for the top-left corner.
            bottomRight.X = Math.Max(0, bottomRight.X - docView.HorizontalViewOffset);

            // The final rectangle includes zoom, the position within the window and device
            // scaling.
            return this.GetTransformedRectFromTextAreaPoints(topLeft, bottomRight, defaultCandidateWindowExclusionRect);
        }

        void IImeEditor.InsertText(int offset, string text, bool advanceCaret, ImeClauseAdornmentStyle adornmentStyle)
        {
            RichDocumentView docView = this.DocumentView;
            // The insertion point is bound to the current document version. It is used only when
            // the insert does not go through the keyboard handler.
            VersionedDocumentOffset insertionPoint = new VersionedDocumentOffset(docView.Document, offset);
            // The overriding settings are built once per insert and are never stored back into the
            // pending composition settings.
            CharacterSettings overridingSettings;

            // Use the settings currently in effect merged with any settings that were in effect before the user deleted...
            overridingSettings = Utilities.MergeThreeLazy(null, docView.Selection.PendingCharacterSettings, _pendingCharacterSettingsForComposition)
                             ?? new CharacterSettings();

            // The adornment style only overrides the underline type. For any style not listed, the
            // underline from the merged settings is kept as is.
            switch (adornmentStyle)
            {
                case ImeClauseAdornmentStyle.DottedLine:
                    overridingSettings.UnderlineType = UnderlineType.Dotted;
                    break;
                case ImeClauseAdornmentStyle.SolidLine:
                    overridingSettings.UnderlineType = UnderlineType.Single;
                    break;
                case ImeClauseAdornmentStyle.SolidThickLine:
                    overridingSettings.UnderlineType = UnderlineType.Thick;
                    break;
                case ImeClauseAdornmentStyle.WavyLine:
                    overridingSettings.UnderlineType = UnderlineType.Wavy;
                    break;
            }

            // An insert at the selection start goes through the keyboard handler, the same path as
            // typed text. An insert at any other offset is written straight into the document at
            // that offset.
            if (offset == docView.Selection.Start)
            {
                // The keyboard handler receives the overriding settings along with the text.
                docView.KeyboardHandler.OnTextInput(text, overridingSettings);
            }
            else
            {
                RichTextEditorUtilities.InsertTextHelper(docView, docView.Document, insertionPoint, text, overridingSettings, true, null);
            }

            // The advanceCaret argument appears only in this debug message.
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.InsertText Offset= '" + offset.ToString() + "', Text='" + text +
                                    ", Style: '" + Enum.GetName(typeof (ImeClauseAdornmentStyle), adornmentStyle) + "', AdvanceCaret='" + advanceCaret.ToString() + 
                                    "'", ((IImeEditor)this).DebugId);
        }

        void IImeEditor.OnCompositionStarting()
        {
            RichDocumentView docView = this.DocumentView;
            // The transaction and undo manager belong to the current document.
            RichTextDocument document = docView.Document;

            // The transaction records the caret offset at the moment composition starts. A
            // rollback or undo can then return the caret to where typing began.
            _currentCompositionTransaction = new EditorUndoTransaction(document, docView, docView.Caret.DocumentOffset);

            // No composition settings are gathered when the selection has no pending settings.
            CharacterSettings characterSettings = docView.Selection.PendingCharacterSettings;

            if (characterSettings != null)
            {
                // The target is created lazily and kept for the whole composition. It is cleared
                // only in OnCompositionEnding, so settings merged here persist across every
                // InsertText and DeleteRange call in that composition.
                if (_pendingCharacterSettingsForComposition == null)
                    _pendingCharacterSettingsForComposition = new CharacterSettings();

                CharacterSettings settingsInEffectBeforeLastBackspace = docView.KeyboardHandler.CharacterSettingsInEffectBeforeLastBackspace;
                CharacterSettings settingsInEffectBeforeLastParagraphInsert = docView.KeyboardHandler.CharacterSettingsInEffectBeforeLastParagraphInsert;

                // Settings saved before the last backspace take precedence over those saved before
                // the last paragraph insert. At most one of the two is merged in.
                if (settingsInEffectBeforeLastBackspace != null)
                {
                    // FontSettings will actually be null if only the bold / italics / others were in effect and font settings were not changed.  Even though
                    // the bold, etc. settings are part of FontSettings, they are actually duplicated in CharacterSettings so pendingCharacterSettings will only get
                    // what's in FontSettings at the character level.  You could actually use FontSettings at the character level as a short cut if you've confirmed
                    // there's at least 1 character at that level.
                    //
                    Utilities.MergeThreeLazy(_pendingCharacterSettingsForComposition, settingsInEffectBeforeLastBackspace, null);
                }
                else if (settingsInEffectBeforeLastParagraphInsert != null)
                {
                    Utilities.MergeThreeLazy(_pendingCharacterSettingsForComposition, settingsInEffectBeforeLastParagraphInsert, null);
                }

                // This is applied after the saved settings are merged. Any non-null property in
                // the selection's pending settings therefore overrides the same property restored
                // from before the backspace or paragraph insert.
                this.ApplyCharacterSettings(characterSettings, _pendingCharacterSettingsForComposition);
            }

            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.OnCompositionStarting - Starting Transaction'", ((IImeEditor)this).DebugId);

            // The transaction opens only after the composition settings are gathered. Every insert
            // and delete the IME makes until OnCompositionEnding then falls into this one undo
            // unit, so a discarded composition can be rolled back as a whole.
            document.UndoManager.StartTransaction(_currentCompositionTransaction);
        }

        /// <summary>
        /// Only properties that are non-null in the source are copied. A null in the source leaves
        /// the target's existing value in place, so this works as an overlay rather than a
        /// replacement.
        /// </summary>
        private void ApplyCharacterSettings(CharacterSettings source, CharacterSettings target)
        {
            if (source.Bold != null)
            {
                if (source.Bold != target.Bold)
                    target.Bold = source.Bold;
            }
            
            if (source.Italics != null)
            {
                if (source.Italics != target.Italics)
                    target.Italics = source.Italics;
            }

            if (source.UnderlineType != null)
            {
                if (source.UnderlineType != target.UnderlineType)
                    target.UnderlineType = source.UnderlineType;
            }

            // Underline type is copied on the same terms as above.
            if (source.UnderlineType != null)
            {
                if (source.UnderlineType != target.UnderlineType)
                    target.UnderlineType = source.UnderlineType;
            }

            if (source.StrikeThrough != null)
            {
                if (source.StrikeThrough != target.StrikeThrough)
                    target.StrikeThrough = source.StrikeThrough;
            }

            if (source.DoubleStrikeThrough != null)
            {
                if (source.DoubleStrikeThrough != target.DoubleStrikeThrough)
                    target.DoubleStrikeThrough = source.DoubleStrikeThrough;
            }

            if (source.FontSize != null)
            {
                if (source.FontSize != target.FontSize)
                    target.FontSize = source.FontSize;
            }

            if (source.FontSettings != null)
            {
                if (source.FontSettings != target.FontSettings)
                    target.FontSettings = source.FontSettings;
            }

            if (source.Color != null)
            {
                if (source.Color != target.Color)
                    target.Color = source.Color;
            }

            if (source.UnderlineColor != null)
            {
                if (source.UnderlineColor != target.UnderlineColor)
                    target.UnderlineColor = source.UnderlineColor;
            }

            if (source.HighlightColor != null)
            {
                if (source.HighlightColor != target.HighlightColor)
                    target.HighlightColor = source.HighlightColor;
            }
        }

        void IImeEditor.OnCompositionEnding(bool compositionDiscarded)
        {
            // Both fields are cleared whether the transaction was committed, rolled back or
            // already closed. The next composition then starts with no leftover settings or
            // transaction.
            if (_currentCompositionTransaction != null)
            {
                // A transaction that was already closed is neither committed nor rolled back
                // again. Its reference is still dropped.
                if (!_currentCompositionTransaction.IsClosed)
                {
                    // A discarded composition rolls back every text change made since
                    // OnCompositionStarting. A completed one commits them as a single undo step.
                    if (compositionDiscarded == true)
                    {
                        ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.OnCompositionEnding - Rolling Back Transaction'", ((IImeEditor)this).DebugId);
                        _currentCompositionTransaction.Rollback();
                    }
                    else
                    {
                        ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.OnCompositionEnding - Committing Transaction'", ((IImeEditor)this).DebugId);
                        _currentCompositionTransaction.Commit();
                    }
                }

                // Later IME callbacks with no open composition use null pending settings.
                _currentCompositionTransaction = null;
                _pendingCharacterSettingsForComposition = null;
            }           
        }

        Tuple<int, int> IImeEditor.SetSelection(int start, int length)
        {
            Selection selection = this.DocumentView.Selection;
            // The selection end is start plus length. The returned pair is read back from the
            // selection rather than echoed from the arguments.
            selection.SetRange(start, start + length);

            // This debug message records the requested range, not the resulting one.
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.SetSelection Start= '" + start.ToString() + "', Length='" + length.ToString() + "'", ((IImeEditor)this).DebugId);

            return new Tuple<int,int>(selection.Start, selection.Length); 
        }

        #endregion
    }
	#endregion //RichDocumentViewPresenter
}
