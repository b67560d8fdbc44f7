/*
 * Adds brace-triggered word completion to a TextBox through attached properties. The completion
 * list comes from a source collection and is shown in a Selector named PART_WordsHost inside a
 * Popup. Typing '{' opens the popup with every word, and each further character narrows the list
 * to the words that start with the text after the last '{'. Up and Down move the current item,
 * while Tab, Enter or a double-click insert it followed by '}'. Event hooks are attached only once
 * both the source and the popup are set, whichever is set second. After that, the handlers share
 * two read-only attached values: the Selector found in the popup, and a flag that lets the
 * selection change caused by typing pass without closing the popup.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace cyroRel.Plugins.Helpers
{
    public static class TextBoxAutoComplete
    {
        /// <summary>
        /// Any IEnumerable works as the source, because items are both matched and inserted through
        /// their ToString() text.
        /// </summary>
        public static readonly DependencyProperty WordAutoCompleteSourceProperty;

        /// <summary>
        /// The popup must contain an element named PART_WordsHost that is a Selector; otherwise
        /// wiring fails once both properties are set.
        /// </summary>
        public static readonly DependencyProperty WordAutoCompletePopupProperty;

        /// <summary>
        /// Read-only from outside, because it can only be written through its key; it holds the
        /// Selector found in the popup so the handlers need not search the popup again.
        /// </summary>
        private static readonly DependencyProperty WordAutoCompleteWordsHostProperty;

        private static readonly DependencyPropertyKey WordAutoCompleteWordsHostPropertyKey;

        /// <summary>
        /// Defaults to false; TextChanged sets it and SelectionChanged reads it and clears it.
        /// </summary>
        private static readonly DependencyProperty IsSelectionChangeCausedByTextInputProperty;

        private static readonly DependencyPropertyKey IsSelectionChangeCausedByTextInputPropertyKey;

        /// <summary>
        /// For each read-only property the key must be registered first, because its public
        /// DependencyProperty is taken from that key.
        /// </summary>
        static TextBoxAutoComplete()
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(OnWordAutoCompleteSourceChanged);
            WordAutoCompleteSourceProperty =
                DependencyProperty.RegisterAttached("WordAutoCompleteSource",
                                                    typeof(IEnumerable),
                                                    typeof(TextBoxAutoComplete),
                                                    metadata);

            metadata = new FrameworkPropertyMetadata(OnWordAutoCompletePopupChanged);
            WordAutoCompletePopupProperty =
                DependencyProperty.RegisterAttached("WordAutoCompletePopup",
                                                    typeof(Popup),
                                                    typeof(TextBoxAutoComplete),
                                                    metadata);
            
            metadata = new FrameworkPropertyMetadata();
            WordAutoCompleteWordsHostPropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("WordAutoCompleteWordsHost",
                                                    typeof(Selector),
                                                    typeof(TextBoxAutoComplete),
                                                    metadata);
            WordAutoCompleteWordsHostProperty = WordAutoCompleteWordsHostPropertyKey.DependencyProperty;

            metadata = new FrameworkPropertyMetadata(false);
            IsSelectionChangeCausedByTextInputPropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("IsSelectionChangeCausedByTextInput",
                                                    typeof(bool),
                                                    typeof(TextBoxAutoComplete),
                                                    metadata);
            IsSelectionChangeCausedByTextInputProperty = IsSelectionChangeCausedByTextInputPropertyKey.DependencyProperty;
        }

        /// <summary>
        /// These Get/Set pairs let XAML set the two public properties as attached properties on a
        /// TextBox.
        /// </summary>
        public static void SetWordAutoCompleteSource(TextBox element, IEnumerable value)
        {
            element.SetValue(WordAutoCompleteSourceProperty, value);
        }

        public static IEnumerable GetWordAutoCompleteSource(TextBox element)
        {
            return (IEnumerable)element.GetValue(WordAutoCompleteSourceProperty);
        }

        public static void SetWordAutoCompletePopup(TextBox element, Popup value)
        {
            element.SetValue(WordAutoCompletePopupProperty, value);
        }

        public static Popup GetWordAutoCompletePopup(TextBox element)
        {
            return (Popup)element.GetValue(WordAutoCompletePopupProperty);
        }

        /// <summary>
        /// Both change callbacks hand the current pair of values to the same wiring method, so it
        /// does not matter which property is set first.
        /// </summary>
        private static void OnWordAutoCompleteSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = (TextBox)d;
            SetWordsHostSourceAndHookupEvents(textBox, (IEnumerable)e.NewValue, GetWordAutoCompletePopup(textBox));
        }

        private static void OnWordAutoCompletePopupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = (TextBox)d;
            SetWordsHostSourceAndHookupEvents(textBox, GetWordAutoCompleteSource(textBox), (Popup)e.NewValue);
        }

        private static void SetWordsHostSourceAndHookupEvents(TextBox textBox, IEnumerable source, Popup popup)
        {
            if (source != null &&
                popup != null)
            {
                // Removing the handlers before adding them keeps these static handlers subscribed
                // only once when the wiring runs again after either property changes.
                textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
                textBox.SelectionChanged -= TextBox_SelectionChanged;
                textBox.TextChanged -= TextBox_TextChanged;

                textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                textBox.SelectionChanged += TextBox_SelectionChanged;
                textBox.TextChanged += TextBox_TextChanged;

                Selector wordsHost;
                // FindName searches the popup's name scope. The direct cast throws if the element
                // found is not a Selector, and a missing element throws the exception below.
                wordsHost = (Selector)popup.FindName("PART_WordsHost");
                if (wordsHost == null)
                {
                    throw new InvalidOperationException("Can't find the PART_WordsHost element in the auto-complete popup control.");
                }

                // This keeps the Selector's selection in step with Items.CurrentItem, which is
                // what the arrow keys move and what chooseSelectedItem reads.
                wordsHost.IsSynchronizedWithCurrentItem = true;
                wordsHost.ItemsSource = source;

                // A double-click inserts the current word and then gives focus back to the TextBox
                // so typing can continue.
                wordsHost.MouseDoubleClick += (object s, MouseButtonEventArgs e) =>
                {
                    chooseSelectedItem(textBox, wordsHost);
                    textBox.Focus();
                };

                textBox.SetValue(WordAutoCompleteWordsHostPropertyKey, wordsHost);
                // Each time the popup opens, it is shifted right by the rendered width of the
                // whole Text in the TextBox's font, so it lines up roughly with the end of the
                // typed text.
                popup.Opened += (object s, EventArgs e) =>
                {
                    FormattedText ft = new FormattedText(textBox.Text,
                                                         CultureInfo.CurrentUICulture,
                                                         System.Windows.FlowDirection.LeftToRight,
                                                         new Typeface(textBox.FontFamily,
                                                                      textBox.FontStyle,
                                                                      textBox.FontWeight,
                                                                      textBox.FontStretch),
                                                         textBox.FontSize,
                                                         Brushes.Black,
                                                         1);

                    popup.HorizontalOffset = ft.Width;
                };

            }
        }

        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Returning early here also skips setting the flag at the end, so the selection change
            // that follows clearing the text closes the popup.
            if (textBox.Text.Length == 0)
                return;

            Popup completionPopup = GetWordAutoCompletePopup(textBox);
            // Only the last character of Text is examined; the caret position plays no part.
            char lastChar = textBox.Text.Last();
            // Clearing the filter makes every source word visible again for a new completion.
            if (lastChar.Equals('{'))
            {
                ((Selector)textBox.GetValue(WordAutoCompleteWordsHostProperty)).Items.Filter = null;

                // '{' - one simple character starts the search, simple as that
                completionPopup.IsOpen = true;
            }
            else if (lastChar.Equals('}'))
            {
                // after '}' close autocompletion popup if needed
                completionPopup.IsOpen = false;
            }
            else if (completionPopup.IsOpen)
            {
                // searching for the latest '{'
                int idx = textBox.Text.LastIndexOf('{');
                // Example: for the text "Dear {na", the last '{' is at index 5, so currentWord is
                // "na" and the filter keeps words such as "Name" or "nation", ignoring case.
                string currentWord = textBox.Text.Substring(idx + 1);

                Selector wordsHost = (Selector)textBox.GetValue(WordAutoCompleteWordsHostProperty);
                // Assigning Filter refreshes the view at once, so IsEmpty below already reflects
                // the new filter.
                wordsHost.Items.Filter =
                    (object o) => GetTextSearchText(wordsHost, o).StartsWith(currentWord, StringComparison.CurrentCultureIgnoreCase);

                // When nothing matches, the popup closes. It does not reopen until another '{' is
                // typed, because this branch runs only while the popup is open.
                if (wordsHost.Items.IsEmpty)
                {
                    completionPopup.IsOpen = false;
                }
                else if (completionPopup.IsOpen)
                {
                    // Note: it's imporant to do the MoveCurrentToFirst() only when the popup
                    //       is already open. When IsOpen is set to true the data context
                    //       is obtained. If we slide ahead of time we get the second item
                    //       in as the data context instead of the 'proper' first one.
                    if (wordsHost.Items.IsCurrentAfterLast ||
                        wordsHost.Items.IsCurrentBeforeFirst)
                    {
                        // any time filtering changes, the current item might
                        // get out of bounds - take care of that here
                        wordsHost.Items.MoveCurrentToFirst();
                    }
                }
                else
                {
                    // see comment a few lines before
                    wordsHost.Items.MoveCurrentToFirst();
                    completionPopup.IsOpen = true;
                }
            }
            // Marks the SelectionChanged that follows this text change as caused by typing, so
            // that handler leaves the popup open.
            textBox.SetValue(IsSelectionChangeCausedByTextInputPropertyKey, true);
        }

        /// <summary>
        /// Any other selection or caret change, such as a mouse click or arrow movement, closes the
        /// popup. The flag is reset after every call, so each text change excuses only one
        /// selection change.
        /// </summary>
        private static void TextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (!((bool)textBox.GetValue(IsSelectionChangeCausedByTextInputProperty)))
            {
                GetWordAutoCompletePopup(textBox).IsOpen = false;
            }
            textBox.SetValue(IsSelectionChangeCausedByTextInputPropertyKey, false);
        }

        /// <summary>
        /// PreviewKeyDown runs before the TextBox handles the key. Setting Handled stops Up and
        /// Down from moving the caret, and stops Tab or Enter from inserting text or moving focus.
        /// Home and End are left unhandled, so the caret still moves after the popup closes.
        /// </summary>
        private static void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            Popup completionPopup = GetWordAutoCompletePopup(textBox);

            if (completionPopup.IsOpen)
            {
                if (e.Key == Key.Escape)
                {
                    completionPopup.IsOpen = false;
                    e.Handled = true;
                }
                else if (e.Key == Key.Home ||
                         e.Key == Key.End)
                {
                    // any Home or End key when completing should end the completion period
                    completionPopup.IsOpen = false;
                }
                else
                {
                    Selector wordsHost = (Selector)textBox.GetValue(WordAutoCompleteWordsHostProperty);
                    // Navigation wraps around. For example, with three items and the first one
                    // current, Up moves before the first item and then jumps to the third.
                    if (e.Key == Key.Up)
                    {
                        wordsHost.Items.MoveCurrentToPrevious();
                        if (wordsHost.Items.IsCurrentBeforeFirst)
                        {
                            // moving before first - go to last instead
                            wordsHost.Items.MoveCurrentToLast();
                        }
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Down)
                    {
                        wordsHost.Items.MoveCurrentToNext();
                        if (wordsHost.Items.IsCurrentAfterLast)
                        {
                            // moving after last - go to first instead
                            wordsHost.Items.MoveCurrentToFirst();
                        }
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Tab ||
                             e.Key == Key.Enter ||
                             e.Key == Key.Return)
                    {
                        chooseSelectedItem(textBox, wordsHost);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces everything after the last '{' with the current word followed by '}'. For
        /// example, "Dear {na" with the current item "Name" becomes "Dear {Name}". Setting Text
        /// raises TextChanged, and since the last character is now '}', that handler closes the
        /// popup. If no item is current, nothing happens.
        /// </summary>
        private static void chooseSelectedItem(TextBox textBox, Selector wordsHost)
        {
            if (wordsHost.Items.CurrentItem == null)
            {
                return;
            }
            string currentWord = wordsHost.Items.CurrentItem.ToString();
            int idx = textBox.Text.LastIndexOf('{');
            textBox.Text = textBox.Text.Substring(0, idx + 1) + currentWord + "}";

            // make sure the caret is after text
            textBox.CaretIndex = textBox.Text.Length;
        }

        /// <summary>
        /// The text matched against the typed prefix is the item's ToString(), the same string that
        /// chooseSelectedItem inserts.
        /// </summary>
        private static string GetTextSearchText(Selector wordsHost, object item)
        {
            string result;
            result = item.ToString();
            return result;
        }
    }
}
