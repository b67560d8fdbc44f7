using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
#if !SILVERLIGHT
using Infragistics.AutomationPeers;
#endif

namespace Infragistics.Controls.Editors.Primitives
{
    /// <summary>
    /// A presenter that displays a <see cref="RulerMarginPresenter"/> in the proper visual state and owns the associated 'ruler' panel of a <see cref="EditorDocumentView"/>.
    /// </summary>
    [TemplatePart(Name = RulerGridName, Type = typeof(Grid))]
    public class RulerMarginPresenter : MarginPresenterBase
    {
        #region Member Variables

        private const string RulerGridName = "RulerGrid";

        private Grid _rulerGrid;
        private List<Line> _tickMarkCache;
        private List<TextBlock> _textBlockCache;
        private TextDocumentAppearance _textBlockAppearance = null;
        private Shape _caretIndicatorElement;

        #endregion //Member Variables

        #region Constants

        private readonly double OVERALL_HEIGHT = 18;
        private readonly double SMALL_TICKMARK_HEIGHT = 5;
        private readonly double MEDIUM_TICKMARK_HEIGHT = 10;
        private readonly double LARGE_TICKMARK_HEIGHT = 15;
        private readonly double CARET_INDICATOR_WIDTH = 5;
        private readonly double TEXTBLOCK_FONTSIZE = 10;
        #endregion Constants

        #region Constructor

