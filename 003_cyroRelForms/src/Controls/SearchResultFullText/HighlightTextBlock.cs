/*
 * A TextBlock that shows a bound string with search matches in bold or, in full-text format, as a
 * single link that opens that string. Text and search terms arrive through dependency properties
 * whose change callbacks set two flags and then call TryApplyHighlight, which rebuilds Inlines
 * from scratch each time. Highlighting uses either a start/end marker pair or space-separated
 * terms, and the pair takes precedence. A maximum-height property shortens the text word by word
 * until it fits, and the decoration property is copied onto the block and onto every run it
 * builds.
 */
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.API;
using cyroRel.API.Events;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace cyroRel.Forms.Controls.SearchResultFullText
{
    public class HighlightTextBlock : TextBlock
    {
        private static readonly ILogger _log = Log.ForContext<HighlightTextBlock>();

        /// <summary>
        /// Each flag is set by the first change callback for the text or for any of the three
        /// search properties and is never reset. Change callbacks fire only when a value differs
        /// from the old one, so a search property left at its empty default never enables
        /// highlighting.
        /// </summary>
        private bool _highLightIsSet;
        private bool _TextIsSet;

        public HighlightTextBlock()
        {
            _highLightIsSet = false;
            _TextIsSet = false;
        }

        public string TextBlockText
        {
            get { return (string)GetValue(TextBlockTextProperty); }
            set { SetValue(TextBlockTextProperty, value); }
        }

        /// <summary>
        /// Each change copies the value into the base Text property and reapplies highlighting, so
        /// a value set directly on Text is replaced the next time this property changes.
        /// </summary>
        public static readonly DependencyProperty TextBlockTextProperty = DependencyProperty.RegisterAttached(
            "TextBlockText",
            typeof(string),
            typeof(HighlightTextBlock),
            new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(TextBoxTextChangedCallback))
        );

        private static void TextBoxTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as HighlightTextBlock;
            if (tb != null)
            {
                tb.HandleTextChange();
            }
        }

        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }


        public string SearchStringStart
        {
            get { return (string)GetValue(SearchStringStartProperty); }
            set { SetValue(SearchStringStartProperty, value); }
        }

        public string SearchStringEnd
        {
            get { return (string)GetValue(SearchStringEndProperty); }
            set { SetValue(SearchStringEndProperty, value); }
        }

        /// <summary>
        /// The three search properties share one callback. Any change marks highlighting as
        /// requested and rebuilds the inlines from the current values of all three.
        /// </summary>
        public static readonly DependencyProperty SearchStringProperty = DependencyProperty.RegisterAttached(
            "SearchString",
            typeof(string),
            typeof(HighlightTextBlock),
            new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(HighlightTextChangedCallback))
        );

        public static readonly DependencyProperty SearchStringStartProperty = DependencyProperty.RegisterAttached(
            "SearchStringStart",
            typeof(string),
            typeof(HighlightTextBlock),
            new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(HighlightTextChangedCallback))
        );

        public static readonly DependencyProperty SearchStringEndProperty = DependencyProperty.RegisterAttached(
            "SearchStringEnd",
            typeof(string),
            typeof(HighlightTextBlock),
            new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(HighlightTextChangedCallback))
        );

        private static void HighlightTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as HighlightTextBlock;
            if (tb != null)
            {
                tb.HandleHighlightChange();
            }
        }

        public double TrimmingMaxHeight
        {
            get { return (double)GetValue(TrimmingMaxHeightProperty); }
            set { SetValue(TrimmingMaxHeightProperty, value); }
        }

        /// <summary>
        /// The default is NaN, and any comparison with NaN is false, so a height of NaN trims
        /// nothing.
        /// </summary>
        public static DependencyProperty TrimmingMaxHeightProperty = DependencyProperty.RegisterAttached(
            "TrimmingMaxHeight",
            typeof(double),
            typeof(HighlightTextBlock),
            new FrameworkPropertyMetadata(Double.NaN, new PropertyChangedCallback(TrimmingMaxHeightChangedCallback))
        );

        private static void TrimmingMaxHeightChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as HighlightTextBlock;
            if (tb != null)
            {
                tb.TrimmingMaxHeightChanged((double)e.NewValue);
            }
        }

        public CustomFormats Format
        {
            get { return (CustomFormats)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        /// <summary>
        /// A format change only re-runs TryApplyHighlight. The FullText value switches the block
        /// from highlighted text to a link.
        /// </summary>
        public static readonly DependencyProperty FormatProperty = DependencyProperty.RegisterAttached(
            "Format",
            typeof(CustomFormats),
            typeof(HighlightTextBlock),
            new FrameworkPropertyMetadata(default(CustomFormats), new PropertyChangedCallback(FormatChangedCallback))
        );

        private static void FormatChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as HighlightTextBlock;
            if (tb != null)
            {
                tb.HandleFormatChange();
            }
        }

        public TextDecorationCollection TextBlockDecoration
        {
            get { return (TextDecorationCollection)GetValue(TextBlockDecorationProperty); }
            set { SetValue(TextBlockDecorationProperty, value); }
        }

        public static readonly DependencyProperty TextBlockDecorationProperty = DependencyProperty.RegisterAttached(
            "TextBlockDecoration",
            typeof(TextDecorationCollection),
            typeof(HighlightTextBlock),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(TextDecorationsChangedCallback))
        );

        private static void TextDecorationsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = d as HighlightTextBlock;
            if (tb != null)
            {
                tb.HandleTextDecorationsChanged();
            }
        }

        /// <summary>
        /// Only the block's own decorations change here. Runs built earlier keep the collection
        /// they were given until the inlines are rebuilt.
        /// </summary>
        private void HandleTextDecorationsChanged()
        {
            TextDecorations = TextBlockDecoration;
        }

        private void HandleTextChange()
        {
            Text = TextBlockText;
            _TextIsSet = true;
            TryApplyHighlight();
        }

        private void HandleHighlightChange()
        {
            _highLightIsSet = true;
            TryApplyHighlight();
        }

        /// <summary>
        /// Measures with unbounded space so that DesiredSize reports the natural height. It then
        /// drops the last space-separated word and measures again until the height is at most p or
        /// the text is empty. Each assignment to TextBlockText goes through HandleTextChange, so
        /// Text and the inlines are rebuilt before the next measure. Example: if "one two three" is
        /// taller than p it becomes "one two", then "one" if still too tall. Trimming runs only
        /// when this property changes, not when the text changes later.
        /// </summary>
        private void TrimmingMaxHeightChanged(double p)
        {
            var size = new Size(double.PositiveInfinity, double.PositiveInfinity);
            Measure(size);
            var DesiredHeight = DesiredSize.Height;
            while (DesiredHeight > p && !string.IsNullOrEmpty(TextBlockText))
            {
                var lastWord = TextBlockText.Trim().Split(' ').Last();
                // LastIndexOf removes the trailing copy of the word even when the same word also
                // appears earlier in the text.
                var newRandomText = TextBlockText.Remove(TextBlockText.LastIndexOf(lastWord), lastWord.Length).Trim();
                TextBlockText = newRandomText;
                Measure(size);
                DesiredHeight = DesiredSize.Height;
            }
        }

        private void HandleFormatChange()
        {
            TryApplyHighlight();
        }

        /// <summary>
        /// Highlighting needs both flags and a non-FullText format, while the FullText link needs
        /// only the text. When neither case holds, Inlines are left as they are; after a text
        /// change that means the plain Text set by HandleTextChange.
        /// </summary>
        private void TryApplyHighlight()
        {
            if (_TextIsSet && _highLightIsSet && Format != CustomFormats.FullText)
            {
                ApplyHighlight();
                return;
            }

            if (_TextIsSet && Format == CustomFormats.FullText && !string.IsNullOrEmpty(TextBlockText))
            {
                Inlines.Clear();
                // The command parameter is the text as it was when the link was built. The link
                // shows only the localized label, so the text itself is not displayed.
                var hyperlink = new Hyperlink
                {
                    Command = new DelegateCommand<String>((uri) =>
                    {
                        if (uri == null)
                        {
                            return;
                        }

                        // nornenia-item links are published to the app to open the item there; any
                        // other string goes to the system URL handler, and a failure there is only
                        // logged so the click never throws into the UI.
                        if (uri.StartsWith("nornenia-item://"))
                        {
                            EventAggregatorService.Instance.EventAggregator
                                .GetEvent<OpenItemURIsRequestedEvent>()
                                .PublishOneS(uri);
                            return;
                        }

                        try
                        {
                            ProcessHelper.StartURL(uri);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex, "Failed to start a new process for uri={Uri}", uri);
                        }
                    }),
                    CommandParameter = TextBlockText
                };
                hyperlink.Inlines.Add(CreateRun(cyroRel.Resources.Localization.DataGrid_Open_HyperLink));
                Inlines.Add(hyperlink);
            }
        }

        /// <summary>
        /// Clears first so that an empty text leaves the block blank. A non-empty start/end pair
        /// wins over SearchString, and with neither, the whole text becomes one normal-weight run.
        /// </summary>
        private void ApplyHighlight()
        {
            Inlines.Clear();
            var text = TextBlockText;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            var searchStringStart = SearchStringStart;
            var searchStringEnd = SearchStringEnd;
            if (!string.IsNullOrEmpty(searchStringStart) && !string.IsNullOrEmpty(searchStringEnd))
            {
                ApplyHighlight(text, searchStringStart, searchStringEnd);
            }
            else if (!string.IsNullOrEmpty(SearchString))
            {
                // Empty entries are removed because an empty term would match at offset zero with
                // length zero, and the term loop would never advance.
                var searchStrings = SearchString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                ApplyHighlight(text, searchStrings);
            }
            else
            {
                Inlines.Add(CreateRun(text, FontWeights.Normal));
            }
        }

        /// <summary>
        /// Emits the part before each start marker in normal weight and the part between the
        /// markers in bold, dropping the markers themselves. After each pair the consumed prefix is
        /// cut off the text and the search restarts at 0. An unmatched start marker makes the rest
        /// bold and ends the loop through startPos = -1. When no further start marker is found,
        /// IndexOf returns -1, so the rest is emitted in normal weight and the loop also ends.
        /// Example: "a[b]c" with "[" and "]" gives "a", bold "b", then "c".
        /// </summary>
        private void ApplyHighlight(string text, string start, string end)
        {
            int startPos = 0;

            Inlines.Clear();
            while (startPos < text.Length && startPos >= 0)
            {
                startPos = text.IndexOf(start, startPos);
                if (startPos >= 0)
                {
                    Inlines.Add(CreateRun(text.Substring(0, startPos), FontWeights.Normal));
                    startPos += start.Length;

                    var endPos = text.IndexOf(end, startPos);
                    if (endPos < 0)
                    {
                        Inlines.Add(CreateRun(text.Substring(startPos), FontWeights.Bold));
                        startPos = -1;
                    }
                    else
                    {
                        Inlines.Add(CreateRun(text.Substring(startPos, endPos - startPos), FontWeights.Bold));
                        endPos += end.Length;
                        text = text.Substring(endPos);
                        startPos = 0;
                    }
                }
                else
                {
                    Inlines.Add(CreateRun(text, FontWeights.Normal));
                }
            }
        }

        /// <summary>
        /// Runs from this overload leave FontWeight unset, so they inherit the block's weight,
        /// unlike the explicit Normal used on the marker path.
        /// </summary>
        private Run CreateRun(string text)
        {
            var result = new Run(text)
            {
                TextDecorations = TextBlockDecoration
            };
            return result;
        }

        private Run CreateRun(string text, FontWeight fontWeight)
        {
            var result = new Run(text)
            {
                TextDecorations = TextBlockDecoration,
                FontWeight = fontWeight
            };
            return result;
        }

        /// <summary>
        /// Each pass searches the remaining text case-insensitively for every term and takes the
        /// earliest match; OrderBy is stable, so on a tie the term listed first wins. A match at
        /// the current position becomes a bold run of that term's length, cut from the text itself
        /// so its casing is kept. A later match emits the gap before it as a plain run, and no
        /// match emits the rest. Example: "Foo bar" with ["BAR"]: the first pass finds offset 4 and
        /// emits "Foo "; the second finds 0 and emits bold "bar", which ends at length 7.
        /// </summary>
        private void ApplyHighlight(string text, List<string> searchStrings)
        {
            var startPos = 0;

            Inlines.Clear();
            while (startPos != text.Length)
            {
                List<Tuple<int, string>> positions = new List<Tuple<int, string>>();
                foreach (var searchString in searchStrings)
                {
                    // nextOccurence is counted from startPos, not from the start of the text.
                    var nextOccurence = text.Substring(startPos).IndexOf(searchString, StringComparison.InvariantCultureIgnoreCase);
                    if (nextOccurence != -1)
                    {
                        positions.Add(new Tuple<int, string>(nextOccurence, searchString));
                    }
                }
                var first = positions.OrderBy(x => x.Item1).FirstOrDefault();
                if (first != null && first.Item1 == 0)
                {
                    Inlines.Add(CreateRun(text.Substring(startPos, first.Item2.Length), FontWeights.Bold));
                    startPos += first.Item2.Length;
                }
                else if (first != null && first.Item1 > 0)
                {
                    Inlines.Add(CreateRun(text.Substring(startPos, first.Item1)));
                    startPos += first.Item1;
                }
                else
                {
                    Inlines.Add(CreateRun(text.Substring(startPos, text.Length - startPos)));
                    startPos += text.Length - startPos;

                }
            }
        }
    }
}
