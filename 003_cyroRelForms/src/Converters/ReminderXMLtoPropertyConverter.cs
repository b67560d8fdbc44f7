using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using cyroRel.Forms.Controls.ReminderList;

namespace cyroRel.Forms.Converters
{
  /// <summary>
  /// Used for converting an XML string into one of the properties
  /// of its corresponding <see cref="ReminderListItemViewModel"/>
  /// </summary>
  public class ReminderXMLtoPropertyConverter : IValueConverter
  {
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A value that is not a string, including null, leaves the target unchanged.
      string xml = value as string;
      if (xml is null)
        // No value to convert, we are done
        return Binding.DoNothing;

      string propertyToFind = parameter as string;
      if (propertyToFind is null)
        // No property to find, we are done
        return Binding.DoNothing;

      // The whole reminder is rebuilt from the XML on every conversion, only to read a single
      // property.
      ReminderListItemViewModel vm =  ReminderListItemViewModel.FromXml(xml);
      Type vmType = vm.GetType();

      // The parameter must name a public instance property of the view model, matched exactly by
      // name.
      object propertyValue = vmType.GetProperty(propertyToFind).GetValue(vm);
      if (propertyValue is null)
        // No property value to convert, we are done
        return Binding.DoNothing;

      // A bool bound to a Visibility target maps true to Visible and false to Collapsed.
      if (propertyValue.GetType() == typeof(bool) && targetType.Name == "Visibility")
        return (bool)propertyValue ? Visibility.Visible : Visibility.Collapsed;

      // A string path is passed on for an ImageSource target so that WPF's own conversion can turn
      // it into an image.
      if (targetType.Name == "ImageSource" && propertyValue.GetType() == typeof(string))
        return propertyValue;

      if (targetType.Name == "Object")
        return propertyValue;

      // In every other case the property type must equal the target type exactly, or the target is
      // left unchanged.
      if (propertyValue.GetType() == targetType)
        return propertyValue;

      return Binding.DoNothing;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