        static RulerMarginPresenter()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RulerMarginPresenter), new FrameworkPropertyMetadata(typeof(RulerMarginPresenter)));
        }

        internal RulerMarginPresenter(DocumentViewBase documentView, RulerMargin margin)
            : base(documentView, margin)
        {
            this.Height = OVERALL_HEIGHT;

            this.DocumentView.LayoutChanged += new EventHandler<DocumentViewLayoutChangedEventArgs>(DocumentView_LayoutChanged);
            this.DocumentView.SyntaxEditor.SelectionChanged += new EventHandler<SyntaxEditorSelectionChangedEventArgs>(SyntaxEditor_SelectionChanged);

            _textBlockAppearance = new TextDocumentAppearance();

            _textBlockAppearance.FontSize = TEXTBLOCK_FONTSIZE;
        }

        #endregion Constructor

        #region Base Class Overrides

        #region OnApplyTemplate

        /// <summary>
        /// Called when the template part is created for a specific instance of a control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _rulerGrid = this.GetTemplateChild(RulerGridName) as Grid;
            
            if (null == _rulerGrid)
            {
                throw new InvalidOperationException(SyntaxEditorUtilities.GetString("LE_MissingTemplatePart",
                    RulerGridName, typeof(Grid).Name, typeof(RulerMarginPresenter).Name));
            }

            this.ReleaseCachedElements();
        }

        #endregion //OnApplyTemplate

        #region OnUnloaded

        /// <summary>
        /// Callback invoked when the presenter is being recycled as a result of the associated margin being removed from the presenter list.
        /// </summary>
        protected internal override void OnUnloaded()
        {
            this.DocumentView.LayoutChanged -= new EventHandler<DocumentViewLayoutChangedEventArgs>(DocumentView_LayoutChanged);
            this.DocumentView.SyntaxEditor.SelectionChanged -= new EventHandler<SyntaxEditorSelectionChangedEventArgs>(SyntaxEditor_SelectionChanged);

            this.ReleaseCachedElements();
        }

        #endregion //OnUnloaded

        #endregion //Base Class Overrides

        #region Properties

        #region Private

        private Shape CaretIndicatorElement
        {
            get
            {
                if (null == _caretIndicatorElement)
                {
                    _caretIndicatorElement = new Ellipse();

                    _caretIndicatorElement.Width = CARET_INDICATOR_WIDTH;
                    _caretIndicatorElement.Height = CARET_INDICATOR_WIDTH;

                    _caretIndicatorElement.RenderTransform = new TranslateTransform();
                    _caretIndicatorElement.HorizontalAlignment = HorizontalAlignment.Left;
                    _caretIndicatorElement.VerticalAlignment = VerticalAlignment.Top;

#if !SILVERLIGHT
                    _caretIndicatorElement.SetValue(AutomationProperties.AutomationIdProperty, "caretPositionIndicator");
#endif
                }

                return _caretIndicatorElement;
            }
        }

        private List<TextBlock> TextBlockCache
        {
            get
            {
                if (null == _textBlockCache)
                    _textBlockCache = new List<TextBlock>(10);

                return _textBlockCache;
            }
        }

        private List<Line> TickMarkCache
        {
            get
            {
                if (null == _tickMarkCache)
                    _tickMarkCache = new List<Line>(70);

                return _tickMarkCache;
            }
        }
        #endregion Private

        #endregion Properties

        #region Methods

        #region Private

        private bool AreClose(double value1, double value2)
        {
            if (value1 == value2)
            {
                return true;
            }

            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131e-016;
            double delta = value1 - value2;
            return ((-eps < delta) && (eps > delta));
        }

        #region DocumentView_LayoutChanged

        private void DocumentView_LayoutChanged(object sender, DocumentViewLayoutChangedEventArgs e)
        {
            this.UpdateRuler();
        }

        #endregion //DocumentView_LayoutChanged	

        #region GetCachedTextBlockElement

        private TextBlock GetCachedTextBlockElement()
        {
            TextBlock element = null;
            List<TextBlock> elementCache = this.TextBlockCache;

            if (elementCache.Count > 0)
            {
                element = elementCache[0];
                elementCache.RemoveAt(0);
            }
            else
            {
                element = new TextBlock();

                element.FontSize = TEXTBLOCK_FONTSIZE;
                element.RenderTransform = new TranslateTransform();
                element.VerticalAlignment = VerticalAlignment.Top;                
                element.Margin = new Thickness(0, 1, 3, 2);
            }

            return element;
        }

        #endregion GetCachedTextBlockElement

        #region GetCachedTickMarkElement

        private Line GetCachedTickMarkElement()
        {
            Line element = null;
            List<Line> elementCache = this.TickMarkCache;

            if (elementCache.Count > 0)
            {
                element = elementCache[0];
                elementCache.RemoveAt(0);
            }
            else
            {
                element = new Line();

                element.VerticalAlignment = VerticalAlignment.Bottom;
                element.RenderTransform = new TranslateTransform();
            }

            return element;
        }

        #endregion GetCachedTickMarkElement

        #region ReleaseCachedElements

        private void ReleaseCachedElements()
        {
            _caretIndicatorElement = null;

            this.TickMarkCache.Clear();
            this.TextBlockCache.Clear();
        }

        #endregion ReleaseCachedElements

        #region SyntaxEditor_SelectionChanged

        private void SyntaxEditor_SelectionChanged(object sender, SyntaxEditorSelectionChangedEventArgs e)
        {
            this.UpdateRuler();
        }

        #endregion //SyntaxEditor_SelectionChanged	

        #region UpdateRuler

        private void UpdateRuler()
        {
            if (_rulerGrid == null)
                return;

            #region Setup and calculations

            // We're going to use the editor view's width to calculate how many tick marks and labels to display. Use the rectangle available for content and not the total width.
            DocumentViewBase documentView = this.DocumentView;

            Rect textAreaBounds = documentView.TextAreaBounds;
            double textAreaWidth = textAreaBounds.Width;

            // We need to know the offset introduced by margins on the left (e.g. line numbers) so that we can offset our drawing accordingly.
            double leftMarginWidth = documentView.GetMarginAreaWidth(EditorDocumentViewMarginLocation.Left);

            // We also need the tick mark offset that is introduced by the HorizontalLineOffset of the editor view so that everything is in sync. We can find out what to skip at the beginning in our algorithm by determining our initial iteration and any offset that our drawing of tick marks must be shifted by.
            XamSyntaxEditor editor = documentView.SyntaxEditor;

            this.Background = editor.RulerMarginBackground;
            this.BorderBrush = editor.RulerMarginBorderBrush;

            double averageCharacterWidth = editor.ControlAppearance.GetStringSize("B", true).Width;

            int numberOfTickMarks = (int)(textAreaWidth / averageCharacterWidth + 2.0);

            int initialIteration = 0;
            double horizontalLineOffset = documentView.HorizontalLineOffset;
            double tickMarkOffset = 0;

            while (horizontalLineOffset > 0)
            {
                if (AreClose(horizontalLineOffset, averageCharacterWidth))
                {
                    tickMarkOffset = 0;
                    initialIteration = initialIteration + 1;
                    break;
                }
                else if (horizontalLineOffset < averageCharacterWidth)
                {
                    tickMarkOffset = averageCharacterWidth - horizontalLineOffset;

                    if (tickMarkOffset <= 0)
                        break;

                    initialIteration = initialIteration + 1;
                    break;
                }
                horizontalLineOffset -= averageCharacterWidth;

                initialIteration = initialIteration + 1;
            }

            double tickMarkPosition = leftMarginWidth + tickMarkOffset;
            #endregion //Setup and calculations

            #region Initialization

            UIElementCollection rulerElements = _rulerGrid.Children;

            Size textBlockElementSize = _textBlockAppearance.GetStringSize("3", true); 
            double textBlockHeight = textBlockElementSize.Height;

            Shape caretIndicatorElement = this.CaretIndicatorElement;

            // Default to collapsed until we can figure out whether it should be shown or not.
            caretIndicatorElement.Visibility = Visibility.Collapsed;

            #endregion // Initialization

            // Using information above, do the loop
            for (int i = 0; i < numberOfTickMarks; i++)
            {
                double tickMarkHeight = 0;

                // Check for 1 position index where we need to add numbers and display large tick marks
                if (initialIteration == 0 || (initialIteration + 1) % 10 == 0)
                {
                    tickMarkHeight = LARGE_TICKMARK_HEIGHT;

                    TextBlock textBlock = this.GetCachedTextBlockElement();

                    textBlock.Text = (initialIteration + 1).ToString();
                    textBlock.Foreground = editor.RulerMarginTextBrush;

                    ((TranslateTransform)textBlock.RenderTransform).X = tickMarkPosition + 2;
                    ((TranslateTransform)textBlock.RenderTransform).Y = OVERALL_HEIGHT - SMALL_TICKMARK_HEIGHT - textBlockHeight; // Align it so that it's sitting right on top of where the small tick mark is drawn

                    if (!rulerElements.Contains(textBlock))
                        rulerElements.Add(textBlock);
                }
                else if ((initialIteration + 1) % 5 == 0)
                {
                    // Add a medium tick mark
                    tickMarkHeight = MEDIUM_TICKMARK_HEIGHT;
                }
                else
                {
                    // Add a small tick mark
                    tickMarkHeight = SMALL_TICKMARK_HEIGHT;
                }

                // If this next position index is equal to the caret position in the editor, then we will add a small oval, top-aligned, sitting in this tick mark's position
                bool showCaretIndicator = false;
                EditorDocumentView editorDocumentView = documentView as EditorDocumentView;
                if (editorDocumentView != null)
                {
                    showCaretIndicator = (editorDocumentView.Caret.CharacterDisplayColumn - 1) == initialIteration;
                }

                // Draw the actual tick mark
                Line tickMark = this.GetCachedTickMarkElement();
                tickMark.Stroke = editor.RulerMarginTickMarkBrush;
                tickMark.Y1 = OVERALL_HEIGHT - tickMarkHeight;
                tickMark.Y2 = OVERALL_HEIGHT;
                ((TranslateTransform)tickMark.RenderTransform).X = tickMarkPosition;

                if (!rulerElements.Contains(tickMark))
                    rulerElements.Add(tickMark);

                if (showCaretIndicator && documentView is EditorDocumentView && ((EditorDocumentView)documentView).IsActive)
                {
                    caretIndicatorElement.Visibility = Visibility.Visible;
                    caretIndicatorElement.Fill = editor.RulerMarginCaretPositionHighlightBrush;
                    ((TranslateTransform)caretIndicatorElement.RenderTransform).X = tickMarkPosition + (averageCharacterWidth / 2) - (CARET_INDICATOR_WIDTH / 2);
                    ((TranslateTransform)caretIndicatorElement.RenderTransform).Y = OVERALL_HEIGHT - CARET_INDICATOR_WIDTH;

                    if (!rulerElements.Contains(caretIndicatorElement))
                        rulerElements.Add(caretIndicatorElement);
                }


                // Increment
                tickMarkPosition += averageCharacterWidth;
                initialIteration += 1;
            }

            #region Cleanup and caching

            foreach (TextBlock cachedElement in this.TextBlockCache)
            {
                if (rulerElements.Contains(cachedElement))
                    rulerElements.Remove(cachedElement);
            }

            this.TextBlockCache.Clear();

            foreach (UIElement element in rulerElements)
            {
                if (element is TextBlock)
                    this.TextBlockCache.Add(element as TextBlock);
            }

            foreach (Line cachedElement in this.TickMarkCache)
            {
                if (rulerElements.Contains(cachedElement))
                    rulerElements.Remove(cachedElement);
            }

            this.TickMarkCache.Clear();

            foreach (UIElement element in rulerElements)
            {
                if (element is Line)
                    this.TickMarkCache.Add(element as Line);
            }

            #endregion // Cleanup and caching
        }

        #endregion //UpdateRuler			
    
		#endregion Private

		#endregion Methods
    }
}
