using System.Runtime.InteropServices;

namespace cyroRel.Common.IconCreator
{
    /// <summary>
    /// The shell's icon for a file of a name (SHGetFileInfo by the name's extension; the file need not exist). The WPF client
    /// and the shell extension make their images from the handle; <see cref="Destroy"/> frees it.
    /// </summary>
    public static class ShellFileIcon
    {
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_LINKOVERLAY = 0x8000;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>The icon handle, small or large, with the shortcut overlay if asked; IntPtr.Zero when the shell has none.</summary>
        public static IntPtr Get(string fileName, IconSize size, bool linkOverlay)
        {
            var flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
            if (linkOverlay)
                flags |= SHGFI_LINKOVERLAY;

            var info = new SHFILEINFO();
            SHGetFileInfo(fileName ?? string.Empty, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), flags);
            return info.hIcon;
        }

        /// <summary>Frees an icon handle of <see cref="Get"/>.</summary>
        public static void Destroy(IntPtr hIcon) => DestroyIcon(hIcon);
    }
}
