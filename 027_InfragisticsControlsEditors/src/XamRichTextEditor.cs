using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Infragistics.AutomationPeers;
using Infragistics.Collections;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents.RichText;
using Infragistics.Documents.RichText.Serialization;
using Infragistics.Themes;
using Infragistics.Windows;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.Internal;
using Infragistics.Windows.Licensing;

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// Provides the ability for users to create rich text.
    /// </summary>
    [TemplatePartAttribute(Name = "RichDocumentViewLayoutPanel", Type = typeof(RichDocumentViewLayoutPanel))]
    public class XamRichTextEditor : Control, ICommandTarget, IRichTextEditor
    {
        #region Private Members

        // Members
        private UltraLicense _license;

        private const string RichDocumentViewLayoutPanelName = "RichDocumentViewLayoutPanel";
        private RichDocumentViewLayoutPanel _richDocumentViewLayoutPanel;

        private CurrentActiveSplitterType _currentActiveSplitterType;
        private bool _splitStatusSetInternally;

        private ObservableCollection<RichDocumentView> _views;

        private bool _isLoaded;

        // Document change
        private DocumentChangeInfo _pendingDocumentChangeInfo;

        // Infinite width measurement
        private bool _infiniteWidthMessageDisplayed;

        // Brush cache
        [ThreadStatic]
        private static WeakDictionary<Color, Brush> s_brushCache;
        [ThreadStatic]
        private static WeakDictionary<HighlightColor, Brush> s_highlightBrushCache;

        // Layout manager cache
        private WeakDictionary<LayoutManagerCacheKey, LayoutManagerBase> _layoutManagerCache;

        // Extent properties
        [ThreadStatic]
        private static Extent? s_extentMax;

        // Find / Replace
        private FindReplaceManager _findReplaceManager;

        // Document background
        [ThreadStatic]
        private static Brush s_defaultDocumentBackgroundBrush;
        private ColorInfo _lastDocumentBackgroundResolved;

        // View activation
        private bool _performingInitialViewActivation;

        private bool _hasFocus;

        private PropertyValueTracker _actualHeightPropertyTracker;

        private bool _measuredWithInfiniteHeight;

        // Clipboard format provider prejitting.
        //
        private static ConcurrentDictionary<string, bool> _formatProvidersCompletedPreJit = new ConcurrentDictionary<string, bool>();
        private static ConcurrentQueue<SerializationProviderBase> _formatProvidersPendingPreJit = new ConcurrentQueue<SerializationProviderBase>();
        [ThreadStatic]
        private static RichTextDocument _docForPreJittingFormatProviders;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Static constructor.
        /// </summary>
        static XamRichTextEditor()
        {

            // Register dependency properties.
            //
            AcceptsReturnProperty =
                DependencyPropertyUtilities.Register("AcceptsReturn",
                typeof(bool),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(true, new PropertyChangedCallback(OnAcceptsReturnPropertyChanged)));

            AcceptsTabProperty =
                DependencyPropertyUtilities.Register("AcceptsTab",
                typeof(bool),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(true, new PropertyChangedCallback(OnAcceptsTabPropertyChanged)));

            ActiveDocumentViewPropertyKey =
                DependencyPropertyUtilities.RegisterReadOnly("ActiveDocumentView",
                typeof(RichDocumentView),
                typeof(XamRichTextEditor),
                default(RichDocumentView),
                new PropertyChangedCallback(OnActiveDocumentViewPropertyChanged));

            ActiveDocumentViewProperty = ActiveDocumentViewPropertyKey.DependencyProperty;

            AllowDocumentViewSplittingProperty =
                DependencyPropertyUtilities.Register("AllowDocumentViewSplitting",
                typeof(bool),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(false, new PropertyChangedCallback(OnAllowDocumentViewSplittingPropertyChanged)));

            CaretPropertyKey =
                DependencyPropertyUtilities.RegisterReadOnly("Caret",
                typeof(Caret),
                typeof(XamRichTextEditor),
                default(Caret),
                null);

            CaretProperty = CaretPropertyKey.DependencyProperty;

            CaretColorProperty =
                DependencyPropertyUtilities.Register("CaretColor",
                typeof(ColorInfo),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(ColorInfo.Automatic, null));

            ClipboardFormatsProperty =
                DependencyPropertyUtilities.Register("ClipboardFormats",
                typeof(string),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(string.Empty, new PropertyChangedCallback(OnClipboardFormatsPropertyChanged)));

            ClipboardSerializationProvidersProperty =
                DependencyPropertyUtilities.Register("ClipboardSerializationProviders",
                typeof(List<SerializationProviderBase>),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(null, new PropertyChangedCallback(OnClipboardSerializationProvidersPropertyChanged)));

            DocumentProperty =
                DependencyPropertyUtilities.Register("Document",
                typeof(RichTextDocument),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(null, new PropertyChangedCallback(OnDocumentPropertyChanged)));

            HiddenSymbolDisplayModeProperty =
                DependencyPropertyUtilities.Register("HiddenSymbolDisplayMode",
                typeof(HiddenSymbolDisplayMode),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(HiddenSymbolDisplayMode.DoNotDisplay, new PropertyChangedCallback(OnHiddenSymbolDisplayModePropertyChanged)));

            HorizontalScrollBarVisibilityProperty =
                DependencyPropertyUtilities.Register("HorizontalScrollBarVisibility",
                typeof(ScrollBarVisibility),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(ScrollBarVisibility.Auto));

            InactiveDocumentViewPropertyKey =
                DependencyPropertyUtilities.RegisterReadOnly("InactiveDocumentView",
                typeof(RichDocumentView),
                typeof(XamRichTextEditor),
                default(RichDocumentView),
                null);

            InactiveDocumentViewProperty = InactiveDocumentViewPropertyKey.DependencyProperty;

            IsDocumentViewSplitProperty =
                DependencyPropertyUtilities.Register("IsDocumentViewSplit",
                typeof(bool),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(false, new PropertyChangedCallback(OnIsDocumentViewSplitPropertyChanged)));

            IsMultiSelectEnabledProperty =
                DependencyPropertyUtilities.Register("IsMultiSelectEnabled",
                typeof(bool),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(false, new PropertyChangedCallback(OnIsMultiSelectEnabledPropertyChanged)));

            IsReadOnlyProperty =
                DependencyPropertyUtilities.Register("IsReadOnly",
                typeof(bool),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(false, new PropertyChangedCallback(OnIsReadOnlyPropertyChanged)));

            IsUndoEnabledProperty =
                DependencyPropertyUtilities.Register("IsUndoEnabled",
                typeof(bool),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(true, new PropertyChangedCallback(OnIsUndoEnabledPropertyChanged)));

            SelectionPropertyKey =
                DependencyPropertyUtilities.RegisterReadOnly("Selection",
                typeof(Selection),
                typeof(XamRichTextEditor),
                default(Selection),
                null);

            SelectionProperty = SelectionPropertyKey.DependencyProperty;

            SelectionHighlightActiveBrushProperty =
                DependencyPropertyUtilities.Register("SelectionHighlightActiveBrush",
                typeof(Brush),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Color.FromArgb(0x66, 0x33, 0x99, 0xFF)), new PropertyChangedCallback(OnSelectionHighlightActiveBrushPropertyChanged)));

            SelectionHighlightInactiveBrushProperty =
                DependencyPropertyUtilities.Register("SelectionHighlightInactiveBrush",
                typeof(Brush),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Color.FromArgb(0x66, 0xC9, 0xDA, 0xE3)), new PropertyChangedCallback(OnSelectionHighlightInactiveBrushPropertyChanged)));

            TextUpdateModeProperty =
                DependencyPropertyUtilities.Register("TextUpdateMode",
                typeof(RichDocumentViewTextUpdateMode),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(RichDocumentViewTextUpdateMode.Insert, new PropertyChangedCallback(OnTextUpdateModePropertyChanged)));

            VerticalScrollBarVisibilityProperty =
                DependencyPropertyUtilities.Register("VerticalScrollBarVisibility",
                typeof(ScrollBarVisibility),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(ScrollBarVisibility.Auto));

            ZoomLevelProperty =
                DependencyPropertyUtilities.Register("ZoomLevel",
                typeof(double),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(1.0, new PropertyChangedCallback(OnZoomLevelPropertyChanged)));

            ZoomLevelAsPercentagePropertyKey =
                DependencyPropertyUtilities.RegisterReadOnly("ZoomLevelAsPercentage",
                typeof(int),
                typeof(XamRichTextEditor),
                100,
                null);

            ZoomLevelAsPercentageProperty = ZoomLevelAsPercentagePropertyKey.DependencyProperty;

            CustomMarginVersionPropertyKey =
                DependencyPropertyUtilities.RegisterReadOnly("CustomMarginVersion",
                typeof(int),
                typeof(XamRichTextEditor),
                0,
                null);

            CustomMarginVersionProperty = CustomMarginVersionPropertyKey.DependencyProperty;

            DocumentBackgroundProperty =
                DependencyPropertyUtilities.Register("DocumentBackground",
                typeof(Brush),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(DefaultDocumentBackgroundBrush));

            HorizontalMiniSplitterVisibilityProperty =
                DependencyPropertyUtilities.Register("HorizontalMiniSplitterVisibility",
                typeof(Visibility),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(Visibility.Collapsed));

            HorizontalSplitterVisibilityProperty =
                DependencyPropertyUtilities.Register("HorizontalSplitterVisibility",
                typeof(Visibility),
                typeof(XamRichTextEditor),
                DependencyPropertyUtilities.CreateMetadata(Visibility.Collapsed));

            // Apply the key.
            //
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamRichTextEditor), new FrameworkPropertyMetadata(typeof(XamRichTextEditor)));

            // Register to be notified when the control gets keyboard focus.
            //

            FocusWithinManager.RegisterType(typeof(XamRichTextEditor), delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                // Only focus loss is handled here. The document uses it to reset hidden-symbol
                // layout that applies only to the focused text.
                if (false.Equals(e.NewValue))
                {
                    // We let the document know it lost focus.  This pays attention to this bool to know
                    // whether or not we need to reset the layout to display hidden symbols only for the text 
                    // currently having focus.
                    //
                    XamRichTextEditor richTextEditor = (XamRichTextEditor)d;
                    if (richTextEditor.Document != null)
                    {
                        richTextEditor.Document.OnEditorLostFocus();
                    }
                }
            });

            // Register the handlers for the commands we support from the framework.
            //
            InitializeHandlersForFrameworkCommands();

            // Hook the InputMethod.IsInputMethodSuspended and IsInputMethodEnabled property changes
            // so the views are notified when the IME state changes.
            //
            InputMethod.IsInputMethodSuspendedProperty.OverrideMetadata(typeof(XamRichTextEditor), 
                new PropertyMetadata(new PropertyChangedCallback(OnInputMethodPropertyChanged)));
            InputMethod.IsInputMethodEnabledProperty.OverrideMetadata(typeof(XamRichTextEditor),
                new PropertyMetadata(new PropertyChangedCallback(OnInputMethodPropertyChanged)));

            // Registers with the ThemeManager.
            ThemeManager.RegisterControl(typeof(XamRichTextEditor));
        }
        
        /// <summary>
        /// Instantiates a new instance of the class and uses default text values.
        /// </summary>
        public XamRichTextEditor()
        {
            // License validation failures caused by a missing file are ignored, so construction
            // still succeeds.
            try
            {
                _license = LicenseManager.Validate(typeof(XamRichTextEditor), this) as UltraLicense;
            }
            catch (FileNotFoundException) { /* do nothing */ }

            // Hook up some events.
            //
            this.Loaded += new RoutedEventHandler(XamRichTextEditor_Loaded);
            
            // Initialize the commands and command handlers.
            //
            this.InitializeCommanding();

            // Setup the clipboard capabilities.
            //
            this.ClipboardSerializationProviders = new List<SerializationProviderBase>() { PlainTextSerializationProvider.Instance, ImageSerializationProvider.Instance };

            // Setup the clipboard formats.
            //
            this.ClipboardFormats = string.Join(",", new string[] 
                                      {                
                                          DataFormats.Rtf, 
                                          DataFormats.EmbeddedObject,
                                          DataFormats.Html, 
                                          DataFormats.UnicodeText, 
                                          DataFormats.StringFormat, 
                                          DataFormats.Text,
                                          DataFormats.Dib
                                      });
                                      

            this.UseLayoutRounding = true;

            // Force eager creation of the FindReplace manager.
            //
            FindReplaceManager temp = this.FindReplaceManager;

            // The document is assigned last. Before a template exists, this assignment is parked
            // as a pending change.
            this.Document = new RichTextDocument();
        }

        #endregion // Constructor

        #region Base class overrides

        #region Arrange/Measure
        /// <summary>
        /// ArrangeOverride
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// MeasureOverride
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Mini-splitter visibility and scroll bars depend on whether the height is unbounded.
            // They are re-evaluated only when that state flips, not on every measure.
            if (this._measuredWithInfiniteHeight != double.IsInfinity(availableSize.Height))
            {
                this._measuredWithInfiniteHeight = double.IsInfinity(availableSize.Height);
                this.VerifyMiniSplitterVisibility();
                this.UpdateScrollBarVisibilityAllViews(false);
            }

            // An infinite width cannot drive text wrapping. It is replaced by ExtentMax, which is
            // 20000 logical pixels, and the debugger message is logged once per instance.
            if (double.IsInfinity(availableSize.Width))
            {
                availableSize = new Size(ExtentMax.LogicalPixels, availableSize.Height);
                if (!_infiniteWidthMessageDisplayed)
                {
                    RichTextEditorUtilities.LogDebuggerError(1, RichTextEditorUtilities.GetString("DBG_LayoutCategory"), RichTextEditorUtilities.GetString("DBG_InfiniteWidthMeasurement"));
                    _infiniteWidthMessageDisplayed = true;
                }
            }

            // If a document is pending change, we need to take care of it on the Measure path.
            //
            this.TriggerAsyncDocumentChangeProcessing();

            return base.MeasureOverride(availableSize);
        } 
        #endregion // Arrange/Measure

        #region // OnApplyTemplate
        /// <summary>
        /// OnApplyTemplate.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Update the DPI factor in case it has changed
            this.UpdateDpiFactor();

            this._richDocumentViewLayoutPanel = this.GetTemplateChild(RichDocumentViewLayoutPanelName) as RichDocumentViewLayoutPanel;
            if (this._richDocumentViewLayoutPanel == null)
            {
                throw new InvalidOperationException(RichTextEditorUtilities.GetString("LE_MissingTemplatePart", 
                    XamRichTextEditor.RichDocumentViewLayoutPanelName, typeof(RichDocumentViewLayoutPanel).Name, typeof(XamRichTextEditor).Name));
            }

            // Setup appropriate state.
            //
            this.VerifySplitterVisibility();
            this.VerifyMiniSplitterVisibility();

            // We need to create the RichDocumentView's Presenter and add it to our panel if needed.
            //
            this._richDocumentViewLayoutPanel.Initialize(this);

            // If the template were changed, the automatic change template mechanism may have failed if a presenter
            // hadn't been previously instantiated.  We need to walk the View collection, so we
            // can remove/dispose the associated margin sections and force a re-initialization.
            //
            if (this.ActiveDocumentView != null && this.ActiveDocumentView.HasPresenter)
            {
                foreach (RichDocumentView view in this.Views)
                {
                    if (view.HasPresenter)
                    {
                        // Throw out all margin presenters, since we'll force them to re-create themselves.
                        // Allowing this to serially run ProcessTemplateChange configures the new presenter.
                        //
                        view.Presenter.RemoveAllMarginPresenters();
                        view.ProcessTemplateChange();

                        // Make sure the new Presenter is added in place of the old, shim as needed.
                        //
                        this.RichDocumentViewLayoutPanel.RemoveViewPresenter(view.Presenter); 
                        view.ClearPresenter();
                        this.RichDocumentViewLayoutPanel.AddViewPresenter(view.Presenter);
                        view.Presenter.InvalidateMeasure();

                        // Make sure we focus the new Presenter's TextAreaHost.
                        //
                        if (view.IsActive && view.Presenter != null)
                        {
                            view.Presenter.Focus();
                        }
                    }
                }
            }

            // Sanity check.
            // Must calll this here to ensure views are provisioned for various split / non split states prevalent at this time (i.e, certain settings of splitter during design time)
            //
            if (this._isLoaded)
            {
                this.VerifySplitStatus();
            }

            this.EnsureVisualStates();

            // Each provider type is queued once per process for warm-up serialization. The queue
            // drains on the dispatcher at Background priority so that startup input is not
            // delayed.
            var providers = this.ClipboardSerializationProviders;
            if (providers != null)
            {
                bool pending = false;
                foreach (SerializationProviderBase provider in providers)
                {
                    if (provider != null)
                    {
                        string fullTypeName = provider.GetType().FullName;
                        if (!_formatProvidersCompletedPreJit.ContainsKey(fullTypeName))
                        {
                            _formatProvidersPendingPreJit.Enqueue(provider);
                            pending = true;
                        }
                    }
                }

                if (pending)
                {
                    this.Dispatcher.BeginInvoke(new Action(this.PreJitFormatProvider), DispatcherPriority.Background);
                }
            }
        }
        #endregion // OnApplyTemplate    
        
        #region OnCreateAutomationPeer
        /// <summary>
        /// Called to create an appropriate AutomationPeer for the control.
        /// </summary>
        /// <remarks>This override returns a <see cref="Infragistics.AutomationPeers.XamRichTextEditorAutomationPeer"/>.</remarks>
        /// <returns>A reference to the XamRichTextEditorAutomationPeer for this control.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new XamRichTextEditorAutomationPeer(this);
        }
        #endregion //OnCreateAutomationPeer

        #region OnMouseLeave
        /// <summary>
        /// Called when the 'mouse leaves' bounds.
        /// </summary>
        /// <param name="e">The mouse arguments.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            foreach (RichDocumentView view in this.Views)
            {
                view.OnMouseLeftControl();
            }
        } 
        #endregion // OnMouseLeave

        /// <summary>
        /// Implemented to zoom in and out of documents while holding down the modifier key and rotating the mouse wheel.
        /// </summary>
        /// <param name="e">The arguments describing the relevant mouse operation.</param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Zooming needs the modifier key: Alt when browser-hosted, otherwise Ctrl. Each wheel
            // notch moves the zoom by 0.2, and the result is clamped to the range 0.2 to 4.
            if (this.ShouldZoom())
            {
                if (e.Delta > 0)
                {
                    // Roll the wheel forward (or up) to zoom in
                    this.ZoomLevel = GetNormalizedZoomLevelValue(this.ZoomLevel += ZOOM_INCREMENT);
                }
                else
                {
                    // Roll the wheel back (or down) to zoomm out
                    this.ZoomLevel = GetNormalizedZoomLevelValue(this.ZoomLevel -= ZOOM_INCREMENT);
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Handles special keydown messages.
        /// </summary>
        /// <param name="e">The key event arguments.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // When tabs are not accepted, Shift+Tab moves focus backward. The event is marked
            // handled only if focus actually moved, so a failed move still reaches the base
            // handler.
            if (!AcceptsTab && e.Key == Key.Tab)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    var oldFocus = Keyboard.FocusedElement;
                    if ( MoveFocus(this, false) && oldFocus != Keyboard.FocusedElement )
                        e.Handled = true;
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Called when this control or one of its children receives keyboard focus.
        /// </summary>
        /// <param name="e">Arguments describing the event.</param>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            // Focus that lands on the control itself or on the active presenter is forwarded to
            // the active presenter. All views are told they are focused, not just the active one.
            if (e.NewFocus == this || e.NewFocus == this.ActiveDocumentView.Presenter)
            {
                // Tell all the views they're focused.
                //
                foreach (RichDocumentView view in this.Views)
                {
                    view.OnFocusReceived();
                }

                this.SetFocusToActiveViewPresenter();
            }
        }

        /// <summary>
        /// Called when this control or one of its children loses keyboard focus.
        /// </summary>
        /// <param name="e">Arguments describing the event.</param>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            // Tell all the views they lost focus.
            //
            foreach (RichDocumentView view in this.Views)
            {
                view.OnFocusLost();
            }
        }

        #endregion Base class overrides

        #region Dependency Property Declarations

        #region AcceptsReturn

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.AcceptsReturn"/> dependency property
        /// </summary>
        public static readonly DependencyProperty AcceptsReturnProperty;
        
        private static void OnAcceptsReturnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Determines whether the <see cref="XamRichTextEditor"/> control accepts the characters of the Return key (i.e. the single return).
        /// </summary>
        /// <seealso cref="XamRichTextEditor.AcceptsReturnProperty"/>
        public bool AcceptsReturn
        {
            get
            {
                return (bool)this.GetValue(XamRichTextEditor.AcceptsReturnProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.AcceptsReturnProperty, value);
            }
        }
        #endregion //AcceptsReturn

        #region AcceptsTab

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.AcceptsTab"/> dependency property
        /// </summary>
        public static readonly DependencyProperty AcceptsTabProperty;

        private static void OnAcceptsTabPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Determines whether the <see cref="XamRichTextEditor"/> control accepts the characters of the Tab key (i.e. the tab character).
        /// </summary>
        /// <seealso cref="XamRichTextEditor.AcceptsTabProperty"/>
        public bool AcceptsTab
        {
            get
            {
                return (bool)this.GetValue(XamRichTextEditor.AcceptsTabProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.AcceptsTabProperty, value);
            }
        }
        #endregion //AcceptsTab

        #region ActiveDocumentView

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.ActiveDocumentView"/> dependency property
        /// </summary>
        private static readonly DependencyPropertyKey ActiveDocumentViewPropertyKey;

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.ActiveDocumentView"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ActiveDocumentViewProperty;

        /// <summary>
        /// The selection is switched before ActiveDocumentViewChanged is raised, so handlers see
        /// the new view's selection. The old view is deactivated only after the event.
        /// </summary>
        private static void OnActiveDocumentViewPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor editor = (XamRichTextEditor)d;
            if (e.NewValue != null)
            {
                editor.Selection = (e.NewValue as RichDocumentView).Selection;
            }

            editor.RaiseActiveDocumentViewChanged(new ActiveDocumentViewChangedEventArgs(e.OldValue as RichDocumentView, e.NewValue as RichDocumentView));

            if (e.OldValue != null)
            {
                (e.OldValue as RichDocumentView).OnDeactivated();
            }

            if (e.NewValue != null)
            {
                (e.NewValue as RichDocumentView).OnActivated();
                editor.VerifyInactiveDocumentView();
            }
            else
            {
                editor.Caret = null;
                editor.Selection = null;
            }

            // During initial activation, focus is taken only if the editor already had it. This
            // keeps a newly loaded editor from stealing focus. Later activations always move
            // focus.
            if (editor._performingInitialViewActivation)
            {
                if (editor.HasFocus)
                {
                    editor.SetFocusToActiveViewPresenter();
                }
            }
            else
            {
                editor.SetFocusToActiveViewPresenter();
            }

            // The flag is one-shot. It is set just before the first view's Activate and cleared by
            // this callback.
            editor._performingInitialViewActivation = false;
        }

        /// <summary>
        /// Gets a reference to the active view.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.ActiveDocumentViewProperty"/>
        [Browsable(false)]
        public RichDocumentView ActiveDocumentView
        {
            get
            {
                return (RichDocumentView)this.GetValue(XamRichTextEditor.ActiveDocumentViewProperty);
            }
            internal set
            {
                this.SetValue(XamRichTextEditor.ActiveDocumentViewPropertyKey, value);
            }
        }

        #endregion //ActiveDocumentView

        #region AllowDocumentViewSplitting

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.AllowDocumentViewSplitting"/> dependency property
        /// </summary>
        public static readonly DependencyProperty AllowDocumentViewSplittingProperty;

        private static void OnAllowDocumentViewSplittingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor editor = d as XamRichTextEditor;
            editor.VerifyMiniSplitterVisibility();
            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));
        }

        /// <summary>
        /// Determines whether the XamRichTextEditor control supports the ability to split the display.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.AllowDocumentViewSplittingProperty"/>
        public bool AllowDocumentViewSplitting
        {
            get
            {
                return (bool)this.GetValue(XamRichTextEditor.AllowDocumentViewSplittingProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.AllowDocumentViewSplittingProperty, value);
            }
        }
        #endregion //AllowDocumentViewSplitting

        #region Caret
        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.Caret"/> dependency property
        /// </summary>
        private static readonly DependencyPropertyKey CaretPropertyKey;

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.Caret"/> dependency property
        /// </summary>
        public static readonly DependencyProperty CaretProperty;

        /// <summary>
        /// Gets a reference to the active caret.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.CaretProperty"/>
        [Browsable(false)]
        public Caret Caret
        {
            get
            {
                return (Caret)this.GetValue(XamRichTextEditor.CaretProperty);
            }
            internal set
            {
                this.SetValue(XamRichTextEditor.CaretPropertyKey, value);
            }
        }
        #endregion //Caret

        #region CaretColor

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.CaretColor"/> dependency property
        /// </summary>
        public static readonly DependencyProperty CaretColorProperty;

        /// <summary>
        /// Gets or sets the caret color.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.CaretColorProperty"/>
        public ColorInfo CaretColor
        {
            get
            {
                return (ColorInfo)this.GetValue(XamRichTextEditor.CaretColorProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.CaretColorProperty, value);
            }
        }
        #endregion //CaretColor

        #region ClipboardFormats

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.ClipboardFormats"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ClipboardFormatsProperty;

        private static void OnClipboardFormatsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor editor = (XamRichTextEditor)d;
        }

        /// <summary>
        /// Used for filtering which clipboard formats are supported. Defaults are set to support html, rich text and regular text. Bitmaps are also supported for copy operations by default.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.ClipboardFormatsProperty"/>
        public string ClipboardFormats
        {
            get
            {
                return (string)this.GetValue(XamRichTextEditor.ClipboardFormatsProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.ClipboardFormatsProperty, value);
            }
        }
        #endregion //ClipboardFormats

        #region ClipboardSerializationProviders

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.ClipboardSerializationProviders"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ClipboardSerializationProvidersProperty;

        private static void OnClipboardSerializationProvidersPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor editor = (XamRichTextEditor)d;
        }

        /// <summary>
        /// Used to specifici which SerializationProviders are given data copied onto the clipboard. Bitmaps are also supported for copy operations by default.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.ClipboardSerializationProvidersProperty"/>
        public List<SerializationProviderBase> ClipboardSerializationProviders
        {
            get
            {
                return (List<SerializationProviderBase>)this.GetValue(XamRichTextEditor.ClipboardSerializationProvidersProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.ClipboardSerializationProvidersProperty, value);
            }
        }
        #endregion //ClipboardSerializationProviders

        #region Document

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.Document"/> dependency property
        /// </summary>
        public static readonly DependencyProperty DocumentProperty;

        /// <summary>
        /// Before the template is applied there is no layout panel to host views. The change is
        /// parked in _pendingDocumentChangeInfo and processed on the next measure pass.
        /// </summary>
        private static void OnDocumentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as XamRichTextEditor;
            var changeInfo = new XamRichTextEditor.DocumentChangeInfo(e.OldValue as RichTextDocument, e.NewValue as RichTextDocument);
            if (instance._richDocumentViewLayoutPanel != null)
            {
                instance.ProcessDocumentChange(changeInfo);
            }
            else
            {
                // Cache off the change info, and hold on 'til we're not making use of
                // our Template Children sitting inside a template.
                //
                instance._pendingDocumentChangeInfo = changeInfo;
                RichTextDocument newDoc = e.NewValue as RichTextDocument;
                if (newDoc != null)
                {
                    // Content changes made to the new document before it is processed would
                    // otherwise go unreported. This one-shot handler records the first such change
                    // so it can be raised once processing happens.
                    newDoc.ContentChanged += new EventHandler<DocumentContentChangedEventArgs>(instance.OnPendingNewDocumentContentChanged);
                }
            }

            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));
        }

        /// <summary>
        /// Gets or sets a RichTextDocument to render and edit.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.DocumentProperty"/>
        public RichTextDocument Document
        {
            get
            {
                return (RichTextDocument)this.GetValue(XamRichTextEditor.DocumentProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.DocumentProperty, value);
            }
        }
        #endregion //Document

        #region FindReplaceManager

        /// <summary>
        /// Returns the Find/Replace Manager for this rich text editor. This is created upon initial call.
        /// </summary>
        public FindReplaceManager FindReplaceManager
        {
            get
            {
                if (this._findReplaceManager == null)
                {
                    this._findReplaceManager = new FindReplaceManager(this);
                    this._findReplaceManager.PropertyChanged += new PropertyChangedEventHandler(_findReplaceManager_PropertyChanged);
                }
                return this._findReplaceManager;
            }
        }
        #endregion FindReplaceManager

        #region HiddenSymbolDisplayMode
        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.HiddenSymbolDisplayMode"/> dependency property
        /// </summary>
        public static readonly DependencyProperty HiddenSymbolDisplayModeProperty;

        private static void OnHiddenSymbolDisplayModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor richTextEditor = (XamRichTextEditor)d;

            richTextEditor.ForceViewsToRebuildLineContentOnNextLayoutPass();
            richTextEditor.RefreshAllViews();
        }

        /// <summary>
        /// Gets/sets the mode with which hidden symbols get displayed.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.HiddenSymbolDisplayModeProperty"/>
        public HiddenSymbolDisplayMode HiddenSymbolDisplayMode
        {
            get
            {
                return (HiddenSymbolDisplayMode)this.GetValue(XamRichTextEditor.HiddenSymbolDisplayModeProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.HiddenSymbolDisplayModeProperty, value);
            }
        }
        #endregion //HiddenSymbolDisplayMode

        #region HorizontalScrollBarVisibility

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.HorizontalScrollBarVisibility"/> dependency property
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty;

        /// <summary>
        /// Determines whether the horizontal scrollbar is visible.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.HorizontalScrollBarVisibilityProperty"/>
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get
            {
                return (ScrollBarVisibility)this.GetValue(XamRichTextEditor.HorizontalScrollBarVisibilityProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.HorizontalScrollBarVisibilityProperty, value);
            }
        }
        #endregion //HorizontalScrollBarVisibility

        #region InactiveDocumentView
        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.InactiveDocumentView"/> dependency property
        /// </summary>
        private static readonly DependencyPropertyKey InactiveDocumentViewPropertyKey;

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.InactiveDocumentView"/> dependency property
        /// </summary>
        public static readonly DependencyProperty InactiveDocumentViewProperty;

        /// <summary>
        /// Gets the inactive document view, or null if there is only one view.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.InactiveDocumentViewProperty"/>
        [Browsable(false)]
        public RichDocumentView InactiveDocumentView
        {
            get
            {
                return (RichDocumentView)this.GetValue(XamRichTextEditor.InactiveDocumentViewProperty);
            }
            internal set
            {
                this.SetValue(XamRichTextEditor.InactiveDocumentViewPropertyKey, value);
            }
        }

        #endregion //InactiveDocumentView

        #region IsDocumentViewSplit

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.IsDocumentViewSplit"/> dependency property
        /// </summary>
        public static readonly DependencyProperty IsDocumentViewSplitProperty;

        /// <summary>
        /// Split work is deferred until the control is loaded, initialized and templated.
        /// OnApplyTemplate calls VerifySplitStatus after loading to catch up on a value set
        /// earlier.
        /// </summary>
        private static void OnIsDocumentViewSplitPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor editor = (XamRichTextEditor)d;

            // Defer this performing this heavy lifting 'til 'post' initialization.
            //
            bool doWork = true;
            if (editor._richDocumentViewLayoutPanel == null)
            {
                doWork = false;
            }

            if (!editor.IsLoaded || !editor.IsInitialized)
            {
                doWork = false;
            }

            if (doWork)
            {
                editor.VerifySplitStatus();
                editor.RaiseSplitStatusChanged(new SplitStatusChangedEventArgs((bool)e.OldValue, (bool)e.NewValue));
            }
        }

        /// <summary>
        /// Determines whether the XamRichTextEditor control displays its document in a split layout.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.IsDocumentViewSplitProperty"/>
        public bool IsDocumentViewSplit
        {
            get
            {
                return (bool)this.GetValue(XamRichTextEditor.IsDocumentViewSplitProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.IsDocumentViewSplitProperty, value);
            }
        }
        #endregion //IsDocumentViewSplit

        #region IsMultiSelectEnabled

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.IsMultiSelectEnabled"/> dependency property
        /// </summary>
        public static readonly DependencyProperty IsMultiSelectEnabledProperty;

        private static void OnIsMultiSelectEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor richTextEditor = (XamRichTextEditor)d;
            foreach (RichDocumentView view in richTextEditor.Views)
            {
                view.OnIsMultiSelectEnabledChanged((bool)e.NewValue);
            }
        }

        /// <summary>
        /// Determines whether the XamRichTextEditor control supports simultaneous multiple selection regions.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.IsMultiSelectEnabledProperty"/>
        public bool IsMultiSelectEnabled
        {
            get
            {
                return (bool)this.GetValue(XamRichTextEditor.IsMultiSelectEnabledProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.IsMultiSelectEnabledProperty, value);
            }
        }
        #endregion //IsMultiSelectEnabled

        #region IsReadOnly

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.IsReadOnly"/> dependency property
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty;

        private static void OnIsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor editor = (XamRichTextEditor)d;

            editor.NotifyViewsOfDocumentReadOnlyStatusChange();
        }

        /// <summary>
        /// Determines whether the user can edit the text.
        /// </summary>
        /// <remarks>
        /// <p class="body">The TextEditor does not send a read-only request to the underlying RichTextDocument.</p>
        /// <seealso cref="IsReadOnlyProperty"/>
        /// </remarks>
        /// <seealso cref="XamRichTextEditor.IsReadOnlyProperty"/>
        public bool IsReadOnly
        {
            get
            {
                return (bool)this.GetValue(XamRichTextEditor.IsReadOnlyProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.IsReadOnlyProperty, value);
            }
        }
        #endregion //IsReadOnly

        #region IsUndoEnabled

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.IsUndoEnabled"/> dependency property
        /// </summary>
        public static readonly DependencyProperty IsUndoEnabledProperty;

        private static void OnIsUndoEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor editor = (XamRichTextEditor)d;

            if ((bool)e.NewValue == false && editor.Document != null)
            {
                editor.Document.StopUndoLogging();
            }
        }

        /// <summary>
        /// Determines whether the XamRichTextEditor control supports the ability to undo/redo its changes.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// When the <see cref="IsUndoEnabled"/> property is set to false, undo logging is stopped for the
        /// <see cref="RichTextDocument" /> associated with the control, and for any document assigned afterwards.
        /// </para>
        /// </remarks>
        /// <seealso cref="XamRichTextEditor.IsUndoEnabledProperty"/>
        public bool IsUndoEnabled
        {
            get
            {
                return (bool)this.GetValue(XamRichTextEditor.IsUndoEnabledProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.IsUndoEnabledProperty, value);
            }
        }
        #endregion //IsUndoEnabled

        #region Selection

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.Selection"/> dependency property
        /// </summary>
        private static readonly DependencyPropertyKey SelectionPropertyKey;

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.Selection"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SelectionProperty;

        /// <summary>
        /// Gets a reference to the selection.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.SelectionProperty"/>
        [Browsable(false)]
        public Selection Selection
        {
            get
            {
                return (Selection)this.GetValue(XamRichTextEditor.SelectionProperty);
            }
            internal set
            {
                this.SetValue(XamRichTextEditor.SelectionPropertyKey, value);
            }
        }
        #endregion //Selection

        #region SelectionHighlightActiveBrush

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.SelectionHighlightActiveBrush"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SelectionHighlightActiveBrushProperty;

        private static void OnSelectionHighlightActiveBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor richTextEditor = (XamRichTextEditor)d;
            richTextEditor.InvalidateMeasure();
        }

        /// <summary>
        /// Identifies a Brush to use to highlight selections.
        /// </summary>
        /// <remarks>Defaults to LightBlue.</remarks>
        /// <seealso cref="XamRichTextEditor.SelectionHighlightActiveBrushProperty"/>
        public Brush SelectionHighlightActiveBrush
        {
            get
            {
                return (Brush)this.GetValue(XamRichTextEditor.SelectionHighlightActiveBrushProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.SelectionHighlightActiveBrushProperty, value);
            }
        }
        #endregion //SelectionHighlightActiveBrush
        
        #region SelectionHighlightInactiveBrush

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.SelectionHighlightInactiveBrush"/> dependency property
        /// </summary>
        public static readonly DependencyProperty SelectionHighlightInactiveBrushProperty;

        private static void OnSelectionHighlightInactiveBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor richTextEditor = (XamRichTextEditor)d;
            richTextEditor.InvalidateMeasure();
        }

        /// <summary>
        /// Identifies a Brush to use to highlight inactive selections.
        /// </summary>
        /// <remarks>Defaults to LightGray.</remarks>
        /// <seealso cref="XamRichTextEditor.SelectionHighlightInactiveBrushProperty"/>
        public Brush SelectionHighlightInactiveBrush
        {
            get
            {
                return (Brush)this.GetValue(XamRichTextEditor.SelectionHighlightInactiveBrushProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.SelectionHighlightInactiveBrushProperty, value);
            }
        }
        #endregion //SelectionHighlightInactiveBrush

        #region TextUpdateMode

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.TextUpdateMode"/> dependency property
        /// </summary>
        public static readonly DependencyProperty TextUpdateModeProperty;

        private static void OnTextUpdateModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor editor = (XamRichTextEditor)d;
        }

        /// <summary>
        /// Identifies what text update mode the editor supports, either insert or update.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.TextUpdateModeProperty"/>
        public RichDocumentViewTextUpdateMode TextUpdateMode
        {
            get
            {
                return (RichDocumentViewTextUpdateMode)this.GetValue(XamRichTextEditor.TextUpdateModeProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.TextUpdateModeProperty, value);
            }
        }
        #endregion //TextUpdateMode

        #region VerticalScrollBarVisibility

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.VerticalScrollBarVisibility"/> dependency property
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty;

        /// <summary>
        /// Determines whether the vertical scrollbar is visible.
        /// </summary>
        /// <remarks>The default is <see cref="F:System.Windows.Controls.ScrollBarVisibility.Auto"/></remarks>
        /// <seealso cref="XamRichTextEditor.VerticalScrollBarVisibilityProperty"/>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get
            {
                return (ScrollBarVisibility)this.GetValue(XamRichTextEditor.VerticalScrollBarVisibilityProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.VerticalScrollBarVisibilityProperty, value);
            }
        }
        #endregion //VerticalScrollBarVisibility

        #region ZoomLevel

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.ZoomLevel"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ZoomLevelProperty;

        private static void OnZoomLevelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRichTextEditor richTextEditor = (XamRichTextEditor)d;
            // The percentage is truncated. For example, a zoom of 1.25 gives 125 and 0.333 gives
            // 33.
            richTextEditor.ZoomLevelAsPercentage = (int)((double)e.NewValue * 100);
        }

        /// <summary>
        /// Gets or sets the zoom level of the contents.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.ZoomLevelProperty"/>
        public double ZoomLevel
        {
            get
            {
                return (double)this.GetValue(XamRichTextEditor.ZoomLevelProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.ZoomLevelProperty, value);
            }
        }
        #endregion //ZoomLevel	

        #region ZoomLevelAsPercentage

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.ZoomLevelAsPercentage"/> dependency property
        /// </summary>
        private static readonly DependencyPropertyKey ZoomLevelAsPercentagePropertyKey;

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.ZoomLevelAsPercentage"/> dependency property
        /// </summary>
        public static readonly DependencyProperty ZoomLevelAsPercentageProperty;

        /// <summary>
        /// Gets a reference to the current zoom level.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.ZoomLevelAsPercentageProperty"/>
        public int ZoomLevelAsPercentage
        {
            get
            {
                return (int)this.GetValue(XamRichTextEditor.ZoomLevelAsPercentageProperty);
            }
            private set
            {
                this.SetValue(XamRichTextEditor.ZoomLevelAsPercentagePropertyKey, value);
            }
        }
        #endregion //ZoomLevelAsPercentage

        #region CustomMarginVersion
        /// <summary>
        /// Used to force refresh all the custom margins currently in-use. Increment to cause refresh.
        /// </summary>
        internal int CustomMarginVersion
        {
            get
            {
                return (int)this.GetValue(XamRichTextEditor.CustomMarginVersionProperty);
            }
            private set
            {
                this.SetValue(XamRichTextEditor.CustomMarginVersionPropertyKey, value);
            }
        }
        #endregion //CustomMarginVersion

        #region CustomMarginVersion
        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.CustomMarginVersion"/> dependency property
        /// </summary>
        private static readonly DependencyPropertyKey CustomMarginVersionPropertyKey;

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.CustomMarginVersion"/> dependency property
        /// </summary>
        internal static readonly DependencyProperty CustomMarginVersionProperty;
        #endregion //CustomMarginVersion
        #region DocumentBackground

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.DocumentBackground"/> dependency property
        /// </summary>
        internal static readonly DependencyProperty DocumentBackgroundProperty;

        /// <summary>
        /// Gets/sets the brush used as the page's background.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.DocumentBackgroundProperty"/>
        internal Brush DocumentBackground
        {
            get
            {
                return (Brush)this.GetValue(XamRichTextEditor.DocumentBackgroundProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.DocumentBackgroundProperty, value);
            }
        }
        #endregion //DocumentBackground

        #region ExtentMax

        /// <summary>
        /// Used when min/max extents are required during certain element evaluations.
        /// </summary>
        internal static Extent ExtentMax
        {
            get
            {
                // The value is created lazily for each thread because the field is thread-static.
                if (!s_extentMax.HasValue)
                {
                    s_extentMax = new Extent(20000, ExtentUnitType.LogicalPixels);
                }

                return s_extentMax.Value;
            }
        }
        #endregion ExtentMax

        #region IsFindReplaceDialogActive
        /// <summary>
        /// Set when the FindReplaceDialog is created. 
        /// </summary>
        internal bool IsFindReplaceDialogActive
        {
            get;
            set;
        }
        #endregion IsFindReplaceDialogActive

        #region IsInInfiniteHeightContainer
        /// <summary>
        /// Indicates whether this control was measured with an infinite height.
        /// </summary>
        internal bool IsInInfiniteHeightContainer
        {
            get { return this._measuredWithInfiniteHeight; }
        }
        #endregion //IsInInfiniteHeightContainer

        #region IsReadOnlyResolved

        /// <summary>
        /// When this is true, a character inserted into a view will not be applied because
        /// the editor or the underlying document is read-only, or there is no document.
        /// </summary>
        internal bool IsReadOnlyResolved
        {
            // With no document, the editor is always treated as read-only. Otherwise either the
            // editor flag or the document flag makes it read-only.
            get
            {
                if (this.Document == null)
                {
                    return true;
                }

                return (this.IsReadOnly || this.Document.IsReadOnly);
            }
        }
        #endregion IsReadOnlyResolved

        #region HorizontalMiniSplitterVisibility

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.HorizontalMiniSplitterVisibility"/> dependency property
        /// </summary>
        internal static readonly DependencyProperty HorizontalMiniSplitterVisibilityProperty;

        /// <summary>
        /// Determines whether the horizontal mini splitter is visible.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.HorizontalMiniSplitterVisibilityProperty"/>
        internal Visibility HorizontalMiniSplitterVisibility
        {
            get
            {
                return (Visibility)this.GetValue(XamRichTextEditor.HorizontalMiniSplitterVisibilityProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.HorizontalMiniSplitterVisibilityProperty, value);
            }
        }
        #endregion //HorizontalMiniSplitterVisibility

        #region HorizontalSplitterVisibility

        /// <summary>
        /// Identifies the <see cref="XamRichTextEditor.HorizontalSplitterVisibility"/> dependency property
        /// </summary>
        internal static readonly DependencyProperty HorizontalSplitterVisibilityProperty;

        /// <summary>
        /// Determines whether the horizontal splitter is visible.
        /// </summary>
        /// <seealso cref="XamRichTextEditor.HorizontalSplitterVisibilityProperty"/>
        internal Visibility HorizontalSplitterVisibility
        {
            get
            {
                return (Visibility)this.GetValue(XamRichTextEditor.HorizontalSplitterVisibilityProperty);
            }
            set
            {
                this.SetValue(XamRichTextEditor.HorizontalSplitterVisibilityProperty, value);
            }
        }
        #endregion //HorizontalSplitterVisibility

        #region IsDocumentViewSplit

        internal bool IsDocumentViewSplitInternal
        {
            get
            {
                return this.IsDocumentViewSplit;
            }
            // Setting the split through this property marks it as internal, so VerifySplitStatus
            // keeps the splitter position the user dragged to instead of resetting it to the
            // middle.
            set
            {
                if (value != this.IsDocumentViewSplit)
                {
                    _splitStatusSetInternally = true;
                    this.IsDocumentViewSplit = value;
                }
            }
        }

        #endregion

        #region RichDocumentViewLayoutPanel

        internal RichDocumentViewLayoutPanel RichDocumentViewLayoutPanel
        {
            get { return _richDocumentViewLayoutPanel; }
        }
        #endregion //RichDocumentViewLayoutPanel	
        #region Views
        internal ObservableCollection<RichDocumentView> Views
        {
            get
            {
                #region Commentary
                // Lazily load the Views collection.
                #endregion // Commentary

                if (this._views == null)
                {
                    this._views = new ObservableCollection<RichDocumentView>();
                    _views.CollectionChanged += new NotifyCollectionChangedEventHandler(_views_CollectionChanged);
                }
                return this._views;
            }
        }
        #endregion // Views    

        #region ZoomLevelResolved
        internal double ZoomLevelResolved
        {
            get
            {
                return GetNormalizedZoomLevelValue(this.ZoomLevel);
            }
        } 
        #endregion ZoomLevelResolved

        #endregion // Dependency Property Declarations

        #region Properties
        #region Private Properties

        #region BrushCache

        private static WeakDictionary<Color, Brush> BrushCache
        {
            get
            {
                if (s_brushCache == null)
                {
                    s_brushCache = new WeakDictionary<Color, Brush>(false, true);
                }

                return s_brushCache;
            }
        }
        #endregion BrushCache

        #region DefaultDocumentBackgroundBrush
        private static Brush DefaultDocumentBackgroundBrush
        {
            get
            {
                if (s_defaultDocumentBackgroundBrush == null)
                {
                    s_defaultDocumentBackgroundBrush = Brushes.White;
                }
                return s_defaultDocumentBackgroundBrush;
            }
        } 
        #endregion DefaultDocumentBackgroundBrush

        #region HasFocus
        private bool HasFocus
        {
            get
            {
                return (this.IsFocused || this.IsKeyboardFocused || this.IsKeyboardFocusWithin);
            }
        } 
        #endregion // HasFocus

        #region HighlightBrushCache
        private static WeakDictionary<HighlightColor, Brush> HighlightBrushCache
        {
            get
            {
                if (s_highlightBrushCache == null)
                {
                    s_highlightBrushCache = new WeakDictionary<HighlightColor, Brush>(false, true);
                }

                return XamRichTextEditor.s_highlightBrushCache;
            }
        }
        #endregion HighlightBrushCache

        #region LayoutManagerCache
        private WeakDictionary<LayoutManagerCacheKey, LayoutManagerBase> LayoutManagerCache
        {
            get
            {
                if (this._layoutManagerCache == null)
                {
                    this._layoutManagerCache = new WeakDictionary<LayoutManagerCacheKey, LayoutManagerBase>(false, true);
                }

                return this._layoutManagerCache;
            }
        } 
        #endregion LayoutManagerCache

        #endregion // Private Properties    
        #endregion // Properties

        #region Public Methods

        #region GetPositionFromPoint
        /// <summary>
        /// Gets a document offset from the specified point.
        /// </summary>
        /// <param name="point">A point found within the coordinate space of the XamRichTextEditor.</param>
        /// <param name="snapToText">Indicates whether the returned value should align with the character boundary.</param>
        /// <returns>
        /// An <see cref="Int32"/> offset representing the position within the document. 
        /// </returns>
        /// <remarks>
        /// <para class="body">
        /// This method returns the position within the document that most closely represents the 
        /// offset from document start that is associated with the supplied the point.  The point is assumed
        /// to be relative to the XamRichTextEditors coordinate space.
        /// </para>
        /// </remarks>
        public int? GetPositionFromPoint(Point point, bool snapToText)
        {
            // Validate.
            //
            if (this.Views.Count < 1)
            {
                return null;
            }

            RichDocumentView view = this.GetClosestView(point);
            if (view == null)
            {
                return null;
            }

            Point pointInTextAreaCoordinates = this.GetValidTextAreaPointFromControlPoint(point, view);

            if (snapToText)
            {
                return view.DocumentOffsetFromTextAreaPoint(pointInTextAreaCoordinates, false, false);
            }
            else
            {
                return view.DocumentOffsetFromPointInDocumentText(pointInTextAreaCoordinates);
            }
        } 
        #endregion GetPositionFromPoint
        #endregion // Public Methods

        #region Internal Methods

        #region SetLayoutTargetWidth

        /// <summary>
        /// Sets the layout target width on the layout manager and optionally forces the layout to complete.
        /// </summary>
        /// <param name="richTextEditor">The editor instance to work with.</param>
        /// <param name="layoutManager">The layout manager to update.</param>
        /// <param name="layoutTargetWidth">The target width.</param>
        /// <param name="forceLayoutComplete">Whether to force the layout to complete; when null, this is decided by the document.</param>
        internal static void SetLayoutTargetWidth(XamRichTextEditor richTextEditor, WebLayoutManager layoutManager, double layoutTargetWidth, bool? forceLayoutComplete = null)
        {
            layoutManager.LayoutTargetWidth = layoutTargetWidth;

            // When the caller gives no preference, the document decides whether layout is forced
            // to complete synchronously.
            if (!forceLayoutComplete.HasValue)
            {
                forceLayoutComplete = ShouldLayoutDocumentSynchronously(richTextEditor.Document);
            }

            if (forceLayoutComplete.Value)
            {
                // The structure is validated before completion is forced, so
                // EnsureStatusIsComplete works on the current node tree.
                layoutManager.ValidateStructure();
                layoutManager.EnsureStatusIsComplete();
            }
        }
        #endregion SetLayoutTargetWidth

        #region ClearCaretLayoutInfoCacheInAllViews

        /// <summary>
        /// Provides a way to clear the caret layout information in each of the views.
        /// </summary>
        internal void ClearCaretLayoutInfoCacheInAllViews()
        {
            foreach (RichDocumentView view in this.Views)
            {
                view.ClearCaretLayoutInfoCache();
            }
        } 
        #endregion ClearCaretLayoutInfoCacheInAllViews

        #region ForceLayoutComplete

        /// <summary>
        /// Forces the underlying LayoutManager to layout the document, ignoring any contention from queued rendering.
        /// </summary>
        /// <param name="richTextEditor">The editor instance to work with.</param>
        /// <param name="layoutTargetWidth">The target width.</param>
        internal static void ForceLayoutComplete(XamRichTextEditor richTextEditor, double layoutTargetWidth = 100)
        {
            // validate
            WebLayoutManager layoutManager = XamRichTextEditor.GetCompatibleLayoutManager(RichDocumentViewLayoutStyle.WebLayout, richTextEditor) as WebLayoutManager;

            if (layoutManager == null)
            {
                return;
            }

            SetLayoutTargetWidth(richTextEditor, layoutManager, layoutTargetWidth, true);
        }
        #endregion ForceLayoutComplete

        #region GetBrushFromColorInfo

        /// <summary>
        /// Creates a <see cref="Brush"/> from <see cref="ColorInfo"/>.
        /// </summary>
        /// <param name="colorinfo">Instance to serve as input.</param>
        /// <param name="document">Document from which to extract resolution information.</param>
        /// <param name="automaticColorUsageType">Colors can be automatic and need further resolution. Identify the target
        /// <see cref="AutomaticColorUsageType"/>.</param>
        /// <param name="resolvedBackgroundShading">Optional value used to manipulate the foreground color for automatic colors,
        /// if the block-level background is non-automatic.</param>
        /// <param name="characterShading">Optional Shading property to be taken account of while calculating base background color</param>
        /// <returns>Index based formatting <see cref="Brush"/>. This value is frozen.</returns>
        internal static Brush GetBrushFromColorInfo(ColorInfo colorinfo, RichTextDocument document, AutomaticColorUsageType automaticColorUsageType, Shading? resolvedBackgroundShading = null, Shading? characterShading = null)
        {
            // resolve color to ColorUsageType context
            Color color = (colorinfo ?? ColorInfo.Automatic).GetResolvedColor(document.RootNode, automaticColorUsageType
                , AutomaticForegroundColorUtilities.GetBackgroundShading(resolvedBackgroundShading, characterShading));

            Brush brush = null;
            // Brushes are frozen before caching so that a single instance can be shared across
            // elements. The cache is thread-static because frozen brushes are still created per
            // thread here.
            if (BrushCache.TryGetValue(color, out brush))
            {
                return brush;
            }

            brush = new SolidColorBrush(color);
            brush.Freeze();
            BrushCache.Add(color, brush);
            return brush;
        }
        #endregion GetBrushFromColorInfo

        #region GetBrushFromHighlightColor

        /// <summary>
        /// Returns a frozen brush appropriate for the supplied <see cref="HighlightColor"/>.
        /// </summary>
        /// <param name="highlightColor">The highlight color, which can be truly nullable.</param>
        /// <returns>Frozen <see cref="Brush"/> instance or null.</returns>
        internal static Brush GetBrushFromHighlightColor(HighlightColor? highlightColor)
        {
            // A missing highlight means no brush. Null is returned without a cache lookup.
            if (!highlightColor.HasValue)
            {
                // By design highlight colors are often null and Transparent, so we cannot
                // create brushes based upon the value of the highlight.
                //
                return null;
            }

            HighlightColor hlColor = highlightColor.Value;

            Brush brush = null;
            if (XamRichTextEditor.HighlightBrushCache.TryGetValue(hlColor, out brush))
            {
                return brush;
            }

            Color? color = ColorUtilities.ResolveHighlightColor(highlightColor);
            brush = color == null
                        ? null
                        : new SolidColorBrush(color.Value);

            if (brush != null)
                brush.Freeze();

            // Handles null values properly.
            //
            XamRichTextEditor.HighlightBrushCache.Add(hlColor, brush);
            return brush;
        }
        #endregion GetBrushFromHighlightColor

        #region GetBrushFromShading
        /// <summary>
        /// Returns a frozen brush appropriate for the given <see cref="Shading"/> property.
        /// </summary>
        /// <param name="shading">Can be null.</param>
        /// <param name="document">Document instance from which to retrieve theme information.</param>
        /// <param name="automaticColorUsageType">Identifies calling context for the Color.</param>
        /// <returns>A <see cref="Brush"/> instance or null.</returns>
        internal static Brush GetBrushFromShading(Shading? shading, RichTextDocument document, AutomaticColorUsageType automaticColorUsageType)
        {
            // No shading means no background brush. Callers must accept null.
            if (shading == null)
            {
                return null;
            }

            Color color = shading.Value.Background.GetResolvedColor(document, automaticColorUsageType);

            Brush brush = null;
            if (BrushCache.TryGetValue(color, out brush))
            {
                return brush;
            }

            brush = new SolidColorBrush(color);
            brush.Freeze();
            BrushCache.Add(color, brush);
            return brush;
        }
        #endregion GetBrushFromShading

        #region GetCompatibleLayoutManager
        /// <summary>
        /// Creates a <see cref="LayoutManagerBase"/>-derived instance compatible with the passed-in View.
        /// </summary>
        /// <param name="layoutStyle">Identifies the target <see cref="LayoutManagerBase"/>-derived instance.</param>
        /// <param name="documentView">A view instance from which to capture preferred characteristics.</param>
        /// <returns>A suitable <see cref="LayoutManagerBase"/> instance.</returns>
        internal static LayoutManagerBase GetCompatibleLayoutManager(RichDocumentViewLayoutStyle layoutStyle, RichDocumentView documentView)
        {            
            // Build up the cache key.
            //
            LayoutManagerCacheKey key = new LayoutManagerCacheKey(layoutStyle, documentView.Document);

            XamRichTextEditor editor = documentView.RichTextEditor;

            LayoutManagerBase layoutManager = null;
            if (editor.LayoutManagerCache.TryGetValue(key, out layoutManager) == true)
            {
                return layoutManager;
            }

            #region Commentary
            // Create a new layout manager compatible with the different styles and settings needed by the RichTextDocument and RIchDocumentView.
            #endregion // Commentary
            //
            if (layoutStyle == RichDocumentViewLayoutStyle.WebLayout)
            {
                layoutManager = new WebLayoutManager(LayoutProvider.MetricsProvider, documentView.Document, 0.0, editor);
                editor.LayoutManagerCache.Add(key, layoutManager);
            }

            return layoutManager;
        }

        /// <summary>
        /// Creates a <see cref="LayoutManagerBase"/>-derived instance compatible with the passed-in <see cref="XamRichTextEditor"/>.
        /// </summary>
        /// <param name="layoutStyle">Identifies the target <see cref="LayoutManagerBase"/>-derived instance.</param>
        /// <param name="richTextEditor">A <see cref="XamRichTextEditor"/> instance from which to capture preferred characteristics.</param>
        /// <returns>A suitable <see cref="LayoutManagerBase"/> instance.</returns>
        internal static LayoutManagerBase GetCompatibleLayoutManager(RichDocumentViewLayoutStyle layoutStyle, XamRichTextEditor richTextEditor)
        {
            RichTextDocument document = richTextEditor.Document;

            // Build up the cache key.
            //
            LayoutManagerCacheKey key = new LayoutManagerCacheKey(layoutStyle, document);

            LayoutManagerBase layoutManager = null;
            if (richTextEditor.LayoutManagerCache.TryGetValue(key, out layoutManager) == true)
            {
                return layoutManager;
            }

            #region Commentary
            // Create a new layout manager compatible with the different styles and settings needed by the RichTextDocument and RIchDocumentView.
            #endregion // Commentary
            //
            if (layoutStyle == RichDocumentViewLayoutStyle.WebLayout)
            {
                layoutManager = new WebLayoutManager(LayoutProvider.MetricsProvider, document, 0.0, richTextEditor);
                richTextEditor.LayoutManagerCache.Add(key, layoutManager);
            }

            return layoutManager;
        }
        #endregion GetCompatibleLayoutManager

        #region GetSmallestTextAreaWidthInAllViews

        /// <summary>
        /// Helper
        /// </summary>
        internal double GetSmallestTextAreaWidthInAllViews(RichDocumentView documentView, double width)
        {
            #region Commentary
            // Get the width of all document view, not just the passed in documentView.  We must consider
            // this, since users aren't forced to focus the view, and because the width of the view(s)
            // dictates how much text can be laid out per line.
            //
            // Basically, if there is more than one view, we need the smallest possible width of the 
            // viewport's text area so that our layout properly accommodates both.
            #endregion // Commentary

            if (Views.Count < 2)
            {
                return width;
            }

            // With two views, the other view is whichever of the first two is not documentView.
            // Its text area width caps the layout width so lines fit both views.
            RichDocumentView altView = this.Views[0] == documentView ? this.Views[1] : this.Views[0];

            if (altView.Presenter != null)
            {
                RichDocumentViewTextArea textArea = altView.Presenter.TextArea;
                if (textArea != null)
                {
                    // ActualWidth is zero before the first arrange, so the desired width is used
                    // next. If both are zero, the width passed in is returned unchanged.
                    if (textArea.ActualWidth > 0.0)
                    {
                        return Math.Min(width, textArea.ActualWidth);
                    }
                    else if (textArea.DesiredSize.Width > 0.0)
                    {
                        return Math.Min(width, textArea.DesiredSize.Width);
                    }
                }
            }

            return width;
        }
        #endregion GetSmallestTextAreaWidthInAllViews    
	    
        #region OnSplitOperationEnded

        /// <summary>
        /// Called when a split operation has ended.
        /// </summary>
        internal void OnSplitOperationEnded()
        {
            this._currentActiveSplitterType = CurrentActiveSplitterType.None;
            this.VerifySplitterVisibility();
            this.VerifyMiniSplitterVisibility();
        }
        #endregion OnSplitOperationEnded

        #region OnSplitOperationStarted

        /// <summary>
        /// Called when a split operation has begun.
        /// </summary>
        /// <param name="isMiniSplit">Whether the mini splitter started the operation.</param>
        internal void OnSplitOperationStarted(bool isMiniSplit)
        {
            this._currentActiveSplitterType = isMiniSplit ? CurrentActiveSplitterType.Mini : CurrentActiveSplitterType.Regular;
        }
        #endregion OnSplitOperationStarted	
	    
        #region RefreshAllViews
        /// <summary>
        /// Refreshes the layers layout of every view.
        /// </summary>
        internal void RefreshAllViews()
        {
            foreach (RichDocumentView view in this.Views)
            {
                view.RefreshLayersLayout();
            }
        }
        #endregion //RefreshAllViews
        
        #region SetFocusToActiveViewPresenter

        /// <summary>
        /// Sets the focus to the active view's presenter if it doesn't already have it.
        /// </summary>
        internal void SetFocusToActiveViewPresenter()
        {
            if (this.ActiveDocumentView != null && this.ActiveDocumentView.Presenter != null)
            {
                // ForceFocus is skipped when the presenter already has focus, which avoids
                // re-entrant focus events.
                if (!this.ActiveDocumentView.Presenter.HasFocusResolved)
                {
                    this.ActiveDocumentView.Presenter.ForceFocus();
                }
            }
        }
        #endregion SetFocusToActiveViewPresenter

        #region ShouldLayoutDocumentSynchronously

        /// <summary>
        /// Determines whether a document is a candidate for synchronous processing.
        /// </summary>
        /// <param name="document">Document to inspect.</param>
        /// <returns>Gets a bool.</returns>
        internal static bool ShouldLayoutDocumentSynchronously(RichTextDocument document)
        {
            // Only small documents (fewer than 1000 offsets) without a top-level table return
            // true. Every other case returns false.
            if (document != null
                &&
                document.AggregateOffsetCount < 1000)
            {
                DocumentBodyNode body = document.RootNode != null ? document.RootNode.Body : null;
                if (body != null)
                {
                    foreach (NodeBase child in body.ChildNodes)
                    {
                        if (child is TableNode)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            return false;
        } 
        #endregion ShouldLayoutDocumentSynchronously	

        #region ShouldZoom
        internal bool ShouldZoom()
        {
            // if the container is an xbap, we'll use Alt, otherwise use Ctrl. If the modifier key
            // is not detected return false.
            if (BrowserInteropHelper.IsBrowserHosted)
                return (Keyboard.Modifiers & ModifierKeys.Alt) > 0;

            return (Keyboard.Modifiers & ModifierKeys.Control) > 0;
        }
        #endregion //ShouldZoom

        #region UpdateScrollBarVisibilityAllViews
        internal void UpdateScrollBarVisibilityAllViews(bool async = false)
        {
            if (async)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (RichDocumentView view in this.Views)
                    {
                        view.UpdateVisibilityOfScrollBars();
                    }
                }));
                return;
            }

            foreach (RichDocumentView view in this.Views)
            {
                view.UpdateVisibilityOfScrollBars();
            }
        }
        #endregion //UpdateScrollBarVisibilityAllViews    
	    
        #region UpdateDpiFactor

        /// <summary>
        /// Retrieves DPI factor and updates <see cref="Extent.LogicalToDevicePixelFactor"/>.
        /// </summary>
        internal void UpdateDpiFactor()
        {
            Matrix matrix = Utilities.GetDeviceMatrix(true, this);
            // For example, an M11 of 1.5 (144 DPI) gives a factor of about 0.667. The factor is
            // stored on Extent, a static shared by all editors.
            Extent.LogicalToDevicePixelFactor = 1.0 / matrix.M11;
        }
        #endregion UpdateDpiFactor

        #endregion // Internal Methods

        #region Private Methods

        #region document_PropertyChanged
        private void document_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsReadOnly")
            {
                this.NotifyViewsOfDocumentReadOnlyStatusChange();
            }

            // Replacing the root node can change the page background, so it is resolved again.
            if (e.PropertyName == "RootNode")
            {
                this.UpdateDocumentBackground();
            }
        } 
        #endregion document_PropertyChanged

        #region document_ContentChanged
        private void document_ContentChanged(object sender, DocumentContentChangedEventArgs e)
        {
            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));

            foreach (RichDocumentView view in this.Views)
            {
                view.OnDocumentContentChanged(sender, e);
            }

            // Raise the event.
            //
            RaiseDocumentContentChanged(e);

            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));

            // Check for a document change that may influence the appearance of the backdrop.
            //
            if (e.ChangeType == DocumentChangeType.PropertyChange)
            {
                this.UpdateDocumentBackground();
            }
        } 

        #endregion document_ContentChanged	
    
        #region EnsureCorrectNumberOfViewsForCurrentSplitStatus
        /// <summary>
        /// Ensures that the number of Views matches the current split status.
        /// </summary>
        internal void EnsureCorrectNumberOfViewsForCurrentSplitStatus()
        {
            if (this.Document == null)
            {
                // Remove any Views, and their associated Presenters and MarginPresenters.
                //
                if (this.Views.Count > 0)
                {
                    this.RemoveAllViews();
                }
            }
            else
            {
                // A split shows exactly two views and an unsplit editor shows one. With no
                // document, all views are removed.
                var requiredViewCount = this.IsDocumentViewSplit ? 2 : 1;

                var views = this.Views;
                if (views.Count > requiredViewCount)
                {
                    // Views are always removed from index 0. When a split is undone, the upper
                    // view goes and the lower view survives.
                    while (views.Count > requiredViewCount)
                    {
                        RichDocumentView view = views[0];
                        this.RemoveView(view);

                        view.OnUnloaded();
                        this.RaiseViewUnloaded(new ViewEventArgs(view));
                    }

                    // When the active view was removed, activation moves to the first remaining
                    // view so that Selection and Caret keep pointing at a live view.
                    if (views.Count == 0)
                    {
                        this.ActiveDocumentView = null;
                    }
                    else if (!views.Contains(this.ActiveDocumentView))
                    {
                        this.ActiveDocumentView = views[0];
                    }
                }

                while (views.Count < requiredViewCount)
                {
                    RichDocumentView view = new RichDocumentView(this, RichDocumentViewLayoutStyle.WebLayout);
                    view.ViewLocation = this.GetNextViewLocation();

                    // Manipulate the RichDocumentViewCollection.
                    //
                    views.Insert(0, view);

                    // We need to pipe the Presenter into our layout panel.
                    //
                    this.RichDocumentViewLayoutPanel.AddViewPresenter(view.Presenter);

                    // Carry over any caret and text update mode settings from the alt view.
                    //
                    if (views.Count > 1)
                    {
                        view.InitializeFrom(views[views.Count - 1]);
                    }

                    // The first view is activated.
                    //
                    if (views.Count == 1)
                    {
                        this._performingInitialViewActivation = true;
                        view.Activate();
                    }

                    // Initiate a layout pass on the Presenter.
                    //
                    view.Presenter.InvalidateMeasure();

                    // We need to force a layout pass on the Presenter, because we're going to be using
                    // its output to configure our scroll bars.
                    //
                    view.Presenter.UpdateLayout();

                    // Refresh the metrics and configure the range of the scroll bars.
                    //
                    view.ScrollManager.UpdateScrollBarValues();

                    view.ScrollManager.UpdateScrollBarRanges();

                    // The first view automatically gets focus.
                    //
                    if (views.Count == 1)
                    {
                        if (this.HasFocus)
                        {
                            view.Presenter.Focus();
                        }
                    }

                    // Let view host take appropriate action.
                    //
                    view.OnLoaded();

                    // Raise the ViewLoaded event.
                    //
                    this.RaiseViewLoaded(new ViewEventArgs(view));
                }

                // Set view location settings according to current configuration in the view collection.
                //
                if (views.Count == 1)
                {
                    RichDocumentView view = views[0];
                    if (view != null)
                    {
                        view.ViewLocation = RichDocumentViewLocation.Center;
                    }
                }
                else if (views.Count > 1)
                {
                    RichDocumentView view = views[0];
                    if (view != null)
                    {
                        view.ViewLocation = RichDocumentViewLocation.Upper;
                    }

                    view = views[1];
                    if (view != null)
                    {
                        view.ViewLocation = RichDocumentViewLocation.Lower;
                    }
                }
            }
        } 
        #endregion EnsureCorrectNumberOfViewsForCurrentSplitStatus

        #region EnsureVisualStates
        private void EnsureVisualStates()
        {
            #region Commentary
            // We don't discern between visual states at this time, so we won't call VisualStateManager.
            #endregion // Commentary
        } 
        #endregion EnsureVisualStates 

        #region _findReplaceManager_PropertyChanged
        void _findReplaceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HighlightMatchesCount")
            {
                this.ForceViewsToRebuildLineContentOnNextLayoutPass();
            }

            RefreshAllViews();
        }
        #endregion _findReplaceManager_PropertyChanged

        #region ForceViewsToRebuildLineContentOnNextLayoutPass
        private void ForceViewsToRebuildLineContentOnNextLayoutPass()
        {
            foreach (RichDocumentView view in this.Views)
            {
                view.ForceLayoutProvidersToRebuildLineContentOnNextLayoutPass();
            }
        } 
        #endregion ForceViewsToRebuildLineContentOnNextLayoutPass

        #region GetClosestView

        /// <summary>
        /// With two views, the boundary is the top of the lower view's text host. A point above it
        /// belongs to the upper view and all other points belong to the lower view. The method
        /// assumes at least one view.
        /// </summary>
        private RichDocumentView GetClosestView(Point testPoint)
        {
            if (this.Views.Count == 1)
            {
                return this.Views[0];
            }

            // Find the Y offset within our coordinate space of the second view.
            //
            Point pLower = this.Views[1].Presenter.TextAreaHostGrid.TransformToVisual(this).Transform(new Point(0, 0));

            if (testPoint.Y < pLower.Y)
            {
                return this.Views[0];
            }

            return this.Views[1];
        } 
        #endregion GetClosestView

        #region GetNextViewLocation
        private RichDocumentViewLocation GetNextViewLocation()
        {
            if (!this.IsDocumentViewSplit)
            {
                return RichDocumentViewLocation.Center;
            }

            int views = this.Views != null ? this.Views.Count : 0;

            if (views == 0)
            {
                return RichDocumentViewLocation.Upper;
            }

            return RichDocumentViewLocation.Lower;
        } 
        #endregion GetNextViewLocation

        #region GetNormalizedZoomLevelValue
        /// <summary>
        /// Clamps to the range 0.2 to 4. For example, 4.2 becomes 4 and 0.1 becomes 0.2.
        /// </summary>
        private double GetNormalizedZoomLevelValue(double zoomValue)
        {
            return Math.Min(MAX_ZOOM_LEVEL, Math.Max(MIN_ZOOM_LEVEL, zoomValue));
        }
        #endregion GetNormalizedZoomLevelValue

        #region GetValidTextAreaPointFromControlPoint
        private Point GetValidTextAreaPointFromControlPoint(Point testPointInControlCoordinates, RichDocumentView view)
        {
            RichDocumentViewTextArea textArea = view.Presenter.TextArea;

            // First see if the text is in bounds.
            //
            Point pointInRichTextAreaCoordinates = this.TransformToVisual(textArea).Transform(testPointInControlCoordinates);
            // A point inside the text area is returned unchanged. Otherwise each axis is clamped
            // into the host grid, using 0 or the size minus 1.
            if (textArea.ContainsPoint(pointInRichTextAreaCoordinates))
            {
                return pointInRichTextAreaCoordinates;
            }

            Grid hostGrid = view.Presenter.TextAreaHostGrid;

            // The x/y mouse position may not be over the relevant textArea.  We need to reposition it so it is.
            //
            double normalizedX = pointInRichTextAreaCoordinates.X;
            if (normalizedX < 0)
            {
                normalizedX = 0;
            }
            else if (normalizedX > hostGrid.ActualWidth)
            {
                normalizedX = hostGrid.ActualWidth - 1;
            }
            
            double normalizedY = pointInRichTextAreaCoordinates.Y;
            if (normalizedY < 0)
            {
                normalizedY = 0;
            }
            else if (normalizedY > hostGrid.ActualHeight)
            {
                normalizedY = hostGrid.ActualHeight - 1;
            }

            return new Point(normalizedX, normalizedY);
        }
        #endregion GetValidTextAreaPointFromControlPoint

        #region HookDocumentEvents
        private void HookDocumentEvents(RichTextDocument document)
        {
            if (document != null)
            {
                document.PropertyChanged += new PropertyChangedEventHandler(document_PropertyChanged);
                document.ContentChanged += new EventHandler<DocumentContentChangedEventArgs>(document_ContentChanged);
            }
        } 
        #endregion HookDocumentEvents	

        #region InitializeCommanding

        private void InitializeCommanding()
        {
            // Register ourselves as a CommandTarget to hook an instance of RichTextEditorCommand,
            // to hook "Execute()" and "CanExecute()" operations.
            //
            CommandSourceManager.RegisterCommandTarget(this);

            // Get command sources to be updated.
            //
            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));
        }
        #endregion InitializeCommanding

        #region InitializeHandlersForFrameworkCommands

        private static void InitializeHandlersForFrameworkCommands()
        {
            // Register the command handlers to execute/validate for each supported command.
            //

            // Clipboard.
            //
            XamRichTextEditor.RegisterClassCommandBinding(ApplicationCommands.Cut, RichTextEditorCommandType.Cut);
            XamRichTextEditor.RegisterClassCommandBinding(ApplicationCommands.Copy, RichTextEditorCommandType.Copy);
            XamRichTextEditor.RegisterClassCommandBinding(ApplicationCommands.Paste, RichTextEditorCommandType.Paste);
            XamRichTextEditor.RegisterClassCommandBinding(ApplicationCommands.Undo, RichTextEditorCommandType.Undo);
            XamRichTextEditor.RegisterClassCommandBinding(ApplicationCommands.Redo, RichTextEditorCommandType.Redo);
            XamRichTextEditor.RegisterClassCommandBinding(ApplicationCommands.Delete, RichTextEditorCommandType.Delete);
            XamRichTextEditor.RegisterClassCommandBinding(ApplicationCommands.ContextMenu, RichTextEditorCommandType.ContextMenu);

            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.AlignCenter, RichTextEditorCommandType.AlignParagraphContentCenter);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.AlignJustify, RichTextEditorCommandType.AlignParagraphContentJustified);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.AlignLeft, RichTextEditorCommandType.AlignParagraphContentLeft);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.AlignRight, RichTextEditorCommandType.AlignParagraphContentRight);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.DecreaseFontSize, RichTextEditorCommandType.ShrinkFont);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.IncreaseFontSize, RichTextEditorCommandType.GrowFont);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.DecreaseIndentation, RichTextEditorCommandType.DecreaseIndentLevel);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.IncreaseIndentation, RichTextEditorCommandType.IncreaseIndentLevel);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.Delete, RichTextEditorCommandType.Delete);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.DeleteNextWord, RichTextEditorCommandType.DeleteNextWord);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.DeletePreviousWord, RichTextEditorCommandType.DeletePreviousWord);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveDownByLine, RichTextEditorCommandType.MoveDown);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveUpByLine, RichTextEditorCommandType.MoveUp);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveDownByPage, RichTextEditorCommandType.MoveDownByPage);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveUpByPage, RichTextEditorCommandType.MoveUpByPage);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveRightByCharacter, RichTextEditorCommandType.MoveToNextCharacter);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveLeftByCharacter, RichTextEditorCommandType.MoveToPreviousCharacter);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveRightByWord, RichTextEditorCommandType.MoveToNextWord);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveLeftByWord, RichTextEditorCommandType.MoveToPreviousWord);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveToDocumentStart, RichTextEditorCommandType.MoveToStartOfDocument);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveToDocumentEnd, RichTextEditorCommandType.MoveToEndOfDocument);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveToLineStart, RichTextEditorCommandType.MoveToStartOfLine);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.MoveToLineEnd, RichTextEditorCommandType.MoveToEndOfLine);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectUpByLine, RichTextEditorCommandType.SelectUp);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectDownByLine, RichTextEditorCommandType.SelectDown);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectDownByPage, RichTextEditorCommandType.SelectDownByPage);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectUpByPage, RichTextEditorCommandType.SelectUpByPage);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectRightByCharacter, RichTextEditorCommandType.SelectNextCharacter);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectLeftByCharacter, RichTextEditorCommandType.SelectPreviousCharacter);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectToDocumentStart, RichTextEditorCommandType.SelectToStartOfDocument);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectToDocumentEnd, RichTextEditorCommandType.SelectToEndOfDocument);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectToLineStart, RichTextEditorCommandType.SelectToStartOfLine);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.SelectToLineEnd, RichTextEditorCommandType.SelectToEndOfLine);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.ToggleBold, RichTextEditorCommandType.ToggleBoldFormatting);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.ToggleItalic, RichTextEditorCommandType.ToggleItalicFormatting);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.ToggleUnderline, RichTextEditorCommandType.ToggleSingleUnderlineFormatting);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.ToggleInsert, RichTextEditorCommandType.ToggleInsert);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.ToggleSubscript, RichTextEditorCommandType.ToggleSubscript);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.ToggleSuperscript, RichTextEditorCommandType.ToggleSuperscript);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.Backspace, RichTextEditorCommandType.Backspace);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.ToggleBullets, RichTextEditorCommandType.ToggleBullets);
            XamRichTextEditor.RegisterClassCommandBinding(EditingCommands.ToggleNumbering, RichTextEditorCommandType.ToggleNumbering);
        } 
        #endregion InitializeHandlersForFrameworkCommands

        #region RegisterClassCommandBinding
        private static void RegisterClassCommandBinding(RoutedUICommand applicationCommand, RichTextEditorCommandType richTextEditorCommandType)
        {
            CommandManager.RegisterClassCommandBinding(typeof(XamRichTextEditor), new CommandBinding(applicationCommand,
                delegate(object o, ExecutedRoutedEventArgs e)
                {
                    XamRichTextEditor editor = (XamRichTextEditor)o;
                    editor.HandleFrameworkCommandExecute(richTextEditorCommandType, e);
                },
                delegate(object o, CanExecuteRoutedEventArgs e)
                {
                    XamRichTextEditor editor = (XamRichTextEditor)o;
                    editor.HandleFrameworkCommandCanExecute(richTextEditorCommandType, e);
                }
                ));
        }
        #endregion RegisterClassCommandBinding

        #region HandleFrameworkCommand
        private void HandleFrameworkCommandExecute(RichTextEditorCommandType richTextEditorCommandType, ExecutedRoutedEventArgs e)
        {
            RichTextEditorCommand command = new RichTextEditorCommand(richTextEditorCommandType);
            command.Execute(this);
        }
        #endregion HandleFrameworkCommand

        #region HandleFrameworkCommandCanExecute
        private void HandleFrameworkCommandCanExecute(RichTextEditorCommandType richTextEditorCommandType, CanExecuteRoutedEventArgs e)
        {
            RichTextEditorCommand command = new RichTextEditorCommand(richTextEditorCommandType);
            e.CanExecute = command.CanExecute(this);

            // When this editor cannot run the command, routing continues so that an ancestor can
            // handle it.
            if (e.CanExecute == false)
            {
                e.ContinueRouting = true;
            }
        }
        #endregion HandleFrameworkCommandCanExecute

        #region NotifyViewsOfDocumentChange
        private void NotifyViewsOfDocumentChange(RichTextDocument oldDocument, RichTextDocument newDocument)
        {
            foreach (RichDocumentView view in this.Views)
            {
                view.OnDocumentChanged(oldDocument, newDocument);
            }
        } 
        #endregion NotifyViewsOfDocumentChange

        #region OnPendingNewDocumentContentChanged
        /// <summary>
        /// Only the first content change is kept, because the handler detaches itself after
        /// recording it. Any later changes made before processing are not replayed.
        /// </summary>
        private void OnPendingNewDocumentContentChanged(object sender, DocumentContentChangedEventArgs e)
        {
            if (this._pendingDocumentChangeInfo != null)
            {
                this._pendingDocumentChangeInfo.NewDocumentContentChangedEventArgs = e;
                this._pendingDocumentChangeInfo.NewDocument.ContentChanged -= new EventHandler<DocumentContentChangedEventArgs>(OnPendingNewDocumentContentChanged);
            }
        }
        #endregion OnPendingNewDocumentContentChanged

        #region NotifyViewsOfDocumentReadOnlyStatusChange
        private void NotifyViewsOfDocumentReadOnlyStatusChange()
        {
            foreach (RichDocumentView view in this.Views)
            {
                view.OnDocumentReadOnlyStatusChange();
            }
        } 
        #endregion NotifyViewsOfDocumentReadOnlyStatusChange

        #region NotifyViewsOfImeStateChange
        private void NotifyViewsOfImeStateChange()
        {
            foreach (RichDocumentView view in this.Views)
            {
                view.OnImeStateChanged();
            }
        } 
        #endregion NotifyViewsOfImeStateChange

        #region OnActualHeightChanged
        private void OnActualHeightChanged()
        {
            this.UpdateScrollBarVisibilityAllViews();
        }
        #endregion OnActualHeightChanged

        #region OnInputMethodPropertyChanged
        private static void OnInputMethodPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // we need to notify the views that ime state changed to do some processing.
            //
            XamRichTextEditor editor = d as XamRichTextEditor;
            editor.NotifyViewsOfImeStateChange();
        } 
        #endregion OnInputMethodPropertyChanged

        #region ProcessDocumentChange
        private void ProcessDocumentChange(XamRichTextEditor.DocumentChangeInfo documentChangeInfo)
        {
            // Make sure there are the correct number of Views present, and NotifyViewsOfDocumentChange.
            //
            this.EnsureCorrectNumberOfViewsForCurrentSplitStatus();
            this.NotifyViewsOfDocumentChange(documentChangeInfo.OldDocument, documentChangeInfo.NewDocument);

            // Unhook/hook document events.
            //
            this.UnhookDocumentEvents(documentChangeInfo.OldDocument);
            this.HookDocumentEvents(documentChangeInfo.NewDocument);

            // Remove old cached managers cached against the old document.
            //
            this.RemoveCachedLayoutManagersForDocument(documentChangeInfo.OldDocument);

            this.RaiseDocumentChanged(new DocumentChangedEventArgs(documentChangeInfo.OldDocument, documentChangeInfo.NewDocument));

            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));

            // Reset this so the backdrop processing steps check afresh.
            //
            this._lastDocumentBackgroundResolved = null;
            this.UpdateDocumentBackground();

            // Turn off undo logging for the new document if undo is disabled.
            //
            if (!this.IsUndoEnabled && documentChangeInfo.NewDocument != null)
            {
                documentChangeInfo.NewDocument.StopUndoLogging();
            }

            // Delay setting the caret to its default position to ensure the 'requested' position is honored.
            //
            this.Dispatcher.BeginInvoke(new Action(
                delegate()
                {
                    foreach (RichDocumentView view in this.Views)
                    {
                        view.Caret.InitializeLocation();
                    }
                }));
        } 
        #endregion ProcessDocumentChange

        #region RemoveAllViews
        private void RemoveAllViews()
        {
            var views = this.Views;
            // Views are removed from the end backwards so that indices stay valid while the
            // collection shrinks.
            for (int i = views.Count - 1; i > -1; i--)
            {
                this.RemoveView(views[i]);
            }
        }
        #endregion RemoveAllViews

        #region RemoveCachedLayoutManagersForDocument
        private void RemoveCachedLayoutManagersForDocument(RichTextDocument document)
        {
            if (document == null)
            {
                return;
            }

            // Matching keys are collected first and removed afterwards. Removing entries while
            // enumerating cache.Keys would invalidate the enumeration.
            var cache = this.LayoutManagerCache;
            List<LayoutManagerCacheKey> keys = new List<LayoutManagerCacheKey>();
            foreach (LayoutManagerCacheKey key in cache.Keys)
            {
                if (key.Document == document)
                {
                    keys.Add(key);
                }
            }

            foreach (LayoutManagerCacheKey key in keys)
            {
                cache[key].Dispose();
                cache.Remove(key);
            }
        } 
        #endregion RemoveCachedLayoutManagersForDocument

        #region RemoveView
        private void RemoveView(RichDocumentView view)
        {
            // Margin presenters are removed before the presenter leaves the panel, so none are
            // left attached to the detached presenter.
            view.Presenter.RemoveAllMarginPresenters();

            this.RichDocumentViewLayoutPanel.RemoveViewPresenter(view.Presenter);
            this.Views.Remove(view);
        } 
        #endregion RemoveView	

        #region TriggerAsyncDocumentChangeProcessing

        private void TriggerAsyncDocumentChangeProcessing()
        {
            if (this._pendingDocumentChangeInfo != null)
            {
                // This action can run twice: once right away when the layout panel exists, and
                // again from the dispatcher. The null check inside, together with clearing the
                // pending info after processing, makes the second run do nothing.
                Action processPendingChangeInfo = 
                    delegate () 
                    { 
                        if (this._pendingDocumentChangeInfo != null) // Pending check probably not necessary, but safe.
                        {
                            ProcessDocumentChange(this._pendingDocumentChangeInfo);
        
                            // Manually raise the DocumentContentChanged event if we have any pending event args.
                            //
                            DocumentContentChangedEventArgs args = this._pendingDocumentChangeInfo.NewDocumentContentChangedEventArgs;
                            // The pending info is cleared before DocumentContentChanged is raised.
                            // A handler that sets Document again then starts a fresh pending
                            // change instead of having its change overwritten.
                            this._pendingDocumentChangeInfo = null;

                            if (args != null)
                            {
                                RaiseDocumentContentChanged(args);
                            }
                        }
                    };

                // Process the change immediately if the view panel is available, and also
                // queue a later invoke in case the view panel isn't present yet.
                //
                if (this._richDocumentViewLayoutPanel != null)
                {
                    processPendingChangeInfo();
                }

                // This is queued even when the change was just processed. It covers a measure pass
                // that runs before the template part exists. In that case the queued run finds the
                // panel later, or the pending info has already been consumed.
                this.Dispatcher.BeginInvoke(new Action(
                    delegate ()
                    {
                        processPendingChangeInfo();
                    }));
            }
        }
        #endregion //TriggerAsyncDocumentChangeProcessing

        #region UnhookDocumentEvents
        private void UnhookDocumentEvents(RichTextDocument document)
        {
            if (document != null)
            {
                document.PropertyChanged -= new PropertyChangedEventHandler(document_PropertyChanged);
                document.ContentChanged -= new EventHandler<DocumentContentChangedEventArgs>(document_ContentChanged);
            }
        } 
        #endregion UnhookDocumentEvents

        #region UpdateDocumentBackground
        private void UpdateDocumentBackground()
        {
            if (this.Document == null)
            {
                this.ClearValue(DocumentBackgroundProperty);
                this._lastDocumentBackgroundResolved = null;
                return;
            }

            ColorInfo resolvedBackground = this.Document.BackgroundResolved;
            // The brush is replaced only when the resolved background changes, which avoids
            // needless DocumentBackground change notifications.
            if (resolvedBackground != this._lastDocumentBackgroundResolved)
            {
                this.DocumentBackground = GetBrushFromColorInfo(resolvedBackground, this.Document, AutomaticColorUsageType.PageBackground);
                this._lastDocumentBackgroundResolved = resolvedBackground;
            }
        } 
        #endregion UpdateDocumentBackground

        #region UpdateScrollbarRangesForAllViews
        private void UpdateScrollbarRangesForAllViews(bool async = false)
        {
            foreach (RichDocumentView view in this.Views)
            {
                view.ScrollManager.UpdateScrollBarRanges();
            }
        } 
        #endregion UpdateScrollbarRangesForAllViews

        #region VerifyInactiveDocumentView
        private void VerifyInactiveDocumentView()
        {
            var views = this.Views;
            // The inactive view is whichever of the first two views is not the active one. With
            // one view it is null.
            if (views.Count > 1)
            {
                if (views[0] != ActiveDocumentView)
                {
                    this.InactiveDocumentView = views[0];
                }
                else if (views[1] != ActiveDocumentView)
                {
                    this.InactiveDocumentView = views[1];
                }
                else
                {
                    this.InactiveDocumentView = null;
                }
            }
            else
            {
                this.InactiveDocumentView = null;
            }
        } 
        #endregion VerifyInactiveDocumentView

        #region VerifyMiniSplitterVisibility

        private void VerifyMiniSplitterVisibility()
        {
            // The mini splitter is hidden in an unbounded-height container, where splitting the
            // height has no meaning.
            if (this.AllowDocumentViewSplitting && !this._measuredWithInfiniteHeight)
            {
                if (this.IsDocumentViewSplit)
                {
                    // If a mini split is happening, don't stomp the value.
                    //
                    if (this._currentActiveSplitterType != CurrentActiveSplitterType.Mini)
                    {
                        this.HorizontalMiniSplitterVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Show the mini splitter for a split.
                    //
                    this.HorizontalMiniSplitterVisibility = Visibility.Visible;
                }
            }
            else
            {
                if (this._currentActiveSplitterType != CurrentActiveSplitterType.Mini)
                {
                    this.HorizontalMiniSplitterVisibility = Visibility.Collapsed;
                }
            }
        } 
        #endregion VerifyMiniSplitterVisibility

        #region VerifySplitStatus
        private void VerifySplitStatus()
        {
            // Don't do anything if we don't have a panel.
            //
            if (this._richDocumentViewLayoutPanel == null)
            {
                return;
            }

            // Nor if we're not 'initialized'.
            //
            if (!base.IsInitialized)
            {
                return;
            }

            // We need to make sure the layout panel knows where to put the
            // splitter when the split status was not set internally.
            //
            if (!this._splitStatusSetInternally)
            {
                this.RichDocumentViewLayoutPanel.HorizontalSplitterPosition = 0.5;
            }

            // Reset this bool.
            //
            this._splitStatusSetInternally = false;

            // Adjust the visibility of the horizontal splitter and make sure the right amount of
            // views is present.
            //
            this.VerifySplitterVisibility();
            this.VerifyMiniSplitterVisibility();

            this.EnsureCorrectNumberOfViewsForCurrentSplitStatus();
            
            CommandSourceManager.NotifyCanExecuteChanged(typeof(RichTextEditorCommand));
        } 
        #endregion VerifySplitStatus

        #region VerifySplitterVisibility
        private void VerifySplitterVisibility()
        {
            if (this.IsDocumentViewSplit)
            {
                // Full on visibility.
                //
                this.HorizontalSplitterVisibility = Visibility.Visible;
            }
            else
            {
                // Don't mess with it if we're currently in mid-splitter operation.
                //
                if (this._currentActiveSplitterType != CurrentActiveSplitterType.Regular)
                {
                    this.HorizontalSplitterVisibility = Visibility.Collapsed;
                }
            }
        }
        #endregion VerifySplitterVisibility

        #endregion // Private Methods 

        #region Event Handlers
        #region _views_CollectionChanged
        private void _views_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.VerifyInactiveDocumentView();
        }
        #endregion //_views_CollectionChanged

        #region XamRichTextEditor_Loaded
        /// <summary>
        /// Called when the control is loaded.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Arguments describing the routed event.</param>
        private void XamRichTextEditor_Loaded(object sender, RoutedEventArgs e)
        {            
            this._isLoaded = true;

            // The handler runs only on the first Loaded. The ActualHeight tracker created here
            // updates scroll-bar visibility on every height change after that.
            this.Loaded -= new RoutedEventHandler(this.XamRichTextEditor_Loaded);

            this._actualHeightPropertyTracker = new PropertyValueTracker(this, "ActualHeight", this.OnActualHeightChanged);
        } 
        #endregion //XamRichTextEditor_Loaded

        #endregion // Event Handlers

        #region Clipboard pre-JitUp

        /// <summary>
        /// Create a minimal valid rich text document for use to serialize for our pre-jitting.
        /// </summary>
        private static RichTextDocument CreateDocForPreJittingFormatProviders()
        {
            string result;
            RichTextDocument doc = new RichTextDocument();
            doc.AppendText("ABC", out result);

            return doc;
        }

        private void PreJitFormatProvider()
        {
            SerializationProviderBase provider;
            if (_formatProvidersPendingPreJit.TryDequeue(out provider))
            {
                // The next dequeue is scheduled before this item is handled. Each provider then
                // runs in its own background dispatcher turn, and the chain stops when the queue
                // is empty.
                this.Dispatcher.BeginInvoke(new Action(this.PreJitFormatProvider), DispatcherPriority.Background);

                string fullTypeName = provider.GetType().FullName;

                // TryAdd on the full type name ensures that a provider type queued by several
                // editors is warmed up only once.
                if (_formatProvidersCompletedPreJit.TryAdd(fullTypeName, false))
                {
                    if (provider is ImageSerializationProvider)
                    {
                        // Image format provider does not involve much JIT.
                        // Serializing/deserializing involves mainly decoding the image which has nothing to do with pre-JIT.
                        // Nothing to pre-JIT there.
                        return;
                    }

                    // The sample document is thread-static because WPF objects are bound to their
                    // dispatcher thread. Each UI thread builds its own copy.
                    if (_docForPreJittingFormatProviders == null)
                        _docForPreJittingFormatProviders = CreateDocForPreJittingFormatProviders();

                    // The warm-up save has no visible effect, so any failure is ignored and the
                    // editor works as before.
                    try
                    {
                        using (var stream = new MemoryStream())
                        {
                            _docForPreJittingFormatProviders.Save(provider, stream);
                        }
                    }
                    catch
                    { /* Do nothing. */ }
                }
            }
        }

        #endregion // Clipboard pre-JitUp

        #region Static Methods

        #region MoveFocus

        private static bool MoveFocus(IInputElement src, bool next)
        {
            return MoveFocus(src, next ? FocusNavigationDirection.Next : FocusNavigationDirection.Previous);
        }

        private static bool MoveFocus(IInputElement src, FocusNavigationDirection direction)
        {
            FrameworkElement fe = src as FrameworkElement;
            TraversalRequest request = new TraversalRequest(direction);
            if (fe != null)
            {
                return fe.MoveFocus(request);
            }
            else
            {
                FrameworkContentElement fce = src as FrameworkContentElement;

                return fce != null && fce.MoveFocus(request);
            }
        }
        #endregion MoveFocus
        #endregion //Static Methods

        // Zoom constants
            //
        private const double MIN_ZOOM_LEVEL = 0.2;		//Used to set the minimum zoom level that can be set, 20%
        private const double ZOOM_INCREMENT = 0.2;		//Used to set the delta that should be used with the mouse wheel
        private const double MAX_ZOOM_LEVEL = 4;		//Used to set the maximum zoom level can be set, 400%

        #region Events
            #region ActiveDocumentViewChanged
        /// <summary>
        /// Raised when the <see cref="ActiveDocumentView"/> has changed.
        /// </summary>
        /// <seealso cref="ActiveDocumentViewChangedEventArgs"/>
        public event EventHandler<ActiveDocumentViewChangedEventArgs> ActiveDocumentViewChanged;

        /// <summary>
        /// Called when the value of the <see cref="ActiveDocumentView"/> changes.
        /// </summary>
        /// <param name="args">Arguments describing the changes.</param>
        protected virtual void OnActiveDocumentViewChanged(ActiveDocumentViewChangedEventArgs args)
        {
            EventHandler<ActiveDocumentViewChangedEventArgs> handler = this.ActiveDocumentViewChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseActiveDocumentViewChanged(ActiveDocumentViewChangedEventArgs args)
        {
            this.OnActiveDocumentViewChanged(args);
        }
            #endregion // ActiveDocumentViewChanged
            #region ClipboardOperationExecuting
        /// <summary>
        /// Raised prior to executing a clipboard operation.
        /// </summary>
        /// <seealso cref="RichTextClipboardOperationCancelEventArgs"/>
        public event EventHandler<RichTextClipboardOperationCancelEventArgs> ClipboardOperationExecuting;
        
        /// <summary>
        /// Fires before a clipboard operation executes.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnClipboardOperationExecuting(RichTextClipboardOperationCancelEventArgs args)
        {
            EventHandler<RichTextClipboardOperationCancelEventArgs> handler = this.ClipboardOperationExecuting;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseClipboardOperationExecuting(RichTextClipboardOperationCancelEventArgs args)
        {
            this.OnClipboardOperationExecuting(args);
        }
            #endregion // ClipboardOperationExecuting
            #region ClipboardOperationExecuted
        /// <summary>
        /// Raised after executing a clipboard operation.
        /// </summary>
        /// <seealso cref="RichTextClipboardOperationEventArgs"/>
        public event EventHandler<RichTextClipboardOperationEventArgs> ClipboardOperationExecuted;

        /// <summary>
        /// Fires when a clipboard operation executes.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnClipboardOperationExecuted(RichTextClipboardOperationEventArgs args)
        {
            EventHandler<RichTextClipboardOperationEventArgs> handler = this.ClipboardOperationExecuted;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseClipboardOperationExecuted(RichTextClipboardOperationEventArgs args)
        {
            this.OnClipboardOperationExecuted(args);
        }
        #endregion // ClipboardOperationExecuted
            #region ContextMenuOpening
        /// <summary>
        /// Raised when an "Open Context Menu" gesture occurs in the control.
        /// </summary>
        /// <seealso cref="ContextMenuOpeningEventArgs"/>
        public event EventHandler<ContextMenuOpeningEventArgs> ContextMenuOpening;
        
        /// <summary>
        /// Fires before a context menu opens.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnContextMenuOpening(ContextMenuOpeningEventArgs args)
        {
            EventHandler<ContextMenuOpeningEventArgs> handler = this.ContextMenuOpening;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseContextMenuOpening(ContextMenuOpeningEventArgs args)
        {
            this.OnContextMenuOpening(args);
        }
            #endregion // ContextMenuOpening
            #region ContextMenuClosing
        /// <summary>
        /// Raised by the control when the context menu is about to close.
        /// </summary>
        /// <seealso cref="ContextMenuClosingEventArgs"/>
        public event EventHandler<ContextMenuClosingEventArgs> ContextMenuClosing;

        /// <summary>
        /// Fires before a context menu closes.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnContextMenuClosing(ContextMenuClosingEventArgs args)
        {
            EventHandler<ContextMenuClosingEventArgs> handler = this.ContextMenuClosing;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseContextMenuClosing(ContextMenuClosingEventArgs args)
        {
            this.OnContextMenuClosing(args);
        }
            #endregion // ContextMenuClosing
            #region DocumentChanged
        /// <summary>
        /// Raised when the value of the <see cref="Document"/> property has changed.
        /// </summary>
        /// <seealso cref="DocumentChangedEventArgs"/>
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        
        /// <summary>
        /// Fires when the <see cref="Document"/> has changed.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnDocumentChanged(DocumentChangedEventArgs args)
        {
            EventHandler<DocumentChangedEventArgs> handler = this.DocumentChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseDocumentChanged(DocumentChangedEventArgs args)
        {
            this.OnDocumentChanged(args);
        }
            #endregion DocumentChanged
            #region DocumentContentChanged
        /// <summary>
        /// Raised when the editor performs an operation that modifies the <see cref="Document"/>.
        /// </summary>
        /// <seealso cref="DocumentContentChangedEventArgs"/>
        public event EventHandler<DocumentContentChangedEventArgs> DocumentContentChanged;
        
        /// <summary>
        /// Fires after the document content changes.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnDocumentContentChanged(DocumentContentChangedEventArgs args)
        {
            EventHandler<DocumentContentChangedEventArgs> handler = this.DocumentContentChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseDocumentContentChanged(DocumentContentChangedEventArgs args)
        {
            this.OnDocumentContentChanged(args);
        }
            #endregion DocumentContentChanged
            #region HyperlinkExecuting
        /// <summary>
        /// Raised when the mouse is clicked while hovering over a hyperlink.
        /// </summary>
        /// <seealso cref="HyperlinkExecutingEventArgs"/>
        public event EventHandler<HyperlinkExecutingEventArgs> HyperlinkExecuting;
        
        /// <summary>
        /// Fires when a hyperlink is executed.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnHyperlinkExecuting(HyperlinkExecutingEventArgs args)
        {
            EventHandler<HyperlinkExecutingEventArgs> handler = this.HyperlinkExecuting;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseHyperlinkExecuting(HyperlinkExecutingEventArgs args)
        {
            this.OnHyperlinkExecuting(args);
        }
            #endregion // HyperlinkExecuting
            #region SelectionChanged
        /// <summary>
        /// Raised when the value of the <see cref="Selection"/> property has changed.
        /// </summary>
        /// <seealso cref="RichTextSelectionChangedEventArgs"/>
        public event EventHandler<RichTextSelectionChangedEventArgs> SelectionChanged;
        
        /// <summary>
        /// Fires when the selection changes.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnSelectionChanged(RichTextSelectionChangedEventArgs args)
        {
            EventHandler<RichTextSelectionChangedEventArgs> handler = this.SelectionChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        
        internal void RaiseSelectionChanged(RichTextSelectionChangedEventArgs args)
        {
            this.OnSelectionChanged(args);
        }
            #endregion // SelectionChanged
            #region SplitStatusChanged
        /// <summary>
        /// Raised when the value of the <see cref="IsDocumentViewSplit"/> property has changed.
        /// </summary>
        /// <seealso cref="SplitStatusChangedEventArgs"/>
        public event EventHandler<SplitStatusChangedEventArgs> SplitStatusChanged;
        
        /// <summary>
        /// Fires the split status has changed.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnSplitStatusChanged(SplitStatusChangedEventArgs args)
        {
            EventHandler<SplitStatusChangedEventArgs> handler = this.SplitStatusChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseSplitStatusChanged(SplitStatusChangedEventArgs args)
        {
            this.OnSplitStatusChanged(args);
        }
            #endregion //SplitStatusChanged
        #region ViewLoaded
        /// <summary>
        /// Raised when an underlying <see cref="RichDocumentView"/> has been loaded.
        /// </summary>
        public event EventHandler<ViewEventArgs> ViewLoaded;
        
        /// <summary>
        /// Fires when a view has been loaded.
        /// </summary>
        /// <param name="args">Arguments describing the event.</param>
        protected virtual void OnViewLoaded(ViewEventArgs args)
        {
            EventHandler<ViewEventArgs> handler = this.ViewLoaded;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseViewLoaded(ViewEventArgs args)
        {
            this.OnViewLoaded(args);
        }
            #endregion // ViewLoaded
            #region ViewUnloaded
        /// <summary>
        /// Raised when an underlying <see cref="RichDocumentView"/> has been unloaded.
        /// </summary>
        public event EventHandler<ViewEventArgs> ViewUnloaded;
        
        /// <summary>
        /// Fires when a view has been unloaded.
        /// </summary>
        /// <param name="args">Args describing the event.</param>
        protected virtual void OnViewUnloaded(ViewEventArgs args)
        {
            EventHandler<ViewEventArgs> handler = this.ViewUnloaded;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseViewUnloaded(ViewEventArgs args)
        {
            this.OnViewUnloaded(args);
        }
            #endregion // ViewUnloaded
        #endregion // Events

        #region Nested Data Structures

        #region CurrentActiveSplitterType
        private enum CurrentActiveSplitterType
        {
            None,
            Regular,
            Mini
        } 
        #endregion CurrentActiveSplitterType

        #region DocumentChangeInfo
        private class DocumentChangeInfo
        {
            internal DocumentChangeInfo(RichTextDocument oldDocument, RichTextDocument newDocument)
            {
                this.OldDocument = oldDocument;
                this.NewDocument = newDocument;
            }

            internal RichTextDocument OldDocument
            {
                get;
                set;
            }

            internal RichTextDocument NewDocument
            {
                get;
                set;
            }

            internal DocumentContentChangedEventArgs NewDocumentContentChangedEventArgs
            {
                get;
                set;
            }
        } 
        #endregion DocumentChangeInfo

        #region LayoutManagerCacheKey
        private struct LayoutManagerCacheKey : IEquatable<LayoutManagerCacheKey>
        {
            private RichDocumentViewLayoutStyle _layoutStyle;
            private RichTextDocument _document;


            internal LayoutManagerCacheKey(RichDocumentViewLayoutStyle layoutStyle, RichTextDocument document)
            {
                this._layoutStyle = layoutStyle;
                this._document = document;
            }

            /// <summary>
            /// Hash and equality include the document by reference. Because of that,
            /// RemoveCachedLayoutManagersForDocument can find every key for one document by
            /// comparing key.Document.
            /// </summary>
            public override int GetHashCode()
            {
                return this._layoutStyle.GetHashCode() ^ this._document.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return (obj is LayoutManagerCacheKey) && (this == (LayoutManagerCacheKey)obj);
            }

            public static bool operator ==(LayoutManagerCacheKey item1, LayoutManagerCacheKey item2)
            {
                return item1._layoutStyle == item2._layoutStyle && item1._document == item2._document;
            }

            public static bool operator !=(LayoutManagerCacheKey item1, LayoutManagerCacheKey item2)
            {
                return !(item1 == item2);
            }

            public bool Equals(LayoutManagerCacheKey other)
            {
                return (this == other);
            }

            internal RichTextDocument Document
            {
                get { return this._document; }
            }
        }
        #endregion LayoutManagerCacheKey

        #endregion // Nested Data Structures

        #region ICommandTarget Members

        object ICommandTarget.GetParameter(CommandSource source)
        {
            if (source.Command is RichTextEditorCommand)
            {
                return this;
            }
            return null;
        }

        bool ICommandTarget.SupportsCommand(ICommand command)
        {
            CommandBase un = command as CommandBase;

            // Edge case of command sharing
            if (un != null && un.CommandSource != null && un.CommandSource.Parameter != null)
            {
                // It has a parameter; so only honor if the parameter is us
                return un.CommandSource.Parameter == this;
            }

            return command is RichTextEditorCommand;
        }


        #endregion ICommandTarget Members

        #region IRichTextEditor Members

        Rect[] IRichTextEditor.ViewPorts
        {
            get 
            { 
                // Returns one rectangle per view, in Views order: the upper view first when split.
                int countOfViews = this.Views.Count;
                Rect[] rects = new Rect[countOfViews];
                for (int i = 0; i < countOfViews; i++)
                {
                    rects[i] = this.Views[i].GetOverallLayoutRectOfTextLayerViewport();
                }

                return rects;
            }
        }

        #endregion
    }
}
