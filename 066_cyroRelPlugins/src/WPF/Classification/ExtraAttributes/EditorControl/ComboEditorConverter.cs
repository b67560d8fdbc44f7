/*
 * Converts values both ways between two fixed types for a WPF binding: Convert targets To,
 * ConvertBack targets From, and null passes through unchanged either way. ConvertValue tries four
 * routes in turn and stops at the first that applies: the value already fits, the source type's
 * TypeConverter, the target type's TypeConverter, then a plain TypeConverter whose ConvertTo
 * returns ToString() for string and throws for other types.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
  internal class ComboEditorConverter : IValueConverter
  {
    private static TypeConverter TypeConverter = new TypeConverter();

    public Type From { get; }

    public Type To { get; }

    public ComboEditorConverter(Type from, Type to)
    {
      this.From = from ?? throw new ArgumentNullException(nameof (from));
      this.To = to ?? throw new ArgumentNullException(nameof (to));
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value != null ? ComboEditorConverter.ConvertValue(value, this.To) : (object) null;
    }

    private static object ConvertValue(object value, Type type)
    {
      // IsInstanceOfType also accepts subclasses of the type.
      if (type.IsInstanceOfType(value))
        return value;
      var source = TypeDescriptor.GetConverter(value.GetType());
      if (source.CanConvertTo(type))
        return source.ConvertTo(value, type);
      var target = TypeDescriptor.GetConverter(type);
      if (target.CanConvertFrom(value.GetType()))
        return target.ConvertFrom(value);
      return ComboEditorConverter.TypeConverter.ConvertTo(value, type);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value != null ? ComboEditorConverter.ConvertValue(value, this.From) : (object) null;
    }
  }
}
