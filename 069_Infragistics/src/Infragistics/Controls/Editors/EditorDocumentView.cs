using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// Provides a view into the contents of the document.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// The EditorDocumentView class is the primary view for the XamSyntaxEditor.
	/// An instance of the EditorDocumentView is used to present the content of a 
	/// <see cref="TextDocument"/> as configured by a <see cref="DocumentLanguage"/>. 
	/// In addition to text formatting, the EditorDocumentView also provides for the
	/// presentation of adornments that relate to the documents token structure in
	/// a number of ways. Errors identified within the text are provided red squiggle
	/// underlining by default and can be configured to be represented as a color 
	/// highlight. Breakpoints can be presented an overlay next to the text or with
	/// an overlay (or both).
	/// </para>
	/// <para class="body">
	/// The EditorDocumentView provides access to most areas of its functionality
	/// proving access to a <see cref="SelectionManager"/> that provides 
	/// information about the current selection and service for selecting and
	/// updating the selected text(see modifying section). The EditorDocumentView
	/// provides access to its <see cref="Caret"/> via that object's <see cref="EditorDocumentView.Caret"/> 
	/// property. The caret service provides more precise control over point tracking
	/// and the inserting of text at the cursor location.
	/// </para>
	/// <para class="body">
	/// There are a number of other "managers" available within the EditorDocumentView
	/// that allow for programmatic control. These managers include the selection
	/// manager, visible line manager, scroll manager, and margins. Many of the
	/// Visual Studio' like commands are available for both the XamSyntaxEditor and 
	/// its EditorDocumentView. 
	/// </para>
	/// <para class="body">
	/// The EditorDocumentView provides for the setting of its configuration via a
	/// <see cref="EditorDocumentViewLocation"/>.
	/// </para>
	/// </remarks>
	/// <seealso cref="XamSyntaxEditor"/>
	public class EditorDocumentView : DocumentViewBase
	{
		#region Private Members

		private EditorDocumentViewLocation _location;

		private Caret _caret;

		private ViewMouseHandler _mouseHandler;
		private ViewKeyboardHandler _keyboardHandler;
		private ViewSelectionManager _selectionManager;

		private List<MarginBase> _builtInMargins;

		private bool _verifyLineWithCaretIsFullyInViewAfterNextLayout;
		private bool _verifyCaretIsInViewAfterNextLayout;
		private bool _makeCaretPositionPreferredAfterNextLayout;

		private Infragistics.Windows.Ime.ImeEditorHelperState _imeEditorHelperState;

		#endregion Private Members

		#region Constructor

		internal EditorDocumentView(XamSyntaxEditor syntaxEditor)
			: base(syntaxEditor)
		{
		}

		#endregion Constructor

		#region Overrides

		/// <summary>
		/// Called after a property is updated on the shared toolkit.
		/// </summary>
		/// <remarks>See the <see cref="XamSyntaxEditor.ClassificationAppearanceMapLocal"/> or <see cref="XamSyntaxEditor.DefaultAppearance"/> property for an example.</remarks>
		protected internal override void OnAmbientPropertyChanged()
		{
			base.OnAmbientPropertyChanged();
			this.Caret.OnAmbientPropertyChanged();
		}

		/// <summary>
		/// Called after a document has been initialized. 
		/// </summary>
		/// <param name="oldDocument">the previous document.</param>
		/// <param name="newDocument">the new document.</param>
		protected internal override void OnDocumentChanged(TextDocument oldDocument, TextDocument newDocument)
		{
			// The caret is reset and the selection collapsed onto it before the base resets
			// scrolling and generators.
			this.Caret.InitializeLocation();
			this.SelectionManager.UpdateSelectionWithCaretLocation();

			base.OnDocumentChanged(oldDocument, newDocument);
		}

		/// <summary>
		/// Called after document text has been changed. 
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">The event args.</param>		
		protected internal override void OnDocumentTextChanged(object sender, Documents.TextChangedEventArgs e)
		{
			base.OnDocumentTextChanged(sender, e);

			bool isLineIndentingSignal = false;
			switch (e.Source)
			{
				case TextChangeSource.Indentation:
				case TextChangeSource.Outdent:
					// The signal is set when the change source and the undo unit agree: an
					// Indentation source with an indent unit, or an Outdent source with an
					// outdent unit.
					var undoItem = this.Document.UndoManager.CurrentHistoryItem;
					var indentOutdentUnit = undoItem != null ? undoItem.Unit as IndentOutdentUndoUnit : null;
					if (indentOutdentUnit != null)
					{
						// Indentation/Outdent text change source is also used for formatting. We need to
						// determine if this was really indent/outdent operation or a document reformat.
						if (e.Source == TextChangeSource.Indentation)
							isLineIndentingSignal = indentOutdentUnit.IsIndentOperation == true;
						else
							isLineIndentingSignal = indentOutdentUnit.IsIndentOperation == false;
					}
					break;
			}

			// The flag is raised only around translating the selection endpoints, and the finally
			// clears it even if translation throws.
			if (isLineIndentingSignal)
				this.IsLineIndentingInProgress = true;
			try
			{
				this.SelectionManager.TranslateStartEndPointsToCurrentSnapshot();
			}
			finally
			{
				if (isLineIndentingSignal)
					this.IsLineIndentingInProgress = false;
			}

			// Layers refresh and selection events are raised only after the endpoints are mapped
			// to the new snapshot.
			this.RefreshLayersLayout();
			this.SelectionManager.RaiseSelectionChangedEvents();
		}

		/// <summary>
		/// Called when document text has changed. 
		/// </summary>
		/// <param name="sender">Event sender, same as the associated <see cref="TextDocument"/>.</param>
		/// <param name="e">the event args.</param>		
		protected internal override void OnDocumentTextChanging(object sender, Documents.TextChangingEventArgs e)
		{
			base.OnDocumentTextChanging(sender, e);
		}

		/// <summary>
		/// Called after a document has been initialized. 
		/// </summary>
		protected internal override void OnDocumentTextLoaded()
		{
			this.Caret.InitializeLocation();
			this.SelectionManager.UpdateSelectionWithCaretLocation();

			base.OnDocumentTextLoaded();
		}

		/// <summary>
		/// Called after the view's layout has been updated.
		/// </summary>
		/// <param name="args">Provides information about the change.</param>
		protected override void OnLayoutChanged(DocumentViewLayoutChangedEventArgs args)
		{
			base.OnLayoutChanged(args);

			if (_makeCaretPositionPreferredAfterNextLayout)
			{
				_makeCaretPositionPreferredAfterNextLayout = false;
				// The caret's current character becomes its preferred position once, after the
				// next layout.
				this.Caret.PreferredCharacterPosition = this.Caret.TextLocation.Character;
			}

			// Make the caret location valid for the current snapshot before it is used to index
			// lines.
			var caretLocation = SyntaxEditorUtilities.EnsureTextLocationIsValid(this.CurrentSnapshot, this.Caret.TextLocation);

			// The line check takes precedence. If both flags are set, the caret flag stays set and
			// is handled on a later pass.
			if (_verifyLineWithCaretIsFullyInViewAfterNextLayout)
			{
				{
					// Flags are cleared before acting, so each request applies to exactly one
					// layout pass, even when acting sets another flag.
					_verifyLineWithCaretIsFullyInViewAfterNextLayout = false;

					// The caret line is not fully visible. Scroll it into view, then request the
					// horizontal check for the following layout, since the line is not laid out
					// yet, and refresh all views.
					if (false == this.GetIsLineInView(caretLocation.Line, true))
					{
						this.BringLineIntoView(caretLocation.Line, true);
						this.VerifyCaretIsInViewAfterNextLayout();
						this.SyntaxEditor.RefreshAllViews();
					}
					else
					{
						var viewLine = this.ViewLineFromLineIndex(caretLocation.Line);
						// The line is visible but the caret's character is scrolled off
						// horizontally, so defer the horizontal check to the next layout.
						if (viewLine != null && false == viewLine.IsCharacterInView(caretLocation.Character))
						{
							this.VerifyCaretIsInViewAfterNextLayout();
							this.SyntaxEditor.RefreshAllViews();
						}
					}
				}
			}
			else if (_verifyCaretIsInViewAfterNextLayout)
			{
				_verifyCaretIsInViewAfterNextLayout = false;

				var viewLine = this.ViewLineFromLineIndex(caretLocation.Line);
				if (viewLine != null)
					this.EnsureCharacterInView(viewLine, caretLocation.Character, Infragistics.Documents.PointTrackingMode.NoTrack, true);
			}
		}

		/// <summary>
		/// Called before the unloading of the view. 
		/// </summary>
		protected internal override void OnUnloaded()
		{
			base.OnUnloaded();

			if (this.Presenter != null)
				this.Presenter.OnUnloaded();
		}

		#endregion Overrides

		#region Public Properties

		/// <summary>
		/// Returns true if the view is active(has focus).
		/// </summary>
		public bool IsActive { get { return this.SyntaxEditor.ActiveDocumentView == this; } }

		/// <summary>
		/// Returns an object responsible for managing the view's text selection.
		/// </summary>
		public ViewSelectionManager SelectionManager
		{
			get
			{
				if (_selectionManager == null)
					_selectionManager = new ViewSelectionManager(this);
				return _selectionManager;
			}
		}

		internal int SelectionLength
		{
			get
			{
				// Returns 0 without creating the selection manager.
				if (_selectionManager == null)
					return 0;

				return _selectionManager.SelectionLength;
			}
		}

		/// <summary>
		/// Gets/sets the view's configuration properties.
		/// </summary>
		/// <remarks>
		/// <para class="note">
		/// <b>Note:</b> This property doesn't have any effect outside of the 
		/// <see cref="XamSyntaxEditor"/>.
		/// </para>
		/// </remarks>
		public EditorDocumentViewLocation ViewLocation
		{
			get { return _location; }
			internal set { _location = value; }
		}

		#endregion Public Properties

		#region Internal Properties

		internal List<MarginBase> BuiltInMargins
		{
			get
			{
				if (_builtInMargins == null)
				{
					_builtInMargins = new List<MarginBase>(3);
					_builtInMargins.Add(new LineNumberMargin());
					_builtInMargins.Add(new RulerMargin());
				}

				return _builtInMargins;
			}
		}

		internal Caret Caret
		{
			get
			{
				if (_caret == null)
					_caret = new Caret(this);

				return _caret;
			}
		}

		internal Infragistics.Windows.Ime.ImeEditorHelperState ImeEditorHelperState
		{
			get
			{
				if (null == _imeEditorHelperState) 
				{
					_imeEditorHelperState = new Infragistics.Windows.Ime.ImeEditorHelperState();
				}
				return _imeEditorHelperState;
			}
		}

		internal bool IsLineIndentingInProgress { get; set; }

		internal ViewKeyboardHandler KeyboardHandler
		{
			get
			{
				if (_keyboardHandler == null)
					_keyboardHandler = new ViewKeyboardHandler(this);

				return _keyboardHandler;
			}
		}

		internal ViewMouseHandler MouseHandler
		{
			get
			{
				if (_mouseHandler == null)
					_mouseHandler = new ViewMouseHandler(this);

				return _mouseHandler;
			}
		}

		#endregion Internal Properties

		#region Public Methods

		/// <summary>
		/// Activates the current view.
		/// </summary>
		public void Activate()
		{
			// Assign only when this view is not already active, so activating the active view does
			// nothing.
			if (this.SyntaxEditor.ActiveDocumentView != this)
				this.SyntaxEditor.ActiveDocumentView = this;
		}

		#endregion Public Methods

		#region Internal Methods

		internal void ForceImeCompositionEnd()
		{
			if (this.Presenter != null)
				this.Presenter.ForceImeCompositionEnd();
		}

		internal void MakeCaretPositionPreferredAfterNextLayout()
		{
			_makeCaretPositionPreferredAfterNextLayout = true;
		}

		internal void OnDocumentReadOnlyStatusChange()
		{
			if (this.Presenter != null)
				this.Presenter.OnDocumentReadOnlyStatusChange();
		}



		internal void OnImeStateChanged()
		{
			if (this.Presenter != null)
				this.Presenter.OnImeStateChanged();
			
		}

		internal void VerifyCaretIsInViewAfterNextLayout()
		{
			_verifyCaretIsInViewAfterNextLayout = true;
		}

		internal void VerifyLineWithCaretIsFullyInViewAfterNextLayout()
		{
			_verifyLineWithCaretIsFullyInViewAfterNextLayout = true;
		}

		#endregion Internal Methods

		#region Events

		#region Activated

		/// <summary>
		/// Occurs when this document view has been activated.
		/// </summary>
		public event EventHandler<EventArgs> Activated;

		#region OnActivated

		/// <summary>
		/// Called when this <see cref="EditorDocumentView"/> has been activated.
		/// </summary>
		protected internal virtual void OnActivated()
		{
			// This view's caret becomes the editor's caret before Activated subscribers run.
			this.SyntaxEditor.Caret = this.Caret;

			var handler = this.Activated;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion OnActivated

		#endregion Activated

		#region Deactivated

		/// <summary>
		/// Occurs when this document view has been deactivated.
		/// </summary>
		public event EventHandler<EventArgs> Deactivated;

		#region OnDeactivated

		/// <summary>
		/// Called when this <see cref="EditorDocumentView"/> has been deactivated.
		/// </summary>
		protected internal virtual void OnDeactivated()
		{
			var handler = this.Deactivated;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion OnDeactivated

		#endregion Deactivated

		#region SelectionChanged

		/// <summary>
		/// Occurs when the document view's selection has been changed.
		/// </summary>
		public event EventHandler<SyntaxEditorSelectionChangedEventArgs> SelectionChanged;

		#region OnSelectionChanged

		/// <summary>
		/// Called when the view's selection has changed.
		/// </summary>
		/// <param name="args">Provides information about the change.</param>
		protected virtual void OnSelectionChanged(SyntaxEditorSelectionChangedEventArgs args)
		{
			var handler = this.SelectionChanged;
			if (handler != null)
				handler(this, args);
			// Caret extents are updated after the SelectionChanged handlers have run.
			this.Caret.UpdateExtents();
		}

		#endregion //OnSelectionChanged
	
		#region RaiseSelectionChanged

		internal void RaiseSelectionChanged(SyntaxEditorSelectionChangedEventArgs args)
		{
			this.OnSelectionChanged(args);
		}

		#endregion //RaiseSelectionChanged	

		#endregion SelectionChanged

		#endregion Events
	}
}
