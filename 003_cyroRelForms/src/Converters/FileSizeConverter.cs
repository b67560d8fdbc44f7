using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Forms.Converters
{
  /// <summary>
  /// Byte count to readable size ("512 B", "1.5 KB", "3.25 MB", ...; steps of 1024), for
  /// CustomFormat ("converts bytes to interpretable values"). Values that are not numbers pass
  /// through unchanged.
  /// </summary>
  public class FileSizeConverter : IValueConverter
  {
    private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB", "PB" };

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return string.Empty;
      double size;
      try
      {
        size = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
      }
      catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
      {
        return value;
      }
      int unit = 0;
      while (Math.Abs(size) >= 1024 && unit < Units.Length - 1)
      {
        size /= 1024;
        unit++;
      }
      return string.Format(culture ?? CultureInfo.CurrentCulture, unit == 0 ? "{0:0} {1}" : "{0:0.##} {1}", size, Units[unit]);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
  }
}
