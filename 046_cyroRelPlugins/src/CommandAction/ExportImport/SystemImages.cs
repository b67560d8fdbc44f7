using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
	/// <summary>
	/// Help class for handling system images
	/// </summary>
	public static class SystemImages
	{
		/// <summary>
		/// Cached so each system icon is converted to a WPF image only once; the first access
		/// creates it.
		/// </summary>
		static ImageSource _errorImage;
		static ImageSource _warningImage;

		/// <summary>
		/// An image with the system error icon
		/// </summary>
		public static ImageSource ErrorImage
		{
			get
			{
				if (_errorImage == null)
				{
					_errorImage = SystemIcons.Error.ToImageSource();
				}
				return _errorImage;
			}
		}

		/// <summary>
		/// An image with the system warning icon
		/// </summary>
		public static ImageSource WarningImage
		{
			get
			{
				if (_warningImage == null)
				{
					_warningImage = SystemIcons.Warning.ToImageSource();
				}
				return _warningImage;
			}
		}

		/// <summary>
		/// Converts a GDI icon handle to a WPF BitmapSource at the icon's full size, with no
		/// cropping and no scaling.
		/// </summary>
		private static ImageSource ToImageSource(this Icon icon)
		{
			return Imaging.CreateBitmapSourceFromHIcon(
					icon.Handle,
					System.Windows.Int32Rect.Empty,
					BitmapSizeOptions.FromEmptyOptions());
		}
	}
}
