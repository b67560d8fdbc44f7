// Stand-in for the Infragistics XamSyntaxEditor view model (Infragistics.WPF.Controls.Editors.XamSyntaxEditor), not served by any registry.
// Written minimally for the repo's fragment 069 (XamSyntaxEditor): visible lines, caret, margins, adornment layers,
// appearances, clipboard data, undo units, commands and the editor helpers the fragment calls.
namespace Infragistics.Controls.Editors
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Infragistics.Documents;
    using Infragistics.Documents.Parsing;
    using Infragistics.Undo;

    /// <summary>Something placed relative to other items by key (adornment layers, margins).</summary>
    public interface ISupportPositioning
    {
        string Key { get; }

        /// <summary>Keys of the items this one must come before.</summary>
        IList<string> PositionBefore { get; }

        /// <summary>Keys of the items this one must come after.</summary>
        IList<string> PositionAfter { get; }
    }

    /// <summary>Orders items so each comes after the items it names in PositionAfter and before those in PositionBefore.</summary>
    internal static class PositionSorter
    {
        internal static void Sort<T>(List<T> items, out bool isValid, IComparer<T> tieBreaker) where T : ISupportPositioning
        {
            isValid = true;
            var byKey = items.Where(i => i.Key != null).GroupBy(i => i.Key).ToDictionary(g => g.Key, g => g.First());
            var edges = items.ToDictionary(i => (ISupportPositioning)i, i => new HashSet<ISupportPositioning>());
            foreach (var item in items)
            {
                foreach (var k in item.PositionAfter ?? new string[0])
                    if (byKey.TryGetValue(k, out var other))
                        edges[item].Add(other);
                foreach (var k in item.PositionBefore ?? new string[0])
                    if (byKey.TryGetValue(k, out var other))
                        edges[other].Add(item);
            }

            var result = new List<T>();
            var state = new Dictionary<ISupportPositioning, int>();
            bool ok = true;
            void Visit(T item)
            {
                state.TryGetValue(item, out int s);
                if (s == 2)
                    return;
                if (s == 1)
                {
                    ok = false;
                    return;
                }

                state[item] = 1;
                foreach (var dep in edges[item].OfType<T>())
                    Visit(dep);
                state[item] = 2;
                result.Add(item);
            }

            foreach (var item in items)
                Visit(item);
            isValid = ok;
            items.Clear();
            items.AddRange(result);
        }
    }

    public class AdornmentLayerInfo : ISupportPositioning
    {
        public AdornmentLayerInfo(string key, string[] positionBefore, string[] positionAfter)
        {
            this.Key = key;
            this.PositionBefore = positionBefore ?? new string[0];
            this.PositionAfter = positionAfter ?? new string[0];
        }

        public static AdornmentLayerInfo TextBackground { get; } = new AdornmentLayerInfo("TextBackground", new[] { "TextForeground" }, null);
        public static AdornmentLayerInfo TextForeground { get; } = new AdornmentLayerInfo("TextForeground", null, new[] { "TextBackground" });
        public static AdornmentLayerInfo Selection { get; } = new AdornmentLayerInfo("Selection", new[] { "TextForeground" }, new[] { "TextBackground" });
        public static AdornmentLayerInfo SyntaxError { get; } = new AdornmentLayerInfo("SyntaxError", null, new[] { "TextForeground" });
        public static AdornmentLayerInfo Caret { get; } = new AdornmentLayerInfo("Caret", null, new[] { "TextForeground" });
        public string Key { get; }
        public IList<string> PositionBefore { get; }
        public IList<string> PositionAfter { get; }
    }

    /// <summary>An element shown in an adornment layer at a pixel location.</summary>
    public class AdornmentInfo
    {
        public AdornmentInfo(UIElement element) => this.Element = element;

        public UIElement Element { get; }

        public Point PixelLocation
        {
            get => new Point(Canvas.GetLeft(this.Element), Canvas.GetTop(this.Element));
            set
            {
                Canvas.SetLeft(this.Element, value.X);
                Canvas.SetTop(this.Element, value.Y);
            }
        }
    }

    /// <summary>A canvas of adornments drawn over (or under) the text of a view.</summary>
    public class AdornmentLayer : Canvas
    {
        private readonly List<AdornmentInfo> adornments = new List<AdornmentInfo>();

        public AdornmentLayer(DocumentViewBase documentView, AdornmentLayerInfo adornmentLayerInfo)
        {
            this.DocumentView = documentView;
            this.AdornmentLayerInfo = adornmentLayerInfo;
            this.IsHitTestVisible = false;
        }

        public DocumentViewBase DocumentView { get; }
        public AdornmentLayerInfo AdornmentLayerInfo { get; }
        public IReadOnlyList<AdornmentInfo> Adornments => this.adornments;

        public AdornmentInfo AddAdornment(UIElement element, Point location, object tag)
        {
            var info = new AdornmentInfo(element);
            this.Children.Add(element);
            info.PixelLocation = location;
            this.adornments.Add(info);
            return info;
        }

        public void RemoveAdornment(AdornmentInfo info)
        {
            this.Children.Remove(info.Element);
            this.adornments.Remove(info);
        }

        public void RemoveAllAdornments()
        {
            this.Children.Clear();
            this.adornments.Clear();
        }
    }

    /// <summary>The layer that holds the text lines.</summary>
    public class TextAdornmentLayer : AdornmentLayer
    {
        public TextAdornmentLayer(DocumentViewBase documentView, AdornmentLayerInfo adornmentLayerInfo) : base(documentView, adornmentLayerInfo) { }
    }

    /// <summary>Base of the classes that draw adornments (selection, squiggles…) in a layer of a view.</summary>
    public abstract class SyntaxEditorAdornmentGeneratorBase
    {
        private AdornmentLayer adornmentLayer;

        protected SyntaxEditorAdornmentGeneratorBase(DocumentViewBase documentView, AdornmentLayerInfo layerInfo)
        {
            this.DocumentView = documentView;
            this.LayerInfo = layerInfo;
        }

        public DocumentViewBase DocumentView { get; }
        public AdornmentLayerInfo LayerInfo { get; }
        public XamSyntaxEditor SyntaxEditor => this.DocumentView?.SyntaxEditor;

        /// <summary>The layer this generator draws in (created on first use).</summary>
        public AdornmentLayer AdornmentLayer => this.adornmentLayer ??= new AdornmentLayer(this.DocumentView, this.LayerInfo);

        protected internal virtual void OnRefreshAdornments() { }
        protected internal virtual void OnTextAreaInitialized() { }
        protected internal virtual void OnUnloaded() { }
    }

    public abstract class AdornmentGeneratorProvider
    {
        public abstract SyntaxEditorAdornmentGeneratorBase CreateAdornmentGenerator(DocumentViewBase documentView);
    }

    /// <summary>Draws the caret as a thin rectangle at the caret's location.</summary>
    public class CaretAdornmentGeneratorProvider : AdornmentGeneratorProvider
    {
        public override SyntaxEditorAdornmentGeneratorBase CreateAdornmentGenerator(DocumentViewBase documentView) => new CaretAdornmentGenerator(documentView);

        private sealed class CaretAdornmentGenerator : SyntaxEditorAdornmentGeneratorBase
        {
            private AdornmentInfo caret;

            public CaretAdornmentGenerator(DocumentViewBase view) : base(view, AdornmentLayerInfo.Caret) { }

            protected internal override void OnRefreshAdornments()
            {
                if (!(this.DocumentView is EditorDocumentView view))
                    return;
                if (this.caret == null)
                    this.caret = this.AdornmentLayer.AddAdornment(new System.Windows.Shapes.Rectangle { Width = 1, Height = 14, Fill = Brushes.Black }, new Point(), null);
                this.caret.PixelLocation = view.Caret.PixelLocation;
            }
        }
    }

    /// <summary>Highlights the caret's line.</summary>
    public class CurrentLineHighlightAdornmentGeneratorProvider : AdornmentGeneratorProvider
    {
        public override SyntaxEditorAdornmentGeneratorBase CreateAdornmentGenerator(DocumentViewBase documentView) => new LineHighlight(documentView);

        private sealed class LineHighlight : SyntaxEditorAdornmentGeneratorBase
        {
            private AdornmentInfo band;

            public LineHighlight(DocumentViewBase view) : base(view, AdornmentLayerInfo.TextBackground) { }

            protected internal override void OnRefreshAdornments()
            {
                if (!(this.DocumentView is EditorDocumentView view))
                    return;
                var line = view.ViewLineFromLineIndex(view.Caret.TextLocation.Line);
                if (line == null)
                    return;
                if (this.band == null)
                    this.band = this.AdornmentLayer.AddAdornment(new System.Windows.Shapes.Rectangle { Fill = new SolidColorBrush(Color.FromArgb(24, 0, 0, 255)) }, new Point(), null);
                ((FrameworkElement)this.band.Element).Width = Math.Max(0, line.LineWidth);
                ((FrameworkElement)this.band.Element).Height = line.Bounds.Height;
                this.band.PixelLocation = new Point(0, line.Bounds.Top);
            }
        }
    }

    /// <summary>Shows whitespace characters (the stand-in draws nothing extra).</summary>
    public class WhitespaceAdornmentGeneratorProvider : AdornmentGeneratorProvider
    {
        public override SyntaxEditorAdornmentGeneratorBase CreateAdornmentGenerator(DocumentViewBase documentView) => new Whitespace(documentView);

        private sealed class Whitespace : SyntaxEditorAdornmentGeneratorBase
        {
            public Whitespace(DocumentViewBase view) : base(view, AdornmentLayerInfo.TextForeground) { }
        }
    }

    /// <summary>The look of a kind of text (foreground, font…); unset members come from the editor.</summary>
    public class TextDocumentAppearance
    {
        /// <summary>The measuring cache shared by all appearances (sizes of measured strings per font).</summary>
        public static object MeasureHelpersCache { get; } = new Dictionary<string, Size>();

        public static bool IsBoldFromFontWeight(FontWeight weight) => weight.ToOpenTypeWeight() >= FontWeights.Bold.ToOpenTypeWeight();

        public static bool IsItalicFromFontStyle(FontStyle style) => style == FontStyles.Italic || style == FontStyles.Oblique;

        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
        public FontFamily FontFamily { get; set; }

        /// <summary>The font size; NaN when not set.</summary>
        public double FontSize { get; set; } = double.NaN;
        public bool FontBold { get; set; }
        public bool FontItalic { get; set; }
        public TextFormattingMode? TextFormattingMode { get; set; }

        public bool IsBackgroundSet => this.Background != null;

        public Typeface Typeface => new Typeface(this.FontFamily ?? new FontFamily("Consolas"), this.FontItalic ? FontStyles.Italic : FontStyles.Normal,
            this.FontBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);

        private double FontSizeResolved => double.IsNaN(this.FontSize) ? 12 : this.FontSize;

        public bool IsFontFixedSize
        {
            get
            {
                var name = (this.FontFamily ?? new FontFamily("Consolas")).Source;
                return name.IndexOf("Consolas", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Courier", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Mono", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        public Size GetStringSize(string text) => this.GetStringSize(text, true);

        /// <summary>The size of <paramref name="text"/> in this appearance.</summary>
        public Size GetStringSize(string text, bool includeTrailingWhitespace)
        {
            text ??= string.Empty;
            var ft = new FormattedText(text.Length == 0 ? " " : text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, this.Typeface, this.FontSizeResolved, this.Foreground ?? Brushes.Black, 1.0);
            double width = text.Length == 0 ? 0 : includeTrailingWhitespace ? ft.WidthIncludingTrailingWhitespace : ft.Width;
            return new Size(width, Math.Max(ft.Height, ft.Extent));
        }

        /// <summary>The kerning between two characters (none in the stand-in).</summary>
        public double GetCharacterPairKerningAdjustment(char first, char second) => 0;

        /// <summary>A copy with the unset members taken from <paramref name="fallback"/>.</summary>
        internal TextDocumentAppearance Merge(TextDocumentAppearance fallback)
        {
            if (fallback == null)
                return this;
            return new TextDocumentAppearance
            {
                Foreground = this.Foreground ?? fallback.Foreground,
                Background = this.Background ?? fallback.Background,
                FontFamily = this.FontFamily ?? fallback.FontFamily,
                FontSize = double.IsNaN(this.FontSize) ? fallback.FontSize : this.FontSize,
                FontBold = this.FontBold || fallback.FontBold,
                FontItalic = this.FontItalic || fallback.FontItalic,
            };
        }
    }

    /// <summary>Maps classifications (identifier, comment…) to appearances; unmapped ones come from DefaultMap.</summary>
    public class ClassificationAppearanceMap
    {
        private readonly Dictionary<ClassificationType, TextDocumentAppearance> map = new Dictionary<ClassificationType, TextDocumentAppearance>();
        private AmbientPropertyManager ambient;

        public event EventHandler MappingsChanged;

        public ClassificationAppearanceMap DefaultMap { get; set; }

        public XamSyntaxEditor SyntaxEditor { get; set; }

        /// <summary>Maps <paramref name="classification"/> to <paramref name="appearance"/>; false when it was mapped and <paramref name="replaceExisting"/> is false.</summary>
        public bool AddMapEntry(ClassificationType classification, TextDocumentAppearance appearance, bool replaceExisting)
        {
            if (classification == null)
                throw new ArgumentNullException(nameof(classification));
            if (this.map.ContainsKey(classification) && !replaceExisting)
                return false;
            this.map[classification] = appearance;
            this.MappingsChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool RemoveMapEntry(ClassificationType classification)
        {
            bool removed = this.map.Remove(classification);
            if (removed)
                this.MappingsChanged?.Invoke(this, EventArgs.Empty);
            return removed;
        }

        /// <summary>The appearance of <paramref name="classification"/> (this map's, else the default map's), completed from the editor's font and colors.</summary>
        public TextDocumentAppearance GetAppearance(ClassificationType classification)
        {
            this.map.TryGetValue(classification ?? ClassificationType.Undefined, out var own);
            var fromDefault = this.DefaultMap != null && this.DefaultMap != this ? this.DefaultMap.GetAppearance(classification) : null;
            var editor = this.SyntaxEditor;
            var baseAppearance = new TextDocumentAppearance
            {
                Foreground = editor?.Foreground ?? Brushes.Black,
                FontFamily = editor?.FontFamily,
                FontSize = editor?.FontSize ?? double.NaN,
            };
            return (own ?? new TextDocumentAppearance()).Merge(fromDefault ?? baseAppearance).Merge(baseAppearance);
        }

        internal void OnAmbientPropertyChanged(AmbientPropertyManager manager)
        {
            this.ambient = manager;
            this.MappingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Text put on the clipboard or dragged by the editor.</summary>
    public class SyntaxEditorDataObject
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public SyntaxEditorDataObject(object data, string format)
        {
            this.data[format] = data;
        }

        public object GetData(string format) => this.data.TryGetValue(format, out var d) ? d : null;

        public bool GetDataPresent(string format) => this.data.ContainsKey(format);

        public static SyntaxEditorDataObject FromDataObject(IDataObject dataObject)
        {
            if (dataObject == null)
                return null;
            string text = dataObject.GetData(DataFormats.UnicodeText) as string ?? dataObject.GetData(DataFormats.Text) as string;
            return text == null ? null : new SyntaxEditorDataObject(text, SyntaxEditorDataFormats.Text);
        }

        public DataObject ToDataObject()
        {
            var d = new DataObject();
            if (this.GetData(SyntaxEditorDataFormats.Text) is string s)
                d.SetText(s);
            return d;
        }
    }

    public static class SyntaxEditorDataFormats
    {
        public static readonly string Text = DataFormats.UnicodeText;
    }

    /// <summary>Edits of one editor operation, undone together; the view's selection is restored with them.</summary>
    public class EditorUndoTransaction : UndoTransaction
    {
        public EditorUndoTransaction(TextDocument document, DocumentViewBase view) : base("Edit", null)
        {
            this.Document = document;
            this.View = view;
        }

        public TextDocument Document { get; }
        public DocumentViewBase View { get; }
    }

    /// <summary>A change of the selection, recorded so undo restores it.</summary>
    public class SelectionUndoUnit : UndoUnit
    {
        private readonly TextLocation oldStart;
        private readonly TextLocation oldEnd;

        public SelectionUndoUnit(TextDocument document, DocumentViewBase view, TextLocation oldStart, TextLocation oldEnd, bool wasNormalized)
        {
            this.Document = document;
            this.View = view;
            this.oldStart = oldStart;
            this.oldEnd = oldEnd;
        }

        public TextDocument Document { get; }
        public DocumentViewBase View { get; }
        public override object Target => this.View;

        public override void Execute(bool isUndo)
        {
            if (this.View is EditorDocumentView view && isUndo)
            {
                var snapshot = this.Document.CurrentSnapshot;
                view.SelectionManager.SelectionStart = SnapshotPoint.FromTextLocation(this.oldStart, snapshot);
                view.SelectionManager.SelectionEnd = SnapshotPoint.FromTextLocation(this.oldEnd, snapshot);
            }
        }
    }

    /// <summary>An indent or outdent of lines.</summary>
    public class IndentOutdentUndoUnit : UndoUnit
    {
        public IndentOutdentUndoUnit(TextDocument document, int startLine, int lineCount, bool isIndentOperation)
        {
            this.Document = document;
            this.StartLine = startLine;
            this.LineCount = lineCount;
            this.IsIndentOperation = isIndentOperation;
        }

        public TextDocument Document { get; }
        public int StartLine { get; }
        public int LineCount { get; }
        public bool IsIndentOperation { get; }
        public override object Target => this.Document;

        public override void Execute(bool isUndo)
        {
            if (this.IsIndentOperation != isUndo)
                this.Document.IndentLines(this.StartLine, this.LineCount);
            else
                this.Document.OutdentLines(this.StartLine, this.LineCount);
        }
    }

    public enum DocumentViewLinePartType { Text, Tab }

    public interface IDocumentViewLinePart
    {
        DocumentViewLinePartType PartType { get; }
        string Text { get; }
        double Left { get; }
        double Width { get; }
    }

    /// <summary>A run of one appearance in a view line (text, or a tab).</summary>
    public class DocumentViewLinePartInfo : IDocumentViewLinePart
    {
        public DocumentViewLinePartInfo(DocumentViewLine viewLine, DocumentViewLinePartType partType, string text, double left, TextDocumentAppearance appearance)
            : this(viewLine, partType, text, left, appearance, appearance?.GetStringSize(text, true).Width ?? 0)
        {
        }

        public DocumentViewLinePartInfo(DocumentViewLine viewLine, DocumentViewLinePartType partType, string text, double left, TextDocumentAppearance appearance, double width)
        {
            this.ViewLine = viewLine;
            this.PartType = partType;
            this.Text = text ?? string.Empty;
            this.Left = left;
            this.Appearance = appearance;
            this.Width = width;
        }

        public DocumentViewLine ViewLine { get; }
        public DocumentViewLinePartType PartType { get; }
        public string Text { get; private set; }
        public double Left { get; }
        public double Width { get; set; }
        public TextDocumentAppearance Appearance { get; }
        public FormattedText FormattedText { get; set; }

        public void AppendText(string text)
        {
            this.Text += text;
            this.Width += this.Appearance?.GetStringSize(text, true).Width ?? 0;
            this.FormattedText = null;
        }

        /// <summary>True when <paramref name="other"/> can be merged into this part (same kind and look).</summary>
        public bool IsCompatibleWith(DocumentViewLinePartInfo other)
        {
            return other != null && other.PartType == this.PartType && this.PartType == DocumentViewLinePartType.Text
                   && Equals(other.Appearance?.Foreground, this.Appearance?.Foreground) && Equals(other.Appearance?.Background, this.Appearance?.Background)
                   && other.Appearance?.FontBold == this.Appearance?.FontBold && other.Appearance?.FontItalic == this.Appearance?.FontItalic;
        }
    }

    /// <summary>One shown line of a view: the snapshot line, its bounds and its measured parts.</summary>
    public class DocumentViewLine
    {
        private readonly DocumentViewLineVisual visual;
        private readonly DocumentViewBase view;

        internal DocumentViewLine(DocumentViewBase view, SnapshotLineInfo line, double top)
        {
            this.view = view;
            this.SnapshotLineInfo = line;
            var editor = view.SyntaxEditor;
            var map = editor?.ClassificationAppearanceMapResolved;
            this.DefaultAppearance = map?.GetAppearance(ClassificationType.Identifier) ?? new TextDocumentAppearance { Foreground = Brushes.Black };
            double tab = (view.Document?.TabExtent ?? 4) * this.DefaultAppearance.GetStringSize(" ", true).Width;
            this.visual = new DocumentViewLineVisual(this, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tab, this.DefaultAppearance);
            double height = this.DefaultAppearance.GetStringSize("W", true).Height;
            this.Bounds = new Rect(0, top, 0, height);
            for (int i = 0; i < line.TokenCount; i++)
            {
                var token = line.GetTokenAtIndex(i, false);
                if (token == null || token.IsEndOfStream || token.OffsetInLine >= line.TextLength)
                    continue;
                var appearance = map?.GetAppearance(token.ClassificationType) ?? this.DefaultAppearance;
                this.visual.PartManager.AddText(token.Text, appearance);
            }

            this.visual.PartManager.FinalizeContent();
            this.Bounds = new Rect(0, top, this.visual.PartManager.LineWidth, Math.Max(height, this.visual.PartManager.LineHeight));
        }

        public SnapshotLineInfo SnapshotLineInfo { get; }
        public Rect Bounds { get; private set; }
        public TextDocumentAppearance DefaultAppearance { get; }
        public double LineWidth => this.visual.PartManager.LineWidth;
        public TextLocation LineStartTextLocation => new TextLocation(this.SnapshotLineInfo.LineIndex, 0);
        public TextLocation LineEndTextLocation => new TextLocation(this.SnapshotLineInfo.LineIndex, this.SnapshotLineInfo.TextLength);
        public Point LineFirstCharacterPoint => new Point(0, this.Bounds.Top);
        public Point LineEndPoint => new Point(this.LineWidth, this.Bounds.Top);
        public bool IsFirstLine => this.SnapshotLineInfo.LineIndex == 0;
        public bool IsLastLine => this.SnapshotLineInfo.LineIndex == this.SnapshotLineInfo.Snapshot.LineCount - 1;
        public bool IsFirstVisibleLine => this.view.VisibleLines.Count > 0 && this.view.VisibleLines[0] == this;
        public bool IsLastVisibleLine => this.view.VisibleLines.Count > 0 && this.view.VisibleLines[this.view.VisibleLines.Count - 1] == this;
        internal DrawingVisual Visual => this.visual;

        public bool ContainsOffset(int offset) => offset >= this.SnapshotLineInfo.OverallOffset && offset <= this.SnapshotLineInfo.OverallOffset + this.SnapshotLineInfo.TextLength;

        public double GetXOffsetFromCharacterIndex(int characterIndex) => this.visual.PartManager.GetXOffsetFromCharacterIndex(characterIndex);

        public Point PointFromCharacterIndex(int characterIndex) => this.visual.PartManager.PointFromCharacterIndex(characterIndex);

        public TextLocation TextLocationFromPoint(Point point) => this.visual.PartManager.TextLocationFromPoint(point);

        /// <summary>True when the character is within the horizontally visible part of the text area.</summary>
        public bool IsCharacterInView(int characterIndex)
        {
            double x = this.GetXOffsetFromCharacterIndex(characterIndex) - this.view.HorizontalLineOffset;
            return x >= 0 && x <= this.view.TextAreaBounds.Width;
        }

        /// <summary>The part of <paramref name="span"/> (document offsets) that lies on this line.</summary>
        public TextSpan GetIntersectionWithTextSpan(TextSpan span)
        {
            var lineSpan = new TextSpan(this.SnapshotLineInfo.OverallOffset, this.SnapshotLineInfo.TextLength);
            return lineSpan.Intersection(span) ?? TextSpan.Empty;
        }

        public double GetPixelLengthOfTextSpan(TextSpan span)
        {
            int start = span.Start - this.SnapshotLineInfo.OverallOffset;
            return this.GetXOffsetFromCharacterIndex(start + span.Length) - this.GetXOffsetFromCharacterIndex(start);
        }
    }

    /// <summary>The lines a view shows.</summary>
    public class DocumentViewLineCollection : Collection<DocumentViewLine>
    {
        public double WidthOfLongestLine { get; set; }
        public double HeightOfVisibleLineArea { get; set; }
        public int ComputedMaxNumberOfVisibleLines { get; set; }
        public double AverageVisibleLineHeight => this.Count == 0 ? 16 : this.Average(l => l.Bounds.Height);

        /// <summary>The number of characters on the lines (with their line breaks).</summary>
        public int TotalLength => this.Sum(l => l.SnapshotLineInfo.Length);
    }

    /// <summary>Builds the visible lines of a view from its first visible line and the text area's height.</summary>
    internal class VisibleLinesManager
    {
        private readonly DocumentViewBase view;
        private readonly DocumentViewLineCollection lines = new DocumentViewLineCollection();
        private bool rebuild = true;
        private TextDocumentSnapshot builtFor;
        private int builtFirstLine = -1;

        internal VisibleLinesManager(DocumentViewBase view) => this.view = view;

        internal DocumentViewLineCollection VisibleLines
        {
            get
            {
                var snapshot = this.view.CurrentSnapshot;
                if (snapshot != null && (this.rebuild || snapshot != this.builtFor || this.builtFirstLine != this.view.FirstVisibleLineNumber))
                    this.Build(snapshot);
                return this.lines;
            }
        }

        internal void ForceVisibleLinesRebuildOnNextLayoutPass() => this.rebuild = true;

        internal void ResetLongestLinesCache() => this.lines.WidthOfLongestLine = 0;

        private void Build(TextDocumentSnapshot snapshot)
        {
            this.rebuild = false;
            this.builtFor = snapshot;
            this.builtFirstLine = this.view.FirstVisibleLineNumber;
            this.lines.Clear();
            double height = this.view.TextAreaBounds.Height;
            if (double.IsNaN(height) || height <= 0)
                height = double.PositiveInfinity;
            double top = 0;
            for (int i = Math.Max(0, this.builtFirstLine); i < snapshot.LineCount && top < height; i++)
            {
                var line = new DocumentViewLine(this.view, snapshot.LineFromIndex(i), top);
                this.lines.Add(line);
                top = line.Bounds.Bottom;
                this.lines.WidthOfLongestLine = Math.Max(this.lines.WidthOfLongestLine, line.LineWidth);
            }

            this.lines.HeightOfVisibleLineArea = double.IsInfinity(height) ? top : height;
            this.lines.ComputedMaxNumberOfVisibleLines = Math.Max(1, (int)(this.lines.HeightOfVisibleLineArea / Math.Max(1, this.lines.AverageVisibleLineHeight)));
        }
    }

    /// <summary>The insertion point of an editor view.</summary>
    public class Caret
    {
        private readonly EditorDocumentView view;
        private SnapshotPoint snapshotPoint;

        public Caret(EditorDocumentView view)
        {
            this.view = view;
        }

        public SnapshotPoint SnapshotPoint
        {
            get => this.snapshotPoint;
            set => this.snapshotPoint = value;
        }

        public TextLocation TextLocation => this.snapshotPoint.Snapshot == null ? new TextLocation(0, 0) : this.snapshotPoint.GetTextLocation();

        /// <summary>The character position kept while moving up and down through shorter lines.</summary>
        public int PreferredCharacterPosition { get; set; }

        public bool IsRequiredToBeVisibleForSelectionDrag { get; set; }

        public bool IsVisible { get; private set; } = true;

        /// <summary>The caret's column counting tabs as TabExtent columns (1-based).</summary>
        public int CharacterDisplayColumn
        {
            get
            {
                var loc = this.TextLocation;
                var snapshot = this.snapshotPoint.Snapshot;
                if (snapshot == null)
                    return 1;
                string text = snapshot.LineFromIndex(loc.Line).GetText(false);
                int tab = this.view.Document?.TabExtent ?? 4, col = 0;
                for (int i = 0; i < Math.Min(loc.Character, text.Length); i++)
                    col = text[i] == '\t' ? (col / tab + 1) * tab : col + 1;
                return col + 1;
            }
        }

        public Point PixelLocation
        {
            get
            {
                var loc = this.TextLocation;
                var line = this.view.VisibleLines.FirstOrDefault(l => l.SnapshotLineInfo.LineIndex == loc.Line);
                return line == null ? new Point() : new Point(line.GetXOffsetFromCharacterIndex(loc.Character) - this.view.HorizontalLineOffset, line.Bounds.Top);
            }
        }

        public void InitializeLocation()
        {
            var snapshot = this.view.CurrentSnapshot;
            if (snapshot != null)
                this.snapshotPoint = new SnapshotPoint(snapshot, 0);
        }

        public void SetSnapshotPoint(TextLocation location, bool updatePreferredCharacterPosition)
        {
            var snapshot = this.view.CurrentSnapshot;
            if (snapshot == null)
                return;
            this.SetSnapshotPoint(SnapshotPoint.FromTextLocation(location, snapshot), updatePreferredCharacterPosition);
        }

        public void SetSnapshotPoint(SnapshotPoint point, bool updatePreferredCharacterPosition)
        {
            this.snapshotPoint = point;
            if (updatePreferredCharacterPosition)
                this.PreferredCharacterPosition = this.TextLocation.Character;
        }

        /// <summary>Moves the caret by lines and characters, staying inside the document.</summary>
        public void Move(int lines, int characters, bool updatePreferredCharacterPosition, bool ensureVisible)
        {
            var snapshot = this.view.CurrentSnapshot;
            if (snapshot == null)
                return;
            var loc = this.TextLocation;
            int line = Math.Max(0, Math.Min(snapshot.LineCount - 1, loc.Line + lines));
            int character = Math.Max(0, Math.Min(snapshot.LineFromIndex(line).TextLength, loc.Character + characters));
            this.SetSnapshotPoint(new TextLocation(line, character), updatePreferredCharacterPosition);
            if (ensureVisible)
                this.view.BringLineIntoView(line, false);
        }

        public void MoveLeft() => this.MoveBy(-1);

        public void MoveRight() => this.MoveBy(1);

        public void MoveUp() => this.MoveLines(-1);

        public void MoveDown() => this.MoveLines(1);

        public void ProcessMouseLeftButtonDownInView(DocumentViewBase documentView, MouseButtonEventArgs e)
        {
            var point = e.GetPosition(documentView.Presenter?.TextArea);
            this.SetSnapshotPoint(documentView.TextLocationFromScreenPoint(point), true);
        }

        public void OnAmbientPropertyChanged() => this.UpdateExtents();

        public void UpdateExtents()
        {
        }

        public void UpdateVisibility()
        {
            this.IsVisible = this.view.SyntaxEditor?.IsKeyboardFocusWithin == true || this.IsRequiredToBeVisibleForSelectionDrag;
        }

        private void MoveBy(int characters)
        {
            var snapshot = this.view.CurrentSnapshot;
            if (snapshot == null)
                return;
            this.SetSnapshotPoint(new SnapshotPoint(snapshot, this.snapshotPoint.Position + characters), true);
        }

        private void MoveLines(int lines)
        {
            var snapshot = this.view.CurrentSnapshot;
            if (snapshot == null)
                return;
            int line = Math.Max(0, Math.Min(snapshot.LineCount - 1, this.TextLocation.Line + lines));
            int character = Math.Min(this.PreferredCharacterPosition, snapshot.LineFromIndex(line).TextLength);
            this.SetSnapshotPoint(new TextLocation(line, character), false);
        }
    }

    /// <summary>A margin of a view (line numbers, ruler…).</summary>
    public abstract class MarginBase : ISupportPositioning
    {
        protected MarginBase(string key, EditorDocumentViewMarginLocation location)
        {
            this.Key = key;
            this.Location = location;
        }

        public string Key { get; }
        public EditorDocumentViewMarginLocation Location { get; }
        public virtual IList<string> PositionBefore { get; } = new List<string>();
        public virtual IList<string> PositionAfter { get; } = new List<string>();
        internal virtual bool IsBuiltInMargin => false;

        public abstract FrameworkElement CreatePresenter(DocumentViewBase documentView);

        public virtual void OnPresenterDiscarded(FrameworkElement presenter)
        {
        }
    }

    public class LineNumberMargin : MarginBase
    {
        public LineNumberMargin() : base("LineNumberMargin", EditorDocumentViewMarginLocation.Left) { }

        internal override bool IsBuiltInMargin => true;

        public override FrameworkElement CreatePresenter(DocumentViewBase documentView) => new Primitives.LineNumberMarginPresenter(documentView, this);
    }

    public class RulerMargin : MarginBase
    {
        public RulerMargin() : base("RulerMargin", EditorDocumentViewMarginLocation.Top) { }

        internal override bool IsBuiltInMargin => true;

        public override FrameworkElement CreatePresenter(DocumentViewBase documentView) => new Primitives.RulerMarginPresenter(documentView, this);
    }

    /// <summary>Stacks the margin presenters of one side of a view.</summary>
    public class EditorDocumentViewMarginPanel : StackPanel
    {
    }

    /// <summary>A command of the syntax editor: runs the selection manager method of the same name on the editor's active view.</summary>
    public class SyntaxEditorCommand : CommandBase
    {
        private static readonly SyntaxEditorCommandType[] EditingCommands =
        {
            SyntaxEditorCommandType.Cut, SyntaxEditorCommandType.Paste, SyntaxEditorCommandType.Undo, SyntaxEditorCommandType.Redo,
            SyntaxEditorCommandType.DecreaseIndent, SyntaxEditorCommandType.IncreaseIndent, SyntaxEditorCommandType.DeleteCurrentCharacter,
        };

        public SyntaxEditorCommand(SyntaxEditorCommandType commandType) : base(commandType.ToString(), typeof(XamSyntaxEditor))
        {
            this.CommandType = commandType;
        }

        public SyntaxEditorCommandType CommandType { get; }

        /// <summary>True when <paramref name="parameter"/> is an editor with an active view (and, for editing commands, a writable document).</summary>
        public bool CanExecute(object parameter)
        {
            if (!(parameter is XamSyntaxEditor editor) || editor.ActiveDocumentView == null)
                return false;
            return !EditingCommands.Contains(this.CommandType) || editor.Document?.IsReadOnly != true;
        }

        public void Execute(object parameter)
        {
            if (!this.CanExecute(parameter))
                return;
            var manager = ((XamSyntaxEditor)parameter).ActiveDocumentView.SelectionManager;
            manager.GetType().GetMethod(this.CommandType.ToString(), Type.EmptyTypes)?.Invoke(manager, null);
        }
    }

    /// <summary>
    /// The texts of the syntax editor. The editor's own resource strings are missing (the key is the text);
    /// resources registered with XamSyntaxEditor.RegisterResources are searched first.
    /// </summary>
    internal static class SR
    {
        private static readonly Dictionary<string, System.Resources.ResourceManager> registered = new Dictionary<string, System.Resources.ResourceManager>();

        internal static void AddResource(string name, System.Reflection.Assembly assembly)
        {
            lock (registered)
                registered[name] = new System.Resources.ResourceManager(name, assembly ?? typeof(SR).Assembly);
        }

        internal static void RemoveResource(string name)
        {
            lock (registered)
                registered.Remove(name);
        }

        internal static string GetString(string name, params object[] args)
        {
            string text = null;
            lock (registered)
            {
                foreach (var rm in registered.Values)
                {
                    try
                    {
                        text = rm.GetString(name, CultureInfo.CurrentUICulture);
                    }
                    catch (System.Resources.MissingManifestResourceException)
                    {
                    }

                    if (text != null)
                        break;
                }
            }

            text ??= name;
            return args == null || args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text.Contains("{0}") ? text : text + " {0}", args);
        }
    }

    /// <summary>Helpers of the syntax editor.</summary>
    internal static class SyntaxEditorUtilities
    {
        internal static string GetString(string name, params object[] args) => SR.GetString(name, args);

        internal static void LogDebuggerError(int level, string category, string message) => System.Diagnostics.Debug.WriteLine(category + ": " + message);

        internal static Size GetNonNanSize(Size size, Size fallback)
        {
            return new Size(double.IsNaN(size.Width) || double.IsInfinity(size.Width) ? fallback.Width : size.Width,
                double.IsNaN(size.Height) || double.IsInfinity(size.Height) ? fallback.Height : size.Height);
        }

        internal static TextLocation EnsureTextLocationIsValid(TextDocumentSnapshot snapshot, TextLocation location)
        {
            int line = Math.Max(0, Math.Min(snapshot.LineCount - 1, location.Line));
            int character = Math.Max(0, Math.Min(snapshot.LineFromIndex(line).TextLength, location.Character));
            return new TextLocation(line, character);
        }

        internal static SnapshotPoint EnsureSnapshotPointIsValid(SnapshotPoint point) => new SnapshotPoint(point.Snapshot, point.Position);

        /// <summary>Replaces <paramref name="length"/> characters at <paramref name="offset"/> with <paramref name="text"/> and puts the caret after the new text.</summary>
        internal static bool ReplaceTextHelper(DocumentViewBase view, TextDocument document, SnapshotPoint caretPoint, string text, int offset, int length)
        {
            if (document == null || !document.Replace(text ?? string.Empty, offset, length))
                return false;
            if (view is EditorDocumentView editorView)
                editorView.Caret.SetSnapshotPoint(new SnapshotPoint(document.CurrentSnapshot, offset + (text ?? string.Empty).Length), true);
            return true;
        }

        internal static bool InsertTextHelper(DocumentViewBase view, TextDocument document, SnapshotPoint caretPoint, string text, int offset)
            => ReplaceTextHelper(view, document, caretPoint, text, offset, 0);

        internal static TextSpan GetSpanOfWordOrTokenAtLocation(TextDocumentSnapshot snapshot, TextLocation location)
        {
            var token = GetTokenAtLocation(snapshot, location);
            return token == null ? new TextSpan(snapshot.OffsetFromLocation(location), 0) : new TextSpan(token.OverallOffset, token.Length);
        }

        internal static Token GetTokenAtLocation(TextDocumentSnapshot snapshot, TextLocation location)
        {
            var line = snapshot.LineFromIndex(location.Line);
            Token last = null;
            for (int i = 0; i < line.TokenCount; i++)
            {
                var t = line.GetTokenAtIndex(i, true);
                if (t == null)
                    continue;
                if (location.Character >= t.OffsetInLine && location.Character < t.OffsetInLine + Math.Max(1, t.Length))
                    return t;
                last = t;
            }

            return last;
        }

        internal static TextLocation GetLocationOfFirstNonWhitespaceTokenOnLine(TextDocumentSnapshot snapshot, int lineIndex)
        {
            var line = snapshot.LineFromIndex(lineIndex);
            string text = line.GetText(false);
            int i = 0;
            while (i < text.Length && char.IsWhiteSpace(text[i]))
                i++;
            return new TextLocation(line.LineIndex, i);
        }

        /// <summary>The start of the next (or previous) word or token from <paramref name="location"/>.</summary>
        internal static TextLocation GetAdjacentTokenOrWordLocation(TextDocumentSnapshot snapshot, TextLocation location, bool forward)
        {
            int offset = snapshot.OffsetFromLocation(location);
            string text = snapshot.Text;
            if (forward)
            {
                int i = offset;
                if (i < text.Length && char.IsLetterOrDigit(text[i]))
                    while (i < text.Length && char.IsLetterOrDigit(text[i])) i++;
                else if (i < text.Length)
                    i++;
                while (i < text.Length && char.IsWhiteSpace(text[i]) && text[i] != '\n') i++;
                return snapshot.LocationFromOffset(i);
            }
            else
            {
                int i = offset;
                while (i > 0 && char.IsWhiteSpace(text[i - 1]) && text[i - 1] != '\n') i--;
                if (i > 0 && char.IsLetterOrDigit(text[i - 1]))
                    while (i > 0 && char.IsLetterOrDigit(text[i - 1])) i--;
                else if (i > 0)
                    i--;
                return snapshot.LocationFromOffset(i);
            }
        }

        internal static SnapshotPoint SnapshotPointFromTextLocationAddingLines(TextDocumentSnapshot snapshot, TextLocation location, int lines)
            => SnapshotPoint.FromTextLocation(EnsureTextLocationIsValid(snapshot, new TextLocation(location.Line + lines, location.Character)), snapshot);

        internal static SnapshotPoint NewSnapshotPointFromOldSnapshotPointAddingCharacters(TextDocumentSnapshot snapshot, SnapshotPoint point, int characters)
            => new SnapshotPoint(snapshot, point.TranslateTo(snapshot).Position + characters);

        internal static bool IsFirstTextLocationAfterSecondTextLocation(TextDocumentSnapshot snapshot, TextLocation first, TextLocation second)
            => snapshot.OffsetFromLocation(first) > snapshot.OffsetFromLocation(second);

        internal static bool IsFirstSnapshotPointAfterSecondSnapshotPoint(SnapshotPoint first, SnapshotPoint second)
            => first.Position > second.TranslateTo(first.Snapshot).Position;

        internal static string GetTextBetweenSnapshotPoints(TextDocumentSnapshot snapshot, SnapshotPoint start, SnapshotPoint end)
        {
            int s = start.TranslateTo(snapshot).Position, e = end.TranslateTo(snapshot).Position;
            return snapshot.GetText(new TextSpan(Math.Min(s, e), Math.Abs(e - s)));
        }

        internal static int GetLengthBetweenSnapshotPoints(SnapshotPoint start, SnapshotPoint end)
            => Math.Abs(end.TranslateTo(start.Snapshot).Position - start.Position);

        internal static bool ContainsOnlyNewLineChars(Token token)
            => token != null && token.Text.Length > 0 && token.Text.All(c => c == '\r' || c == '\n');

        /// <summary>The document view whose presenter holds <paramref name="element"/>.</summary>
        internal static DocumentViewBase GetDocumentViewForElement(DependencyObject element)
        {
            for (var d = element; d != null; d = VisualTreeHelper.GetParent(d) ?? LogicalTreeHelper.GetParent(d))
            {
                if (d is Primitives.EditorDocumentViewPresenter p)
                    return p.DocumentView;
            }

            return null;
        }
    }

    /// <summary>Tracks the editor's font and colors for its views.</summary>
    internal class AmbientPropertyManagerStub
    {
    }
}

namespace Infragistics.Controls
{
    using System.Windows.Input;

    public static class PresentationUtilities
    {
        public static bool IsModifierPressed(ModifierKeys modifier) => (Keyboard.Modifiers & modifier) == modifier;

        public static bool IsModifierPressed(ModifierKeys modifier, ModifierKeys excludedModifiers)
            => (Keyboard.Modifiers & modifier) == modifier && (Keyboard.Modifiers & excludedModifiers) == 0;
    }
}

namespace Infragistics.Windows.Ime
{
    using System;
    using System.Diagnostics;

    /// <summary>One clause of an IME composition.</summary>
    public class ImeClauseInfo
    {
        public ImeClauseInfo(int offset, int length, ImeClauseAdornmentStyle adornmentStyle)
        {
            this.Offset = offset;
            this.Length = length;
            this.AdornmentStyle = adornmentStyle;
        }

        public int Offset { get; }
        public int Length { get; }
        public ImeClauseAdornmentStyle AdornmentStyle { get; }
    }

    public class ImeEditorHelperState
    {
        public bool IsInComposition { get; internal set; }
        public ImeClauseInfo[] CurrentCompositionClauses { get; internal set; } = new ImeClauseInfo[0];
    }

    /// <summary>Connects an editor to the input method editor. The stand-in receives no IME messages (no Win32 hook), so no composition starts.</summary>
    public class ImeEditorHelper : IDisposable
    {
        private readonly IImeEditor editor;

        public ImeEditorHelper(IImeEditor editor) => this.editor = editor;

        public ImeEditorHelperState State { get; } = new ImeEditorHelperState();

        public void CompleteComposition(bool discard)
        {
            if (!this.State.IsInComposition)
                return;
            this.State.IsInComposition = false;
            this.editor.OnCompositionEnding(discard);
        }

        public void Dispose()
        {
            this.CompleteComposition(true);
        }
    }

    internal static class ImeDebugHelpers
    {
        [Conditional("DEBUG_IME")]
        internal static void WriteImeDebugMessage(string message, string debugId) => Debug.WriteLine(debugId + ": " + message);
    }
}
