using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Infragistics.AutomationPeers;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;
using Infragistics.Windows.Licensing;
using Infragistics.Windows.Helpers;

namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// A control that provides rich support for editing text documents.
	/// </summary>
	[TemplatePart(Name = EditorViewLayoutPanelName, Type = typeof(EditorViewLayoutPanel))]
	public class XamSyntaxEditor : Control, ICommandTarget
	{
        private UltraLicense _license;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XamSyntaxEditor"/> class.
        /// </summary>
		public XamSyntaxEditor()
		{
            // If validation throws FileNotFoundException, _license stays null and construction
            // continues.
            try
            {
                this._license = LicenseManager.Validate(typeof(XamSyntaxEditor), this) as UltraLicense;
            }
            catch (System.IO.FileNotFoundException)
            {
            }

			// The appearance maps must be set up first, because
			// UpdateWhitespaceIndicatorBrushResolved reads the resolved map.
			this.InitializeAppearanceMaps();
			this.InitializeCommanding();

			// The Loaded handler removes itself after running once.
			this.Loaded += new RoutedEventHandler(XamSyntaxEditor_Loaded);

			this._measureHelpers = TextDocumentAppearance.MeasureHelpersCache;
		}

		#endregion Constructor

		#region Base class overrides

		#region MeasureOverride

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="availableSize">The available size.</param>
		/// <returns>The size that the element should return as its desired size.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			// We only need to update the scrollbar ranges once we have encountered an 
			// infinite available size for a particular dimension.
			//
            bool shouldUpdateScrollBarRanges = false;


            if (double.IsInfinity(availableSize.Width))
            {
                // The scrollbar ranges are updated only on the first measure with an infinite
                // width, not on every one. For example, widths of ∞, ∞, 500, ∞ update the ranges
                // on the first and fourth passes only.
                shouldUpdateScrollBarRanges = !_measuredWithInfiniteWidth;
                _measuredWithInfiniteWidth = true;
            }
            else
            {
                // A finite width clears the flag, so the next infinite width counts as a new
                // transition.
                _measuredWithInfiniteWidth = false;
            }

            if (double.IsInfinity(availableSize.Height))
            {
                // Either dimension newly becoming infinite triggers one update. An update already
                // requested for width is kept.
                shouldUpdateScrollBarRanges = shouldUpdateScrollBarRanges || !_measuredWithInfiniteHeight;
                _measuredWithInfiniteHeight = true;
            }
            else
            {
                _measuredWithInfiniteHeight = false;
            }

            // The flags set above also feed SplitOptionsResolved, which removes split directions
            // along an infinite dimension.
            if (shouldUpdateScrollBarRanges)
                UpdateScrollbarRangesForAllViews();

			// Recording that measure has run is one of the preconditions for processing a pending
			// document change.
			this._measureCalled = true;

			this.TriggerAsyncDocumentChangeProcessing();

			return base.MeasureOverride(availableSize);
		}

		#endregion MeasureOverride

		#region OnApplyTemplate

		/// <summary>
		/// Overridden.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			this._onApplyTemplateCalled = true;

			// The template must supply an EditorViewLayoutPanel. Without one, a localized
			// InvalidOperationException is thrown.
			this._editorViewLayoutPanel = this.GetTemplateChild(EditorViewLayoutPanelName) as EditorViewLayoutPanel;

			if (this._editorViewLayoutPanel == null)
				throw new InvalidOperationException(SyntaxEditorUtilities.GetString("LE_MissingTemplatePart", EditorViewLayoutPanelName, typeof(EditorViewLayoutPanel).Name, typeof(XamSyntaxEditor).Name));

			// Splitter visibilities are settled before the panel is initialized with this editor.
			this.VerifySplitterVisibility();
			this.VerifyMiniSplitterVisibility();

			this._editorViewLayoutPanel.Initialize(this);

			// If we have an active document view and the views have previously been instantiated.
			if (this.ActiveDocumentView != null && this.ActiveDocumentView.HasPresenter)
			{
				// When the template is reapplied after views already exist, each view is moved to
				// the new panel. Margin presenters are cleared first so they are recreated on the
				// next measure.
				foreach (EditorDocumentView view in this.Views)
				{
                    // Reset the presenters since margins will need to be re-realized.
                    //
					if (view.HasPresenter)
					{
                        // remove all margin presenters so they can be properly recreated on the next measure
                        view.Presenter.RemoveAllMarginPresenters();

						view.ProcessTemplateChange();
                        // The presenter is removed from the panel while the view still holds it.
                        // After ClearPresenter, the Presenter read below is the one added to the
                        // new panel.
                        this.EditorViewLayoutPanel.RemoveViewPresenter(view.Presenter);
                        view.ClearPresenter();

                        this.EditorViewLayoutPanel.AddViewPresenter(view.Presenter);

                        view.Presenter.InvalidateMeasure();

                        // Focus returns only to the active view's presenter.
                        if (view.IsActive &&
                            view.Presenter != null)
						    view.Presenter.Focus();
					}
				}
			}

			// Loaded fires only once and its handler then detaches, so a template applied after
			// load must re-check the split status here.
			if (this._isLoaded)
				this.VerifySplitStatus();

			// This may start a document change that was waiting for the template.
			this.TriggerAsyncDocumentChangeProcessing();
			this.EnsureVisualStates();
		}

		#endregion OnApplyTemplate

		#region OnCreateAutomationPeer

		/// <summary>
		/// Method that facilitates returning a class specific AutomationPeer.
		/// </summary>
		/// <returns>The newly constructed automation peer.</returns>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new XamSyntaxEditorAutomationPeer(this);
		}

		#endregion OnCreateAutomationPeer

		#region OnDragEnter

		/// <summary>
		/// Raises the <see cref="E:System.Windows.UIElement.DragEnter"></see> routed event.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.DragEventArgs"></see> that contains the event data.</param>
		protected override void OnDragEnter(System.Windows.DragEventArgs e)
		{
			// Each drag event is forwarded to SelectionDragManager with the position relative to
			// the editor and the data wrapped for the editor.
			this.SelectionDragManager.OnDragEnter(e.GetPosition(this), SelectionDragManager.ConvertFromDragDropEffects(e.Effects), SyntaxEditorDataObject.FromDataObject(e.Data));
		}

		#endregion OnDragEnter

		#region OnDragLeave

		/// <summary>
		/// Raises the <see cref="E:System.Windows.UIElement.DragLeave"></see> routed event.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.DragEventArgs"></see> that contains the event data.</param>
		protected override void OnDragLeave(System.Windows.DragEventArgs e)
		{
			base.OnDragLeave(e);

			this.SelectionDragManager.OnDragLeave(e.GetPosition(this), SelectionDragManager.ConvertFromDragDropEffects(e.Effects), SyntaxEditorDataObject.FromDataObject(e.Data));
		}

		#endregion OnDragLeave

		#region OnDragOver

		/// <summary>
		/// Raises the <see cref="E:System.Windows.UIElement.DragOver"></see> routed event.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.DragEventArgs"></see> that contains the event data.</param>
		protected override void OnDragOver(System.Windows.DragEventArgs e)
		{
			base.OnDragOver(e);

			// AllowedEffects are used here, and the resulting effect is written back and marked
			// handled so WPF uses it.
			SelectionDragDropEffects effects = this.SelectionDragManager.OnDragOver(e.GetPosition(this), SelectionDragManager.ConvertFromDragDropEffects(e.AllowedEffects), SyntaxEditorDataObject.FromDataObject(e.Data));

			e.Effects = SelectionDragManager.ConvertToDragDropEffects(effects);
			e.Handled = true;
		}

		#endregion OnDragOver

		#region OnDrop

		/// <summary>
		/// Raises the <see cref="E:System.Windows.UIElement.Drop"></see> routed event.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.DragEventArgs"></see> that contains the event data.</param>
		protected override void OnDrop(System.Windows.DragEventArgs e)
		{
			SelectionDragDropEffects effects = this.SelectionDragManager.OnDrop(e.GetPosition(this), SelectionDragManager.ConvertFromDragDropEffects(e.Effects), SyntaxEditorDataObject.FromDataObject(e.Data));

			e.Effects = SelectionDragManager.ConvertToDragDropEffects(effects);
			e.Handled = true;
		}

		#endregion OnDrop

		#region OnQueryContinueDrag

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="e">An instance of <see cref="T:System.Windows.QueryContinueDragEventArgs"/></param>
		protected override void OnQueryContinueDrag(System.Windows.QueryContinueDragEventArgs e)
		{
			base.OnQueryContinueDrag(e);

			// Pressing Escape during a drag cancels the drag operation for the selection.
			if (e.EscapePressed)
				this.SelectionDragManager.CancelDrag();
		}

		#endregion OnQueryContinueDrag

		#region OnGotFocus

		/// <summary>
		/// Overridden;
		/// </summary>
		/// <param name="e">An instance of <see cref="T:System.Windows.RoutedEventArgs"/></param>
		protected override void OnGotFocus(RoutedEventArgs e)
		{
			// Set focus to the active view.
			//
			this.SetFocusToActiveViewPresenter();
		}

		#endregion // OnGotFocus

		#region OnGotKeyboardFocus

		/// <summary>
		/// Overridden;
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
		    this.SetFocusToActiveViewPresenter();
		}

		#endregion // OnGotKeyboardFocus

		#region OnMouseWheel

		/// <summary>
		/// Overridden;
		/// </summary>
		/// <param name="e">An instance of <see cref="T:System.Windows.Input.MouseWheelEventArgs"/></param>
		protected override void OnMouseWheel( MouseWheelEventArgs e )
		{
			if ( this.ShouldZoom() == true )
			{

				// A positive delta zooms in. Zero or a negative delta zooms out.
				if (e.Delta > 0)
				{
					// The wheel changes the zoom by ZOOM_INCREMENT and clamps the result to [0.2,
					// 4]. For example, 4 + 0.2 = 4.2 stays at 4, and 0.2 - 0.2 = 0 stays at 0.2.
					this.ZoomLevel = this.GetNormalizeZoomLevelValue(this.ZoomLevel = this.ZoomLevel + ZOOM_INCREMENT);
				}
				else
				{
					this.ZoomLevel = this.GetNormalizeZoomLevelValue(this.ZoomLevel = this.ZoomLevel - ZOOM_INCREMENT);
				}
			}

			base.OnMouseWheel(e);
		}
		#endregion //OnMouseWheel

		#endregion Base class overrides

		#region Private Members

		#region Fields

		private const string EditorViewLayoutPanelName = "EditorViewLayoutPanel";

		private EditorViewLayoutPanel _editorViewLayoutPanel;

		private CurrentActiveSplitterType _currentActiveSplitterType;
		private bool _splitStatusSetInternally;

		private ObservableCollection<DocumentViewBase> _views;
		private ObservableCollection<MarginBase> _customMargins;

		// We only need to trigger document change processing from the measure method
		// when onapplytemplate was not called the first time.
		// onapplytemplate should generally be called before document change processing.
		//
		/// <summary>
		/// Set from onapplytemplate
		/// </summary>
		private bool _onApplyTemplateCalled = false;

		/// <summary>
		/// Set from MeasureOverride. The document change processing will trigger off
		/// of this call if the control has as Document set.
		/// </summary>
		private bool _measureCalled = false;

		// When the Document property is changed we need to save the change and process it later. This is
		// because we need to call OnAppliedTemplate before we do the change processing, and we don't know
		// when that will happen. This member stores the information that we need to do the processing later.
		private DocumentChangeInfo _pendingDocumentChangeInfo;

		private ClipboardManager _clipboardManager;

		private ClassificationAppearanceMap _defaultClassificationAppearanceMap;

		private AmbientPropertyManager _ambientPropertyManager;

		private TextDocumentAppearance _lineNumberMarginAppearance;
		private TextDocumentAppearance _controlAppearance;

		private SelectionDragManager _selectionDragManager;

		private bool _isLoaded;

		// Keep track of whether the measure was called with an infinite width or height
		// (e.g. inside a StackPanel).
		//
		private bool _measuredWithInfiniteHeight;
		private bool _measuredWithInfiniteWidth;

		private object _measureHelpers;

		// Weak event handler for ServiceAdded
		private WeakEventHandler<XamSyntaxEditor, ServicesManager, ServiceEventArgs> _serviceAddedEventHandler;

		// Weak event handler for ServiceRemoved
		private WeakEventHandler<XamSyntaxEditor, ServicesManager, ServiceEventArgs> _serviceRemovedEventHandler;

		#endregion Fields

		#region Constants

		private enum CurrentActiveSplitterType
		{
			None,
			Regular,
			Mini
		}

		// Zoom levels are bound by min and max values. The min is 20% because
		// a lower zoom causes visual artifacts due to rounding issues.
		//
		private const double MIN_ZOOM_LEVEL = 0.2;
		private const double ZOOM_INCREMENT = 0.2;
		private const double MAX_ZOOM_LEVEL = 4;

		internal const double LINE_TOP_MARGIN = 1d;
		internal const double LINE_BOTTOM_MARGIN = 2d;

		/// <summary>
		/// These are the keys this editor uses to register its adornment generator providers with a
		/// language's ServicesManager. Registration and unregistration must use the same key.
		/// </summary>
		private const string SERVICEKEY_CARETADORNMENTGENERATOR_PROVIDER = "###CaretAdornmentGeneratorProvider";
        private const string SERVICEKEY_SELECTIONADORNMENTGENERATOR_PROVIDER = "###SelectionAdornmentGeneratorProvider";
        private const string SERVICEKEY_SYNTAXERRORADORNMENTGENERATOR_PROVIDER = "###SyntaxErrorAdornmentGeneratorProvider";
        private const string SERVICEKEY_WHITESPACEADORNMENTGENERATOR_PROVIDER = "###WhitespaceAdornmentGeneratorProvider";
        private const string SERVICEKEY_CURRENTLINEHIGHLIGHTADORNMENTGENERATOR_PROVIDER = "###CurrentLineHighlightAdornmentGeneratorProvider";
        private const string SERVICEKEY_IMECLAUSEADORNMENTGENERATOR_PROVIDER = "###ImeClauseAdornmentGeneratorProvider";
		#endregion Constants

		#region Event handlers

		#region XamSyntaxEditor Loaded Event Handler

		private void XamSyntaxEditor_Loaded(object sender, RoutedEventArgs e)
		{
			// _isLoaded lets OnApplyTemplate re-verify the split status after this one-time
			// handler has detached.
			this._isLoaded = true;
			this.VerifySplitStatus();

			// Loaded is one of the three triggers for a pending document change.
			this.TriggerAsyncDocumentChangeProcessing();

			// We only need to listen for this event once.
			//
			this.Loaded -= new RoutedEventHandler(XamSyntaxEditor_Loaded);

		}

		#endregion XamSyntaxEditor Loaded Event Handler

		#region ActiveDocumentView Changed Event Handler

		/// <summary>
		/// Order of steps: the old view is deactivated, the new view is activated, the
		/// inactive-view pointer is recomputed, focus moves, and the document is notified. Only
		/// then is ActiveDocumentViewChanged raised, so handlers see a consistent state.
		/// </summary>
		private static void OnActiveDocumentViewPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			XamSyntaxEditor editor = (XamSyntaxEditor)d;
			EditorDocumentView oldView = null;

			// Deactivate old view if one exists.
			if (e.OldValue != null)
			{
				oldView = e.OldValue as EditorDocumentView;
				oldView.OnDeactivated();
			}

			// Activate new view if one exists.
			if (e.NewValue != null)
			{
				EditorDocumentView newView = e.NewValue as EditorDocumentView;
				newView.OnActivated();

				// Recomputed here because the active view changed while the Views collection did
				// not, so the collection handler would not run.
				editor.VerifyInactiveDocumentView();
			}

			editor.SetFocusToActiveViewPresenter();

			if (editor.Document != null)
				editor.Document.OnEditorActiveViewChanged();

			editor.RaiseActiveDocumentViewChanged(new ActiveDocumentViewChangedEventArgs(e.OldValue as DocumentViewBase, e.NewValue as DocumentViewBase));
		}

		#endregion ActiveDocumentView Changed Event Handler

		#region Views Collection Changed Event Handler

		/// <summary>
		/// Adding or removing views can change which view is inactive.
		/// </summary>
		private void _views_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.VerifyInactiveDocumentView();
		}

		#endregion Views Collection Changed Event Handler

		#region CurrentLineHighlight Property Changed Event Handlers

		private static void OnCurrentLineHighlightBackgroundBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamSyntaxEditor)d).RefreshAllViews();
		}

		private static void OnCurrentLineHighlightBorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamSyntaxEditor)d).RefreshAllViews();
		}

		private static void OnCurrentLineHighlightVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamSyntaxEditor)d).RefreshAllViews();
		}

		#endregion CurrentLineHighlight Property Changed Event Handlers

        #region Document Property Changed Event Handler

        private static void OnDocumentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = d as XamSyntaxEditor;

            // The old/new pair is taken from this one property change.
            DocumentChangeInfo documentChangeInfo = new DocumentChangeInfo(e.OldValue as TextDocument, e.NewValue as TextDocument);

            // Before the template has supplied the layout panel there is nowhere to put views, so
            // the change is stored and processed later. If Document is set twice before then, only
            // the last pair is kept. For example, null→A followed by A→B leaves only A→B pending.
            // A's events were never hooked, so unhooking A during that processing has nothing to
            // remove.
            if (editor._editorViewLayoutPanel == null)
            {
                editor._pendingDocumentChangeInfo = documentChangeInfo;
            }
            else
            {
                // Once the layout panel exists, the change is processed synchronously inside the
                // property callback.
                editor.ProcessDocumentChange(documentChangeInfo);
            }

            // Notify object model that commands should be re-evaluated for all editor controls 
            CommandSourceManager.NotifyCanExecuteChanged(typeof(SyntaxEditorCommand));
        }

        #endregion Document Property Changed Event Handler

        #region DisplayMode Property Changed Event Handler

        private static void OnErrorDisplayModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamSyntaxEditor)d).RefreshAllViews();
        }

        #endregion DisplayMode Property Changed Event Handler

        #region IsLineNumberMarginVisible Property Changed Event Handler

        private static void OnIsLineNumberMarginVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            // Mirrors the bool into the read-only Visibility property. LineNumberMarginVisibility
            // has no public setter.
            editor.LineNumberMarginVisibility = editor.IsLineNumberMarginVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion IsLineNumberMarginVisible Property Changed Event Handler

        #region IsRulerMarginVisible Property Changed Event Handler

        private static void OnIsRulerMarginVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            editor.RulerMarginVisibility = editor.IsRulerMarginVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion IsRulerMarginVisible Property Changed Event Handler

        #region LineNumberMargin Property Changed Event Handlers

        private static void OnLineNumberMarginBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            // Dropping the cache makes LineNumberMarginAppearance rebuild from the current
            // property values on its next read. The other LineNumberMargin handlers do the same.
            editor._lineNumberMarginAppearance = null;

            editor.RefreshAllViews();
        }

        private static void OnLineNumberMarginForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            editor._lineNumberMarginAppearance = null;

            editor.RefreshAllViews();
        }

        private static void OnLineNumberMarginFontFamilyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            editor._lineNumberMarginAppearance = null;

            editor.RefreshAllViews();
        }

        private static void OnLineNumberMarginFontStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            editor._lineNumberMarginAppearance = null;

            editor.RefreshAllViews();
        }

        private static void OnLineNumberMarginFontWeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            editor._lineNumberMarginAppearance = null;

            editor.RefreshAllViews();
        }

        #endregion LineNumberMargin Property Changed Event Handlers

        #region RulerMargin Property Changed Event Handlers

        private static void OnRulerMarginBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamSyntaxEditor)d).RefreshAllViews();
        }

        private static void OnRulerMarginBorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamSyntaxEditor)d).RefreshAllViews();
        }

        private static void OnRulerMarginTickMarkBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamSyntaxEditor)d).RefreshAllViews();
        }

        private static void OnRulerMarginCaretPositionHighlightBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamSyntaxEditor)d).RefreshAllViews();
        }

        private static void OnRulerMarginTextBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamSyntaxEditor)d).RefreshAllViews();
        }

        #endregion RulerMargin Property Changed Event Handlers

        #region SelectionHighlight Property Changed Event Handlers

        private static void OnSelectionHighlightActiveBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
			((XamSyntaxEditor) d).InvalidateMeasure();
        }

        private static void OnSelectionHighlightInactiveBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamSyntaxEditor)d).InvalidateMeasure();
        }

        #endregion SelectionHighlight Property Changed Event Handlers

        #region SplitOptions Changed Event Handler

        private static void OnSplitOptionsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;
            editor.VerifyMiniSplitterVisibility();

            CommandSourceManager.NotifyCanExecuteChanged(typeof(SyntaxEditorCommand));
        }

        #endregion SplitOptions Changed Event Handler

        #region SplitStatus Changed Event Handler

        /// <summary>
        /// Before the template is applied and the control is loaded, the new value is only stored.
        /// The Loaded handler and OnApplyTemplate call VerifySplitStatus later. SplitStatusChanged
        /// is raised only for changes made once the control is ready.
        /// </summary>
        private static void OnSplitStatusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;
            bool canCompleteVerification = true;

            #region Check for Whether Verification Can Take Place Later

            // The layout panel does not exist before the template is applied,
            // so do not do anything involving splitting yet.
            if (editor._editorViewLayoutPanel == null) 
            {
                canCompleteVerification = false;
            }

            if (!editor.IsLoaded || !editor.IsInitialized)
            {
                canCompleteVerification = false;
            }

            #endregion Check for Whether Verification Can Take Place Later

            // Verify the split status only when the control is ready. Otherwise do nothing,
            // since verification will happen later.
            if (canCompleteVerification)
            {
                editor.VerifySplitStatus();

                // The event is raised after the views have been adjusted to the new status.
                editor.RaiseSplitStatusChanged(new SplitStatusChangedEventArgs((EditorDocumentViewSplitStatus)e.OldValue, (EditorDocumentViewSplitStatus)e.NewValue));
            }
        }

        #endregion SplitStatus Changed Event Handler

        #region TextUpdateMode Property Changed Event Handler

        private static void OnTextUpdateModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;
        }

        #endregion TextUpdateMode Property Changed Event Handler

        #region WhitespaceIndicator Property Changed Event Handlers 

        private static void OnWhitespaceIndicatorBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            editor.UpdateWhitespaceIndicatorBrushResolved();

            editor.RefreshAllViews();
        }

        private static void OnWhitespaceIndicatorVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamSyntaxEditor)d).RefreshAllViews();
        }

		#endregion WhitespaceIndicator Property Changed Event Handlers

		#region ZoomLevel Property Changed Event Handler

		private static void OnZoomLevelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			XamSyntaxEditor editor = (XamSyntaxEditor)d;
			// Scaled by 100 and truncated toward zero. For example, 0.5 → 50 and 1.255 → 125.
			editor.ZoomLevelAsPercentage = (int)((double)e.NewValue * 100);
		}

		#endregion ZoomLevel Property Changed Event Handler

		#region Input Method Property Changed Event Handler

		private static void OnInputMethodPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamSyntaxEditor)d).NotifyViewsOfImeStateChange();
		}

		#endregion Input Method Property Changed Event Handler

        #region FocusWithinManager

        private static void OnFocusWithinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Compares against a boxed false, so only a real transition to not-focused-within
            // tells the document that the editor lost focus.
            if (false.Equals(e.NewValue))
            {
                XamSyntaxEditor ed = (XamSyntaxEditor)d;

                if (ed.Document != null)
                    ed.Document.OnEditorLostFocus();
            }
        }

        #endregion //FocusWithinManager

        #region ClassificationAppearanceMap Property Changed Event Handler

        private static void OnClassificationAppearanceMapPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            // A user-supplied map falls back to the default map, and the editor is set as its
            // owner. A null value switches back to the default map.
            if (e.NewValue != null)
            {
                var map = e.NewValue as ClassificationAppearanceMap;
                // DefaultMap is assigned before the map becomes the resolved map, so the
                // resolved-change handler already sees the fallback when it reads the map.
                map.DefaultMap = editor.DefaultClassificationAppearanceMap;
                editor.ClassificationAppearanceMapResolved = map;
                map.SyntaxEditor = editor;
            }
            else
            {
                editor.ClassificationAppearanceMapResolved = editor.DefaultClassificationAppearanceMap;
            }

            // Line formatting depends on the map, so visible lines are rebuilt rather than only
            // re-laid out.
            editor.RefreshAllViews(true);
        }

        private static void OnClassificationAppearanceMapResolvedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamSyntaxEditor editor = (XamSyntaxEditor)d;

            // Only the current resolved map's MappingsChanged is listened to. The old map is
            // unsubscribed so its later edits no longer refresh this editor.
            if (e.OldValue != null)
            {
                ((ClassificationAppearanceMap)e.OldValue).MappingsChanged -= editor.OnClassificationAppearanceMappingsChanged;
            }

            // Ambient settings and the whitespace brush are re-derived from the newly resolved
            // map.
            editor.UpdateAppearanceMapsWithAmbientPropertySettings();
            editor.UpdateWhitespaceIndicatorBrushResolved();

            if (e.NewValue != null)
            {
                ((ClassificationAppearanceMap)e.NewValue).MappingsChanged += editor.OnClassificationAppearanceMappingsChanged;
            }
        }

        #endregion ClassificationAppearanceMap Property Changed Event Handler

        #endregion Event handlers

        #region Initialization

        #region Static Constructor

		static XamSyntaxEditor()
		{
			#region AcceptsTab

			AcceptsTabProperty = DependencyPropertyUtilities.Register("AcceptsTab",
				typeof(bool),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(KnownBoxes.TrueBox));

			#endregion AcceptsTab

			#region ActiveDocumentView

			ActiveDocumentViewPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("ActiveDocumentView",
				typeof(EditorDocumentView),
				typeof(XamSyntaxEditor),
				null,
				OnActiveDocumentViewPropertyChanged);
            ActiveDocumentViewProperty = ActiveDocumentViewPropertyKey.DependencyProperty;

			#endregion ActiveDocumentView

			#region AllowDrag

			AllowDragProperty = DependencyPropertyUtilities.Register("AllowDrag",
				typeof(bool),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(KnownBoxes.TrueBox));

			#endregion // AllowDrag

			#region Caret

			CaretPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("Caret",
				typeof(Caret),
				typeof(XamSyntaxEditor),
				null, null);

			CaretProperty = CaretPropertyKey.DependencyProperty;

			#endregion Caret

			#region CaretBrush

			CaretBrushProperty = DependencyPropertyUtilities.Register("CaretBrush",
				typeof(Brush),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Colors.Black), null));

			#endregion CaretBrush

			#region ClassificationAppearanceMap

			ClassificationAppearanceMapProperty = DependencyPropertyUtilities.Register("ClassificationAppearanceMap",
				typeof(ClassificationAppearanceMap),
				typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(null, OnClassificationAppearanceMapPropertyChanged));

            ClassificationAppearanceMapResolvedPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("ClassificationAppearanceMapResolved",
                typeof(ClassificationAppearanceMap),
                typeof(XamSyntaxEditor),
                null,
                OnClassificationAppearanceMapResolvedPropertyChanged);
            ClassificationAppearanceMapResolvedProperty = ClassificationAppearanceMapResolvedPropertyKey.DependencyProperty;

			#endregion ClassificationAppearanceMap

			#region CurrentLineHighlight

			CurrentLineHighlightBackgroundBrushProperty = DependencyPropertyUtilities.Register("CurrentLineHighlightBackgroundBrush",
				typeof(Brush),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Color.FromArgb(255, 240, 240, 240)), OnCurrentLineHighlightBackgroundBrushPropertyChanged));

			CurrentLineHighlightBorderBrushProperty = DependencyPropertyUtilities.Register("CurrentLineHighlightBorderBrush",
				typeof(Brush),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Color.FromArgb(255, 224, 224, 224)), OnCurrentLineHighlightBorderBrushPropertyChanged));

			CurrentLineHighlightVisibilityProperty = DependencyPropertyUtilities.Register("CurrentLineHighlightVisibility",
				typeof(Visibility),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(KnownBoxes.VisibilityCollapsedBox, OnCurrentLineHighlightVisibilityPropertyChanged));

			#endregion CurrentLineHighlight

            #region Document

            DocumentProperty = DependencyPropertyUtilities.Register("Document",
                typeof(TextDocument),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(null, OnDocumentPropertyChanged));

            #endregion Document

            #region DisplayMode

            ErrorDisplayModeProperty = DependencyPropertyUtilities.Register("ErrorDisplayMode",
				typeof(SyntaxErrorDisplayMode),
				typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(SyntaxErrorDisplayMode.EditableDocumentsOnly, OnErrorDisplayModePropertyChanged));

            #endregion DisplayMode

            #region InactiveDocumentView

            InactiveDocumentViewPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("InactiveDocumentView",
                typeof(EditorDocumentView),
                typeof(XamSyntaxEditor),
                null, null);
            InactiveDocumentViewProperty = InactiveDocumentViewPropertyKey.DependencyProperty;

            #endregion InactiveDocumentView

            #region IsLineNumberMarginVisible

            IsLineNumberMarginVisibleProperty = DependencyPropertyUtilities.Register("IsLineNumberMarginVisible",
                typeof(bool),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(KnownBoxes.TrueBox, OnIsLineNumberMarginVisiblePropertyChanged));

            #endregion IsLineNumberMarginVisible

            #region IsRulerMarginVisible

            IsRulerMarginVisibleProperty = DependencyPropertyUtilities.Register("IsRulerMarginVisible",
                typeof(bool),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(KnownBoxes.FalseBox, OnIsRulerMarginVisiblePropertyChanged));

            #endregion IsRulerMarginVisible

            #region LineNumberMargin

            LineNumberMarginBackgroundProperty = DependencyPropertyUtilities.Register("LineNumberMarginBackground",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Colors.White), OnLineNumberMarginBackgroundPropertyChanged));

            LineNumberMarginForegroundProperty = DependencyPropertyUtilities.Register("LineNumberMarginForeground",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Color.FromArgb(255, 43, 182, 205)), OnLineNumberMarginForegroundPropertyChanged));

            LineNumberMarginFontFamilyProperty = DependencyPropertyUtilities.Register("LineNumberMarginFontFamily",
                typeof(FontFamily),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(null, OnLineNumberMarginFontFamilyPropertyChanged));

            LineNumberMarginFontStyleProperty = DependencyPropertyUtilities.Register("LineNumberMarginFontStyle",
                typeof(FontStyle),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(FontStyles.Normal, OnLineNumberMarginFontStylePropertyChanged));

            LineNumberMarginFontWeightProperty = DependencyPropertyUtilities.Register("LineNumberMarginFontWeight",
                typeof(FontWeight),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(FontWeights.Normal, OnLineNumberMarginFontWeightPropertyChanged));

            #endregion LineNumberMargin

            #region RulerMargin

            RulerMarginBackgroundProperty = DependencyPropertyUtilities.Register("RulerMarginBackground",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Colors.Gray), OnRulerMarginBackgroundPropertyChanged));

            RulerMarginBorderBrushProperty = DependencyPropertyUtilities.Register("RulerMarginBorderBrush",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Colors.DarkGray), OnRulerMarginBorderBrushPropertyChanged));

            RulerMarginTickMarkBrushProperty = DependencyPropertyUtilities.Register("RulerMarginTickMarkBrush",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Colors.DarkGray), OnRulerMarginTickMarkBrushPropertyChanged));


            RulerMarginCaretPositionHighlightBrushProperty = DependencyPropertyUtilities.Register("RulerMarginCaretPositionHighlightBrush",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Colors.Blue), OnRulerMarginCaretPositionHighlightBrushPropertyChanged));

            RulerMarginTextBrushProperty = DependencyPropertyUtilities.Register("RulerMarginTextBrush",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Colors.Black), OnRulerMarginTextBrushPropertyChanged));

            #endregion RulerMargin

            #region SelectionHighlight

            SelectionHighlightActiveBrushProperty = DependencyPropertyUtilities.Register("SelectionHighlightActiveBrush",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Color.FromArgb(0x66, 51, 153, 255)), OnSelectionHighlightActiveBrushPropertyChanged));

            SelectionHighlightInactiveBrushProperty = DependencyPropertyUtilities.Register("SelectionHighlightInactiveBrush",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(new SolidColorBrush(Color.FromArgb(0xFF, 221, 238, 247)), OnSelectionHighlightInactiveBrushPropertyChanged));

            #endregion SelectionHighlight

            #region SplitOptions

            SplitOptionsProperty = DependencyPropertyUtilities.Register("SplitOptions",
                typeof(EditorDocumentViewSplitOptions),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(EditorDocumentViewSplitOptions.AllowVerticalAndHorizontalSplits, OnSplitOptionsPropertyChanged));

            #endregion SplitOptions

            #region SplitStatus

            SplitStatusProperty = DependencyPropertyUtilities.Register("SplitStatus",
                typeof(EditorDocumentViewSplitStatus),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(EditorDocumentViewSplitStatus.NotSplit, OnSplitStatusPropertyChanged));

            #endregion SplitStatus

            #region TextUpdateMode

            TextUpdateModeProperty = DependencyPropertyUtilities.Register("TextUpdateMode",
                typeof(EditorDocumentViewTextUpdateMode),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(EditorDocumentViewTextUpdateMode.Insert, OnTextUpdateModePropertyChanged));

            #endregion TextUpdateMode

            #region WhitespaceIndicator

            WhitespaceIndicatorBrushProperty = DependencyPropertyUtilities.Register("WhitespaceIndicatorBrush",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(null, OnWhitespaceIndicatorBrushPropertyChanged));

            // This default is used until UpdateWhitespaceIndicatorBrushResolved runs in the
            // constructor.
            WhitespaceIndicatorBrushResolvedPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("WhitespaceIndicatorBrushResolved",
                typeof(Brush),
                typeof(XamSyntaxEditor),
                new SolidColorBrush(Color.FromArgb(255, 128, 128, 128)), null);
            WhitespaceIndicatorBrushResolvedProperty = WhitespaceIndicatorBrushResolvedPropertyKey.DependencyProperty;

            WhitespaceIndicatorVisibilityProperty = DependencyPropertyUtilities.Register("WhitespaceIndicatorVisibility",
                typeof(Visibility),
                typeof(XamSyntaxEditor),
                DependencyPropertyUtilities.CreateMetadata(KnownBoxes.VisibilityCollapsedBox, OnWhitespaceIndicatorVisibilityPropertyChanged));

            #endregion WhitespaceIndicator

            #region ZoomLevel

            ZoomLevelProperty = DependencyPropertyUtilities.Register("ZoomLevel",
				typeof(double),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata((double)1, OnZoomLevelPropertyChanged));

			// The default of 100 must match the ZoomLevel default of 1. The percentage is only
			// updated by the ZoomLevel change callback, which does not run for the default value.
			ZoomLevelAsPercentagePropertyKey = DependencyPropertyUtilities.RegisterReadOnly("ZoomLevelAsPercentage",
				typeof(int),
				typeof(XamSyntaxEditor),
				100,
				null);
			ZoomLevelAsPercentageProperty = ZoomLevelAsPercentagePropertyKey.DependencyProperty;
			#endregion ZoomLevel

			#region CustomMarginVersion

			CustomMarginVersionPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("CustomMarginVersion",
				typeof(int), typeof(XamSyntaxEditor), 0, null);

			CustomMarginVersionProperty = CustomMarginVersionPropertyKey.DependencyProperty;

			#endregion CustomMarginVersion

			#region HorizontalMiniSplitterVisibility

			HorizontalMiniSplitterVisibilityProperty = DependencyPropertyUtilities.Register("HorizontalMiniSplitterVisibility",
				typeof(Visibility),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(Visibility.Collapsed));

			#endregion HorizontalMiniSplitterVisibility

			#region HorizontalSplitterVisibility

			HorizontalSplitterVisibilityProperty = DependencyPropertyUtilities.Register("HorizontalSplitterVisibility",
				typeof(Visibility),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(Visibility.Collapsed));

			#endregion HorizontalSplitterVisibility

			#region LineChangeMarginVisibility

			LineChangeMarginVisibilityPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("LineChangeMarginVisibility",
				typeof(Visibility), typeof(XamSyntaxEditor),
				KnownBoxes.VisibilityVisibleBox, null);
			LineChangeMarginVisibilityProperty = LineChangeMarginVisibilityPropertyKey.DependencyProperty;

			#endregion LineChangeMarginVisibility
				
			#region LineNumberMarginVisibility

			// Visible matches the IsLineNumberMarginVisible default of true. The
			// bool-to-Visibility callback runs only on change, so the two defaults must agree.
			LineNumberMarginVisibilityPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("LineNumberMarginVisibility",
				typeof(Visibility), typeof(XamSyntaxEditor),
				KnownBoxes.VisibilityVisibleBox, null);
			LineNumberMarginVisibilityProperty = LineNumberMarginVisibilityPropertyKey.DependencyProperty;

			#endregion LineNumberMarginVisibility

			#region OutliningMarginVisibility

			OutliningMarginVisibilityPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("OutliningMarginVisibility",
				typeof(Visibility), typeof(XamSyntaxEditor),
				KnownBoxes.VisibilityVisibleBox, null);
			OutliningMarginVisibilityProperty = OutliningMarginVisibilityPropertyKey.DependencyProperty;

			#endregion OutliningMarginVisibility

			#region RulerMarginVisibility

			// Collapsed matches the IsRulerMarginVisible default of false, for the same reason.
			RulerMarginVisibilityPropertyKey = DependencyPropertyUtilities.RegisterReadOnly("RulerMarginVisibility",
				typeof(Visibility), typeof(XamSyntaxEditor),
				KnownBoxes.VisibilityCollapsedBox, null);
			RulerMarginVisibilityProperty = RulerMarginVisibilityPropertyKey.DependencyProperty;

			#endregion RulerMarginVisibility
		
			#region VerticalMiniSplitterVisibility

			VerticalMiniSplitterVisibilityProperty = DependencyPropertyUtilities.Register("VerticalMiniSplitterVisibility",
				typeof(Visibility),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(Visibility.Collapsed));

			#endregion VerticalMiniSplitterVisibility

			#region VerticalSplitterVisibility

			VerticalSplitterVisibilityProperty = DependencyPropertyUtilities.Register("VerticalSplitterVisibility",
				typeof(Visibility),
				typeof(XamSyntaxEditor),
				DependencyPropertyUtilities.CreateMetadata(Visibility.Collapsed));

			#endregion VerticalSplitterVisibility

			DefaultStyleKeyProperty.OverrideMetadata(typeof(XamSyntaxEditor), new FrameworkPropertyMetadata(typeof(XamSyntaxEditor)));

            // Registers the callback that runs when focus enters or leaves the editor's subtree.
            FocusWithinManager.RegisterType(typeof(XamSyntaxEditor), OnFocusWithinChanged);

			// Can't set these in the style because they impact the default font size.
			//
			Control.FontFamilyProperty.OverrideMetadata(typeof(XamSyntaxEditor), new FrameworkPropertyMetadata(new FontFamily("Consolas")));
			Control.FontSizeProperty.OverrideMetadata(typeof(XamSyntaxEditor), new FrameworkPropertyMetadata(12d));

			#region AllowDrop

			// The default value of AllowDrop is true.
			UIElement.AllowDropProperty.OverrideMetadata(typeof(XamSyntaxEditor), new FrameworkPropertyMetadata(KnownBoxes.TrueBox));

			#endregion AllowDrop

			// Handlers for framework commands.
            InitializeHandlersForFrameworkCommands();

			// Input method handling.
            InputMethod.IsInputMethodSuspendedProperty.OverrideMetadata(typeof(XamSyntaxEditor), new PropertyMetadata(OnInputMethodPropertyChanged));

            // Changes to either IME property are forwarded to every view.
            InputMethod.IsInputMethodEnabledProperty.OverrideMetadata(typeof(XamSyntaxEditor), new PropertyMetadata(OnInputMethodPropertyChanged));

			Infragistics.Themes.ThemeManager.RegisterControl(typeof(XamSyntaxEditor));

		}

        #region DocumentChangeInfo Class

        /// <summary>
        /// Holds the old and new document from a Document change. Either may be null. It is kept in
        /// _pendingDocumentChangeInfo until processing can run.
        /// </summary>
        private class DocumentChangeInfo
        {
            #region Constructor

            internal DocumentChangeInfo(TextDocument oldDocument, TextDocument newDocument)
            {
                this.OldDocument = oldDocument;
                this.NewDocument = newDocument;
            }

            #endregion Constructor

            #region OldDocument

            internal TextDocument OldDocument { get; set; }

            #endregion OldDocument

            #region NewDocument

            internal TextDocument NewDocument { get; set; }

            #endregion NewDocument
        }

        #endregion DocumentChangeInfo Class

        #endregion Static Constructor

        #region Non-Static Constructor

		#region InitializeCommanding

		private void InitializeCommanding()
		{
			// Commanding initialization.
			CommandSourceManager.RegisterCommandTarget(this);
            CommandSourceManager.NotifyCanExecuteChanged(typeof(SyntaxEditorCommand));
		}

		#endregion InitializeCommanding

		#region InitializeEvents

        /// <summary>
        /// Hooking and unhooking must use the same four events. A null document is ignored.
        /// </summary>
        private void HookDocumentEvents(TextDocument document)
        {
            if (document != null)
            {
                document.PropertyChanged += new PropertyChangedEventHandler(document_PropertyChanged);
                document.TextChanged += new EventHandler<Infragistics.Documents.TextChangedEventArgs>(document_TextChanged);
                document.TextChanging += new EventHandler<TextChangingEventArgs>(this.document_TextChanging);
                document.TextLoaded += new EventHandler<EventArgs>(document_TextLoaded);
            }
        }
		
		#endregion InitializeEvents

		#region UnhookDocumentEvents
		
		private void UnhookDocumentEvents( TextDocument document )
		{
			if ( null != document )
			{
				document.PropertyChanged -= new PropertyChangedEventHandler( document_PropertyChanged );
				document.TextChanged -= new EventHandler<Infragistics.Documents.TextChangedEventArgs>(document_TextChanged);
                document.TextChanging -= new EventHandler<TextChangingEventArgs>(this.document_TextChanging);
				document.TextLoaded -= new EventHandler<EventArgs>( document_TextLoaded );
			}
		}
		
		#endregion // UnhookDocumentEvents

		#region HookLanguageServicesEvents
		
		/// <summary>
		/// Requires document.Language to be non-null. The ServicesManager holds only the weak
		/// handler's OnEvent, so the language's services manager does not keep this editor alive.
		/// The second delegate is how the handler removes itself from the source.
		/// </summary>
		private void HookLanguageServicesEvents(TextDocument document)
		{
			if (document != null)
			{
				// Use a weak event handler for the ServiceAdded event
				//
				this._serviceAddedEventHandler = new WeakEventHandler<XamSyntaxEditor, ServicesManager, ServiceEventArgs>(
					this, document.Language.ServicesManager,
					delegate(XamSyntaxEditor instance, object s, ServiceEventArgs e)
					{
						instance.ServicesManager_ServiceAdded(s, e);
					},
					delegate(WeakEventHandler<XamSyntaxEditor, ServicesManager, ServiceEventArgs> weakHandler, ServicesManager eventSource)
					{
						eventSource.ServiceAdded -= new EventHandler<ServiceEventArgs>(weakHandler.OnEvent);
					});

				// Subscribed after the weak handler has been created, because the handler's
				// OnEvent is the delegate that is attached.
				document.Language.ServicesManager.ServiceAdded += new EventHandler<ServiceEventArgs>(this._serviceAddedEventHandler.OnEvent);

				// Use a weak event handler for the ServiceRemoved event
				//
				this._serviceRemovedEventHandler = new WeakEventHandler<XamSyntaxEditor, ServicesManager, ServiceEventArgs>(
					this, document.Language.ServicesManager,
					delegate(XamSyntaxEditor instance, object s, ServiceEventArgs e)
					{
						instance.ServicesManager_ServiceRemoved(s, e);
					},
					delegate(WeakEventHandler<XamSyntaxEditor, ServicesManager, ServiceEventArgs> weakHandler, ServicesManager eventSource)
					{
						eventSource.ServiceRemoved -= new EventHandler<ServiceEventArgs>(weakHandler.OnEvent);
					});

				document.Language.ServicesManager.ServiceRemoved += new EventHandler<ServiceEventArgs>(this._serviceRemovedEventHandler.OnEvent);
			}
		}
		
		#endregion // HookLanguageServicesEvents

		#region UnhookLanguageServicesEvents
		
		/// <summary>
		/// Detaches through the stored weak handlers, which remember the source they were attached
		/// to, and clears the fields so a later hook starts fresh. A null document leaves the
		/// fields untouched.
		/// </summary>
		private void UnhookLanguageServicesEvents(TextDocument document)
		{
			if (document != null)
			{
                // Remove the weak event handlers
                //
				if (this._serviceAddedEventHandler != null)
				{
					this._serviceAddedEventHandler.Detach();
					this._serviceAddedEventHandler = null;
				}

				if (this._serviceRemovedEventHandler != null)
				{
					this._serviceRemovedEventHandler.Detach();
					this._serviceRemovedEventHandler = null;
				}
			}
		}
		
		#endregion // UnhookLanguageServicesEvents

		#region InitializeAppearanceMaps

		private void InitializeAppearanceMaps()
		{
			this.ClassificationAppearanceMapResolved = this.DefaultClassificationAppearanceMap;
            
            this.UpdateWhitespaceIndicatorBrushResolved();
		}
		
		#endregion InitializeAppearanceMaps

		#region InitializeHandlersForFrameworkCommands

		private static void InitializeHandlersForFrameworkCommands()
		{
			RegisterClassCommandBinding(
				ApplicationCommands.Cut,
				SyntaxEditorCommandType.Cut);

			RegisterClassCommandBinding(
				ApplicationCommands.Copy,
				SyntaxEditorCommandType.Copy);

			RegisterClassCommandBinding( 
				ApplicationCommands.Paste, 
				SyntaxEditorCommandType.Paste);

			RegisterClassCommandBinding( 
				ApplicationCommands.Undo, 
				SyntaxEditorCommandType.Undo);

			RegisterClassCommandBinding(
				ApplicationCommands.Redo,
				SyntaxEditorCommandType.Redo);

			RegisterClassCommandBinding(
				ApplicationCommands.Delete,
				SyntaxEditorCommandType.DeleteCurrentCharacter);

			RegisterClassCommandBinding(
				EditingCommands.DecreaseIndentation,
				SyntaxEditorCommandType.DecreaseIndent);

			RegisterClassCommandBinding(
				EditingCommands.IncreaseIndentation,
				SyntaxEditorCommandType.IncreaseIndent);

			// EditingCommands.Delete and ApplicationCommands.Delete both map to
			// DeleteCurrentCharacter.
			RegisterClassCommandBinding(
				EditingCommands.Delete,
				SyntaxEditorCommandType.DeleteCurrentCharacter);

			RegisterClassCommandBinding(
				EditingCommands.MoveDownByLine,
				SyntaxEditorCommandType.MoveDown);

			RegisterClassCommandBinding(
				EditingCommands.MoveUpByLine,
				SyntaxEditorCommandType.MoveUp);

			RegisterClassCommandBinding(
				EditingCommands.MoveDownByPage,
				SyntaxEditorCommandType.MovePageDown);

			RegisterClassCommandBinding(
				EditingCommands.MoveUpByPage,
				SyntaxEditorCommandType.MovePageUp);

			RegisterClassCommandBinding(
				EditingCommands.MoveRightByCharacter,
				SyntaxEditorCommandType.MoveToNextCharacter);

			RegisterClassCommandBinding(
				EditingCommands.MoveLeftByCharacter,
				SyntaxEditorCommandType.MoveToPreviousCharacter);

			RegisterClassCommandBinding(
				EditingCommands.MoveRightByWord,
				SyntaxEditorCommandType.MoveToNextWord);

			RegisterClassCommandBinding(
				EditingCommands.MoveLeftByWord,
				SyntaxEditorCommandType.MoveToPreviousWord);

			RegisterClassCommandBinding(
				EditingCommands.MoveToDocumentStart,
				SyntaxEditorCommandType.MoveToStartOfDocument);

			RegisterClassCommandBinding(
				EditingCommands.MoveToDocumentEnd,
				SyntaxEditorCommandType.MoveToEndOfDocument);

			RegisterClassCommandBinding(
				EditingCommands.MoveToLineStart,
				SyntaxEditorCommandType.MoveToStartOfLine);

			RegisterClassCommandBinding(
				EditingCommands.MoveToLineEnd,
				SyntaxEditorCommandType.MoveToEndOfLine);

			RegisterClassCommandBinding(
				EditingCommands.SelectUpByLine,
				SyntaxEditorCommandType.SelectUp);

			RegisterClassCommandBinding(
				EditingCommands.SelectDownByLine,
				SyntaxEditorCommandType.SelectDown);

            RegisterClassCommandBinding(
                EditingCommands.SelectDownByPage,
                SyntaxEditorCommandType.SelectPageDown);

            RegisterClassCommandBinding(
                EditingCommands.SelectUpByPage,
                SyntaxEditorCommandType.SelectPageUp);

			RegisterClassCommandBinding(
				EditingCommands.SelectRightByCharacter,
				SyntaxEditorCommandType.SelectNextCharacter);

			RegisterClassCommandBinding(
				EditingCommands.SelectLeftByCharacter,
				SyntaxEditorCommandType.SelectPreviousCharacter);

			RegisterClassCommandBinding(
				EditingCommands.SelectToDocumentStart,
				SyntaxEditorCommandType.SelectToStartOfDocument);

			RegisterClassCommandBinding(
				EditingCommands.SelectToDocumentEnd,
				SyntaxEditorCommandType.SelectToEndOfDocument);

			RegisterClassCommandBinding(
				EditingCommands.SelectToLineStart,
				SyntaxEditorCommandType.SelectToStartOfLine);

			RegisterClassCommandBinding(
				EditingCommands.SelectToLineEnd,
				SyntaxEditorCommandType.SelectToEndOfLine);
		}

		/// <summary>
		/// The binding is registered on the class, so it applies to every instance. A fresh
		/// SyntaxEditorCommand is created for each Execute and CanExecute query.
		/// </summary>
		private static void RegisterClassCommandBinding(RoutedUICommand applicationCommand, SyntaxEditorCommandType richTextEditorCommandType)
		{
			CommandManager.RegisterClassCommandBinding(typeof(XamSyntaxEditor),
				new CommandBinding(applicationCommand, 
				delegate(object o, ExecutedRoutedEventArgs e) { ((XamSyntaxEditor)o).HandleFrameworkCommandExecute(richTextEditorCommandType, e); }, 
				delegate(object o, CanExecuteRoutedEventArgs e) { ((XamSyntaxEditor)o).HandleFrameworkCommandCanExecute(richTextEditorCommandType, e); }));
		}

		private void HandleFrameworkCommandExecute(SyntaxEditorCommandType richTextEditorCommandType, ExecutedRoutedEventArgs e)
		{
			SyntaxEditorCommand command = new SyntaxEditorCommand(richTextEditorCommandType);
			command.Execute( this );
		}

		private void HandleFrameworkCommandCanExecute(SyntaxEditorCommandType richTextEditorCommandType, CanExecuteRoutedEventArgs e)
		{
			SyntaxEditorCommand command = new SyntaxEditorCommand(richTextEditorCommandType);
			// When the editor cannot execute a command, routing continues so an ancestor can
			// handle it instead.
			e.CanExecute = command.CanExecute(this);

			// Make sure that our parent knows that we didn't handle the command.
			if (false == e.CanExecute)
				e.ContinueRouting = true;		
		}

		#endregion InitializeHandlersForFrameworkCommands

		#endregion Non-static Constructor

		#endregion Initialization

		#region ApplyTemplate

		#region SetFocusToActiveViewPresenter
		
		/// <summary>
		/// Keyboard focus given to the editor itself is passed on to the active view's presenter.
		/// With no active view or presenter, focus stays where it is.
		/// </summary>
		private void SetFocusToActiveViewPresenter()
		{
			if (this.ActiveDocumentView != null &&
				this.ActiveDocumentView.Presenter != null)
				Keyboard.Focus(this.ActiveDocumentView.Presenter); 
		}
		
		#endregion // SetFocusToActiveViewPresenter

		#endregion ApplyTemplate
        
		#region DocumentStateChanged

		#region document_PropertyChanged

		/// <summary>
		/// The language services are registered before the views handle the language change, so
		/// views can find the providers for the new language.
		/// </summary>
		private void document_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Language")
			{
                // The language services must be registered for the new language before the
                // views handle the language change.
                this.RegisterLanguageServices(this.Document);
				
                this.NotifyViewsOfLanguageChange();
			}
			else if (e.PropertyName == "IsReadOnly")
			{
                // Read-only status feeds command availability and ShouldDisplaySyntaxErrors, and
                // views then redraw.
                CommandSourceManager.NotifyCanExecuteChanged(typeof(SyntaxEditorCommand));
				this.RefreshAllViews();
				this.NotifyViewsOfDocumentReadOnlyStatusChange();
			}
            else if (e.PropertyName == "SyntaxTree")
            {
                // The refresh is queued on the dispatcher instead of running inside the property
                // notification.
                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    RefreshAllViews();
                }));
            }
		}

		#endregion document_PropertyChanged

		#region document_TextChanging
		
		/// <summary>
		/// Every view is told before the document text changes; document_TextChanged tells them
		/// again afterwards.
		/// </summary>
		private void document_TextChanging(object sender, TextChangingEventArgs e)
		{
			foreach (DocumentViewBase view in Views)
			{
                view.OnDocumentTextChanging(sender, e);
			}
		}

		#endregion document_TextChanging

		#region document_TextChanged
		
		private void document_TextChanged(object sender, Infragistics.Documents.TextChangedEventArgs e)
		{
            // A text change can alter which commands are available, for example undo, so command
            // sources are re-queried.
            CommandSourceManager.NotifyCanExecuteChanged(typeof(SyntaxEditorCommand));
			foreach (DocumentViewBase view in Views)
			{
                view.OnDocumentTextChanged(sender, e);
			}
		}

		#endregion document_TextChanged

		#region document_TextLoaded
		
		private void document_TextLoaded(object sender, EventArgs e)
		{
			// Parsing starts only when syntax errors should be shown.
			this.ParseDocumentAsync();
			this.NotifyViewsOfDocumentTextLoaded();
		}

		#endregion document_TextLoaded

		#region NotifyViewsOfDocumentChange

		private void NotifyViewsOfDocumentChange( TextDocument oldDocument, TextDocument newDocument )
		{
			foreach ( DocumentViewBase view in Views ) 
			{ 
                view.OnDocumentChanged( oldDocument, newDocument );
			}
		}

		#endregion NotifyViewsOfDocumentChange

		#region NotifyViewsOfDocumentTextLoaded

		private void NotifyViewsOfDocumentTextLoaded()
		{
			foreach ( DocumentViewBase view in Views ) 
			{ 
				view.OnDocumentTextLoaded();
			}
		}

		#endregion NotifyViewsOfDocumentTextLoaded

		#region NotifyViewsOfDocumentReadOnlyStatusChange

		/// <summary>
		/// Every view in Views is assumed to be an EditorDocumentView. Any other DocumentViewBase
		/// would fail this cast. NotifyViewsOfImeStateChange and UpdateScrollbarRangesForAllViews
		/// rely on the same assumption.
		/// </summary>
		private void NotifyViewsOfDocumentReadOnlyStatusChange()
		{
			foreach ( DocumentViewBase view in Views ) 
			{ 
				((EditorDocumentView)view).OnDocumentReadOnlyStatusChange(); 
			}
		}

		#endregion NotifyViewsOfDocumentReadOnlyStatusChange		

		#region NotifyViewsOfImeStateChange

		private void NotifyViewsOfImeStateChange()
		{
			foreach ( DocumentViewBase view in Views ) 
			{ 
				((EditorDocumentView)view).OnImeStateChanged(); 
			}
		}

		#endregion NotifyViewsOfImeStateChange

		#region NotifyViewsOfLanguageChange

		private void NotifyViewsOfLanguageChange()
		{
			foreach ( DocumentViewBase view in Views ) 
			{ 
				view.OnLanguageChanged();
			}
		}

		#endregion NotifyViewsOfLanguageChange

		#region NotifyViewsOfServiceAdded

		private void NotifyViewsOfServiceAdded(object service)
		{
			foreach ( DocumentViewBase view in Views ) 
			{
				view.OnServiceAdded(service);
			}
		}

		#endregion NotifyViewsOfServiceAdded

		#region NotifyViewsOfServiceRemoved		

		private void NotifyViewsOfServiceRemoved(object service)
		{
			foreach ( DocumentViewBase view in Views ) 
			{ 
				view.OnServiceRemoved(service);
			}
		}

		#endregion NotifyViewsOfServiceRemoved

		#region NotifyViewsOfAmbientPropertyChange

        private void NotifyViewsOfAmbientPropertyChange()
		{
			foreach ( DocumentViewBase view in Views ) 
			{ 
				view.OnAmbientPropertyChanged();
			}
		}

		#endregion NotifyViewsOfAmbientPropertyChange

		#endregion DocumentStateChanged

		#region LanguageServiceRegistration

		#region RegisterLanguageServices

		/// <summary>
		/// Each of the six providers is registered under its own key. The Unregister* helpers
		/// remove the same six keys.
		/// </summary>
		private void RegisterLanguageServices(TextDocument document)
		{
			this.RegisterCaretAdornmentGeneratorProviderService(document);
            this.RegisterSelectionAdornmentGeneratorProviderService(document);
			this.RegisterSyntaxErrorAdornmentGeneratorProviderService(document);
			this.RegisterWhitespaceAdornmentGeneratorProviderService(document);
            this.RegisterCurrentLineHighlightAdornmentGeneratorProviderService(document);
            this.RegisterImeClauseAdornmentGeneratorProviderService(document);
		}

		#endregion RegisterLanguageServices

		#region RegisterCaretAdornmentGeneratorProviderService

		/// <summary>
		/// Registers only if the language has nothing under this key, so a provider already
		/// registered there is kept and never duplicated. The other Register* helpers follow the
		/// same rule.
		/// </summary>
		private void RegisterCaretAdornmentGeneratorProviderService(TextDocument document)
		{
			if (null != document &&
				document.Language != null &&
				null == document.Language.ServicesManager.GetService(SERVICEKEY_CARETADORNMENTGENERATOR_PROVIDER))
			{
				document.Language.ServicesManager.RegisterService(SERVICEKEY_CARETADORNMENTGENERATOR_PROVIDER, new CaretAdornmentGeneratorProvider());
			}
		}

		#endregion RegisterCaretAdornmentGeneratorProviderService
		
		#region RegisterSelectionAdornmentGeneratorProviderService

		private void RegisterSelectionAdornmentGeneratorProviderService(TextDocument document)
		{
			if (null != document &&
				document.Language != null &&
				null == document.Language.ServicesManager.GetService(SERVICEKEY_SELECTIONADORNMENTGENERATOR_PROVIDER))
			{
				document.Language.ServicesManager.RegisterService(SERVICEKEY_SELECTIONADORNMENTGENERATOR_PROVIDER, new SelectionAdornmentGeneratorProvider());
			}
		}

		#endregion RegisterSelectionAdornmentGeneratorProviderService

		#region RegisterSyntaxErrorAdornmentGeneratorProviderService

		private void RegisterSyntaxErrorAdornmentGeneratorProviderService(TextDocument document)
		{
			if (null != document &&
				document.Language != null &&
				null == document.Language.ServicesManager.GetService(SERVICEKEY_SYNTAXERRORADORNMENTGENERATOR_PROVIDER))
			{
				document.Language.ServicesManager.RegisterService(SERVICEKEY_SYNTAXERRORADORNMENTGENERATOR_PROVIDER, new SyntaxErrorAdornmentGeneratorProvider());
			}
		}

		#endregion RegisterSyntaxErrorAdornmentGeneratorProviderService

		#region RegisterWhitespaceAdornmentGeneratorProviderService

		private void RegisterWhitespaceAdornmentGeneratorProviderService(TextDocument document)
		{
			if (null != document &&
				document.Language != null &&
				null == document.Language.ServicesManager.GetService(SERVICEKEY_WHITESPACEADORNMENTGENERATOR_PROVIDER))
			{
				document.Language.ServicesManager.RegisterService(SERVICEKEY_WHITESPACEADORNMENTGENERATOR_PROVIDER, new WhitespaceAdornmentGeneratorProvider());
			}
		}

        #endregion RegisterWhitespaceAdornmentGeneratorProviderService

        #region RegisterCurrentLineHighlightAdornmentGeneratorProviderService

        private void RegisterCurrentLineHighlightAdornmentGeneratorProviderService(TextDocument document)
        {
			if (null != document &&
				document.Language != null &&
				null == document.Language.ServicesManager.GetService(SERVICEKEY_CURRENTLINEHIGHLIGHTADORNMENTGENERATOR_PROVIDER))
            {
                document.Language.ServicesManager.RegisterService(SERVICEKEY_CURRENTLINEHIGHLIGHTADORNMENTGENERATOR_PROVIDER, new CurrentLineHighlightAdornmentGeneratorProvider());
            }
        }

		#endregion RegisterCurrentLineHighlightAdornmentGeneratorProviderService

        #region RegisterImeClauseAdornmentGeneratorProviderService

        private void RegisterImeClauseAdornmentGeneratorProviderService(TextDocument document)
        {
			if (null != document &&
				document.Language != null &&
				null == document.Language.ServicesManager.GetService(SERVICEKEY_IMECLAUSEADORNMENTGENERATOR_PROVIDER))
            {
                document.Language.ServicesManager.RegisterService(SERVICEKEY_IMECLAUSEADORNMENTGENERATOR_PROVIDER, new ImeClauseAdornmentGeneratorProvider());
            }
        }

		#endregion RegisterImeClauseAdornmentGeneratorProviderService
        
        #endregion LanguageServiceRegistration

		#region LanguageServiceUnregistration

		#region UnregisterLanguageServices

		private void UnregisterLanguageServices(TextDocument document)
		{
			this.UnregisterCaretAdornmentGeneratorProviderService(document);
			this.UnregisterSelectionAdornmentGeneratorProviderService(document);
			this.UnregisterSyntaxErrorAdornmentGeneratorProviderService(document);
			this.UnregisterWhitespaceAdornmentGeneratorProviderService(document);
            this.UnregisterCurrentLineHighlightAdornmentGeneratorProviderService(document);
            this.UnregisterImeClauseAdornmentGeneratorProviderService(document);
        }

		#endregion UnregisterLanguageServices

		#region UnregisterCaretAdornmentGeneratorProviderService
		
		private void UnregisterCaretAdornmentGeneratorProviderService(TextDocument document)
		{
			if (null != document && document.Language != null)
				document.Language.ServicesManager.UnregisterService(SERVICEKEY_CARETADORNMENTGENERATOR_PROVIDER);
		}
		
		#endregion UnregisterCaretAdornmentGeneratorProviderService

		#region UnregisterSelectionAdornmentGeneratorProviderService

		private void UnregisterSelectionAdornmentGeneratorProviderService(TextDocument document)
		{
			if (null != document && document.Language != null)
				document.Language.ServicesManager.UnregisterService(SERVICEKEY_SELECTIONADORNMENTGENERATOR_PROVIDER);
		}
		
		#endregion UnregisterSelectionAdornmentGeneratorProviderService

		#region UnregisterSyntaxErrorAdornmentGeneratorProviderService
		
		private void UnregisterSyntaxErrorAdornmentGeneratorProviderService(TextDocument document)
		{
			if (null != document && document.Language != null)
				document.Language.ServicesManager.UnregisterService(SERVICEKEY_SYNTAXERRORADORNMENTGENERATOR_PROVIDER);
		}
		
		#endregion UnregisterSyntaxErrorAdornmentGeneratorProviderService

		#region UnregisterWhitespaceAdornmentGeneratorProviderService
		
		private void UnregisterWhitespaceAdornmentGeneratorProviderService(TextDocument document)
		{
			if (null != document && document.Language != null)
				document.Language.ServicesManager.UnregisterService(SERVICEKEY_WHITESPACEADORNMENTGENERATOR_PROVIDER);
		}

        #endregion UnregisterWhitespaceAdornmentGeneratorProviderService

        #region UnregisterCurrentLineHighlightAdornmentGeneratorProviderService

        private void UnregisterCurrentLineHighlightAdornmentGeneratorProviderService(TextDocument document)
        {
            if (null != document && document.Language != null)
                document.Language.ServicesManager.UnregisterService(SERVICEKEY_CURRENTLINEHIGHLIGHTADORNMENTGENERATOR_PROVIDER);
        }

		#endregion UnregisterCurrentLineHighlightAdornmentGeneratorProviderService

        #region UnregisterImeClauseAdornmentGeneratorProviderService

        private void UnregisterImeClauseAdornmentGeneratorProviderService(TextDocument document)
        {
            if (null != document && document.Language != null)
                document.Language.ServicesManager.UnregisterService(SERVICEKEY_IMECLAUSEADORNMENTGENERATOR_PROVIDER);
        }

        #endregion UnregisterImeClauseAdornmentGeneratorProviderService

        #endregion LanguageServiceUnregistration

		#region LanguageSevicesEvenets

		#region ServicesManager_ServiceAdded
		
		/// <summary>
		/// The services manager may raise this off the UI thread. In that case the view
		/// notification is posted to the dispatcher, so views learn of the service asynchronously.
		/// </summary>
		private void ServicesManager_ServiceAdded(object sender, ServiceEventArgs e)
		{
			// The event may be raised on another thread.
            if (this.CheckAccess())
            {
                this.NotifyViewsOfServiceAdded(e.Service);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() => this.NotifyViewsOfServiceAdded(e.Service)));
            }
		}
		
		#endregion ServicesManager_ServiceAdded

		#region ServicesManager_ServiceRemoved
		
		private void ServicesManager_ServiceRemoved(object sender, ServiceEventArgs e)
		{
			// The event may be raised on another thread.
            if (this.CheckAccess())
            {
                this.NotifyViewsOfServiceRemoved(e.Service);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() => this.NotifyViewsOfServiceRemoved(e.Service)));
            }
		}
		
		#endregion ServicesManager_ServiceRemoved

        #endregion // LanguageSevicesEvents

		#region FrameworkState

        #region OnAmbientPropertyChanged

        /// <summary>
        /// The cached control appearance is dropped, so the next read picks up the new ambient
        /// values.
        /// </summary>
        private void OnAmbientPropertyChanged(object sender, EventArgs e)
        {
            this._controlAppearance = null;
            this.UpdateAppearanceMapsWithAmbientPropertySettings();
        }

        #endregion OnAmbientPropertyChanged

        #region OnClassificationAppearanceMappingsChanged

        /// <summary>
        /// A change to a mapping can affect the whitespace colour and the formatting of every line.
        /// </summary>
        private void OnClassificationAppearanceMappingsChanged(object sender, EventArgs e)
		{
			this.UpdateWhitespaceIndicatorBrushResolved();
			this.RefreshAllViews(true);
		}

		#endregion OnClassificationAppearanceMappingsChanged
		
		#region OnCustomMarginsCollectionChanged
		
		/// <summary>
		/// Raises the version on every kind of collection change, including Reset.
		/// </summary>
		private void OnCustomMarginsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.CustomMarginVersion++;
		}
		#endregion // OnCustomMarginsCollectionChanged

		#endregion FrameworkState

		#region Methods

		#region Private methods

		#region EnsureVisualStates

		private void EnsureVisualStates()
		{
		}

		#endregion EnsureVisualStates

		#region ParseDocumentAsync

		/// <summary>
		/// ShouldDisplaySyntaxErrors is false without a document, so Document is non-null when
		/// ParseAsync is called.
		/// </summary>
		internal void ParseDocumentAsync()
		{
			if (this.ShouldDisplaySyntaxErrors)
				this.Document.ParseAsync();
		}

		#endregion ParseDocumentAsync

		#region RefreshAllViews

		internal void RefreshAllViews()
		{
            this.RefreshAllViews(false);
		}
		
		#endregion RefreshAllViews
		
		#region RefreshAllViews
		
		/// <summary>
		/// When forceLineRebuild is true, each view rebuilds its visible lines on the next layout
		/// pass. Otherwise only the layer layout is refreshed.
		/// </summary>
		internal void RefreshAllViews( bool forceLineRebuild )
		{
			foreach ( DocumentViewBase view in Views )
			{
				if ( forceLineRebuild )
					view.VisibleLinesManager.ForceVisibleLinesRebuildOnNextLayoutPass();

				view.RefreshLayersLayout();
			}
		}
		
		#endregion RefreshAllViews

		#region RefreshLayerInAllViews

		internal void RefreshLayerInAllViews( AdornmentLayerInfo layerInfo )
		{
			foreach ( DocumentViewBase view in Views )
				view.RefreshLayerLayout( layerInfo );
		}

		#endregion RefreshLayerInAllViews

		#region UpdateAppearanceMapsWithAmbientPropertySettings

		/// <summary>
		/// The resolved map is checked for null before ambient settings are pushed to it. The views
		/// are notified either way.
		/// </summary>
		private void UpdateAppearanceMapsWithAmbientPropertySettings()
		{
			if (this.ClassificationAppearanceMapResolved != null)
				this.ClassificationAppearanceMapResolved.OnAmbientPropertyChanged(this.AmbientPropertyManager);

			this.NotifyViewsOfAmbientPropertyChange();
		}

		#endregion UpdateAppearanceMapsWithAmbientPropertySettings

		#region UpdateScrollbarRangesForAllViews

		private void UpdateScrollbarRangesForAllViews()
		{
			foreach (DocumentViewBase view in this.Views)
				((EditorDocumentView)view).ScrollManager.UpdateScrollBarRanges();
		}

		#endregion UpdateScrollbarRangesForAllViews

		#region UpdateWhitespaceIndicatorBrushResolved

		/// <summary>
		/// Resolution order: an explicit WhitespaceIndicatorBrush wins, then the resolved map's
		/// Whitespace foreground, then Gray when the map has no Whitespace entry.
		/// </summary>
		private void UpdateWhitespaceIndicatorBrushResolved()
		{
			if (this.WhitespaceIndicatorBrush != null)
			{
				this.WhitespaceIndicatorBrushResolved = this.WhitespaceIndicatorBrush;
				return;
			}

			// Requires ClassificationAppearanceMapResolved to be set. InitializeAppearanceMaps
			// assigns it before this first runs in the constructor.
			TextDocumentAppearance appearance = this.ClassificationAppearanceMapResolved.GetAppearance(ClassificationType.Whitespace);

			if (appearance == null)
				this.WhitespaceIndicatorBrushResolved = Brushes.Gray;
			else
				this.WhitespaceIndicatorBrushResolved = appearance.Foreground;
		}

		#endregion UpdateWhitespaceIndicatorBrushResolved

		#region TriggerAsyncDocumentChangeProcessing
		
		/// <summary>
		/// Pending document changes run only once three things are true: a change is pending,
		/// MeasureOverride has run, and OnApplyTemplate has run. MeasureOverride, OnApplyTemplate
		/// and the Loaded handler all call this, so whichever of them runs last starts the
		/// processing.
		/// </summary>
		private void TriggerAsyncDocumentChangeProcessing()
		{
			// Document change processing is done only after the control was
			// measured and its template was applied.
			//
			if (this._pendingDocumentChangeInfo != null && 
				this._measureCalled &&
				this._onApplyTemplateCalled
				)
			{
				// The work is queued on the dispatcher rather than done inside the layout or
				// template call that triggered it.
				this.Dispatcher.BeginInvoke(new Action(delegate
				{
					// Several triggers can queue callbacks before the first one runs. The first
					// callback takes the pending info and clears it, so the others find null and
					// do nothing.
					if (this._pendingDocumentChangeInfo != null)
					{
						DocumentChangeInfo documentChangeInfo = this._pendingDocumentChangeInfo;
						// The field is cleared before processing, so
						// IsDocumentChangeProcessingPending is already false while
						// ProcessDocumentChange runs.
						this._pendingDocumentChangeInfo = null;

						this.ProcessDocumentChange(documentChangeInfo);
					}
				}));
			}
		}
		
		#endregion TriggerAsyncDocumentChangeProcessing

		#region ProcessDocumentChange

		/// <summary>
		/// The order of steps matters. Views are created or removed first so that the notifications
		/// reach the right set of views. Then language services and document events move from the
		/// old document to the new one. DocumentChanged is raised last, once everything is wired to
		/// the new document. OldDocument or NewDocument may be null, and each helper ignores a null
		/// document.
		/// </summary>
		private void ProcessDocumentChange(DocumentChangeInfo documentChangeInfo)
		{
			// With a null NewDocument this removes every view, so the notifications that follow
			// reach no views.
			this.EnsureCorrectNumberOfViewsForCurrentSplitStatus();

			this.NotifyViewsOfDocumentChange(documentChangeInfo.OldDocument, documentChangeInfo.NewDocument);

			// The language services are also registered in the document_PropertyChanged method
			// for language changes of an already processed document.
			this.UnregisterLanguageServices(documentChangeInfo.OldDocument);
			this.UnhookLanguageServicesEvents(documentChangeInfo.OldDocument);

			// Services events are hooked before the document's own events, but both follow the
			// teardown for the old document, so a document never has two live subscriptions from
			// this editor.
			this.HookLanguageServicesEvents(documentChangeInfo.NewDocument);
			this.UnhookDocumentEvents(documentChangeInfo.OldDocument);
			this.HookDocumentEvents(documentChangeInfo.NewDocument);

			// Registration skips any key that the new document's language already has.
			this.RegisterLanguageServices(documentChangeInfo.NewDocument);

			this.RaiseDocumentChanged(new DocumentChangedEventArgs(documentChangeInfo.OldDocument, documentChangeInfo.NewDocument));

            CommandSourceManager.NotifyCanExecuteChanged(typeof(SyntaxEditorCommand));

            // The caret location depends on the document's language, so it is initialized
            // after the language change has been processed.
            this.Dispatcher.BeginInvoke((Action)delegate
            {
                // This runs on a later dispatcher turn, after the views have seen the new document
                // and language. Every view in Views is assumed to be an EditorDocumentView.
                foreach (DocumentViewBase view in this.Views)
                {
                    ((EditorDocumentView)view).Caret.InitializeLocation();
                }
            });

			// The panel is re-measured because the set of views or their content may have changed.
			this.EditorViewLayoutPanel.InvalidateMeasure();
		}

		#endregion ProcessDocumentChange

		#region SplitStatusAndNumberOfViews

		#region EnsureCorrectNumberOfViewsForCurrentSplitStatus

		/// <summary>
		/// Makes the number of views match SplitStatus: two views when split, one when not, none
		/// when there is no Document. New views are inserted at index 0, and surplus views are
		/// removed starting with a view that is not active. For example, with one view A, splitting inserts B to give [B, A];
		/// B copies its state from A and becomes UpperOrLeft, and A becomes LowerOrRight.
		/// Unsplitting then removes B and moves A back to Center.
		/// </summary>
		internal void EnsureCorrectNumberOfViewsForCurrentSplitStatus()
		{
			// Without a document there is nothing to show, so every view is torn down. This
			// includes the case where VerifySplitStatus runs before any Document is set.
			if ( this.Document == null )
			{
				if ( this.Views.Count > 0 )
					this.RemoveAllViews();

				return;
			}

			int requiredNumberViews = this.IsSplit == true ? 2 : 1;

			ObservableCollection<DocumentViewBase> initializedViews = this.Views;

			// Treating an empty collection as one view means the removal branch cannot run when
			// there are no views yet. The required count is always at least 1, so 1 is never
			// greater than it.
			int numberInitializedViews = Math.Max(1, initializedViews.Count);

			if (numberInitializedViews > requiredNumberViews)
			{
				// Remove views we no longer need.
				while (initializedViews.Count > requiredNumberViews)
				{
					// A view that is not active is removed, so unsplitting keeps the active view.
					DocumentViewBase incorrectView = initializedViews[0] != this.ActiveDocumentView ? initializedViews[0] : initializedViews[initializedViews.Count - 1];
					this.RemoveView(incorrectView);
					// ViewUnloaded is raised only after the view has left the panel and the Views
					// collection.
					this.RaiseViewUnloaded(new ViewEventArgs(incorrectView));
				}

				if (initializedViews.Count == 0)
				{
					this.ActiveDocumentView = null;
				}
				else if (initializedViews.Contains(this.ActiveDocumentView) == false)
				{
					// If the active view was one of those removed, the survivor becomes active.
					// Setting ActiveDocumentView runs the deactivate/activate sequence and raises
					// ActiveDocumentViewChanged.
					this.ActiveDocumentView = initializedViews[0] as EditorDocumentView;
				}
			}

			while (initializedViews.Count < requiredNumberViews)
			{
				// Add another view.
				EditorDocumentView newView = new EditorDocumentView(this);
				// This location is provisional. The block after the loop reassigns locations from
				// the final order of Views.
				newView.ViewLocation = this.GetNextViewLocation();

				// Inserting at 0 leaves the existing view at the end of the collection, where
				// InitializeFrom reads it below.
				initializedViews.Insert(0, newView);

				// The presenter must be in the layout panel before the layout and focus calls
				// below can take effect.
				this.EditorViewLayoutPanel.AddViewPresenter(newView.Presenter);

				// When a second view is added, it copies its initial state from the view that
				// already exists. A first-time view has nothing to copy from.
				if (initializedViews.Count > 1)
				{
					// We could possibly be adding a view, and not performing a first time initialization.
					newView.InitializeFrom(initializedViews[initializedViews.Count - 1]);
				}

				// Only the first view to be created is activated. Adding the split partner leaves
				// the existing active view active.
				if (initializedViews.Count == 1)
					newView.Activate();

				// Explicitly call UpdateLayout to make sure we have a chance to
				// arrange before we set focus
				//
				newView.Presenter.InvalidateMeasure();
				// Forces a synchronous layout pass so the presenter is arranged before Focus is
				// called on it.
				newView.Presenter.UpdateLayout();

                if (initializedViews.Count == 1)
                {
                    newView.Presenter.Focus();
                }

                // OnLoaded runs before ViewLoaded is raised, so handlers receive a view that is
                // already in the panel and in Views.
                newView.OnLoaded();

                this.RaiseViewLoaded(new ViewEventArgs(newView));
            }

			// Final placement: a single view is Center. With two views, index 0 (the newer one) is
			// UpperOrLeft and index 1 is LowerOrRight.
			if (initializedViews.Count == 1)
			{
				EditorDocumentView view = initializedViews[0] as EditorDocumentView;
				if (view != null)
				{
				    view.ViewLocation = EditorDocumentViewLocation.Center;
				}
			}
			else if (initializedViews.Count > 1)
			{
				EditorDocumentView view = initializedViews[0] as EditorDocumentView;
				if (view != null)
				{
					view.ViewLocation = EditorDocumentViewLocation.UpperOrLeft;
				}
				view = initializedViews[1] as EditorDocumentView;
				if (view != null)
				{
				    view.ViewLocation = EditorDocumentViewLocation.LowerOrRight;
				}
			}
		}

		#endregion EnsureCorrectNumberOfViewsForCurrentSplitStatus

		#region GetNextViewLocation

		/// <summary>
		/// Called before the new view is inserted, so with zero existing views a split gives
		/// UpperOrLeft, and otherwise LowerOrRight.
		/// </summary>
		private EditorDocumentViewLocation GetNextViewLocation()
		{
			if (this.IsSplit == false)
				return EditorDocumentViewLocation.Center;

			if (this.Views.Count == 0)
				return EditorDocumentViewLocation.UpperOrLeft;

			else
				return EditorDocumentViewLocation.LowerOrRight;
		}

		#endregion GetNextViewLocation

		#region RaiseViewLoaded

		internal void RaiseViewLoaded(ViewEventArgs args)
		{
			this.OnViewLoaded(args);
		}

		#endregion RaiseViewLoaded

		#region RaiseViewUnloaded

		internal void RaiseViewUnloaded(ViewEventArgs args)
		{
			this.OnViewUnloaded(args);
		}

		#endregion RaiseViewUnloaded

		#region RemoveAllViews

		/// <summary>
		/// Iterates backwards because RemoveView takes each view out of the collection being
		/// walked.
		/// </summary>
		private void RemoveAllViews()
		{
			ObservableCollection<DocumentViewBase> views = this.Views;

			for (int i = views.Count - 1; i > -1; i--)
			{
				this.RemoveView(views[i]);
			}
		}

		#endregion RemoveAllViews

		#region RemoveView

		/// <summary>
		/// Order of teardown: margin presenters, then the panel entry, then OnUnloaded, then
		/// removal from Views. Removal from Views runs VerifyInactiveDocumentView.
		/// </summary>
		private void RemoveView(DocumentViewBase view)
		{
            // The margin presenters are stored on the view's presenter, so we need to remove them all here as well.
            view.Presenter.RemoveAllMarginPresenters();
			this.EditorViewLayoutPanel.RemoveViewPresenter(view.Presenter);
			view.OnUnloaded();
			this.Views.Remove(view);
		}

		#endregion RemoveView

		#endregion SplitStatusAndNumberOfViews

		#region SelectionHighlightLogic

		#region VerifyInactiveDocumentView

		/// <summary>
		/// With two views, the inactive view is whichever one is not active, checking index 0
		/// first. With fewer than two views there is no inactive view. If neither view is active,
		/// index 0 is reported.
		/// </summary>
		private void VerifyInactiveDocumentView()
		{
			ObservableCollection<DocumentViewBase> views = this.Views;
			if (views.Count > 1)
			{
				if (views[0] != this.ActiveDocumentView)
					this.InactiveDocumentView = views[0] as EditorDocumentView;

				else if (views[1] != this.ActiveDocumentView)
					this.InactiveDocumentView = views[1] as EditorDocumentView;

				else
					this.InactiveDocumentView = null;
			}
			else
			{
				this.InactiveDocumentView = null;
			}
		}
		
		#endregion VerifyInactiveDocumentView

		#endregion SelectionHighlightLogic

		#region VerifyMiniSplitterVisibility

		#region OnSplitOperationEnded
		/// <summary>
		/// The splitter type is reset before re-verifying. Otherwise the checks would still see the
		/// drag as active and would not collapse anything.
		/// </summary>
		internal void OnSplitOperationEnded()
		{
			this._currentActiveSplitterType = CurrentActiveSplitterType.None;

			this.VerifySplitterVisibility();
			this.VerifyMiniSplitterVisibility();
		}
		#endregion // OnSplitOperationEnded

		#region OnSplitOperationStarted
		/// <summary>
		/// Records which kind of splitter is being dragged, so the two Verify methods leave that
		/// kind's visibility alone until OnSplitOperationEnded.
		/// </summary>
		internal void OnSplitOperationStarted(bool isMiniSplit)
		{
			this._currentActiveSplitterType = isMiniSplit ? CurrentActiveSplitterType.Mini : CurrentActiveSplitterType.Regular;
		}
		#endregion // OnSplitOperationStarted

		#region VerifyMiniSplitterVisibility

		/// <summary>
		/// A mini splitter is shown only while the editor is not split and that direction is
		/// allowed. While a mini-splitter drag is in progress its visibility is left unchanged, so
		/// the element being dragged is not collapsed under the pointer.
		/// </summary>
		private void VerifyMiniSplitterVisibility()
		{
			if (this.SplitOptionsResolved == EditorDocumentViewSplitOptions.AllowHorizontalSplitsOnly ||
				this.SplitOptionsResolved == EditorDocumentViewSplitOptions.AllowVerticalAndHorizontalSplits)
			{
				if (this.IsSplit)
				{
					if (this._currentActiveSplitterType != CurrentActiveSplitterType.Mini)
						this.HorizontalMiniSplitterVisibility = Visibility.Collapsed;
				}
				else
					this.HorizontalMiniSplitterVisibility = Visibility.Visible;
			}
			else
			{
				if (this._currentActiveSplitterType != CurrentActiveSplitterType.Mini)
					this.HorizontalMiniSplitterVisibility = Visibility.Collapsed;
			}

			if (this.SplitOptionsResolved == EditorDocumentViewSplitOptions.AllowVerticalSplitsOnly ||
				this.SplitOptionsResolved == EditorDocumentViewSplitOptions.AllowVerticalAndHorizontalSplits)
			{
				if (this.IsSplit)
				{
					if (this._currentActiveSplitterType != CurrentActiveSplitterType.Mini)
						this.VerticalMiniSplitterVisibility = Visibility.Collapsed;
				}
				else
					this.VerticalMiniSplitterVisibility = Visibility.Visible;
			}
			else
			{
				if (this._currentActiveSplitterType != CurrentActiveSplitterType.Mini)
					this.VerticalMiniSplitterVisibility = Visibility.Collapsed;
			}
		}

		#endregion VerifyMiniSplitterVisibility

		#region VerifySplitStatus

		/// <summary>
		/// Does nothing until both the template panel exists and the control is initialized. The
		/// Loaded handler and OnApplyTemplate call it again later.
		/// </summary>
		private void VerifySplitStatus()
		{
			if (this._editorViewLayoutPanel == null)
				return;

			if (this.IsInitialized == false)
				return;

            // Center the splitter unless the split status was set internally.
            if (this._splitStatusSetInternally == false)
            {
                if (this.SplitStatus == EditorDocumentViewSplitStatus.SplitHorizontally)
                {
                    this.EditorViewLayoutPanel.HorizontalSplitterPosition = 0.5;
                }
                else if (this.SplitStatus == EditorDocumentViewSplitStatus.SplitVertically)
                {
                    this.EditorViewLayoutPanel.VerticalSplitterPosition = 0.5;
                }
            }

            // The internal-set flag is consumed once, whatever the status was.
            this._splitStatusSetInternally = false;

            this.VerifySplitterVisibility();
            this.VerifyMiniSplitterVisibility();

            // Views are added or removed after the splitter visibilities have been settled for the
            // new status.
            this.EnsureCorrectNumberOfViewsForCurrentSplitStatus();

            CommandSourceManager.NotifyCanExecuteChanged(typeof(SyntaxEditorCommand));
		}

		#endregion VerifySplitStatus

		#region VerifySplitterVisibility

		/// <summary>
		/// A regular splitter is visible while the editor is split in its direction. While a
		/// regular-splitter drag is in progress, a splitter that is not in use is left as it is
		/// rather than collapsed.
		/// </summary>
		private void VerifySplitterVisibility()
		{
            if (this.SplitStatus == EditorDocumentViewSplitStatus.SplitHorizontally)
            {
                this.HorizontalSplitterVisibility = Visibility.Visible;
            }
            else if (this._currentActiveSplitterType != CurrentActiveSplitterType.Regular)
            {
                this.HorizontalSplitterVisibility = Visibility.Collapsed;
            }

            if (this.SplitStatus == EditorDocumentViewSplitStatus.SplitVertically)
            {
                this.VerticalSplitterVisibility = Visibility.Visible;
            }
            else if (this._currentActiveSplitterType != CurrentActiveSplitterType.Regular)
            {
                this.VerticalSplitterVisibility = Visibility.Collapsed;
            }
		}
		
		#endregion VerifySplitterVisibility

		#region GetNormalizeZoomLevelValue
		/// <summary>
		/// Reading this clamps without writing back. ZoomLevel itself may hold a value outside the
		/// range if it was set through the property.
		/// </summary>
		internal double ZoomLevelResolved
		{
			get
			{
				return this.GetNormalizeZoomLevelValue(this.ZoomLevel);
			}
		}

		/// <summary>
		/// Clamps to [MIN_ZOOM_LEVEL, MAX_ZOOM_LEVEL]. For example, 5 → 4, 0.1 → 0.2 and 1.4 → 1.4.
		/// </summary>
		private double GetNormalizeZoomLevelValue(double zoomValue)
		{
			// Zoom levels are bound by min and max values.
			//
			return Math.Min(MAX_ZOOM_LEVEL, Math.Max(MIN_ZOOM_LEVEL, zoomValue));
		}
		#endregion // ZoomLevelResolved

		#region ShouldZoom
		/// <summary>
		/// In a browser-hosted application, Shift plus the wheel zooms. Otherwise Control plus the
		/// wheel zooms.
		/// </summary>
		internal bool ShouldZoom()
		{
			// check for shift + mouse wheel in the browser, ctrl + mouse wheel otherwise
			if ( BrowserInteropHelper.IsBrowserHosted)
				return ( ( Keyboard.Modifiers & ModifierKeys.Shift ) != 0 );

			return ( ( Keyboard.Modifiers & ModifierKeys.Control ) != 0 );
		}
		#endregion // ShouldZoom

		#endregion VerifyMiniSplitterVisibility

		#endregion Private methods

		#endregion Methods

		#region Properties

		#region Private Properties

		#region AmbientPropertyManager

		/// <summary>
		/// Created on first use, and its change event is subscribed at the same time, so the
		/// subscription happens exactly once.
		/// </summary>
		private AmbientPropertyManager AmbientPropertyManager
		{
			get
			{
				if (this._ambientPropertyManager == null)
				{
					this._ambientPropertyManager = new AmbientPropertyManager(this);
					this._ambientPropertyManager.AmbientPropertyChanged += new EventHandler(this.OnAmbientPropertyChanged);
				}

				return this._ambientPropertyManager;
			}
		}

		#endregion AmbientPropertyManager

		#region DefaultClassificationAppearanceMap

		/// <summary>
		/// Built once per editor on first use and used as the fallback for any user map. One
		/// comment brush is shared by the comment, diagnostic-warning and doc-comment-text entries.
		/// </summary>
		private ClassificationAppearanceMap DefaultClassificationAppearanceMap
		{
			get
			{
				if (this._defaultClassificationAppearanceMap == null)
				{
					ClassificationAppearanceMap map = this._defaultClassificationAppearanceMap = new ClassificationAppearanceMap();

					Brush borderBrushForComments = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x80, 0x00));
					map.AddMapEntry(ClassificationType.Comment, new TextDocumentAppearance { Foreground =  borderBrushForComments }, false);

					map.AddMapEntry(ClassificationType.DateLiteral, new TextDocumentAppearance { Foreground = Brushes.Black }, false);
					map.AddMapEntry(ClassificationType.DiagnosticError, new TextDocumentAppearance { Foreground = Brushes.Red }, false);
					map.AddMapEntry(ClassificationType.DiagnosticInformation, new TextDocumentAppearance { Foreground = Brushes.Blue }, false);
					map.AddMapEntry(ClassificationType.DiagnosticWarning, new TextDocumentAppearance { Foreground = borderBrushForComments }, false);
					map.AddMapEntry(ClassificationType.DocCommentStart, new TextDocumentAppearance { Foreground = Brushes.Gray }, false);
					map.AddMapEntry(ClassificationType.DocCommentTag, new TextDocumentAppearance { Foreground = Brushes.Gray }, false);
					map.AddMapEntry(ClassificationType.DocCommentText, new TextDocumentAppearance { Foreground = borderBrushForComments }, false);
					map.AddMapEntry(ClassificationType.Identifier, new TextDocumentAppearance { Foreground = Brushes.Black }, false);
					map.AddMapEntry(ClassificationType.Keyword, new TextDocumentAppearance { Foreground = Brushes.Blue }, false);
					map.AddMapEntry(ClassificationType.NumericLiteral, new TextDocumentAppearance { Foreground = Brushes.Black }, false);
					map.AddMapEntry(ClassificationType.Operator, new TextDocumentAppearance { Foreground = Brushes.Black }, false);
					map.AddMapEntry(ClassificationType.PreprocessorDirective, new TextDocumentAppearance { Foreground = Brushes.Blue }, false);
					map.AddMapEntry(ClassificationType.PreprocessorDirectiveText, new TextDocumentAppearance { Foreground = Brushes.Black }, false);
					map.AddMapEntry(ClassificationType.Punctuation, new TextDocumentAppearance { Foreground = Brushes.Black }, false);
					map.AddMapEntry(ClassificationType.StringLiteral, new TextDocumentAppearance { Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xA3, 0x15, 0x15)) }, false);
					map.AddMapEntry(ClassificationType.Undefined, new TextDocumentAppearance { Foreground = Brushes.Black }, false);
					map.AddMapEntry(ClassificationType.Unrecognized, new TextDocumentAppearance { Foreground = Brushes.Black }, false);
					map.AddMapEntry(ClassificationType.Whitespace, new TextDocumentAppearance { Foreground = Brushes.Gray }, false);

					// The default map's owner is set only after all entries have been added.
					_defaultClassificationAppearanceMap.SyntaxEditor = this;
				}

				return this._defaultClassificationAppearanceMap;
			}
		}

		#endregion DefaultClassificationAppearanceMap

		#region IsSplit

		/// <summary>
		/// True only for the two split values. NotSplit, or any other value, counts as not split.
		/// </summary>
		internal bool IsSplit
		{
			get
			{
				return this.SplitStatus == EditorDocumentViewSplitStatus.SplitHorizontally
					|| this.SplitStatus == EditorDocumentViewSplitStatus.SplitVertically;
			}
		}

		#endregion IsSplit

		#region LineNumberMarginAppearance

		/// <summary>
		/// Built lazily and cached until one of the LineNumberMargin property handlers clears it.
		/// The font family falls back to the control's FontFamily when LineNumberMarginFontFamily
		/// is null, which is the default.
		/// </summary>
		internal TextDocumentAppearance LineNumberMarginAppearance
		{
			get
			{
				if (this._lineNumberMarginAppearance == null)
				{
					this._lineNumberMarginAppearance = new TextDocumentAppearance()
					{
						Foreground = this.LineNumberMarginForeground,
						Background = this.LineNumberMarginBackground,
						FontFamily = this.LineNumberMarginFontFamily ?? this.FontFamily,
						FontSize = this.FontSize,
						FontItalic = TextDocumentAppearance.IsItalicFromFontStyle(this.LineNumberMarginFontStyle),
						FontBold = TextDocumentAppearance.IsBoldFromFontWeight(this.LineNumberMarginFontWeight)
					};
				}
				return this._lineNumberMarginAppearance;
			}
		}

		#endregion LineNumberMarginAppearance

		#region ControlAppearance

		/// <summary>
		/// Cached until OnAmbientPropertyChanged clears it.
		/// </summary>
		internal TextDocumentAppearance ControlAppearance
		{
			get
			{
				if (this._controlAppearance == null)
				{
					this._controlAppearance = new TextDocumentAppearance()
					{
						Foreground = this.Foreground,
						Background = this.Background,
						FontFamily = this.FontFamily,
						FontSize = this.FontSize,
						FontItalic = TextDocumentAppearance.IsItalicFromFontStyle(this.FontStyle),
						FontBold = TextDocumentAppearance.IsBoldFromFontWeight(this.FontWeight),
						TextFormattingMode = TextOptions.GetTextFormattingMode(this)
					};
				}
				return this._controlAppearance;
			}
		}

		#endregion ControlAppearance

		#endregion Private Properties

		#region Internal Properties

		#region ClipboardManager

		internal ClipboardManager ClipboardManager
		{
			get
			{
				if (this._clipboardManager == null)
					this._clipboardManager = new ClipboardManager();

				return this._clipboardManager;
			}
		}

        #endregion ClipboardManager

        #region HorizontalSplitterVisibility Internal Property

        internal Visibility HorizontalSplitterVisibility
        {
            get { return (Visibility)this.GetValue(HorizontalSplitterVisibilityProperty); }
            set { this.SetValue(HorizontalSplitterVisibilityProperty, value); }
        }
        
        #endregion HorizontalSplitterVisibility Internal Property

		#region HorizontalMiniSplitterVisibility Internal Property

		internal Visibility HorizontalMiniSplitterVisibility
		{
			get { return (Visibility)this.GetValue(HorizontalMiniSplitterVisibilityProperty); }
			set { this.SetValue(HorizontalMiniSplitterVisibilityProperty, value); }
		}

		#endregion HorizontalMiniSplitterVisibility Internal Property

		#region OutliningMarginVisibility Internal Property

		internal Visibility OutliningMarginVisibility
		{
			get { return (Visibility)this.GetValue(OutliningMarginVisibilityProperty); }
			set { this.SetValue(OutliningMarginVisibilityPropertyKey, value); }
		}

		#endregion OutliningMarginVisibility Internal Property

		#region VerticalSplitterVisibility Internal Property

		internal Visibility VerticalSplitterVisibility
		{
			get { return (Visibility)this.GetValue(VerticalSplitterVisibilityProperty); }
			set { this.SetValue(VerticalSplitterVisibilityProperty, value); }
		}

        #endregion VerticalSplitterVisibility Internal Property

		#region VerticalMiniSplitterVisibility Internal Property

		internal Visibility VerticalMiniSplitterVisibility
		{
			get { return (Visibility)this.GetValue(VerticalMiniSplitterVisibilityProperty); }
			set { this.SetValue(VerticalMiniSplitterVisibilityProperty, value); }
		}

		#endregion VerticalMiniSplitterVisibility Internal Property

        #region LineChangeMarginVisibility Internal Property
        
        internal Visibility LineChangeMarginVisibility
        {
			get { return (Visibility)this.GetValue(LineChangeMarginVisibilityProperty); }
			set { this.SetValue(LineChangeMarginVisibilityPropertyKey, value); }
        }
		#endregion LineChangeMarginVisibility Internal Property

        #region LineNumberMarginVisibility Internal Property
        
        internal Visibility LineNumberMarginVisibility
        {
			get { return (Visibility)this.GetValue(LineNumberMarginVisibilityProperty); }
			set { this.SetValue(LineNumberMarginVisibilityPropertyKey, value); }
        }
		#endregion LineNumberMarginVisibility Internal Property

        #region RulerMarginVisibility Internal Property
        
        internal Visibility RulerMarginVisibility
        {
			get { return (Visibility)this.GetValue(RulerMarginVisibilityProperty); }
			set { this.SetValue(RulerMarginVisibilityPropertyKey, value); }
        }
        #endregion RulerMarginVisibility Internal Property

		#region EditorViewLayoutPanel

		internal EditorViewLayoutPanel EditorViewLayoutPanel
		{
			get
			{
				return this._editorViewLayoutPanel;
			}
		}
		#endregion EditorViewLayoutPanel

		#region IsSplitVertically

		internal bool IsSplitVertically
		{
			get
			{
				return this.SplitStatus == EditorDocumentViewSplitStatus.SplitVertically;
			}
		}

		#endregion IsSplitVertically

		#region IsSplitHorizontally

		internal bool IsSplitHorizontally
		{
			get
			{
				return this.SplitStatus == EditorDocumentViewSplitStatus.SplitHorizontally;
			}
		}

		#endregion IsSplitHorizontally

		#region SelectionDragManager

		internal SelectionDragManager SelectionDragManager
		{
			get
			{
				if (this._selectionDragManager == null)
					this._selectionDragManager = new SelectionDragManager(this);

				return this._selectionDragManager;
			}
		}

		#endregion SelectionDragManager

		#region ShouldDisplaySyntaxErrors

		/// <summary>
		/// Never yields false. Always yields true whenever there is a document.
		/// EditableDocumentsOnly yields true only for a document that is not read-only. No
		/// document, or any other mode value, yields false.
		/// </summary>
		internal bool ShouldDisplaySyntaxErrors
		{
            get
            {
                if (this.Document == null)
                    return false;

                if (this.ErrorDisplayMode == SyntaxErrorDisplayMode.Never)
                    return false;

                return this.ErrorDisplayMode == SyntaxErrorDisplayMode.Always || 
                    (this.ErrorDisplayMode == SyntaxErrorDisplayMode.EditableDocumentsOnly && this.Document.IsReadOnly == false);
            }
		}

		#endregion ShouldDisplaySyntaxErrors

		#region Views

		/// <summary>
		/// Created on first use with its change handler attached, so InactiveDocumentView stays in
		/// step with every insert and removal.
		/// </summary>
		internal System.Collections.ObjectModel.ObservableCollection<DocumentViewBase> Views
		{
			get
			{
				if (this._views == null)
				{
					this._views = new System.Collections.ObjectModel.ObservableCollection<DocumentViewBase>();
					this._views.CollectionChanged += new NotifyCollectionChangedEventHandler(this._views_CollectionChanged);
				}

				return this._views;
			}
		}
		#endregion Views

		#region CustomMarginVersion

		/// <summary>
		/// This read-only dependency property changes whenever CustomMargins changes.
		/// </summary>
		internal int CustomMarginVersion
		{
			get { return (int)this.GetValue(CustomMarginVersionProperty); }
			private set { this.SetValue(CustomMarginVersionPropertyKey, value); }
		}
		#endregion // CustomMarginVersion

		#region MeasuredWithInfiniteHeight
		internal bool MeasuredWithInfiniteHeight
		{
			get { return _measuredWithInfiniteHeight; }
		}
		#endregion // MeasuredWithInfiniteHeight

		#region MeasuredWithInfiniteWidth
		internal bool MeasuredWithInfiniteWidth
		{
			get { return _measuredWithInfiniteWidth; }
		}
		#endregion // MeasuredWithInfiniteWidth

		#region IsDocumentChangeProcessingPending
		/// <summary>
		/// True from a Document change made before the template was applied until the queued
		/// processing takes the pending change.
		/// </summary>
		internal bool IsDocumentChangeProcessingPending
		{
			get { return this._pendingDocumentChangeInfo != null; }
		}
		#endregion // IsDocumentChangeProcessingPending

		#region RootPanel
		internal Panel RootPanel
		{
			get { return this.EditorViewLayoutPanel; }
		}
		#endregion // RootPanel

		#region SplitOptionsResolved
		/// <summary>
		/// Splitting along an unbounded dimension is not offered. An infinite measured height
		/// removes horizontal splits, and an infinite measured width removes vertical splits. For
		/// example, AllowVerticalAndHorizontalSplits with a finite width and an infinite height
		/// resolves to AllowVerticalSplitsOnly.
		/// </summary>
		internal EditorDocumentViewSplitOptions SplitOptionsResolved
		{
			get
			{
				switch (this.SplitOptions)
				{
					case EditorDocumentViewSplitOptions.SplittingNotAllowed:
						return EditorDocumentViewSplitOptions.SplittingNotAllowed;
					case EditorDocumentViewSplitOptions.AllowHorizontalSplitsOnly:
						if (this.MeasuredWithInfiniteHeight)
							return EditorDocumentViewSplitOptions.SplittingNotAllowed;
						return EditorDocumentViewSplitOptions.AllowHorizontalSplitsOnly;
					case EditorDocumentViewSplitOptions.AllowVerticalSplitsOnly:
						if (this.MeasuredWithInfiniteWidth)
							return EditorDocumentViewSplitOptions.SplittingNotAllowed;
						return EditorDocumentViewSplitOptions.AllowVerticalSplitsOnly;
					case EditorDocumentViewSplitOptions.AllowVerticalAndHorizontalSplits:
						// Width is tested before height, so only one of the two split directions
						// is removed here.
						if ( this.MeasuredWithInfiniteWidth )
							return EditorDocumentViewSplitOptions.AllowHorizontalSplitsOnly;
						else if ( this.MeasuredWithInfiniteHeight )
							return EditorDocumentViewSplitOptions.AllowVerticalSplitsOnly;
						return EditorDocumentViewSplitOptions.AllowVerticalAndHorizontalSplits;

					// Any value not listed above resolves to SplittingNotAllowed.
					default:
						return EditorDocumentViewSplitOptions.SplittingNotAllowed;
				}
			}
		}
		#endregion // SplitOptionsResolved

		#region SplitStatusInternal

        /// <summary>
        /// Changes made through this setter do not re-centre the splitter. VerifySplitStatus sees
        /// the flag, keeps the current splitter position and then clears the flag.
        /// </summary>
        internal EditorDocumentViewSplitStatus SplitStatusInternal
        {
            get
            {
				return this.SplitStatus;
            }
            set
			{
                // The flag is set only when the value actually changes. Setting the same value
                // raises no change callback, so the flag would otherwise stay set and suppress
                // centring on a later external change.
                if (value != this.SplitStatus)
                {
                    this._splitStatusSetInternally = true;
					this.SplitStatus = value;
                }
            }
        }

		#endregion SplitStatusInternal

		#endregion Internal Properties

		#endregion Properties

		#endregion Private Members

		#region Public Members

		#region Methods

		#region RegisterResources
		/// <summary>
		/// Registers external resources
		/// </summary>
		/// <param name="name">The name of the resource</param>
		/// <param name="assembly">The assembly. This can be null for strings exposesd by Infragistics</param>
		public static void RegisterResources(string name, Assembly assembly)
		{
			SR.AddResource(name, assembly);
		}
		#endregion // RegisterResources

		#region UnregisterResources
		/// <summary>
		/// Unregisters external resources
		/// </summary>
		/// <param name="name">Name of the resource</param>
		public static void UnregisterResources(string name)
		{
			SR.RemoveResource(name);
		}
		#endregion // UnregisterResources 

		#endregion Methods

		#region Properties

		#region Public Properties

		#region AcceptsTab

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="XamSyntaxEditor"/> should accept tabs.
		/// </summary>
		/// <seealso cref="AcceptsTabProperty"/>
		public bool AcceptsTab
		{
			get { return (bool)this.GetValue(AcceptsTabProperty); }
			set { this.SetValue(AcceptsTabProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="AcceptsTab"/> dependency property
		/// </summary>
		/// <seealso cref="AcceptsTab"/>
		public static readonly DependencyProperty AcceptsTabProperty;

		#endregion AcceptsTab

		#region ActiveDocumentView, ActiveDocumentViewKey

		/// <summary>
		/// Gets the <see cref="XamSyntaxEditor"/>'s currently selected <see cref="EditorDocumentView"/>.
		/// </summary>
		/// <seealso cref="ActiveDocumentViewProperty"/>
		[Browsable(false)]
        public EditorDocumentView ActiveDocumentView
		{
			get { return (EditorDocumentView)this.GetValue(ActiveDocumentViewProperty); }
			internal set { this.SetValue(ActiveDocumentViewPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey ActiveDocumentViewPropertyKey;

		/// <summary>
		/// Identifies the <see cref="ActiveDocumentView"/> dependency property
		/// </summary>
		/// <seealso cref="ActiveDocumentView"/>
		public static readonly DependencyProperty ActiveDocumentViewProperty;

		#endregion ActiveDocumentView, ActiveDocumentViewKey

		#region AllowDrag, AllowDragProperty

		/// <summary>
		/// Gets or sets a value indicating whether the user can drag portions of text from the <see cref="XamSyntaxEditor"/>.
		/// </summary>
		/// <value>A boolean value that indicates whether the user can drag portions of text from the <see cref="XamSyntaxEditor"/>.</value>
		/// <seealso cref="AllowDragProperty"/>
		public bool AllowDrag
		{
			get { return (bool)this.GetValue(AllowDragProperty); }
			set { this.SetValue(AllowDragProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="AllowDrag"/> dependency property.
		/// </summary>
		/// <seealso cref="AllowDrag"/>
		public static readonly DependencyProperty AllowDragProperty;

		#endregion // AllowDrag

		#region Caret, CaretKey

		/// <summary>
		/// Gets the <see cref="XamSyntaxEditor"/>'s <see cref="Caret"/>.
		/// </summary>
		/// <seealso cref="CaretProperty"/>
		[Browsable(false)]
        public Caret Caret
		{
			get { return (Caret)this.GetValue(CaretProperty); }
			internal set { this.SetValue(CaretPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey CaretPropertyKey;

		/// <summary>
		/// Identifies the <see cref="Caret"/> dependency property
		/// </summary>
		/// <seealso cref="Caret"/>
		public static readonly DependencyProperty CaretProperty;

		#endregion Caret, CaretKey

		#region CaretBrush, CaretBrushProperty

		/// <summary>
		/// Gets or sets the <see cref="Brush"/> to use for the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>'s <see cref="Caret"/>.
		/// </summary>
		/// <value>A reference to a <see cref="Brush"/> object which represents the brush to use for the editor's views' caret.</value>
		/// <seealso cref="CaretBrushProperty"/>
		public Brush CaretBrush
		{
			get { return (Brush)this.GetValue(CaretBrushProperty); }
			set { this.SetValue(CaretBrushProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="CaretBrush"/> dependency property.
		/// </summary>
		/// <seealso cref="CaretBrush"/>
		public static readonly DependencyProperty CaretBrushProperty;

		#endregion CaretBrush

		#region ClassificationAppearanceMap, ClassificationAppearanceMapResolvedKey, ClassificationAppearanceMapResolved

		/// <summary>
		/// Gets or sets the <see cref="ClassificationAppearanceMap"/> detailing how to visually format the text in the editor.
		/// </summary>
		/// <seealso cref="ClassificationAppearanceMapResolvedProperty"/>
		/// <seealso cref="ClassificationAppearanceMapProperty"/>
		public ClassificationAppearanceMap ClassificationAppearanceMap
		{
			get { return (ClassificationAppearanceMap)this.GetValue(ClassificationAppearanceMapProperty); }
			set { this.SetValue(ClassificationAppearanceMapProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="ClassificationAppearanceMap"/> dependency property.
		/// </summary>
		/// <seealso cref="ClassificationAppearanceMap"/>
		public static readonly DependencyProperty ClassificationAppearanceMapProperty;

		private static readonly DependencyPropertyKey ClassificationAppearanceMapResolvedPropertyKey;

        /// <summary>
        /// Identifies the <see cref="ClassificationAppearanceMapResolved"/> dependency property
        /// </summary>
        /// <seealso cref="ClassificationAppearanceMapResolved"/>
        public static readonly DependencyProperty ClassificationAppearanceMapResolvedProperty;

		/// <summary>
		/// Gets the resolved <see cref="ClassificationAppearanceMap"/> for the control.
		/// </summary>
		/// <seealso cref="ClassificationAppearanceMapResolvedProperty"/>
		[Browsable(false)]
        public ClassificationAppearanceMap ClassificationAppearanceMapResolved
        {
            get { return (ClassificationAppearanceMap)this.GetValue(ClassificationAppearanceMapResolvedProperty); }
            private set { this.SetValue(ClassificationAppearanceMapResolvedPropertyKey, value); }
        }

		#endregion ClassificationAppearanceMap, ClassificationAppearanceMapResolvedKey, ClassificationAppearanceMapResolved

		#region CurrentLineHighlightBackgroundBrush, CurrentLineHighlightBackgroundBrushProperty
		/// <summary>
		/// Gets or sets the <see cref="Brush"/> for the background of the current line highlight in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
		/// </summary>
		/// <value>A reference to a <see cref="Brush"/> which represents the Background of the HighLight provided on the current active Line.</value>
		/// <seealso cref="CurrentLineHighlightBackgroundBrushProperty"/>
		/// <seealso cref="CurrentLineHighlightVisibility"/>
		public Brush CurrentLineHighlightBackgroundBrush
		{
			get { return (Brush)this.GetValue(CurrentLineHighlightBackgroundBrushProperty); }
			set { this.SetValue(CurrentLineHighlightBackgroundBrushProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="CurrentLineHighlightBackgroundBrush"/> dependency property.
		/// </summary>
		/// <seealso cref="CurrentLineHighlightBackgroundBrush"/>
		/// <seealso cref="CurrentLineHighlightVisibility"/>
		public static readonly DependencyProperty CurrentLineHighlightBackgroundBrushProperty;

		#endregion CurrentLineHighlightBackgroundBrush

		#region CurrentLineHighlightBorderBrush, CurrentLineHighlightBorderBrushProperty

		/// <summary>
		/// Gets or sets the <see cref="Brush"/> for the border of the current line highlight in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
		/// </summary>
		/// <value>A reference to a <see cref="Brush"/> which represents the Border of the HighLight provided on the current active Line.</value>
		/// <seealso cref="CurrentLineHighlightBorderBrushProperty"/>
		/// <seealso cref="CurrentLineHighlightVisibility"/>
		public Brush CurrentLineHighlightBorderBrush
		{
			get { return (Brush)this.GetValue(CurrentLineHighlightBorderBrushProperty); }
			set { this.SetValue(CurrentLineHighlightBorderBrushProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="CurrentLineHighlightBorderBrush"/> dependency property.
		/// </summary>
		/// <seealso cref="CurrentLineHighlightBorderBrush"/>
		/// <seealso cref="CurrentLineHighlightVisibility"/>
		public static readonly DependencyProperty CurrentLineHighlightBorderBrushProperty;

		#endregion CurrentLineHighlightBorderBrush

		#region CurrentLineHighlightVisibility

		/// <summary>
		/// Gets or sets the <see cref="Visibility"/> for the current line highlight in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
		/// </summary>
		/// <seealso cref="CurrentLineHighlightVisibilityProperty"/>
		/// <seealso cref="CurrentLineHighlightBackgroundBrush"/>
		/// <seealso cref="CurrentLineHighlightBorderBrush"/>
		public Visibility CurrentLineHighlightVisibility
		{
			get { return (Visibility)this.GetValue(CurrentLineHighlightVisibilityProperty); }
			set { this.SetValue(CurrentLineHighlightVisibilityProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="CurrentLineHighlightVisibility"/> dependency property.
		/// </summary>
		/// <seealso cref="CurrentLineHighlightVisibility"/>
		/// <seealso cref="CurrentLineHighlightBackgroundBrush"/>
		/// <seealso cref="CurrentLineHighlightBorderBrush"/>
		public static readonly DependencyProperty CurrentLineHighlightVisibilityProperty;

		#endregion CurrentLineHighlight

		#region CustomMargins
		/// <summary>
		/// Gets a collection of custom margins that can be added to the control by the user.
		/// </summary>
		public ObservableCollection<MarginBase> CustomMargins
		{
			get
			{
				// Every change to the collection raises CustomMarginVersion. The counter only
				// increases; for example, adding two margins to a fresh editor gives 2.
				if (_customMargins == null)
				{
					_customMargins = new ObservableCollection<MarginBase>();
					_customMargins.CollectionChanged += OnCustomMarginsCollectionChanged;
				}
				return _customMargins;
			}
		}
		#endregion // CustomMargins

		#region Document, DocumentProperty

		/// <summary>
		/// Gets or sets the <see cref="TextDocument"/> to bind this XamSyntaxEditor to.
		/// </summary>
		/// <seealso cref="DocumentProperty"/>
		public TextDocument Document
		{
			get { return (TextDocument)this.GetValue(DocumentProperty); }
			set { this.SetValue(DocumentProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="Document"/> dependency property.
		/// </summary>
		/// <seealso cref="Document"/>
		public static readonly DependencyProperty DocumentProperty;

		#endregion Document, DocumentProperty

		#region ErrorDisplayMode

		/// <summary>
		/// Gets the <see cref="SyntaxErrorDisplayMode"/>
		/// </summary>
		/// <seealso cref="ErrorDisplayModeProperty"/>
		public SyntaxErrorDisplayMode ErrorDisplayMode
		{
			get { return (SyntaxErrorDisplayMode)this.GetValue(ErrorDisplayModeProperty); }
			set { this.SetValue(ErrorDisplayModeProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="ErrorDisplayMode"/> dependency property
		/// </summary>
		/// <seealso cref="ErrorDisplayMode"/>
		public static readonly DependencyProperty ErrorDisplayModeProperty;

		#endregion ErrorDisplayMode

		#region InactiveDocumentView

		/// <summary>
		/// Identifies the <see cref="InactiveDocumentView"/> dependency property
		/// </summary>
        /// <seealso cref="InactiveDocumentView"/>
		public static readonly DependencyProperty InactiveDocumentViewProperty;

		private static readonly DependencyPropertyKey InactiveDocumentViewPropertyKey;

		/// <summary>
		/// Gets the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/> which is not active.
		/// </summary>
		/// <seealso cref="InactiveDocumentViewProperty"/>
		[Browsable(false)]
		public EditorDocumentView InactiveDocumentView
		{
			get { return (EditorDocumentView)this.GetValue(InactiveDocumentViewProperty); }
			internal set { this.SetValue(InactiveDocumentViewPropertyKey, value); }
		}

		#endregion InactiveDocumentView

		#region IsLineNumberMarginVisible

		/// <summary>
		/// Identifies the <see cref="IsLineNumberMarginVisible"/> dependency proprety.
		/// </summary>
		/// <seealso cref="IsLineNumberMarginVisible"/>
		public static readonly DependencyProperty IsLineNumberMarginVisibleProperty;

		/// <summary>
		/// Gets or sets a value indicating whether to display the <see cref="XamSyntaxEditor"/>'s <see cref="LineNumberMargin"/>.
		/// </summary>
		/// <value>A boolean value that indicates whether to display the line number margin for the <see cref="XamSyntaxEditor"/>.</value>
		/// <remarks>The default value is <b>true</b>.</remarks>
		/// <seealso cref="IsLineNumberMarginVisibleProperty"/>
		public bool IsLineNumberMarginVisible
		{
			get { return (bool)this.GetValue(IsLineNumberMarginVisibleProperty); }
			set { this.SetValue(IsLineNumberMarginVisibleProperty, value); }
		}

        #endregion IsLineNumberMarginVisible

        #region IsRulerMarginVisible

        /// <summary>
        /// Identifies the <see cref="IsRulerMarginVisibleProperty"/> dependency proprety.
        /// </summary>
        /// <seealso cref="IsRulerMarginVisible"/>
        public static readonly DependencyProperty IsRulerMarginVisibleProperty;

        /// <summary>
        /// Gets or sets a value indicating whether to display the <see cref="RulerMargin"/>.
        /// </summary>
        /// <value>A boolean value that indicates whether to display the 'Ruler' margin for the <see cref="XamSyntaxEditor"/>.</value>
        /// <remarks>The default value is <b>false</b>.</remarks>
        /// <seealso cref="IsRulerMarginVisibleProperty"/>
        /// <seealso cref="RulerMarginVisibility"/>
        /// <seealso cref="RulerMarginVisibilityProperty"/>
        public bool IsRulerMarginVisible
        {
            get { return (bool)this.GetValue(IsRulerMarginVisibleProperty); }
            set { this.SetValue(IsRulerMarginVisibleProperty, value); }
        }

        #endregion IsRulerMarginVisible

        #region LineNumberMarginBackground

        /// <summary>
        /// Gets or sets a brush that is used to paint the Background of the line number margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the background brush.</value>
        /// <seealso cref="LineNumberMarginBackgroundProperty"/>
        public Brush LineNumberMarginBackground
        {
            get { return (Brush)this.GetValue(LineNumberMarginBackgroundProperty); }
            set { this.SetValue(LineNumberMarginBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="LineNumberMarginBackground"/> dependency property.
        /// </summary>
        /// <seealso cref="LineNumberMarginBackground"/>
        public static readonly DependencyProperty LineNumberMarginBackgroundProperty;

        #endregion LineNumberMarginBackground

        #region LineNumberMarginForeground

        /// <summary>
        /// Gets or sets a brush that is used to paint the Foreground of the line number margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the foreground brush.</value>
        /// <seealso cref="LineNumberMarginForegroundProperty"/>
        public Brush LineNumberMarginForeground
        {
            get { return (Brush)this.GetValue(LineNumberMarginForegroundProperty); }
            set { this.SetValue(LineNumberMarginForegroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="LineNumberMarginForeground"/> dependency property.
        /// </summary>
        /// <seealso cref="LineNumberMarginForeground"/>
        public static readonly DependencyProperty LineNumberMarginForegroundProperty;

        #endregion LineNumberMarginForeground

        #region LineNumberMarginFontFamily

        /// <summary>
        /// Gets or sets the font family used to paint text in the line number margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="FontFamily"/> object that describes the font family used to paint text in the line number margin.</value>
        /// <seealso cref="LineNumberMarginFontFamilyProperty"/>
        public FontFamily LineNumberMarginFontFamily
        {
            get { return (FontFamily)this.GetValue(LineNumberMarginFontFamilyProperty); }
            set { this.SetValue(LineNumberMarginFontFamilyProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="LineNumberMarginFontFamily"/> dependency property.
        /// </summary>
        /// <seealso cref="LineNumberMarginFontFamily"/>
        public static readonly DependencyProperty LineNumberMarginFontFamilyProperty;

        #endregion LineNumberMarginFontFamily

        #region LineNumberMarginFontStyle

        /// <summary>
        /// Gets or sets the font style used to paint text in the line number margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="FontStyle"/> object that describes the font style used to paint text in the line number margin.</value>
        public FontStyle LineNumberMarginFontStyle
        {
            get { return (FontStyle)this.GetValue(LineNumberMarginFontStyleProperty); }
            set { this.SetValue(LineNumberMarginFontStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="LineNumberMarginFontStyle"/> dependency property.
        /// </summary>
        /// <seealso cref="LineNumberMarginFontStyle"/>
        public static readonly DependencyProperty LineNumberMarginFontStyleProperty;

        #endregion LineNumberMarginFontStyle

        #region LineNumberMarginFontWeight

        /// <summary>
        /// Gets or sets the font weight used to paint text in the line number margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="FontWeight"/> object that describes the font weight used to paint text in the line number margin.</value>
        public FontWeight LineNumberMarginFontWeight
        {
            get { return (FontWeight)this.GetValue(LineNumberMarginFontWeightProperty); }
            set { this.SetValue(LineNumberMarginFontWeightProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="LineNumberMarginFontWeight"/> dependency property.
        /// </summary>
        /// <seealso cref="LineNumberMarginFontWeight"/>
        public static readonly DependencyProperty LineNumberMarginFontWeightProperty;

        #endregion LineNumberMarginFontWeight

        #region RulerMarginBackground

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the Background of the 'Ruler' margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the brush to use for the Ruler margin Background.</value>
        /// <remarks>The default value is <b>Gray</b>.</remarks>
        /// <seealso cref="RulerMarginBackgroundProperty"/>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginTextBrush"/>
        /// <seealso cref="RulerMarginTickMarkBrush"/>
        public Brush RulerMarginBackground
        {
            get { return (Brush)this.GetValue(RulerMarginBackgroundProperty); }
            set { this.SetValue(RulerMarginBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="RulerMarginBackground"/> dependency property.
        /// </summary>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginTextBrush"/>
        /// <seealso cref="RulerMarginTickMarkBrush"/>
        public static readonly DependencyProperty RulerMarginBackgroundProperty;

        #endregion RulerMarginBackground

        #region RulerMarginBorderBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the BorderBrush of the 'Ruler' margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the brush to use for the Ruler margin BorderBrush.</value>
        /// <remarks>The default value is <b>DarkGray</b>.</remarks>
        /// <seealso cref="RulerMarginBorderBrushProperty"/>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginTextBrush"/>
        /// <seealso cref="RulerMarginTickMarkBrush"/>
        public Brush RulerMarginBorderBrush
        {
            get { return (Brush)this.GetValue(RulerMarginBorderBrushProperty); }
            set { this.SetValue(RulerMarginBorderBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="RulerMarginBorderBrush"/> dependency property.
        /// </summary>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginTextBrush"/>
        /// <seealso cref="RulerMarginTickMarkBrush"/>
        public static readonly DependencyProperty RulerMarginBorderBrushProperty;

        #endregion RulerMarginBorderBrush

        #region RulerMarginTickMarkBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the TickMark of the 'Ruler' margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the brush to use for the Ruler margin TickMark.</value>
        /// <remarks>The default value is <b>DarkGray</b>.</remarks>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginTextBrush"/>
        public Brush RulerMarginTickMarkBrush
        {
            get { return (Brush)this.GetValue(RulerMarginTickMarkBrushProperty); }
            set { this.SetValue(RulerMarginTickMarkBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="RulerMarginTickMarkBrush"/> dependency property.
        /// </summary>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginTextBrush"/>
        public static readonly DependencyProperty RulerMarginTickMarkBrushProperty;

        #endregion RulerMarginTickMarkBrush

        #region RulerMarginCaretPositionHighlightBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the CaretPositionHighlight of the 'Ruler' margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the brush to use for the Ruler margin CaretPositionHighlight.</value>
        /// <remarks>The default value is <b>Blue</b>.</remarks>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrushProperty"/>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginTextBrush"/>
        /// <seealso cref="RulerMarginTickMarkBrush"/>
        public Brush RulerMarginCaretPositionHighlightBrush
        {
            get { return (Brush)this.GetValue(RulerMarginCaretPositionHighlightBrushProperty); }
            set { this.SetValue(RulerMarginCaretPositionHighlightBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="RulerMarginCaretPositionHighlightBrush"/> dependency property.
        /// </summary>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginTextBrush"/>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginTickMarkBrush"/>
        public static readonly DependencyProperty RulerMarginCaretPositionHighlightBrushProperty;

        #endregion RulerMarginCaretPositionHighlightBrush

        #region RulerMarginTextBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the TextBrush of the 'Ruler' margin in the <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>s.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the background brush to use for the Ruler margin TextBrush.</value>
        /// <remarks>The default value is <b>Black</b>.</remarks>
        /// <seealso cref="RulerMarginTextBrushProperty"/>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginTickMarkBrush"/>
        public Brush RulerMarginTextBrush
        {
            get { return (Brush)this.GetValue(RulerMarginTextBrushProperty); }
            set { this.SetValue(RulerMarginTextBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="RulerMarginTextBrush"/> dependency property.
        /// </summary>
        /// <seealso cref="RulerMarginTextBrush"/>
        /// <seealso cref="RulerMarginBackground"/>
        /// <seealso cref="RulerMarginBorderBrush"/>
        /// <seealso cref="RulerMarginCaretPositionHighlightBrush"/>
        /// <seealso cref="RulerMarginTickMarkBrush"/>
        public static readonly DependencyProperty RulerMarginTextBrushProperty;

        #endregion RulerMarginTextBrush

        #region SelectionHighlightActiveBrush

        /// <summary>
        /// Identifies the <see cref="SelectionHighlightActiveBrush"/> dependency property.
        /// </summary>
        /// <seealso cref="SelectionHighlightActiveBrush"/>
        /// <seealso cref="SelectionHighlightInactiveBrush"/>
        public static readonly DependencyProperty SelectionHighlightActiveBrushProperty;

        /// <summary>
        /// Gets or sets the highlight brush for the active <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>'s selection.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the brush for the active View's selection.</value>
        /// <seealso cref="SelectionHighlightActiveBrushProperty"/>
        /// <seealso cref="SelectionHighlightInactiveBrush"/>
        public Brush SelectionHighlightActiveBrush
        {
            get { return (Brush)this.GetValue(SelectionHighlightActiveBrushProperty); }
            set { this.SetValue(SelectionHighlightActiveBrushProperty, value); }
        }

        #endregion SelectionHighlightActiveBrush

        #region SelectionHighlightInactiveBrush

        /// <summary>
        /// Identifies the <see cref="SelectionHighlightInactiveBrush"/> dependency property.
        /// </summary>
        /// <seealso cref="SelectionHighlightInactiveBrush"/>
        /// <seealso cref="SelectionHighlightActiveBrush"/>
        public static readonly DependencyProperty SelectionHighlightInactiveBrushProperty;

        /// <summary>
        /// Gets or sets the highlight brush for the inactive <see cref="XamSyntaxEditor"/>'s <see cref="EditorDocumentView"/>'s selection.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object which represents the brush for the inactive View's selection.</value>
        /// <seealso cref="SelectionHighlightInactiveBrushProperty"/>
        /// <seealso cref="SelectionHighlightActiveBrush"/>
        public Brush SelectionHighlightInactiveBrush
        {
            get { return (Brush)this.GetValue(SelectionHighlightInactiveBrushProperty); }
            set { this.SetValue(SelectionHighlightInactiveBrushProperty, value); }
        }

        #endregion SelectionHighlightInactiveBrush
		
		#region SplitOptions
		/// <summary>
		/// Gets or sets a value indicating how the <see cref="XamSyntaxEditor"/> can be split.
		/// </summary>
		/// <value>A value that indicates which splits of the <see cref="XamSyntaxEditor"/> are allowed.</value>
		/// <seealso cref="SplitOptionsProperty"/>
		/// <remarks>Note: Split functionality is not available when applications are running under partial trust.</remarks>
		public EditorDocumentViewSplitOptions SplitOptions
		{
			get { return (EditorDocumentViewSplitOptions)this.GetValue(SplitOptionsProperty); }
			set { this.SetValue(SplitOptionsProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="SplitOptions"/> dependency property.
		/// </summary>
		/// <seealso cref="SplitOptions"/>
		public static readonly DependencyProperty SplitOptionsProperty;
		#endregion // SplitOptions

        #region SplitStatus

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="XamSyntaxEditor"/> is split.
        /// </summary>
        /// <value>A value that indicates whether and how the <see cref="XamSyntaxEditor"/> is split.</value>
        /// <remarks><para>Setting this property to a split value initiates the splitting method. Setting this property to NotSplit will remove the currently inactive view and situate the active view to the center of the <see cref="XamSyntaxEditor"/>.</para></remarks>
        /// <seealso cref="SplitStatusProperty"/>
        public EditorDocumentViewSplitStatus SplitStatus
        {
			get { return (EditorDocumentViewSplitStatus)this.GetValue(SplitStatusProperty); }
			set { this.SetValue(SplitStatusProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="SplitStatus"/> dependency property.
        /// </summary>
        /// <seealso cref="SplitStatus"/>
        public static readonly DependencyProperty SplitStatusProperty;

        #endregion SplitStatus

        #region TextUpdateMode

        /// <summary>
        /// Gets or sets a value indicating whether characters are inserted or overwritten if characters are typed in the <see cref="XamSyntaxEditor"/>.
        /// </summary>
        /// <remarks>Currently not implemented.</remarks>
        /// <seealso cref="TextUpdateModeProperty"/>
        /// <seealso cref="TextUpdateMode"/>
        public EditorDocumentViewTextUpdateMode TextUpdateMode
        {
            get { return (EditorDocumentViewTextUpdateMode)this.GetValue(TextUpdateModeProperty); }
            set { this.SetValue(TextUpdateModeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="TextUpdateMode"/> dependency property.
        /// </summary>
        /// <seealso cref="TextUpdateMode"/>
        public static readonly DependencyProperty TextUpdateModeProperty;
        #endregion TextUpdateMode

        #region WhitespaceIndicator

        #region WhitespaceIndicatorBrush
        /// <summary>
        /// Gets or sets the <see cref="Brush"/> to use for painting whitespace indicators. If this property is not set to a value, the <see cref="WhitespaceIndicatorBrushResolved"/> property will use the classification appearance for <see cref="Infragistics.Documents.ClassificationType.Whitespace"/> to display the whitespace indicators.
        /// </summary>
        /// <value>A reference to a <see cref="Brush"/> object with which to paint whitespace indicators.</value>
        /// <seealso cref="WhitespaceIndicatorBrushProperty"/>
        /// <seealso cref="ClassificationAppearanceMap"/>
        /// <seealso cref="WhitespaceIndicatorVisibility"/>
        /// <seealso cref="WhitespaceIndicatorBrushResolvedProperty"/>
        public Brush WhitespaceIndicatorBrush
        {
            get { return (Brush)this.GetValue(WhitespaceIndicatorBrushProperty); }
            set { this.SetValue(WhitespaceIndicatorBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="WhitespaceIndicatorBrush"/> dependency property.
        /// </summary>
        /// <seealso cref="WhitespaceIndicatorBrush"/>
        /// <seealso cref="ClassificationAppearanceMap"/>
        /// <seealso cref="WhitespaceIndicatorVisibility"/>
        /// <seealso cref="WhitespaceIndicatorBrushResolvedProperty"/>
        public static readonly DependencyProperty WhitespaceIndicatorBrushProperty;
        #endregion

        #region WhitespaceIndicatorBrushResolved

        private static readonly DependencyPropertyKey WhitespaceIndicatorBrushResolvedPropertyKey;

        /// <summary>
        /// Identifies the <see cref="WhitespaceIndicatorBrushResolved"/> dependency property
        /// </summary>
        /// <seealso cref="WhitespaceIndicatorBrushResolved"/>
        public static readonly DependencyProperty WhitespaceIndicatorBrushResolvedProperty;

		/// <summary>
		/// Gets the <see cref="Brush"/> to use for drawing whitespace indicators.
		/// </summary>
		/// <seealso cref="WhitespaceIndicatorBrushResolvedProperty"/>
		/// <seealso cref="WhitespaceIndicatorBrush"/>
		[Browsable(false)]
        public Brush WhitespaceIndicatorBrushResolved
        {
            get { return (Brush)this.GetValue(WhitespaceIndicatorBrushResolvedProperty); }

            internal set { SetValue(WhitespaceIndicatorBrushResolvedPropertyKey, value); }
        }

        #endregion

        #region WhitespaceIndicatorVisibility

        /// <summary>
        /// Gets or sets whether to display whitespace indicators.
        /// </summary>
        /// <value>A value indicating whether to display whitespace indicators.</value>
        /// <seealso cref="WhitespaceIndicatorVisibilityProperty"/>
        public Visibility WhitespaceIndicatorVisibility
        {
            get { return (Visibility)this.GetValue(WhitespaceIndicatorVisibilityProperty); }
            set { this.SetValue(WhitespaceIndicatorVisibilityProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="WhitespaceIndicatorVisibility"/> dependency property.
        /// </summary>
        /// <seealso cref="WhitespaceIndicatorVisibility"/>
        public static readonly DependencyProperty WhitespaceIndicatorVisibilityProperty;

        #endregion

        #endregion WhitespaceIndicator

        #region ZoomLevel, ZoomLevelAsPercentage
		/// <summary>
		/// Gets or sets the current zoom level.
		/// </summary>
		/// <seealso cref="ZoomLevelProperty"/>
		/// <seealso cref="ZoomLevelAsPercentage"/>
		public double ZoomLevel
		{
			get { return (double)this.GetValue(ZoomLevelProperty); }
			set { this.SetValue(ZoomLevelProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="ZoomLevel"/> dependency property.
		/// </summary>
		/// <seealso cref="ZoomLevel"/>
		public static readonly DependencyProperty ZoomLevelProperty;

		/// <summary>
		/// Gets the current zoom level expressed in percentage.
		/// </summary>
		/// <seealso cref="ZoomLevelAsPercentageProperty"/>
		/// <seealso cref="ZoomLevel"/>
		public int ZoomLevelAsPercentage
		{
			get { return (int)this.GetValue(ZoomLevelAsPercentageProperty); }
			private set { this.SetValue(ZoomLevelAsPercentagePropertyKey, value); }
		}

		/// <summary>
		/// Identifies the <see cref="ZoomLevelAsPercentage"/> dependency property.
		/// </summary>
		/// <seealso cref="ZoomLevelAsPercentage"/>
		/// <seealso cref="ZoomLevel"/>
		public static readonly DependencyProperty ZoomLevelAsPercentageProperty;

		private static readonly DependencyPropertyKey ZoomLevelAsPercentagePropertyKey;


		#endregion // ZoomLevelAsPercentage 

		#endregion Public Properties

		#region Internal Properties

		#region CustomMarginVersionProperty
		internal static readonly DependencyProperty CustomMarginVersionProperty;
		static readonly DependencyPropertyKey CustomMarginVersionPropertyKey;
		#endregion // CustomMarginVersionProperty

		#region HorizontalMiniSplitterVisibilityProperty

		internal static readonly DependencyProperty HorizontalMiniSplitterVisibilityProperty;

		#endregion HorizontalMiniSplitterVisibilityProperty
        
        #region HorizontalSplitterVisibilityProperty

        internal static readonly DependencyProperty HorizontalSplitterVisibilityProperty;

        #endregion HorizontalSplitterVisibilityProperty
        
        #region LineChangeMarginVisibilityProperty
        
        internal static readonly DependencyProperty LineChangeMarginVisibilityProperty;
        static readonly DependencyPropertyKey LineChangeMarginVisibilityPropertyKey;
        #endregion LineChangeMarginVisibilityProperty
        
        #region LineNumberMarginVisibilityProperty

        internal static readonly DependencyProperty LineNumberMarginVisibilityProperty;
        static readonly DependencyPropertyKey LineNumberMarginVisibilityPropertyKey;
        #endregion LineNumberMarginVisibilityProperty
        
        #region OutliningMarginVisibilityProperty

        internal static readonly DependencyProperty OutliningMarginVisibilityProperty;
        static readonly DependencyPropertyKey OutliningMarginVisibilityPropertyKey;
		#endregion OutliningMarginVisibilityProperty

		#region RulerMarginVisibilityProperty

		internal static readonly DependencyProperty RulerMarginVisibilityProperty;
		static readonly DependencyPropertyKey RulerMarginVisibilityPropertyKey;
		#endregion RulerMarginVisibilityProperty

		#region VerticalSplitterVisibilityProperty

		internal static readonly DependencyProperty VerticalSplitterVisibilityProperty;

        #endregion VerticalSplitterVisibilityProperty

		#region VerticalMiniSplitterVisibilityProperty

		internal static readonly DependencyProperty VerticalMiniSplitterVisibilityProperty;

		#endregion VerticalMiniSplitterVisibilityProperty

		#endregion Internal Properties

		#endregion Properties

		#region Events

		#region ActiveDocumentViewChanged

		/// <summary>
		/// Raises the <see cref="ActiveDocumentViewChanged"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnActiveDocumentViewChanged(ActiveDocumentViewChangedEventArgs args)
		{
			EventHandler<ActiveDocumentViewChangedEventArgs> handler = this.ActiveDocumentViewChanged;
			if (handler != null)
				handler(this, args);
		}

		internal void RaiseActiveDocumentViewChanged(ActiveDocumentViewChangedEventArgs args)
		{
			this.OnActiveDocumentViewChanged(args);
		}

		/// <summary>
		/// Occurs when the active document view changes.
		/// </summary>
		public event EventHandler<ActiveDocumentViewChangedEventArgs> ActiveDocumentViewChanged;

		#endregion ActiveDocumentViewChanged

		#region ClipboardOperationExecuting

		/// <summary>
		/// Raises the <see cref="ClipboardOperationExecuting"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnClipboardOperationExecuting(ClipboardOperationExecutingEventArgs args)
		{
			EventHandler<ClipboardOperationExecutingEventArgs> handler = this.ClipboardOperationExecuting;
			if (handler != null)
				handler(this, args);
		}

		internal void RaiseClipboardOperationExecuting(ClipboardOperationExecutingEventArgs args)
		{
			this.OnClipboardOperationExecuting(args);
		}

		/// <summary>
		/// Occurs before a clipboard operation is executed.
		/// </summary>
		public event EventHandler<ClipboardOperationExecutingEventArgs> ClipboardOperationExecuting;

		#endregion ClipboardOperationExecuting

		#region ClipboardOperationExecuted

		/// <summary>
		/// Raises the <see cref="ClipboardOperationExecuted"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnClipboardOperationExecuted(ClipboardOperationExecutedEventArgs args)
		{
			EventHandler<ClipboardOperationExecutedEventArgs> handler = this.ClipboardOperationExecuted;
			if (handler != null)
				handler(this, args);
		}

		internal void RaiseClipboardOperationExecuted(ClipboardOperationExecutedEventArgs args)
		{
			this.OnClipboardOperationExecuted(args);
		}

		/// <summary>
		/// Occurs after a clipboard operation has been executed.
		/// </summary>
		public event EventHandler<ClipboardOperationExecutedEventArgs> ClipboardOperationExecuted;

		#endregion ClipboardOperationExecuted

		#region DocumentChanged

		/// <summary>
		/// Raises the <see cref="DocumentChanged"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnDocumentChanged(DocumentChangedEventArgs args)
		{
			EventHandler<DocumentChangedEventArgs> handler = this.DocumentChanged;
			if (handler != null)
				handler(this, args);
		}

		internal void RaiseDocumentChanged(DocumentChangedEventArgs args)
		{
			this.OnDocumentChanged(args);
		}

		/// <summary>
		/// Occurs when the <see cref="Document"/> changes.
		/// </summary>
		public event EventHandler<DocumentChangedEventArgs> DocumentChanged;

		#endregion DocumentChanged

		#region SelectionChanged

		/// <summary>
		/// Raises the <see cref="SelectionChanged"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnSelectionChanged(SyntaxEditorSelectionChangedEventArgs args)
		{
			EventHandler<SyntaxEditorSelectionChangedEventArgs> handler = this.SelectionChanged;
			if (handler != null)
				handler(this, args);
		}

		/// <summary>
		/// The caret is moved to the selection end first, so the document and SelectionChanged
		/// handlers both see the updated caret position.
		/// </summary>
		internal void RaiseSelectionChanged(SyntaxEditorSelectionChangedEventArgs args)
		{
			args.DocumentView.Caret.SetSnapshotPoint(args.DocumentView.SelectionManager.SelectionEnd.GetTextLocation(), false);

			// The document is told the caret position only when one is attached.
			if (this.Document != null)
				this.Document.OnEditorCaretPositionChanged(args.DocumentView.Caret.SnapshotPoint);

			this.OnSelectionChanged(args);
		}

		/// <summary>
		/// Occurs when the selection changes.
		/// </summary>
		public event EventHandler<SyntaxEditorSelectionChangedEventArgs> SelectionChanged;

		#endregion SelectionChanged

		#region SelectionDragging

		/// <summary>
		/// Raises the <see cref="SelectionDragging"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnSelectionDragging(SelectionDraggingEventArgs args)
		{
			EventHandler<SelectionDraggingEventArgs> handler = this.SelectionDragging;
			if (handler != null)
				handler(this, args);
		}

		internal void RaiseSelectionDragging(SelectionDraggingEventArgs args)
		{
			this.OnSelectionDragging(args);
		}

		/// <summary>
		/// Occurs when the selection is being dragged.
		/// </summary>
		public event EventHandler<SelectionDraggingEventArgs> SelectionDragging;

		#endregion SelectionDragging

		#region SelectionDropping

		/// <summary>
		/// Raises the <see cref="SelectionDropping"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnSelectionDropping(SelectionDroppingEventArgs args)
		{
			EventHandler<SelectionDroppingEventArgs> handler = this.SelectionDropping;
			if (handler != null)
				handler(this, args);
		}

		internal void RaiseSelectionDropping(SelectionDroppingEventArgs args)
		{
			this.OnSelectionDropping(args);
		}

		/// <summary>
		/// Occurs when a dragged selection is being dropped.
		/// </summary>
		public event EventHandler<SelectionDroppingEventArgs> SelectionDropping;

		#endregion SelectionDropping

		#region SplitStatusChanged

		/// <summary>
		/// Raises the <see cref="SplitStatusChanged"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnSplitStatusChanged(SplitStatusChangedEventArgs args)
		{
			EventHandler<SplitStatusChangedEventArgs> handler = this.SplitStatusChanged;
			if (handler != null)
				handler(this, args);
		}

		internal void RaiseSplitStatusChanged(SplitStatusChangedEventArgs args)
		{
			this.OnSplitStatusChanged(args);
		}

		/// <summary>
		/// Occurs when the <see cref="SplitStatus"/> changes.
		/// </summary>
		public event EventHandler<SplitStatusChangedEventArgs> SplitStatusChanged;

		#endregion SplitStatusChanged

		#region ViewLoaded

		/// <summary>
		/// Raises the <see cref="ViewLoaded"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnViewLoaded(ViewEventArgs args)
		{
			EventHandler<ViewEventArgs> handler = this.ViewLoaded;
			if (handler != null)
				handler(this, args);
		}

		/// <summary>
		/// Occurs when a view has been loaded.
		/// </summary>
		public event EventHandler<ViewEventArgs> ViewLoaded;

		#endregion ViewLoaded

		#region ViewUnloaded

		/// <summary>
		/// Raises the <see cref="ViewUnloaded"/> event.
		/// </summary>
		/// <param name="args">The event data.</param>
		protected virtual void OnViewUnloaded(ViewEventArgs args)
		{
			EventHandler<ViewEventArgs> handler = this.ViewUnloaded;
			if (handler != null)
				handler(this, args);
		}

		/// <summary>
		/// Occurs when a view has been unloaded.
		/// </summary>
		public event EventHandler<ViewEventArgs> ViewUnloaded;

		#endregion ViewUnloaded

		#endregion Events

		#endregion Public Members

        #region ICommandTarget Members

        /// <summary>
        /// SyntaxEditorCommand receives this editor as its parameter. Other commands receive null.
        /// </summary>
        object Infragistics.ICommandTarget.GetParameter(CommandSource source)
        {
            if (source.Command is SyntaxEditorCommand)
                return this;

            return null;            
        }

        /// <summary>
        /// When a command source carries a parameter, only the editor equal to that parameter
        /// accepts the command. Without one, any SyntaxEditorCommand is accepted.
        /// </summary>
        bool Infragistics.ICommandTarget.SupportsCommand(ICommand command)
        {
            // Return true only if the command is intended for this editor.
            CommandBase cBase = command as CommandBase;
            
            //Object that created this command was source of Execute and CanExecute
            if (cBase != null && cBase.CommandSource != null
                && cBase.CommandSource.Parameter != null)
                return cBase.CommandSource.Parameter == this;
                        
            return command is SyntaxEditorCommand;
        }

        #endregion       
    }
}
