/*
 * Turns one laid-out line of a rich text document into visuals. Pieces of line content are merged
 * into runs of identical formatting. The runs are drawn as background fills, search-match
 * highlights and text into one line visual, while underline and strikethrough segments go to the
 * host's layout provider and images become separate child elements of the host. The same object
 * answers geometry questions about the line, converting between layout, text-area and
 * document-offset coordinates through the layout block, the line and the document view. Runs,
 * image elements and cached offsets live in the instance and are reset when it is reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infragistics.Controls.Editors.Primitives;
using Infragistics.Documents.RichText;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;



namespace Infragistics.Controls.Editors
{
	/// <summary>
	/// Expected call order: construct, or call SetupForReuse on a recycled instance; call
	/// AddLineContent for each content piece from left to right; then call FinalizeContent.
	/// Dispose, or the next SetupForReuse, removes the image elements, and Dispose also detaches
	/// the line visual from the host.
	/// </summary>
	internal class LineElementProxy
	{
		#region Member Variables

		// Tthe corresponding DocumentViewLineVisual for this LineElement
		DocumentViewLineVisual _element;

		[ThreadStatic] static WeakReference s_textDecorationsCache;

        /// <summary>
        /// Merged runs in left-to-right order. LineContents creates the list on first use, and
        /// SetupForReuse clears it rather than replacing it.
        /// </summary>
        List<LineContentProxy> _lineContents;

        internal List<System.Windows.Shapes.Line> _underlineAndStrikethroughElements;

        /// <summary>
        /// Maps each image layout node to the outer container that was added to the host, so
        /// CleanupImageElements can remove exactly those containers later.
        /// </summary>
        Dictionary<ImageLayoutNode, ImageContainer> _imageElementMap;

        /// <summary>
        /// One binder per image container. Each is disposed and the list cleared in
        /// CleanupImageElements.
        /// </summary>
        List<ImageLayoutNodeBinder> _imageLayoutNodeBinders;

        /// <summary>
        /// Filled lazily by SmallestContentItemOffsetY. Null means not computed yet, and
        /// SetupForReuse sets it back to null.
        /// </summary>
        double? _smallestContentItemOffsetY;

        /// <summary>
        /// Snapshot of TextAreaOffsetY taken on the first read of TextAreaOffsetYAtGenerationTime.
        /// ResetCachedValues clears it.
        /// </summary>
        private double? _textAreaOffsetYAtGenerationTime;
		#endregion //Member Variables

		#region Constructor

		internal LineElementProxy(ILayoutBlock layoutBlock, IRichTextLine richTextLine, Shading layoutBlockResolvedShading, RichDocumentView documentView, IContentElementHost contentElementHost)
		{
            // Four of the five arguments are checked here; the content element host is stored as
            // it is passed.
            CoreUtilities.ValidateNotNull(layoutBlock, "layoutBlock");
            CoreUtilities.ValidateNotNull(richTextLine, "richTextLine");
            CoreUtilities.ValidateNotNull(layoutBlockResolvedShading, "layoutBlockResolvedShading");
			CoreUtilities.ValidateNotNull(documentView, "documentView");

			this.LayoutBlock = layoutBlock;
			this.RichTextLine = richTextLine;
			this.LayoutBlockResolvedShading = layoutBlockResolvedShading;
			this.DocumentView = documentView;
			// The editor is taken from the view and is used later for the hidden-symbol display
			// mode and for find-highlight matches.
			this.RichTextEditor = documentView.RichTextEditor;
            this.ContentElementHost = contentElementHost;

			// Creates the line visual that FinalizeContent draws into and that Dispose removes
			// from the host.
			this.Init();
		}

		#endregion //Constructor

		#region Methods

        #region Internal Methods

        #region AddLineContent

        /// <summary>
        /// Merges runs. If the last stored run accepts the new piece, IsCompatibleWith has already
        /// appended its text and widths in place and nothing new is stored; otherwise the piece
        /// starts a new run. Example: pieces with text Hel and lo share formatting, and the first
        /// ends exactly where the second starts, so they end up as one run whose text is Hello.
        /// </summary>
        internal void AddLineContent(RichTextLineContent lineContent)
        {
            // The first piece of a line always starts a run, because there is nothing to merge it
            // into.
            int lineContentsCount = this.LineContents.Count;
            if (lineContentsCount == 0)
            {
                this.LineContents.Add(new LineContentProxy(lineContent));
                return;
            }

            // IsCompatibleWith is not a pure test. A true result means the piece has already been
            // merged into the last run, so adding it here as well would duplicate it.
            if (false == this.LineContents[lineContentsCount - 1].IsCompatibleWith(lineContent))
            {
                this.LineContents.Add(new LineContentProxy(lineContent));
            }
        }

        #endregion AddLineContent

        #region Dispose

        internal void Dispose(IContentElementHost contentElementHost)
        {
            // Images are removed first, while their containers are still mapped; then the line
            // visual itself is removed from the given host.
            this.CleanupImageElements(contentElementHost);
            contentElementHost.RemoveChild(this.Element);
        }

        #endregion Dispose

        #region FinalizeContent

        /// <summary>
        /// Draws the line in layers: background fills, then search highlights over them, then text.
        /// Each later layer is painted on top of the earlier ones. Decoration segments are queued
        /// during the text pass. Images are not drawn into the visual; they are added to the host
        /// as elements only after the drawing context is closed.
        /// </summary>
        internal void FinalizeContent()
        {
            List<LineContentProxy> lineContents = this.LineContents;
            // Collects the image runs during the text pass; ProcessImageContent turns them into
            // elements at the end.
            List<LineContentProxy> lineImageContents = new List<LineContentProxy>(2);
            IContentElementHost contentElementHost = this.ContentElementHost;
            // Every drawing step below writes into this one context until Close.
            DrawingContext drawingContext = this.LineVisual.RenderOpen();

            int lineContentsCount = lineContents.Count;
            for (int i = 0; i < lineContentsCount; i++)
            {
                var currentLineContent = lineContents[i];
                System.Windows.Media.Brush brush = null;
                // Line breaks and paragraph marks never get a highlight fill, only shading.
                if (!currentLineContent.IsNewLineOrParagraphMark)
                {
                    brush = XamRichTextEditor.GetBrushFromHighlightColor(currentLineContent.HighlightColor);
                }
                // The highlight color wins over shading; shading is used only when there is no
                // highlight brush.
                if (brush == null)
                {
                    brush = XamRichTextEditor.GetBrushFromShading(currentLineContent.Shading, this.DocumentView.Document, AutomaticColorUsageType.Background);
                }
                if (brush != null)
                {
                    // The fill spans the run's ContentWidth, which stops at its last character, so
                    // trailing spaces stay unfilled. It covers the line's full content height from
                    // the top of the line.
                    drawingContext.DrawRectangle(
                        brush,
                        null,
                        new Rect(currentLineContent.OffsetX, 0, currentLineContent.ContentWidth, this.ContentHeight));

                }
            }

            // Drawn after all fills, so match highlights sit above the highlight and shading
            // backgrounds but below the text.
            this.ProcessSearchHighlights(contentElementHost, drawingContext);

            for (int i = 0; i < lineContentsCount; i++)
            {
                var currentLineContent = lineContents[i];
                // Image runs produce no text here; they become elements after Close.
                if (currentLineContent.IsImage)
                {
                    lineImageContents.Add(currentLineContent);
                }

                if (false == currentLineContent.IsImage)
                {
                    // The position is the run's offset within the line, because the visual covers
                    // exactly one line.
                    FormattedText formattedText = GetFormattedTextHelper(lineContents, i, currentLineContent);
                    drawingContext.DrawText(
                        formattedText,
                        new Point(currentLineContent.OffsetX, currentLineContent.OffsetY));
                    
                }

                // Runs for every content item, images included. The segments are not drawn into
                // this visual; they are queued on the host's layout provider.
                this.AddUnderlineAndStrikeThroughElements(lineContents, i, contentElementHost, currentLineContent);

            }

            // The visual's drawing ends here, before any image element is created.
            drawingContext.Close();

            // Image containers are added to the host as separate elements, outside the line
            // visual.
            ProcessImageContent(contentElementHost, lineImageContents);
        }

        #endregion FinalizeContent

        #region GetDoesLineContainDocumentOffset

        /// <summary>
        /// Inclusive at both ends. The start is asked for with list numbers included, the end with
        /// the default flags. Example: a start of 100 and an end of 140 accept 100 and 140 but
        /// reject 141.
        /// </summary>
        internal bool GetDoesLineContainDocumentOffset(int documentOffset)
        {
            return documentOffset >= this.GetLineStartDocumentOffset(true) && documentOffset <= this.GetLineEndDocumentOffset();
        }

        #endregion GetDoesLineContainDocumentOffset

        #region GetDoesLineContainTextAreaOffsetY
        /// <summary>
        /// Treats the line as a band that includes its top and excludes its bottom. A query close
        /// to the top is taken as exactly the top, so it is inside. A query close to the bottom is
        /// taken as exactly the bottom, so the strict comparison excludes it and the next line
        /// claims it. Example: top 100 and height 20 put 100 inside and 120 outside.
        /// </summary>
        internal bool GetDoesLineContainTextAreaOffsetY(double textAreaOffsetY)
        {
            double lineTop = this.TextAreaOffsetY;
            lineTop = RichTextEditorUtilities.DoublesAreClose(textAreaOffsetY, lineTop) ? textAreaOffsetY : lineTop;

            double lineBottom = this.TextAreaOffsetY + this.RichTextLine.OverallHeight.LogicalPixels;
            lineBottom = RichTextEditorUtilities.DoublesAreClose(textAreaOffsetY, lineBottom) ? textAreaOffsetY : lineBottom;

            return textAreaOffsetY >= lineTop && textAreaOffsetY < lineBottom;
        }

        #endregion GetDoesLineContainTextAreaOffsetY

        #region GetElementSize

        /// <summary>
        /// Width and full height of the line in logical pixels, with no position applied.
        /// </summary>
        internal Size GetElementSize()
        {
            return new Size(this.RichTextLine.Width.LogicalPixels,
                this.RichTextLine.OverallHeight.LogicalPixels);
        }

        #endregion GetElementSize

        #region GetLineEndDocumentOffset

        /// <summary>
        /// The end is the line start plus the number of document offsets that the layout node
        /// reports for this line. The start is always taken without list numbers; the two flags
        /// only change the count. Layout blocks without lines give a zero-length range that ends at
        /// its start.
        /// </summary>
        internal int GetLineEndDocumentOffset(bool includeListNumbers = false, bool includeNewLine = false)
        {
            ILayoutNodeWithLines layoutNodeWithLines = this.LayoutBlock as ILayoutNodeWithLines;
            if (layoutNodeWithLines != null)
            {
                return this.GetLineStartDocumentOffset() + layoutNodeWithLines.GetDocumentOffsetCountOfLine(this.RichTextLine, includeListNumbers, includeNewLine);
            }

            return this.GetLineStartDocumentOffset();
        }
        #endregion //GetLineEndDocumentOffset

        #region GetLineStartDocumentOffset

        /// <summary>
        /// Asks the layout node for the line's offset first. If the block has no lines, or the node
        /// returns null, it hit-tests the view instead. If both fail, the result is 0.
        /// </summary>
        internal int GetLineStartDocumentOffset(bool includeListNumbers = false, bool includeParagraphMarks = false)
        {
            int? result;

            ILayoutNodeWithLines layoutNodeWithLines = this.LayoutBlock as ILayoutNodeWithLines;
            if (layoutNodeWithLines != null)
            {
                result = layoutNodeWithLines.GetDocumentOffsetOfLine(this.RichTextLine, includeListNumbers);
                if (result != null)
                {
                    return result.Value;
                }
            }

            // The probe uses the first run's X and sits one pixel below the line's top, so it
            // falls inside this line rather than on the boundary with the line above.
            result = this.DocumentView.DocumentOffsetFromTextAreaPoint(new Point(this.TextAreaOffsetX + this.FirstLineContentOffsetX, this.TextAreaOffsetY + 1), includeListNumbers, includeParagraphMarks);
            if (result != null)
            {

                return result.Value;
            }


            return 0;
        }

        #endregion //GetLineStartDocumentOffset

        #region GetTextAreaOffsetYResolved
        internal double GetTextAreaOffsetYResolved()
        {
            if (this.ContentElementHost is ContentElementClippingHost)
            {
                // For a clipping host, the vertical position comes from the line and block offsets
                // minus the host's own Y adjustment. TextAreaOffsetY uses the view's vertical
                // scroll offset instead.
                double hostOffsetYAdjustment = RichTextEditorUtilities.GetContentElementHostOffsetYAdjustment(this.ContentElementHost, this.DocumentView, false);

                // This mimics RichDocumentView.BoundsInTextViewportCoordinates logic
                return RichTextLine.RelativeOffsetY.LogicalPixels + LayoutBlock.OverallOffsetY.LogicalPixels - hostOffsetYAdjustment;
            }

            // Every other host gets TextAreaOffsetY unchanged.
            return this.TextAreaOffsetY;
            
        }
        #endregion //GetTextAreaOffsetYResolved
        #endregion //Internal Methods

        #region Private Methods

        #region ProcessImageContent

        /// <summary>
        /// For each image run, builds an outer container that holds an inner container, which holds
        /// an Image with no stretching; all three are anchored top-left. The outer container is
        /// added to the host and recorded in ImageElementMap. Dictionary.Add throws if the same
        /// layout node is already mapped, so the images must be cleaned up by SetupForReuse or
        /// Dispose before the line is finalized again.
        /// </summary>
        private void ProcessImageContent(IContentElementHost contentElementHost, List<LineContentProxy> lineImageContents)
        {
            foreach (var lineContentProxy in lineImageContents)
            {
                // Content was captured from the line content when the run was created; IsImage
                // marks runs whose content is an ImageLayoutNode.
                ImageLayoutNode imageLayoutNode = lineContentProxy.Content as ImageLayoutNode;

                Image image = new Image();
                image.Stretch = Stretch.None;
                image.HorizontalAlignment = HorizontalAlignment.Left;
                image.VerticalAlignment = VerticalAlignment.Top;

                // Both containers are the same type; the constructor flag is the only difference
                // between the interior and the outer one.
                ImageContainer interiorSV = new ImageContainer(true);
                interiorSV.HorizontalAlignment = HorizontalAlignment.Left;
                interiorSV.VerticalAlignment = VerticalAlignment.Top;
                interiorSV.Children.Add(image);

                ImageContainer outerSV = new ImageContainer(false);
                // The Tag lets code that finds the container get back to this line proxy and its
                // run.
                outerSV.Tag = new Tuple<LineElementProxy, LineContentProxy>(this, lineContentProxy);
                // Starts with no offset. The container's position can be changed through the X and
                // Y of this transform.
                outerSV.RenderTransform = new TranslateTransform() { X = 0, Y = 0 };
                outerSV.HorizontalAlignment = HorizontalAlignment.Left;
                outerSV.VerticalAlignment = VerticalAlignment.Top;
                outerSV.Children.Add(interiorSV);

                // Tags the outer container with the image-outer-container element type for the
                // layout provider.
                LayoutProvider.SetSpecialElementType(outerSV, LayoutProvider.SpecialElementType.ImageOuterContainer);

                contentElementHost.AddChild(outerSV);

                // Recorded so that CleanupImageElements can remove it from the host it was added
                // to.
                this.ImageElementMap.Add(imageLayoutNode, outerSV);
                // The binder receives the view, the layout node and all three elements, and is
                // disposed together with the container.
                this.ImageLayoutNodeBinders.Add(new ImageLayoutNodeBinder(this.DocumentView, imageLayoutNode, interiorSV, outerSV, image));

                // Measured with unlimited space, so its desired size is the image's natural size
                // and is not limited by the host.
                outerSV.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
        }


		#endregion ProcessImageContent

		#region ProcessSearchHighlights

		/// <summary>
		/// Draws one rectangle for the part of each find match that overlaps this line. Matches
		/// that end before the line start are skipped. The loop stops at the first match that
		/// starts at or after the line end, so HighlightMatches is expected to be in ascending
		/// start order. Example: for line offsets 100 to 140, a match from 90 to 110 is clipped to
		/// 100 to 110, a match from 130 to 150 to 130 to 140, and a match starting at 140 ends the
		/// loop.
		/// </summary>
		internal void ProcessSearchHighlights(IContentElementHost contentElementHost, DrawingContext drawingContext)
		{
			// With no matches, the line offsets are not computed at all.
			System.Collections.Generic.List<FindMatch> highlightMatches = this.RichTextEditor.FindReplaceManager.HighlightMatches;
			if (highlightMatches.Count > 0)
			{
				int thisStartDocumentOffset = this.GetLineStartDocumentOffset(true);
				int thisEndDocumentOffset = this.GetLineEndDocumentOffset();
				foreach (FindMatch findMatch in highlightMatches)
				{
					// Find the part of the find match that falls on this line
					if (findMatch.Span.End >= thisStartDocumentOffset)
					{
						// Every later match starts at or after this one, so none of them can reach
						// this line.
						if (findMatch.Span.Start >= thisEndDocumentOffset)
						{
							break;
						}
						else
						{
							int clippedStart = 0;
							// A match that began on an earlier line is cut to start at this line's
							// start.
							if (findMatch.Span.Start < thisStartDocumentOffset)
							{
								clippedStart = thisStartDocumentOffset;
							}
							else
							{
								clippedStart = findMatch.Span.Start;
							}
							int clippedEnd = 0;
							bool isClippedEnd = false;
							// A match that reaches the line end is cut there, and its end point is
							// then taken from the line bounds rather than from the offset.
							if (findMatch.Span.End >= thisEndDocumentOffset)
							{
								clippedEnd = thisEndDocumentOffset;
								isClippedEnd = true;
							}
							else
							{
								clippedEnd = findMatch.Span.End;
							}
							// Find out where the 2 offsets are on this line
							RichDocumentView docView = this.DocumentView;
							// If either point cannot be resolved, the match is not drawn on this
							// line.
							Point? start = docView.TextAreaPointFromDocumentOffset(clippedStart, false);
							Point? end = default(Point?);
							if (isClippedEnd)
							{
								Rect? lineBounds = this.LayoutBlock.GetLineBounds(this.RichTextLine, false);
								if (lineBounds != null)
								{
									// Use the last valid offset on the line
									end = new Point(lineBounds.Value.Right, lineBounds.Value.Top);
								}
							}

							// If the end is not yet set, set it.
							if (end == null)
							{
								// Used for matches that end inside the line, and when the line
								// bounds were not available.
								end = docView.TextAreaPointFromDocumentOffset(clippedEnd, false);
							}

							// We should have both start and end by now
							if (start != null && end != null)
							{
								// We have to adjust for the fact that the point may lay on a different line
								Point adjustedStart = new Point(start.Value.X, this.TextAreaOffsetY);
								// Only the X of each point is used. The Y range is forced to this
								// line, from its top to 2 pixels above its bottom.
								Point adjustedEnd = new Point(end.Value.X, this.TextAreaOffsetY + this.RichTextLine.OverallHeight.LogicalPixels - 2);
								// Converted to line-local coordinates: X relative to the line's
								// text-area X, Y starting at 0. Example: points at X 150 and X 210
								// on a line at X 20 and 20 high give a rectangle at X 130, 60 wide
								// and 18 high.
								drawingContext.DrawRectangle(
									s_searchHighlightsBrush,
									null,
									new Rect(adjustedStart.X - this.TextAreaOffsetX, 0, adjustedEnd.X - adjustedStart.X, adjustedEnd.Y - adjustedStart.Y));
							}
						}
					}
				}
			}
		}

		#endregion //ProcessSearchHighlights

		/// <summary>
		/// Fill used for the search-match rectangles.
		/// </summary>
		[ThreadStatic] static SolidColorBrush s_searchHighlightsBrush = new SolidColorBrush(Color.FromArgb(255, 255, 220, 000));
		#region RefreshLayoutBlockResolvedShading

		/// <summary>
		/// Only stores the shading. Text brushes and decoration brushes read it the next time they
		/// are created.
		/// </summary>
		internal void RefreshLayoutBlockResolvedShading(Shading layoutBlockResolvedShading)
		{
			this.LayoutBlockResolvedShading = layoutBlockResolvedShading;
		}

		#endregion //RefreshLayoutBlockResolvedShading

		#region RefreshUnderlineAndStrikeThroughElements

		/// <summary>
		/// Clears both processed flags on every run first, because GetLineLength skips any run that
		/// is already flagged; without the reset, a second pass would produce no segments. Then it
		/// queues the segments again for each run.
		/// </summary>
		internal void RefreshUnderlineAndStrikeThroughElements()
		{
			var lineContents = this.LineContents;
			int lineContentsCount = lineContents.Count;
			IContentElementHost contentElementHost = this.ContentElementHost;
			for (int i = 0; i < lineContentsCount; i++)
			{
				var currentLineContent = lineContents[i];
				// Flags are cleared for all runs before any length is computed, because the length
				// computation can flag runs to the right of the current one.
				currentLineContent.ProcessedForStrikethroughLength = false;
				currentLineContent.ProcessedForUnderlineLength = false;
				this.AddUnderlineAndStrikeThroughElements(lineContents, i, contentElementHost, currentLineContent);

			}
		}

		#endregion //RefreshUnderlineAndStrikeThroughElements

		#region ResetCachedValues
		/// <summary>
		/// Only the generation-time Y snapshot is cleared; SetupForReuse resets the smallest
		/// content offset separately.
		/// </summary>
		internal void ResetCachedValues()
		{
			this._textAreaOffsetYAtGenerationTime = null;
		}

		#endregion ResetCachedValues

		#region SetupForReuse

		/// <summary>
		/// Points the proxy at a new line without recreating its visual. It validates and stores
		/// the new inputs, clears the runs and cached offsets, then removes the old image elements.
		/// </summary>
		internal void SetupForReuse(ILayoutBlock layoutBlock, IRichTextLine richTextLine, Shading layoutBlockResolvedShading, RichDocumentView documentView, IContentElementHost contentElementHost)
		{
            CoreUtilities.ValidateNotNull(layoutBlock, "layoutBlock");
            CoreUtilities.ValidateNotNull(richTextLine, "richTextLine");
            CoreUtilities.ValidateNotNull(layoutBlockResolvedShading, "layoutBlockResolvedShading");
			CoreUtilities.ValidateNotNull(documentView, "documentView");

            this.LayoutBlock = layoutBlock;
            this.RichTextLine = richTextLine;
			this.LayoutBlockResolvedShading = layoutBlockResolvedShading;
			this.DocumentView = documentView;
            // Images were added to the host that was in use before this call, so cleanup must
            // target that host. If no host was set yet, the new host is used.
            IContentElementHost previousContentElementHost = this.ContentElementHost ?? contentElementHost;
            this.ContentElementHost = contentElementHost;
            // Cleared so that SmallestContentItemOffsetY is computed again from the new runs.
            this._smallestContentItemOffsetY = null;

			// reset content
			this.LineContents.Clear();

			// reset cached values
			this.ResetCachedValues();

            // Removes the image containers and disposes the binders of the previous layout; the
            // line visual itself stays attached.
            this.CleanupImageElements(previousContentElementHost);
        }
        
        #endregion //SetupForReuse

        #region CleanupImageElements

        /// <summary>
        /// Removes every mapped image container from the given host and disposes every binder,
        /// leaving both collections empty. The host passed must be the one the containers were
        /// added to.
        /// </summary>
        private void CleanupImageElements(IContentElementHost contentElementHost)
        {
            foreach (var imageContainer in this.ImageElementMap.Values)
            {
                contentElementHost.RemoveChild(imageContainer);
            }
            // Emptying the map lets ProcessImageContent add the same layout nodes again without a
            // duplicate-key error.
            this.ImageElementMap.Clear();

            foreach(var binder in this.ImageLayoutNodeBinders)
            {
                binder.Dispose();
            }
            this.ImageLayoutNodeBinders.Clear();
        }
        
        #endregion CleanupImageElements

        #region GetFormattedTextHelper

        /// <summary>
        /// Builds the text for one run in the current UI culture, left to right, using the run's
        /// font, size and foreground color. When the run is a tab and all hidden symbols are shown,
        /// a fixed one-character glyph is drawn instead, at size 12 in the Calibri family with
        /// regular weight and style.
        /// </summary>
        private FormattedText GetFormattedTextHelper(List<LineContentProxy> lineContents, int currentLineContentsIndex, LineContentProxy currentLineContent)
        {
            FontSpecification fontSpecification = currentLineContent.FontSpecification;
           
           
            bool displayAllHiddenSymbols = this.DocumentView.RichTextEditor.HiddenSymbolDisplayMode == HiddenSymbolDisplayMode.DisplayAllHiddenSymbols;
            // A tab shows its glyph only in the display-all-hidden-symbols mode; otherwise the
            // tab's text, including any trailing spaces, is drawn as it is.
            bool displayingTab = currentLineContent.IsTab && displayAllHiddenSymbols;

            // The foreground brush is resolved from the run color together with the block's
            // resolved shading and the run's own shading.
            FormattedText formattedText = new FormattedText(
                displayingTab ? "\x279E" : currentLineContent.Text,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                this.GetTypefaceFromFontSpecification(fontSpecification, displayingTab),
                displayingTab ? 12 : fontSpecification.FontSize.LogicalPixels,
                XamRichTextEditor.GetBrushFromColorInfo(currentLineContent.Color, this.DocumentView.Document, AutomaticColorUsageType.Foreground, this.LayoutBlockResolvedShading, currentLineContent.Shading));

			// Make sure tab chars are not italic or bold
			if (!(displayingTab))
			{
				// Ensure that the FormattedText's FontStyle and FontWeight are set based on the current 
				// LineContentProxy specification (in case they override the type-face settings).
				formattedText.SetFontStyle(RichTextEditorUtilities.FontStyleFromIsItalic(fontSpecification.Italic));
				formattedText.SetFontWeight(RichTextEditorUtilities.FontWeightFromIsBold(fontSpecification.Bold));

			}

			return formattedText;
        }
        
        #endregion GetFormattedTextHelper

        #region GetIsContentJustified

        private bool GetIsContentJustified(List<LineContentProxy> lineContents, int currentLineContentsIndex, LineContentProxy currentLineContent)
        {
            if (currentLineContent.IsJustified)
            {
                return true;
            }

            if (currentLineContentsIndex > lineContents.Count - 2)
            {
                return false;
            }

            return lineContents[currentLineContentsIndex + 1].IsJustified;
        }

        #endregion GetIsContentJustified

        #region GetTypefaceFromFontSpecification

        /// <summary>
        /// Builds a typeface with normal stretch. Italic and bold come from the specification,
        /// except for a displayed tab glyph, which is always regular.
        /// </summary>
        private Typeface GetTypefaceFromFontSpecification(FontSpecification fontSpecification, bool displayingTab)
        {
            return new System.Windows.Media.Typeface(
                new System.Windows.Media.FontFamily(displayingTab ? "Calibri" : fontSpecification.FontName),
                RichTextEditorUtilities.FontStyleFromIsItalic(!displayingTab && fontSpecification.Italic),
                RichTextEditorUtilities.FontWeightFromIsBold(!displayingTab && fontSpecification.Bold),
                System.Windows.FontStretches.Normal);
        }

        #endregion GetTypefaceFromFontSpecification

        #region SetTextDecorations

        private void SetTextDecorations(FormattedText formattedText, LineContentProxy lineContentProxy)
        {
            // Nothing to set, return early
            if (lineContentProxy.IsNewLineOrParagraphMark)
                return;

            System.Windows.TextDecorationCollection strikeTextDecorationCollection = null;
            System.Windows.TextDecorationCollection underlineTextDecorationCollection = null;

            string key;
            Pen pen;
            System.Windows.TextDecoration textDecoration;
            System.Windows.Media.Brush brush;

            // Strike tyrough text decoration
            if (lineContentProxy.StrikeThrough == true ||
                lineContentProxy.DoubleStrikeThrough == true)
            {
                if (lineContentProxy.StrikeThrough == true)
                {
                    strikeTextDecorationCollection = System.Windows.TextDecorations.Strikethrough;
                }
                else if (lineContentProxy.DoubleStrikeThrough == true)
                {
                    brush = XamRichTextEditor.GetBrushFromColorInfo(lineContentProxy.Color, this.DocumentView.Document, AutomaticColorUsageType.Foreground, this.LayoutBlockResolvedShading, lineContentProxy.Shading);
                    key = "1" + brush.ToString(); // 1 is for strikethrough text decoration

                    if (TextDecorationsCache.ContainsKey(key))
                    {
                        strikeTextDecorationCollection = TextDecorationsCache[key];
                    }
                    else
                    {
                        strikeTextDecorationCollection = new System.Windows.TextDecorationCollection();
                        pen = new System.Windows.Media.Pen(brush, 1);
                        textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Strikethrough, pen, -1, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                        strikeTextDecorationCollection.Add(textDecoration);
                        textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Strikethrough, pen, 1, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                        strikeTextDecorationCollection.Add(textDecoration);
                        TextDecorationsCache.Add(key, strikeTextDecorationCollection);
                    }
                }
            }

            // Underline tyrough text decoration
            if (lineContentProxy.UnderlineType != null)
            {
                if (lineContentProxy.UnderlineType.Value != UnderlineType.None)
                {
                    string pathData = this.GetUnderlineTypeNumber(lineContentProxy.UnderlineType.Value);

                    var colorInfo = null != lineContentProxy.UnderlineColor && lineContentProxy.UnderlineColor.Color != null ? lineContentProxy.UnderlineColor : lineContentProxy.Color;
                    brush = XamRichTextEditor.GetBrushFromColorInfo(colorInfo, this.DocumentView.Document, AutomaticColorUsageType.Foreground, this.LayoutBlockResolvedShading, lineContentProxy.Shading);
                    key = pathData + brush.ToString();
                    if (TextDecorationsCache.ContainsKey(key))
                    {
                        underlineTextDecorationCollection = TextDecorationsCache[key];
                    }
                    else
                    {
                        underlineTextDecorationCollection = new System.Windows.TextDecorationCollection();
                        pen = new System.Windows.Media.Pen(brush, 1);

                        switch (pathData)
                        {
                            case "2":
                            case "4":
                                if (pathData == "4")
                                    pen.Thickness = 2;
                                textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Underline, pen, 0, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                                underlineTextDecorationCollection.Add(textDecoration);
                                break;

                            case "3":
                                textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Underline, pen, -1, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                                underlineTextDecorationCollection.Add(textDecoration);
                                textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Underline, pen, 1, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                                underlineTextDecorationCollection.Add(textDecoration);
                                break;

                            case "5":
                            case "6":
                                if (pathData == "6")
                                    pen.Thickness = 2;
                                pen.DashStyle = DashStyles.Dot;
                                textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Underline, pen, 0, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                                underlineTextDecorationCollection.Add(textDecoration);
                                break;

                            case "7":
                            case "8":
                                if (pathData == "8")
                                    pen.Thickness = 2;
                                pen.DashStyle = DashStyles.Dash;
                                textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Underline, pen, 0, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                                underlineTextDecorationCollection.Add(textDecoration);
                                break;

                            case "9":
                            case "10":
                                if (pathData == "10")
                                    pen.Thickness = 2;
                                pen.DashStyle = new DashStyle(new double[] { 3, 2, }, 0.0);
                                textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Underline, pen, 0, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                                underlineTextDecorationCollection.Add(textDecoration);
                                break;

                            case "11":
                            case "12":
                                if (pathData == "12")
                                    pen.Thickness = 2;
                                pen.DashStyle = DashStyles.DashDot;
                                textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Underline, pen, 0, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                                underlineTextDecorationCollection.Add(textDecoration);
                                break;

                            case "13":
                            case "14":
                                if (pathData == "14")
                                    pen.Thickness = 2;
                                pen.DashStyle = DashStyles.DashDotDot;
                                textDecoration = new System.Windows.TextDecoration(System.Windows.TextDecorationLocation.Underline, pen, 0, System.Windows.TextDecorationUnit.FontRecommended, System.Windows.TextDecorationUnit.FontRecommended);
                                underlineTextDecorationCollection.Add(textDecoration);
                                break;
                        }

                        TextDecorationsCache.Add(key, underlineTextDecorationCollection);
                    }
                }
            }

            if ((strikeTextDecorationCollection != null && strikeTextDecorationCollection.Count > 0) || (underlineTextDecorationCollection != null && underlineTextDecorationCollection.Count > 0))
            {
                System.Windows.TextDecorationCollection textDecorationCollection = new System.Windows.TextDecorationCollection();

                if (strikeTextDecorationCollection != null)
                {
                    textDecorationCollection.Add(strikeTextDecorationCollection);
                }

                if (underlineTextDecorationCollection != null)
                {
                    textDecorationCollection.Add(underlineTextDecorationCollection);
                }

                formattedText.SetTextDecorations(textDecorationCollection);
            }
        }

		#endregion //SetTextDecorations

		#region AddUnderlineAndStrikeThroughElements

		/// <summary>
		/// Queues strikethrough and underline segments for one run; line breaks and paragraph marks
		/// get none. Stroke widths depend on the font size. Up to 6 gives 1 for normal and 1.5 for
		/// heavy. Above 6 and up to 18 gives 1 and 2. Above 18 and up to 28 gives 1.5 and 2.5.
		/// Above 28 gives 2 and 3.
		/// </summary>
		private void AddUnderlineAndStrikeThroughElements(List<LineContentProxy> lineContents, int currentLineContentsIndex, IContentElementHost contentElementHost, LineContentProxy currentLineContent)
		{
            if (currentLineContent.IsNewLineOrParagraphMark)
			{
				return;
			}
			
            double strokeThicknessNormalBold = 1;
			double strokeThicknessDouble = 2;

			// Font size in logical pixels decides which of the width pairs below is used.
			double fontSizeAsDouble = currentLineContent.FontSpecification.FontSize.LogicalPixels;

			if (fontSizeAsDouble <= 6)
			{
				strokeThicknessDouble = 1.5;
			}
			else if (fontSizeAsDouble > 28)
			{
				strokeThicknessNormalBold = 2;
				strokeThicknessDouble = 3;
			}
			else if (fontSizeAsDouble > 18)
			{
				strokeThicknessNormalBold = 1.5;
				strokeThicknessDouble = 2.5;
			}

			// STRIKE THROUGH
            if (currentLineContent.StrikeThrough != null ||
                currentLineContent.DoubleStrikeThrough != null)
            {
                // The length may cover following runs with the same strike style and boldness. A
                // run already covered by an earlier one gets 0 and queues nothing.
                double lineLength = this.GetLineLength(lineContents, currentLineContentsIndex, false, currentLineContent);
                if (lineLength > 0)
                {
                    // The strike line sits at 55 percent of the run height below its top. A double
                    // strike is drawn that same distance above and below this line, the distance
                    // being the stroke width plus 0.25. Example: bold text of size 20 uses width
                    // 2.5, so its two lines are 2.75 above and 2.75 below.
                    double lineYOffset = currentLineContent.OffsetY + currentLineContent.Height * 0.55d;
                    double strokeThickness = strokeThicknessNormalBold;
                    double yOffsetAdjustmentForDouble = strokeThickness + 0.25;
                    // Bold text uses the heavier width for both single and double strikes.
                    if (currentLineContent.FontSpecification.Bold)
                    {
                        strokeThickness = strokeThicknessDouble;
                        yOffsetAdjustmentForDouble = strokeThickness + 0.25;
                    }

                    // A single strike wins if both flags are set.
                    if (currentLineContent.StrikeThrough == true)
                    {
                        this.CreateAndAddLineElementOrProxy(false, currentLineContent, lineYOffset, lineLength, strokeThickness, contentElementHost, null);
                    }
                    else if (currentLineContent.DoubleStrikeThrough == true)
                    {
                        this.CreateAndAddLineElementOrProxy(false, currentLineContent, lineYOffset - yOffsetAdjustmentForDouble, lineLength, strokeThickness, contentElementHost, null);
                        this.CreateAndAddLineElementOrProxy(false, currentLineContent, lineYOffset + yOffsetAdjustmentForDouble, lineLength, strokeThickness, contentElementHost, null);
                    }
                }
            }

            // UNDERLINE
            if (currentLineContent.UnderlineType != null)
            {
                // The type is reduced to a code string, so types that share a code, such as Single
                // and Wavy, are drawn the same way.
                if (currentLineContent.UnderlineType.Value != UnderlineType.None)
                {
                    string pathData = this.GetUnderlineTypeNumber(currentLineContent.UnderlineType.Value);

                    // Zero when an earlier run's segment already covers this run, so overlapping
                    // underlines are not queued twice.
                    double lineLength = this.GetLineLength(lineContents, currentLineContentsIndex, true, currentLineContent);
                    if (lineLength > 0)
                    {
                        double y = currentLineContent.OffsetY;

                        // Image runs put the underline 13 percent of the font height above the
                        // bottom of the run. Text runs put it at 87 percent of the run height.
                        // Example: a text run 20 high at offset 2 gets its underline at 19.4.
                        if (currentLineContent.IsImage)
                        {
                            y = y + (currentLineContent.Height - 0.13 * currentLineContent.FontSpecification.Height.LogicalPixels); 
                        }
                        else
                        {
                            y = y + (currentLineContent.Height * 0.87);
                        }
                        DoubleCollection dashArray = new DoubleCollection();

                        double strokeThickness = strokeThicknessNormalBold;
                        // Gap between the two lines of a double underline: 2 when logical and
                        // device pixels are the same size, otherwise 1.5.
                        double strokeThicknessForDouble = Extent.LogicalToDevicePixelFactor == 1d ? 2d : 1.5d;

						//There is no specification how the double underline to be drown, so  currently  the sreen will ve little different on diffeent resolution
						//Double:  Text is underlined two times; the lines encompass all characters and tab spaces

                        switch (pathData)
                        {
                            // Codes come in pairs. In each pair the second, heavy code switches to
                            // the heavier width, and both share a dash pattern. Code 3, the double
                            // underline, draws two normal-width lines, the second one gap lower.
                            case "2":
                            case "4":
                                if (pathData == "4") 
                                    strokeThickness = strokeThicknessDouble;
                                this.CreateAndAddLineElementOrProxy(true, currentLineContent, y, lineLength, strokeThickness, contentElementHost, null);
                                break;

							case "3":
								this.CreateAndAddLineElementOrProxy(true, currentLineContent, y, lineLength, strokeThickness, contentElementHost, null);
								// The second line keeps the normal width and only moves down by
								// the double-underline gap.
								this.CreateAndAddLineElementOrProxy(true, currentLineContent, y + strokeThicknessForDouble, lineLength, strokeThickness, contentElementHost, null);
                                break;

                            case "5":
                            case "6":
                                if (pathData == "6") 
                                    strokeThickness = strokeThicknessDouble;
                                // Dash arrays alternate dash and gap lengths; a dash of 1 followed
                                // by a gap of 3 gives dots.
                                dashArray.Add(1.0);
                                dashArray.Add(3.0);
                                this.CreateAndAddLineElementOrProxy(true, currentLineContent, y, lineLength, strokeThickness, contentElementHost, dashArray);
                                break;

                            case "7":
                            case "8":
                                if (pathData == "8") 
                                    strokeThickness = strokeThicknessDouble;
                                dashArray.Add(4.0);
                                dashArray.Add(4.0);
                                this.CreateAndAddLineElementOrProxy(true, currentLineContent, y, lineLength, strokeThickness, contentElementHost, dashArray);
                                break;

                            case "9":
                            case "10":
                                if (pathData == "10") 
                                    strokeThickness = strokeThicknessDouble;
                                dashArray.Add(6.0);
                                dashArray.Add(4.0);
                                this.CreateAndAddLineElementOrProxy(true, currentLineContent, y, lineLength, strokeThickness, contentElementHost, dashArray);
                                break;

                            case "11":
                            case "12":
                                if (pathData == "12") 
                                    strokeThickness = strokeThicknessDouble;
                                dashArray.Add(1.0);
                                dashArray.Add(3.0);
                                dashArray.Add(4.0);
                                dashArray.Add(4.0);
                                this.CreateAndAddLineElementOrProxy(true, currentLineContent, y, lineLength, strokeThickness, contentElementHost, dashArray);
                                break;

                            case "13":
                            case "14":
                                if (pathData == "14") 
                                    strokeThickness = strokeThicknessDouble;
                                dashArray.Add(1.0);
                                dashArray.Add(3.0);
                                dashArray.Add(1.0);
                                dashArray.Add(3.0);
                                dashArray.Add(4.0);
                                dashArray.Add(4.0);
                                this.CreateAndAddLineElementOrProxy(true, currentLineContent, y, lineLength, strokeThickness, contentElementHost, dashArray);
                                break;
                        }
                    }
                }
            }
        }
        #endregion //AddUnderlineAndStrikeThroughElements

        #region CreateAndAddLineElementOrProxy

        /// <summary>
        /// Queues one horizontal segment that starts at the run's X and runs for the given length
        /// at the given Y. Underlines use the underline color when it has a color and the text
        /// color otherwise; strikethroughs always use the text color.
        /// </summary>
        private void CreateAndAddLineElementOrProxy(bool isUnderline, LineContentProxy lineContentProxy, double yOffset, double lineLength, double strokeThickness, IContentElementHost contentElementHost, DoubleCollection dashArray)
        {
            ColorInfo colorInfo = null;
            if (isUnderline)
            {
                colorInfo = null != lineContentProxy.UnderlineColor && lineContentProxy.UnderlineColor.Color != null ? lineContentProxy.UnderlineColor : lineContentProxy.Color;
            }

            // Both ends share one Y, so every segment is horizontal.
            double x1 = lineContentProxy.OffsetX;
            double x2 = x1 + lineLength;
            double y1 = yOffset;
            double y2 = y1;
            ColorInfo ci = isUnderline ? colorInfo : lineContentProxy.Color;
            // The brush is resolved with both the block's shading and the run's shading, like the
            // text brush.
            var brush = XamRichTextEditor.GetBrushFromColorInfo(ci, this.DocumentView.Document, AutomaticColorUsageType.Foreground, this.LayoutBlockResolvedShading, lineContentProxy.Shading);

            // All coordinates, the stroke width and the line's text-area origin are rounded to
            // whole device pixels. The segment goes to the current host's layout provider list
            // instead of being drawn into the line visual.
            ContentElementHost.LayoutProvider.UnderlineStrikethroughElementProxys.Add(
                new BorderElementProxy(
                Extent.RoundToIntegralDevicePixel(x1), 
                Extent.RoundToIntegralDevicePixel(x2), 
                Extent.RoundToIntegralDevicePixel(y1), 
                Extent.RoundToIntegralDevicePixel(y2), 
                Extent.RoundToIntegralDevicePixel(strokeThickness),
                ci,
                brush,
                dashArray,
                Extent.RoundToIntegralDevicePixel(this.TextAreaOffsetX), 
                Extent.RoundToIntegralDevicePixel(this.TextAreaOffsetY),
				false
                ));
        }

        #endregion CreateAndAddLineElementOrProxy

        #region GetLineLength 

        /// <summary>
        /// Returns the length of a decoration segment that starts at this run, and flags every run
        /// it covers so that later calls for those runs return 0. A single run, or the last run,
        /// uses its own ContentWidth, which stops before trailing spaces. Inside a list-number
        /// group, only the line's first run gets a segment. Otherwise it walks right while the runs
        /// match, adding the X distance to each one; the first mismatch adds its distance and
        /// stops.
        /// </summary>
        private double GetLineLength(List<LineContentProxy> lineContents, int currentLineContentsIndex, bool isForUnderline, LineContentProxy currentLineContent)
        {
            bool isStrikeThrough = false;
            bool isDoubleStrikeThrough = false;
            string currentLineContentUnderlineTypeNumber = null;
            if (isForUnderline)
            {
                if (currentLineContent.ProcessedForUnderlineLength)
                {
                    return 0;
                }
                // UnderlineType must be non-null here; the caller only asks for an underline
                // length after checking it.
                currentLineContentUnderlineTypeNumber = this.GetUnderlineTypeNumber(currentLineContent.UnderlineType.Value);
            }
            else
            {
                if (currentLineContent.ProcessedForStrikethroughLength)
                {
                    return 0;
                }
                // Only reached when at least one of the two nullable flags is non-null. The caller
                // checks that, and a null flag here is treated as false.
                isStrikeThrough = currentLineContent.StrikeThrough == true;
                isDoubleStrikeThrough = currentLineContent.DoubleStrikeThrough == true;
                if (!isDoubleStrikeThrough && !isStrikeThrough)
                {
                    return 0;
                }
            }
            double ret = 0;
            int lineContentsCount = lineContents.Count;
            LineContentProxy prevIteratedContent = currentLineContent;
            if (lineContentsCount == 1)
            {
                // With only one run there is nothing to join, so the whole visible width is used.
                ret = lineContents[0].ContentWidth;
            }
            else if (currentLineContent.IsInListNumberGroup)
            {
                if (currentLineContent != lineContents[0])
                {
                    // A list-number-group run that is not the first run returns without being
                    // flagged.
                    return 0;
                }
				ret = lineContents[0].ContentWidth;
            }
            else if (currentLineContentsIndex == lineContentsCount - 1)
            {
                ret = lineContents[lineContentsCount - 1].ContentWidth;
            }
            else
            {
                // Example: runs at X 0, 40 and 70, the last 30 wide, all with one underline code.
                // Starting at 0, the walk adds 40 and 30, then adds the third run's overall width
                // of 30 because it is the last run, giving 100; the other two runs are flagged. If
                // the third run differed, the result would be 70 and that run would stay
                // unflagged.
                for (int i = currentLineContentsIndex + 1; i < lineContentsCount; i++)
                {
                    LineContentProxy tempLineContent = lineContents[i];

                    bool isMatchingUnderlineType = false;
                    if (isForUnderline)
                    {
                        // Underlines match on code, not on the exact type, so Single and Wavy runs
                        // join one segment.
                        isMatchingUnderlineType = tempLineContent.UnderlineType != null && tempLineContent.UnderlineType.Value != UnderlineType.None && currentLineContentUnderlineTypeNumber == this.GetUnderlineTypeNumber(tempLineContent.UnderlineType.Value);
                    }
                    else
                    {
                        // A strike match also needs equal boldness, because boldness changes the
                        // stroke width and the double-strike spacing.
                        bool? tempIsStrikeThrough = tempLineContent.StrikeThrough;
                        bool? tempIsDoubleStrikeThrough = tempLineContent.DoubleStrikeThrough;

                        // only compare boldness between the lines when striking through.
                        isMatchingUnderlineType =
                            tempLineContent.FontSpecification.Bold == currentLineContent.FontSpecification.Bold
                            && (isStrikeThrough && tempIsStrikeThrough != null && tempIsStrikeThrough.Value
                                || isDoubleStrikeThrough && tempIsDoubleStrikeThrough != null && tempIsDoubleStrikeThrough.Value);
                    }

                    
                    if (isMatchingUnderlineType)
                    {
                        ret += tempLineContent.OffsetX - prevIteratedContent.OffsetX;

                        // Only the last run of the line adds its own width; for an earlier match,
                        // the next run's X already covers it.
                        if (i == lineContentsCount - 1)
                        {
                            ret += tempLineContent.OverallWidth;
                        }

                        if (isForUnderline)
                        {
                            tempLineContent.ProcessedForUnderlineLength = true;
                        }
                        else
                        {
                            tempLineContent.ProcessedForStrikethroughLength = true;
                        }
                    }
                    else
                    {
                        // The mismatching run is not flagged, so it gets its own segment when its
                        // turn comes.
                        ret += tempLineContent.OffsetX - prevIteratedContent.OffsetX;
                        
                        break;
                    }

                    prevIteratedContent = tempLineContent;
                }
            }

            // The starting run is flagged last, so RefreshUnderlineAndStrikeThroughElements has to
            // clear this flag as well.
            if (isForUnderline)
            {
                currentLineContent.ProcessedForUnderlineLength = true;
            }
            else
            {
                currentLineContent.ProcessedForStrikethroughLength = true;
            }

            return ret;
        }

        #endregion GetLineLength

        #region GetUnderlineTypeNumber

        /// <summary>
        /// Maps each underline type to the code string used by the drawing switches. Wavy types go
        /// with the straight code of matching weight, WavyDouble goes with the double code, and any
        /// unlisted value falls back to the single code. Codes 5 to 14 come in normal and heavy
        /// pairs for dotted, dash, long dash, dash-dot and dash-dot-dot.
        /// </summary>
        private string GetUnderlineTypeNumber(UnderlineType underlineType)
        {
            switch (underlineType)
            {
                default:
                case UnderlineType.Single:
                case UnderlineType.Words:
                case UnderlineType.Wavy:
                    return "2";
                case UnderlineType.Double:
                case UnderlineType.WavyDouble:
                    return "3";
                case UnderlineType.Thick:
                case UnderlineType.WavyHeavy:
                    return "4";
                case UnderlineType.Dotted:
                    return "5";
                case UnderlineType.DottedHeavy:
                    return "6";
                case UnderlineType.Dash:
                    return "7";
                case UnderlineType.DashHeavy:
                    return "8";
                case UnderlineType.DashLong:
                    return "9";
                case UnderlineType.DashLongHeavy:
                    return "10";
                case UnderlineType.DashDot:
                    return "11";
                case UnderlineType.DashDotHeavy:
                    return "12";
                case UnderlineType.DashDotDot:
                    return "13";
                case UnderlineType.DashDotDotHeavy:
                    return "14";
            }
        }

		#endregion GetUnderlineTypeNumber

		#endregion //Private Methods

		#region Init

		/// <summary>
		/// Creates the visual owned by this proxy, starting with a zero translate transform.
		/// </summary>
		private void Init()
		{
			this._element = new DocumentViewLineVisual(this);
			this._element.Transform = new TranslateTransform(0, 0);
		}

		#endregion //Init

		#endregion //Methods

		#region Properties

		#region Public Properties

		#region BoundsInLayoutCoordinates

		internal Rect BoundsInLayoutCoordinates
		{
			get
			{
				return new Rect(
					this.LayoutOffsetX,
					this.LayoutOffsetY,
					this.OverallWidth,
					this.OverallHeight);
			}
		}

		#endregion //BoundsInLayoutCoordinates

		#region BoundsInTextAreaCoordinates

		/// <summary>
		/// The same line in text-area coordinates: the X equals the layout X, and the Y has the
		/// view's vertical scroll applied through TextAreaOffsetY.
		/// </summary>
		internal Rect BoundsInTextAreaCoordinates
		{
			get
			{
				return new Rect(
					this.TextAreaOffsetX,
					this.TextAreaOffsetY,
					this.RichTextLine.Width.LogicalPixels,
					this.RichTextLine.OverallHeight.LogicalPixels);
			}
		}

		#endregion //BoundsInTextAreaCoordinates

		#region CachedOffsetForSelectionAdornmentGenerator

		internal int CachedOffsetForSelectionAdornmentGenerator { get; set; }

		#endregion //CachedOffsetForSelectionAdornmentGenerator

		#region ContentElementHost

		internal IContentElementHost ContentElementHost { get; private set; }

		#endregion //ContentElementHost

		#region ContentHeight

		internal double ContentHeight
		{
			get
			{
				// Content height of the line; background fills use it, while highlights and bounds
				// use the overall height.
				return this.RichTextLine.ContentHeight.LogicalPixels;
			}
		}

		#endregion //ContentHeight

		#region DocumentView

		internal RichDocumentView DocumentView { get; private set; }
        #endregion //DocumentView

		#region Element
		/// <summary>
		/// This is the object that Dispose passes to the host's RemoveChild.
		/// </summary>
		internal DependencyObject Element
		{
			get { return this._element; }
		}

		#endregion //Element

		#region FirstContentItemOffsetY

		/// <summary>
		/// OffsetY of the first run, or 0 when there are no runs. Unlike
		/// SmallestContentItemOffsetY, image runs are not skipped.
		/// </summary>
		internal double FirstContentItemOffsetY
		{
			get
			{
				List<LineContentProxy> lineContents = this.LineContents;
				int lineContentsCount = lineContents.Count;
				if (lineContentsCount > 0)
				{
					return lineContents[0].OffsetY;
				}

				return 0;
			}
		}

		#endregion //FirstContentItemOffsetY

		#region FirstLineContentOffsetX

		/// <summary>
		/// Also serves as the X of the hit-test probe in GetLineStartDocumentOffset; it is 0 when
		/// there are no runs.
		/// </summary>
		internal double FirstLineContentOffsetX
		{
			get
			{
				if (this.LineContents.Count < 1)
                {
                    return 0;
                }

                return this.LineContents[0].OffsetX;
			}
		}

		#endregion //FirstLineContentOffsetX

        #region HasContent

        internal bool HasContent
        {
            get
            {
                // Comes from the layout line, not from the runs collected here.
                return this.RichTextLine.HasContent;
            }
        }

        #endregion //HasContent

        #region IsLayoutBlockZombied

        /// <summary>
        /// True only for a layout node whose DocumentNode is gone; blocks of any other type are
        /// never reported.
        /// </summary>
        internal bool IsLayoutBlockZombied
        {
            get
            {
                LayoutNodeBase layoutBlockAsLayoutNodeBase = this.LayoutBlock as LayoutNodeBase;
                return layoutBlockAsLayoutNodeBase != null && layoutBlockAsLayoutNodeBase.DocumentNode == null;
            }
        }

        #endregion //IsLayoutBlockZombied

        #region LayoutBlock

        internal ILayoutBlock LayoutBlock { get; private set; }
        #endregion //LayoutBlock

        #region LayoutBlockResolvedShading

        internal Shading LayoutBlockResolvedShading { get; private set; }
        #endregion //LayoutBlockResolvedShading

        #region LayoutOffsetX

        internal double LayoutOffsetX
		{
			get
			{
				// Inside a parent block that clips its content, the X is the block's relative
				// offset, read through a cast that requires the block to be a ParagraphLayoutNode.
				// Elsewhere it is the block's overall content X.
				if (this.LayoutBlock.ParentBlock != null && this.LayoutBlock.ParentBlock.IsContentClipped)
                {
                    return ((BlockLayoutNode)(ParagraphLayoutNode)this.LayoutBlock).RelativeOffsetX.LogicalPixels;
                }

                return this.LayoutBlock.ContentOverallOffsetX.LogicalPixels;
			}
		}

		#endregion //LayoutOffsetX

		#region LayoutOffsetY

		internal double LayoutOffsetY
		{
			get
			{
				if (this.LayoutBlock.ParentBlock != null && this.LayoutBlock.ParentBlock.IsContentClipped)
                {
                    // The vertical offset is added here and subtracted again in TextAreaOffsetY,
                    // so outside a clipping host the result there is just the line's relative Y.
                    return this.DocumentView.VerticalViewOffset + this.RichTextLine.RelativeOffsetY.LogicalPixels;
                }

                // Block content Y plus the line's Y within the block.
                return this.LayoutBlock.ContentOverallOffsetY.LogicalPixels + this.RichTextLine.RelativeOffsetY.LogicalPixels;
			}
		}

		#endregion //LayoutOffsetY

		#region OverallHeight

		internal double OverallHeight
		{
			get
			{
				return this.RichTextLine.OverallHeight.LogicalPixels;
			}
		}

		#endregion //OverallHeight

		#region OverallWidth

		/// <summary>
		/// Line width plus its text-area X, so it measures from the text-area origin to the line's
		/// right edge.
		/// </summary>
		internal double OverallWidth
		{
			get
			{
				return this.RichTextLine.Width.LogicalPixels + this.TextAreaOffsetX;
			}
		}

		#endregion //OverallWidth

		#region RichTextEditor

		internal XamRichTextEditor RichTextEditor { get; private set; }
        #endregion //RichTextEditor

		#region RichTextLine

		internal IRichTextLine RichTextLine { get; private set; }
        #endregion //RichTextLine

        #region SmallestContentItemOffsetY

        /// <summary>
        /// Smallest OffsetY among non-image runs, computed on the first read and cached. It is 0
        /// when every run is an image or there are no runs. Only SetupForReuse clears the cache, so
        /// it should be read after all runs have been added.
        /// </summary>
        internal double SmallestContentItemOffsetY
        {
            get
            {
                if (false == this._smallestContentItemOffsetY.HasValue)
                {
                    double smallestContentItemOffsetY = double.MaxValue;
                    foreach (var lineContent in this.LineContents)
                    {
                        if (false == lineContent.IsImage)
                        {
                            smallestContentItemOffsetY = Math.Min(smallestContentItemOffsetY, lineContent.OffsetY);
                        }
                    }
                    if (smallestContentItemOffsetY != double.MaxValue)
                    {
                        this._smallestContentItemOffsetY = smallestContentItemOffsetY;
                    }
                    else
                    {
                        this._smallestContentItemOffsetY = 0;
                    }
                }

                return this._smallestContentItemOffsetY.Value;
            }
        }
        
        #endregion //SmallestContentItemOffsetY

        #region TextAreaOffsetX

        /// <summary>
        /// Same value as LayoutOffsetX; no horizontal scroll offset is applied.
        /// </summary>
        internal double TextAreaOffsetX
        {
            get
            {
                return this.LayoutOffsetX;
            }
        }
        #endregion //TextAreaOffsetX

        #region TextAreaOffsetY
        /// <summary>
        /// Layout Y shifted by the view's vertical scroll. Example outside a clipping host: block
        /// content Y 500, line relative Y 20 and scroll 450 give 70.
        /// </summary>
        internal double TextAreaOffsetY
		{
			get
			{
				IContentElementHost contentElementHost = this.ContentElementHost;

				if (contentElementHost is ContentElementClippingHost)
				{
					// In Clipped Containers (cells) we don't add the LayoutBlock.ContentOverallOffsetY
					return this.RichTextLine.RelativeOffsetY.LogicalPixels + LayoutBlock.OverallOffsetY.LogicalPixels - this.DocumentView.VerticalViewOffset;
				}
				else
				{
					return this.LayoutOffsetY - this.DocumentView.VerticalViewOffset;
				}
			}
		}

		#endregion //TextAreaOffsetY

		#region TextAreaOffsetYAtGenerationTime

		/// <summary>
		/// This can be used when you need the TextAreaOffsetY as it was at the
		/// time the element proxy was created. To use the most current value
		/// access the TextAreaOffsetY.
		/// </summary>
		internal double TextAreaOffsetYAtGenerationTime
		{
			// The first read fixes the value until ResetCachedValues or SetupForReuse runs.
			get
			{
				if (false == this._textAreaOffsetYAtGenerationTime.HasValue)
				{
					this._textAreaOffsetYAtGenerationTime = this.TextAreaOffsetY;
				}
				return this._textAreaOffsetYAtGenerationTime.Value;
			}
		}

        #endregion //TextAreaOffsetYAtGenerationTime

        #region PreviousLayoutWidth
		internal Extent PreviousLayoutWidth;
        #endregion //PreviousLayoutWidth

		#endregion //Public Properties

		#region Private Properties

		#region ImageElementMap

		private Dictionary<ImageLayoutNode, ImageContainer> ImageElementMap
		{
			get
			{
				// Created on first use with room for two entries.
				if (this._imageElementMap == null)
				{
					this._imageElementMap = new Dictionary<ImageLayoutNode, ImageContainer>(2);
				}

				return this._imageElementMap;
			}
		}

		#endregion //ImageElementMap

		#region ImageLayoutNodeBinders

		private List<ImageLayoutNodeBinder> ImageLayoutNodeBinders
		{
			get
			{
				if(this._imageLayoutNodeBinders == null)
				{
					this._imageLayoutNodeBinders = new List<ImageLayoutNodeBinder>(2);
				}

				return this._imageLayoutNodeBinders;
			}
		}

		#endregion //ImageLayoutNodeBinders

		#region LineContents

		/// <summary>
		/// Created on first use with capacity 30; SetupForReuse clears it and keeps it.
		/// </summary>
		private List<LineContentProxy> LineContents
		{
			get
			{
                if (this._lineContents == null)
                {
                    this._lineContents = new List<LineContentProxy>(30);
                }

                return this._lineContents;
			}
		}

		#endregion //LineContents

		#region LineVisual

		private DocumentViewLineVisual LineVisual
		{
			get
			{
                return this._element;
            }
        }

		#endregion //LineVisual

		#region TextDecorationsCache

		static Dictionary<string, System.Windows.TextDecorationCollection> TextDecorationsCache
		{
			get
			{

				if (s_textDecorationsCache == null || s_textDecorationsCache.IsAlive == false)
				{
					s_textDecorationsCache = new WeakReference(new Dictionary<string, System.Windows.TextDecorationCollection>(5));
				}

				return CoreUtilities.GetWeakReferenceTargetSafe(s_textDecorationsCache) as Dictionary<string, System.Windows.TextDecorationCollection>; 
			}
		}

		#endregion //TextDecorationsCache

		#endregion //Private Properties

		#endregion //Properties

		#region LineContentProxy Class

		/// <summary>
		/// One drawn run: the text and settings of one or more adjacent line content pieces that
		/// share formatting, with geometry relative to the line. OverallWidth includes trailing
		/// spaces, while ContentWidth stops at the last character.
		/// </summary>
		internal class LineContentProxy
		{
			#region Constructor
			/// <summary>
			/// Copies the piece's text followed by one space per trailing space, along with its
			/// character settings, font and geometry. Example: text abc with 2 trailing spaces is
			/// stored as abc followed by two spaces.
			/// </summary>
			internal LineContentProxy(RichTextLineContent lineContent)
            {
                this.TextBuilder = new StringBuilder();
                if (lineContent.ContentType == RichTextLineContentType.DropCap)
                {
                    //the text of droped caps is on different line, skip it

                    this.TextBuilder.Append("");
                }
                else
                {
                    this.TextBuilder.Append(lineContent.Text);
                }
				// The count is converted to int before one space per trailing space is appended.
				this.TextBuilder.Append(new string(' ', (int)lineContent.TrailingSpaces));
                CharacterSettings settings = lineContent.CharacterSettings;
                this.Color = settings.Color;
                this.HighlightColor = settings.HighlightColor;
                this.Shading = settings.Shading;
                this.FontSpecification = lineContent.Font;
                this.OffsetX = lineContent.RelativeOffsetX.LogicalPixels;
                this.OffsetY = lineContent.RelativeOffsetY.LogicalPixels;
                this.OverallWidth = lineContent.OverallWidth.LogicalPixels;
                // ContentWidth is kept apart from OverallWidth because background fills and
                // single-run decorations stop at the last character.
                this.ContentWidth = lineContent.ContentWidth.LogicalPixels;
                this.TrailingSpacesWidth = lineContent.TrailingSpaceWidth.LogicalPixels;
                this.Height = lineContent.Height.LogicalPixels;
                this.IsJustified = lineContent.IsJustified;
                this.IsNewLine = lineContent.IsNewLine;
                this.IsParagraphMark = lineContent.IsParagraphMark;
                this.IsNewLineOrParagraphMark = lineContent.IsNewLineOrParagraphMark;
                this.IsTab = lineContent.IsTab;
                this.IsInListNumberGroup = lineContent.IsInListNumberGroup;
                // Image runs are recognized by their content being an ImageLayoutNode, and
                // ProcessImageContent reads that same object back from Content.
                this.IsImage = lineContent.Content is ImageLayoutNode;
                this.UnderlineType = settings.UnderlineType;
                this.UnderlineColor = settings.UnderlineColor;
                this.StrikeThrough = settings.StrikeThrough;
                this.DoubleStrikeThrough = settings.DoubleStrikeThrough;
                this.Content = lineContent.Content;
            }
			#endregion //Constructor

			#region Methods
			#region IsCompatibleWith
			/// <summary>
			/// Accepts the piece only when it starts where this run ends, within DoublesAreClose
			/// tolerance. It must have identical color, highlight, shading, underline, strike
			/// settings and font instance, and match the line-break and paragraph-mark kind.
			/// Neither side may be a tab, list-number content or an image, and a justified piece
			/// never joins. On acceptance its text and widths are appended here. Example: a run 50
			/// wide merged with a piece 30 wide whose characters end at 25 gives OverallWidth 80
			/// and ContentWidth 75.
			/// </summary>
			internal bool IsCompatibleWith(RichTextLineContent lineContent)
            {
                CharacterSettings settings = lineContent.CharacterSettings;
                if (RichTextEditorUtilities.DoublesAreClose(
                    this.OffsetX + this.OverallWidth,
                    lineContent.RelativeOffsetX.LogicalPixels) &&
                    this.Color == settings.Color &&
                    this.HighlightColor == settings.HighlightColor &&
                    this.Shading == settings.Shading &&
					// Using object instance equivalence should be safe in this case, as the
					// underlying ILayoutBlock instance will be in control of recreating its
					// Font property only when its content changes.
					(object)this.FontSpecification == (object)lineContent.Font &&
                    this.UnderlineType == settings.UnderlineType &&
                    this.UnderlineColor == settings.UnderlineColor &&
                    this.StrikeThrough == settings.StrikeThrough &&
                    this.DoubleStrikeThrough == settings.DoubleStrikeThrough &&
                    this.IsParagraphMark == lineContent.IsParagraphMark &&
                
                    this.IsNewLine == lineContent.IsNewLine &&
                    
                    !lineContent.IsTab &&
                    !this.IsTab &&
                    !lineContent.IsJustified &&
                    !lineContent.IsInListNumberGroup &&
                    !this.IsInListNumberGroup &&
                    !(lineContent.Content is ImageLayoutNode) && 
                    !this.IsImage)
                {
                    string lineContentText = lineContent.Text;
                    // Null or empty text adds nothing, but the trailing spaces are still appended.
                    if (false == string.IsNullOrEmpty(lineContentText))
                    {
                        this.TextBuilder.Append(lineContentText);
                    }
                    
                    this.TextBuilder.Append(new string(' ', (int)lineContent.TrailingSpaces));

                    double lineContentOverallWidth = lineContent.OverallWidth.LogicalPixels;
                    // OverallWidth grows by the full piece width, trailing spaces included.
                    this.OverallWidth += lineContentOverallWidth;
                    
                    // Unlike the two calculations above, this calculation must be different from simple accumulation.
                    // The "ContentWidth" must always draw only to the end of the last character, and not include all of the
                    // trailing spaces.
                    this.ContentWidth = this.OverallWidth - (lineContentOverallWidth - lineContent.ContentWidth.LogicalPixels);
                    this.TrailingSpacesWidth += lineContent.TrailingSpaceWidth.LogicalPixels;

                    return true;
                }

                return false;
            }
			#endregion //IsCompatibleWith
			#endregion //Methods

			#region Properties
			#region Text
			/// <summary>
			/// Built from the builder on each read.
			/// </summary>
			internal string Text
            {
                get
                {
                    return this.TextBuilder.ToString();
                }
            }
			#endregion //Text

			#region Color
			internal ColorInfo Color { get; private set; }
			#endregion //Color

			#region ContentWidth
			internal double ContentWidth { get; private set; }
			#endregion //ContentWidth

			#region HighlightColor
			internal HighlightColor? HighlightColor { get; private set; }
			#endregion //HighlightColor

			#region Shading
			internal Shading? Shading { get; private set; }
			#endregion //Shading

			#region FontSpecification
			internal FontSpecification FontSpecification { get; private set; }
            #endregion //FontSpecification

			#region IsJustified
			internal bool IsJustified { get; private set; }
			#endregion //IsJustified

            #region IsNewLine
            internal bool IsNewLine { get; private set; }

            #endregion //IsNewLine

            #region IsParagraphMark
            internal bool IsParagraphMark { get; private set; }

            #endregion //IsParagraphMark

            #region IsNewLineOrParagraphMark
            internal bool IsNewLineOrParagraphMark { get; private set; }

            #endregion //IsNewLineOrParagraphMark

            #region IsImage
            internal bool IsImage { get; private set; }
            #endregion //IsImage

            #region IsTab
            internal bool IsTab { get; private set; }
            #endregion //IsTab

            #region IsInListNumberGroup
            internal bool IsInListNumberGroup { get; private set; }
            #endregion //IsInListNumberGroup

            #region OffsetX
            internal double OffsetX { get; private set; }
            #endregion //OffsetX

            #region OffsetY
            internal double OffsetY { get; private set; }
            #endregion //OffsetY

            #region OverallWidth
            /// <summary>
            /// Writable from outside the run; IsCompatibleWith grows it as pieces merge.
            /// </summary>
            internal double OverallWidth { get; set; }
			#endregion //OverallWidth

            #region TrailingSpacesWidth
            internal double TrailingSpacesWidth { get; set; }
            #endregion //TrailingSpacesWidth

            #region Height
            internal double Height { get; private set; }

            #endregion //Height

            #region UnderlineType
            internal UnderlineType? UnderlineType { get; private set; }
            #endregion //UnderlineType

            #region UnderlineColor
            internal ColorInfo UnderlineColor { get; private set; }
            #endregion //UnderlineColor

            #region StrikeThrough
            internal bool? StrikeThrough { get; private set; }
            #endregion //StrikeThrough

            #region DoubleStrikeThrough
            internal bool? DoubleStrikeThrough { get; private set; }

            #endregion //DoubleStrikeThrough

            #region Content
            internal object Content { get; private set; }
			#endregion //Content

			#region ProcessedForUnderlineLength
			/// <summary>
			/// Set by GetLineLength once a segment covers this run;
			/// RefreshUnderlineAndStrikeThroughElements clears it.
			/// </summary>
			internal bool ProcessedForUnderlineLength { get; set; }
			#endregion //ProcessedForUnderlineLength

			#region ProcessedForStrikethroughLength
			/// <summary>
			/// Strike counterpart of the underline flag, set and cleared in the same places.
			/// </summary>
			internal bool ProcessedForStrikethroughLength { get; set; }
			#endregion //ProcessedForStrikethroughLength

			#region Private Properties

			#region TextBuilder

			private StringBuilder TextBuilder { get; set; }

			#endregion //TextBuilder

			#endregion //Private Properties
			#endregion //Properties
		}





		#endregion //LineContentProxy Class
	}
}
