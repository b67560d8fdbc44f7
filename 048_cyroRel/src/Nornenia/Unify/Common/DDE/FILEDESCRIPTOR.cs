using System.Runtime.InteropServices;

namespace Nornenia.Unify.Common.DDE
{
    /// <summary>Unicode FILEDESCRIPTORW of the CFSTR_FILEDESCRIPTORW clipboard format (FILEDESCRIPTORA is the ANSI one).</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FILEDESCRIPTOR
    {
        [MarshalAs(UnmanagedType.U4)]
        public FileDescriptorFlags dwFlags;
        public Guid clsid;
        public System.Drawing.Size sizel;
        public System.Drawing.Point pointl;
        [MarshalAs(UnmanagedType.U4)]
        public System.IO.FileAttributes dwFileAttributes;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string cFileName;

        /// <summary>File size from its two 32-bit halves: (high &lt;&lt; 32) | low.</summary>
        public long GetSize() => ((long)nFileSizeHigh << 32) | nFileSizeLow;
    }
}
