/*
 * Holds the CSV output options: four flags passed to the exporter (Type, ItemUri, Breadcrumb,
 * SepHeader) and the text encoding chosen from a fixed list.
 */
namespace cyroRel.Forms.Controls.ExportToPst
{
  using System.Diagnostics;
  using System.Linq;
  using System.Text;

  using Prism.Mvvm;

  [DebuggerDisplay("Options(Type:{Type}, ItemUri:{ItemUri}, Breadcrumb:{Breadcrumb}, SepHeader:{SepHeader}, SelectedEncoding:{SelectedEncoding})")]
  public class OptionsViewmodel : BindableBase
  {
    bool _type;
    public bool Type
    {
      get { return _type; }
      set { _ = SetProperty(ref _type, value); }
    }

    bool _iemUri;
    public bool ItemUri
    {
      get { return _iemUri; }
      set { _ = SetProperty(ref _iemUri, value); }
    }

    bool _breadcrumb;
    public bool Breadcrumb
    {
      get => _breadcrumb;
      set => SetProperty(ref _breadcrumb, value);
    }

    bool _sepHeader;
    public bool SepHeader
    {
      get => _sepHeader;
      set => SetProperty(ref _sepHeader, value);
    }

    EncodingVisual[]? _availableEncodings;
    public EncodingVisual[] AvailableEncodings
    {
      get
      {
        // Built once on first read, in this order: UTF-8, UTF-16 (Encoding.Unicode), ISO-8859-1
        // and ASCII.
        _availableEncodings ??= new[]
            {
                Encoding.UTF8,
                Encoding.Unicode,
                Encoding.GetEncoding("ISO8859-1"),
                Encoding.ASCII,
            }.Select(a => new EncodingVisual(a)).ToArray();

        return _availableEncodings;
      }
    }

    EncodingVisual? _selectedEncoding;
    public EncodingVisual? SelectedEncoding
    {
      // Falls back to the first entry only if the list has already been built; the constructor
      // builds it, so UTF-8 is the default.
      get => _selectedEncoding ?? _availableEncodings?.FirstOrDefault();
      set => SetProperty(ref _selectedEncoding, value);
    }

    public OptionsViewmodel()
    {
      _selectedEncoding = AvailableEncodings.FirstOrDefault();
    }
  }
}
