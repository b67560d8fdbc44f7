// Stand-in for the Infragistics TextDocument engine (Infragistics.Documents), not served by any registry.
// A small working text model for the repo's fragment 069 (XamSyntaxEditor) and the product (046/066 ConfigWindow):
// immutable snapshots, lines, simple tokens, edits with undo, load/save.
namespace Infragistics.Documents.Parsing
{
    using System;

    /// <summary>A line and character position in a snapshot.</summary>
    public struct TextLocation : IEquatable<TextLocation>
    {
        public TextLocation(int line, int character)
        {
            this.Line = line;
            this.Character = character;
        }

        public int Line { get; }
        public int Character { get; }
        public bool Equals(TextLocation other) => this.Line == other.Line && this.Character == other.Character;
        public override bool Equals(object obj) => obj is TextLocation t && this.Equals(t);
        public override int GetHashCode() => (this.Line * 397) ^ this.Character;
        public static bool operator ==(TextLocation a, TextLocation b) => a.Equals(b);
        public static bool operator !=(TextLocation a, TextLocation b) => !a.Equals(b);
        public override string ToString() => "(" + this.Line + "," + this.Character + ")";
    }

    /// <summary>A language: how a document's text is split into classified tokens.</summary>
    public abstract class LanguageBase
    {
        public ServicesManager ServicesManager { get; } = new ServicesManager();

        /// <summary>The classification of a word or symbol token (identifier, keyword…).</summary>
        public virtual ClassificationType Classify(string text, int offsetInLine, string lineText)
        {
            if (text.Length == 0)
                return ClassificationType.Whitespace;
            if (char.IsWhiteSpace(text[0]))
                return ClassificationType.Whitespace;
            if (char.IsDigit(text[0]))
                return ClassificationType.NumericLiteral;
            if (char.IsLetter(text[0]) || text[0] == '_')
                return ClassificationType.Identifier;
            if (text[0] == '"' || text[0] == '\'')
                return ClassificationType.StringLiteral;
            return ClassificationType.Punctuation;
        }
    }

    /// <summary>The services (adornment providers…) registered for a language, by key.</summary>
    public class ServicesManager
    {
        private readonly System.Collections.Generic.Dictionary<string, object> services = new System.Collections.Generic.Dictionary<string, object>();

        public event EventHandler<ServiceEventArgs> ServiceAdded;

        public event EventHandler<ServiceEventArgs> ServiceRemoved;

        public void RegisterService(string key, object service)
        {
            this.services[key] = service;
            this.ServiceAdded?.Invoke(this, new ServiceEventArgs(key, service));
        }

        public bool UnregisterService(string key)
        {
            if (!this.services.TryGetValue(key, out var service))
                return false;
            this.services.Remove(key);
            this.ServiceRemoved?.Invoke(this, new ServiceEventArgs(key, service));
            return true;
        }

        public System.Collections.Generic.IEnumerable<object> GetRegisteredServices() => this.services.Values;

        public object GetService(string key) => this.services.TryGetValue(key, out var s) ? s : null;

        public System.Collections.Generic.IEnumerable<object> GetServices() => this.services.Values;
    }

    public class ServiceEventArgs : EventArgs
    {
        public ServiceEventArgs(string key, object service)
        {
            this.Key = key;
            this.Service = service;
        }

        public string Key { get; }
        public object Service { get; }
    }
}

