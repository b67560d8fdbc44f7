/*
 * Hosts one scroll bar and one mini splitter for a rich document view, laid out vertically or
 * horizontally. When the template is applied, the control finds its enclosing document view and
 * requires both template parts. It gives the scroll bar to the view's scroll manager as the
 * vertical or horizontal bar, then asks the manager to refresh ranges and values.
 * ScrollBarVisibility is then bound one way to the matching visibility property of the document
 * view. Orientation picks the "Vertical" or "Horizontal" visual state, both when the template is
 * applied and on every later change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;

namespace Infragistics.Controls.Editors.Primitives
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    [TemplatePart(Name = MiniSplitterName, Type = typeof(RichDocumentViewMiniSplitter))]
    [TemplatePart(Name = ScrollBarName, Type = typeof(System.Windows.Controls.Primitives.ScrollBar))]
    public class RichDocumentViewScrollBarArea : Control
    {
        #region Template Part Name


        /// <summary>
        /// These must match the element names in the control template; if either element is absent
        /// or of the wrong type, OnApplyTemplate throws InvalidOperationException.
        /// </summary>
        private const string MiniSplitterName = "MiniSplitter";
        private const string ScrollBarName = "ScrollBar";

        #endregion // Template Part Name

        #region Member Variables


        /// <summary>
        /// All three fields stay null until OnApplyTemplate runs, and the internal properties
        /// return them as they are.
        /// </summary>
        private RichDocumentViewMiniSplitter _miniSplitter;
        private ScrollBar _scrollBar;
        private RichDocumentView _documentView;

        #endregion // Member Variables

        #region Framework Overrides

        /// <summary>
        /// Invoked when the visual tree is generated.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The document view must be resolved first, because the scroll manager lookup, the
            // visibility binding and the RichTextEditor property used by
            // BindMiniSplitterVisibility all read it.
            _documentView = RichTextEditorUtilities.GetDocumentViewForElement(this);

            this._miniSplitter = this.GetTemplateChild(MiniSplitterName) as RichDocumentViewMiniSplitter;
            if (this._miniSplitter == null)
            {
                throw new InvalidOperationException(RichTextEditorUtilities.GetString(
                                                        "LE_MissingTemplatePart",
                                                        MiniSplitterName,
                                                        typeof(RichDocumentViewMiniSplitter).Name,
                                                        typeof(RichDocumentViewScrollBarArea).Name));
            }

            // Only a vertical area shows its splitter, whose visibility then follows the editor's
            // HorizontalMiniSplitterVisibility. Orientation is read only here, so changing it
            // later switches the visual state but neither reassigns the scroll bar nor rebinds the
            // splitter.
            if (Orientation == Orientation.Vertical)
            {
                BindMiniSplitterVisibility(this._miniSplitter, XamRichTextEditor.HorizontalMiniSplitterVisibilityProperty);
            }
            else
            {
                this._miniSplitter.Visibility = Visibility.Collapsed;
            }            

            ScrollManager scrollManager = this.DocumentView.ScrollManager;
            this._scrollBar = this.GetTemplateChild(ScrollBarName) as ScrollBar;
            if (this._scrollBar == null)
            {
                throw new InvalidOperationException(RichTextEditorUtilities.GetString(
                                                        "LE_MissingTemplatePart",
                                                        ScrollBarName,
                                                        typeof(ScrollBar).Name,
                                                        typeof(RichDocumentViewScrollBarArea).Name));
            }

            // The bar is handed to the manager before the two update calls so that the ranges and
            // values computed next are applied to this bar.
            if (Orientation == Orientation.Vertical)
            {
                scrollManager.VerticalScrollBar = this._scrollBar;
            }
            else
            {
                scrollManager.HorizontalScrollBar = this._scrollBar;
            }
            scrollManager.UpdateScrollBarRanges();
            scrollManager.UpdateScrollBarValues();
            
            // Any orientation other than Horizontal binds to VerticalScrollBarVisibility. The
            // paths are plain strings, so renaming those properties on the document view would
            // break the binding without a compile error.
            var scrollBarVisibilityBinding = new Binding()
                {
                    Source = this.DocumentView,
                    Mode = BindingMode.OneWay,
                    Path = Orientation == Orientation.Horizontal
                               ? new PropertyPath("HorizontalScrollBarVisibility")
                               : new PropertyPath("VerticalScrollBarVisibility"),
                };
            this.SetBinding(ScrollBarVisibilityProperty, scrollBarVisibilityBinding);

            // The state is set here as well, because a change to Orientation before the template
            // exists has no visual states to move to.
            this.EnsureVisualStates();
        }
        #endregion // Framework Overrides

        #region Properties

        #region Public Properties

        #region Orientation

        /// <summary>
        /// Identifies the <see cref="Orientation"/> dependency property
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyPropertyUtilities.Register("Orientation",
            typeof(Orientation), typeof(RichDocumentViewScrollBarArea), DependencyPropertyUtilities.CreateMetadata(
                KnownBoxes.OrientationVerticalBox,
                OnOrientationPropertyChanged
                ));

        /// <summary>
        /// Gets/sets the <see cref="Orientation"/> of the splitter.
        /// </summary>
        /// <seealso cref="OrientationProperty"/>
        public Orientation Orientation
        {
            get
            {
                return (Orientation)this.GetValue(OrientationProperty);
            }
            set
            {
                this.SetValue(OrientationProperty, value);
            }
        }

        #region OnOrientationPropertyChanged

        /// <summary>
        /// Runs on every Orientation change and only updates the visual state; the splitter and
        /// scroll-manager wiring from OnApplyTemplate are left as they were.
        /// </summary>
        private static void OnOrientationPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            RichDocumentViewScrollBarArea splitter = obj as RichDocumentViewScrollBarArea;

            splitter.EnsureVisualStates();
        }

        #endregion // OnOrientationPropertyChanged

        #endregion // Orientation

        #region ScrollBarVisibility

        /// <summary>
        /// Identifies the <see cref="ScrollBarVisibility"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ScrollBarVisibilityProperty = DependencyPropertyUtilities.Register("ScrollBarVisibility",
            typeof(ScrollBarVisibility), typeof(RichDocumentViewScrollBarArea), DependencyPropertyUtilities.CreateMetadata(
                ScrollBarVisibility.Hidden
                ));
        
        /// <summary>
        /// Gets/sets the <see cref="ScrollBarVisibility"/> of the splitter.
        /// </summary>
        /// <seealso cref="ScrollBarVisibilityProperty"/>
        public ScrollBarVisibility ScrollBarVisibility
        {
            get
            {
                return (ScrollBarVisibility)this.GetValue(ScrollBarVisibilityProperty);
            }
            set
            {
                this.SetValue(ScrollBarVisibilityProperty, value);
            }
        }

        #endregion // ScrollBarVisibility

        #endregion // Public Properties

        #region Internal properties

        #region DocumentView

        /// <summary>
        /// Null before OnApplyTemplate, so RichTextEditor below cannot be read until the template
        /// has been applied.
        /// </summary>
        internal RichDocumentView DocumentView { get { return this._documentView; } }

        #endregion // DocumentView

        #region MiniSplitter

        internal RichDocumentViewMiniSplitter MiniSplitter { get { return this._miniSplitter; } }

        #endregion // MiniSplitter

        #region ScrollBar

        internal ScrollBar ScrollBar { get { return this._scrollBar; } }

        #endregion // ScrollBar

        #region RichTextEditor

        internal XamRichTextEditor RichTextEditor { get { return this._documentView.RichTextEditor; } }

        #endregion // RichTextEditor

        #endregion // Internal properties
        

        #endregion // Properties

        #region Methods

        #region Private Methods

        #region BindMiniSplitterVisibility

        private void BindMiniSplitterVisibility(RichDocumentViewMiniSplitter splitter, DependencyProperty sourceVisibilityProperty)
        {
            // The path comes from the registered name of the given editor property, so the
            // splitter's Visibility tracks that property on the editor, one way.
            Binding binding = new Binding(DependencyPropertyUtilities.GetName(sourceVisibilityProperty)) { Source = this.RichTextEditor, Mode = BindingMode.OneWay };
            splitter.SetBinding(UIElement.VisibilityProperty, binding);
        }

        #endregion // BindMiniSplitterVisibility

        #region EnsureVisualStates

        /// <summary>
        /// Transitions are off, so the layout switches at once rather than animating.
        /// </summary>
        private void EnsureVisualStates()
        {
            if (this.Orientation == Orientation.Vertical)
            {
                VisualStateManager.GoToState(this, "Vertical", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "Horizontal", false);
            }
        } 

        #endregion // EnsureVisualStates

        #endregion // Private Methods

        #region Static Methods

        #region Constructor

        /// <summary>
        /// The default style key makes the theme's template for this type apply, and Focusable is
        /// false so the area itself never takes keyboard focus.
        /// </summary>
        static RichDocumentViewScrollBarArea()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RichDocumentViewScrollBarArea),
                new FrameworkPropertyMetadata(typeof(RichDocumentViewScrollBarArea)));

            FrameworkElement.FocusableProperty.OverrideMetadata(
                typeof(RichDocumentViewScrollBarArea), new FrameworkPropertyMetadata(false));
        }

        #endregion // Constructor

        #endregion // Static Methods

        #endregion // Methods
    }
}
