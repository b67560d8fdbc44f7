/*
 * Turns recognised words in a single-paragraph search box into inline token elements and keeps a
 * flat SearchText string in step with the document. On each text change, the text of the run
 * around the caret goes to TokenMatcher. Each returned TokenViewModel then replaces its matched
 * text with an InlineUIContainer built from TokenTemplate. SearchText is rebuilt by joining run
 * text with each token's MatchedTexts, and setting SearchText from outside rebuilds the document
 * only when it differs. Pastes, the Enter key, MaxLength and a one-second caret poll that feeds
 * WordAtCaret wrap around that loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Controls.Search {
	/// <summary>
	/// RichTextBox whose document is expected to hold one paragraph of Runs and token containers,
	/// each container wrapping a ContentPresenter whose Content is a TokenViewModel.
	/// </summary>
	public class TokenizingSearchRichTextBox : RichTextBox {
		/// <summary>
		/// Its interval follows SearchEventTimeDelay through OnSearchEventTimeDelayChanged, and its
		/// tick handler stops it.
		/// </summary>
		private DispatcherTimer searchEventDelayTimer;
		/// <summary>
		/// Started in the constructor and ticks every second to refresh WordAtCaret.
		/// </summary>
		private DispatcherTimer caretPositionPoll;

		public DataTemplate TokenTemplate {
			get => (DataTemplate)GetValue(TokenTemplateProperty);
			set => SetValue(TokenTemplateProperty, value);
		}

		public SearchMode SearchMode {
			get => (SearchMode)GetValue(SearchModeProperty);
			set => SetValue(SearchModeProperty, value);
		}

		public bool HasText {
			get => (bool)GetValue(HasTextProperty);
			private set => SetValue(HasTextPropertyKey, value);
		}

		/// <summary>
		/// Set to true by RaiseSearchEvent just before the Search event is raised.
		/// </summary>
		public bool HasSearched {
			get => (bool)GetValue(HasSearchedProperty);
			set => SetValue(HasSearchedProperty, value);
		}

		public Duration SearchEventTimeDelay {
			get { return (Duration)GetValue(SearchEventTimeDelayProperty); }
			set { SetValue(SearchEventTimeDelayProperty, value); }
		}

		public bool IsMouseLeftButtonDown { get => (bool)GetValue(IsMouseLeftButtonDownProperty); private set => SetValue(IsMouseLeftButtonDownPropertyKey, value); }

		public event RoutedEventHandler Search {
			add => AddHandler(SearchEvent, value);
			remove => RemoveHandler(SearchEvent, value);
		}

		/// <summary>
		/// Flattened query text: run text plus each token's MatchedTexts, with bindings updating on
		/// every property change.
		/// </summary>
		public string SearchText {
			get => (string)GetValue(SearchTextProperty);
			set => SetValue(SearchTextProperty, value);
		}

		public string WordAtCaret {
			get => (string)GetValue(WordAtCaretProperty);
			set => SetValue(WordAtCaretProperty, value);
		}

		/// <summary>
		/// Receives the caret run's text and returns tokens to insert; an empty list leaves the
		/// document alone, and a null matcher skips tokenizing.
		/// </summary>
		public Func<string, List<TokenViewModel>> TokenMatcher {
			get => GetValue(TokenMatcherProperty) as Func<string, List<TokenViewModel>>; set => SetValue(TokenMatcherProperty, value);
		}

		/// <summary>
		/// Defaults to 100 and is checked on paste and on key presses.
		/// </summary>
		public int MaxLength {
			get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value);
		}

		public static readonly DependencyProperty TokenTemplateProperty =
			DependencyProperty.Register("TokenTemplate", typeof(DataTemplate), typeof(TokenizingSearchRichTextBox));

		/// <summary>
		/// Defaults to Instant; only Delayed mode raises Search on Enter.
		/// </summary>
		public static DependencyProperty SearchModeProperty =
			DependencyProperty.Register("SearchMode", typeof(Search.SearchMode),
										typeof(TokenizingSearchRichTextBox), new PropertyMetadata(SearchMode.Instant));

		private static DependencyPropertyKey HasTextPropertyKey = DependencyProperty.RegisterReadOnly("HasText", typeof(bool),
		typeof(TokenizingSearchRichTextBox), new PropertyMetadata());

		public static DependencyProperty HasTextProperty = HasTextPropertyKey.DependencyProperty;

		public static DependencyProperty HasSearchedProperty = DependencyProperty.Register("HasSearched", typeof(bool),
			typeof(TokenizingSearchRichTextBox), new PropertyMetadata());

		private static DependencyPropertyKey IsMouseLeftButtonDownPropertyKey = DependencyProperty.RegisterReadOnly("IsMouseLeftButtonDown", typeof(bool),
	typeof(TokenizingSearchRichTextBox), new PropertyMetadata());

		public static DependencyProperty IsMouseLeftButtonDownProperty = IsMouseLeftButtonDownPropertyKey.DependencyProperty;

		/// <summary>
		/// Defaults to 500 ms; changes are pushed into searchEventDelayTimer by the callback.
		/// </summary>
		public static DependencyProperty SearchEventTimeDelayProperty =
			DependencyProperty.Register("SearchEventTimeDelay", typeof(Duration), typeof(TokenizingSearchRichTextBox),
				new FrameworkPropertyMetadata(new Duration(new TimeSpan(0, 0, 0, 0, 500)),
				new PropertyChangedCallback(OnSearchEventTimeDelayChanged)));

		public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble,
 typeof(RoutedEventHandler), typeof(TokenizingSearchRichTextBox));

		/// <summary>
		/// Default is the empty string; the change callback rebuilds the document from the new
		/// value.
		/// </summary>
		public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText", typeof(string),
typeof(TokenizingSearchRichTextBox),
new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure, SearchTextPropertyChangedCallback)
{ DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

		public static DependencyProperty TokenMatcherProperty = DependencyProperty.Register("TokenMatcher", typeof(Func<string, List<TokenViewModel>>), typeof(TokenizingSearchRichTextBox));

		public static readonly DependencyProperty WordAtCaretProperty = DependencyProperty.Register("WordAtCaret", typeof(string), typeof(TokenizingSearchRichTextBox),
			new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure, WordAtCaretPropertyChangedCallback));

		static void WordAtCaretPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		}

		public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength",
  typeof(int), typeof(TokenizingSearchRichTextBox), new FrameworkPropertyMetadata(100, FrameworkPropertyMetadataOptions.AffectsMeasure));

		public TokenizingSearchRichTextBox() {
			this.TextChanged += OnTokenTextChanged;
			IsDocumentEnabled = true;
			IsUndoEnabled = false;
			// Reads the default 500 ms delay at construction; later changes arrive through
			// OnSearchEventTimeDelayChanged.
			searchEventDelayTimer = new DispatcherTimer { Interval = SearchEventTimeDelay.TimeSpan };
			searchEventDelayTimer.Tick += OnSeachEventDelayTimerTick;

			caretPositionPoll = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };
			caretPositionPoll.Tick += CaretPositionPoll_Tick;
			caretPositionPoll.Start();

			DataObject.AddPastingHandler(this, OnPaste);

			this.PreviewKeyDown += TokenizingSearchRichTextBox_PreviewKeyDown;

			CreateNewDocument("");

			this.PreviewMouseLeftButtonDown += TokenizingSearchRichTextBox_PreviewMouseLeftButtonDown;

			// Watches IsReadOnly on this instance so the embedded document can be disabled along
			// with it.
			DependencyPropertyDescriptor.FromProperty(TextBoxBase.IsReadOnlyProperty, typeof(TokenizingSearchRichTextBox)).AddValueChanged(this, ReadonlyChanged);

			this.IsReadOnlyCaretVisible = false;
		}

		/// <summary>
		/// Disabling the document switches off the token elements hosted in it, which
		/// IsDocumentEnabled otherwise lets respond to input.
		/// </summary>
		private void ReadonlyChanged(object sender, EventArgs e) {
			if (this.IsReadOnly) {
				this.Document.IsEnabled = false;
			}
		}

		/// <summary>
		/// Only Unicode text is rewritten; other formats pass through untouched. CR and LF each
		/// become a space, so "a\r\nb" pastes as "a  b" and stays in one paragraph. A paste that
		/// would exceed MaxLength is cancelled whole rather than cut: 95 existing characters plus
		/// 10 pasted with a MaxLength of 100 inserts nothing.
		/// </summary>
		private void OnPaste(object sender, DataObjectPastingEventArgs e) {
			if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true)) {
				return;
			}
			string s = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;

			s = s.Replace("\r", " ");
			s = s.Replace("\n", " ");
			var d = new DataObject();
			d.SetData(DataFormats.Text, s);
			e.DataObject = d;

			if (GetSearchText().Length + s.Length > MaxLength) {
				e.CancelCommand();
			}
		}

		private void CaretPositionPoll_Tick(object sender, EventArgs e) {
			UpdateWordAtCaret();
		}

		/// <summary>
		/// Hit-tests the press in screen coordinates against every button named deleteTokenButton
		/// under the control. It runs the command of any button whose bounds strictly contain the
		/// point. The event is not marked handled, so normal caret handling still follows.
		/// </summary>
		private void TokenizingSearchRichTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			if (IsReadOnly) {
				return;
			}
			var butts = Helper.FindChild<Button>(this, "deleteTokenButton");
			if (butts != null && butts.Count > 0) {
				Point p = ((Visual)sender).PointToScreen(e.GetPosition((UIElement)sender));
				foreach (Button t in butts) {
					Point p1 = t.PointToScreen(new Point(0, 0));
					Point p2 = t.PointToScreen(new Point(t.ActualWidth, t.ActualHeight));
					if (p.X > p1.X && p.X < p2.X && p.Y > p1.Y && p.Y < p2.Y) {
						t.Command.Execute(null);
					}
				}
			}
		}

		/// <summary>
		/// Assigns only when the word differs from the current value.
		/// </summary>
		private void UpdateWordAtCaret() {
			var s = GetWordAtCaret();
			if (this.WordAtCaret != s) {
				this.WordAtCaret = s;
			}
		}

		/// <summary>
		/// Joins the caret run's text before the caret, after its last space, with the text after
		/// the caret, up to its first space. For run "foo bar|baz qux", forward "baz qux" gives
		/// "baz" and backward "foo bar" gives "bar", so the result is "barbaz". Only spaces split
		/// words, and a token container ends the run.
		/// </summary>
		public string GetWordAtCaret() {
			var tr = new TextRange(this.Document.ContentStart, this.Document.ContentEnd);
			var ft = this.Document.ContentStart;
			string carretPostionAfter = this.CaretPosition.GetTextInRun(LogicalDirection.Forward);

			int i0 = carretPostionAfter.IndexOf(' ');
			carretPostionAfter = i0 == -1 ? carretPostionAfter : carretPostionAfter.Substring(0, i0);

			string caretPostionBefore = (this.CaretPosition.GetTextInRun(LogicalDirection.Backward));
			int i = caretPostionBefore.LastIndexOf(' ');
			caretPostionBefore = i == -1 ? caretPostionBefore : caretPostionBefore.Substring(i + 1);

			return caretPostionBefore + carretPostionAfter;

		}

		/// <summary>
		/// Marking Enter handled in Delayed mode raises Search instead of inserting a line break;
		/// in Instant mode Enter passes through.
		/// </summary>
		private void TokenizingSearchRichTextBox_PreviewKeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.Enter || e.Key == Key.Return) {
				if (this.SearchMode == SearchMode.Delayed) {
					this.RaiseSearchEvent();
					e.Handled = true;
				}
			}
			// The check is strict: at exactly MaxLength one more key is allowed, and only then are
			// letter and digit keys blocked, while space, punctuation and Backspace still work.
			if (GetSearchText().Length > MaxLength) {
				if (IsLetter(e.Key)) {
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Key values from D0 to Z span the top-row digits and letters A–Z; NumPad0–NumPad9 add the
		/// keypad digits.
		/// </summary>
		private bool IsLetter(Key k) {
			if ((k < Key.D0 || k > Key.Z) && (k < Key.NumPad0 || k > Key.NumPad9)) {
				return false;
			}
			return true;
		}


		/// <summary>
		/// The candidate is the whole run around the caret, both sides joined.
		/// </summary>
		private void OnTokenTextChanged(object sender, TextChangedEventArgs e) {

			string paraText = this.CaretPosition.GetTextInRun(LogicalDirection.Backward);
			string paraText2 = this.CaretPosition.GetTextInRun(LogicalDirection.Forward);

			string messageText = paraText + paraText2;

			if (TokenMatcher != null) {
				var tokens = TokenMatcher(messageText);
				foreach (var t in tokens) {
					// Each token gets this control as its parent before it is inserted.
					t.ParentControl = this;
				}
				if (tokens.Count > 0) {
					ReplaceTextWithTokens(messageText, tokens);
				}
			}

			// Writing SearchText fires its callback, and CreateNewDocument then finds equal text
			// and keeps the tokenized document.
			SearchText = GetSearchText();
		}

		/// <summary>
		/// Reads only the first paragraph: Runs add their Text and token containers add all their
		/// MatchedTexts with no separator, while other inline kinds add nothing. Run "a ", a token
		/// with ["x","y"], then Run " b" gives "a xy b".
		/// </summary>
		private string GetSearchText() {
			string searchString = "";
			FlowDocument fd = this.Document;
			TextRange tr = new TextRange(fd.ContentStart, fd.ContentEnd);
			if (tr.Start.Paragraph != null) {
				foreach (var inline in tr.Start.Paragraph.Inlines) {
					var run = inline as Run;
					var wrapper = inline as InlineUIContainer;
					if (run != null) {
						searchString += run.Text;
					} else if (wrapper != null) {
						var presenter = wrapper.Child as ContentPresenter;
						if (presenter != null) {
							if (presenter.Content is TokenViewModel t) {
								foreach (var u in t.MatchedTexts) {
									searchString += u;
								}
							}
						}
					}
				}
			}
			return searchString;
		}

		/// <summary>
		/// Builds the same text as GetSearchText, then clamps it to 100 characters regardless of
		/// MaxLength.
		/// </summary>
		private string GetTrimmedSearchText() {
			const int maxLength = 100;
			string searchString = "";
			FlowDocument fd = this.Document;
			TextRange tr = new TextRange(fd.ContentStart, fd.ContentEnd);
			if (tr.Start.Paragraph != null) {
				foreach (var inline in tr.Start.Paragraph.Inlines) {
					var run = inline as Run;
					var wrapper = inline as InlineUIContainer;
					if (run != null) {
						searchString += run.Text;
					} else if (wrapper != null) {
						var presenter = wrapper.Child as ContentPresenter;
						if (presenter != null) {
							if (presenter.Content is TokenViewModel t) {
								foreach (var u in t.MatchedTexts) {
									searchString += u;
								}
							}
						}
					}
				}
			}
			if (searchString.Length > maxLength) {
				searchString = searchString.Substring(0, maxLength);
			}
			return searchString;
		}


		/// <summary>
		/// Tokens are applied in list order, each one against the paragraph as left by the previous
		/// one.
		/// </summary>
		private void ReplaceTextWithTokens(string inputText, List<TokenViewModel> tokens) {
			foreach (var t in tokens) {
				ReplaceTextWithToken(inputText, t);
			}
		}


		private void ReplaceTextWithToken(string inputText, TokenViewModel token) {
			// Detached so the inline edits below do not re-enter OnTokenTextChanged; it is
			// attached again at the end.
			this.TextChanged -= OnTokenTextChanged;

			var para = this.CaretPosition.Paragraph;

			Run run = para.Inlines.FirstOrDefault(inline => inline is Run run && token.MatchedTexts.Any(x => run.Text.Contains(x))) as Run;
			if (run != null) {
				var tokenContainer = CreateTokenContainer(inputText, token);
				// i becomes the earliest index of any matched text in the run. For "find foo bar"
				// with ["foo"], i is 5, before is "find " and after is "foo bar", which becomes "
				// bar" and then "bar".
				int i = Int32.MaxValue;
				foreach (var t in token.MatchedTexts) {
					int q = run.Text.IndexOf(t);
					if (q != -1) {
						i = Math.Min(q, i);
					}
				}
				var before = run.Text.Substring(0, i);
				var after = run.Text.Substring(i);
				// Removes only the first occurrence of each matched text from the tail.
				foreach (var t2 in token.MatchedTexts) {
					int k = after.IndexOf(t2);
					after = k < 0 ? after : after.Remove(k, t2.Length);
				}
				after = after.Trim();

				if (!String.IsNullOrEmpty(before)) {
					para.Inlines.InsertBefore(run, new Run(before));
				}
				para.Inlines.InsertBefore(run, tokenContainer);
				if (!String.IsNullOrEmpty(after)) {
					para.Inlines.InsertBefore(run, new Run(after));
				}
				// Leaves before-run, token and trimmed after-run in place of the original run,
				// with empty pieces skipped.
				para.Inlines.Remove(run);
			}
			this.TextChanged += OnTokenTextChanged;
		}

		/// <summary>
		/// Finds every container in the first paragraph whose presenter content equals token under
		/// ==. It collects them first and removes them after the loop, since the collection can't
		/// change while it is enumerated, then merges the runs left beside each other.
		/// </summary>
		public void RemoveToken(TokenViewModel token) {
			TextRange tr = new TextRange(Document.ContentStart, Document.ContentEnd);

			List<Inline> matches = new List<Inline>();
			foreach (var inline in tr.Start.Paragraph.Inlines) {
				if (inline is InlineUIContainer container && (container.Child as ContentPresenter).Content as TokenViewModel == token) {
					matches.Add(inline);
				}
			}
			foreach (var match in matches) {
				tr.Start.Paragraph.Inlines.Remove(match);
			}
			FlattenRuns();
		}

		/// <summary>
		/// Merges each stretch of adjacent Runs into its first Run, so Run "a", Run "b", a token
		/// and Run "c" become "ab", the token and "c". The loop walks a copy because merged runs
		/// are removed only afterwards.
		/// </summary>
		private void FlattenRuns() {
			TextRange tr = new TextRange(Document.ContentStart, Document.ContentEnd);
			Run rr = null;
			List<Inline> matches = new List<Inline>();
			foreach (var inline in tr.Start.Paragraph.Inlines.ToList()) {
				if (inline is Run run) {
					if (rr != null) {
						rr.Text += run.Text;
						matches.Add(run);
					} else {
						rr = run;
					}
				} else {
					rr = null;
				}
			}
			foreach (var match in matches) {
				tr.Start.Paragraph.Inlines.Remove(match);
			}
		}

		/// <summary>
		/// GetSearchText and RemoveToken depend on this ContentPresenter-holding-TokenViewModel
		/// shape.
		/// </summary>
		private InlineUIContainer CreateTokenContainer(string inputText, TokenViewModel token) {
			InlineUIContainer tokenContainer = new InlineUIContainer(new ContentPresenter {
				Content = token,
				ContentTemplate = this.TokenTemplate
			}) { BaselineAlignment = BaselineAlignment.Center };
			return tokenContainer;
		}

		/// <summary>
		/// Rebuilds only when content differs from the current flattened text, so echoes of its own
		/// SearchText writes keep the tokens. An outside value arrives as one plain Run that is
		/// tokenized on the next text change. IsEnabled mirrors IsReadOnly, and the wide PageWidth
		/// lets a long query lay out on one line.
		/// </summary>
		public void CreateNewDocument(string content) {

			if (GetSearchText() != content) {
				this.Document = new FlowDocument(
					new Paragraph(new Run(content))
				) { IsEnabled = !IsReadOnly, PageWidth=2000};
			}
		}
		static void SearchTextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			(d as TokenizingSearchRichTextBox).CreateNewDocument(e.NewValue as string);
		}

		/// <summary>
		/// HasSearched is set first so bubbling Search handlers already see it as true.
		/// </summary>
		void RaiseSearchEvent() {
			this.HasSearched = true;
			RoutedEventArgs newEventArgs = new RoutedEventArgs(TokenizingSearchRichTextBox.SearchEvent);
			RaiseEvent(newEventArgs);
		}

		/// <summary>
		/// Stopping the timer keeps a countdown started on the old interval from firing.
		/// </summary>
		private static void OnSearchEventTimeDelayChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
			TokenizingSearchRichTextBox dp = o as TokenizingSearchRichTextBox;
			if (dp != null) {
				dp.searchEventDelayTimer.Interval = ((Duration)e.NewValue).TimeSpan;
				dp.searchEventDelayTimer.Stop();
			}
		}

		/// <summary>
		/// Stopping on the first tick makes each Start yield a single tick.
		/// </summary>
		private void OnSeachEventDelayTimerTick(Object o, EventArgs e) {
			searchEventDelayTimer.Stop();
		}
	}
}