namespace Infragistics.Documents
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Infragistics.Documents.Parsing;
    using Infragistics.Undo;

    public enum NewLineSequence { Default, CarriageReturnLineFeed, LineFeed, CarriageReturn }

    public enum TabEntryBehavior { HardTabs, SoftTabs }

    public enum TextChangeSource { Unknown, Edit, Undo, Redo, Indentation, Outdent, Load }

    public enum SpanTrackingMode { EdgeExclusive, EdgeInclusive, EdgePositive, EdgeNegative }

    public static class TextDocumentUtilities
    {
        public static string GetNewLineChars(NewLineSequence sequence)
        {
            switch (sequence)
            {
                case NewLineSequence.LineFeed: return "\n";
                case NewLineSequence.CarriageReturn: return "\r";
                case NewLineSequence.CarriageReturnLineFeed: return "\r\n";
                default: return Environment.NewLine;
            }
        }
    }

    /// <summary>A kind of token (keyword, identifier, comment…); compared by reference.</summary>
    public sealed class ClassificationType
    {
        private ClassificationType(string name) => this.Name = name;

        public string Name { get; }

        public static readonly ClassificationType Comment = new ClassificationType(nameof(Comment));
        public static readonly ClassificationType DateLiteral = new ClassificationType(nameof(DateLiteral));
        public static readonly ClassificationType DiagnosticError = new ClassificationType(nameof(DiagnosticError));
        public static readonly ClassificationType DiagnosticInformation = new ClassificationType(nameof(DiagnosticInformation));
        public static readonly ClassificationType DiagnosticWarning = new ClassificationType(nameof(DiagnosticWarning));
        public static readonly ClassificationType DocCommentStart = new ClassificationType(nameof(DocCommentStart));
        public static readonly ClassificationType DocCommentTag = new ClassificationType(nameof(DocCommentTag));
        public static readonly ClassificationType DocCommentText = new ClassificationType(nameof(DocCommentText));
        public static readonly ClassificationType Identifier = new ClassificationType(nameof(Identifier));
        public static readonly ClassificationType Keyword = new ClassificationType(nameof(Keyword));
        public static readonly ClassificationType NumericLiteral = new ClassificationType(nameof(NumericLiteral));
        public static readonly ClassificationType Operator = new ClassificationType(nameof(Operator));
        public static readonly ClassificationType PreprocessorDirective = new ClassificationType(nameof(PreprocessorDirective));
        public static readonly ClassificationType PreprocessorDirectiveText = new ClassificationType(nameof(PreprocessorDirectiveText));
        public static readonly ClassificationType Punctuation = new ClassificationType(nameof(Punctuation));
        public static readonly ClassificationType StringLiteral = new ClassificationType(nameof(StringLiteral));
        public static readonly ClassificationType Undefined = new ClassificationType(nameof(Undefined));
        public static readonly ClassificationType Unrecognized = new ClassificationType(nameof(Unrecognized));
        public static readonly ClassificationType Whitespace = new ClassificationType(nameof(Whitespace));

        public override string ToString() => this.Name;
    }

    /// <summary>A range of offsets.</summary>
    public struct TextSpan : IEquatable<TextSpan>
    {
        public TextSpan(int start, int length)
        {
            this.Start = start;
            this.Length = Math.Max(0, length);
        }

        public int Start { get; }
        public int Offset => this.Start;
        public int Length { get; }
        public int End => this.Start + this.Length;
        public bool IsEmpty => this.Length == 0;
        public bool Contains(int position) => position >= this.Start && position < this.End;

        public TextSpan? Intersection(TextSpan other)
        {
            int s = Math.Max(this.Start, other.Start), e = Math.Min(this.End, other.End);
            return s <= e ? new TextSpan(s, e - s) : (TextSpan?)null;
        }

        public static TextSpan Empty => new TextSpan(0, 0);

        public bool Equals(TextSpan other) => this.Start == other.Start && this.Length == other.Length;
        public override bool Equals(object obj) => obj is TextSpan t && this.Equals(t);
        public override int GetHashCode() => (this.Start * 397) ^ this.Length;
        public static bool operator ==(TextSpan a, TextSpan b) => a.Equals(b);
        public static bool operator !=(TextSpan a, TextSpan b) => !a.Equals(b);
    }

    public class TextDocumentVersion
    {
        internal TextDocumentVersion(int versionNumber) => this.VersionNumber = versionNumber;

        public int VersionNumber { get; }
    }

    /// <summary>A token of a line: a run of whitespace, a word, or a symbol.</summary>
    public class Token
    {
        internal Token(SnapshotLineInfo line, int offsetInLine, string text, ClassificationType classification, bool isEndOfStream)
        {
            this.Line = line;
            this.OffsetInLine = offsetInLine;
            this.Text = text;
            this.ClassificationType = classification;
            this.IsEndOfStream = isEndOfStream;
        }

        public SnapshotLineInfo Line { get; }
        public int OffsetInLine { get; }
        public int OverallOffset => this.Line.OverallOffset + this.OffsetInLine;
        public string Text { get; }
        public int Length => this.Text.Length;
        public ClassificationType ClassificationType { get; }
        public bool IsEndOfStream { get; }

        /// <summary>The number of line-break characters in the token.</summary>
        public int NewLineCharCount => this.Text.Count(c => c == '\r' || c == '\n');

        /// <summary>The token as the lexer produced it (the stand-in has no separate lexer token).</summary>
        public Token LexerToken => this;

        public TextSpan Span => new TextSpan(this.OverallOffset, this.Length);
    }

    /// <summary>One line of a snapshot.</summary>
    public class SnapshotLineInfo
    {
        private List<Token> tokens;

        internal SnapshotLineInfo(TextDocumentSnapshot snapshot, int lineIndex, int overallOffset, int textLength, int lengthWithLineBreak)
        {
            this.Snapshot = snapshot;
            this.LineIndex = lineIndex;
            this.OverallOffset = overallOffset;
            this.TextLength = textLength;
            this.Length = lengthWithLineBreak;
        }

        public TextDocumentSnapshot Snapshot { get; }
        public int LineIndex { get; }
        public int LineNumber => this.LineIndex + 1;
        public int OverallOffset { get; }

        /// <summary>The length without the line break.</summary>
        public int TextLength { get; }

        /// <summary>The length with the line break.</summary>
        public int Length { get; }

        public TextSpan Span => new TextSpan(this.OverallOffset, this.Length);

        public string GetText(bool includeLineBreak) => this.Snapshot.Text.Substring(this.OverallOffset, includeLineBreak ? this.Length : this.TextLength);

        public int TokenCount => this.Tokens.Count;

        /// <summary>The token at <paramref name="index"/>; with <paramref name="includeEndOfLine"/> the last index gives an end-of-line token.</summary>
        public Token GetTokenAtIndex(int index, bool includeEndOfLine)
        {
            return index >= 0 && index < this.Tokens.Count ? this.Tokens[index] : null;
        }

        private List<Token> Tokens
        {
            get
            {
                if (this.tokens != null)
                    return this.tokens;
                // Tokens here come from a fixed split into whitespace runs, letter-or-digit runs,
                // quoted runs and single symbols, each classified through Classify; in
                // Infragistics, the language's grammar-driven lexer produces the tokens.
                var list = new List<Token>();
                string text = this.GetText(false);
                var language = this.Snapshot.Document?.Language;
                int i = 0;
                while (i < text.Length)
                {
                    int start = i;
                    char c = text[i];
                    if (char.IsWhiteSpace(c))
                        while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                    else if (char.IsLetterOrDigit(c) || c == '_')
                        while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                    else if (c == '"' || c == '\'')
                    {
                        i++;
                        while (i < text.Length && text[i] != c) i++;
                        if (i < text.Length) i++;
                    }
                    else
                        i++;
                    string t = text.Substring(start, i - start);
                    list.Add(new Token(this, start, t, language?.Classify(t, start, text) ?? (char.IsWhiteSpace(c) ? ClassificationType.Whitespace : ClassificationType.Identifier), false));
                }

                bool last = this.LineIndex == this.Snapshot.LineCount - 1;
                list.Add(new Token(this, text.Length, this.GetText(true).Substring(text.Length), ClassificationType.Whitespace, last));
                return this.tokens = list;
            }
        }
    }

    /// <summary>The text of a document at one version; never changes.</summary>
    public class TextDocumentSnapshot
    {
        private readonly List<SnapshotLineInfo> lines = new List<SnapshotLineInfo>();

        internal TextDocumentSnapshot(TextDocument document, string text, int version)
        {
            this.Document = document;
            this.Text = text ?? string.Empty;
            this.Version = new TextDocumentVersion(version);
            int start = 0;
            for (int i = 0; i < this.Text.Length; i++)
            {
                char c = this.Text[i];
                if (c == '\r' || c == '\n')
                {
                    int breakLength = c == '\r' && i + 1 < this.Text.Length && this.Text[i + 1] == '\n' ? 2 : 1;
                    this.lines.Add(new SnapshotLineInfo(this, this.lines.Count, start, i - start, i - start + breakLength));
                    i += breakLength - 1;
                    start = i + 1;
                }
            }

            this.lines.Add(new SnapshotLineInfo(this, this.lines.Count, start, this.Text.Length - start, this.Text.Length - start));
        }

        public TextDocument Document { get; }
        public string Text { get; }
        public int Length => this.Text.Length;
        public int LineCount => this.lines.Count;
        public TextDocumentVersion Version { get; }

        /// <summary>True when both snapshots belong to the same document.</summary>
        public bool IsCompatibleWith(TextDocumentSnapshot other) => other != null && other.Document == this.Document;

        public SnapshotLineInfo LineFromIndex(int lineIndex) => this.lines[Math.Max(0, Math.Min(lineIndex, this.lines.Count - 1))];

        public SnapshotLineInfo LineFromOffset(int offset)
        {
            offset = Math.Max(0, Math.Min(offset, this.Length));
            for (int i = this.lines.Count - 1; i >= 0; i--)
            {
                if (this.lines[i].OverallOffset <= offset)
                    return this.lines[i];
            }

            return this.lines[0];
        }

        public TextLocation LocationFromOffset(int offset)
        {
            var line = this.LineFromOffset(offset);
            return new TextLocation(line.LineIndex, Math.Max(0, Math.Min(offset, this.Length) - line.OverallOffset));
        }

        public int OffsetFromLocation(TextLocation location)
        {
            var line = this.LineFromIndex(location.Line);
            return line.OverallOffset + Math.Max(0, Math.Min(location.Character, line.TextLength));
        }

        public string GetText(TextSpan span)
        {
            int s = Math.Max(0, Math.Min(span.Start, this.Length));
            int e = Math.Max(s, Math.Min(span.End, this.Length));
            return this.Text.Substring(s, e - s);
        }
    }

    /// <summary>A position in a snapshot.</summary>
    public struct SnapshotPoint : IEquatable<SnapshotPoint>
    {
        public SnapshotPoint(TextDocumentSnapshot snapshot, int position)
        {
            this.Snapshot = snapshot;
            this.Position = snapshot == null ? position : Math.Max(0, Math.Min(position, snapshot.Length));
        }

        public TextDocumentSnapshot Snapshot { get; }
        public int Position { get; }

        public TextLocation GetTextLocation() => this.Snapshot == null ? new TextLocation(0, this.Position) : this.Snapshot.LocationFromOffset(this.Position);

        public static SnapshotPoint FromTextLocation(TextLocation location, TextDocumentSnapshot snapshot) => new SnapshotPoint(snapshot, snapshot.OffsetFromLocation(location));

        public SnapshotPoint TranslateTo(TextDocumentSnapshot snapshot) => this.TranslateTo(snapshot, PointTrackingMode.Positive);

        /// <summary>The same position in a later (or earlier) snapshot, moved by the edits between them.</summary>
        public SnapshotPoint TranslateTo(TextDocumentSnapshot snapshot, PointTrackingMode mode)
        {
            if (snapshot == null || this.Snapshot == null || snapshot == this.Snapshot)
                return new SnapshotPoint(snapshot ?? this.Snapshot, this.Position);
            int position = snapshot.Document?.TranslateOffset(this.Snapshot, snapshot, this.Position, mode) ?? this.Position;
            return new SnapshotPoint(snapshot, position);
        }

        public static explicit operator int(SnapshotPoint point) => point.Position;
        public static SnapshotPoint operator +(SnapshotPoint point, int offset) => new SnapshotPoint(point.Snapshot, point.Position + offset);
        public static SnapshotPoint operator -(SnapshotPoint point, int offset) => new SnapshotPoint(point.Snapshot, point.Position - offset);
        public bool Equals(SnapshotPoint other) => this.Snapshot == other.Snapshot && this.Position == other.Position;
        public override bool Equals(object obj) => obj is SnapshotPoint p && this.Equals(p);
        public override int GetHashCode() => this.Position;
        public static bool operator ==(SnapshotPoint a, SnapshotPoint b) => a.Equals(b);
        public static bool operator !=(SnapshotPoint a, SnapshotPoint b) => !a.Equals(b);
    }

    /// <summary>A range of a snapshot.</summary>
    public struct SnapshotSpan
    {
        public SnapshotSpan(TextDocumentSnapshot snapshot, TextSpan span)
        {
            this.Snapshot = snapshot;
            this.Span = span;
        }

        public SnapshotSpan(TextDocumentSnapshot snapshot, int start, int length) : this(snapshot, new TextSpan(start, length)) { }

        public TextDocumentSnapshot Snapshot { get; }
        public TextSpan Span { get; }
        public TextSpan TextSpan => this.Span;
        public int Start => this.Span.Start;
        public int End => this.Span.End;

        public SnapshotSpan TranslateTo(TextDocumentSnapshot snapshot, SpanTrackingMode mode)
        {
            var start = new SnapshotPoint(this.Snapshot, this.Span.Start).TranslateTo(snapshot, mode == SpanTrackingMode.EdgeInclusive ? PointTrackingMode.Zero : PointTrackingMode.Positive);
            var end = new SnapshotPoint(this.Snapshot, this.Span.End).TranslateTo(snapshot, mode == SpanTrackingMode.EdgeExclusive ? PointTrackingMode.Zero : PointTrackingMode.Positive);
            return new SnapshotSpan(snapshot, start.Position, Math.Max(0, end.Position - start.Position));
        }

        public string GetText() => this.Snapshot.GetText(this.Span);
    }

    /// <summary>Spans of one snapshot, sorted and merged.</summary>
    public class NormalizedSnapshotSpanCollection : System.Collections.ObjectModel.ReadOnlyCollection<SnapshotSpan>
    {
        public NormalizedSnapshotSpanCollection(IEnumerable<SnapshotSpan> spans) : base(Normalize(spans)) { }

        private static IList<SnapshotSpan> Normalize(IEnumerable<SnapshotSpan> spans)
        {
            var result = new List<SnapshotSpan>();
            foreach (var s in spans.OrderBy(s => s.Span.Start))
            {
                if (result.Count > 0 && result[result.Count - 1].Span.End >= s.Span.Start)
                {
                    var last = result[result.Count - 1];
                    result[result.Count - 1] = new SnapshotSpan(last.Snapshot, last.Span.Start, Math.Max(last.Span.End, s.Span.End) - last.Span.Start);
                }
                else
                    result.Add(s);
            }

            return result;
        }
    }

    public class TextChangingEventArgs : EventArgs
    {
        public TextChangingEventArgs(TextDocumentSnapshot snapshot, TextChangeSource source)
        {
            this.Snapshot = snapshot;
            this.Source = source;
        }

        public TextDocumentSnapshot Snapshot { get; }
        public TextChangeSource Source { get; }
        public bool Cancel { get; set; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(TextDocumentSnapshot oldSnapshot, TextDocumentSnapshot newSnapshot, TextChangeSource source)
        {
            this.OldSnapshot = oldSnapshot;
            this.NewSnapshot = newSnapshot;
            this.Source = source;
        }

        public TextDocumentSnapshot OldSnapshot { get; }
        public TextDocumentSnapshot NewSnapshot { get; }
        public TextChangeSource Source { get; }
    }

    /// <summary>An edit of a document: <see cref="OldText"/> at <see cref="Offset"/> replaced by <see cref="NewText"/>.</summary>
    public class TextDocumentUndoUnit : UndoUnit
    {
        internal TextDocumentUndoUnit(TextDocument document, int offset, string oldText, string newText)
        {
            this.Document = document;
            this.Offset = offset;
            this.OldText = oldText;
            this.NewText = newText;
        }

        public TextDocument Document { get; }
        public int Offset { get; }
        public string OldText { get; }
        public string NewText { get; }
        public override object Target => this.Document;

        public override void Execute(bool isUndo)
        {
            if (isUndo)
                this.Document.ApplyEdit(this.Offset, this.NewText.Length, this.OldText, TextChangeSource.Undo, false);
            else
                this.Document.ApplyEdit(this.Offset, this.OldText.Length, this.NewText, TextChangeSource.Redo, false);
        }
    }

    /// <summary>A text document: its current snapshot, the edits that made it, and its language.</summary>
    public class TextDocument : INotifyPropertyChanged
    {
        private readonly List<Tuple<int, int, int, int>> edits = new List<Tuple<int, int, int, int>>();
        private LanguageBase language;
        private bool isReadOnly;
        private int version;

        public TextDocument()
        {
            this.CurrentSnapshot = new TextDocumentSnapshot(this, string.Empty, 0);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<TextChangingEventArgs> TextChanging;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<EventArgs> TextLoaded;

        public TextDocumentSnapshot CurrentSnapshot { get; private set; }

        public string Text => this.CurrentSnapshot.Text;

        public UndoManager UndoManager { get; } = new UndoManager();

        public NewLineSequence NewLineSequence { get; set; }

        public TabEntryBehavior TabEntryBehavior { get; set; } = TabEntryBehavior.SoftTabs;

        /// <summary>The number of characters a tab stands for.</summary>
        public int TabExtent { get; set; } = 4;

        public bool ParseInProgress { get; private set; }

        public LanguageBase Language
        {
            get => this.language;
            set
            {
                if (this.language == value)
                    return;
                this.language = value;
                this.CurrentSnapshot = new TextDocumentSnapshot(this, this.CurrentSnapshot.Text, this.version);
                this.OnPropertyChanged(nameof(this.Language));
            }
        }

        public bool IsReadOnly
        {
            get => this.isReadOnly;
            set
            {
                this.isReadOnly = value;
                this.OnPropertyChanged(nameof(this.IsReadOnly));
            }
        }

        /// <summary>Replaces the whole text (no undo history; TextLoaded is raised).</summary>
        public void InitializeText(string text)
        {
            this.edits.Clear();
            this.UndoManager.RemoveAll(u => true, true);
            var old = this.CurrentSnapshot;
            this.CurrentSnapshot = new TextDocumentSnapshot(this, text ?? string.Empty, ++this.version);
            this.TextChanged?.Invoke(this, new TextChangedEventArgs(old, this.CurrentSnapshot, TextChangeSource.Load));
            this.TextLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Load(Stream stream)
        {
            using var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true);
            this.InitializeText(reader.ReadToEnd());
        }

        public void Save(Stream stream)
        {
            using var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true);
            writer.Write(this.CurrentSnapshot.Text);
        }

        public bool Insert(string text, int offset) => this.Replace(text, offset, 0);

        public bool Delete(int offset, int length) => this.Replace(string.Empty, offset, length);

        /// <summary>Replaces <paramref name="length"/> characters at <paramref name="offset"/> with <paramref name="text"/> (recorded for undo).</summary>
        public bool Replace(string text, int offset, int length)
        {
            return this.Replace(text, offset, length, TextChangeSource.Edit);
        }

        public bool Replace(string text, int offset, int length, TextChangeSource source)
        {
            if (this.IsReadOnly)
                return false;
            return this.ApplyEdit(offset, length, text, source, true);
        }

        /// <summary>Indents <paramref name="lineCount"/> lines from <paramref name="startLine"/> by one tab (or TabExtent spaces).</summary>
        public void IndentLines(int startLine, int lineCount)
        {
            if (this.IsReadOnly)
                return;
            string indent = this.TabEntryBehavior == TabEntryBehavior.SoftTabs ? new string(' ', this.TabExtent) : "\t";
            var tx = this.UndoManager.StartTransaction("Indent", null);
            for (int i = 0; i < Math.Max(1, lineCount); i++)
            {
                var line = this.CurrentSnapshot.LineFromIndex(startLine + i);
                this.ApplyEdit(line.OverallOffset, 0, indent, TextChangeSource.Indentation, true);
            }

            tx.Commit();
        }

        /// <summary>Removes one level of indentation (a tab or up to TabExtent spaces) from the lines.</summary>
        public void OutdentLines(int startLine, int lineCount)
        {
            if (this.IsReadOnly)
                return;
            var tx = this.UndoManager.StartTransaction("Outdent", null);
            for (int i = 0; i < Math.Max(1, lineCount); i++)
            {
                var line = this.CurrentSnapshot.LineFromIndex(startLine + i);
                string text = line.GetText(false);
                int remove = text.StartsWith("\t", StringComparison.Ordinal) ? 1 : text.TakeWhile(c => c == ' ').Take(this.TabExtent).Count();
                if (remove > 0)
                    this.ApplyEdit(line.OverallOffset, remove, string.Empty, TextChangeSource.Outdent, true);
            }

            tx.Commit();
        }

        /// <summary>Parses the text (the stand-in tokenizes lines on demand, so there is nothing to wait for).</summary>
        public void ParseAsync()
        {
            // Nothing runs in the background here, so ParseInProgress is never true; in
            // Infragistics, ParseAsync starts a background parse and ParseInProgress stays true
            // while it runs.
            this.ParseInProgress = false;
        }

        public Tagging.DocumentTagAggregator<T> CreateTagAggregator<T>() where T : Tagging.ITag => new Tagging.DocumentTagAggregator<T>(this);

        public void OnEditorActiveViewChanged()
        {
        }

        public void OnEditorCaretPositionChanged(SnapshotPoint caretPosition)
        {
        }

        public void OnEditorLostFocus()
        {
        }

        internal bool ApplyEdit(int offset, int length, string text, TextChangeSource source, bool recordUndo)
        {
            var old = this.CurrentSnapshot;
            offset = Math.Max(0, Math.Min(offset, old.Length));
            length = Math.Max(0, Math.Min(length, old.Length - offset));
            text ??= string.Empty;
            var changing = new TextChangingEventArgs(old, source);
            this.TextChanging?.Invoke(this, changing);
            if (changing.Cancel)
                return false;
            string oldText = old.Text.Substring(offset, length);
            string newTextAll = old.Text.Substring(0, offset) + text + old.Text.Substring(offset + length);
            this.CurrentSnapshot = new TextDocumentSnapshot(this, newTextAll, ++this.version);
            this.edits.Add(Tuple.Create(this.version, offset, length, text.Length));
            if (recordUndo)
                this.UndoManager.AddChange(new TextDocumentUndoUnit(this, offset, oldText, text));
            this.TextChanged?.Invoke(this, new TextChangedEventArgs(old, this.CurrentSnapshot, source));
            return true;
        }

        /// <summary>Moves <paramref name="offset"/> of snapshot <paramref name="from"/> through the edits made until snapshot <paramref name="to"/>.</summary>
        internal int TranslateOffset(TextDocumentSnapshot from, TextDocumentSnapshot to, int offset, PointTrackingMode mode)
        {
            int fromVersion = from.Version.VersionNumber, toVersion = to.Version.VersionNumber;
            if (toVersion <= fromVersion || mode == PointTrackingMode.NoTrack)
                return Math.Min(offset, to.Length);
            foreach (var edit in this.edits.Where(e => e.Item1 > fromVersion && e.Item1 <= toVersion))
            {
                int editOffset = edit.Item2, removed = edit.Item3, inserted = edit.Item4;
                if (offset > editOffset + removed || (offset == editOffset + removed && removed > 0) || (offset == editOffset && removed == 0 && mode == PointTrackingMode.Positive))
                    offset += inserted - removed;
                else if (offset > editOffset)
                    offset = editOffset + (mode == PointTrackingMode.Positive ? inserted : 0);
            }

            return Math.Max(0, Math.Min(offset, to.Length));
        }

        protected virtual void OnPropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

namespace Infragistics.Documents.Tagging
{
    using System.Collections.Generic;

    public interface ITag { }

    public enum DiagnosticSeverity { Error, Warning, Information }

    public class Diagnostic
    {
        public Diagnostic(DiagnosticSeverity severity, string message)
        {
            this.Severity = severity;
            this.Message = message;
        }

        public DiagnosticSeverity Severity { get; }
        public string Message { get; }
    }

    /// <summary>A diagnostic (syntax error…) on a span of text.</summary>
    public interface IDiagnosticTag : ITag
    {
        Diagnostic Diagnostic { get; }
    }

    public interface ITagSpan<out T> where T : ITag
    {
        SnapshotSpan Span { get; }
        T Tag { get; }
    }

    public class TagSpan<T> : ITagSpan<T> where T : ITag
    {
        public TagSpan(SnapshotSpan span, T tag)
        {
            this.Span = span;
            this.Tag = tag;
        }

        public SnapshotSpan Span { get; }
        public T Tag { get; }
    }

    /// <summary>Collects the tags of a document; the stand-in's documents hold the tags added to it.</summary>
    public class DocumentTagAggregator<T> where T : ITag
    {
        private readonly TextDocument document;

        internal DocumentTagAggregator(TextDocument document) => this.document = document;

        public List<ITagSpan<T>> Tags { get; } = new List<ITagSpan<T>>();

        public IEnumerable<ITagSpan<T>> GetTags(NormalizedSnapshotSpanCollection spans)
        {
            foreach (var tag in this.Tags)
            {
                foreach (var span in spans)
                {
                    var t = tag.Span.TranslateTo(span.Snapshot, SpanTrackingMode.EdgeInclusive);
                    if (t.Span.Intersection(span.Span) != null)
                    {
                        yield return tag;
                        break;
                    }
                }
            }
        }
    }
}
