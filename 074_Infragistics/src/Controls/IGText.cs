using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Markup;
using MS = System.Windows;

namespace Infragistics.Controls
{
    /// <summary>
    /// Base for text that is measured and then drawn into bounds. The derived types build their
    /// layout on first use of Height, width or Draw.
    /// </summary>
    internal abstract class IGFormattedText
    {
        //  static formatters per thread
        [ThreadStatic]
        private static TextFormatter _displayFormatter;
        [ThreadStatic]
        private static TextFormatter _idealFormatter;

        /// <summary>
        /// The total height of formatted text in dips.
        /// </summary>
        public abstract double Height { get; }

        /// <summary>
        /// The width of formatted text in dips, including trailing whitespace.
        /// </summary>
        public abstract double WidthIncludingTrailingWhitespace { get; }

        /// <summary>
        /// bottom reports the y position below the drawn text.
        /// </summary>
        public abstract void Draw(  DrawingContext dc,
                                    Brush foreground,
                                    Rect bounds,
                                    IGVerticalTextAlignment verticalAlignment,
                                    double scaleX,
                                    double scaleY,
                                    out Double bottom);

        /// <summary>
        /// The field is ThreadStatic, so each thread creates its own formatter on first use and no
        /// lock is needed. A field initializer would run on one thread only, hence the null check
        /// here.
        /// </summary>
        internal static TextFormatter DisplayTextFormatter
        {
            get
            {
                if (_displayFormatter == null)
                {
                    _displayFormatter = TextFormatter.Create(TextFormattingMode.Display);
                }
                return _displayFormatter;
            }
        }

        /// <summary>
        /// Ideal mode lays glyphs out independent of the pixel grid; Display mode snaps metrics to
        /// device pixels, so the two can measure the same text differently.
        /// </summary>
        internal static TextFormatter IdealTextFormatter
        {
            get
            {
                if (_idealFormatter == null)
                {
                    _idealFormatter = TextFormatter.Create(TextFormattingMode.Ideal);
                }

                return _idealFormatter;
            }
        }
    }

    internal abstract partial class SimpleFormattedText : IGFormattedText
    {
        // state created during construction
        protected readonly TextRunProperties RunProperties;
        protected readonly TextParagraphProperties ParagraphProperties;
        protected readonly TextSource TextSource;
        protected readonly double MaxWidth;
        protected readonly TextFormatter Formatter;

        /// <summary>
        /// Initializes the formatted text with its source and formatting state.
        /// </summary>
        /// <param name="textSource">The TextSource.</param>
        /// <param name="runProperties">Default TextRunProperties.</param>
        /// <param name="paraProperties">TextParagraphProperties.</param>
        /// <param name="maxWidth">
        /// Maximum width constraint that the text must fit into, in dips.
        /// </param>
        /// <param name="formatter">The TextFormatter used to format the lines.</param>
        internal SimpleFormattedText(
            TextSource textSource,
            TextRunProperties runProperties,
            TextParagraphProperties paraProperties,
            double maxWidth,
            TextFormatter formatter
            )
        {
            TextSource = textSource;
            RunProperties = runProperties;
            ParagraphProperties = paraProperties;
            MaxWidth = maxWidth;
            Formatter = formatter;
        }

        public bool SkipClippedLines
        {
            get;
            set;
        }

