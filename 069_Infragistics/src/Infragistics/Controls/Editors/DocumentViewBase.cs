using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;

namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// The base class for XamSyntaxEditor Views.
	/// </summary>
	public abstract class DocumentViewBase
	{
		#region Private Members

		private EditorDocumentViewPresenter _presenter;
		private VisibleLinesManager _visibleLinesManager;

		private int _firstVisibleLineNumber;
		private double _horizontalLineOffset;

		private ScrollManager _scrollManager;

		private Dictionary<object, SyntaxEditorAdornmentGeneratorBase> _adornmentGenerators;

		private bool _updatingFirstVisibleLineNumber;

		#endregion Private Members

		#region Constructor

		/// <summary>
		/// Creates a new instance of the DocumentViewBase class.
		/// </summary>
		internal DocumentViewBase(XamSyntaxEditor syntaxEditor)
		{
			CoreUtilities.ValidateNotNull(syntaxEditor, "XamSyntaxEditor");
			this.SyntaxEditor = syntaxEditor;
			_firstVisibleLineNumber = 0;
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Returns the most recent snapshot of the associated document, or null if the document does not exist.
		/// </summary>
		public TextDocumentSnapshot CurrentSnapshot
		{
			get { return this.Document.CurrentSnapshot; }
		}

		/// <summary>
		/// Returns the associated document.
		/// </summary>
		public TextDocument Document
		{
			get { return this.SyntaxEditor.Document; }
		}

		/// <summary>
		/// returns the line number of the first visible line of the view.
		/// </summary>
		public int FirstVisibleLineNumber
		{
			get { return _firstVisibleLineNumber; }
			set
			{
				// The flag makes this setter non-reentrant. If the scroll manager or the layer
				// refresh assigns FirstVisibleLineNumber again while it is being applied, that
				// nested assignment is dropped rather than recursing.
				if (false == _updatingFirstVisibleLineNumber)
				{
					_updatingFirstVisibleLineNumber = true;
					try
					{
						// Clamp into [0, LineCount - 1]. With 10 lines, 12 becomes 9 and -3
						// becomes 0.
						int lastValidIndex = value;
						int max = this.CurrentSnapshot.LineCount;
						if (lastValidIndex >= max)
							lastValidIndex = max - 1;
						else if (lastValidIndex < 0)
							lastValidIndex = 0;

						_firstVisibleLineNumber = lastValidIndex;
						// The clamped value is stored before notifying, so the scroll manager and
						// the adornment layers see the new first line.
						this.ScrollManager.OnFirstVisibleLineChanged();
						this.RefreshLayersLayout();
					}
					finally
					{
						_updatingFirstVisibleLineNumber = false;
					}
				}
			}
		}

		/// <summary>
		/// The horizontal scroll position of the view.
		/// </summary>
		public double HorizontalLineOffset
		{
			get { return _horizontalLineOffset; }
			set
			{
				// Clamp into [0, max horizontal scroll]. Negatives become 0 first, then anything
				// past the scroll limit is cut back.
				_horizontalLineOffset = value < 0 ? 0 : value;
				_horizontalLineOffset = Math.Min(ScrollManager.GetMaxHorizontalScroll(this), _horizontalLineOffset);
				this.ScrollManager.OnFirstVisibleLineChanged();
				// Horizontal scrolling shifts the whole text area through a render transform
				// instead of re-laying it out. An offset of 40 draws the text at X = -40.
				this.Presenter.TextArea.RenderTransform = new TranslateTransform() { X = (_horizontalLineOffset * -1), Y = 0 };
				this.RefreshLayersLayout();
			}
		}

		/// <summary>
		/// returns the line number of the last visible line of the view.
		/// </summary>
		public int LastVisibleLineNumber
		{
			get
			{
				var visibleLines = this.VisibleLines;
				return visibleLines[visibleLines.Count - 1].SnapshotLineInfo.LineIndex;
			}
		}

		/// <summary>
		/// Returns the syntax editor to which this view belongs.
		/// </summary>
		public XamSyntaxEditor SyntaxEditor { get; private set; }

		/// <summary>
		/// Returns the bounds of the view's TextArea region in coordinates
		/// relative to the associated XamSyntaxEditor.
		/// </summary>
		public Rect TextAreaBounds
		{
			get
			{
				var textArea = this.Presenter == null ? null : this.Presenter.TextArea;
				if (textArea == null)
					return new Rect(0, 0, 0, 0);

				var origin = textArea.TransformToVisual(this.SyntaxEditor).Transform(new Point(0, 0));

				// Add the HorizontalLineOffset to the location stored in the X property
				// of the origin because the RenderTransform applied to the TextArea
				// will have been taken into account when creating the transform to the XamSyntaxEditor
				// and subtracting it will give us a point one time too many to the left of what we
				// want, unless the HorizontalLineOffset is zero.
				if (this.HorizontalLineOffset != 0)
					origin = new Point(origin.X + this.HorizontalLineOffset, origin.Y);

				return new Rect(origin, new Size(textArea.ActualWidth, textArea.ActualHeight));
			}
		}

		/// <summary>
		/// returns a reference to the collection of visible lines.
		/// </summary>
		public DocumentViewLineCollection VisibleLines
		{
			get { return this.VisibleLinesManager.VisibleLines; }
		}

		#endregion Public Properties

		#region Internal Properties

		internal bool AreAllLinesInView
		{
			get
			{
				var doc = this.Document;
				if (doc == null)
					return true;

				var lines = this.VisibleLines;
				if (lines.Count < 1)
					return true;

				return (0 == lines[0].SnapshotLineInfo.LineIndex) && (lines.Count == doc.CurrentSnapshot.LineCount);
			}
		}

		internal DocumentViewLine FirstVisibleLine
		{
			get { return this.VisibleLines[0]; }
		}

		internal bool HasPresenter
		{
			get { return _presenter != null; }
		}

		internal bool IsFirstLineInView
		{
			get
			{
				if (this.Document == null)
					return true;

				var lines = this.VisibleLines;
				if (lines.Count < 1)
					return true;

				return 0 == lines[0].SnapshotLineInfo.LineIndex;
			}
		}

		internal bool IsLastLineInView
		{
			get
			{
				var doc = this.Document;
				if (doc == null)
					return true;

				var lines = this.VisibleLines;
				if (lines.Count < 1)
					return true;

				var lineCount = doc.CurrentSnapshot.LineCount;
				// The last line only needs to be partly visible here.
				return this.GetIsLineInView(lineCount - 1, false);
			}
		}

		internal DocumentViewLine LastVisibleLine
		{
			get
			{
				var lines = this.VisibleLines;
				return lines[lines.Count - 1];
			}
		}

		internal EditorDocumentViewPresenter Presenter
		{
			get
			{
				if (_presenter == null)
					_presenter = new EditorDocumentViewPresenter(this);

				return _presenter;
			}
		}

		internal ScrollManager ScrollManager
		{
			get
			{
				if (_scrollManager == null)
					_scrollManager = new ScrollManager(this);

				return _scrollManager;
			}
		}

		internal VisibleLinesManager VisibleLinesManager
		{
			get
			{
				if (_visibleLinesManager == null)
					_visibleLinesManager = new VisibleLinesManager(this);

				return _visibleLinesManager;
			}
		}

		#endregion Internal Properties

		#region Private Properties

		private Dictionary<object, SyntaxEditorAdornmentGeneratorBase> AdornmentGenerators
		{
			get
			{
				if (null == _adornmentGenerators)
					_adornmentGenerators = new Dictionary<object, SyntaxEditorAdornmentGeneratorBase>(5); // 5 is a reasonable initial capacity
				return _adornmentGenerators;
			}
		}

		#endregion Private Properties

		#region Public Methods

		/// <summary>
		/// Ensures that the specified line is visible.
		/// </summary>
		/// <param name="targetLineIndex">The zero-based index of the line that will be brought into view.</param>
		/// <param name="mustBeFullyInView">If true, ensure all of the line is visible, not just some of it.</param>
		public void BringLineIntoView(int targetLineIndex, bool mustBeFullyInView)
		{
			if (this.GetIsLineInView(targetLineIndex, mustBeFullyInView))
				return;

			if (targetLineIndex < this.FirstVisibleLineNumber)
			{
				this.FirstVisibleLineNumber = targetLineIndex;
			}
			else
			{
				int newFirstLine = Math.Max(0, targetLineIndex - this.VisibleLines.Count + 1);
				this.FirstVisibleLineNumber = newFirstLine;
			}

			// Visible lines are rebuilt on the next layout pass, so the full-view check runs once
			// from a handler that removes itself. If the line is still cut off, scroll one more
			// line. The exception is a line at least as tall as the text area, which can never fit
			// fully.
			EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
			layoutChanged = (sender, args) =>
				{
					if (false == this.GetIsLineFullyInView(targetLineIndex))
					{
						var viewLine = this.ViewLineFromLineIndex(targetLineIndex);
						if (viewLine == null || this.Presenter.TextArea.ActualHeight > viewLine.Bounds.Height)
							this.FirstVisibleLineNumber++;
					}
					this.LayoutChanged -= layoutChanged;
				};
			this.LayoutChanged += layoutChanged;
		}

		/// <summary>
		/// Returns true if the specified line is visible.
		/// </summary>
		/// <param name="targetLineIndex">The zero-based index of the line that will be questioned.</param>
		/// <param name="mustBeFullyInView">If true, check that the entire line is visible, not just part of it.</param>
		/// <returns>True if the line is visible, false otherwise.</returns>
		public bool GetIsLineInView(int targetLineIndex, bool mustBeFullyInView)
		{
			var visibleLines = this.VisibleLines;
			if (visibleLines.Count < 1)
				return false;

			// check if the specified line even is visible
			if (targetLineIndex < visibleLines[0].SnapshotLineInfo.LineIndex ||
				targetLineIndex > visibleLines[visibleLines.Count - 1].SnapshotLineInfo.LineIndex)
				return false;

			return (mustBeFullyInView == false || GetIsLineFullyInView(targetLineIndex));
		}

		/// <summary>
		/// Returns the height of the specified margin in pixels.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// The height of a horizontal margin is based on the size of its content
		/// whereas the height of a vertical margin is always the full height of its <see cref="TextArea"/>.
		/// </para>
		/// </remarks>
		/// <param name="marginLocation">Indicates where the margin is located.</param>
		/// <returns></returns>
		public double GetMarginAreaHeight(EditorDocumentViewMarginLocation marginLocation)
		{
			if (this.Presenter != null)
				return this.Presenter.GetMarginAreaHeight(marginLocation);
			return 0;
		}

		/// <summary>
		/// Returns the width of the specified margin in pixels.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// The width of a vertical margin is based on the size of its content
		/// whereas the width of a horizontal margin is always the full width of its <see cref="TextArea"/>.
		/// </para>
		/// </remarks>
		/// <param name="marginLocation">Indicates where the margin is located.</param>
		/// <returns></returns>
		public double GetMarginAreaWidth(EditorDocumentViewMarginLocation marginLocation)
		{
			if (this.Presenter != null)
				return this.Presenter.GetMarginAreaWidth(marginLocation);
			return 0;
		}

		/// <summary>
		/// Navigates the caret to the specified line number.
		/// </summary>
		/// <param name="lineNumber">The one-based line number to navigate to.</param>
		public void GoToLineNumber(int lineNumber)
		{
			this.GoToTextLocation(new TextLocation(lineNumber - 1, 0));
		}

		/// <summary>
		/// Navigates the caret to the specified offset.
		/// </summary>
		/// <param name="documentOffset">the offset within the document to go to.</param>
		public void GoToOffset(int documentOffset)
		{
			var snapshot = this.SyntaxEditor.Document.CurrentSnapshot;

			// Clamp into [0, Length - 1]. With a length of 100, offset 250 becomes 99.
			if (documentOffset < 0)
				documentOffset = 0;
			else if (documentOffset >= snapshot.Length)
				documentOffset = snapshot.Length - 1;

			this.GoToTextLocation(snapshot.LocationFromOffset(documentOffset));
		}

		/// <summary>
		/// Navigates the caret to the specified TextLocation.
		/// </summary>
		/// <param name="location">a TextLocation instance.</param>
		public void GoToTextLocation(TextLocation location)
		{
			var lineIndex = location.Line;
			if (lineIndex < 0)
			{
				lineIndex = 0;
			}
			else if (lineIndex >= this.SyntaxEditor.Document.CurrentSnapshot.LineCount)
				lineIndex = this.SyntaxEditor.Document.CurrentSnapshot.LineCount - 1;

			// The line is already fully visible, so only the caret moves and the scroll position
			// is kept.
			if (this.GetIsLineInView(lineIndex, true))
			{
				if (this is EditorDocumentView)
					((EditorDocumentView)this).Caret.SetSnapshotPoint(new TextLocation(lineIndex, location.Character), true);
				return;
			}

			var adjust = (int)this.Presenter.TextArea.ActualHeight / (int)this.VisibleLines.AverageVisibleLineHeight / 2;
			this.FirstVisibleLineNumber = Math.Max(0, lineIndex - adjust);

			// The caret move and horizontal scroll wait for the next layout pass, because the
			// visible lines for the new first line do not exist yet. The handler is one-shot and
			// removes itself. Only EditorDocumentView has a caret, so other views just scroll.
			if (this is EditorDocumentView)
			{
				EventHandler<DocumentViewLayoutChangedEventArgs> layoutChanged = null;
				layoutChanged = (sender, args) =>
					{
						((EditorDocumentView)this).Caret.SetSnapshotPoint(new TextLocation(lineIndex, location.Character), true);

						var viewLine = this.ViewLineFromLineIndex(lineIndex);
						// Padding keeps the caret about five character widths away from the edge
						// after a jump.
						if (viewLine != null)
							this.EnsureCharacterInView(viewLine, location.Character, PointTrackingMode.NoTrack, true);

						this.LayoutChanged -= layoutChanged;
					};
				this.LayoutChanged += layoutChanged;
			}
		}

		/// <summary>
		/// Returns a snapshot point for the specified point in screen coordinates
		/// </summary>
		/// <param name="pointInTextAreaCoordinates">A point in coordinates relative to the TextArea.</param>
		/// <returns>A snapshot point corresponding with the specified point(screen coordinates).</returns>
		public SnapshotPoint SnapshotPointFromScreenPoint(Point pointInTextAreaCoordinates)
		{
			// The lookup only yields null when no lines are visible, and then the start of the
			// document is used.
			var viewLine = this.ViewLineFromVerticalOffset(pointInTextAreaCoordinates.Y);
			if (viewLine == null)
				return SnapshotPoint.FromTextLocation(new TextLocation(0, 0), this.CurrentSnapshot);

			return SnapshotPoint.FromTextLocation(viewLine.TextLocationFromPoint(pointInTextAreaCoordinates), this.CurrentSnapshot);
		}

		/// <summary>
		/// Converts coordinates relative to the View's root to coordinates relative to the View's TextArea.
		/// </summary>
		/// <param name="point">The coordinates to convert relative to the View's root.</param>
		/// <returns>The converted coordinates relative to the View's TextArea.</returns>
		public Point TextAreaPointFromViewPoint(Point point)
		{
			return this.Presenter.TransformToVisual(this.Presenter.TextArea).Transform(point);
		}

		/// <summary>
		/// Returns a text location for the specified point in screen coordinates
		/// </summary>
		/// <param name="pointInTextAreaCoordinates">A point in coordinates relative to the TextArea.</param>
		/// <returns>A TextLocation corresponding with the specified point(screen coordinates).</returns>
		
		public TextLocation TextLocationFromScreenPoint(Point pointInTextAreaCoordinates)
		{
			var viewLine = this.ViewLineFromVerticalOffset(pointInTextAreaCoordinates.Y);
			if (viewLine == null)
				return new TextLocation(0, 0);

			return viewLine.TextLocationFromPoint(pointInTextAreaCoordinates);
		}

		/// <summary>
		/// Returns the visible line that contains the specified document line.
		/// </summary>
		/// <param name="lineIndex">The zero-based index of the line whose visible line is sought.</param>
		/// <returns>The visible line if the line is visible, null otherwise.</returns>
		public DocumentViewLine ViewLineFromLineIndex(int lineIndex)
		{
			// An index outside the document throws, while a valid line that is scrolled out of
			// view returns null.
			if (lineIndex < 0 || lineIndex >= this.CurrentSnapshot.LineCount)
				throw new ArgumentException(SyntaxEditorUtilities.GetString("LE_LineIndexOutOfRange"));

			if (false == this.GetIsLineInView(lineIndex, false))
				return null;

			foreach (var line in this.VisibleLines)
			{
				if (lineIndex == line.SnapshotLineInfo.LineIndex)
					return line;
			}

			return null;
		}

		/// <summary>
		/// Returns the visible line that occupies the specified vertical position relative to the top
		/// of the containing View.
		/// </summary>
		/// <param name="offset">The vertical position, in screen coordinates relative to the top of the containig View.</param>
		/// <returns></returns>
		public DocumentViewLine ViewLineFromVerticalOffset(double offset)
		{
			var count = this.VisibleLines.Count;
			if (count < 1)
				return null;

			// Negative offsets count as 0, so a point above the text maps to the first line. A
			// point below every line falls through to the last visible line.
			offset = Math.Max(offset, 0);

			foreach (var line in this.VisibleLines)
			{
				// Lines match on the half-open range [Top, Bottom), so a point on a shared border
				// belongs to the lower line.
				if (offset >= line.Bounds.Top)
				{
					if (offset < line.Bounds.Bottom)
						return line;
				}
			}

			return this.VisibleLines[count - 1];
		}

		/// <summary>
		/// Converts coordinates relative to the View's TextArea to coordinates relative to the View's root.
		/// </summary>
		/// <param name="pointInTextAreaCoordinates">The coordinates to convert relative to the View's TextArea.</param>
		/// <returns>The converted coordinates relative to the View's root.</returns>
		public Point ViewPointFromTextAreaPoint(Point pointInTextAreaCoordinates)
		{
			if (this.Presenter == null || this.Presenter.TextArea == null)
				return pointInTextAreaCoordinates;

			return this.Presenter.TextArea.TransformToVisual(this.Presenter).Transform(pointInTextAreaCoordinates);
		}

		#endregion Public Methods

		#region Internal/Protected Methods


		internal void ClearPresenter()
		{
			// Dropping the reference makes the next Presenter access build a new presenter.
			_presenter = null;
		}

		internal void CreateAdornmentGeneratorsIfNecessary()
		{
			// Only fill an empty dictionary, since adding a provider that is already a key would
			// throw.
			if (this.AdornmentGenerators.Count < 1)
				this.AddAdornmentGenerators();
		}

		internal void EnsureCharacterInView(DocumentViewLine viewLine, int characterIndex, PointTrackingMode pointTrackingMode)
		{
			this.EnsureCharacterInView(viewLine, characterIndex, pointTrackingMode, false);
		}

		internal void EnsureCharacterInView(DocumentViewLine viewLine, int characterIndex, PointTrackingMode pointTrackingMode, bool includePadding)
		{
			CoreUtilities.ValidateNotNull(viewLine, "viewLine");

			if (viewLine != null)
			{
				var xOffset = viewLine.GetXOffsetFromCharacterIndex(characterIndex);

				double pad = 0;

				double oldXOffset = this.HorizontalLineOffset;
				// Padding is five widths of "W" in the line's default appearance, so the character
				// does not sit flush against an edge. An 8 px "W" gives 40 px.
				if (includePadding)
				{
					double width = viewLine.DefaultAppearance.GetStringSize("W", true).Width;
					pad = width * 5;
				}

				// The character is left of the viewport. Scroll so it sits pad to the right of the
				// left edge; the setter turns a negative result into 0.
				if (xOffset < oldXOffset)
				{
					this.HorizontalLineOffset = xOffset - pad;
					return;
				}

				var viewportWidth = this.Presenter.TextArea.ActualWidth;
				// The character is at or past the right edge. Scroll so it sits pad inside it:
				// xOffset 900, viewport 600 and pad 40 give an offset of 340.
				if (((xOffset - oldXOffset) >= viewportWidth))
					this.HorizontalLineOffset = xOffset - viewportWidth + pad;
			}
		}

		internal void EnsureXOffsetInView(double xOffset)
		{
			var oldXOffset = this.HorizontalLineOffset;

			if (xOffset < oldXOffset)
				this.HorizontalLineOffset = xOffset;
			else
			{
				var viewportWidth = this.Presenter.TextArea.ActualWidth;
				if (((xOffset - oldXOffset) >= viewportWidth))
				{
					// Past the right edge, scroll so the offset lands one keyword-appearance "W"
					// width inside the edge.
					this.HorizontalLineOffset = xOffset - viewportWidth + 
						this.SyntaxEditor
						.ClassificationAppearanceMapResolved
						.GetAppearance(ClassificationType.Keyword).GetStringSize("W", true).Width;
				}
			}
		}

		internal int GetIndexOfNearestVisibleLine(int referenceLineIndex)
		{
			// Starts at Int32.MaxValue distance and LineIndex -1, which is what comes back when no
			// lines are visible. The strict comparison keeps the lower line on ties.
			var nearestVisibleLine = new { DistanceFromReferenceLine = Int32.MaxValue, LineIndex = -1 };

			var visibleLines = this.VisibleLines;
			var count = visibleLines.Count;
			for (int i = 0; i < count; i++)
			{
				var visibleLineIndex = visibleLines[i].SnapshotLineInfo.LineIndex;
				var currentDistance = Math.Abs(referenceLineIndex - visibleLineIndex);
				if (currentDistance < nearestVisibleLine.DistanceFromReferenceLine)
					nearestVisibleLine = new { DistanceFromReferenceLine = currentDistance, LineIndex = visibleLineIndex };

			}

			return nearestVisibleLine.LineIndex;
		}

		internal bool GetIsLineFullyInView(int targetLineIndex)
		{
			var visibleLines = this.VisibleLines;

			// get the index of the leftmost visible line within the viewport
			var firstVisibleLineIndex = visibleLines[0].SnapshotLineInfo.LineIndex;

			// get the targeted line's distance from that first visible line
			var visibleLineIndex = targetLineIndex - firstVisibleLineIndex;

			// make sure that distance is valid, clamping it if necessary
			visibleLineIndex = Math.Max(0, Math.Min(visibleLines.Count - 1, visibleLineIndex));

			// if the targeted line's bottom is at or above the bottom of the visible area, it is in full view
			return visibleLines[visibleLineIndex].Bounds.Bottom - 2.0F <= visibleLines.HeightOfVisibleLineArea;
		}

		/// <summary>
		/// Returns the closest valid line number.
		/// </summary>
		/// <remarks>
		/// <para class="body">
		/// Line numbers must be zero or greater and less than or equal to the 
		/// number of document lines. As such, this method can be used to
		/// identify an actual line number in cases where the actual number
		/// is not known, but applications logic has determined that it is
		/// somewhere in the range of lines and errs on the side of guess
		/// negative or too high.
		/// </para>
		/// </remarks>
		/// <param name="lineIndex">Line number</param>
		/// <returns>Actual line number</returns>
		internal int GetNormalizedLineIndex(int lineIndex)
		{
			var doc = this.SyntaxEditor.Document;
			// A missing document or a negative index gives 0, and an index past the end gives the
			// last line.
			if (doc == null || lineIndex < 0)
				return 0;
			if (lineIndex >= doc.CurrentSnapshot.LineCount)
				return doc.CurrentSnapshot.LineCount - 1;

			return lineIndex;
		}

		/// <summary>
		/// Initializes this instance with values copied from the specified view.
		/// </summary>
		/// <param name="view">the view to copy from.</param>
		internal void InitializeFrom(DocumentViewBase view)
		{
			// Only the first visible line is copied; horizontal offset and generators are not.
			this.FirstVisibleLineNumber = view.FirstVisibleLineNumber;
		}

		internal void OnTextAreaInitialized()
		{
			foreach (var generator in this.AdornmentGenerators.Values)
				generator.OnTextAreaInitialized();
		}

		internal void ProcessTemplateChange()
		{
			this.UnloadAdornmentGenerators();
		}

		internal void RecreateAdornmentGenerators()
		{
			if (this.AdornmentGenerators.Count == 0)
				return;

			// Keys are copied before Clear because the dictionary is emptied and refilled. Each
			// provider key then gets a freshly created generator after all the old generators are
			// unloaded.
			var keys = new List<object>(this.AdornmentGenerators.Count);
			foreach (var key in this.AdornmentGenerators.Keys)
				keys.Add(key);

			foreach (var generator in this.AdornmentGenerators.Values)
				generator.OnUnloaded();

			this.AdornmentGenerators.Clear();
			foreach (var key in keys)
				this.AdornmentGenerators.Add(key, ((AdornmentGeneratorProvider)key).CreateAdornmentGenerator(this));

			keys.Clear();

			// Force a visible-line rebuild and invalidate all layers, so the new generators draw
			// on the next layout pass.
			this.VisibleLinesManager.ForceVisibleLinesRebuildOnNextLayoutPass();
			this.RefreshLayersLayout();
		}

		#endregion Internal/Protected Methods

		#region Virtual Methods

		protected internal virtual void OnAmbientPropertyChanged()
		{
			this.RefreshAdornmentGenerators();
			this.VisibleLinesManager.ForceVisibleLinesRebuildOnNextLayoutPass();
			this.Presenter.InvalidateMeasure();
			this.RefreshLayersLayout();
		}

		protected internal virtual void OnDocumentChanged(TextDocument oldDocument, TextDocument newDocument)
		{
			// Generators are rebuilt for the new document's language. The first line and
			// longest-line width are reset so the old document's scroll range does not carry over.
			this.CreateAdornmentGenerators();
			this.FirstVisibleLineNumber = 0;
			this.VisibleLines.WidthOfLongestLine = 0;
			this.VisibleLinesManager.ResetLongestLinesCache();
		}

		protected internal virtual void OnDocumentTextChanged(object sender, TextChangedEventArgs e)
		{
		}

		protected internal virtual void OnDocumentTextChanging(object sender, TextChangingEventArgs e)
		{
		}

		protected internal virtual void OnDocumentTextLoaded()
		{
			this.FirstVisibleLineNumber = 0;
			this.VisibleLines.WidthOfLongestLine = 0;
			this.VisibleLinesManager.ResetLongestLinesCache();
		}

		protected internal virtual void OnLanguageChanged()
		{
			this.CreateAdornmentGenerators();
		}

		protected internal virtual void OnLoaded()
		{
			if (this.SyntaxEditor != null)
				this.SyntaxEditor.Dispatcher.BeginInvoke((Action)(() => this.CreateAdornmentGenerators()));
		}

		protected internal virtual void OnServiceAdded(object service)
		{
			Type type = service.GetType();
			// Only AdornmentGeneratorProvider services get a generator, and a service already
			// present is not added twice. The rebuild and refresh run either way.
			if (typeof(AdornmentGeneratorProvider).IsAssignableFrom(type) &&
				false == this.AdornmentGenerators.ContainsKey(service))
			{
				this.AdornmentGenerators.Add(service, ((AdornmentGeneratorProvider)service).CreateAdornmentGenerator(this));
			}

			this.VisibleLinesManager.ForceVisibleLinesRebuildOnNextLayoutPass();
			this.RefreshLayersLayout();
		}

		protected internal virtual void OnServiceRemoved(object service)
		{
			if (this.AdornmentGenerators.ContainsKey(service))
			{
				// Unload before removing, so the generator is told it is going away while it is
				// still registered.
				AdornmentGenerators[service].OnUnloaded();
				this.AdornmentGenerators.Remove(service);
			}

			this.VisibleLinesManager.ForceVisibleLinesRebuildOnNextLayoutPass();
			this.RefreshLayersLayout();
		}

		protected internal virtual void OnUnloaded()
		{
			this.UnloadAdornmentGenerators();
		}

		protected internal void RefreshLayerLayout(AdornmentLayerInfo layerInfo)
		{
			CoreUtilities.ValidateNotNull(layerInfo, "layerInfo");

			if (this.Presenter != null && this.Presenter.TextArea != null)
				this.Presenter.TextArea.AdornmentLayersManager.InvalidateLayer(layerInfo);
		}

		protected internal void RefreshLayersLayout()
		{
			if (this.Presenter != null && this.Presenter.TextArea != null)
				this.Presenter.TextArea.AdornmentLayersManager.InvalidateAllLayers();
		}

		#endregion Virtual Methods

		#region Private Methods

		private void AddAdornmentGenerators()
		{
			if (this.SyntaxEditor != null && this.SyntaxEditor.Document != null && this.SyntaxEditor.Document.Language != null)
			{
				var servicesManager = this.SyntaxEditor.Document.Language.ServicesManager;
				if (servicesManager != null)
				{
					foreach (var service in servicesManager.GetRegisteredServices())
					{
						Type type = service.GetType();
						if (typeof(AdornmentGeneratorProvider).IsAssignableFrom(type))
							AdornmentGenerators.Add(service, ((AdornmentGeneratorProvider)service).CreateAdornmentGenerator(this));
					}
				}
			}
		}

		private void CreateAdornmentGenerators()
		{
			// Unload first: AddAdornmentGenerators uses Dictionary.Add, which throws on a key that
			// is already present, so the dictionary must be empty.
			this.UnloadAdornmentGenerators();
			this.AddAdornmentGenerators();
		}

		private void RefreshAdornmentGenerators()
		{
			foreach (var generator in this.AdornmentGenerators.Values)
				generator.OnRefreshAdornments();
		}

		private void UnloadAdornmentGenerators()
		{
			foreach (var generator in this.AdornmentGenerators.Values)
				generator.OnUnloaded();
			this.AdornmentGenerators.Clear();
		}

		#endregion Private Methods

		#region Layout Change Notification

		/// <summary>
		/// Occurs when the view's layout has been updated.
		/// </summary>
		public event EventHandler<DocumentViewLayoutChangedEventArgs> LayoutChanged;

		#region OnLayoutChanged

		/// <summary>
		/// Called when the view's layout has changed.
		/// </summary>
		/// <param name="args">Provides information about the event.</param>
		protected virtual void OnLayoutChanged(DocumentViewLayoutChangedEventArgs args)
		{
			// Copy to a local so the invocation is unaffected if subscribers detach, as the
			// one-shot layout handlers above do.
			var handler = LayoutChanged;
			if (handler != null)
				handler(this, args);
		}
		#endregion //OnLayoutChanged

		#region RaiseLayoutChanged

		internal void RaiseLayoutChanged(DocumentViewLayoutChangedEventArgs args)
		{
			this.OnLayoutChanged(args);
		}

		#endregion //RaiseLayoutChanged	

		#endregion //Layout Change Notification
	}
}
