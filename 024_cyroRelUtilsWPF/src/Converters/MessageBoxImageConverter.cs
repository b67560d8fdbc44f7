/*
 * Turns a MessageBoxImage binding value into an ImageSource: the enum selects a bitmap from
 * WPFCommonIcons, ResourceRetriever.Retrieve converts it, and the bitmap is disposed afterwards.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace cyroRel.Utils.WPF.Converters {
  using Messages;

  [ValueConversion(typeof(MessageBoxImage), typeof(ImageSource))]
  public class MessageBoxImageConverter : IValueConverter {
    public object Convert(object value, Type type, object parameter, CultureInfo culture) {
      // Values that aren't a MessageBoxImage fall back to None, which maps to a null bitmap.
      Bitmap bitmap = ToBitmap(value as MessageBoxImage? ?? MessageBoxImage.None);
      using (bitmap) {
        return ResourceRetriever.Retrieve(bitmap);
      }
    }

    /// <summary>
    /// Error and Stop share Hand's value, Warning shares Exclamation's and Information shares
    /// Asterisk's, so they match these cases too.
    /// </summary>
    private static Bitmap ToBitmap(MessageBoxImage image) {
      switch (image) {
        case MessageBoxImage.Hand:
          return WPFCommonIcons.Hand;
        case MessageBoxImage.Question:
          return WPFCommonIcons.Question;
        case MessageBoxImage.Exclamation:
          return WPFCommonIcons.Exclamination;
        case MessageBoxImage.Asterisk:
          return WPFCommonIcons.Asterisk;
        default:
          return null;
      }
    }

    /// <summary>
    /// Binding.DoNothing leaves the source unchanged on target-to-source updates.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return Binding.DoNothing;
    }
  }
}
