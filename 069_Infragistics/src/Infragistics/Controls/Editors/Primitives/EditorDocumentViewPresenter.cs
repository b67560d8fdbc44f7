/*
 * Hosts a document view inside a templated WPF control and connects it to the surrounding syntax
 * editor. The constructor stores the view and its editor, watches the editor's custom-margin
 * version and zoom level, and creates an IME helper when IME input is allowed and the document is
 * writable. OnApplyTemplate resolves the named template parts and throws if a required one is
 * missing. It then initializes the text area, applies the zoom, and fills the four margin panels
 * with built-in and custom margin presenters in sorted order. Keyboard, text and mouse input is
 * passed to the view's handlers when the view is an EditorDocumentView. The IImeEditor members
 * turn IME requests into document edits, selection changes and screen rectangles, and wrap each
 * composition in one undo transaction that is opened when the composition starts and closed when
 * it ends.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;

using Infragistics.Controls.Primitives;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;
using Infragistics.Windows;
using Infragistics.Windows.Internal;
using System.Windows.Interop;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.Ime;

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>
    /// The core text presenter which hosts a <see cref="DocumentView"/> inside of a <see cref="XamSyntaxEditor"/>.
    /// </summary>
    [TemplatePart(Name = TextAreaName, Type = typeof(EditorDocumentViewTextArea))]
    [TemplatePart(Name = TextAreaHostGridName, Type = typeof(Grid))]
    [TemplatePart(Name = VerticalScrollBarAreaName, Type = typeof(EditorDocumentViewScrollBarArea))]
    [TemplatePart(Name = HorizontalScrollBarAreaName, Type = typeof(EditorDocumentViewScrollBarArea))]
    [TemplatePart(Name = LeftMarginAreaName, Type = typeof(EditorDocumentViewMarginPanel))]
    [TemplatePart(Name = TopMarginAreaName, Type = typeof(EditorDocumentViewMarginPanel))]
    [TemplatePart(Name = RightMarginAreaName, Type = typeof(EditorDocumentViewMarginPanel))]
    [TemplatePart(Name = BottomMarginAreaName, Type = typeof(EditorDocumentViewMarginPanel))]
    [TemplatePart(Name = TextAreaLayoutTransformerName, Type = typeof(LayoutTransformer))]
    [TemplatePart(Name = TextAreaScaleTransformName, Type = typeof(ScaleTransform))]
    public class EditorDocumentViewPresenter : Control, IImeEditor
    {
        #region Private members

        // Template part names.
        private const string TextAreaName = "TextArea";
        /// <summary>
        /// These names must match the x:Name values in the control template; OnApplyTemplate and
        /// the TemplatePart attributes both use them to find each part.
        /// </summary>
        private const string TextAreaHostGridName = "TextAreaHostGrid";
        private const string VerticalScrollBarAreaName = "VerticalScrollBarArea";
        private const string HorizontalScrollBarAreaName = "HorizontalScrollBarArea";
        private const string LeftMarginAreaName = "LeftMarginArea";
        private const string TopMarginAreaName = "TopMarginArea";
        private const string RightMarginAreaName = "RightMarginArea";
        private const string BottomMarginAreaName = "BottomMarginArea";
        private const string TextAreaLayoutTransformerName = "TextAreaLayoutTransformer";
        private const string TextAreaScaleTransformName = "TextAreaScaleTransform";

        // Template parts.
        private EditorDocumentViewTextArea _textArea;
        /// <summary>
        /// The host grid is the only part OnApplyTemplate accepts as missing; every other part
        /// field is non-null once the template has been applied, but all of them are null before
        /// that, and the margin accessors below read them without a check.
        /// </summary>
        private Grid _textAreaHostGrid;
        private EditorDocumentViewScrollBarArea _verticalScrollBarArea;
        private EditorDocumentViewScrollBarArea _horizontalScrollBarArea;
        private EditorDocumentViewMarginPanel _leftMarginArea;
        private EditorDocumentViewMarginPanel _topMarginArea;
        private EditorDocumentViewMarginPanel _rightMarginArea;
        private EditorDocumentViewMarginPanel _bottomMarginArea;

        // Trackers.
        private PropertyValueTracker _customMarginVersionTracker;
        /// <summary>
        /// Both trackers are created in the constructor and call OnCustomMarginVersionChanged or
        /// OnZoomLevelChanged when the matching editor property changes, which rebuilds custom
        /// margins or rescales the text area.
        /// </summary>
        private PropertyValueTracker _zoomLevelTracker;

        // Layout/Transform related.
        private ScaleTransform _textAreaScaleTransform;
        private LayoutTransformer _textAreaLayoutTransformer;
        /// <summary>
        /// Set by OnGotFocus and cleared by OnLostFocus; it is one of three inputs HasFocusResolved
        /// ORs together.
        /// </summary>
        private bool _hasFocus;

        // Views/Display
        private ImeEditorHelper _imeEditorHelper;
        /// <summary>
        /// Non-null only between OnCompositionStarting and OnCompositionEnding, so every edit an
        /// IME composition makes lands in one undo transaction.
        /// </summary>
        private EditorUndoTransaction _currentCompositionTransaction;
        /// <summary>
        /// Holds Environment.TickCount, a signed millisecond count that wraps to negative values
        /// after long system uptime.
        /// </summary>
        private int _lastGotFocusTickCount;

        #endregion Private members

        #region Constructor (internal)
        /// <summary>
        /// The view must already belong to an editor, because the trackers and IME bindings set up
        /// here read from that editor.
        /// </summary>
        internal EditorDocumentViewPresenter(DocumentViewBase documentView)
        {
            CoreUtilities.ValidateNotNull(documentView, "documentView");
            // Checking the editor up front matters because the trackers and the IME bindings below
            // use it as their source.
            CoreUtilities.ValidateNotNull(documentView.SyntaxEditor, "documentView.SyntaxEditor");

            this.DocumentView = documentView;
            this.SyntaxEditor = documentView.SyntaxEditor;

            _customMarginVersionTracker = new PropertyValueTracker(this.SyntaxEditor,
                DependencyPropertyUtilities.GetName(XamSyntaxEditor.CustomMarginVersionProperty),
                new PropertyValueTracker.PropertyValueChangedHandler(this.OnCustomMarginVersionChanged));

            _zoomLevelTracker = new PropertyValueTracker(this.SyntaxEditor,
                DependencyPropertyUtilities.GetName(XamSyntaxEditor.ZoomLevelProperty),
                new PropertyValueTracker.PropertyValueChangedHandler(this.OnZoomLevelChanged));

            // This must follow the DocumentView assignment, because it reads
            // DocumentView.Document.IsReadOnly to decide whether to create the IME helper.
            this.UpdateImeEditorHelperStatus();
            // The editor's input language and preferred IME state flow one-way onto this
            // presenter.
            this.BindImeAttachedPropertiesToSyntaxEditor();
        }
        #endregion //Constructor (internal)

        //----------------------------------------------------------------------------------------------------------------------
        #region Internal properties

        /// <summary>
        /// Gets the <see cref="DocumentViewBase"/> that this presenter is rendering.
        /// </summary>
        internal DocumentViewBase DocumentView { get; private set; }

        /// <summary>
        /// Returns true if this <see cref="EditorDocumentViewPresenter"/> or the <see cref="XamSyntaxEditor"/> control inside it has logical focus.
        /// </summary>
        internal bool HasFocusResolved
        {
            get
            {
                // Editor keyboard focus is required in every case. For example, if _hasFocus is
                // still true but keyboard focus has moved to a control outside the editor, the
                // result is false.
                return (_hasFocus || IsFocused || IsKeyboardFocusWithin) &&
                        DocumentView.SyntaxEditor.IsKeyboardFocusWithin;
            }
        }

        /// <summary>
        /// Gets an int indicating the last tick count when focus has been set on this view. This is reset at the end of every edit operation.
        /// </summary>
        internal int LastGotFocusTickCount
        {
            get
            {
                // Updated only in OnGotFocus and never cleared here.
                return _lastGotFocusTickCount;
            }
        }

        internal EditorDocumentViewScrollBarArea HorizontalScrollBarArea
        {
            // Null until OnApplyTemplate has run.
            get { return _horizontalScrollBarArea; }
        }

        /// <summary>
        /// Gets the associated <see cref="XamSyntaxEditor"/> for this view.
        /// </summary>
        internal XamSyntaxEditor SyntaxEditor { get; private set; }

        internal EditorDocumentViewTextArea TextArea
        {
            // Null until OnApplyTemplate has run, after which it has been initialized with
            // DocumentView.
            get { return _textArea; }
        }

        internal EditorDocumentViewScrollBarArea VerticalScrollBarArea
        {
            // Null until OnApplyTemplate has run.
            get { return _verticalScrollBarArea; }
        }
        #endregion Internal properties

        #region Attached Properties

        #region MarginDefinition

        /// <summary>
        /// Read-only attached property that tags each margin presenter element with the MarginBase
        /// it shows. The key is internal, so only this assembly can set it. AddMarginToPanel sets
        /// it, and removal and sorting read it back.
        /// </summary>
        internal static readonly DependencyPropertyKey MarginDefinitionPropertyKey =
            DependencyPropertyUtilities.RegisterAttachedReadOnly("MarginDefinition",
                typeof(MarginBase),
                typeof(EditorDocumentViewPresenter),
                null, null);

        /// <summary>
        /// Public read side of the key above, used by GetMarginDefinition.
        /// </summary>
        internal static readonly DependencyProperty MarginDefinitionProperty = MarginDefinitionPropertyKey.DependencyProperty;

        #region Property Accessors
        /// <summary>
        /// Returns null for elements that were never tagged by AddMarginToPanel.
        /// </summary>
        internal static MarginBase GetMarginDefinition(DependencyObject d)
        {
            return (MarginBase)d.GetValue(MarginDefinitionProperty);
        }
        #endregion // Property Accessors

        #endregion // MarginDefinition

        #region MarginPosition

        /// <summary>
        /// Read-only attached property holding a presenter's index in the sorted margin order of
        /// its panel. It defaults to 0 until SortMarginPositionsInLocation writes it.
        /// </summary>
        internal static readonly DependencyPropertyKey MarginPositionPropertyKey =
            DependencyPropertyUtilities.RegisterAttachedReadOnly("MarginPosition",
                typeof(int),
                typeof(EditorDocumentViewPresenter),
                0, null);

        internal static readonly DependencyProperty MarginPositionProperty = MarginPositionPropertyKey.DependencyProperty;

        #region Property Accessors
        /// <summary>
        /// Returns -1 for children that had no margin definition at the last sort, and 0 for
        /// children never sorted.
        /// </summary>
        internal static int GetMarginPosition(DependencyObject d)
        {
            return (int)d.GetValue(MarginPositionProperty);
        }
        #endregion // Property Accessors

        #endregion // MarginPosition

        #endregion //Attached Properties

        #region Constructor (static)
        /// <summary>
        /// Registers per-type metadata once, for every instance of this control.
        /// </summary>
        static EditorDocumentViewPresenter()
        {
            // Makes the control look up its default template by its own type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EditorDocumentViewPresenter), new FrameworkPropertyMetadata(typeof(EditorDocumentViewPresenter)));

            // An empty style replaces the default focus rectangle, so no focus visual is drawn
            // around the presenter.
            Style defaultVisualStyle = new Style();

            // The style is sealed so that one instance can be shared as the metadata default by
            // every presenter.
            defaultVisualStyle.Seal();
            
            // The override applies only to this type and to types derived from it.
            FrameworkElement.FocusVisualStyleProperty.OverrideMetadata(typeof(EditorDocumentViewPresenter), new FrameworkPropertyMetadata(defaultVisualStyle));
        }
		#endregion //Constructor (static)

        //----------------------------------------------------------------------------------------------------------------------
        #region Protected

        #region ArrangeOverride

        /// <summary>
        /// Called to position child elements when the control is rendered.
        /// </summary>
        /// <param name="finalSize">The size of this element.</param>
        /// <returns>The actual area used by the control.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Set the background of the presenter to that of the syntax editor, so a drag/drop adorner can be rendered.
            Background = SyntaxEditor.Background;

            // The background is copied again on every arrange pass, so a later change to the
            // editor's background shows up at the next arrange.
            return base.ArrangeOverride(finalSize);
        }
        #endregion //ArrangeOverride

        #region OnApplyTemplate
        /// <summary>
        /// Invoked when the visual template of the element has been generated.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Adornment generators are created before the parts are resolved, because adornments
            // may have been registered before a document view existed.
            base.OnApplyTemplate();

            // This will create the adormnent generators for the adornments which may have been added before we 
            // actually have a document view.
            if (DocumentView != null)
                DocumentView.CreateAdornmentGeneratorsIfNecessary();

            // The text area is required, and it is initialized with the view as soon as it is
            // found.
            _textArea = GetTemplateChild(TextAreaName) as EditorDocumentViewTextArea;

            // Verify template parts.
            if (_textArea == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    TextAreaName, typeof(EditorDocumentViewTextArea).Name, typeof(EditorDocumentViewPresenter).Name));
            // Runs only after the null check above, so Initialize always receives a resolved text
            // area.
            this._textArea.Initialize(this.DocumentView);

            // This part is optional; when it is absent, nothing is clipped here.
            _textAreaHostGrid = GetTemplateChild(TextAreaHostGridName) as Grid;

            // Always clip to bounds.
            if (_textAreaHostGrid != null)
            {
                // Clipping cuts off text-area content that is larger than the grid, for example
                // when zoomed in, at the grid's edges.
                _textAreaHostGrid.ClipToBounds = true;
            }

            // Each required part below follows the same pattern: look it up by name and, if it is
            // absent or of the wrong type, throw InvalidOperationException with a localized
            // message that names the part, its expected type and this presenter type.
            _verticalScrollBarArea = GetTemplateChild(VerticalScrollBarAreaName) as EditorDocumentViewScrollBarArea;
            if (_verticalScrollBarArea == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    VerticalScrollBarAreaName, typeof(EditorDocumentViewScrollBarArea).Name, typeof(EditorDocumentViewPresenter).Name));

            // Required; the HorizontalScrollBarArea property exposes it.
            _horizontalScrollBarArea = GetTemplateChild(HorizontalScrollBarAreaName) as EditorDocumentViewScrollBarArea;
            if (_horizontalScrollBarArea == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    HorizontalScrollBarAreaName, typeof(EditorDocumentViewScrollBarArea).Name, typeof(EditorDocumentViewPresenter).Name));

            // The four margin panels are required, because AddMarginToPanel, the removal methods
            // and GetMarginAreaWidth/Height use them without null checks.
            _leftMarginArea = GetTemplateChild(LeftMarginAreaName) as EditorDocumentViewMarginPanel;
            if (_leftMarginArea == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    LeftMarginAreaName, typeof(EditorDocumentViewMarginPanel).Name, typeof(EditorDocumentViewPresenter).Name));

            _topMarginArea = GetTemplateChild(TopMarginAreaName) as EditorDocumentViewMarginPanel;
            if (_topMarginArea == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    TopMarginAreaName, typeof(EditorDocumentViewMarginPanel).Name, typeof(EditorDocumentViewPresenter).Name));

            _rightMarginArea = GetTemplateChild(RightMarginAreaName) as EditorDocumentViewMarginPanel;
            if (_rightMarginArea == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    RightMarginAreaName, typeof(EditorDocumentViewMarginPanel).Name, typeof(EditorDocumentViewPresenter).Name));

            _bottomMarginArea = GetTemplateChild(BottomMarginAreaName) as EditorDocumentViewMarginPanel;
            if (_bottomMarginArea == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    BottomMarginAreaName, typeof(EditorDocumentViewMarginPanel).Name, typeof(EditorDocumentViewPresenter).Name));

            // Required, because SyncZoomLevel calls ApplyLayoutTransform on it without a null
            // check.
            _textAreaLayoutTransformer = GetTemplateChild(TextAreaLayoutTransformerName) as LayoutTransformer;
            if (_textAreaLayoutTransformer == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    TextAreaLayoutTransformerName, typeof(LayoutTransformer).Name, typeof(EditorDocumentViewPresenter).Name));

            // Required, because SyncZoomLevel writes ScaleX and ScaleY on it directly.
            _textAreaScaleTransform = GetTemplateChild(TextAreaScaleTransformName) as ScaleTransform;
            if (_textAreaScaleTransform == null)
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString(
                    "LE_MissingTemplatePart",
                    TextAreaScaleTransformName, typeof(ScaleTransform).Name, typeof(EditorDocumentViewPresenter).Name));

            // Setup any relevent values.
            this.SyncZoomLevel();
            // Order matters: zoom sync needs the transforms resolved above, and margin creation
            // needs all four panels. Built-in presenters are added before custom ones, and each of
            // the two calls sorts all panels.
            this.CreateBuiltInMargins();

            // Removes any non-built-in presenters first, then adds one new presenter for each
            // custom margin on the editor.
            this.VerifyCustomMargins();
            // Called as the last setup step and has no body.
            this.EnsureVisualStates();
        }
        #endregion //OnApplyTemplate

        #region OnGotFocus
        /// <summary>
        /// Invoked whenever the control receives the Keyboard Focus
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // Called before the local state changes, so base class handling runs first.
            base.OnGotFocus(e);

            // Records when focus arrived, using Environment.TickCount milliseconds.
            _lastGotFocusTickCount = Environment.TickCount;

            // Feeds HasFocusResolved; it is set before the caret visibility update below.
            _hasFocus = true;
            // The caret exists only on an EditorDocumentView; for other view types, no caret
            // update is made.
            var view = this.DocumentView as EditorDocumentView;

            if (view != null)
                view.Caret.UpdateVisibility();

            // force a refresh when the focus changes so all layers can update
            if (this.TextArea != null)
                this.TextArea.AdornmentLayersManager.InvalidateAllLayers();
        }
        #endregion //OnGotFocus

        #region OnKeyDown
        /// <summary>
        /// Invoked whenever an unhandled <see cref="Keyboard.KeyDownEvent"/> reaches this element in its route.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The args are passed by reference, so the keyboard handler may replace them, and base
            // handling then receives whatever e refers to afterwards.
            if (this.DocumentView is EditorDocumentView)
                ((EditorDocumentView)this.DocumentView).KeyboardHandler.OnKeyDown(ref e);

            base.OnKeyDown(e);
        }
        #endregion //OnKeyDown

        #region OnLostFocus

        /// <summary>
        /// Invoked whenever logical focus moves away from this element.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Base handling runs first, then focus state is cleared and the caret and adornment
            // layers are refreshed, mirroring OnGotFocus.
            base.OnLostFocus(e);

            // Clearing this makes HasFocusResolved rely only on IsFocused and
            // IsKeyboardFocusWithin.
            _hasFocus = false;
            var view = this.DocumentView as EditorDocumentView;

            // Caret visibility is updated only for an EditorDocumentView.
            if (view != null)
                view.Caret.UpdateVisibility();

            // force a refresh when the focus changes so all layers can update
            if (this.TextArea != null)
                this.TextArea.AdornmentLayersManager.InvalidateAllLayers();
        }

        #endregion //OnLostFocus

        #region OnMouseEnter
        /// <summary>
        /// Called when this element fires the Mouse Enter event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Forwarded only when the view is an EditorDocumentView; base handling runs in every
            // case.
            if (this.DocumentView is EditorDocumentView)
                ((EditorDocumentView)this.DocumentView).MouseHandler.OnMouseEnter(e);

            base.OnMouseEnter(e);
        }
        #endregion //OnMouseEnter

        #region OnMouseLeave
        /// <summary>
        /// Invoked whenever an unhandled Control.<see cref="Control.MouseLeaveEvent"/> event reaches this class in its route
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Same forwarding pattern as OnMouseEnter.
            if (this.DocumentView is EditorDocumentView)
                ((EditorDocumentView)this.DocumentView).MouseHandler.OnMouseLeave(e);

            base.OnMouseLeave(e);
        }
        #endregion //OnMouseLeave

        #region OnMouseLeftButtonDown
        /// <summary>
        /// Invoked whenever an unhandled Control.<see cref="Control.MouseLeftButtonDownEvent"/> event reaches this class in its route.
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // For any view other than an EditorDocumentView, the press is neither handled nor
            // forwarded and only base handling runs.
            EditorDocumentView view = this.DocumentView as EditorDocumentView;
            if (view != null)
            {
                // Only a ClickCount of exactly 2 is treated as a double-click, which skips
                // activation and focus. A triple click arrives with ClickCount 3 and takes the
                // else branch as an ordinary press.
                if (e.ClickCount == 2)
                {
                    view.MouseHandler.OnMouseDoubleClick(e);
                }
                else
                {
                    // Make the view active 
                    view.Activate();

                    this.Focus();
                    Keyboard.Focus(this);
                    // The false argument is passed unchanged to the view's mouse handler.
                    view.MouseHandler.OnMouseLeftButtonDown(e, false);
                }

                // Marking the event handled stops ancestors from treating it as unhandled; base
                // handling is still called below.
                e.Handled = true;
            }

            base.OnMouseLeftButtonDown(e);
        }

        #endregion //OnMouseLeftButtonDown

        #region OnMouseLeftButtonUp
        /// <summary>
        /// Invoked whenever an unhandled Control.<see cref="Control.MouseLeftButtonUpEvent"/> event reaches this class in its route.
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Same forwarding pattern as the other mouse events.
            if (this.DocumentView is EditorDocumentView)
                ((EditorDocumentView)this.DocumentView).MouseHandler.OnMouseLeftButtonUp(e);

            base.OnMouseLeftButtonUp(e);
        }
        #endregion //OnMouseLeftButtonUp

        #region OnMouseMove
        /// <summary>
        /// Called when this element fires the Mouse Move event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Same forwarding pattern as the other mouse events.
            if (this.DocumentView is EditorDocumentView)
                ((EditorDocumentView)this.DocumentView).MouseHandler.OnMouseMove(e);

            base.OnMouseMove(e);
        }
        #endregion OnMouseMove

        #region OnMouseWheel
        /// <summary>
        /// Invoked when an unhandled <see cref="Mouse.MouseWheelEvent"/> attached event reaches an element in its route that is derived from this class. 
        /// Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="MouseWheelEventArgs"/> that contains the event data. 
        /// This event data reports details about the mouse wheel event and the handler state.</param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // When the editor reports ShouldZoom, the wheel is not passed to the view's mouse
            // handler, so the view does not scroll on that turn.
            if (this.DocumentView is EditorDocumentView && !this.SyntaxEditor.ShouldZoom())
                ((EditorDocumentView)this.DocumentView).MouseHandler.OnMouseWheel(e);

            base.OnMouseWheel(e);
        }
        #endregion //OnMouseWheel

        #region OnTextInput
        /// <summary>
        /// Raises the <see cref="TextCompositionManager.TextInputEvent"/> attached event.
        /// Forwards the keyboard input to our TextInputted routine. This is called by the TextCompositionManager.
        /// </summary>
        /// <param name="e">The <see cref="TextCompositionEventArgs"/> that contains the event data.</param>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // Passed by reference like OnKeyDown, so base handling receives any replacement args.
            if (this.DocumentView is EditorDocumentView)
                ((EditorDocumentView)this.DocumentView).KeyboardHandler.OnTextInput(ref e);

            base.OnTextInput(e);
        }
        #endregion //OnTextInput

        #endregion //Protected

        //----------------------------------------------------------------------------------------------------------------------
        #region Internal methods

        internal void ForceImeCompositionEnd()
        {
            // Acts only when a helper exists and the view's IME state reports an active
            // composition. The direct cast assumes the view is an EditorDocumentView.
            if (_imeEditorHelper != null && ((EditorDocumentView)this.DocumentView).ImeEditorHelperState.IsInComposition)
                _imeEditorHelper.CompleteComposition(false);
        }

        /// <summary>
        /// Gets the height of the current margin area for the specified location.
        /// </summary>
        /// <param name="marginLocation">The specific margin area to retrieve.</param>
        /// <returns>The height of the margin area.</returns>
        internal double GetMarginAreaHeight(EditorDocumentViewMarginLocation marginLocation)
        {
            // Returns ActualHeight, which is 0 before the panel has been laid out. A location
            // outside the four handled values returns 0.
            switch (marginLocation)
            {
                case EditorDocumentViewMarginLocation.Left:
                    return _leftMarginArea.ActualHeight;
                case EditorDocumentViewMarginLocation.Top:
                    return _topMarginArea.ActualHeight;
                case EditorDocumentViewMarginLocation.Right:
                    return _rightMarginArea.ActualHeight;
                case EditorDocumentViewMarginLocation.Bottom:
                    return _bottomMarginArea.ActualHeight;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the width of the current margin area for the specified location.
        /// </summary>
        /// <param name="marginLocation">The specific margin area to retrieve.</param>
        /// <returns>The width of the margin area.</returns>
        internal double GetMarginAreaWidth(EditorDocumentViewMarginLocation marginLocation)
        {
            // Returns ActualWidth, which is 0 before layout. A location outside the four handled
            // values returns 0.
            switch (marginLocation)
            {
                case EditorDocumentViewMarginLocation.Left:
                    return _leftMarginArea.ActualWidth;
                case EditorDocumentViewMarginLocation.Top:
                    return _topMarginArea.ActualWidth;
                case EditorDocumentViewMarginLocation.Right:
                    return _rightMarginArea.ActualWidth;
                case EditorDocumentViewMarginLocation.Bottom:
                    return _bottomMarginArea.ActualWidth;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A change to the document's read-only state can create or dispose the IME helper.
        /// </summary>
        internal void OnDocumentReadOnlyStatusChange()
        {
            this.UpdateImeEditorHelperStatus();
        }

        /// <summary>
        /// Re-evaluates the editor's IME enabled and suspended flags to create or dispose the
        /// helper.
        /// </summary>
        internal void OnImeStateChanged()
        {
            this.UpdateImeEditorHelperStatus();
        }

        /// <summary>
        /// Disposes the IME helper and clears the field. A later UpdateImeEditorHelperStatus call
        /// can create a new one.
        /// </summary>
        internal void OnUnloaded()
        {
            if (_imeEditorHelper != null)
            {
                _imeEditorHelper.Dispose();
                _imeEditorHelper = null;
            }
        }

        /// <summary>
        /// Unlike VerifyCustomMargins, this removes built-in presenters too, and each removed
        /// presenter's margin is notified through OnPresenterDiscarded.
        /// </summary>
        internal void RemoveAllMarginPresenters()
        {
            this.RemoveMarginPresentersFromMarginPanel(_leftMarginArea, true);
            this.RemoveMarginPresentersFromMarginPanel(_topMarginArea, true);
            this.RemoveMarginPresentersFromMarginPanel(_rightMarginArea, true);
            this.RemoveMarginPresentersFromMarginPanel(_bottomMarginArea, true);
        }
        #endregion //Internal methods

        //----------------------------------------------------------------------------------------------------------------------
        #region Private methods

        private void AddMarginToPanel(MarginBase margin, FrameworkElement marginPresenter)
        {
            // The presenter is tagged before it is placed, so removal and sorting can map it back
            // to its margin.
            marginPresenter.SetValue(MarginDefinitionPropertyKey, margin);

            // A location outside the four handled values leaves the presenter tagged but not added
            // to any panel.
            switch (margin.Location)
            {
                case EditorDocumentViewMarginLocation.Left:
                    this._leftMarginArea.Children.Add(marginPresenter);
                    break;

                case EditorDocumentViewMarginLocation.Top:
                    this._topMarginArea.Children.Add(marginPresenter);
                    break;
                case EditorDocumentViewMarginLocation.Right:
                    this._rightMarginArea.Children.Add(marginPresenter);
                    break;
                case EditorDocumentViewMarginLocation.Bottom:
                    this._bottomMarginArea.Children.Add(marginPresenter);
                    break;
            }
        }

        /// <summary>
        /// Binds the presenter's Visibility one-way to the named editor property. For example,
        /// setting LineNumberMarginVisibility to Collapsed on the editor collapses the line-number
        /// presenter.
        /// </summary>
        private void BindBuiltInMarginVisibility(FrameworkElement marginPresenter, DependencyProperty property)
        {
            Binding binding = new Binding(DependencyPropertyUtilities.GetName(property));
            binding.Source = this.SyntaxEditor;
            binding.Mode = BindingMode.OneWay;
            marginPresenter.SetBinding(UIElement.VisibilityProperty, binding);
        }

        /// <summary>
        /// Both bindings are one-way from the editor, so input-language and preferred IME settings
        /// made on the editor also take effect on this presenter.
        /// </summary>
        private void BindImeAttachedPropertiesToSyntaxEditor()
        {
            Binding binding = new Binding();
            binding.Path = new PropertyPath(InputLanguageManager.InputLanguageProperty);
            binding.Source = this.DocumentView.SyntaxEditor;
            binding.Mode = BindingMode.OneWay;
            this.SetBinding(InputLanguageManager.InputLanguageProperty, binding);

            binding = new Binding();
            binding.Path = new PropertyPath(InputMethod.PreferredImeStateProperty);
            binding.Source = this.DocumentView.SyntaxEditor;
            binding.Mode = BindingMode.OneWay;
            this.SetBinding(InputMethod.PreferredImeStateProperty, binding);
        }

        /// <summary>
        /// Built-in margins exist only on an EditorDocumentView; the sort below runs either way.
        /// </summary>
        private void CreateBuiltInMargins()
        {
            EditorDocumentView docView = this.DocumentView as EditorDocumentView;
            if (docView != null)
            {
                foreach (MarginBase margin in docView.BuiltInMargins)
                {
                    // Each built-in margin gets a new presenter every time this runs.
                    FrameworkElement marginPresenter = margin.CreatePresenter(this.DocumentView);

                    // Only line-number and ruler margins get their visibility bound to editor
                    // properties.
                    if (margin is LineNumberMargin)
                        this.BindBuiltInMarginVisibility(marginPresenter, XamSyntaxEditor.LineNumberMarginVisibilityProperty);

                    if (margin is RulerMargin)
                        this.BindBuiltInMarginVisibility(marginPresenter, XamSyntaxEditor.RulerMarginVisibilityProperty);

                    this.AddMarginToPanel(margin, marginPresenter);
                }
            }

            // Assigns MarginPosition to every child of the four panels.
            this.SortAllMarginPositions();
        }

        /// <summary>
        /// Called at the end of OnApplyTemplate.
        /// </summary>
        private void EnsureVisualStates()
        {
        }

        private bool GetIsImeEnabledOnControl()
        {
            // Both flags are read from the editor rather than from this presenter. IME counts as
            // enabled only when it is not suspended and it is enabled.
            return (!InputMethod.GetIsInputMethodSuspended(this.SyntaxEditor) &&
                     InputMethod.GetIsInputMethodEnabled(this.SyntaxEditor));
        }

        /// <summary>
        /// The IME composition window rectangle is built from the caret, with a default size of 100
        /// by 100.
        /// </summary>
        [SecuritySafeCritical]
        private Rect GetPreferredCompositionWindowRect()
        {
            // We no longer need to do coordinate conversion for the IME composition window because it is no longer handled as child window

            Point caretPoint = this.SyntaxEditor.Caret.PixelLocation;
            // The caret's pixel location is treated as relative to this presenter, since it is
            // transformed upward from this element below.
            Point caretTopLeft = new Point(caretPoint.X, caretPoint.Y);

            // Default composition window in device unit.
            Rect rect = new Rect(caretTopLeft.X, caretTopLeft.Y, 100, 100);

            // Get root visual.
            var source = PresentationSource.FromVisual(this);
            // FromVisual gives null when this element is not connected to a presentation source.
            // The root is then treated as null and the default rectangle is returned.
            Visual root = source != null ? source.RootVisual : null;

            // Without a presentation source or root visual, the untransformed rectangle is
            // returned.
            if (null != root)
            {
                // Root-relative 
                Point rcCaret = this.TransformToAncestor(root).Transform(new Point(rect.Left, rect.Top));
                // Only the top-left corner is moved into root coordinates; the size is carried
                // over unchanged.
                rect = new Rect(rcCaret.X, rcCaret.Y, rect.Width, rect.Height);

                // Root-relative -> Pixel.
                Matrix m = source.CompositionTarget.TransformToDevice;
                // The device matrix scales both position and size. At a 1.5 device scale, a root
                // point of (20, 40) becomes (30, 60) and the size becomes 150 by 150.
                rect.Transform(m);

                return rect;
            }
            else
            {
                // Return default.
                return rect;
            }
        }

        /// <summary>
        /// Maps two presenter-relative corner points to device pixels. When no presentation source
        /// or root visual exists, defaultRect is returned unchanged.
        /// </summary>
        [SecuritySafeCritical]
        private Rect GetTransformedRectFromTextAreaPoints(Point topLeft, Point bottomRight, Rect defaultRect)
        {
            var windowRect = defaultRect;
            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null)
            {
                Visual root = source.RootVisual;
                if (root != null)
                {
                    // One ancestor transform is applied to both corners, so they stay in the same
                    // space.
                    var transform = this.TransformToAncestor(root);
                    transform.TryTransform(topLeft, out topLeft);
                    transform.TryTransform(bottomRight, out bottomRight);
                    // The device transform is read from the window source.
                    HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
                    topLeft = hwndSource.CompositionTarget.TransformToDevice.Transform(topLeft);
                    bottomRight = hwndSource.CompositionTarget.TransformToDevice.Transform(bottomRight);
                    windowRect.X = topLeft.X;
                    windowRect.Y = topLeft.Y;
                    // The width is at least 100 and the height at least 30. For example, corners
                    // (10,10) and (50,30) at 96 DPI give width 40, raised to 100, and height 20,
                    // raised to 30.
                    windowRect.Width = Math.Max(100, bottomRight.X - topLeft.X);
                    windowRect.Height = Math.Max(30, bottomRight.Y - topLeft.Y);
                }
            }
            return windowRect;
        }

        /// <summary>
        /// Called by the margin version tracker whenever the editor's custom margin version
        /// changes.
        /// </summary>
        private void OnCustomMarginVersionChanged()
        {
            this.VerifyCustomMargins();
        }

        /// <summary>
        /// Called by the zoom tracker whenever the editor's zoom level changes.
        /// </summary>
        private void OnZoomLevelChanged()
        {
            this.SyncZoomLevel();
        }

        /// <summary>
        /// Iterates from the last child down, so RemoveAt does not shift children that have not
        /// been visited yet.
        /// </summary>
        private void RemoveMarginPresentersFromMarginPanel(EditorDocumentViewMarginPanel marginPanel, bool includeBuiltInMarginPresenters)
        {
            UIElementCollection children = marginPanel.Children;
            for (int i = children.Count - 1; i > -1; i--)
            {
                UIElement child = children[i];
                // Every child is expected to carry a margin definition set by AddMarginToPanel.
                MarginBase margin = GetMarginDefinition(child);

                // Built-in presenters are kept unless the flag is true. The margin is told its
                // presenter is discarded before the element leaves the panel.
                if (!margin.IsBuiltInMargin || includeBuiltInMarginPresenters)
                {
                    margin.OnPresenterDiscarded(child as FrameworkElement);
                    children.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Each panel is sorted on its own, so positions are only comparable within one location.
        /// </summary>
        private void SortAllMarginPositions()
        {
            this.SortMarginPositionsInLocation(_leftMarginArea);
            this.SortMarginPositionsInLocation(_topMarginArea);
            this.SortMarginPositionsInLocation(_rightMarginArea);
            this.SortMarginPositionsInLocation(_bottomMarginArea);
        }

        /// <summary>
        /// Collects the tagged margins, sorts them with PositionSorter, then writes each child's
        /// index in the sorted list to MarginPosition. For example, if children A, B, C sort to B,
        /// A, C, then A gets 1, B gets 0 and C gets 2.
        /// </summary>
        private void SortMarginPositionsInLocation(EditorDocumentViewMarginPanel marginPanel)
        {
            UIElementCollection List = marginPanel.Children;
            int count = List.Count;

            // The list is sized from the child count; untagged children are skipped.
            List<ISupportPositioning> positionableList = new List<ISupportPositioning>(count);

            for (int i = 0; i < count; i++)
            {
                MarginBase margin = GetMarginDefinition(List[i]);
                if (margin != null)
                    positionableList.Add(margin);
            }

            bool isSortValid;
            // isSortValid reports whether the positioning information could be satisfied. The
            // third argument is passed as null.
            PositionSorter.Sort(positionableList, out isSortValid, null);

            // An invalid sort only logs a debugger message; positions are still written from
            // whatever order the sorter produced.
            if (!isSortValid)
                // NOTE: This is a hardcoded English string because it's an internal component debugger infomration.
                SyntaxEditorUtilities.LogDebuggerError(1, 
                    "Layout",
                    "Invalid ISupportPositioning info specified for one or more Margins.  Margin order will be undefined.");

            // A child without a margin definition looks up null, which is not in the list, so it
            // gets position -1.
            for (int i = 0; i < count; i++)
            {
                MarginBase margin = GetMarginDefinition(List[i]);
                int positionIndex = positionableList.IndexOf(margin);
                ((FrameworkElement)List[i]).SetValue(MarginPositionPropertyKey, positionIndex);
            }
        }

        /// <summary>
        /// Both axes use the same resolved zoom, so text scales evenly. A zoom of 1.5 draws a
        /// 100-pixel-wide span at 150 pixels. The transformer is then asked to apply the change.
        /// </summary>
        private void SyncZoomLevel()
        {
            _textAreaScaleTransform.ScaleX = this.SyntaxEditor.ZoomLevelResolved;
            _textAreaScaleTransform.ScaleY = this.SyntaxEditor.ZoomLevelResolved;
            _textAreaLayoutTransformer.ApplyLayoutTransform();
        }

        /// <summary>
        /// The helper exists only when IME is enabled on the editor and the document is writable.
        /// Calling this repeatedly with the same state neither creates a second helper nor disposes
        /// the current one.
        /// </summary>
        private void UpdateImeEditorHelperStatus()
        {
            bool isImeEnabled = this.GetIsImeEnabledOnControl();
            // Reads the current document, so read-only changes are seen once
            // OnDocumentReadOnlyStatusChange calls this method.
            bool isReadOnly = this.DocumentView.Document.IsReadOnly;

            if (isImeEnabled && !isReadOnly)
            {
                if (_imeEditorHelper == null)
                    _imeEditorHelper = new ImeEditorHelper(this);
            }
            else
            {
                if (_imeEditorHelper != null)
                {
                    _imeEditorHelper.Dispose();
                    _imeEditorHelper = null;
                }
            }
        }

        /// <summary>
        /// Discards every non-built-in presenter, then creates a new presenter for each
        /// non-built-in margin in the editor's CustomMargins, and finally re-sorts all panels. Each
        /// version change therefore rebuilds custom presenters from scratch.
        /// </summary>
        private void VerifyCustomMargins()
        {
            this.RemoveMarginPresentersFromMarginPanel(_leftMarginArea, false);
            this.RemoveMarginPresentersFromMarginPanel(_topMarginArea, false);
            this.RemoveMarginPresentersFromMarginPanel(_rightMarginArea, false);
            this.RemoveMarginPresentersFromMarginPanel(_bottomMarginArea, false);

            foreach (MarginBase margin in this.SyntaxEditor.CustomMargins)
            {
                // Built-in margins in the custom collection are skipped, because
                // CreateBuiltInMargins already presents them.
                if (!margin.IsBuiltInMargin)
                {
                    FrameworkElement marginPresenter = margin.CreatePresenter(this.DocumentView);
                    this.AddMarginToPanel(margin, marginPresenter);
                }
            }

            this.SortAllMarginPositions();
        }
        #endregion //Private methods

        //----------------------------------------------------------------------------------------------------------------------
        #region IImeEditor

        string IImeEditor.DebugId { get { return "XamSyntaxEditor"; } }

        /// <summary>
        /// The IME helper works against this presenter as its element.
        /// </summary>
        FrameworkElement IImeEditor.EditorElement { get { return this; } }

        /// <summary>
        /// The IME message hook mode is reported as automatic on keyboard focus.
        /// </summary>
        ImeMessageHookMode IImeEditor.ImeMessageHookMode { get { return ImeMessageHookMode.ImeMessageHookModeAutomaticOnKeyboardFocus; } }
        
        /// <summary>
        /// Shared with ForceImeCompositionEnd, which reads IsInComposition from the same state
        /// object.
        /// </summary>
        ImeEditorHelperState IImeEditor.ImeEditorHelperState { get { return ((EditorDocumentView)this.DocumentView).ImeEditorHelperState; } }

        /// <summary>
        /// Computed on each read, so it follows the caret's current position.
        /// </summary>
        Rect IImeEditor.PreferredCompositionWindowRect { get { return this.GetPreferredCompositionWindowRect(); } }

        /// <summary>
        /// Read from the view's selection manager on each access.
        /// </summary>
        int IImeEditor.SelectionLength 
        { 
            get 
            { 
                EditorDocumentView docView = (EditorDocumentView)this.DocumentView;
                return docView.SelectionManager.SelectionLength;
            } 
        }

        /// <summary>
        /// The normalized start is cast to int for the IME interface.
        /// </summary>
        int IImeEditor.SelectionStart
        {
            get
            {
                EditorDocumentView docView = (EditorDocumentView)this.DocumentView;
                return (int)docView.SelectionManager.SelectionStartNormalized;
            }
        }

        /// <summary>
        /// The normalized end is cast to int, as with SelectionStart.
        /// </summary>
        int IImeEditor.SelectionEnd 
        { 
            get 
            { 
                EditorDocumentView docView = (EditorDocumentView)this.DocumentView;
                return (int)docView.SelectionManager.SelectionEndNormalized;
            } 
        }

        /// <summary>
        /// Deletion is done as a replacement with an empty string over start and start+length,
        /// passing the caret's snapshot point to the helper.
        /// </summary>
        void IImeEditor.DeleteRange(int start, int length)
        {
            var view = (EditorDocumentView)this.DocumentView;
            var caret = this.SyntaxEditor.Caret;
            SyntaxEditorUtilities.ReplaceTextHelper(view, view.Document, caret.SnapshotPoint, "", start, length);
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.DeleteRange Start= '" + start.ToString() + "', Length='" + length.ToString() + "'", ((IImeEditor)this).DebugId);
        }
        /// <summary>
        /// The caret line is checked only after the next layout, so text the IME has just inserted
        /// is measured first.
        /// </summary>
        void IImeEditor.EnsureCaretIsVisible()
        {
            ((EditorDocumentView)this.DocumentView).VerifyLineWithCaretIsFullyInViewAfterNextLayout();
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.EnsureCaretIsVisible", ((IImeEditor)this).DebugId);
        }
       
        /// <summary>
        /// Returns the device-pixel area the IME candidate window should avoid. It spans from the
        /// composition start to the bottom of the composition end line, and defaults to 100 by 30
        /// at the origin.
        /// </summary>
        Rect IImeEditor.GetCandidateWindowExclusionRect(int compositionStartOffset, int compositionEndOffset)
        {
            EditorDocumentView docView = (EditorDocumentView)this.DocumentView;
            TextDocumentSnapshot docSnapshot = docView.CurrentSnapshot;
            Rect rect = new Rect(new Size(100, 30));
            // Offsets are wrapped as snapshot points and passed through EnsureSnapshotPointIsValid
            // before being turned into line and character locations.
            SnapshotPoint compositionStart = SyntaxEditorUtilities.EnsureSnapshotPointIsValid(new SnapshotPoint(docSnapshot, compositionStartOffset));
            SnapshotPoint compositionEnd = SyntaxEditorUtilities.EnsureSnapshotPointIsValid(new SnapshotPoint(docSnapshot, compositionEndOffset));
            TextLocation startLine = compositionStart.GetTextLocation();
            TextLocation endLine = compositionEnd.GetTextLocation();

            DocumentViewLine viewLine = docView.ViewLineFromLineIndex(startLine.Line);
            DocumentViewLine viewLine2 = docView.ViewLineFromLineIndex(endLine.Line);

            // If either line has no view line, the default rectangle is returned.
            if (viewLine != null && viewLine2 != null)
            {
                Point viewPointTop = docView.ViewPointFromTextAreaPoint(viewLine.PointFromCharacterIndex(startLine.Character));
                Point viewPointBottom = docView.ViewPointFromTextAreaPoint(viewLine2.PointFromCharacterIndex(endLine.Character));
                // Adding the end line's height turns the end point into the bottom edge of that
                // line.
                viewPointBottom.Y += viewLine2.Bounds.Height;

                // Subtracting the horizontal scroll offset moves the points into visible
                // coordinates; both are clamped at 0 so they never go left of the text area.
                viewPointTop.X = Math.Max(0, viewPointTop.X - docView.HorizontalLineOffset);
                viewPointBottom.X = Math.Max(0, viewPointBottom.X - docView.HorizontalLineOffset);
                return GetTransformedRectFromTextAreaPoints(viewPointTop, viewPointBottom, rect);
            }
            return rect;
        }
       
        /// <summary>
        /// At the normalized selection start, the text goes through the keyboard handler just like
        /// typed input. Any other offset inserts directly at that point. advanceCaret and
        /// adornmentStyle are only written to the debug log.
        /// </summary>
        void IImeEditor.InsertText(int offset, string text, bool advanceCaret, ImeClauseAdornmentStyle adornmentStyle)
        {
            var view = (EditorDocumentView)this.DocumentView;
            var document = view.Document;
            if(offset == (int)view.SelectionManager.SelectionStartNormalized)
                view.KeyboardHandler.OnTextInput(text);
            else 
                SyntaxEditorUtilities.InsertTextHelper(view, document, new SnapshotPoint(document.CurrentSnapshot, offset), text, offset);
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.InsertText Offset= '" + offset.ToString() + "', Text='" + text + ", Style: '"+ Enum.GetName(typeof(ImeClauseAdornmentStyle), adornmentStyle) +"', AdvanceCaret='" + advanceCaret.ToString() + "'" , ((IImeEditor)this).DebugId);
        }
 
        /// <summary>
        /// Opens one editor undo transaction for the whole composition, so its intermediate inserts
        /// and deletes can be undone or rolled back together.
        /// </summary>
        void IImeEditor.OnCompositionStarting()
        {
            var view = (EditorDocumentView)this.DocumentView; 
            var document = view.Document;
            _currentCompositionTransaction = new EditorUndoTransaction(document, view);
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.OnCompositionStarting - Starting Transaction'",((IImeEditor)this).DebugId);

            document.UndoManager.StartTransaction(_currentCompositionTransaction);
        }
        
        /// <summary>
        /// A discarded composition is rolled back and a completed one is committed. A transaction
        /// that is already closed is left alone. The field is cleared in every case where it was
        /// set.
        /// </summary>
        void IImeEditor.OnCompositionEnding(bool compositionDiscarded)
        {
            if (_currentCompositionTransaction != null)
            {
                if (!_currentCompositionTransaction.IsClosed)
                {
                    if (compositionDiscarded)
                    {
                        ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.OnCompositionEnding - Rolling Back Transaction'",((IImeEditor)this).DebugId);
                        _currentCompositionTransaction.Rollback();
                    }
                    else
                    {
                        ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.OnCompositionEnding - Committing Transaction'",((IImeEditor)this).DebugId);
                        _currentCompositionTransaction.Commit();
                    }
                }
                _currentCompositionTransaction = null;
            }
        }
 
        /// <summary>
        /// Sets the start and an end of start+length on the current snapshot, then returns the
        /// start and length the selection manager reports afterwards, which the IME uses as the
        /// actual selection.
        /// </summary>
        Tuple<int,int> IImeEditor.SetSelection(int start, int length)
        {
            var view = (EditorDocumentView)this.DocumentView;
            ViewSelectionManager vsm = view.SelectionManager;
            var document = view.Document;
            vsm.SelectionStart = new SnapshotPoint(document.CurrentSnapshot, start);
            vsm.SelectionEnd = new SnapshotPoint(document.CurrentSnapshot, start + length);
            ImeDebugHelpers.WriteImeDebugMessage("@@@@   IImeEditor.SetSelection Start= '" + start.ToString() + "', Length='" + length.ToString() + "'", ((IImeEditor)this).DebugId);
            return new Tuple<int, int>((int)vsm.SelectionStartNormalized, vsm.SelectionLength); 
        }
 
        #endregion // IImeEditor
    }
}
