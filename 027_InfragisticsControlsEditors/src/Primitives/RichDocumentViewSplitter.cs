/*
 * Draggable divider between document views. An internal constructor ties it to a
 * RichDocumentViewLayoutPanel. When its template is applied, the optional Thumb part's DragStarted
 * event is forwarded to that panel's OnSplitterDragStarted. Orientation only selects the Vertical
 * or Horizontal visual state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics;
using System.Diagnostics.CodeAnalysis;

namespace Infragistics.Controls.Editors.Primitives
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    [TemplatePart(Name = ThumbName, Type = typeof(Thumb))]
    public class RichDocumentViewSplitter : Control
    {
        #region Template Part Name


        /// <summary>
        /// Optional part: a template without it is accepted, but then no drag ever reaches the
        /// layout panel.
        /// </summary>
        private const string ThumbName = "Thumb";

        #endregion // Template Part Name

        #region Member Variables


        private Thumb _thumb;
        /// <summary>
        /// Set once in the constructor; receives the drag-start notifications.
        /// </summary>
        private RichDocumentViewLayoutPanel _layoutPanel;
        
        #endregion // Member Variables

        #region Framework Overrides

        /// <summary>
        /// Invoked when the visual tree is generated.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this._thumb = this.GetTemplateChild(ThumbName) as Thumb;
            if (this._thumb != null)
            {
                // Only DragStarted is subscribed here; drag deltas and completion are not handled
                // in this class.
                this._thumb.DragStarted += this.OnThumbDragStarted;
            }

            // Applies the state for the current Orientation now, since a GoToState made before the
            // template existed had no visual states to act on.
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
            typeof(Orientation), typeof(RichDocumentViewSplitter), DependencyPropertyUtilities.CreateMetadata(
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
        /// Orientation has no layout effect in this class; a change only reselects the visual
        /// state.
        /// </summary>
        private static void OnOrientationPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            RichDocumentViewSplitter splitter = obj as RichDocumentViewSplitter;

            splitter.EnsureVisualStates();
        }

        #endregion // OnOrientationPropertyChanged       

        #endregion // Orientation

        #endregion // Public Properties

        #region Internal properties

        #region Thumb

        internal Thumb Thumb { get { return this._thumb; } }

        #endregion // Thumb

        #endregion // Internal properties

        #endregion // Properties

        #region Methods

        #region Private Methods

        #region EnsureVisualStates

        /// <summary>
        /// Switches without transitions; called from OnApplyTemplate and on every Orientation
        /// change.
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
        /// Points the default style key at this type so the theme supplies the template holding the
        /// Thumb part.
        /// </summary>
        static RichDocumentViewSplitter()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RichDocumentViewSplitter),
                new FrameworkPropertyMetadata(typeof(RichDocumentViewSplitter)));
        }

        #endregion // Constructor

        #endregion // Static Methods

        #endregion // Methods

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        internal RichDocumentViewSplitter(RichDocumentViewLayoutPanel layoutPanel)
        {
            // Throws on a null panel, so the drag handler can use _layoutPanel without a check.
            CoreUtilities.ValidateNotNull(layoutPanel, "layoutPanel");
            this._layoutPanel = layoutPanel;
        }

        #endregion // Constructors

        #region Event Handlers

        private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // Passes this splitter and the original drag arguments, so the panel can tell which
            // splitter began dragging and from where.
            this._layoutPanel.OnSplitterDragStarted(this, e);
        }


        #endregion // Event Handlers
    }
}
