// Stand-in for ICSharpCode.AvalonEdit.Document.TextDocument (AvalonEdit, not served by any
// registry here): the editable text of an editor, owned by the thread that created it.
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;

namespace ICSharpCode.AvalonEdit.Document
{
  public sealed class TextDocument : INotifyPropertyChanged
  {
    private readonly StringBuilder _text = new StringBuilder();
    private Thread _owner = Thread.CurrentThread;

    public TextDocument() { }

    public TextDocument(string initialText)
    {
      _text.Append(initialText ?? throw new ArgumentNullException(nameof(initialText)));
    }

    /// <summary>Raised after the text changed.</summary>
    public event EventHandler TextChanged;

    /// <summary>Raised for Text and TextLength after the text changed, so a view bound to Text follows it.</summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>The whole text. Reading or writing from a thread other than the owner throws.</summary>
    public string Text
    {
      get
      {
        VerifyAccess();
        return _text.ToString();
      }
      set
      {
        VerifyAccess();
        if (value == null) throw new ArgumentNullException(nameof(value));
        Replace(0, _text.Length, value);
      }
    }

    public int TextLength
    {
      get
      {
        VerifyAccess();
        return _text.Length;
      }
    }

    public void Insert(int offset, string text) => Replace(offset, 0, text);

    public void Remove(int offset, int length) => Replace(offset, length, string.Empty);

    public void Replace(int offset, int length, string text)
    {
      VerifyAccess();
      if (offset < 0 || offset > _text.Length) throw new ArgumentOutOfRangeException(nameof(offset));
      if (length < 0 || offset + length > _text.Length) throw new ArgumentOutOfRangeException(nameof(length));
      text ??= string.Empty;
      if (length == 0 && text.Length == 0) return;
      _text.Remove(offset, length).Insert(offset, text);
      TextChanged?.Invoke(this, EventArgs.Empty);
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextLength)));
    }

    public void VerifyAccess()
    {
      if (_owner != null && _owner != Thread.CurrentThread)
        throw new InvalidOperationException("TextDocument can be accessed only from the thread that owns it.");
    }
  }
}
