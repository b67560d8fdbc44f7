using cyroRel.Common.IconCreator;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace cyroRel.API
{
    /// <summary>Internal, so it cannot clash with an IconCreator another assembly declares.</summary>
    internal static class IconCreator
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

        /// <summary>
        /// The shell's icon for a file of this name (by its extension; the file need not exist), large or small,
        /// with the shortcut overlay if <paramref name="linkOverlay"/>. Throws if the shell returns no icon.
        /// </summary>
        public static Icon GetFileIcon(string fileName, IconSize size, bool linkOverlay)
        {
            var flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
            if (linkOverlay)
                flags |= SHGFI_LINKOVERLAY;

            var info = new SHFILEINFO();
            SHGetFileInfo(fileName ?? string.Empty, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), flags);
            if (info.hIcon == IntPtr.Zero)
                throw new InvalidOperationException($"No shell icon for '{fileName}'");
            try
            {
                return (Icon)Icon.FromHandle(info.hIcon).Clone();
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }
    }
}
