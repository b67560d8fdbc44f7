/*
 * Ties one on-screen view to the document of a XamRichTextEditor. It also converts between three
 * coordinate spaces: document offsets, layout points (positions in the whole laid-out document)
 * and text-area points (the viewport, shifted from layout space by VerticalViewOffset). Helpers
 * such as the layout manager, presenter, caret, selection and scroll manager are created lazily on
 * first access. Property changes on the layout manager clear the caret-layout cache, update scroll
 * ranges and re-anchor the scroll position, while flags set earlier ("after next layout") are
 * acted on when LayoutChanged is raised. As the selection owner it opens an undo transaction in
 * each "-ing" callback and commits or rolls it back in the matching "-ed" callback. OnLoaded,
 * OnUnloaded and document replacement rebuild or release the layout-dependent state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Controls.Menus;
using Infragistics.Controls.Primitives;
using Infragistics.Documents.RichText;
using Infragistics.Documents.RichText.Serialization;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Ime;

namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// Represents a view of a document.
	/// </summary>
	public class RichDocumentView : ISelectionOwner, INotifyPropertyChanged
	{
		#region Private members

        #region DocumentViewLocation.

        /// <summary>
        /// Backing field for ViewLocation; it is only assigned through the internal setter.
        /// </summary>
        private RichDocumentViewLocation _location;
        /// <summary>
        /// Created on first read of Presenter; ClearPresenter sets it back to null so the next read
        /// builds a new presenter.
        /// </summary>
        private RichDocumentViewPresenter _presenter;
        /// <summary>
        /// Created on first read of Caret; OnActivated hands this same instance to the editor.
        /// </summary>
        private Caret _caret;
        /// <summary>
        /// Created on first read of BuiltInMargins as an empty list with room for three entries.
        /// </summary>
        private List<MarginBase> _builtInMargins;
        /// <summary>
        /// Created on first read of MouseHandler with this view as its owner.
        /// </summary>
        private ViewMouseHandler _mouseHandler;
        /// <summary>
        /// Created on first read of KeyboardHandler with this view as its owner.
        /// </summary>
        private ViewKeyboardHandler _keyboardHandler;
        /// <summary>
        /// Horizontal scroll position in layout pixels; the setter keeps it between 0 and
        /// MaximumHorizontalScrollPosition.
        /// </summary>
        private double _horizontalViewOffset;
        /// <summary>
        /// Vertical scroll position in layout pixels; the setter keeps it between 0 and
        /// MaximumVerticalScrollPosition, and it is added to text-area Y values to get layout Y
        /// values.
        /// </summary>
        private double _verticalViewOffset;

        #endregion


        /// <summary>
        /// Both bars start collapsed; only UpdateVisibilityOfScrollBars changes them, through
        /// private setters that raise PropertyChanged on a real change.
        /// </summary>
        private Visibility _horizontalScrollBarVisibility = Visibility.Collapsed;
        private Visibility _verticalScrollBarVisibility = Visibility.Collapsed;
        /// <summary>
        /// Created on first read of ScrollManager; it is notified on every offset change and asked
        /// for scroll ranges and bar needs.
        /// </summary>
        private ScrollManager _scrollManager;

        /// <summary>
        /// Re-entrancy guard for the VerticalViewOffset setter; while it is true, further
        /// assignments to VerticalViewOffset are dropped.
        /// </summary>
        private bool _updatingVerticalOffset;

        /// <summary>
        /// Null until LayoutManager is read. Changing LayoutStyle or replacing the document sets it
        /// back to null, so the next read builds a manager that matches the current style and
        /// document.
        /// </summary>
        private LayoutManagerBase _layoutManager;
        /// <summary>
        /// Chooses which layout manager the editor factory returns; the constructor defaults it to
        /// WebLayout.
        /// </summary>
        private RichDocumentViewLayoutStyle _layoutStyle;
        /// <summary>
        /// Created on first read of Selection; set to null when the document contents are replaced
        /// so that a fresh selection is built.
        /// </summary>
        private Selection _selection;
        /// <summary>
        /// Created on first read of SelectionManager; on document replacement it is disposed
        /// through OnDispose and then rebuilt.
        /// </summary>
        private ViewSelectionManager _selectionManager;
        
        /// <summary>
        /// Generators keyed by the strings "Caret", "Selection" and "EditGlyphs". Keys must be
        /// unique, so the map is cleared before it is filled again.
        /// </summary>
        private Dictionary<object, RichTextAdornmentGeneratorBase> _adornmentGenerators;

        /// <summary>
        /// One-shot request: the next ProcessOnLayoutChanged checks that the caret's whole line is
        /// visible and then clears this flag.
        /// </summary>
        private bool _verifyLineWithCaretIsFullyInViewAfterNextLayout;
        /// <summary>
        /// One-shot request: a later ProcessOnLayoutChanged scrolls horizontally so the caret X is
        /// visible. It is only acted on when the line check above is not pending.
        /// </summary>
        private bool _verifyCaretIsInViewAfterNextLayout;
        /// <summary>
        /// One-shot request: the next ProcessOnLayoutChanged stores the caret's current X as the
        /// preferred X used for vertical navigation.
        /// </summary>
        private bool _makeCaretPositionPreferredAfterNextLayout;

        /// <summary>
        /// Created on first read of ResizeTimer; while it is enabled, IsResizeOperationInProgress
        /// is true.
        /// </summary>
        private DispatcherTimer _resizeTimer;

        /// <summary>
        /// One layout provider per content element host, made on demand by
        /// GetLayoutProviderForContentElementHost and disposed on unload, on template change and on
        /// document replacement.
        /// </summary>
        private Dictionary<IContentElementHost, LayoutProvider> _layoutProviders;
        /// <summary>
        /// Caret layouts keyed by offset and caret context. Only non-null results computed without
        /// a settings override are stored, and the whole map is cleared whenever offsets or layout
        /// sizes may have shifted.
        /// </summary>
        private Dictionary<CaretLayoutInfoCacheKey, CaretLayoutInfo?> _caretLayoutInfoCache;

        /// <summary>
        /// Version snapshot taken by InitializeDocumentVersion. OnDocumentContentChanged uses it to
        /// choose between an in-place update and a full rebuild.
        /// </summary>
        private RichTextDocumentVersion _lastDocumentVersion;

        /// <summary>
        /// Built against the text area that exists at first access; ProcessTemplateChange drops it
        /// so the next access binds to the new text area.
        /// </summary>
        private CustomCursorHelper _cursorHelper;

        /// <summary>
        /// The resize indicator fields below raise PropertyChanged on every set, even when the
        /// value is unchanged, so bound visuals are always told.
        /// </summary>
        private bool _horizontalResizeIndicatorIsVisible;
        private double _horizontalResizeIndicatorYOffset;
        private bool _verticalResizeIndicatorIsVisible;
        private double _verticalResizeIndicatorXOffset;
        private bool _rectangleResizeIndicatorIsVisible;
        private Rect _rectangleResizeIndicatorRect;

        /// <summary>
        /// Caret offset before the current navigation, saved by OnSelectionNavigating and passed to
        /// the caret when a line start or line end override applies.
        /// </summary>
        private int _preNavigationOffset;

        /// <summary>
        /// The menu currently shown, if any. ShowContextMenu assigns it and its Closed handler sets
        /// it back to null.
        /// </summary>
        private XamContextMenu _contextMenu;
        /// <summary>
        /// Each of these undo transactions is started in an "-ing" selection-owner callback and
        /// finished (commit or rollback) and cleared in the matching "-ed" callback.
        /// </summary>
        private EditorUndoTransaction _clipboardOperationTransaction;
        private EditorUndoTransaction _selectionReplacedTransaction;
        private EditorUndoTransaction _selectionModifiedTransaction;

        /// <summary>
        /// These trackers live as long as the view. A change to either editor scroll bar visibility
        /// property recomputes both bars through UpdateVisibilityOfScrollBars.
        /// </summary>
        private PropertyValueTracker _editorHorizontalScrollBarVisibilityTracker;
        private PropertyValueTracker _editorVerticalScrollBarVisibilityTracker;

        /// <summary>
        /// Set when the layout manager reports LayoutInitialized. It is reset when the status falls
        /// back to LayoutBeginning or lower, and on document replacement. While it is false,
        /// LayoutHeight changes schedule a scroll bar update.
        /// </summary>
        private bool _initialLayoutCompleted;

        /// <summary>
        /// Created on first read of ImeEditorHelperState; cut and paste read IsInComposition from
        /// it.
        /// </summary>
        private ImeEditorHelperState _imeEditorHelperState;

        /// <summary>
        /// First and last visible offsets and their layout points, captured by
        /// ProcessOnLayoutChanged. After a width or height change they tell whether text reflowed,
        /// so the view can re-anchor. (0,0) stands in for any point that could not be resolved.
        /// </summary>
        private int _cachedFirstVisibleDocumentOffset;
        private int _cachedLastVisibleDocumentOffset;
        private Point _cachedFirstVisibleDocumentOffsetLayoutPoint;
        private Point _cachedLastVisibleDocumentOffsetLayoutPoint;
        /// <summary>
        /// Asks the next completed layout pass to refresh the four cached position fields above. It
        /// is set on load, after user scrolling and after document replacement.
        /// </summary>
        private bool _updateCachedPositionInfoAfterNextLayout;
		#endregion //Private Members

		#region Constructor
        /// <summary>
        /// The layout manager is not built here; it is created by the first read of LayoutManager,
        /// which uses the layout style stored below.
        /// </summary>
        internal RichDocumentView(XamRichTextEditor richTextEditor, RichDocumentViewLayoutStyle layoutStyle = RichDocumentViewLayoutStyle.WebLayout)
        {
            // A null editor is rejected before anything is stored, so RichTextEditor is never null
            // after construction.
            CoreUtilities.ValidateNotNull(richTextEditor, "richTextEditor");
            this.RichTextEditor = richTextEditor;
            _layoutStyle = layoutStyle;

            // keep track of changes to the editor's Horizontal and Vertical scrollbar visibility properties
            _editorHorizontalScrollBarVisibilityTracker = new PropertyValueTracker(this.RichTextEditor, DependencyPropertyUtilities.GetName(XamRichTextEditor.HorizontalScrollBarVisibilityProperty), UpdateVisibilityOfScrollBars);
            // Both trackers share one callback, so a change to either editor property re-evaluates
            // both bars together; the horizontal decision depends on the vertical one.
            _editorVerticalScrollBarVisibilityTracker = new PropertyValueTracker(this.RichTextEditor, DependencyPropertyUtilities.GetName(XamRichTextEditor.VerticalScrollBarVisibilityProperty), UpdateVisibilityOfScrollBars);
        }
		#endregion //Constructor

		#region Properties

		#region Public Properties

		#region Document

		/// <summary>
		/// Gets a reference to the document the view is bound to.
		/// </summary>
		public RichTextDocument Document
		{
			// The view holds no document of its own, so it always reads the editor's current one;
			// OnDocumentChanged rebuilds view state when that reference changes.
			get
			{
				return this.RichTextEditor.Document;
			}
		}

		#endregion //Document

        #region HorizontalViewOffset

        /// <summary>
        /// Provides programmatic access to the 'X' offset for the view.
        /// </summary>
        public double HorizontalViewOffset
        {
            get
            {
                return _horizontalViewOffset;
            }
            // The value is clamped and applied to the text area. For example, -5 becomes 0, and
            // 900 with a maximum of 600 becomes 600; outside WebLayout the maximum is 0, so the
            // offset stays at 0.
            set
            {
                _horizontalViewOffset = value < 0 ? 0 : value;
                _horizontalViewOffset = Math.Min(this.MaximumHorizontalScrollPosition, _horizontalViewOffset);
                // The scroll manager is told of the new offset before the visual shift and layer
                // refresh below.
                this.ScrollManager.OnOffsetChanged();

                // text content needs to be physically moved based on the horizontal offset
                Transform renderTransform = this.Presenter.TextArea.RenderTransform;
                // Horizontal scrolling moves the already laid-out text with a render transform
                // instead of laying it out again.
                TranslateTransform translateTransform;

                // An existing TranslateTransform is reused; a transform of any other type is
                // replaced by a new TranslateTransform.
                if (renderTransform is TranslateTransform == false)
                {
                    translateTransform = new TranslateTransform();
                    this.Presenter.TextArea.RenderTransform = translateTransform;

                }
                else
                    translateTransform = renderTransform as TranslateTransform;


                // The DPI adjustment is applied only to the transform value; _horizontalViewOffset
                // keeps the unadjusted clamped value.
                double xOffset = _horizontalViewOffset;
                // adjust the xoffset by the Dpi scale factor
                xOffset += Extent.CalculateDpiOffsetAdjustment(xOffset, true);

                // A negative X slides the content left as the offset grows. Y stays 0 because
                // vertical scrolling is not applied through this transform.
                translateTransform.X = -xOffset;
                translateTransform.Y = 0;

                // Adornment layers such as caret and selection are invalidated so they follow the
                // shifted text.
                this.RefreshLayersLayout();
            }
        }

        #endregion //HorizontalViewOffset

        #region IsActive

        /// <summary>
        /// Returns true if this view is currently active (i.e. has the focus).
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Compares by reference with the editor's ActiveDocumentView, so exactly one view
                // of the editor reports true.
                return this.RichTextEditor.ActiveDocumentView == this;
            }
        }

        #endregion //IsActive 

		#region HorizontalScrollBarVisibility

        /// <summary>
        /// Returns the current visibility of the horizontal scroll bar when the <see cref="RichDocumentViewLayoutStyle"/> is <see cref="RichDocumentViewLayoutStyle.WebLayout"/>.
        /// </summary>
		public Visibility HorizontalScrollBarVisibility
		{
			get
			{
				return _horizontalScrollBarVisibility;
			}
			private set
			{
				// PropertyChanged is raised only when the visibility actually changes.
				if (value != _horizontalScrollBarVisibility)
				{
					_horizontalScrollBarVisibility = value;
					this.RaisePropertyChanged("HorizontalScrollBarVisibility");
				}
			}
		}

		#endregion //HorizontalScrollBarVisibility

        #region LayoutStyle

        /// <summary>
        /// Provides access to or settor to the layout style of the view
        /// </summary>
        public RichDocumentViewLayoutStyle LayoutStyle
        {
            get
            {
                return _layoutStyle;
            }
            set
            {
                // Assigning the current style is a no-op. A new style unsubscribes from and drops
                // the old layout manager; the next read of LayoutManager builds one for the new
                // style and subscribes to it.
                if (_layoutStyle != value)
                {
                    if (_layoutManager != null)
                        _layoutManager.PropertyChanged -= new PropertyChangedEventHandler(OnLayoutManagerPropertyChanged);

                    _layoutManager = null;
                    _layoutStyle = value;
                }
            }
        }

        #endregion //LayoutStyle

        #region RichTextEditor

        /// <summary>
        /// Provides access to the parent rich text editor instance
        /// </summary>
        public XamRichTextEditor RichTextEditor { get; private set; }

        #endregion //RichTextEditor 

        #region Selection

        /// <summary>
        /// Returns a reference to this view's <see cref="Selection"/>.
        /// </summary>
        public Selection Selection
        {
            get
            {
                // The first read builds the selection over the current document, the layout
                // manager (creating it if needed) and this view as owner. If the view is active,
                // the selection is published to the editor at once.
                if (_selection == null)
                {
                    _selection = new Selection(this.Document, this.LayoutManager, this);

                    if (this.IsActive)
                        this.RichTextEditor.Selection = _selection;
                }

                return _selection;
            }
        }

        #endregion //Selection

		#region VerticalScrollBarVisibility

        /// <summary>
        /// Returns the current visibility of the vertical scroll bar when the <see cref="RichDocumentViewLayoutStyle"/> is <see cref="RichDocumentViewLayoutStyle.WebLayout"/>.
        /// </summary>
		public Visibility VerticalScrollBarVisibility
		{
			get
			{
				return _verticalScrollBarVisibility;
			}
			private set
			{
				if (value != _verticalScrollBarVisibility)
				{
					_verticalScrollBarVisibility = value;
					this.RaisePropertyChanged("VerticalScrollBarVisibility");
				}
			}
		}

		#endregion //VerticalScrollBarVisibility

        #region VerticalViewOffset

        /// <summary>
        /// Provides programmatic access to the 'Y' offset for the view
        /// </summary>
        public double VerticalViewOffset
        {
            get
            {
                return _verticalViewOffset;
            }
            // The requested value is clamped into range, then the scroll manager and adornment
            // layers are updated.
            set
            {
                // make sure we don't re-enter this method while processing
                // since this will get set from RefreshLayersLayout
                if (_updatingVerticalOffset == false)
                {
                    // The guard is raised before any work because RefreshLayersLayout can lead
                    // back into this setter.
                    _updatingVerticalOffset = true;
                    try
                    {
                        double xOffset = value;
                        // The maximum is the layout extent minus the viewport height, for example
                        // 1000 + padding 10 - 400 = 610; asking for 700 then gives 610.
                        double maxVerticalScrollPosition = this.MaximumVerticalScrollPosition;

                        // Check against the MaximumVerticalScrollPosition to prevent the view from scrolling beyond the layout bounds
                        if (xOffset >= maxVerticalScrollPosition)
                            xOffset = maxVerticalScrollPosition;
                        else
                            if (xOffset < 0)
                            xOffset = 0;


                        // Because the maximum is tested first, a maximum of 0 (non-web layouts or
                        // content shorter than the viewport) turns every value, including
                        // negatives, into 0.
                        _verticalViewOffset = xOffset;
                        this.ScrollManager.OnOffsetChanged();
                        this.RefreshLayersLayout();
                    }
                    finally
                    {
                        // The guard is reset in a finally block so an exception during refresh
                        // does not leave the setter permanently disabled.
                        _updatingVerticalOffset = false;
                    }
                }
            }
        }

        #endregion //VerticalViewOffset
        
        #region ViewLocation

        /// <summary>
        /// Provides access to or sets the location of the view within the parent editor.
        /// </summary>
        public RichDocumentViewLocation ViewLocation
        {
            get { return _location; }
            // Only code inside the assembly can move the view to another location in the editor.
            internal set { _location = value; }
        } 

        #endregion //ViewLocation

		#endregion // Public Properties

		#region Internal Properties

		#region BoundsInLayoutCoordinates

		/// <summary>
		/// The visible part of the layout in layout coordinates: it starts at Y =
		/// VerticalViewOffset, spans the full layout width, and its height is the smaller of the
		/// layout remaining below the offset and the text area height. For example, layout 1000,
		/// offset 800 and text area 400 give a height of 200.
		/// </summary>
		internal Rect BoundsInLayoutCoordinates
		{
			get
			{
				var presenterTextArea = this.Presenter.TextArea;
				var layoutManager = this.LayoutManager;
				double xOffset = this.VerticalViewOffset;
				double heightInPixels = Math.Min(layoutManager.LayoutHeight - xOffset, presenterTextArea.ActualHeight);
				Rect bounds = new Rect(0, xOffset, layoutManager.LayoutWidth, heightInPixels);

				return bounds;
			}
		}

		#endregion //BoundsInLayoutCoordinates

		#region BoundsInTextAreaCoordinates

		/// <summary>
		/// The same viewport in its own coordinates, with origin (0,0) and the text area's actual
		/// size.
		/// </summary>
		internal Rect BoundsInTextAreaCoordinates
		{
			get
			{
				var presenterTextArea = this.Presenter.TextArea;
				Rect bounds = new Rect(0, 0, presenterTextArea.ActualWidth, presenterTextArea.ActualHeight);

				return bounds;
			}
		}

		#endregion //BoundsInTextAreaCoordinates

        #region BuiltInMargins

        /// <summary>
        /// The first read creates an empty list with capacity three; later reads return the same
        /// list.
        /// </summary>
        internal List<MarginBase> BuiltInMargins
        {
            get
            {
                if (_builtInMargins == null)
                    _builtInMargins = new List<MarginBase>(3);

                return _builtInMargins;
            }
        }

        #endregion //BuiltInMargins

        #region Caret

        /// <summary>
        /// Created on first access and kept until the view goes away; document replacement
        /// re-initialises its location instead of replacing it.
        /// </summary>
        internal Caret Caret
        {
            get
            {
                if (_caret == null)
                    _caret = new Caret(this);

                return _caret;
            }
        }

        #endregion //Caret

		#region FirstVisibleDocumentOffset

		/// <summary>
		/// Hit-tests the point inset by the layout padding from the text area's top-left corner.
		/// The result is null when the layout manager maps that point to no offset.
		/// </summary>
		internal int? FirstVisibleDocumentOffset
		{
            get
			{
                return this.DocumentOffsetFromTextAreaPoint(
                                new Point(Extent.LayoutPaddingX.LogicalPixels, Extent.LayoutPaddingY.LogicalPixels));
			}
		}

		#endregion //FirstVisibleDocumentOffset

        #region HasPresenter

        /// <summary>
        /// Lets callers test for a presenter without creating one, which a read of Presenter would
        /// do.
        /// </summary>
        internal bool HasPresenter
        {
            get
            {
                return _presenter != null;
            }
        }

        #endregion //HasPresenter 

        #region HorizontalResizeIndicatorIsVisible

        /// <summary>
        /// Shown state of the horizontal resize indicator; every set raises PropertyChanged.
        /// </summary>
        internal bool HorizontalResizeIndicatorIsVisible
        {
            get
            {
                return _horizontalResizeIndicatorIsVisible;
            }
            set
            {
                _horizontalResizeIndicatorIsVisible = value;
                this.RaisePropertyChanged("HorizontalResizeIndicatorIsVisible");
            }
        }

        #endregion //HorizontalResizeIndicatorIsVisible 

        #region HorizontalResizeIndicatorYOffset

        /// <summary>
        /// Vertical position of the horizontal resize indicator; every set raises PropertyChanged.
        /// </summary>
        internal double HorizontalResizeIndicatorYOffset
        {
            get
            {
                return _horizontalResizeIndicatorYOffset;
            }
            set
            {
                _horizontalResizeIndicatorYOffset = value;
                this.RaisePropertyChanged("HorizontalResizeIndicatorYOffset");
            }
        }

        #endregion //HorizontalResizeIndicatorYOffset 

		#region ImeEditorHelperState

		/// <summary>
		/// Created on first access; it holds IME composition state for this view.
		/// </summary>
		internal ImeEditorHelperState ImeEditorHelperState
		{
			get
			{
				if (_imeEditorHelperState == null)
					_imeEditorHelperState = new ImeEditorHelperState();

				return _imeEditorHelperState;
			}
		}

		#endregion //ImeEditorHelperState

		#region IsFirstDocumentLineInView

		/// <summary>
		/// Returns true if the layout is 'scrolled' all the way to the top and the view
		/// contains at least one visible line.
		/// </summary>
		internal bool IsFirstDocumentLineInView
		{
			get
			{
				// A view with no visible middle-layer lines never counts as showing the first
				// line.
				if (this.VisibleLinesInMiddleLayerCount < 1)
					return false;

				// An exact comparison with 0 works because the offset setter clamps every value
				// below the minimum to exactly 0.
				return this.VerticalViewOffset == 0;
			}
		}

		#endregion //IsFirstDocumentLineInView 

		#region IsLastDocumentLineInView

		internal bool IsLastDocumentLineInView
		{
			get
			{
				// Uses the last offset, AggregateOffsetCount - 1, with the partial-visibility
				// test, so a last line that is only partly visible still counts.
				return this.GetIsDocumentOffsetInView(this.Document.RootNode.AggregateOffsetCount - 1);
			}
		}

		#endregion //IsLastDocumentLineInView

		#region IsResizeOperationInProgress

		internal bool IsResizeOperationInProgress
		{
			get
			{
				// True between the start of the resize timer and its first tick, which stops it.
				// Reading this property creates the timer if it does not exist yet.
				return this.ResizeTimer.IsEnabled;
			}
		}

		#endregion //IsResizeOperationInProgress

        #region KeyboardHandler

        internal ViewKeyboardHandler KeyboardHandler
        {
            get
            {
                // Created on first access with this view as its owner.
                if (_keyboardHandler == null)
                    _keyboardHandler = new ViewKeyboardHandler(this);

                return _keyboardHandler;
            }
        }

        #endregion //KeyboardHandler 

        #region LastVisibleDocumentOffset

        internal int? LastVisibleDocumentOffset
        {
            get
            {
                // Hit-tests the bottom-right corner of the text area, so the result is the offset
                // nearest that corner, or null.
                return this.DocumentOffsetFromTextAreaPoint(this.LastVisibleTextAreaPoint);
            }
        }

        #endregion //LastVisibleDocumentOffset 

        #region LastVisibleTextAreaPoint

        internal Point LastVisibleTextAreaPoint
        {
            get
            {
                // Returns the text area's size as a point, or (0,0) when the presenter has no text
                // area.
                var textArea = this.Presenter.TextArea;
                if (textArea != null)
                    return new Point(textArea.ActualWidth, textArea.ActualHeight);

                return new Point();
            }
        }

        #endregion //LastVisibleTextAreaPoint 

        #region LayoutManager

        internal LayoutManagerBase LayoutManager
        {
            get
            {
                // The editor's factory picks the manager for the current LayoutStyle; subscribing
                // right after creation means each new manager is subscribed once here.
                if (_layoutManager == null)
                {
                    _layoutManager = XamRichTextEditor.GetCompatibleLayoutManager(this.LayoutStyle, this); 
                    _layoutManager.PropertyChanged += new PropertyChangedEventHandler(this.OnLayoutManagerPropertyChanged);
                }

                return _layoutManager;
            }
        }

        #endregion //LayoutManager 

		#region MaximumHorizontalScrollExtent

        internal double MaximumHorizontalScrollExtent
		{
			get
			{
				// Only WebLayout scrolls horizontally. This path relies on the factory returning a
				// WebLayoutManager for that style, because the cast would fail otherwise.
				if (this.LayoutStyle == RichDocumentViewLayoutStyle.WebLayout)
				{
                    return ((WebLayoutManager)this.LayoutManager).LayoutWidth;
				}
				else
					return 0;
			}
		}

		#endregion //MaximumHorizontalScrollExtent

		#region MaximumHorizontalScrollPosition

		internal double MaximumHorizontalScrollPosition
		{
			get
			{
				// The horizontal maximum equals the full layout width; unlike the vertical
				// maximum, the viewport width is not subtracted.
				if (this.LayoutStyle == RichDocumentViewLayoutStyle.WebLayout)
				{
					return this.MaximumHorizontalScrollExtent;
				}
				else
					return 0;
			}
		}

		#endregion //MaximumHorizontalScrollPosition

		#region MaximumVerticalScrollExtent

        internal double MaximumVerticalScrollExtent
		{
			get
			{
				// Outside WebLayout the extent is 0, which keeps the vertical offset at 0.
				if (this.LayoutStyle == RichDocumentViewLayoutStyle.WebLayout)
				{
                    WebLayoutManager webLayoutManager = this.LayoutManager as WebLayoutManager;

                    // factor in padding at top surface of layout
                    return webLayoutManager.LayoutHeight + Extent.LayoutPaddingY.LogicalPixels;
				}
				else
					return 0;
			}
		}

		#endregion //MaximumVerticalScrollExtent

        #region MaximumVerticalScrollPosition

        internal double MaximumVerticalScrollPosition
        {
            get
            {
                if (this.LayoutStyle == RichDocumentViewLayoutStyle.WebLayout)
                {
                    // Extent minus viewport height, floored at 0: 1010 - 400 = 610, while a
                    // document shorter than the viewport gives 0.
                    return Math.Max(0, this.MaximumVerticalScrollExtent - this.LastVisibleTextAreaPoint.Y);
                }
                else
                    return 0;
            }
        }

        #endregion //MaximumVerticalScrollPosition 

        #region MouseHandler

        internal ViewMouseHandler MouseHandler
        {
            get
            {
                // Created on first access with this view as its owner.
                if (_mouseHandler == null)
                    _mouseHandler = new ViewMouseHandler(this);

                return _mouseHandler;
            }
        }

        #endregion //MouseHandler

        #region Presenter

        internal RichDocumentViewPresenter Presenter
		{
			get
			{
				// Never returns null because the first read creates the presenter. Use
				// HasPresenter to test for one without creating it.
				if (_presenter == null)
					_presenter = new RichDocumentViewPresenter(this);

				return _presenter;
			}
		}

		#endregion //Presenter

		#region PresenterSizeAtStartOfResizeOperation

		internal Size PresenterSizeAtStartOfResizeOperation { get; private set; }

		#endregion //PresenterSizeAtStartOfResizeOperation

        #region RectangleResizeIndicatorIsVisible

        internal bool RectangleResizeIndicatorIsVisible
        {
            get
            {
                return _rectangleResizeIndicatorIsVisible;
            }
            set
            {
                _rectangleResizeIndicatorIsVisible = value;
                this.RaisePropertyChanged("RectangleResizeIndicatorIsVisible");
            }
        }

        #endregion //RectangleResizeIndicatorIsVisible 

        #region RectangleResizeIndicatorRect

        internal Rect RectangleResizeIndicatorRect
        {
            get
            {
                return _rectangleResizeIndicatorRect;
            }
            set
            {
                _rectangleResizeIndicatorRect = value;
                this.RaisePropertyChanged("RectangleResizeIndicatorRect");
            }
        }

        #endregion //RectangleResizeIndicatorRect 

		#region ResizeTimer

		internal DispatcherTimer ResizeTimer
		{
			get
			{
				// The timer is created once and stops itself on its first tick, 300 ms after it is
				// started.
				if (_resizeTimer == null)
				{
					_resizeTimer = new DispatcherTimer();
                    _resizeTimer.Interval = TimeSpan.FromMilliseconds(300);
					_resizeTimer.Tick += OnResizeTimerTick;
				}

				return _resizeTimer;
			}
		}

		#endregion //ResizeTimer

        #region ScrollManager

        internal ScrollManager ScrollManager
        {
            get
            {
                // Created on first access with this view as its owner.
                if (_scrollManager == null)
                    _scrollManager = new ScrollManager(this);

                return _scrollManager;
            }
        }

        #endregion //ScrollManager

        #region SelectionManager

        internal ViewSelectionManager SelectionManager
        {
            get
            {
                // Created on first access; ProcessDocumentContentsReplacement disposes it and
                // creates a new one.
                if (_selectionManager == null)
                    _selectionManager = new ViewSelectionManager(this);

                return _selectionManager;
            }
        }

        #endregion //SelectionManager 
 
        #region VerticalResizeIndicatorIsVisible

        internal bool VerticalResizeIndicatorIsVisible
        {
            get
            {
                return _verticalResizeIndicatorIsVisible;
            }
            set
            {
                _verticalResizeIndicatorIsVisible = value;
                this.RaisePropertyChanged("VerticalResizeIndicatorIsVisible");
            }
        }

        #endregion //VerticalResizeIndicatorIsVisible 

        #region VerticalResizeIndicatorXOffset

        internal double VerticalResizeIndicatorXOffset
        {
            get
            {
                return _verticalResizeIndicatorXOffset;
            }
            set
            {
                _verticalResizeIndicatorXOffset = value;
                this.RaisePropertyChanged("VerticalResizeIndicatorXOffset");
            }
        }

        #endregion //VerticalResizeIndicatorXOffset 

		#region VisibleLinesInMiddleLayer

		/// <summary>
		/// A lazy iterator over the visible lines of every provider whose host lies in the Middle
		/// plane. Line order follows the dictionary's enumeration of providers.
		/// </summary>
		internal IEnumerable<LineElementProxy> VisibleLinesInMiddleLayer
		{
			get
			{
				// look through the layout providers for the providers that
				// are associated with the middle hosts
				foreach (var provider in this.LayoutProviders.Values)
				{
					// Lines from hosts in other planes are skipped.
					if ( provider.ContentElementHost.LayoutPlane == LayoutPlane.Middle )
					{
						foreach (var line in provider.VisibleLines)
						{
							yield return line;
						}
					}

				}
			}
		}

		#endregion //VisibleLinesInMiddleLayer

		#region VisibleLinesInMiddleLayerCount

		internal int VisibleLinesInMiddleLayerCount
		{
			get
			{
                // Sums VisibleLines.Count over middle-plane providers without enumerating each
                // line.
                int totalCount = 0;

				foreach (var provider in this.LayoutProviders.Values)
				{
                    if (provider.ContentElementHost.LayoutPlane == LayoutPlane.Middle)
                        totalCount += provider.VisibleLines.Count;
				}

                return totalCount;
			}
		}

		#endregion //VisibleLinesInMiddleLayerCount
  
		#endregion //Internal Properties

		#region Private Properties
        /// <summary>
        /// Created with room for five entries on first access.
        /// </summary>
        private Dictionary<object, RichTextAdornmentGeneratorBase> AdornmentGenerators
        {
            get
            {
                if (_adornmentGenerators == null)
                    _adornmentGenerators = new Dictionary<object, RichTextAdornmentGeneratorBase>(5);

                return _adornmentGenerators;
            }
        }

        /// <summary>
        /// Created empty on first access; see GetCaretLayoutInfo for what gets stored.
        /// </summary>
        private Dictionary<CaretLayoutInfoCacheKey, CaretLayoutInfo?> CaretLayoutInfoCache
        {
            get
            {
                if (_caretLayoutInfoCache == null)
                    _caretLayoutInfoCache = new Dictionary<CaretLayoutInfoCacheKey, CaretLayoutInfo?>();

                return _caretLayoutInfoCache;
            }
        }

        /// <summary>
        /// Bound to the text area that exists at first access; ProcessTemplateChange sets the field
        /// to null so the next read binds to the new text area.
        /// </summary>
        internal CustomCursorHelper CursorHelper
		{
			get
			{
				if (_cursorHelper == null)
					_cursorHelper = new CustomCursorHelper(this.Presenter.TextArea, true);

				return _cursorHelper;
			}
		}

        /// <summary>
        /// Created empty on first access; entries are added by
        /// GetLayoutProviderForContentElementHost.
        /// </summary>
        private Dictionary<IContentElementHost, LayoutProvider> LayoutProviders
		{
			get
			{
				if (_layoutProviders == null)
					_layoutProviders = new Dictionary<IContentElementHost, LayoutProvider>();

				return _layoutProviders;
			}
		}

        #endregion //Private Properties

		#endregion //Properties

        #region Activate

        /// <summary>
        /// Activation goes through the editor's ActiveDocumentView property; if this view is
        /// already active, nothing happens.
        /// </summary>
        public void Activate()
        {
            if (this.RichTextEditor.ActiveDocumentView != this)
                this.RichTextEditor.ActiveDocumentView = this;
        }

        #endregion //Activate

        #region BringDocumentOffsetIntoView

        /// <summary>
        /// Scrolls vertically only. An offset that is partly visible gets its line fully shown; one
        /// above the view becomes the top; one below the view is placed near the bottom. If no
        /// layout point can be found for the offset, nothing happens.
        /// </summary>
        internal void BringDocumentOffsetIntoView(int documentOffset)
        {
			if (this.GetIsDocumentOffsetInView(documentOffset, false))
			{
				this.EnsureLineContainingOffsetIsFullyInView(documentOffset);
				return;
			}

            // Only support up and down and not left right
            if (this.GetIsDocumentOffsetBeforeView(documentOffset))
            {
                // The caret's layout Y becomes the new top of the viewport, clamped by the setter.
                var layoutPoint = LayoutPointFromDocumentOffset(documentOffset);
                if (layoutPoint != null)
                    this.VerticalViewOffset = layoutPoint.Value.Y;
            }
            else if (this.GetIsDocumentOffsetAfterView(documentOffset))
            {
              var layoutPoint = LayoutPointFromDocumentOffset(documentOffset);
              if (layoutPoint != null)
              {
                  const double delta = 16;
                  // For example, a caret at layout Y 1200 in a 400-pixel viewport gives 1200 - 400
                  // + 16 = 816, before clamping.
                  this.VerticalViewOffset = layoutPoint.Value.Y - this.Presenter.TextArea.ActualHeight + delta;
              }
            }
        }

        #endregion //BringDocumentOffsetIntoView 

        #region CaretLayoutInfoFromTextAreaPoint

        /// <summary>
        /// Converts the point to a document offset, then looks up or computes the caret layout
        /// there; null if either step finds nothing.
        /// </summary>
        internal CaretLayoutInfo? CaretLayoutInfoFromTextAreaPoint(Point pointInTextAreaCoordinates)
        {
            int? documentOffset = this.DocumentOffsetFromTextAreaPoint(pointInTextAreaCoordinates);

            if (documentOffset != null)
                return this.GetCaretLayoutInfo(documentOffset.Value);

            return null;
        }

        #endregion //CaretLayoutInfoFromTextAreaPoint

        #region ClearCaretLayoutInfoCache

        internal void ClearCaretLayoutInfoCache()
        {
            // Empties the cache so the next caret lookup recomputes against the current layout.
            this.CaretLayoutInfoCache.Clear();
        } 

        #endregion //ClearCaretLayoutInfoCache 
        
        #region ClearPresenter

        internal void ClearPresenter()
        {
            // The next read of Presenter builds a new presenter for this view.
            _presenter = null;
        }

        #endregion //ClearPresenter 

        #region CloseContextMenuIfOpen

        /// <summary>
        /// Returns true only when an open menu was actually closed.
        /// </summary>
        internal bool CloseContextMenuIfOpen()
        {
            var cm = _contextMenu;

            if (cm != null && cm.IsOpen)
            {
                cm.IsOpen = false;
                return true;
            }

            return false;
        }

        #endregion //CloseContextMenuIfOpen 

        #region CreateAdornmentGeneratorsIfNecessary

        internal void CreateAdornmentGeneratorsIfNecessary()
        {
            // Dictionary.Add throws on a duplicate key, so generators are added only when the map
            // is empty.
            if (this.AdornmentGenerators.Count < 1)
                this.AddAdornmentGenerators();
        }

        #endregion //CreateAdornmentGeneratorsIfNecessary 
        
        #region CreateContextMenuItemWithCommand

        /// <summary>
        /// The item runs the editor command through a command source bound to its Click event, with
        /// the editor as the parameter. isEnabled only sets the initial state.
        /// </summary>
        private XamMenuItem CreateContextMenuItemWithCommand(string header, RichTextEditorCommandType commandType, bool isEnabled = true)
        {
            var menuItem = new XamMenuItem()
            {
                Header = header,
                IsEnabled = isEnabled
            };

            var commandSource = new RichTextEditorCommandSource();
            commandSource.EventName = "Click";
            commandSource.CommandType = commandType;
            commandSource.Parameter = this.RichTextEditor;

            menuItem.SetValue(Infragistics.Controls.Commanding.CommandProperty, commandSource);

            return menuItem;
        }

        #endregion //CreateContextMenuItemWithCommand 

        #region CreateContextMenuItemWithEvent

        /// <summary>
        /// The row and column tuple rides in Tag so that the one shared click handler in
        /// ShowContextMenu knows the table size.
        /// </summary>
        private XamMenuItem CreateContextMenuItemWithEvent(string header, EventHandler clickHandler, Tuple<int,int> rowsCols)
        {
            var menuItem = new XamMenuItem()
            {
                Header = header,
            };

            menuItem.Click += clickHandler;

            menuItem.Tag = rowsCols;

            return menuItem;
        }

        #endregion //CreateContextMenuItemWithEvent

        #region DiscardLayoutProviderForContentElementHost

        /// <summary>
        /// The provider is disposed before it is removed; unknown hosts are ignored.
        /// </summary>
        internal void DiscardLayoutProviderForContentElementHost(IContentElementHost contentElementHost)
        {
            if (this.LayoutProviders.ContainsKey(contentElementHost))
            {
                this.LayoutProviders[contentElementHost].Dispose();
                this.LayoutProviders.Remove(contentElementHost);
            }
        }

        #endregion //DiscardLayoutProviderForContentElementHost 

		#region DocumentOffsetFromLayoutPoint

		/// <summary>
		/// The flags are passed to the layout manager and let list numbers and paragraph marks
		/// count as hits.
		/// </summary>
		internal int? DocumentOffsetFromLayoutPoint( Point layoutPoint, bool includeListNumbers = false, bool includeParagraphMarks = false)
		{
            // AdjustPointForYCusp also accounts for partial lines vs fully visible lines
            return this.LayoutManager.GetDocumentOffsetFromLayoutPoint(
                            RichTextEditorUtilities.AdjustPointForYCusp(layoutPoint), includeListNumbers, includeParagraphMarks);
		}

		#endregion //DocumentOffsetFromLayoutPoint

		#region DocumentOffsetFromPointInDocumentText

		/// <summary>
		/// Stricter than DocumentOffsetFromTextAreaPoint: it returns the nearest offset only when
		/// the point lies inside the bounds of a visible middle-layer line. Clicks in empty space
		/// beside or below the text give null.
		/// </summary>
		internal int? DocumentOffsetFromPointInDocumentText(Point pointInTextAreaCoordinates)
		{
			if (this.Presenter == null || this.Presenter.TextArea == null || 
                this.Presenter.TextArea.ContainsPoint(pointInTextAreaCoordinates) == false)
                return null;

			// The nearest offset is computed first, and kept only if the line check below
			// succeeds.
			var documentOffset = this.DocumentOffsetFromTextAreaPoint(pointInTextAreaCoordinates);

			// if the layout manager doesn't return an offset then return null
			if ( documentOffset == null )
				return null;

			IEnumerable<LineElementProxy> linesAtTextAreaOffsetY = this.LinesFromTextAreaOffsetY(pointInTextAreaCoordinates.Y);

			foreach (var line in linesAtTextAreaOffsetY)
			{
				if (line.BoundsInTextAreaCoordinates.Contains(pointInTextAreaCoordinates))
					return documentOffset;
			}

			return null;
		}

		#endregion //DocumentOffsetFromPointInDocumentText

        #region DocumentOffsetFromTextAreaPoint

        /// <summary>
        /// Only Y is shifted, by VerticalViewOffset; X passes through unchanged. For example,
        /// (30,50) with offset 200 becomes layout (30,250).
        /// </summary>
        internal int? DocumentOffsetFromTextAreaPoint(Point pointInTextAreaCoordinates, bool includeListNumbers = false, bool includeParagraphMarks = false)
		{
            return this.DocumentOffsetFromLayoutPoint(this.LayoutPointFromTextAreaPoint(pointInTextAreaCoordinates), includeListNumbers, includeParagraphMarks);
		}

		#endregion //DocumentOffsetFromTextAreaPoint

        #region EnsureCaretAtOffsetIsFullyInView

        /// <summary>
        /// Scrolls vertically so that the caret at the offset and the bottom of its line are
        /// visible. A caret taller than the viewport is top-aligned, overflow below is scrolled up
        /// into view, and overflow above is scrolled down. Offsets past the end are clamped to the
        /// last offset, or to 0 for an empty document.
        /// </summary>
        internal void EnsureCaretAtOffsetIsFullyInView(int documentOffset)
        {
            int documentOffsetCount = this.Document.RootNode.AggregateOffsetCount;

            if (documentOffset >= documentOffsetCount)
                documentOffset = Math.Max(0, documentOffsetCount - 1);

            ILayoutBlock layoutBlock;
            IRichTextLine line;
            double? nextLineTop = null;

            this.LayoutBlockLineFromDocumentOffset(documentOffset, out layoutBlock, out line);

            // When the line can be found, its bottom (block offset + line offset + line height) is
            // used instead of the caret bottom, so the whole line comes into view.
            if (line != null)
            {
                var top = layoutBlock.OverallOffsetY.LogicalPixels + line.RelativeOffsetY.LogicalPixels;

                nextLineTop = top + line.OverallHeight.LogicalPixels;
            }

            var caretLayoutInfo = this.GetCaretLayoutInfo(documentOffset);

            if (caretLayoutInfo != null)
            {
                var topLeftCaretPosition = caretLayoutInfo.Value.OverallTopLeftCaretPoint;
                double viewportHeight = this.Presenter.TextArea.ActualHeight;

                var caretHeight = caretLayoutInfo.Value.CaretHeight;                
                double caretBottom = topLeftCaretPosition.Y + caretHeight;

                // For example, with offset 500, viewport 400 and line bottom 950: 950 - 900 = 50
                // pixels hidden, so the offset becomes 550.
                double pixelsBelowBottomEdge = (nextLineTop ?? caretBottom) - (this.VerticalViewOffset + viewportHeight);
                var caretTop = caretBottom - caretLayoutInfo.Value.ContentHeight;

                // Setting the offset to caretBottom - caretHeight puts the caret's top-left Y at
                // the top of the viewport.
                if (caretHeight > viewportHeight)
                {
                    // top justify the caret content
                    this.VerticalViewOffset = (caretBottom - caretHeight);
                }
                else if (pixelsBelowBottomEdge > 0)
                {
                    this.VerticalViewOffset = this.VerticalViewOffset + pixelsBelowBottomEdge;
                }
                else
                {
                    // For example, with offset 550, content top 520 and padding 10: 550 - 520 + 10
                    // = 40, so the offset becomes 510.
                    var pixelsAboveTopEdge = this.VerticalViewOffset - caretTop + Extent.LayoutPaddingY.LogicalPixels;
                    if (pixelsAboveTopEdge > 0)
                        this.VerticalViewOffset = this.VerticalViewOffset - pixelsAboveTopEdge;
                }
            }            
        } 
        #endregion //EnsureCaretAtOffsetIsFullyInView

        #region EnsureLineContainingOffsetIsFullyInView

        /// <summary>
        /// Returns true when it could act on the line, false otherwise. A line that is not
        /// currently laid out is located through the layout manager and then top- or
        /// bottom-aligned.
        /// </summary>
        internal bool EnsureLineContainingOffsetIsFullyInView(int documentOffset)
		{
            int documentOffsetCount = this.Document.RootNode.AggregateOffsetCount;

            if (documentOffset >= documentOffsetCount)
                documentOffset = Math.Max(0, documentOffsetCount - 1);

            // Only lines that are currently visible are found here; null means the line is outside
            // the visible set.
            var lineElementProxy = this.LineFromDocumentOffset(documentOffset);

			if (lineElementProxy == null)
			{
                ILayoutBlock layoutBlock;
                IRichTextLine line;

                this.LayoutBlockLineFromDocumentOffset(documentOffset, out layoutBlock, out line);

                if (line != null)
                {
                    // The top is measured from the block's content offset, not its overall offset.
                    var top = layoutBlock.ContentOverallOffsetY.LogicalPixels + line.RelativeOffsetY.LogicalPixels;
                    int? firstVisibleDocumentOffset = this.FirstVisibleDocumentOffset;

                    // With a null first visible offset this lifted comparison is false, so the
                    // bottom-aligning branch runs.
                    if (documentOffset <= firstVisibleDocumentOffset)
                        this.VerticalViewOffset = top;
                    else
                    {
                        double viewportheight = this.Presenter.TextArea.ActualHeight;

                        // For example, top 1500, viewport 400 and line height 20 give 1120, which
                        // puts the line's bottom at the viewport's bottom.
                        double newOffset = top - viewportheight + line.OverallHeight.LogicalPixels;

                        this.VerticalViewOffset = Math.Max(0, newOffset);
                    }

                    return true;
                }
			}

			// Reached both for a visible line and when no layout line was found; a null proxy
			// makes the call below return false.
			return this.EnsureLineIsFullyInView(lineElementProxy);

		}

		#endregion //EnsureLineContainingOffsetIsFullyInView

		#region EnsureLineIsFullyInView

		/// <summary>
		/// Scrolls so that a visible line is fully shown. It returns false only for a null line and
		/// true otherwise, even when no scrolling was needed.
		/// </summary>
		internal bool EnsureLineIsFullyInView(LineElementProxy lineElementProxy)
		{
			if (lineElementProxy == null)
				return false;

			if (RichTextEditorUtilities.DoublesAreClose(0, lineElementProxy.TextAreaOffsetY) ||
				lineElementProxy.TextAreaOffsetY <= 0)
			{
				// A line whose top is at or above the viewport top is aligned to the top: for
				// example, offset 300 and line top -12 give 288.
				this.VerticalViewOffset = this.VerticalViewOffset + lineElementProxy.TextAreaOffsetY;
				return true;
			}

			double viewportHeight = this.Presenter.TextArea.ActualHeight;

			if (lineElementProxy.OverallHeight > viewportHeight)
			{
				// A line taller than the viewport is top-aligned at its layout Y, since it cannot
				// fit completely.
				this.VerticalViewOffset = lineElementProxy.LayoutOffsetY;
			}
			else
			{
                // How far the line's bottom extends past the viewport: a line at 390 with height
                // 20 in a 400-pixel viewport gives 10.
                double delta = lineElementProxy.TextAreaOffsetY + lineElementProxy.OverallHeight - this.Presenter.TextArea.ActualHeight  ;

				// Only a positive overflow smaller than the viewport height is scrolled; larger
				// values are left unchanged.
				if (delta > 0 && delta < viewportHeight)
					this.VerticalViewOffset += delta; 
			}

			return true;

		}

		#endregion //EnsureLineIsFullyInView

		#region EnsureXOffsetIsInView

		/// <summary>
		/// Scrolls horizontally so that xOffset is visible, with optional padding. Moving left
		/// keeps twice the padding before the point; moving right places the point one padding
		/// width from the right edge.
		/// </summary>
		internal void EnsureXOffsetIsInView(double xOffset, bool includePadding, bool includeViewportWidthPercentageInPadding = false )
		{
			// The padding is 8 when includePadding is set. The optional extra below is the smaller
			// of the caret line's visible remaining width and a third of the viewport, and the
			// total never goes below 0.
			double padding = 0;

			if (includePadding)
				padding = 8;

			double viewportWidth = this.Presenter.TextArea.ActualWidth;

			if (includeViewportWidthPercentageInPadding)
			{
				var line = this.LineFromDocumentOffset((int)this.Caret.DocumentOffset);

				if (line != null)
					padding += Math.Min(line.OverallWidth - this.HorizontalViewOffset, viewportWidth /3);
				else
 					padding += viewportWidth / 3;
			}

			padding = Math.Max(0, padding);
			

			if (xOffset < this.HorizontalViewOffset)
			{
				// For example, offset 100, x 40 and padding 8 give max(0, 40 - 16) = 24.
				this.HorizontalViewOffset = Math.Max(0, xOffset - padding * 2); 
			}
			else if (xOffset > this.Presenter.TextArea.ActualWidth + this.HorizontalViewOffset &&
					 xOffset - this.HorizontalViewOffset >= viewportWidth )
			{
				// For example, viewport 300, offset 0, x 350 and padding 8 give 350 - 300 + 8 =
				// 58.
				this.HorizontalViewOffset = xOffset - viewportWidth + padding; 
			}
		}

		#endregion //EnsureXOffsetIsInView

        #region ForceImeCompositionEnd

        internal void ForceImeCompositionEnd()
        {
            // The presenter owns the IME composition; this only forwards the request to it.
            if (this.Presenter != null)
                this.Presenter.ForceImeCompositionEnd();
        }

        #endregion //ForceImeCompositionEnd 
        
        #region ForceLayoutProvidersToRebuildLineContentOnNextLayoutPass
        internal void ForceLayoutProvidersToRebuildLineContentOnNextLayoutPass()
        {
            // Each provider is asked to rebuild line content on its next layout pass instead of
            // reusing what it built before.
            foreach (LayoutProvider provider in this.LayoutProviders.Values)
            {
                provider.ForceLineContentRebuildOnNextLayoutPass();
            }
        }
        #endregion //ForceLayoutProvidersToRebuildLineContentOnNextLayoutPass

        #region GetAllVisibleLinesInAllLayoutPlanes

        internal List<LineElementProxy> GetAllVisibleLinesInAllLayoutPlanes()
        {

            // Lines from every plane, collected provider by provider in dictionary order; the
            // first and last entries are used as the view's first and last lines.
            List<LineElementProxy> lines = new List<LineElementProxy>(50);

            // iterate over all the providers and add each providers visible lines
            // to the combined lines list
            foreach (var provider in this.LayoutProviders.Values)
            {
                provider.AddVisibleLinesToList(lines);
            }

            return lines;
        }

        #endregion //GetAllVisibleLinesInAllLayoutPlanes 
        
        #region GetAreDocumentOffsetsInSameParagraph

        /// <summary>
        /// True when both offsets resolve to the same layout block. With includeParagraphMark, an
        /// offset2 exactly at the end of offset1's paragraph (its start plus AggregateOffsetCount)
        /// also counts. If either offset does not resolve, the result is false unless the two
        /// offsets are equal.
        /// </summary>
        internal bool GetAreDocumentOffsetsInSameParagraph(int documentOffset1, int documentOffset2, bool includeParagraphMark)
        {
            if (documentOffset1 == documentOffset2)
                return true;

            ILayoutBlock layoutBlock1;
            ILayoutBlock layoutBlock2;
            IRichTextLine line;

            if (LayoutBlockLineFromDocumentOffset(documentOffset1, out layoutBlock1, out line) &&
                LayoutBlockLineFromDocumentOffset(documentOffset2, out layoutBlock2, out line))
            {
                // if the offsets are in the same layoutblock then return true
                if (layoutBlock1 == layoutBlock2)
                    return true;

                // If the layoutblocks are different we have to see
                // if the paragraph mark needs to be considered.
                if (!includeParagraphMark)
                    return false;

                // since includeParagraphMark is true...

                // ...if the first offset is in a paragraph then
                // see if the second offset is considered at the
                // end of the same paragraph (i.e. the paragraph mark)
                var paragraph = layoutBlock1 as ParagraphLayoutNode;
                if (paragraph != null)
                {
                    int documentOffset = paragraph.DocumentNode.GetDocumentOffset();
                    int totalOffsetCount = paragraph.DocumentNode.AggregateOffsetCount;  // includes newlines and list numbers

                    // For example, a paragraph starting at 100 with 12 offsets accepts offset2 =
                    // 112, the position just past its mark.
                    if (documentOffset2 == documentOffset + totalOffsetCount)
                        return true;
                }
            }

            return false;
        }

        #endregion //GetAreDocumentOffsetsInSameParagraph

        #region GetAreDocumentOffsetsOnSameLine

        /// <summary>
        /// Two offsets are on the same line when they resolve to the same line object; offsets that
        /// do not resolve are never on the same line unless they are equal.
        /// </summary>
        internal bool GetAreDocumentOffsetsOnSameLine(int documentOffset1, int documentOffset2)
        {
            if (documentOffset1 == documentOffset2)
                return true;

            ILayoutBlock layoutBlock1;
            ILayoutBlock layoutBlock2;
            IRichTextLine line1;
            IRichTextLine line2;

            if (LayoutBlockLineFromDocumentOffset(documentOffset1, out layoutBlock1, out line1) &&
                LayoutBlockLineFromDocumentOffset(documentOffset2, out layoutBlock2, out line2))
            {
                if (line1 == line2)
                    return true;
            }

            return false;
        }

        #endregion //GetAreDocumentOffsetsOnSameLine
        
        #region GetCaretLayoutInfo

        /// <summary>
        /// Computes or fetches the caret geometry at an offset. Pending character settings from the
        /// selection act as an override; override results are computed fresh each time and are
        /// never cached.
        /// </summary>
        internal CaretLayoutInfo? GetCaretLayoutInfo(int documentOffset, CharacterSettings settingsOverride = null, LayoutManagerBase.CaretContext caretContext = LayoutManagerBase.CaretContext.CharacterSettingsFollowingCaret)
        {
            if (settingsOverride == null && this.Selection.PendingCharacterSettings != null)
                settingsOverride = this.Selection.PendingCharacterSettings;

            // no caret layout is available while the layout is just beginning
            if ( this.LayoutManager.Status <= LayoutManagerProcessStatus.LayoutBeginning)
                return null;

            // An empty or missing document has no caret layout.
            if (this.Document == null || this.Document.AggregateOffsetCount < 1)
                return null;

            // caret layouts calculated using pending character settings are transient so they are not cached
            if (settingsOverride != null )
                return this.LayoutManager.GetCaretLayoutFromDocumentOffset(documentOffset, settingsOverride, caretContext);

            // The cache key includes the caret context, because the same offset can yield
            // different geometry depending on which side's character settings apply.
            CaretLayoutInfoCacheKey cacheKey = new CaretLayoutInfoCacheKey(documentOffset, caretContext);
           
            CaretLayoutInfo? value;

            if (this.CaretLayoutInfoCache.TryGetValue(cacheKey, out value))
                return value;

            value = this.LayoutManager.GetCaretLayoutFromDocumentOffset(documentOffset, null, caretContext);

            if (value != null)
            {
                // If adding the cache entry fails, the failure is ignored and the computed value
                // is still returned.
                try
                {
                    this.CaretLayoutInfoCache.Add(new CaretLayoutInfoCacheKey(documentOffset, caretContext), value);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // A null result is logged and not cached, so the next call tries again.
                RichTextEditorUtilities.LogDebuggerError(1,
                            "DocumentView",
                            "CaretLayoutInfo not available!");
            }

            return value;

        }

        #endregion //GetCaretLayoutInfo

        #region GetDoesParagraphAtOffsetHaveContent

        internal bool GetDoesParagraphAtOffsetHaveContent(int documentOffset)
        {
            // True only when a paragraph exists at the offset and its document node has child
            // nodes.
            var paragraph = this.LayoutManager.GetParagraphAtDocumentOffset(documentOffset);

            return paragraph != null && ((ParagraphNode)paragraph.DocumentNode).HasChildNodes;
        } 

        #endregion //GetDoesParagraphAtOffsetHaveContent

        #region GetDoesParagraphAtOffsetHaveCustomTabStops

        internal bool GetDoesParagraphAtOffsetHaveCustomTabStops(int documentOffset)
        {
            // Reads HasTabStops from the paragraph's resolved settings; false when no paragraph is
            // found.
            var paragraph = this.LayoutManager.GetParagraphAtDocumentOffset(documentOffset);

            return paragraph != null && paragraph.SettingsResolved.HasTabStops;
        }

        #endregion //GetDoesParagraphAtOffsetHaveCustomTabStops

        #region GetDoesTextAreaContainMouseClickPoint

        internal bool GetDoesTextAreaContainMouseClickPoint(MouseButtonEventArgs e)
        {
             // The mouse position is taken relative to the text area before the containment test.
             return this.Presenter != null && 
                    this.Presenter.TextArea != null && 
                    this.GetDoesTextAreaContacyroRel(e.GetPosition(this.Presenter.TextArea));
        } 

        #endregion //GetDoesTextAreaContainMouseClickPoint

        #region GetDoesTextAreaContacyroRel

        /// <summary>
        /// Returns false when there is no text area; otherwise the text area's ContainsPoint
        /// decides, with the point already in text-area coordinates.
        /// </summary>
        internal bool GetDoesTextAreaContacyroRel(Point pointInTextAreaCoordinates)
        {
            if (this.Presenter != null)
            {
                var textArea = this.Presenter.TextArea;

                if ( textArea != null )
                    return textArea.ContainsPoint(pointInTextAreaCoordinates);
            }

            return false;
        }

        #endregion //GetDoesTextAreaContacyroRel

        #region GetIsDocumentOffsetAfterParagraphMark

        /// <summary>
        /// True when the offset equals the document offset of the paragraph it resolves to. For the
        /// first paragraph that is offset 0.
        /// </summary>
        internal bool GetIsDocumentOffsetAfterParagraphMark(int documentOffset)
        {
            ILayoutBlock layoutblock;
            IRichTextLine line;

            if (this.LayoutBlockLineFromDocumentOffset(documentOffset, out layoutblock, out line) &&
                layoutblock is ParagraphLayoutNode)
            {
                int offset = ((ParagraphLayoutNode)layoutblock).DocumentNode.GetDocumentOffset();

                if (documentOffset == offset)
                    return true;
            }

            return false;
        }

        #endregion //GetIsDocumentOffsetAfterParagraphMark

        #region GetIsDocumentOffsetAfterView

        internal bool GetIsDocumentOffsetAfterView(int documentOffset)
        {
            // A null last visible offset makes the lifted comparison false, so the offset is not
            // reported as after the view.
            int? lastVisibleOffset =this.LastVisibleDocumentOffset;

            return documentOffset > lastVisibleOffset;
        }

        #endregion //GetIsDocumentOffsetAfterView

        #region GetIsDocumentOffsetAtBeginningOrEndOfLine

        /// <summary>
        /// Decides whether the offset sits at a line boundary by checking that a neighbouring
        /// offset lies on a different line. The neighbour is one before the offset (minus any list
        /// prefix) for the beginning, or one after it for the end. If the neighbour does not
        /// resolve, the result is false.
        /// </summary>
        internal bool GetIsDocumentOffsetAtBeginningOrEndOfLine(bool beginning, int documentOffset, bool backupBeforeTabsIfBeginning = true)
        {
            // The offset is first normalised into the document's valid range.
            documentOffset = RichTextEditorUtilities.EnsureOffsetIsValid(documentOffset, this.Document);

            if (beginning && documentOffset < 1)
                return true;

            if ( beginning == false && documentOffset >= this.Document.RootNode.AggregateOffsetCount )
                return true;

            ILayoutBlock layoutBlock1, layoutBlock2; 
            IRichTextLine line1,line2 ;

            if (!beginning) // end
            {
                // For the end test, an offset sitting on a paragraph mark is moved by the
                // paragraph-mark adjustment; otherwise the newline adjustment is applied.
                int adjustedOffset = RichTextEditorUtilities.AdjustDocumentOffsetForParagraphMark(documentOffset, this.Document);

                if (documentOffset != adjustedOffset)
                    documentOffset = adjustedOffset;
                else
                    documentOffset = RichTextEditorUtilities.AdjustDocumentOffsetForNewLine(documentOffset, this);
            }

            // if backupBeforeTabsIfBeginning is true then we want to walk backward
            // to see if there are some tabs and then the beginning of a line
            if (beginning && backupBeforeTabsIfBeginning == true)
            {
                RichTextDocument doc = this.Document;

                // Steps back over each tab character, one character at a time, stopping at offset
                // 0. For example, with tabs at 38 and 39, offset 40 becomes 38.
                for (; documentOffset > 0 ; documentOffset--)
                {
                    string s = doc.GetTextInSpan(new DocumentSpan(documentOffset - 1, 1));

                    if (s != "\t")
                        break;
                }

            }

            if (this.LayoutBlockLineFromDocumentOffset(documentOffset, out layoutBlock1, out line1))
            {
                int xoffsetOffset = beginning ? -1 : 1;

                if (beginning && layoutBlock1 is LayoutNodeBase)
                {
                    // At the beginning, the neighbour also skips the paragraph's prefix offsets:
                    // offset 38 with prefix 2 is compared with 35.
                    xoffsetOffset -= ((LayoutNodeBase)layoutBlock1).DocumentNode.PrefixOffsetCount;
                }

                if (this.LayoutBlockLineFromDocumentOffset(
                                            documentOffset + xoffsetOffset,
                                            out layoutBlock2,
                                            out line2))
                {
                    return line1 != line2;
                }
            }

            return false;
        }

        #endregion //GetIsDocumentOffsetAtBeginningOrEndOfLine

        #region GetIsDocumentOffsetAtBeginningOfLineInList

        internal bool GetIsDocumentOffsetAtBeginningOfLineInList(int documentOffset)
        {
            // make sure the document offset is in a list
            if (this.GetIsDocumentOffsetInList(documentOffset))
                // there is an intermixing of list indicator offset values with paragraph offsets
                // which is making this problematic: Explicitly check if the doc offset in layout blocks
                // is at the beginning of their line 
                return this.GetIsDocumentOffsetAtBeginningOrEndOfLine(true, documentOffset);

            // Only offsets in list paragraphs are checked; the beginning-of-line test then runs
            // with the tab back-up on.
            return false;
        }

        #endregion //GetIsDocumentOffsetAtBeginningOfLineInList

        #region GetIsDocumentOffsetAtBeginningOfList

        internal bool GetIsDocumentOffsetAtBeginningOfList(int documentOffset)
        {
            // Null means the offset is not in a list.
            var paragraphs = this.Document.GetParagraphsInListAtOffset(documentOffset);

            if (paragraphs != null)
            {
                ParagraphNode paragraph = paragraphs.First();

                // The list begins at the first paragraph's start or right after its prefix: a
                // paragraph at 200 with prefix 2 matches 200 or 202.
                return documentOffset == paragraph.GetDocumentOffset() ||
                       documentOffset == paragraph.GetDocumentOffset() + paragraph.PrefixOffsetCount;
            }

            return false;
        } 

        #endregion //GetIsDocumentOffsetAtBeginningOfList

        #region GetIsDocumentOffsetAtBeginningOfParagraph

        internal bool GetIsDocumentOffsetAtBeginningOfParagraph(int documentOffset, bool includeListNumbers = false)
        {
            // Offsets below 1 count as a paragraph start before any validation or lookup.
            if (documentOffset < 1)
                return true;

            documentOffset = RichTextEditorUtilities.EnsureOffsetIsValid(documentOffset, this.Document);
            
            var paragraphLayoutNode = this.LayoutManager.GetParagraphAtDocumentOffset(documentOffset);

            if (paragraphLayoutNode == null)
                return false;

            var paragraphNode = paragraphLayoutNode.DocumentNode as ParagraphNode;

            if (paragraphNode == null )
                return false;

            if (includeListNumbers)
                return paragraphNode.GetDocumentOffset() == documentOffset;

            // Without list numbers, the start is after the prefix: a paragraph at 50 with prefix 3
            // starts at 53.
            return paragraphNode.GetDocumentOffset() + paragraphNode.PrefixOffsetCount == documentOffset;
        }

        #endregion //GetIsDocumentOffsetAtBeginningOfParagraph

        #region GetIsDocumentOffsetAtListIndicator

        internal bool GetIsDocumentOffsetAtListIndicator(int documentOffset)
        {
            // make sure the document offset is in a list
            if (this.GetIsDocumentOffsetInList(documentOffset))
                return this.GetIsDocumentOffsetAtBeginningOfParagraph(documentOffset, true);

            // The list indicator is the paragraph start including list numbers, and only
            // paragraphs in a list qualify.
            return false;
        }

        #endregion //GetIsDocumentOffsetAtListIndicator 
        
        #region GetIsDocumentOffsetBeforeView

        internal bool GetIsDocumentOffsetBeforeView(int documentOffset)
        {
            int? firstVisibleOffset = this.FirstVisibleDocumentOffset;

            // A null first visible offset makes the lifted comparison false.
            return documentOffset < firstVisibleOffset;
        }

        #endregion //GetIsDocumentOffsetBeforeView

        #region GetIsDocumentOffsetInFirstParagraphOfList

        internal bool GetIsDocumentOffsetInFirstParagraphOfList(int documentOffset)
        {
            var paragraphs = this.Document.GetParagraphsInListAtOffset(documentOffset);

            if (paragraphs != null)
            {
                ParagraphNode paragraph = paragraphs.First();

                // Tests the first list paragraph's span, built with both flags set, for the
                // offset.
                return paragraph.GetDocumentSpan(true, true).Contains(documentOffset);
            }
            
            return false;
        }

        #endregion //GetIsDocumentOffsetInFirstParagraphOfList

        #region GetIsDocumentOffsetInList

        internal bool GetIsDocumentOffsetInList(int documentOffset)
        {
            documentOffset = RichTextEditorUtilities.EnsureOffsetIsValid(documentOffset, this.Document);

            var paragraphLayoutNode = this.LayoutManager.GetParagraphAtDocumentOffset(documentOffset);

			if (paragraphLayoutNode != null)
			{
				var paragraphNode = paragraphLayoutNode.DocumentNode as ParagraphNode;

				// A paragraph is treated as a list item when it has prefix offsets, which hold its
				// list numbering.
				if (paragraphNode != null)
					return paragraphNode.PrefixOffsetCount > 0;
			}

            return false;
        }

        #endregion //GetIsDocumentOffsetInList

        #region GetIsDocumentOffsetInView

        /// <summary>
        /// Partly in view means neither before the first visible offset nor after the last. When
        /// fullyInView is set, the line must also be visible and its bottom must fit in the
        /// viewport; a line taller than the viewport counts as fully in view.
        /// </summary>
        internal bool GetIsDocumentOffsetInView(int documentOffset, bool fullyInView = false)
        {
            bool inView = !this.GetIsDocumentOffsetBeforeView(documentOffset) &&
												 !this.GetIsDocumentOffsetAfterView(documentOffset);

            if (fullyInView == false)
                return inView;

            if ( inView == false )
                return inView;

            // Look up the line for the passed in offset and if it's
            // not laid out fail
            var lineProxy = this.LineFromDocumentOffset(documentOffset);

            // A line that is not currently visible cannot be fully in view.
            if (lineProxy == null)
                return false;

            double viewportHeight = this.Presenter.TextArea.ActualHeight;

            if (lineProxy.OverallHeight > viewportHeight)
                return true;

            // For example, a line at 380 with height 30 in a 400-pixel viewport ends at 410, so
            // the result is false.
            if ( lineProxy.TextAreaOffsetY+ lineProxy.OverallHeight <= viewportHeight )
                return true;

            return false;
        }

        #endregion //GetIsDocumentOffsetInView

        #region GetIsFirstVisibleLineTheFirstDocumentLine

        internal bool GetIsFirstVisibleLineTheFirstDocumentLine(out LineElementProxy firstVisibleLine)
        {
            // The out value is null unless the first visible line contains offset 0.
            firstVisibleLine = null;

            var lines = this.GetAllVisibleLinesInAllLayoutPlanes();

            if (lines.Count < 1)
                return false;

            var line = lines[0];

            bool foundIt = line.GetDoesLineContainDocumentOffset(0);

            if (foundIt)
                firstVisibleLine = line;

            return foundIt;
        }

        #endregion //GetIsFirstVisibleLineTheFirstDocumentLine

        #region GetIsLastVisibleLineTheLastDocumentLine

        internal bool GetIsLastVisibleLineTheLastDocumentLine(out LineElementProxy lastVisibleLine)
        {
            // The out value is null unless the last visible line contains the document's last
            // offset.
            lastVisibleLine = null;
            
            var lines = this.GetAllVisibleLinesInAllLayoutPlanes();

            if (lines.Count < 1)
                return false;


            var line = lines[lines.Count - 1];

            bool foundIt = line.GetDoesLineContainDocumentOffset(this.Document.AggregateOffsetCount - 1);

            if ( foundIt ) 
                lastVisibleLine = line;

            return foundIt;
        }

        #endregion //GetIsLastVisibleLineTheLastDocumentLine

        #region GetIsLineFullyInView

        internal bool GetIsLineFullyInView(LineElementProxy lineElementProxy)
        {
            if (lineElementProxy == null)
                return false;

            // if the top of the line is not on the visible area then return false
            if (lineElementProxy.TextAreaOffsetY < 0)
                return false;

            // The bottom may pass the viewport edge by a rounding amount and still count as
            // inside, because a near-zero delta is accepted.
            double delta = lineElementProxy.TextAreaOffsetY + lineElementProxy.OverallHeight - this.Presenter.TextArea.ActualHeight;

            return RichTextEditorUtilities.DoublesAreClose(0, delta) || delta <= 0;

        }

        #endregion //GetIsLineFullyInView

        #region GetLayoutProviderForContentElementHost

        /// <summary>
        /// Returns the existing provider for the host, so layoutPlane is only used when a provider
        /// is first created.
        /// </summary>
        internal LayoutProvider GetLayoutProviderForContentElementHost(IContentElementHost contentElementHost, LayoutPlane layoutPlane)
        {
            if (this.LayoutProviders.ContainsKey(contentElementHost))
                return this.LayoutProviders[contentElementHost];

            LayoutProvider layoutProvider = new LayoutProvider(this, contentElementHost, layoutPlane);
            this.LayoutProviders.Add(contentElementHost, layoutProvider);
            return layoutProvider;
        }

        #endregion //GetLayoutProviderForContentElementHost 
        
        #region GetOverallLayoutRectOfTextLayerViewport

        internal Rect GetOverallLayoutRectOfTextLayerViewport()
        {
            // Uses the last measured size of the first middle-plane provider found; Rect.Empty
            // when there is none.
            foreach (var layoutProvider in this.LayoutProviders.Values)
            {
                if (layoutProvider.ContentElementHost.LayoutPlane == LayoutPlane.Middle)
                    return new Rect(new Point(0, this.VerticalViewOffset), layoutProvider.LastMeasureSize);
            }

            return Rect.Empty;
        }

        #endregion //GetOverallLayoutRectOfTextLayerViewport 

		#region GetVisibleLinesInTextLayerAsArray

		internal LineElementProxy[] GetVisibleLinesInTextLayerAsArray()
		{
            // Copies the lazy sequence into an array, so later layout changes do not affect the
            // result.
            return new List<LineElementProxy>(this.VisibleLinesInMiddleLayer).ToArray();
		}

		#endregion //GetVisibleLinesInTextLayerAsArray

		#region InitializeFrom

		internal void InitializeFrom(RichDocumentView view)
		{
			// Only the vertical offset is copied, and it is clamped against this view's own
			// maximum.
			this.VerticalViewOffset = view.VerticalViewOffset;
		} 

		#endregion //InitializeFrom

		#region LayoutBlockLineFromDocumentOffset

		internal bool LayoutBlockLineFromDocumentOffset(int documentOffset, out ILayoutBlock layoutBlock, out IRichTextLine line)
		{
			// layoutBlock can be non-null even when the result is false, because it is assigned
			// before the line lookup.
			layoutBlock = this.LayoutManager.GetParagraphAtDocumentOffset(documentOffset);

			if (layoutBlock != null)
			{
				line = layoutBlock.GetLineAtDocumentOffset(documentOffset);

				if (line != null)
					return true;
			}

			line = null;
			return false;
		}

		#endregion //LayoutBlockLineFromDocumentOffset

        #region LayoutPointFromTextAreaPoint

        internal Point LayoutPointFromTextAreaPoint(Point pointInTextAreaCoordinates)
        {
            // The inverse of TextAreaPointFromLayoutPoint; X is not shifted by
            // HorizontalViewOffset.
            return new Point(pointInTextAreaCoordinates.X, pointInTextAreaCoordinates.Y + this.VerticalViewOffset);
        }

        #endregion //LayoutPointFromTextAreaPoint

        #region LayoutPointFromDocumentOffset

        internal Point? LayoutPointFromDocumentOffset(int documentOffset, bool isDocumentOffsetAtSelectionEnd = false)
        {
            // If the offset being passed in is the end of
            // a selection then get the layout info for it with the appropriate caret
            // context so we won't be confused as to if to return the prefixoffset or
            // suffixoffset point.
            LayoutManagerBase.CaretContext caretContext = isDocumentOffsetAtSelectionEnd
                ? LayoutManagerBase.CaretContext.CharacterSettingsPrecedingCaret
                : LayoutManagerBase.CaretContext.CharacterSettingsFollowingCaret;

            // The caret's top-left point is the offset's layout point; the result is null when no
            // caret layout exists.
            var caretLayoutInfo = this.GetCaretLayoutInfo(documentOffset, null, caretContext);

            if (caretLayoutInfo != null)
                return caretLayoutInfo.Value.OverallTopLeftCaretPoint;

            return null;
        }

        #endregion //LayoutPointFromDocumentOffset

        #region LineFromDocumentOffset

        /// <summary>
        /// Searches only lines that are currently visible, in all planes, so offsets scrolled out
        /// of view give null.
        /// </summary>
        internal LineElementProxy LineFromDocumentOffset(int documentOffset)
        {
            var lines = this.GetAllVisibleLinesInAllLayoutPlanes();

            foreach (var line in lines)
			{
				if (line.GetDoesLineContainDocumentOffset(documentOffset))
					return line;
			}

			return null;
        }

        #endregion // LineFromDocumentOffset

        #region LineFromTextAreaOffsetY

        internal LineElementProxy LineFromTextAreaOffsetY(double textAreaOffsetY)
        {
            // Returns the first middle-layer line whose vertical band contains the Y value.
            if (this.VisibleLinesInMiddleLayerCount < 1)
                return null;

            foreach (var line in this.VisibleLinesInMiddleLayer)
            {
                if (line.GetDoesLineContainTextAreaOffsetY(textAreaOffsetY))
                    return line;
            }

            return null;
        }

        #endregion //LineFromTextAreaOffsetY

		#region LinesFromTextAreaOffsetY

		/// <summary>
		/// Yields every middle-layer line at the Y value, since lines from different middle hosts
		/// can share the same Y.
		/// </summary>
		internal IEnumerable<LineElementProxy> LinesFromTextAreaOffsetY( double textAreaOffsetY )
		{
			if (this.VisibleLinesInMiddleLayerCount < 1)
				yield break;
			else
				foreach (var line in this.VisibleLinesInMiddleLayer)
				{
					if (line.GetDoesLineContainTextAreaOffsetY(textAreaOffsetY))
					{
						yield return line;
					}
				}
		}

		#endregion //LinesFromTextAreaOffsetY 
 
        #region MakeCaretPositionPreferredAfterNextLayout

        internal void MakeCaretPositionPreferredAfterNextLayout()
        {
            // Consumed by the next ProcessOnLayoutChanged.
            _makeCaretPositionPreferredAfterNextLayout = true;
        }

        #endregion //MakeCaretPositionPreferredAfterNextLayout

		#region OnDocumentContentChanged

		internal void OnDocumentContentChanged(object sender, DocumentContentChangedEventArgs e)
		{
			// Cached caret layouts are cleared first because the edit may have shifted every
			// offset after it.
			this.ClearCaretLayoutInfoCache();

			// A compatible version means offsets can be carried forward: ranges, caret and layers
			// are updated in place and selection events are raised. Otherwise everything is
			// rebuilt as for a new document.
			if ( this.Document.CurrentVersion.IsCompatibleWith(_lastDocumentVersion) )
			{
				this.Selection.EnsureAllRangesAreCurrent(false);

				this.Selection.OnDocumentContentChanged();

				// The caret is moved to the current version after the selection ranges are updated
				// and before layers are refreshed, so the redrawn caret uses the translated
				// offset.
				this.Caret.TranslateDocumentOffsetToCurrentVersion();

				// Refresh the layout since we no longer invalidate the layout when we want to force a refresh
				this.RefreshLayersLayout();

				this.SelectionManager.RaiseSelectionChangedEvents();
			}
			else
				this.ProcessDocumentContentsReplacement();

            // use BeginInvoke so this doesn't have to be run synchronously on the ui dispatcher
            this.RichTextEditor.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Runs later on the dispatcher, after the content change has been processed.
				this.UpdateVisibilityOfScrollBars();

			}));
		}

		#endregion //OnDocumentContentChanged

		#region OnDocumentReadOnlyStatusChange

		internal void OnDocumentReadOnlyStatusChange()
		{
			// Forwards the read-only change to the presenter.
			if (this.Presenter != null)
			{
				this.Presenter.OnDocumentReadOnlyStatusChange();
			}
		}

		#endregion //OnDocumentReadOnlyStatusChange 

		#region OnImeStateChanged

		internal void OnImeStateChanged()
		{
			// Forwards the IME state change to the presenter.
			if (this.Presenter != null)
				this.Presenter.OnImeStateChanged();
		}

		#endregion //OnImeStateChanged

        #region OnIsMultiSelectEnabledChanged

        internal void OnIsMultiSelectEnabledChanged(bool newValue)
        {
            // Turning multi-select off drops the extra ranges; turning it on changes nothing.
            if (newValue == false)
                this.Selection.ClearMultipleSelections();
        }

        #endregion //OnIsMultiSelectEnabledChanged

        #region OnTextAreaInitialized

        internal void OnTextAreaInitialized()
        {
            // Generators that already exist are told first; then the text area background is bound
            // one-way to the editor's DocumentBackground.
            foreach (var adornmentGenerator in this.AdornmentGenerators.Values)
                adornmentGenerator.OnTextAreaInitialized();

            Binding cellPaddingBinding = new Binding();
            cellPaddingBinding.Source = this.RichTextEditor;
            cellPaddingBinding.Path = new PropertyPath("DocumentBackground");
            cellPaddingBinding.Mode = BindingMode.OneWay;

            this.Presenter.TextArea.SetBinding(Panel.BackgroundProperty, cellPaddingBinding);
        }

        #endregion //OnTextAreaInitialized
        
        #region OnVerticalViewOffsetChangedByUser

        internal void OnVerticalViewOffsetChangedByUser()
        {
            // Consumed by ProcessOnLayoutChanged, which re-captures the first and last visible
            // positions once layout is past its beginning.
            _updateCachedPositionInfoAfterNextLayout = true;
        }

        #endregion //OnVerticalViewOffsetChangedByUser

        #region PerformHitTestOnDocumentOffset

        internal RichTextHitTestResult[] PerformHitTestOnDocumentOffset(int documentOffset, bool includeAllOverlappingHits = false)
        {
            // Hit-tests at the caret point for the offset; null when no layout point exists.
            var pointInLayoutManagerCoordinates = this.LayoutPointFromDocumentOffset(documentOffset);

            if (pointInLayoutManagerCoordinates != null)
                return this.LayoutManager.HitTest(pointInLayoutManagerCoordinates.Value, includeAllOverlappingHits);

            return null;
        }

        #endregion //PerformHitTestOnDocumentOffset

        #region PerformHitTestOnLayoutPoint

        internal RichTextHitTestResult[] PerformHitTestOnLayoutPoint(Point layoutPoint, bool includeAllOverlappingHits = false)
        {
            // Passes the layout point straight to the layout manager's hit test.
            return this.LayoutManager.HitTest(layoutPoint, includeAllOverlappingHits);
        }

        #endregion //PerformHitTestOnLayoutPoint

        #region PerformHitTestOnTextAreaPoint

        internal RichTextHitTestResult[] PerformHitTestOnTextAreaPoint(Point textAreaPoint, bool includeAllOverlappingHits = false)
        {
            // The point is converted to layout coordinates, which adds VerticalViewOffset to Y,
            // before the hit test.
            return this.LayoutManager.HitTest(this.LayoutPointFromTextAreaPoint(textAreaPoint), includeAllOverlappingHits);
        } 

        #endregion //PerformHitTestOnTextAreaPoint

        #region ProcessTemplateChange

        /// <summary>
        /// Releases everything tied to the old template: generators, layout providers and the
        /// cursor helper. Nothing is rebuilt here.
        /// </summary>
        internal void ProcessTemplateChange()
        {
            this.UnloadAdornmentGenerators();
            this.DisposeLayoutProviders();
            _cursorHelper = null;
        }

        #endregion //ProcessTemplateChange

        #region RecreateAdornmentGenerators

        internal void RecreateAdornmentGenerators()
        {
            // Unloading first keeps AddAdornmentGenerators from adding duplicate keys; the layer
            // refresh then lets the new generators draw.
            if (this.AdornmentGenerators.Count != 0)
                this.UnloadAdornmentGenerators();

            this.AddAdornmentGenerators();

            this.RefreshLayersLayout();
        }

        #endregion //RecreateAdornmentGenerators

        #region ShowContextMenu

        internal void ShowContextMenu()
        {
            // Opens the menu at the caret's pixel location.
            this.ShowContextMenu(this.Caret.PixelLocation);
        }

        internal void ShowContextMenu(MouseButtonEventArgs e)
        {
            // The click position is taken relative to the editor's view layout panel, the same
            // element the menu is placed against.
            this.ShowContextMenu(e.GetPosition(this.RichTextEditor.RichDocumentViewLayoutPanel));
        }

        /// <summary>
        /// Builds a new menu on every call: Cut, Copy, Paste, a separator and an Insert Table
        /// submenu offering square sizes 1 to 5. The editor's ContextMenuOpening event can cancel
        /// it. The handlers wired below clean up and restore focus when the menu closes.
        /// </summary>
        internal void ShowContextMenu(Point point)
        {
            var richTextEditor = this.RichTextEditor;

            UIElement placementTarget = richTextEditor.RichDocumentViewLayoutPanel; 

            _contextMenu = new XamContextMenu
            {
                Placement = PlacementMode.Point,
                PlacementTarget = placementTarget,
                VerticalOffset = point.Y,
                HorizontalOffset = point.X,
                FontFamily = this.RichTextEditor.FontFamily
            };

            // Reuses the placement target's menu manager if it has one, creates one otherwise, and
            // sets it to custom open mode so the menu opens through IsOpen below.
            var contextMenuManager = ContextMenuService.GetManager(placementTarget);
            if (contextMenuManager == null)
            {
               contextMenuManager = new ContextMenuManager();
            }

            contextMenuManager.OpenMode = OpenMode.Custom;
            ContextMenuService.SetManager(placementTarget, contextMenuManager);

            contextMenuManager.ContextMenu = _contextMenu;
                
            // Cut and Paste start disabled when the editor is read-only; Copy is always enabled
            // here.
            _contextMenu.Items.Add(this.CreateContextMenuItemWithCommand(RichTextEditorUtilities.GetString("MI_Cut"), RichTextEditorCommandType.Cut, !richTextEditor.IsReadOnlyResolved));
            _contextMenu.Items.Add(this.CreateContextMenuItemWithCommand(RichTextEditorUtilities.GetString("MI_Copy"), RichTextEditorCommandType.Copy));
            _contextMenu.Items.Add(this.CreateContextMenuItemWithCommand(RichTextEditorUtilities.GetString("MI_Paste"), RichTextEditorCommandType.Paste, !richTextEditor.IsReadOnlyResolved));

            var separator = new XamMenuSeparator();
            _contextMenu.Items.Add(separator);

            // The parent item only hosts the size submenu and is disabled in read-only mode.
            XamMenuItem insertTableMenuItem = new XamMenuItem()
            {
                Header = RichTextEditorUtilities.GetString("MI_InsertTable"),
                IsEnabled = !richTextEditor.IsReadOnlyResolved
            };

            _contextMenu.Items.Add(insertTableMenuItem);

            // The delegate is declared as null first so that the lambda can refer to itself when
            // it detaches from the items.
            EventHandler insertTableSubMenuItemClicked = null;

            // Inserts a table of the clicked size at the selection start with FitContentsWindow
            // behaviour and no fixed height, with undo logging started beforehand. It then puts
            // the caret in the table's first paragraph, after any list prefix.
            insertTableSubMenuItemClicked = (sender, args) =>
            {
                var xamMenuItem = (XamMenuItem)sender;

                var rowsCols = xamMenuItem.Tag as Tuple<int, int>;

                TableExtentBehavior behavior = TableExtentBehavior.FitContentsWindow;
                Extent? height = null;

                RichTextEditorUtilities.StartUndoLogging(richTextEditor);
                string error = null;

                var tableNode = this.RichTextEditor.Document.InsertTable(
                                                this.RichTextEditor.Selection.Start,
                                                rowsCols.Item2,
                                                rowsCols.Item1,
                                                ref error,
                                                behavior,
                                                null,
                                                height);

                int offset = tableNode.GetDocumentOffset();

                ParagraphNode p = NodeUtils.GetNodeAtDocumentOffset<ParagraphNode>(tableNode.Document, offset);

                if (p != null)
                    offset += p.PrefixOffsetCount;

                // The caret goes to the table start plus the prefix offsets of the paragraph found
                // there.
                this.Caret.SetDocumentOffset(offset, true, true);


                // detach from sub items AFTER the command has been invoked since it relies on the sender
                foreach (var item in insertTableMenuItem.Items)
                {
                    ((XamMenuItem)item).Click -= insertTableSubMenuItemClicked;
                }
            };

            insertTableMenuItem.Items.Add(this.CreateContextMenuItemWithEvent(RichTextEditorUtilities.GetString("MI_InsertTable_1x1"), insertTableSubMenuItemClicked, new Tuple<int,int>(1,1)));
            insertTableMenuItem.Items.Add(this.CreateContextMenuItemWithEvent(RichTextEditorUtilities.GetString("MI_InsertTable_2x2"), insertTableSubMenuItemClicked, new Tuple<int,int>(2,2)));

            insertTableMenuItem.Items.Add(this.CreateContextMenuItemWithEvent(RichTextEditorUtilities.GetString("MI_InsertTable_3x3"), insertTableSubMenuItemClicked, new Tuple<int,int>(3,3)));
            insertTableMenuItem.Items.Add(this.CreateContextMenuItemWithEvent(RichTextEditorUtilities.GetString("MI_InsertTable_4x4"), insertTableSubMenuItemClicked, new Tuple<int,int>(4,4)));
            insertTableMenuItem.Items.Add(this.CreateContextMenuItemWithEvent(RichTextEditorUtilities.GetString("MI_InsertTable_5x5"), insertTableSubMenuItemClicked, new Tuple<int,int>(5,5)));

            ContextMenuOpeningEventArgs cancelEventArgs = new ContextMenuOpeningEventArgs(_contextMenu);
            // Listeners can cancel through the event args; if they do, the menu is not opened.
            richTextEditor.RaiseContextMenuOpening(cancelEventArgs);

            // If a listener cancelled, then return.
            if (cancelEventArgs.Cancel)
                return;

            EventHandler<Infragistics.Controls.Menus.OpeningEventArgs> contextMenuOpening = null;

            // On opening, command CanExecute is re-queried so Cut and Paste reflect the current
            // state; the handler then removes itself so it runs once.
            contextMenuOpening = (sender, args) =>
            {
                CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));

                _contextMenu.Opening -= contextMenuOpening;
            };

            // Wire up the event handlers.
            EventHandler<CancellableEventArgs> contextMenuClosing = (sender, args) =>
            {
                // Raise the closing event on the editor.
                ContextMenuClosingEventArgs closingEventArgs = new ContextMenuClosingEventArgs(_contextMenu);
                // Passes menu closing on to the editor as its ContextMenuClosing event.
                richTextEditor.RaiseContextMenuClosing(closingEventArgs);
            };

            EventHandler<EventArgs> contextMenuClosed = null;

            // After close, the handlers are detached, focus goes back to the active view's
            // presenter, and the field is cleared so CloseContextMenuIfOpen sees no menu.
            contextMenuClosed = (sender, args) =>
            {
                _contextMenu.PopupParent = null;

                // Remove the event handlers.
                _contextMenu.Closed -= contextMenuClosed;
                _contextMenu.Closing -= contextMenuClosing;

                richTextEditor.SetFocusToActiveViewPresenter();

                // Clear the private member.
                _contextMenu = null;
            };

            _contextMenu.Opening += contextMenuOpening;
            _contextMenu.Closing += contextMenuClosing;
            _contextMenu.Closed += contextMenuClosed;
            // The placement target becomes the popup parent only if it is a Panel; otherwise the
            // parent is null.
            _contextMenu.PopupParent = placementTarget as Panel;
            _contextMenu.IsOpen = true;
        } 

        #endregion //ShowContextMenu

        #region TextAreaPointFromLayoutPoint

        internal Point TextAreaPointFromLayoutPoint(Point layoutPoint)
        {
            // Subtracts VerticalViewOffset: layout (30,250) with offset 200 becomes text-area
            // (30,50).
            return new Point(layoutPoint.X, layoutPoint.Y - this.VerticalViewOffset);
        }

        #endregion //TextAreaPointFromLayoutPoint

        #region TextAreaPointFromDocumentOffset

        internal Point? TextAreaPointFromDocumentOffset(int documentOffset, bool isDocumentOffsetAtSelectionEnd = false)
        {
            // Computes the caret layout point, then shifts it into text-area space; null when no
            // caret layout exists.
            var layoutPoint = this.LayoutPointFromDocumentOffset(documentOffset, isDocumentOffsetAtSelectionEnd);
            if (layoutPoint == null)
                return null;
            return TextAreaPointFromLayoutPoint(layoutPoint.Value);
        }

        #endregion //TextAreaPointFromDocumentOffset

        #region SetCursor

        /// <summary>
        /// Holding Ctrl over content gives the hyperlink cursor. Table areas map to move, resize
        /// and select cursors, and cell content and the right border fall back to the I-beam when
        /// the editor is read-only. Any other area gives the I-beam.
        /// </summary>
        internal void SetCursor(RichTextHitTestResultArea hitTestResultArea, MouseEventArgs e)
        {
            RichTextCursorType cursorType = RichTextCursorType.IBeam;

            if (hitTestResultArea == RichTextHitTestResultArea.Content && PresentationUtilities.IsModifierPressed(ModifierKeys.Control))
                cursorType = RichTextCursorType.Hyperlink;
            else
                switch (hitTestResultArea)
                {
                    case RichTextHitTestResultArea.TableCellContent:
                        cursorType = this.RichTextEditor.IsReadOnlyResolved ? RichTextCursorType.IBeam : RichTextCursorType.VerticalMoveTextBox;
                        break;

                    case RichTextHitTestResultArea.TableCellRightBorderOrPadding:
                        cursorType = this.RichTextEditor.IsReadOnlyResolved ? RichTextCursorType.IBeam : RichTextCursorType.SizeWE;
                        break;

                    case RichTextHitTestResultArea.TableCellTopBorderOrPadding:
                        cursorType = RichTextCursorType.SelectCell;
                        break;

                    case RichTextHitTestResultArea.TableColumn:
                        cursorType = RichTextCursorType.SelectColumn;
                        break;

                    case RichTextHitTestResultArea.TableRow:
                        cursorType = RichTextCursorType.SelectRow;
                        break;

                    case RichTextHitTestResultArea.TableCellBottomBorderOrPadding:
                        cursorType = RichTextCursorType.SizeNWSE;
                        break;

                    default:
                        cursorType = RichTextCursorType.IBeam;
                        break;
                }

            this.UpdateCursorHelperWithCursorType(cursorType, e);
        }

        #endregion //SetCursor 
        
        #region UpdateCursorHelperWithCursorType

        internal void UpdateCursorHelperWithCursorType(RichTextCursorType cursorType, MouseEventArgs e)
        {
            // InitializeCursorHelper returns true for cursor types drawn from a template, which
            // must be shown before the mouse move is processed.
            CustomCursorHelper cursorHelper = this.CursorHelper;

            // common helper method that initializes the cursor helper based on the cursor type.
            // It returns true if the cursor type is a special, custom cursor type so we 
            // have to show its template.
            if (RichTextCursorManager.InitializeCursorHelper(cursorType, cursorHelper))
            {
                cursorHelper.ShowTemplate();
                cursorHelper.ProcessMouseMove(e);
            }
            else
            {

                // Note to avoid a blip in the rendering we always want to call ProcessMouseMove even
                // if we're setting the cursor to the system arrow
                cursorHelper.ProcessMouseMove(e);

            }

            // The presenter is told the text area's resulting Cursor after the helper has set it.
            this.Presenter.OnCursorChanged(this.Presenter.TextArea.Cursor);
        } 

        #endregion //UpdateCursorHelperWithCursorType

        #region UpdateVisibilityOfScrollBars

        /// <summary>
        /// Decides the vertical bar first and then the horizontal bar, whose Auto check depends on
        /// the vertical decision. Under Auto/Auto, a horizontal bar that appears can shorten the
        /// viewport enough to need the vertical bar after all. In an infinite-height container the
        /// vertical bar stays collapsed.
        /// </summary>
        internal void UpdateVisibilityOfScrollBars()
        {
            var scrollManager = this.ScrollManager;
            var richTextEditor = this.RichTextEditor;

            Visibility verticalVisibility = Visibility.Visible;

            if (richTextEditor.IsInInfiniteHeightContainer)
                verticalVisibility = Visibility.Collapsed;
            else
            {
                switch (richTextEditor.VerticalScrollBarVisibility)
                {
                    case ScrollBarVisibility.Auto:
                        // The argument says whether the horizontal bar is explicitly Visible,
                        // since an Auto horizontal bar has not been decided yet.
                        verticalVisibility = scrollManager.GetIsVerticalScrollBarNeeded(richTextEditor.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                        break;

                    case ScrollBarVisibility.Disabled:
                    case ScrollBarVisibility.Hidden:
                        verticalVisibility = Visibility.Collapsed;
                        break;

                    case ScrollBarVisibility.Visible:
                        verticalVisibility = Visibility.Visible;
                        break;
                }
            }

            Visibility horizontalVisibility = Visibility.Visible;

            switch (richTextEditor.HorizontalScrollBarVisibility)
            {
                case ScrollBarVisibility.Auto:
                    // The vertical result passes in, because a visible vertical bar narrows the
                    // viewport.
                    horizontalVisibility = scrollManager.GetIsHorizontalScrollBarNeeded(verticalVisibility == Visibility.Visible)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    break;

                case ScrollBarVisibility.Disabled:
                case ScrollBarVisibility.Hidden:
                    horizontalVisibility = Visibility.Collapsed;
                    break;

                case ScrollBarVisibility.Visible:
                    horizontalVisibility = Visibility.Visible;
                    break;
            }

            // if showing the horizontal scroll bar reduces the viewport height we may need the vertical one after all
            if (!richTextEditor.IsInInfiniteHeightContainer &&
                richTextEditor.VerticalScrollBarVisibility == ScrollBarVisibility.Auto &&
                richTextEditor.HorizontalScrollBarVisibility == ScrollBarVisibility.Auto &&
                verticalVisibility == Visibility.Collapsed &&
                horizontalVisibility == Visibility.Visible)
            {
                // For example, content that just fits vertically without a horizontal bar may no
                // longer fit once the bar takes space; the check is repeated assuming the bar is
                // shown.
                verticalVisibility = scrollManager.GetIsVerticalScrollBarNeeded(true) ? Visibility.Visible : Visibility.Collapsed;
            }

            // The vertical bar is always assigned; the horizontal assignment below is skipped
            // while a resize is in progress.
            this.VerticalScrollBarVisibility = verticalVisibility;

            // Ignore horiz visibility changes if we are in the middle of a resize operation
            // since the containers ActualWidth isn't updated yet
            if (!this.IsResizeOperationInProgress)
                this.HorizontalScrollBarVisibility = horizontalVisibility;
        }

        #endregion //UpdateVisibilityOfScrollBars

		#region VerifyCaretIsInViewAfterNextLayout

		internal void VerifyCaretIsInViewAfterNextLayout()
		{
			// Consumed by ProcessOnLayoutChanged, but only when no line check is pending in the
			// same pass.
			_verifyCaretIsInViewAfterNextLayout = true;
		}

		#endregion //VerifyCaretIsInViewAfterNextLayout

		#region VerifyLineWithCaretIsFullyInViewAfterNextLayout

		internal void VerifyLineWithCaretIsFullyInViewAfterNextLayout()
		{
			// Consumed by the next ProcessOnLayoutChanged, which may in turn request the caret X
			// check and refresh all views.
			_verifyLineWithCaretIsFullyInViewAfterNextLayout = true;
		}

		#endregion //VerifyLineWithCaretIsFullyInViewAfterNextLayout

		#region Protected methods

		#region OnDocumentChanged
		
		/// <summary>
		/// Invoked by the editor is when the <see cref="XamRichTextEditor.Document"/> property changes.
		/// </summary>
		/// <param name="oldDocument">The old document.</param>
		/// <param name="newDocument">The new document.</param>
		protected internal virtual void OnDocumentChanged(RichTextDocument oldDocument, RichTextDocument newDocument)
		{
			// Any change of document reference triggers a full rebuild; the old and new documents
			// are not inspected.
			this.ProcessDocumentContentsReplacement();
		}

		#endregion //OnDocumentChanged

        #region OnLoaded

        protected internal virtual void OnLoaded()
        {
            // Forces the first completed layout after loading to re-capture the first and last
            // visible positions.
            _updateCachedPositionInfoAfterNextLayout = true;

            if (_layoutManager != null)
            {
                // Removing the handler before adding it keeps a single subscription even if
                // OnLoaded runs twice; removing a handler that is not attached does nothing.
                _layoutManager.PropertyChanged -= new PropertyChangedEventHandler(OnLayoutManagerPropertyChanged);
                _layoutManager.PropertyChanged += new PropertyChangedEventHandler(OnLayoutManagerPropertyChanged);
            }

            if (this.RichTextEditor != null)
            {
                var dispatcher = this.RichTextEditor.Dispatcher;

                // Version initialisation and generator creation are run later on the dispatcher
                // rather than inside the load notification.
                dispatcher.BeginInvoke(new Action(() =>
				{
					this.InitializeDocumentVersion();
					this.CreateAdornmentGenerators();
				}));
            }
        } 
        #endregion //OnLoaded

        #region OnMouseLeftControl

		/// <summary>
		/// Invoked by <see cref="RichDocumentViewPresenter"/> when the mouse has left the RE control
		/// </summary>
        protected internal virtual void OnMouseLeftControl()
        {
            // The only action when the mouse leaves the control is closing the hyperlink tooltip.
            this.SelectionManager.HyperlinkToolTip.IsOpen = false;
        } 
        #endregion //OnMouseLeftControl

        #region OnUnloaded

        protected internal virtual void OnUnloaded()
        {
            UnloadAdornmentGenerators();

            // Unsubscribes so the layout manager no longer keeps this view alive. _layoutManager
            // stays set, and it is subscribed again in OnLoaded.
            if (_layoutManager != null)
                _layoutManager.PropertyChanged -= new PropertyChangedEventHandler(OnLayoutManagerPropertyChanged);

            // Layout providers are disposed and removed, so they are rebuilt from scratch after
            // the next load.
            this.DisposeLayoutProviders();
        }

        #endregion //OnUnloaded 

        #region RefreshLayerLayout

        /// <summary>
        /// Refreshes the layout of a single layer
        /// </summary>
        /// <param name="layerInfo"></param>
        protected internal void RefreshLayerLayout(AdornmentLayerInfo layerInfo)
        {
            // Rejects a null layer; if there is no text area, nothing is invalidated.
            CoreUtilities.ValidateNotNull(layerInfo, "layerInfo");
            if (this.Presenter != null && this.Presenter.TextArea != null)
            {
                this.Presenter.TextArea.AdornmentLayersManager.InvalidateLayer(layerInfo);
            }
        }

        #endregion //RefreshLayerLayout 

        #region RefreshLayersLayout

        /// <summary>
        /// Refreshes the layout of all layers
        /// </summary>
        protected internal void RefreshLayersLayout()
        {
            // Every adornment layer is invalidated; many offset and layout changes in this class
            // funnel through here.
            if (this.Presenter != null && this.Presenter.TextArea != null)
            {
                this.Presenter.TextArea.AdornmentLayersManager.InvalidateAllLayers();
            }
        }

        #endregion //RefreshLayersLayout

        #endregion //Protected methods

        #region Private methods

        #region AddAdornmentGenerators

        private void AddAdornmentGenerators()
        {
            // Nothing is added without an editor and a document. The three generators are added
            // under fixed keys, so the map must be empty first or Add throws.
            if (this.RichTextEditor != null && this.RichTextEditor.Document != null)
            {
                var caretAdornmentProvider = new CaretAdornmentGeneratorProvider();
                this.AdornmentGenerators.Add("Caret", caretAdornmentProvider.CreateAdornmentGenerator(this));
                var selectionAdornmentProvider = new SelectionAdornmentGeneratorProvider();
                this.AdornmentGenerators.Add("Selection", selectionAdornmentProvider.CreateAdornmentGenerator(this));
                var editGlyphsAdornmentProvider = new EditGlyphsAdornmentGeneratorProvider();
                this.AdornmentGenerators.Add("EditGlyphs", editGlyphsAdornmentProvider.CreateAdornmentGenerator(this));
            }
        }

        #endregion //AddAdornmentGenerators

        #region BringCaretIntoView

        private void BringCaretIntoView()
        {
            // The caret rectangle starts at X 0 with the caret's pixel Y and size, and is passed
            // to the text area's BringIntoView, which asks enclosing scroll hosts to reveal it.
            double top = this.Caret.PixelLocation.Y;

            Rect location = new Rect();
            location.Y = top;
            location.X = 0;
            location.Height = this.Caret.Height;
            location.Width = this.Caret.Width;

            this.Presenter.TextArea.BringIntoView(location);
        }

		#endregion //BringCaretIntoView

        #region CreateAdornmentGenerators

        private void CreateAdornmentGenerators()
        {
            // Unloads existing generators before adding, so it is safe to call again.
            this.UnloadAdornmentGenerators();
            this.AddAdornmentGenerators();
        }

		#endregion // CreateAdornmentGenerators

		#region DisposeLayoutProviders

		private void DisposeLayoutProviders()
		{
            // Each provider is disposed before the map is emptied.
            foreach (LayoutProvider provider in this.LayoutProviders.Values)
            {
                provider.Dispose();
            }

            this.LayoutProviders.Clear();
        }

        #endregion //DisposeLayoutProviders

        #region InitializeDocumentVersion

        /// <summary>
        /// Reset to null first, so a missing document leaves no stale version behind.
        /// </summary>
        private void InitializeDocumentVersion()
        {
            // reset the last version info since it should start 
            // out of sync with the document version 
            _lastDocumentVersion = null;

            if (this.Document != null)
            {
                _lastDocumentVersion = this.Document.CurrentVersion;
            }
        }

		#endregion //InitializeDocumentVersion

		#region OnLayoutManagerPropertyChanged

		/// <summary>
		/// Handles the <see cref="LayoutManagerBase.PropertyChanged"/> event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event parameters.</param>
		private void OnLayoutManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Reacts to layout size changes by clearing caret caches, updating scroll ranges and
			// re-anchoring the scroll position when text reflowed. Status changes track whether
			// the initial layout has completed.
			Point? oldFirstVisibleDocumentOffsetLayoutPoint;

			switch (e.PropertyName)
			{
				case "LayoutHeight":
				case "LayoutWidth":
					{
						// Sizes changed, so every cached caret geometry may be stale.
						this.ClearCaretLayoutInfoCache();

						this.ScrollManager.UpdateScrollBarRanges();

						// check if the layout has changed such that the previous first visible
						// document offset is no longer at the same position. In that case
						// the current scroll offset is reset such that the previous first
						// document offset in view is top justified in the viewport
						oldFirstVisibleDocumentOffsetLayoutPoint = this.LayoutPointFromDocumentOffset(_cachedFirstVisibleDocumentOffset);
						// If the old first visible offset no longer resolves, the origin is used
						// in the comparisons below.
						Point oldFirstVisibleDocumentOffsetLayoutpoint = oldFirstVisibleDocumentOffsetLayoutPoint != null ? oldFirstVisibleDocumentOffsetLayoutPoint.Value : new Point();

						// A width change that moved the old first visible offset vertically means
						// text reflowed. The view is scrolled so that the offset is at the top
						// again; for example, offset 340 moving from Y 800 to 950 sets the offset
						// to 950.
						if (e.PropertyName == "LayoutWidth" &&
							oldFirstVisibleDocumentOffsetLayoutpoint.Y != _cachedFirstVisibleDocumentOffsetLayoutPoint.Y)
						{
							int paraIndicatorSize = 0;

							if (this.Document != null)
							{
								ParagraphNode paraNode = this.Document.GetNodeAtDocumentOffset(0) as ParagraphNode;

								if (paraNode != null)
									paraIndicatorSize = paraNode.PrefixOffsetCount;
							}

							// when the first visible offset is at the start of the document top justify the layout
							if (_cachedFirstVisibleDocumentOffset == 0 ||
								_cachedFirstVisibleDocumentOffset == 1 ||
								_cachedFirstVisibleDocumentOffset == paraIndicatorSize)
							{
								this.VerticalViewOffset = 0;
							}
							else
								this.VerticalViewOffset = oldFirstVisibleDocumentOffsetLayoutpoint.Y;
						}
						else
						{
							// Refresh the layout since line heights might have changed
							Point? oldLastVisibleDocumentOffsetLayoutPoint = this.LayoutPointFromDocumentOffset(_cachedLastVisibleDocumentOffset);
							// The same origin fallback applies to the old last visible offset.
							Point oldLastVisibleDocumentOffsetLayoutpoint = oldLastVisibleDocumentOffsetLayoutPoint != null ? oldLastVisibleDocumentOffsetLayoutPoint.Value : new Point();
							
							// Take changes in layout position of last into account
							if (oldFirstVisibleDocumentOffsetLayoutpoint.X != _cachedFirstVisibleDocumentOffsetLayoutPoint.X ||
								oldLastVisibleDocumentOffsetLayoutpoint.X != _cachedLastVisibleDocumentOffsetLayoutPoint.X)
							{
								this.RefreshLayersLayout();
							}
							else
							{
								// Otherwise the layers are refreshed only if the span between the
								// first and last visible points changed height; for example, 380
								// before and 400 after triggers a refresh.
								double oldLayoutHeight = _cachedLastVisibleDocumentOffsetLayoutPoint.Y - _cachedFirstVisibleDocumentOffsetLayoutPoint.Y;
								double newLayouthieght = oldLastVisibleDocumentOffsetLayoutpoint.Y - oldFirstVisibleDocumentOffsetLayoutpoint.Y;

								if (RichTextEditorUtilities.DoublesAreClose(oldLayoutHeight, newLayouthieght) == false)
								{
									this.RefreshLayersLayout();
								}
							}
						}


                        // Until the initial layout completes, every height change re-evaluates
                        // scroll bars later on the dispatcher.
                        if (e.PropertyName == "LayoutHeight" && _initialLayoutCompleted == false)
						{
                            // use BeginInvoke so this doesn't have to be run synchronously on the ui dispatcher
						    this.RichTextEditor.Dispatcher.BeginInvoke(new Action(() =>
							{
								this.UpdateVisibilityOfScrollBars();

							}));
						}

						break;
					}

				case "Status":
					{
						// A restart or beginning layout marks the initial layout as not complete,
						// and no further work is done for it.
						if (this.LayoutManager.Status <= LayoutManagerProcessStatus.LayoutBeginning )
						{
							_initialLayoutCompleted = false;
                            return;
						}

                        // Only the LayoutInitialized status goes on; other statuses past the
                        // beginning are ignored here.
                        if (this.LayoutManager.Status != LayoutManagerProcessStatus.LayoutInitialized)
                            return;

                        _initialLayoutCompleted = true;

                        // Always refresh the layers when initial layout is completed
						RefreshLayersLayout();

                        // make sure we have the first and last visible offset layout points
                        if (_cachedFirstVisibleDocumentOffsetLayoutPoint == new Point() &&
                            _cachedLastVisibleDocumentOffsetLayoutPoint == new Point())
                        {
                            // The cached points are filled only if both are still at their (0,0)
                            // default, so existing anchors are not overwritten.
                            _cachedFirstVisibleDocumentOffsetLayoutPoint = this.LayoutPointFromDocumentOffset(_cachedFirstVisibleDocumentOffset) ?? new Point();
                            _cachedLastVisibleDocumentOffsetLayoutPoint = this.LayoutPointFromDocumentOffset(_cachedLastVisibleDocumentOffset) ?? new Point();
                        }

                        // use BeginInvoke so this doesn't have to be run synchronously on the ui dispatcher
					    this.RichTextEditor.Dispatcher.BeginInvoke(new Action(() =>
						{
							// Scroll bar visibility is re-evaluated later on the dispatcher once
							// the initial layout is ready.
							this.UpdateVisibilityOfScrollBars();

						}));
						break;
					}

			}
		}

		#endregion //OnLayoutManagerPropertyChanged

        #region OnResizeTimerTick

        private void OnResizeTimerTick(object sender, EventArgs e)
		{
			// Stopping the timer first makes each start produce a single tick and ends the resize
			// state.
			this.ResizeTimer.Stop();

			this.RefreshLayersLayout(); 
			// Forces the text area to lay out now rather than waiting for the next layout pass.
			this.Presenter.TextArea.UpdateLayout();
		}

		#endregion //OnResizeTimerTick

		#region ProcessDocumentContentsReplacement

		/// <summary>
		/// Rebuilds all document-dependent view state in order. Providers and the layout manager
		/// are dropped first, so later steps such as the caret, selection and generators create a
		/// new layout manager for the current document.
		/// </summary>
		private void ProcessDocumentContentsReplacement()
		{
			this.DisposeLayoutProviders();
			_layoutManager = null;

			this.ClearCaretLayoutInfoCache();

			// The caret re-initialises after the caret cache is cleared, so it reads no stale
			// geometry.
			this.Caret.InitializeLocation();

			// Ensure we get another selection object
			_selection = null;

			// The old selection manager is disposed, then the property below creates a new one
			// that syncs the selection to the caret.
			if (_selectionManager != null)
			{
				_selectionManager.OnDispose();
				_selectionManager = null;
			}

			this.SelectionManager.UpdateSelectionWithCaretLocation();

			this.Caret.UpdateVisibility();

			this.CreateAdornmentGenerators();

			// The view goes back to the top. With a new layout manager the maximum may be 0 at
			// this point, which clamps to 0 anyway.
			this.VerticalViewOffset = 0;
			this.InitializeDocumentVersion();
			_initialLayoutCompleted = false;
            // Both flags make the next layout behave like the first one: the initial layout is
            // awaited and the visible positions are captured again.
            _updateCachedPositionInfoAfterNextLayout = true;
		}

		#endregion //ProcessDocumentContentsReplacement

		#region ProcessOnLayoutChanged

		/// <summary>
		/// Acts on the requests set before the layout pass that just finished. It runs after
		/// LayoutChanged subscribers, from OnLayoutChanged.
		/// </summary>
		private void ProcessOnLayoutChanged()
		{
			if (_makeCaretPositionPreferredAfterNextLayout)
			{
				_makeCaretPositionPreferredAfterNextLayout = false;
				// The preferred X is recorded from the caret's pixel X after layout, so up and
				// down moves keep this column.
				this.Caret.PreferredCaretOffsetX = this.Caret.PixelLocation.X;
			}

			var documentOffset = this.Caret.DocumentOffset;

            // If the caret line is not fully visible, it is scrolled into view, a caret X check is
            // queued and all views are refreshed, so the next layout pass completes the horizontal
            // part.
            if (_verifyLineWithCaretIsFullyInViewAfterNextLayout)
			{
				_verifyLineWithCaretIsFullyInViewAfterNextLayout = false;

				// If the caret is not positioned fully in view
				// test if we need to resync 
				if (this.GetIsDocumentOffsetInView((int)documentOffset, true) == false)
				{
					this.EnsureLineContainingOffsetIsFullyInView((int)documentOffset);

					this.VerifyCaretIsInViewAfterNextLayout();
					this.RichTextEditor.RefreshAllViews();
				}
				else
				{
					// verify the offset x is in the viewing area
					var point = this.TextAreaPointFromDocumentOffset((int)documentOffset);

					// The caret X is compared with the horizontal viewport edges; when it lies
					// outside, the X check is deferred to the next layout.
					if (point != null && 
						(point.Value.X < this.HorizontalViewOffset ||
						 point.Value.X > this.Presenter.TextArea.ActualWidth + this.HorizontalViewOffset))
					{
						this.VerifyCaretIsInViewAfterNextLayout();
						this.RichTextEditor.RefreshAllViews();
					}
				}

				// In both branches the caret rectangle is then offered to the text area's
				// BringIntoView.
				this.BringCaretIntoView();
			}
			else if (_verifyCaretIsInViewAfterNextLayout)
			{
				_verifyCaretIsInViewAfterNextLayout = false;

				// Padding is included and the viewport-width extra is not.
				this.EnsureXOffsetIsInView(this.Caret.PixelLocation.X, true);
			}

            if (_updateCachedPositionInfoAfterNextLayout)
            {
                LayoutManagerProcessStatus processStatus = this.LayoutManager.Status;

                // Make sure the layout pass is past its beginning before we update cached info
                if (processStatus > LayoutManagerProcessStatus.LayoutBeginning)
                {
                    // The cache is refreshed only past LayoutBeginning; otherwise the flag stays
                    // set and the next layout tries again.
                    _updateCachedPositionInfoAfterNextLayout = false;

                    // Cache so we can re-synchronize in the case layout is reset from
                    // either the horizontal or vertical offset from zero.
                    _cachedFirstVisibleDocumentOffset = this.FirstVisibleDocumentOffset ?? 0;
                    // Offsets that cannot be resolved are stored as 0, and points that cannot be
                    // resolved as (0,0).
                    _cachedLastVisibleDocumentOffset = this.LastVisibleDocumentOffset ?? 0;
                    _cachedFirstVisibleDocumentOffsetLayoutPoint = this.LayoutPointFromDocumentOffset(_cachedFirstVisibleDocumentOffset) ?? new Point();
                    _cachedLastVisibleDocumentOffsetLayoutPoint = this.LayoutPointFromDocumentOffset(_cachedLastVisibleDocumentOffset) ?? new Point();
                }
            }
        }

		#endregion //ProcessOnLayoutChanged

        #region RaisePropertyChanged

        private void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler temp = this.PropertyChanged;

            if (temp != null)
                temp(this, new PropertyChangedEventArgs(propertyName));
        } 

        #endregion //RaisePropertyChanged

        #region RefreshAdornmentGenerators

        private void RefreshAdornmentGenerators()
        {
            // Asks each generator to refresh its adornments.
            foreach (var adornmentGenerator in this.AdornmentGenerators.Values)
                ((RichTextAdornmentGeneratorBase)adornmentGenerator).OnRefreshAdornments();
        }

        #endregion //RefreshAdornmentGenerators

		#region UnloadAdornmentGenerators

		private void UnloadAdornmentGenerators()
        {
            // Each generator is told it is unloaded before the map is cleared, which makes
            // AddAdornmentGenerators safe to call again.
            foreach (var generator in this.AdornmentGenerators.Values)
                ((RichTextAdornmentGeneratorBase)generator).OnUnloaded();

            this.AdornmentGenerators.Clear();
        }

		#endregion //UnloadAdornmentGenerators

        #endregion //Private methods

        #region Nested class - CaretLayoutInfoCacheKey

        /// <summary>
        /// Value key for the caret layout cache: two keys are equal only when both offset and caret
        /// context match.
        /// </summary>
        private struct CaretLayoutInfoCacheKey : IEquatable<CaretLayoutInfoCacheKey>
        {
            private int _documentOffset;
            private LayoutManagerBase.CaretContext _caretContext;

            internal CaretLayoutInfoCacheKey(int documentOffset, LayoutManagerBase.CaretContext caretContext)
            {
                _documentOffset = documentOffset;
                _caretContext = caretContext;
            }

            #region Base class overrides

            #region GetHashCode override

            public override int GetHashCode()
            {
                // The XOR of the two hashes: offset 5 with a context hash of 1 gives 4. Collisions
                // only cost extra equality checks.
                return _documentOffset.GetHashCode() ^ _caretContext.GetHashCode();
            }

            #endregion //GetHashCode override

            #region Equals override

            public override bool Equals(object obj)
            {
                // Any object that is not this struct type is unequal.
                if (obj is CaretLayoutInfoCacheKey)
                {
                    CaretLayoutInfoCacheKey other = (CaretLayoutInfoCacheKey)obj;

                    return this == other;
                }

                return false;
            }

            #endregion //Equals override 

            #endregion //Base class overrides

            #region Implementation of IEquatable<CaretLayoutInfoCacheKey>

            #region Equality operator 

            public static bool operator ==(CaretLayoutInfoCacheKey item1, CaretLayoutInfoCacheKey item2)
            {
                // Field-by-field comparison that the equality members build on.
                return item1._documentOffset == item2._documentOffset &&
                       item1._caretContext == item2. _caretContext;
            }

            #endregion // Equality operator

            #region Inequality operator

            public static bool operator !=(CaretLayoutInfoCacheKey item1, CaretLayoutInfoCacheKey item2)
            {
                // Defined as the negation of the equality operator.
                return !(item1 == item2);
            }

            #endregion // Inequality operator

            #region IEquatable<CaretLayoutInfoCacheKey>.Equals

            public bool Equals(CaretLayoutInfoCacheKey other)
            {
                // Strongly typed equality that avoids boxing in dictionary lookups.
                return this == other;
            }

            #endregion //IEquatable<CaretLayoutInfoCacheKey>.Equals

            #endregion //Implementation of IEquatable<CaretLayoutInfoCacheKey>
        }

        #endregion //Nested class - CaretLayoutInfoCacheKey

        #region ISelectionOwner Members

        /// <summary>
        /// The selection-owner properties below forward the editor's settings for clipboard,
        /// read-only and undo behaviour.
        /// </summary>
        bool ISelectionOwner.AcceptsReturn { get { return this.RichTextEditor.AcceptsReturn; } }

        string ISelectionOwner.ClipboardFormats { get { return this.RichTextEditor.ClipboardFormats; } }

        List<SerializationProviderBase> ISelectionOwner.ClipboardSerializationProviders { get { return this.RichTextEditor.ClipboardSerializationProviders; } }

        bool ISelectionOwner.IsReadOnlyResolved { get { return this.RichTextEditor.IsReadOnlyResolved; } }

        bool ISelectionOwner.IsUndoEnabled { get { return this.RichTextEditor.IsUndoEnabled; } }

        /// <summary>
        /// The caret's remembered column, used when the selection moves vertically.
        /// </summary>
        double ISelectionOwner.PreferredCaretOffsetX { get { return this.Caret.PreferredCaretOffsetX; } }

        /// <summary>
        /// The caret's pixel Y is in text-area space; adding VerticalViewOffset converts it to
        /// layout space.
        /// </summary>
        double ISelectionOwner.CaretOverallOffsetY { get { return this.Caret.PixelLocation.Y + this.VerticalViewOffset; } }

        double ISelectionOwner.VerticalViewOffset { get { return this.VerticalViewOffset; } }

        /// <summary>
        /// Raises the editor event, queues a caret line check and finishes the transaction. Only
        /// cut and paste open one, so those are committed here if still open. The field is cleared
        /// in every case and command states are refreshed.
        /// </summary>
        void ISelectionOwner.OnClipboardOperationExecuted(RichTextClipboardOperationEventArgs args)
        {
            if (this.RichTextEditor != null)
                this.RichTextEditor.RaiseClipboardOperationExecuted(args);

            this.VerifyLineWithCaretIsFullyInViewAfterNextLayout();

            if (_clipboardOperationTransaction != null)
            {
                if (!_clipboardOperationTransaction.IsClosed)
                {
                    if (args.ClipboardOperation == ClipboardOperation.Cut || args.ClipboardOperation == ClipboardOperation.Paste)
                        _clipboardOperationTransaction.Commit();
                }

                _clipboardOperationTransaction = null;
            }

            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));
        }

        /// <summary>
        /// Raises the editor's executing event first; a cancel stops everything before any
        /// transaction starts. Cut and paste then end any IME composition and open an undo
        /// transaction that records caret and selection.
        /// </summary>
        void ISelectionOwner.OnClipboardOperationExecuting(RichTextClipboardOperationCancelEventArgs args)
        {
            if (this.RichTextEditor != null)
                this.RichTextEditor.RaiseClipboardOperationExecuting(args);

            if (args.Cancel)
                return;

            if (args.ClipboardOperation == ClipboardOperation.Cut || args.ClipboardOperation == ClipboardOperation.Paste)
            {
                // Force the ime composition to end on cut and paste operations so the composed
                // text is inserted as committed text before the undo transaction is started.
                if (this.ImeEditorHelperState.IsInComposition)
                {
                    // The selection range is saved and restored around ending the composition, so
                    // the cut or paste acts on the range the user had.
                    int start = this.Selection.Start;
                    int end = this.Selection.End;
                    this.ForceImeCompositionEnd();
                    this.Selection.SetRange(start, end);
                }

                // The caret offset is brought to the current document version before it is
                // recorded for undo.
                this.Caret.TranslateDocumentOffsetToCurrentVersion();

                VersionedDocumentOffset caretDocOffset = Caret.DocumentOffset;
                RichTextDocument doc = this.Document;
                Selection selection = this.Selection;
                // The transaction stores the caret offset, cloned selection ranges and the
                // inversion flag, so undo can restore the selection exactly.
                _clipboardOperationTransaction = new EditorUndoTransaction(doc, this, caretDocOffset, selection.GetArrayOfClonedRanges(), selection.IsSelectionInverted);
                doc.UndoManager.StartTransaction(_clipboardOperationTransaction);
            }
        }

        void ISelectionOwner.OnSelectionReplacingText(DocumentSpan documentSpanAffected)
        {
            // Moves the caret to the current version, queues the line check and preferred-X update
            // for after layout, then opens the undo transaction that OnSelectionReplacedText
            // closes.
            this.Caret.TranslateDocumentOffsetToCurrentVersion();

            this.VerifyLineWithCaretIsFullyInViewAfterNextLayout();
            this.MakeCaretPositionPreferredAfterNextLayout();

            VersionedDocumentOffset caretDocOffset = Caret.DocumentOffset;
            RichTextDocument doc = this.Document;
            Selection selection = this.Selection;

            _selectionReplacedTransaction = new EditorUndoTransaction(doc, this, caretDocOffset, selection.GetArrayOfClonedRanges(), selection.IsSelectionInverted);
            doc.UndoManager.StartTransaction(_selectionReplacedTransaction);
        }

        void ISelectionOwner.OnSelectionReplacedText(string error)
        {
            if (_selectionReplacedTransaction != null)
            {
                if (!_selectionReplacedTransaction.IsClosed)
                {
                    // An empty or null error commits the edit; any error text rolls it back. A
                    // transaction that is already closed is left as it is.
                    if (string.IsNullOrEmpty(error))
                        _selectionReplacedTransaction.Commit();
                    else
                        _selectionReplacedTransaction.Rollback();
                }

                _selectionReplacedTransaction = null;
            }

            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));
        }

        void ISelectionOwner.OnSelectionModifyingSelectedContent()
        {
            // Queues the caret line check and opens the undo transaction that
            // OnSelectionModifiedSelectedContent closes.
            this.VerifyLineWithCaretIsFullyInViewAfterNextLayout();

            VersionedDocumentOffset caretDocOffset = Caret.DocumentOffset;
            RichTextDocument doc = this.Document;
            Selection selection = this.Selection;

            _selectionModifiedTransaction = new EditorUndoTransaction(doc, this, caretDocOffset, selection.GetArrayOfClonedRanges(), selection.IsSelectionInverted);
            doc.UndoManager.StartTransaction(_selectionModifiedTransaction);
        }

        void ISelectionOwner.OnSelectionModifiedSelectedContent(string error, bool preserveSelection)
        {
            if (_selectionModifiedTransaction != null)
            {
                if (!_selectionModifiedTransaction.IsClosed)
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        // After a successful commit the selection is collapsed unless the caller
                        // asked to keep it; a rollback leaves the selection as it was.
                        _selectionModifiedTransaction.Commit();
                        if (!preserveSelection)
                            this.Selection.Collapse(true);
                    }
                    else
                        _selectionModifiedTransaction.Rollback();
                }

                _selectionModifiedTransaction = null;
            }

            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));
        }

        void ISelectionOwner.OnSelectionNavigating(int oldDocumentOffset)
        {
            // navigation results in caret offset being changed. Reset override to None
            this.Caret.PixelLocationOverrideMode = CaretPixelLocationOverrideMode.None;
            // Saved so that a start or end-of-line override in OnSelectionNavigated knows where
            // the caret came from.
            _preNavigationOffset = oldDocumentOffset;
        }

        void ISelectionOwner.OnSelectionNavigated(int newDocumentOffset, bool offsetXUpdated, bool navigatedToStartOfLine, bool navigatedToEndOfLine)
        {
            // A move to the start or end of a line pins the caret's pixel position to that end of
            // the line, using the offset saved before navigation.
            if (navigatedToStartOfLine | navigatedToEndOfLine)
            {
                this.Caret.PixelLocationOverrideMode = navigatedToStartOfLine ? CaretPixelLocationOverrideMode.StartOfLine : CaretPixelLocationOverrideMode.EndOfLine;
                this.Caret.PixelLocationOverridePreNavigationOffset = _preNavigationOffset;
                this.Caret.VerifyPixelLocation(null);
            }

            // when scrolling the document make sure the caret at the new offset is fully visible
            this.EnsureCaretAtOffsetIsFullyInView(newDocumentOffset);
            // Vertical visibility is ensured first, then horizontal; when offsetXUpdated is set,
            // the padding also includes part of the viewport width.
            this.EnsureXOffsetIsInView(this.Caret.PixelLocation.X, true, offsetXUpdated);

            if (offsetXUpdated)
            {
                newDocumentOffset = RichTextEditorUtilities.EnsureOffsetIsValid(newDocumentOffset, this.Document);

                // Positions on a list indicator do not update the preferred column. Otherwise a
                // non-empty selection measures the point with the settings before the caret.
                if (!this.GetIsDocumentOffsetAtListIndicator(newDocumentOffset))
                {
                    var position = this.TextAreaPointFromDocumentOffset(newDocumentOffset, (this.Selection.Length > 0));

                    if (position != null)
                        this.Caret.PreferredCaretOffsetX = position.Value.X;
                }
            }

            // The caret rectangle is offered to BringIntoView after both scroll adjustments.
            BringCaretIntoView();
        }

        void ISelectionOwner.RefreshCommandsCanExecute()
        {
            // Re-queries CanExecute for all editor commands.
            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));
        }
        #endregion ISelectionOwner Members

        #region Event - Activated

        /// <summary>
        /// Occurs after the view has been activated
        /// </summary>
        public event EventHandler<EventArgs> Activated;

        /// <summary>
        /// Invoked by <see cref="RichDocumentViewPresenter"/> when the <see cref="ViewLocation"/> is activated.
        /// </summary>
        protected internal virtual void OnActivated()
        {
            // The editor's caret and selection are switched to this view before Activated is
            // raised, so handlers already see this view's state.
            this.RichTextEditor.Caret = this.Caret;
            this.RichTextEditor.Selection = this.Selection;

            EventHandler<EventArgs> temp = this.Activated;

            if (temp != null)
                temp(this, EventArgs.Empty);
        }

        #endregion //Activated Event

        #region Event - Deactivated

        /// <summary>
        /// Occurs after the view has been deactivated.
        /// </summary>
        public event EventHandler<EventArgs> Deactivated;

        /// <summary>
        /// Called by <see cref="RichDocumentViewPresenter"/> when the <see cref="ViewLocation"/> is deactivated.
        /// </summary>
        protected internal virtual void OnDeactivated()
        {
            // Raises Deactivated with empty arguments if there are subscribers.
            EventHandler<EventArgs> temp = this.Deactivated;

            if (temp != null)
                temp(this, EventArgs.Empty);
        }

        #endregion //Deactivated Event

        #region Event - LayoutChanged

        /// <summary>
        /// Occurs when the layout of the view was changed (not including scroll position).
        /// </summary>
        public event EventHandler<RichDocumentViewLayoutChangedEventArgs> LayoutChanged;
        /// <summary>
        /// Raises the <see cref="LayoutChanged"/> event.
        /// </summary>
        /// <param name="args">The event parameters.</param>
        protected virtual void OnLayoutChanged(RichDocumentViewLayoutChangedEventArgs args)
        {
            // Subscribers run before ProcessOnLayoutChanged. An override that does not call the
            // base method also skips the deferred caret, scroll and position-cache work.
            if (this.LayoutChanged != null)
                this.LayoutChanged(this, args);

            this.ProcessOnLayoutChanged();
        }

        internal void RaiseLayoutChanged(RichDocumentViewLayoutChangedEventArgs args)
        {
            // Internal entry point that goes through the virtual method, so overrides are
            // honoured.
            this.OnLayoutChanged(args);
        }

        #endregion //LayoutChanged Event

        #region Event - SelectionChanged

        /// <summary>
        /// Occurs when the selection has changed.
        /// </summary>
        public event EventHandler<RichTextSelectionChangedEventArgs> SelectionChanged;
        /// <summary>
        /// Raises the <see cref="SelectionChanged"/> event.
        /// </summary>
        /// <param name="args">The event parameters.</param>
        protected virtual void OnSelectionChanged(RichTextSelectionChangedEventArgs args)
        {
            // Raises SelectionChanged only when there are subscribers.
            if (this.SelectionChanged != null)
                this.SelectionChanged(this, args);
        }

        internal void RaiseSelectionChanged(RichTextSelectionChangedEventArgs args)
        {
            // Internal entry point that goes through the virtual method.
            this.OnSelectionChanged(args);
        }

        #endregion //SelectionChanged Event

        #region Event - FocusReceived

        internal event EventHandler<EventArgs> FocusReceived;
        /// <summary>
        /// Invoked by <see cref="RichDocumentViewPresenter"/> when the document view receives keyboard focus.
        /// </summary>
        protected internal virtual void OnFocusReceived()
        {
            // Raises FocusReceived if anything is subscribed.
            EventHandler<EventArgs> temp = this.FocusReceived;

            if (temp != null)
                temp(this, EventArgs.Empty);
        }

        #endregion //FocusReceived Event

        #region Event - FocusLost

        internal event EventHandler<EventArgs> FocusLost;
        /// <summary>
        /// Invoked by <see cref="RichDocumentViewPresenter"/> when the document view looses keyboard focus.
        /// </summary>
        protected internal virtual void OnFocusLost()
        {
            // Raises FocusLost if anything is subscribed.
            EventHandler<EventArgs> temp = this.FocusLost;

            if (temp != null)
                temp(this, EventArgs.Empty);
        }

        #endregion //FocusLost Event        

		#region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

		#endregion //INotifyPropertyChanged Members
   
    }

    
}
