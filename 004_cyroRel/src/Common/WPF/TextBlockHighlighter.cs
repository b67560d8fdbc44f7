/*
 * Attached properties that highlight part of a TextBlock's text. Setting Selection, either brush
 * or Match calls SelectText, which rebuilds the block's Inlines as plain Runs with the matched
 * parts given the highlight brushes. Matching ignores case under the current culture. StartsWith
 * highlights a match only at position 0, while Contains highlights every non-overlapping
 * occurrence. Attaching these properties to anything other than a TextBlock throws.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace cyroRel.Common.WPF
{
    public static class TextBlockHighlighter
    {
        public enum MatchType
        {
            Contains, StartsWith
        }

        /// <summary>
        /// The default is null, so nothing is highlighted until a selection is set.
        /// </summary>
        public static readonly DependencyProperty SelectionProperty =
            DependencyProperty.RegisterAttached("Selection",
                typeof(string), typeof(TextBlockHighlighter),
                new PropertyMetadata(null, SelectText));

        public static string GetSelection(DependencyObject obj)
        {
            return (string) obj.GetValue(SelectionProperty);
        }

        public static void SetSelection(DependencyObject obj, string value)
        {
            obj.SetValue(SelectionProperty, value);
        }

        /// <summary>
        /// The brushes default to the system highlight colours. Changing a brush re-runs the
        /// highlighting so it takes the new colour.
        /// </summary>
        public static readonly DependencyProperty HighlightTextBrushProperty =
            DependencyProperty.RegisterAttached("HighlightTextBrush",
                typeof(Brush), typeof(TextBlockHighlighter),
                new PropertyMetadata(SystemColors.HighlightTextBrush, SelectText));

        public static Brush GetHighlightTextBrush(DependencyObject obj)
        {
            return (Brush) obj.GetValue(HighlightTextBrushProperty);
        }

        public static void SetHighlightTextBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(HighlightTextBrushProperty, value);
        }

        public static readonly DependencyProperty HighlightBrushProperty =
            DependencyProperty.RegisterAttached("HighlightBrush",
                typeof(Brush), typeof(TextBlockHighlighter),
                new PropertyMetadata(SystemColors.HighlightBrush, SelectText));

        public static Brush GetHighlightBrush(DependencyObject obj)
        {
            return (Brush) obj.GetValue(HighlightBrushProperty);
        }

        public static void SetHighlightBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(HighlightBrushProperty, value);
        }

        /// <summary>
        /// The default is StartsWith, so a prefix match is needed unless Contains is set.
        /// </summary>
        public static readonly DependencyProperty MatchProperty =
            DependencyProperty.RegisterAttached("Match", typeof(MatchType), typeof(TextBlockHighlighter),
                new PropertyMetadata(MatchType.StartsWith, SelectText));

        public static MatchType GetMatch(DependencyObject obj)
        {
            return (MatchType) obj.GetValue(MatchProperty);
        }

        public static void SetMatch(DependencyObject obj, MatchType value)
        {
            obj.SetValue(MatchProperty, value);
        }

        private static void SelectText(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null)
                return;
            var txtBlock = d as TextBlock;
            if (txtBlock != null)
            {
                var text = txtBlock.Text;
                // Empty text returns early without touching Inlines.
                if (string.IsNullOrEmpty(text))
                    return;

                var matchText = GetSelection(d);
                // An empty selection removes earlier highlighting instead of leaving stale
                // colours.
                if (string.IsNullOrEmpty(matchText))
                {
                    ClearHighlight(txtBlock, text);
                    return;
                }
                var match = GetMatch(d);
                // IndexOf searches the whole text even in StartsWith mode, so the position check
                // below is what rejects a match that is not at the start.
                var idx = text.IndexOf(matchText, System.StringComparison.CurrentCultureIgnoreCase);
                if (idx < 0)
                {
                    ClearHighlight(txtBlock, text);
                    return;
                }
                if (idx != 0 && match == MatchType.StartsWith)
                {
                    //only partial match at end or at some place --> no match
                    ClearHighlight(txtBlock, text);
                    return;
                }

                var txtBrush = GetHighlightTextBrush(d);
                var bgBrush = GetHighlightBrush(d);

                txtBlock.Inlines.Clear();
                // Each pass adds the text before the match, then the match with the brushes, and
                // then keeps only the text after it. With text "abcab", selection "ab" and
                // Contains, the Runs are "", highlighted "ab", "c", highlighted "ab", and a final
                // "".
                do
                {
                    txtBlock.Inlines.Add(new Run(text.Substring(0, idx)));
                    txtBlock.Inlines.Add(new Run(text.Substring(idx, matchText.Length))
                        {Foreground = txtBrush, Background = bgBrush});

                    text = text.Substring(idx + matchText.Length);

                    idx = text.IndexOf(matchText, System.StringComparison.CurrentCultureIgnoreCase);
                    //for startswith, there could be only one match
                } while (idx >= 0 && match != MatchType.StartsWith);

                //at least, the remaining text
                txtBlock.Inlines.Add(new Run(text));
            }
            else
                throw new System.InvalidOperationException("Only valid for TextBlock");
        }

        /// <summary>
        /// Only acts when Inlines is not empty. It replaces all Runs with a single unstyled Run of
        /// the text.
        /// </summary>
        private static void ClearHighlight(TextBlock txtBlock, string text)
        {
            if (txtBlock.Inlines.Any())
            {
                txtBlock.Inlines.Clear();
                txtBlock.Inlines.Add(new Run(text));
            }
        }
    }
}
