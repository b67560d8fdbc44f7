/*
 * Maps a string to an image in one of three ways. A valid file extension gets its large icon from
 * IconReader, and an ElementType name gets the bitmap at that type's icon path. Anything else gets
 * the fixed cyroRel icon from the resources assembly.
 */
using Nornenia.Unify.Common;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using cyroRel.API;
using cyroRel.Common.IconCreator;

namespace cyroRel.Forms.Converters;

internal class ExtensionToImageConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		string valueString = value as string;
		if (!string.IsNullOrEmpty(valueString) && PathHelper.IsValidExtension(valueString))
		{
			return IconReader.GetIconFromExtension(valueString, IconSize.Large);
		}
		else if (Enum.TryParse(valueString, out ElementType elementType))
		{
			return new BitmapImage(new Uri(IconPaths.IconPathFromElementType(elementType)));
		}
		else
			return new BitmapImage(new Uri(@"pack://application:,,,/cyroRel.Resources;Component/Icons/cyroRel_16.png", UriKind.Absolute));
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		throw new NotImplementedException();
	}
}
