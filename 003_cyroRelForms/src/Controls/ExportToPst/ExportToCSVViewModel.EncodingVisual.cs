/*
 * Pairs an Encoding with its display name for a picker, using Encoding.Default when given null.
 */
namespace cyroRel.Forms.Controls.ExportToPst
{
  using System.Diagnostics;
  using System.Text;

  [DebuggerDisplay("{DisplayName} ({Encoding})")]
  public class EncodingVisual
  {
    public string DisplayName { get; }
    public Encoding Encoding { get; }

    public EncodingVisual(Encoding encoding)
    {
      Encoding = encoding ?? Encoding.Default;
      DisplayName = Encoding.EncodingName;
    }
  }
}
