using cyroRel.Common.IconCreator;
using System;
using System.Drawing;

namespace cyroRel.API
{
    /// <summary>Internal, so it cannot clash with an IconCreator another assembly declares.</summary>
    internal static class IconCreator
    {
        /// <summary>
        /// The shell's icon for a file of this name (by its extension; the file need not exist), large or small,
        /// with the shortcut overlay if <paramref name="linkOverlay"/>. Throws if the shell returns no icon.
        /// </summary>
        public static Icon GetFileIcon(string fileName, IconSize size, bool linkOverlay)
        {
            var hIcon = ShellFileIcon.Get(fileName, size, linkOverlay);
            if (hIcon == IntPtr.Zero)
                throw new InvalidOperationException($"No shell icon for '{fileName}'");
            try
            {
                return (Icon)Icon.FromHandle(hIcon).Clone();
            }
            finally
            {
                ShellFileIcon.Destroy(hIcon);
            }
        }
    }
}
