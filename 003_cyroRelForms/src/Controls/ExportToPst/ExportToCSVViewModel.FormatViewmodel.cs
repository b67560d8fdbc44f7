/*
 * Number-format model for CSV export. A culture is picked from a lazily built list, and two flags,
 * Dot and Comma, choose the decimal separator. Selecting a culture copies its decimal separator
 * into the flags. GetCultureWithNumberDecimalSeparator combines both into the culture handed to
 * the exporter.
 */
namespace cyroRel.Forms.Controls.ExportToPst
{
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Globalization;
  using System.Linq;

  using cyroRel.Common.WPF.Visuals;

  using Prism.Mvvm;

  [DebuggerDisplay("Format(Dot:{Dot}, Comma:{Comma}, SelectedCulture:{SelectedCulture})")]
  public class FormatViewmodel : BindableBase
  {
    bool _dot;

    public bool Dot
    {
      get { return _dot; }
      set { _ = SetProperty(ref _dot, value); }
    }

    bool _comma;

    public bool Comma
    {
      get { return _comma; }
      set { _ = SetProperty(ref _comma, value); }
    }

    string? GetSelectedNumberDecimalSeparator()
    {
      if (Dot)
      {
        return ".";
      }

      if (Comma)
      {
        return ",";
      }

      return null;
    }

    /// <summary>
    /// Separators other than '.' or ',' leave both flags as they were.
    /// </summary>
    void SetSelectedNumberDecimalSeparator(string? sep)
    {
      switch (sep)
      {
        case ".":
          Dot = true;
          Comma = false;
          break;
        case ",":
          Dot = false;
          Comma = true;
          break;
      }
    }

    List<CultureVisual>? _availableCultures;
    public List<CultureVisual> AvailableCultures
    {
      get
      {
        _availableCultures ??= CultureVisual.GetAll();
        return _availableCultures;
      }
    }

    CultureVisual? _selectedCulture;
    public CultureVisual? SelectedCulture
    {
      // An unset selection is not stored, so each read repeats the lookup: the current culture's
      // name, then 'de', then the first entry, or null for an empty list.
      get
      {
        if(_selectedCulture is not null)
        {
          return _selectedCulture;
        }

        CultureVisual? result = AvailableCultures.Find(a => a.Name == CultureInfo.CurrentCulture.Name);
        result ??= AvailableCultures.Find(a => a.Name == "de") ?? AvailableCultures.FirstOrDefault();

        return result;
      }
      set
      {
        if (SetProperty(ref _selectedCulture, value))
        {
          var sep = _selectedCulture?.CultureData?.CultureInfo?.NumberFormat.NumberDecimalSeparator;
          SetSelectedNumberDecimalSeparator(sep);
        }
      }
    }

    public CultureInfo GetCultureWithNumberDecimalSeparator()
    {
      var culture = SelectedCulture?.CultureData?.CultureInfo ?? CultureInfo.CurrentCulture;
      var sep = GetSelectedNumberDecimalSeparator();

      // Dot wins over Comma when both are set. For a culture whose separator is ',' with Dot
      // ticked, a clone using '.' is returned, and the original culture object is not modified.
      if (sep is null || sep == culture.NumberFormat.NumberDecimalSeparator)
      {
        return culture;
      }

      var newCulture = (CultureInfo)culture.Clone();
      newCulture.NumberFormat.NumberDecimalSeparator = sep;

      return newCulture;
    }

    public FormatViewmodel()
    {
      CultureVisual? selectedCulture = AvailableCultures.Find(a => a.Name == CultureInfo.CurrentCulture.Name);

      if (selectedCulture == null)
      {
        selectedCulture = AvailableCultures.Find(a => a.Name == "de");

        // in case 'de' culture is not available
        selectedCulture ??= AvailableCultures.FirstOrDefault();
      }

      // Assigning through the property syncs Dot and Comma to the chosen culture's separator.
      SelectedCulture = selectedCulture;
    }
  }
}
