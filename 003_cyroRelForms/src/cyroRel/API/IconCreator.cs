using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using cyroRel.Common.IconCreator;

namespace cyroRel.API
{
    /// <summary>
    /// GetFileBitmapNetFix returns a WPF BitmapSource, so it cannot live in the WPF-free cyroRel.API assembly; it lives
    /// here under the namespace its callers name.
    /// </summary>
    public static class IconCreator
    {
        /// <summary>
        /// The shell's icon for a file of this name, small or large, with the shortcut overlay if asked; null when the
        /// shell has none. The bitmap is frozen, so any thread may use it.
        /// </summary>
        public static BitmapSource GetFileBitmapNetFix(string fileName, IconSize size = IconSize.Small, bool linkOverlay = false)
        {
            var hIcon = ShellFileIcon.Get(fileName, size, linkOverlay);
            if (hIcon == IntPtr.Zero)
                return null;
            try
            {
                var source = Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                source.Freeze();
                return source;
            }
            finally
            {
                ShellFileIcon.Destroy(hIcon);
            }
        }
    }
}
