/*
 * Lays out one editor line as a list of text and tab parts, measuring each part as it is added,
 * then paints the parts into a line visual and maps between character indexes and pixel offsets.
 * Callers append runs with AddText, which splits the input into tab parts, space-run parts and
 * word parts while keeping a running x position and line height. FinalizeContent must come after
 * the last AddText, and DocumentViewLineVisual must be set before it runs. Painting uses a merged
 * copy of the parts so that fewer formatted texts are drawn. Hit testing walks the unmerged list
 * one character at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Infragistics.Documents.Parsing;

namespace Infragistics.Controls.Editors
{
    internal class DocumentViewLinePartManager
    {
        #region Fields
        /// <summary>
        /// Parts in the order they were added, each with its left x recorded when it was added; the
        /// list is only ever appended to, which keeps those positions valid.
        /// </summary>
        private List<DocumentViewLinePartInfo> _partInfoList;
        private CultureInfo _cultureInfo;
        private FlowDirection _flowDirection;
        /// <summary>
        /// Number of space widths per tab stop; multiplied by the width of a space in the current
        /// appearance to get the tab stop spacing.
        /// </summary>
        private double _tabExtent;
        /// <summary>
        /// Running x where the next part starts; it is also reported as LineWidth.
        /// </summary>
        private double _currentPixelLength;
        private double _currentHeight;
        /// <summary>
        /// Height of "W" in the default appearance, used as a floor for LineHeight so an empty
        /// line, or one with only small text, still has a usable height.
        /// </summary>
        private double _averageCharacterHeight;
        private TextDocumentAppearance _defaultAppearance;
        private DocumentViewLine _viewLine;
        private DocumentViewLineVisual _documentViewLineVisual;

        private const char TABCHAR = '\t';
        private const char SPACECHAR = ' ';
        // Dont' go over this max character length when constructing a formatText
        private const int MaxCharLength = 960 * 10;

        #endregion //Fields

        #region Constructor
        internal DocumentViewLinePartManager(DocumentViewLine viewLine, CultureInfo cultureInfo, FlowDirection flowDirection, double tabExtent, TextDocumentAppearance defaultAppearance)
        {
            _viewLine = viewLine;
            _cultureInfo = cultureInfo;
            _flowDirection = flowDirection;
            _tabExtent = tabExtent;
            _defaultAppearance = defaultAppearance;
            // Measured once here at construction.
            _averageCharacterHeight = defaultAppearance.GetStringSize("W", true).Height;
        }
        #endregion //Constructor

        #region Properties

        #region Internal Properties

        #region CultureInfo

        internal CultureInfo CultureInfo
        {
            get { return _cultureInfo; }
        }
        #endregion //CultureInfo

        #region DefaultAppearance

        internal TextDocumentAppearance DefaultAppearance
        {
            get { return _defaultAppearance; }
        }
        #endregion //DefaultAppearance

        #region DocumentViewLineVisual

        internal DocumentViewLineVisual DocumentViewLineVisual
        {
            get { return _documentViewLineVisual; }
            set { _documentViewLineVisual = value; }
        }
        #endregion //DocumentViewLineVisual

        #region FlowDirection

        internal FlowDirection FlowDirection
        {
            get { return _flowDirection; }
        }
        #endregion //FlowDirection

        #region GetParts

        /// <summary>
        /// Enumerates the live uncompressed list lazily, so AddText must not run while the result
        /// is being enumerated, as List&lt;T&gt; rejects changes during enumeration.
        /// </summary>
        internal IEnumerable<IDocumentViewLinePart> GetParts()
        {
            foreach (DocumentViewLinePartInfo info in this.PartInfoList)
                yield return info;
        }

        #endregion //GetParts

        #region LineHeight

        internal double LineHeight
        {
            get
            {
                // With nothing added, _currentHeight is 0 and the height of "W" is returned.
                return Math.Max(_currentHeight, _averageCharacterHeight);
            }
        }
        #endregion //LineHeight

        #region LineWidth

        internal double LineWidth
        {
            get { return _currentPixelLength; }
        }
        #endregion //LineWidth

        #region TabExtent

        internal double TabExtent { get { return _tabExtent; } }
        #endregion //TabExtent

        #region ViewLine

        internal DocumentViewLine ViewLine
        {
            get { return _viewLine; }
        }
        #endregion //ViewLine

        #endregion //Internal Properties

        #region Private Properties

        #region PartInfoList

        private List<DocumentViewLinePartInfo> PartInfoList
        {
            get
            {
                // Created on first use.
                if (_partInfoList == null)
                    _partInfoList = new List<DocumentViewLinePartInfo>();
                return _partInfoList;
            }
        }
        #endregion //PartInfoList

        #endregion //Private Properties

        #endregion //Properties

        #region Methods

        #region Internal Methods

        #region AddText
        /// <summary>
        /// The parameter may hold any line text, not only whitespace. Each tab becomes its own Tab
        /// part, each run of spaces becomes one Text part, and each run of other characters becomes
        /// one Text part, all in the given appearance.
        /// </summary>
        internal void AddText(string whitespace, TextDocumentAppearance appearance)
        {
            int length = whitespace.Length;

            // Current index in the whitespace string.
            int index = 0;

            // The space size sets the tab stop spacing and also raises the line height, so a run
            // holding only tabs still adds its font's height.
            Size spaceCharacterSize = appearance.GetStringSize(" ");
            double tabStop = spaceCharacterSize.Width * this.TabExtent;
            _currentHeight = Math.Max(_currentHeight, spaceCharacterSize.Height);

            while (index < length)
            {
                char currentChar = whitespace[index];
                switch (currentChar)
                {
                    case TABCHAR:

                        // PartInfo.PixelLength will be the length up until the tab.
                        // Add the length of the part up until the tab to the tab length
                        // to calculate where the next part should be rendered.

                        double tabWidth = tabStop - ModDoubles(_currentPixelLength, tabStop);

                        // Always add whitespace identifiers as their own parts for now
                        PartInfoList.Add(new DocumentViewLinePartInfo(_viewLine, DocumentViewLinePartType.Tab, whitespace.Substring(index, 1), _currentPixelLength, appearance, tabWidth));

                        // The tab fills up to the next stop. With a 7 px space and TabExtent 4 the
                        // stop spacing is 28, so a tab at x 10 is 18 wide and the next part starts
                        // at 28. At exactly x 28 the remainder is 0, so the tab takes a full 28.
                        _currentPixelLength += tabWidth;

                        index++;
                        break;
                    case SPACECHAR:

                        // Counts the whole run of spaces so that it becomes one part; index ends
                        // on the first non-space character or on the end.
                        int spaceCount = 1;
                        index++;

                        for (; index < length; index++)
                        {
                            if (whitespace[index] != ' ')
                                break;
                            spaceCount++;
                        }

                        this.AddTextHelper(GetSpaces(spaceCount), appearance);

                        break;
                    default:
                        // Collects characters up to the next space or tab; any other character
                        // stays in the word.
                        int start = index;
                        int textLength = 1;
                        index++;

                        for (; index < length; index++)
                        {
                            if (IsWhitespace(whitespace[index]))
                                break;
                            textLength++;
                        }

                        this.AddTextHelper(whitespace.Substring(start, textLength), appearance);
                        break;
                }
            }


            return;
        }
        #endregion //AddText

        #region FinalizeContent
        /// <summary>
        /// Paints the line by opening the visual's drawing context, drawing each merged part left
        /// to right, and closing the context.
        /// </summary>
        internal void FinalizeContent()
        {
            // First, walk the list creating compressed list of parts.
            List<DocumentViewLinePartInfo> compressedList = this.CompressPartInfoList(this.PartInfoList);

            // Get the drawing context from the DocumentViewLineVisual and use it to draw the parts
            DrawingContext dc = this.DocumentViewLineVisual.RenderOpen();
            // x of each part is accumulated from 0 by summing widths, not taken from each part's
            // stored Left.
            double left = 0;
            FormattedText formattedText;

            foreach (DocumentViewLinePartInfo info in compressedList)
            {
                switch (info.PartType)
                {
                    case DocumentViewLinePartType.Text:
                        formattedText = info.FormattedText;

                        // The background spans the part's width and the visual's height without
                        // margins, and is drawn before the text so the text lies on top.
                        if (info.Appearance.IsBackgroundSet)
                        {
                            dc.DrawRectangle(info.Appearance.Background, null, new Rect(left, 0, info.Width, this.DocumentViewLineVisual.HeightWithoutMargins));
                        }

                        dc.DrawText(formattedText, new Point(left, 0.0));
                        left += info.Width;
                        break;
                    case DocumentViewLinePartType.Tab:
                        // Tabs draw nothing; they only move the next part to the right.
                        left += info.Width;
                        break;
                    default:
                        break;
                }
            }
            // Closing the context commits the recorded drawing to the visual.
            dc.Close();
        }
        #endregion //FinalizeContent

        #region GetCharacterIndexFromXOffset
        /// <summary>
        /// Maps an x offset to a caret index by summing per-character widths and stopping once x is
        /// left of a character's midpoint. With 8 px characters and x 13, the midpoints are 4 and
        /// 12, both at or left of 13, and character 2's midpoint is 20, so the result is 2.
        /// </summary>
        internal int GetCharacterIndexFromXOffset(double xOffset)
        {
            double offset = 0;
            int characterIndex = 0;

            foreach (DocumentViewLinePartInfo partInfo in this.PartInfoList)
            {
                double extentForChar;
                TextDocumentAppearance appearance = partInfo.Appearance;
                DocumentViewLinePartType partType = partInfo.PartType;

                switch (partType)
                {
                    case DocumentViewLinePartType.Text:
                        string text = partInfo.Text;

                        for (int i = 0, textLen = text.Length; i < textLen; i++)
                        {
                            // Calculate the extent of the character at i
                            extentForChar = appearance.GetStringSize(text.Substring(i, 1)).Width;

                            // If the offset is greater than the xOffset, return the characterIndex
                            if (offset + extentForChar / 2.0 > xOffset)
                                return characterIndex;

                            characterIndex++;
                            offset += extentForChar;

                            // For proportional fonts, the kerning between this character and the
                            // previous one in the same part is subtracted after the step; pairs
                            // across a part boundary are not adjusted.
                            if (!appearance.IsFontFixedSize && i > 0)
                            {
                                offset -= appearance.GetCharacterPairKerningAdjustment(text[i - 1], text[i]);
                            }
                        }
                        break;
                    case DocumentViewLinePartType.Tab:

                        // A tab counts as one character and uses the same midpoint rule with its
                        // whole width.
                        if (offset + partInfo.Width / 2.0 > xOffset)
                            return characterIndex;

                        characterIndex++;
                        offset += partInfo.Width;
                        break;
                    default:
                        Debug.Fail("Unhandled DocumentViewLinePartType: " + partType);
                        break;
                }
            }

            // An x past the midpoint of the last character gives the index just after the end of
            // the line.
            return characterIndex;
        }
        #endregion //GetCharacterIndexFromXOffset

        #region GetXOffsetFromCharacterIndex
        /// <summary>
        /// Inverse of GetCharacterIndexFromXOffset: it sums the same widths and kerning
        /// adjustments, so both methods agree on positions. An index of 0 or less gives 0, and an
        /// index past the end gives the full summed width.
        /// </summary>
        internal double GetXOffsetFromCharacterIndex(int characterIndex)
        {
            double offset = 0;
            int index = 0;

            foreach (DocumentViewLinePartInfo partInfo in this.PartInfoList)
            {
                double extentForChar;
                TextDocumentAppearance appearance = partInfo.Appearance;
                DocumentViewLinePartType partType = partInfo.PartType;

                switch (partType)
                {
                    case DocumentViewLinePartType.Text:
                        string text = partInfo.Text;

                        for (int i = 0, textLen = text.Length; i < textLen; i++)
                        {
                            // Check to see if we have reached the character index
                            if (index >= characterIndex)
                                return offset;

                            // Calculate the extent of the character at i
                            extentForChar = appearance.GetStringSize(text.Substring(i, 1)).Width;

                            index++;
                            offset += extentForChar;

                            if (!appearance.IsFontFixedSize && i > 0)
                            {
                                offset -= appearance.GetCharacterPairKerningAdjustment(text[i - 1], text[i]);
                            }
                        }
                        break;
                    case DocumentViewLinePartType.Tab:
                        if (index >= characterIndex)
                            return offset;

                        index++;
                        offset += partInfo.Width;
                        break;
                    default:
                        Debug.Fail("Unhandled DocumentViewLinePartType: " + partType);
                        break;
                }
            }
            return offset;
        }
        #endregion //GetXOffsetFromCharacterIndex

        #region PointFromCharacterIndex
        internal Point PointFromCharacterIndex(int characterIndex)
        {
            // y is the top of the view line's bounds.
            return new Point(this.GetXOffsetFromCharacterIndex(characterIndex), this.ViewLine.Bounds.Top);
        }
        #endregion //PointFromCharacterIndex

        #region TextLocationFromPoint
        internal TextLocation TextLocationFromPoint(Point point)
        {
            // The row comes from the snapshot line and the column comes from hit testing x;
            // point.Y is not used.
            return new TextLocation(_viewLine.SnapshotLineInfo.LineIndex, this.GetCharacterIndexFromXOffset(point.X));
        }
        #endregion //TextLocationFromPoint

        #endregion //Internal Methods

        #region Private Methods

        #region AddTextHelper
        /// <summary>
        /// Adds one Text part at the current x and advances x and the line height by its measured
        /// size. Text longer than MaxCharLength is split first, so 20000 characters become parts of
        /// 9600, 9600 and 800, each measured on its own.
        /// </summary>
        private void AddTextHelper(string text, TextDocumentAppearance appearance)
        {
            // Split text that is too long to be formatted as a single part.
            if (text != null && text.Length > MaxCharLength)
            {
                for (int start = 0; start < text.Length; start += MaxCharLength)
                    this.AddTextHelper(text.Substring(start, Math.Min(text.Length - start, MaxCharLength)), appearance);

                return;
            }

            Size textSize = appearance.GetStringSize(text, true);
            DocumentViewLinePartInfo partInfo = new DocumentViewLinePartInfo(_viewLine, DocumentViewLinePartType.Text, text, _currentPixelLength, appearance);
            partInfo.FormattedText = this.GetFormattedTextHelper(partInfo);
            // The measured width is what painting, compression and the running x rely on.
            partInfo.Width = textSize.Width;
            this.PartInfoList.Add(partInfo);

            _currentPixelLength += partInfo.Width;
            _currentHeight = Math.Max(_currentHeight, textSize.Height);
        }
        #endregion //AddTextHelper

        #region GetFormattedTextHelper
        /// <summary>
        /// Builds a FormattedText for the part's whole text from the manager's culture and flow
        /// direction and from the appearance's typeface, size and foreground; italic and bold apply
        /// to the entire text.
        /// </summary>
        private FormattedText GetFormattedTextHelper(DocumentViewLinePartInfo partInfo)
        {
            TextDocumentAppearance appearance = partInfo.Appearance;
            FormattedText ft = new FormattedText(partInfo.Text, _cultureInfo, _flowDirection, appearance.Typeface, appearance.FontSize, appearance.Foreground);

            if (appearance.FontItalic)
                ft.SetFontStyle(System.Windows.FontStyles.Italic);

            if (appearance.FontBold)
                ft.SetFontWeight(System.Windows.FontWeights.Bold);

            return ft;
        }
        #endregion //GetFormattedTextHelper

        #region ModDoubles
        /// <summary>
        /// Remainder that treats a result equal to or very close to value2 as 0. Floating error can
        /// turn 56 into 55.9999999, and 55.9999999 % 28 is about 27.9999999; returning 0 there
        /// gives a tab at that x the same full stop it would get at exactly 56, instead of a
        /// near-zero width.
        /// </summary>
        private double ModDoubles(double value1, double value2)
        {
            double tempValue = value1 % value2;
            if (tempValue == value2)
                return 0.0;
            if (CoreUtilities.AreClose(tempValue, value2))
                return 0.0;
            return tempValue;
        }
        #endregion //ModDoubles

        #region GetSpaces
        /// <summary>
        /// Returns literals for 1 to 10 spaces and builds a new string for longer runs; AddText
        /// always passes at least 1.
        /// </summary>
        private static string GetSpaces(int spaceCount)
        {
            switch (spaceCount)
            {
                case 1:
                    return " ";
                case 2:
                    return "  ";
                case 3:
                    return "   ";
                case 4:
                    return "    ";
                case 5:
                    return "     ";
                case 6:
                    return "      ";
                case 7:
                    return "       ";
                case 8:
                    return "        ";
                case 9:
                    return "         ";
                case 10:
                    return "          ";
                default:
                    return new string(SPACECHAR, spaceCount);
            }
        }
        #endregion //GetSpaces

        #region IsWhitespace
        private static bool IsWhitespace(char c)
        {
            return (c == TABCHAR || c == SPACECHAR);
        }
        #endregion //IsWhitespace

        #region UpdatePartInfoFormattedText
        /// <summary>
        /// Rebuilds the FormattedText so that it matches text appended during compression; tab
        /// parts are left without one.
        /// </summary>
        private void UpdatePartInfoFormattedText(DocumentViewLinePartInfo partInfo)
        {
            if (partInfo.PartType != DocumentViewLinePartType.Text)
                return;

            partInfo.FormattedText = this.GetFormattedTextHelper(partInfo);
        }
        #endregion //UpdatePartInfoFormattedText

        #endregion //Private Methods

        #endregion //Methods

        #region Compress PartInfo List

        #region CompressPartInfoList

        /// <summary>
        /// Merges neighbouring parts into new objects for painting. A text part starts a new entry
        /// when there is no current entry, when the current one is not compatible, or when the
        /// combined length would pass MaxCharLength; otherwise its text and width are appended. For
        /// example, compatible parts "int", " " and "x" merge into "int x" with their widths
        /// summed. A tab starts a new entry unless it is compatible, in which case only its width
        /// is added.
        /// </summary>
        private List<DocumentViewLinePartInfo> CompressPartInfoList(List<DocumentViewLinePartInfo> partInfoList)
        {
            // Capacity equals the input count, since merging can only reduce the number of parts.
            List<DocumentViewLinePartInfo> resultList = new List<DocumentViewLinePartInfo>(partInfoList.Count);
            DocumentViewLinePartInfo currentPartInfo = null;
            bool createNewPartInfo = false;

            foreach (DocumentViewLinePartInfo partInfo in partInfoList)
            {
                switch (partInfo.PartType)
                {
                    case DocumentViewLinePartType.Text:
                        createNewPartInfo = false;
                        if (currentPartInfo == null)
                            createNewPartInfo = true;
                        else if (!currentPartInfo.IsCompatibleWith(partInfo))
                            createNewPartInfo = true;
                        else if ((currentPartInfo.Text.Length + partInfo.Text.Length) > MaxCharLength)
                        {
                            createNewPartInfo = true;
                        }

                        if (createNewPartInfo)
                        {
                            if (currentPartInfo != null)
                            {
                                // A finished entry gets fresh FormattedText for its merged text
                                // before it is stored.
                                UpdatePartInfoFormattedText(currentPartInfo);
                                resultList.Add(currentPartInfo);
                            }
                            // A copy is made so that AppendText and width changes never alter
                            // PartInfoList entries, which hit testing still reads.
                            currentPartInfo = new DocumentViewLinePartInfo(partInfo.ViewLine, partInfo.PartType, partInfo.Text, partInfo.Left, partInfo.Appearance);
                            currentPartInfo.Width = partInfo.Width;
                        }
                        else
                        {
                            currentPartInfo.AppendText(partInfo.Text);
                            currentPartInfo.Width += partInfo.Width;
                        }

                        break;
                    case DocumentViewLinePartType.Tab:
                        createNewPartInfo = false;
                        if (currentPartInfo == null)
                            createNewPartInfo = true;
                        else if (!currentPartInfo.IsCompatibleWith(partInfo))
                            createNewPartInfo = true;

                        if (createNewPartInfo)
                        {
                            if (currentPartInfo != null)
                            {
                                UpdatePartInfoFormattedText(currentPartInfo);
                                resultList.Add(currentPartInfo);
                            }
                            // The tab copy carries its width through the constructor.
                            currentPartInfo = new DocumentViewLinePartInfo(partInfo.ViewLine, partInfo.PartType, partInfo.Text, partInfo.Left, partInfo.Appearance, partInfo.Width);
                        }
                        else
                        {
                            currentPartInfo.Width += partInfo.Width;
                        }
                        break;
                    default:
                        Debug.Fail("Unhandled DocumentViewLinePartType: " + partInfo.PartType);
                        break;
                }
            }

            // Make sure to add the last part
            if (currentPartInfo != null)
            {
                // The last entry is still open after the loop and is added here.
                UpdatePartInfoFormattedText(currentPartInfo);
                resultList.Add(currentPartInfo);
            }

            return resultList;
        }
        #endregion //CompressPartInfoList

        #endregion //Compress PartInfo List
    }
}
