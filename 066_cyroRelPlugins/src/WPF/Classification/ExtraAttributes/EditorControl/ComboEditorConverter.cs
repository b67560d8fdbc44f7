/*
 * Converts values between two fixed types for a WPF binding. Convert turns a non-null value into
 * To and ConvertBack turns it into From, while null passes through unchanged both ways. The
 * binding's targetType, parameter and culture are not used.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
  internal class ComboEditorConverter : IValueConverter
  {
    /// <summary>
    /// One static base TypeConverter is shared by every instance, and both directions go through
    /// its ConvertTo.
    /// </summary>
    private static TypeConverter TypeConverter = new TypeConverter();

    public Type From { get; }

    public Type To { get; }

    public ComboEditorConverter(Type from, Type to)
    {
      // Both types are required, so a null for either one throws at construction instead of at the
      // first conversion.
      this.From = from ?? throw new ArgumentNullException(nameof (from));
      this.To = to ?? throw new ArgumentNullException(nameof (to));
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value != null ? ComboEditorConverter.TypeConverter.ConvertTo(value, this.To) : (object) null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value != null ? ComboEditorConverter.TypeConverter.ConvertTo(value, this.From) : (object) null;
    }
  }
}