        /// <summary>
        /// Offsets for lines that will be scaled horizontally by scaleX. With Width 100, trailing
        /// whitespace 6 and scaleX 0.8, Center moves x by +10 then -3, and Right moves it by +20
        /// then -6.
        /// </summary>
        private void DrawLine(DrawingContext dc, TextLine line, Point pt, IGTextAlignment textAlignment, double scaleX)
        {
            switch (textAlignment)
            {
                case IGTextAlignment.Center:
                    pt.X += ((line.Width - (line.Width * scaleX)) / 2.0);
                    pt.X -= (line.WidthIncludingTrailingWhitespace - line.Width) / 2.0;
                    line.Draw(dc, pt, InvertAxes.None);
                    break;
                case IGTextAlignment.Right:
                    pt.X += (line.Width - (line.Width * scaleX));
                    pt.X -= (line.WidthIncludingTrailingWhitespace - line.Width);
                    line.Draw(dc, pt, InvertAxes.None);
                    break;
                case IGTextAlignment.Left:
                    line.Draw(dc, pt, InvertAxes.None);
                    break;
                case IGTextAlignment.Justify:
                    line.Draw(dc, pt, InvertAxes.None);
                    break;
                case IGTextAlignment.Distributed:
                    // A MaxWidth of 0 is treated as no width, and a line as wide as MaxWidth is
                    // drawn in place. Otherwise it is centred in MaxWidth; with MaxWidth 200 and
                    // Width 120, x is 40.
                    if (MaxWidth == 0 || IGFormattedTextUtilities.LessThanOrClose(MaxWidth, line.WidthIncludingTrailingWhitespace))
                        line.Draw(dc, pt, InvertAxes.None);
                    else
                        line.Draw(dc, new Point((MaxWidth - line.Width) / 2, pt.Y), InvertAxes.None);
                    break;
                case IGTextAlignment.Fill:
                    // Lines narrower than one unit are drawn once, because repeating them would
                    // take an enormous number of copies to fill the width.
                    if (MaxWidth == 0
                        || IGFormattedTextUtilities.LessThanOrClose(MaxWidth, line.WidthIncludingTrailingWhitespace)
                        || line.WidthIncludingTrailingWhitespace < 1)
                        line.Draw(dc, pt, InvertAxes.None);
                    else
                    {
                        double repeatWidth = line.WidthIncludingTrailingWhitespace;
                        double fillWidth = MaxWidth;
                        // Only whole copies are drawn. With MaxWidth 100 and a line of 30, three
                        // copies fit and the last 10 is left empty.
                        while (fillWidth >= repeatWidth)
                        {
                            line.Draw(dc, pt, InvertAxes.None);
                            pt.X += repeatWidth;
                            fillWidth -= repeatWidth;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Formats only one line, starting at character 0; any text past that first line is never laid
    /// out or drawn.
    /// </summary>
    internal class SingleLineFormattedText : SimpleFormattedText
    {
        TextLine _line;
        double _height;

        internal SingleLineFormattedText(
            TextSource textSource,
            IGTextRunProperties runProperties,
            TextParagraphProperties paraProperties,
            double maxWidth,
            TextFormatter formatter)
            : base(textSource, runProperties, paraProperties, maxWidth, formatter)
        {

        }

        public override void Draw(DrawingContext dc,
            Brush foreground,
            Rect bounds,
            IGVerticalTextAlignment verticalAlignment,
            double scaleX,
            double scaleY,
            out double bottom)
        {
            if (_line == null)
            {
                CreateLines();
            }

            if (foreground != null)
            {
                ((IGTextRunProperties)RunProperties).SetForegroundBrush(foreground);
            }

            DrawLines(dc, new TextLine[] { _line }, bounds, verticalAlignment, scaleX, scaleY, out bottom);
        }

        ///  <summary>
        ///  The height of a single line of formatted text in dips.
        ///  If there's more than one line of Text, the height will be the sum
        ///  of the heights of all the lines.
        ///  </summary>
        public override double Height
        {
            get
            {
                if (_line == null)
                {
                    CreateLines();
                }
                return _height;
            }
        }

        ///  <summary>
        ///  The width of a single line of formatted text in dips including trailing whitespace.
        ///  If there's more than one line of Text, the width reported will be the width of the longest
        ///  line in the block of text.
        ///  </summary>
        public override double WidthIncludingTrailingWhitespace
        {
            get
            {
                if (_line == null)
                {
                    CreateLines();
                }

                return _line.WidthIncludingTrailingWhitespace;
            }
        }

        private void CreateLines()
        {
            _line = Formatter.FormatLine(
                TextSource,
                0,
                MaxWidth,
                ParagraphProperties,
                null);

            // Extent can exceed Height when glyphs overhang the line box, so the larger value is
            // used.
            _height = Math.Max(_line.Extent, _line.Height);
        }
    }

    internal class MultilineFormattedText : SimpleFormattedText
    {
        readonly int _textLength;
        TextLine[] _lines;
        double _height;
        double _width;

        internal MultilineFormattedText(
            TextSource textSource,
            TextRunProperties runProperties,
            TextParagraphProperties paraProperties,
            double maxWidth,
            int textLength,
            TextFormatter formatter)
            : base(textSource, runProperties, paraProperties, maxWidth, formatter)
        {
            // Must equal the number of characters the source provides; CreateLines formats lines
            // until it has consumed this many.
            _textLength = textLength;
        }

        public override void Draw(DrawingContext dc,
            Brush foreground,
            Rect bounds,
            IGVerticalTextAlignment verticalAlignment,
            double scaleX,
            double scaleY,
            out double bottom)
        {
            if (_lines == null)
            {
                CreateLines();
            }

            if (foreground != null)
            {
                // This type accepts any TextRunProperties, so the brush is changed only when they
                // are the mutable IGTextRunProperties.
                IGTextRunProperties igProperties = this.RunProperties as IGTextRunProperties;
                if (igProperties != null)
                {
                    igProperties.SetForegroundBrush(foreground);
                }
            }

            DrawLines(dc, _lines, bounds, verticalAlignment, scaleX, scaleY, out bottom);
        }

        ///  <summary>
        ///  The total height of formatted text in dips.
        ///  </summary>
        ///  <remarks>
        ///  If there's more than one line of Text, the height will be the sum
        ///  of the heights of all the lines.
        ///  </remarks>
        public override double Height
        {
            get
            {
                if (_lines == null)
                {
                    CreateLines();
                }

                return _height;
            }
        }

        ///  <summary>
        ///  The width of formatted text in dips.
        ///  </summary>
        ///  <remarks>
        ///  If there's more than one line of Text, the width reported will be the width of the longest
        ///  line in the block of text.
        ///  </remarks>
        public override double WidthIncludingTrailingWhitespace
        {
            get
            {
                if (_lines == null)
                {
                    CreateLines();
                }
                return _width;
            }
        }

        private void CreateLines()
        {
           List<TextLine> linesList = new List<TextLine>();

            int firstLine = 0;
            int rendEnd = _textLength;
            double totalTextHeight = 0;
            double totalTextWidth = 0;

            // Each line starts where the previous one ended, and line.Length includes any
            // line-break characters. A length of 0 gives no lines, with height and width 0.
            while (firstLine < rendEnd)
            {
                TextLine line = Formatter.FormatLine(
                    TextSource,
                    firstLine,
                    MaxWidth,
                    ParagraphProperties,
                    null);

                // With lines of height 16 and 18 and extents 15 and 20, the total height is 16 +
                // 20 = 36, and the width is that of the widest line.
                double lineHeight = Math.Max(line.Extent, line.Height);
                totalTextHeight += lineHeight;

                if (line.WidthIncludingTrailingWhitespace > totalTextWidth)
                {
                    totalTextWidth = line.WidthIncludingTrailingWhitespace;
                }

                linesList.Add(line);
                firstLine += line.Length;
            }

            _height = totalTextHeight;
            _width = totalTextWidth;
            _lines = linesList.ToArray();
        }
    }

    internal class GlyphRunFormattedText : IGFormattedText
    {
        string _text;
        TextRunProperties _runProperties;
        TextParagraphProperties _paraProperties;

        double _height;
        double _width;
        ushort[] _glyphIndices;
        double[] _advanceWidths;

        private GlyphRunFormattedText(string text, TextRunProperties runProperties, TextParagraphProperties paraProperties)
        {
            _text = text;
            _runProperties = runProperties;
            _paraProperties = paraProperties;
        }

        public override double Height
        {
            get
            {
                return _height;
            }
        }

        public override double WidthIncludingTrailingWhitespace
        {
            get
            {
                return _width;
            }
        }

        public override void Draw(DrawingContext dc, Brush foreground, Rect bounds, IGVerticalTextAlignment verticalAlignment, double scaleX, double scaleY, out double bottom)
        {
            GlyphTypeface gtf;
            Typeface tf = _runProperties.Typeface;

            if (!tf.TryGetGlyphTypeface(out gtf))
            {
                bottom = bounds.Top;
                return;
            }

            Point pt = new Point();
            double fontSize = _runProperties.FontRenderingEmSize;
            // Baseline is in em units, so it is scaled by the font size into dips, e.g. 0.9 at
            // size 20 gives 18.
            double lineBase = gtf.Baseline * (fontSize);

            {
                double totalLineFreeSpace = bounds.Height;

                switch (verticalAlignment)
                {
                    case (IGVerticalTextAlignment.Center):
                    case (IGVerticalTextAlignment.Distributed):
                        {   
                            // Places the baseline at the middle of bounds plus half the ascent;
                            // with height 40 and lineBase 12, y is Top + 26.
                            pt.Y += bounds.Top + ((totalLineFreeSpace + lineBase) / 2);
                                
                            break;
                        }

                    case IGVerticalTextAlignment.Top:
                        {
                            // y position is at baseline
                            pt.Y += bounds.Top + lineBase;
                                
                            break;
                        }
                    case IGVerticalTextAlignment.Bottom:
                        {
                            // _height - lineBase is the part below the baseline, so the text's
                            // bottom lands on bounds.Bottom.
                            pt.Y = bounds.Bottom - (_height - lineBase);
                                
                            break;
                        }
                }

                switch ((MS.TextAlignment)_paraProperties.TextAlignment)
                {
                    case MS.TextAlignment.Center:
                        {
                            pt.X = bounds.Left + (bounds.Width / 2) - (_width / 2);
                            
                            break;
                        }
                    case MS.TextAlignment.Left:
                    case MS.TextAlignment.Justify:
                        pt.X = bounds.Left;
                        break;
                    case MS.TextAlignment.Right:
                        pt.X = bounds.Right - _width;
                        break;
                }
            }

            GlyphRun glyphRun = new GlyphRun(
                gtf,            // glyph typeface
                0,              // bidi level
                false,          // is sideways
                fontSize,       // rendering size
                _glyphIndices,  // glyphs indices
                pt,   // baseline origin
                _advanceWidths, // advance widths
                null,           // glyph offsets
                null,           // characters
                null,           // deviceFont
                null,           // clusterMap
                null,           // caretStops
                null            // language
                );

            dc.DrawGlyphRun(
                foreground ?? _runProperties.ForegroundBrush,
                glyphRun
                );

            // The glyph typeface height minus its baseline is the descent in em units; at size 20
            // with 1.2 and 0.9 it adds 6 dips.
            bottom = pt.Y + (gtf.Height - gtf.Baseline) * (fontSize);
        }

        internal static IGFormattedText Create(
            string text,
            TextRunProperties runProperties,
            TextParagraphProperties paraProperties
            )
        {
            return null;
        }
    }

    /// <summary>
    /// Provides various Text Layout utilities.
    /// </summary>
    internal static class IGFormattedTextUtilities
    {
        //  constants
        internal const double ToIdeal = 300.0;      // Factor from Real to Ideal 
                                                    // 1 dip == 1 pixel at 96 dpi, so 96 * 300/96.0 is 300
        private const double RealFactor = (1.0 / ToIdeal);   // Conversion factor from ideal back to real

        /// <summary>
        /// The equality test comes first because infinities are equal, while their difference is
        /// NaN and would fail the epsilon test. NaN is never close to anything.
        /// </summary>
        internal static bool AreClose(double value1, double value2)
        {
            // AreClose - returns whether two doubles are "close".  That is, whether or
            // not they are within epsilon of each other.

            if (value1 == value2)
            {
                return true;
            }

            return Math.Abs(value1 - value2) < 1E-10;
        }

        internal static bool LessThan(double x, double y)
        {
            // True only when x is below y by more than the 1E-10 tolerance.
            return ((x < y) && (!AreClose(x, y)));
        }

        internal static bool GreaterThan(double x, double y)
        {
            return ((x > y) && (!AreClose(x, y)));
        }

        internal static bool LessThanOrClose(double x, double y)
        {
            // Values within the tolerance count as equal, so this is also true when x slightly
            // exceeds y.
            return ((x <= y) || AreClose(x, y));
        }

        //  convert a valid, real (device-independent) size to ideal size.
        //  *Must* return the ideal value a minimum of 1 (assuming param is +ve)
        //  otherwise greybits and cleartype have problems with divisions by zero etc.
        //  (they use stems for calculations internally).
        //
        //  If value is overflow, it just gets clipped.
        internal static int RealToIdeal(double d)
        {
            // One dip is 300 ideal units: 0.5 becomes 150, while 0.001 rounds to 0 and is raised
            // to 1.
            int result = (int)(Math.Round(d * ToIdeal));

            //  don't let a small but >0 double real size drop
            //  to 0 - ensure a minimum of 1 ideal, or character renderers break.
            if (result < 1 && d > 0.0)
            {
                // when d sufficiently is small d*ToIdeal will underflow and give us zero.
                // This can cause us to be unable to draw fonts at very small sizes 
                // the minimum (>0) value we can use is 1, so we use that.
                result = 1;
            }

            return result;
        }

        /// <summary>
        /// Determines the height component of a FormattedText with the specified height
        /// and baseline.
        /// </summary>
        /// <param name="height">The height of the text on which the result will be applied.</param>
        /// <param name="baseline">The baseline distance from the top of the text.</param>
        /// <returns>The height to be applied to a FormattedText.</returns>
        /// <remarks>
        /// This method follows the implementation of FormattedText. The resulting
        /// height will always be equal to or larger than the baseline.
        /// </remarks>
        internal static double GetHeight(double height, double baseline)
        {
            double internalLeading = height - baseline;

            double resultHeight;

            // When the subtraction is exact, the whole height is rounded once. Otherwise each part
            // is rounded, each to at least 1 unit if positive, so the sum stays at or above the
            // rounded baseline. Height 10 with baseline 8 gives 3000, or 2400 + 600, both 10 dips.
            if (internalLeading + baseline == height)
            {
                resultHeight = RealToIdeal(height);
            }
            else
            {
                resultHeight = RealToIdeal(baseline) + RealToIdeal(internalLeading);
            }

            return IdealToReal(resultHeight);
        }

        //  convert an ideal value back to real
        internal static double IdealToReal(double d)
        {
            // 300 ideal units become 1.0 dip. Any value between 0 and 1 is raised to 1/300, so a
            // positive input never yields 0.
            double result = d * RealFactor;

            //  don't let a small but >0 double ideal size drop
            //  to 0 - ensure a minimum of RealFactor, or character renderers break.
            //
            if (result < RealFactor && d > 0.0)
            {
                //  when d is sufficiently small, d * RealFactor will underflow to zero.
                //  This can cause us to be unable to draw fonts at very small sizes.
                //  The minimum (> 0) value we can use is RealFactor, so we use that.
                result = RealFactor;
            }

            return result;
        }
    }

    internal class IGTextParagraphProperties : TextParagraphProperties
    {
        private FlowDirection _flowDirection;
        private TextRunProperties _defaultTextRunProperties;
        private TextWrapping _textWrap;
        private IGTextAlignment _igTextAlignment;
        private MS.TextAlignment _textAlignment;

        public IGTextParagraphProperties(FlowDirection flowDirection,
                                           TextRunProperties defaultTextRunProperties,
                                           TextWrapping textWrap,
                                           IGTextAlignment textAlignment = IGTextAlignment.Left)
        {
            _flowDirection = flowDirection;
            _defaultTextRunProperties = defaultTextRunProperties;
            _textWrap = textWrap;
            _igTextAlignment = textAlignment;
            // Distributed maps to WPF Justify and Fill to Left. The original value is kept in
            // IGTextAlignment so that DrawLine can apply the centring and repetition itself. A
            // value not listed leaves Left, the enum's default.
            switch (_igTextAlignment)
            {
                case IGTextAlignment.Left:
                    _textAlignment = MS.TextAlignment.Left;
                    break;
                case IGTextAlignment.Center:
                    _textAlignment = MS.TextAlignment.Center;
                    break;
                case IGTextAlignment.Right:
                    _textAlignment = MS.TextAlignment.Right;
                    break;
                case IGTextAlignment.Justify:
                case IGTextAlignment.Distributed:
                    _textAlignment = MS.TextAlignment.Justify;
                    break;
                case IGTextAlignment.Fill:
                    _textAlignment = MS.TextAlignment.Left;
                    break;

            }
        }

        public override bool AlwaysCollapsible
        {
            get { return false; }
        }

        public override TextRunProperties DefaultTextRunProperties
        {
            get { return _defaultTextRunProperties; }
        }

        public override bool FirstLineInParagraph
        {
            get { return false; }
        }

        public override FlowDirection FlowDirection
        {
            get { return _flowDirection; }
        }

        public override double Indent
        {
            get { return 0; }
        }

        public override double LineHeight
        {
            get { return 0; }
        }

        public override MS.TextAlignment TextAlignment
        {
            get { return _textAlignment; }
        }

        public override TextMarkerProperties TextMarkerProperties
        {
            get { return null; }
        }

        public override TextWrapping TextWrapping
        {
            get { return _textWrap; }
        }

        internal IGTextAlignment IGTextAlignment
        {
            get { return _igTextAlignment; }
        }
    }
    
    /// <summary>
    /// Default implementation of TextRunProperties.
    /// </summary>
    internal class IGTextRunProperties : TextRunProperties
    {
        private Typeface _typeface;
        private double _emSize;
        private Brush _foregroundBrush;
        private CultureInfo _culture;
        private NumberSubstitution _numberSubstitution;
        private BaselineAlignment _alignment;
        private TextDecorationCollection _textDecorations;
        private TextEffectCollection _textEffects;

        public IGTextRunProperties(
            Typeface typeface,
            double emSize,
            Brush foregroundBrush,
            CultureInfo culture,
            NumberSubstitution substitution = null,
            BaselineAlignment alignment = BaselineAlignment.Baseline,
            TextDecorationCollection textDecorations = null,
            TextEffectCollection textEffects = null)
        {
            _typeface = typeface;
            _emSize = emSize;
            _foregroundBrush = foregroundBrush;
            _culture = culture;
            _numberSubstitution = substitution;
            _alignment = alignment;
            _textDecorations = textDecorations;
            _textEffects = textEffects;
        }

        public override Brush BackgroundBrush
        {
            get { return null; }
        }

        public override BaselineAlignment BaselineAlignment
        {
            get { return _alignment; }
        }

        public override CultureInfo CultureInfo
        {
            get { return _culture; }
        }

        public override double FontHintingEmSize
        {
            // The hinting size is fixed at 12 whatever the rendering size.
            get { return 12d; }
        }

        public override Double FontRenderingEmSize
        {
            get { return _emSize; }
        }

        public override Brush ForegroundBrush
        {
            get { return _foregroundBrush; }
        }

        public override NumberSubstitution NumberSubstitution
        {
            get { return _numberSubstitution; }
        }

        public override TextDecorationCollection TextDecorations
        {
            get { return _textDecorations; }
        }

        public override TextEffectCollection TextEffects
        {
            get { return _textEffects; }
        }

        public override Typeface Typeface
        {
            get { return _typeface; }
        }

        public override TextRunTypographyProperties TypographyProperties
        {
            get { return null; }
        }

        /// <summary>
        /// The only mutable member; used by Draw to apply a caller's brush.
        /// </summary>
        internal void SetForegroundBrush(Brush foregroundBrush)
        {
            _foregroundBrush = foregroundBrush;

        }
    }

    internal abstract class IGTextSource : TextSource
    {
        /// <summary>
        /// A line made only of this run still has Length 1, so the multiline loop always advances
        /// past the end of the text.
        /// </summary>
        internal static readonly TextEndOfParagraph EndOfParagraph = new TextEndOfParagraph(1);

        public abstract int Length { get; }
    }

    internal class StringTextSource : IGTextSource
    {
        string _text;
        int _start;
        int _length;
        TextRunProperties _textRunProperties;

        /// <summary>
        /// start + length must lie within text; a null text becomes empty, so length must then be
        /// 0.
        /// </summary>
        public StringTextSource(string text, int start, int length, TextRunProperties textRunProperties)
        {
            _text = text ?? string.Empty;
            _start = start;
            _length = length;
            _textRunProperties = textRunProperties; 
        }

        public override int Length
        {
            get { return _length; }
        }

        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            throw new NotImplementedException();
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            return textSourceCharacterIndex;
        }

        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            if (textSourceCharacterIndex >= _length)
            {
                return EndOfParagraph;
            }

            // Indices are relative to start, and the run covers the rest of the window. For
            // "abcdef" with start 2 and length 3, index 1 yields "de".
            return new TextCharacters(
                _text,
                _start + textSourceCharacterIndex,
                _length - textSourceCharacterIndex,
                _textRunProperties);
        }
    }

    internal class CharTextSource : IGTextSource
    {
        char[] _char;
        TextRunProperties _textRunProperties;

        public CharTextSource(char ch, TextRunProperties textRunProperties)
        {
            _char = new char[] { ch };
            _textRunProperties = textRunProperties;
        }

        public override int Length
        {
            get { return 1; }
        }

        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            throw new NotImplementedException();
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            return textSourceCharacterIndex;
        }

        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            if (textSourceCharacterIndex >= 1)
            {
                return EndOfParagraph;
            }

            return new TextCharacters(_char, 0, 1, _textRunProperties);
        }
        
        /// <summary>
        /// Changes the character that later GetTextRun calls return, so one source can be reused
        /// for different characters.
        /// </summary>
        internal void SetChar(char ch)
        {
            _char[0] = ch;
        }
    }
}
