/*
 * Supplies the system error and warning icons as WPF image sources. Each System.Drawing icon is
 * converted on its first read and kept in a static field for later reads.
 */
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace cyroRel.Plugins.CommandAction.ExportImport;

public static class SystemImages
{
    private static ImageSource _errorImage;
    private static ImageSource _warningImage;

    public static ImageSource ErrorImage
    {
        get
        {
            _errorImage ??= System.Drawing.SystemIcons.Error.ToImageSource();
            return _errorImage;
        }
    }

    public static ImageSource WarningImage
    {
        get
        {
            _warningImage ??= System.Drawing.SystemIcons.Warning.ToImageSource();
            return _warningImage;
        }
    }

    private static ImageSource ToImageSource(this System.Drawing.Icon icon)
    {
        // An empty rectangle takes the whole icon, and empty size options keep the icon's own
        // dimensions.
        return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    }
}
