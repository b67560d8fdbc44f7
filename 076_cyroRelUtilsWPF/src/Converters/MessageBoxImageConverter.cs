/*
 * Turns a MessageBoxImage binding value into a WPF image source by choosing a System.Drawing
 * bitmap, passing it to ResourceRetriever.Retrieve and then disposing the bitmap; converting back
 * leaves the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using cyroRel.Utils.WPF.Messages;

namespace cyroRel.Utils.WPF.Converters
{
	[ValueConversion(typeof(MessageBoxImage), typeof(System.Windows.Media.ImageSource))]
	public class MessageBoxImageConverter : IValueConverter
	{
		public object Convert(object value, Type type, object parameter, CultureInfo culture)
		{
			// A null or non-MessageBoxImage value falls back to None, which yields a null bitmap.
			var bitmap = toBitmap((value as MessageBoxImage?) ?? MessageBoxImage.None);
			var imageSource = ResourceRetriever.Retrieve(bitmap);
			// Disposal happens only after Retrieve returns; the null check covers None.
			bitmap?.Dispose();
			return imageSource;
		}

		private System.Drawing.Bitmap toBitmap(MessageBoxImage image)
		{
			switch (image)
			{
				// Error and Stop share Hand's value, so they also land here.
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

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
