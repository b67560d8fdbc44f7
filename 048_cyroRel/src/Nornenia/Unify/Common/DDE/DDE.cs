using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Nornenia.Unify.Common.DDE
{
    // DROPDESCRIPTION struct, used to display custom drag-and-drop UI
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct DROPDESCRIPTION
    {
        /// <summary>
        /// type holds the drop image type as a plain int, so any value the shell accepts can be
        /// passed without a matching enum here.
        /// </summary>
        public int type;
        /// <summary>
        /// ByValTStr with SizeConst embeds a fixed 260-character buffer inline, and CharSet.Unicode
        /// makes it 520 bytes. Longer text is cut off when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DescriptionTextLength)]
        public string szMessage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ReplacementTextLength)]
        public string szInsert;
        /// <summary>
        /// Both buffer lengths must stay 260, because the struct size and field offsets depend on
        /// them.
        /// </summary>
        const int DescriptionTextLength = 260;
        const int ReplacementTextLength = 260;
    };

    // FileDescriptorFlags enum, used to describe the mask for valid data in the FILEDESCRIPTOR structure
    [Flags]
    public enum FileDescriptorFlags : uint
    {
        NOT_SET = 0x0000,
        FD_CLSID = 0x0001,
        FD_SIZEPOINT = 0x0002,
        FD_ATTRIBUTES = 0x0004,
        FD_CREATETIME = 0x0008,
        FD_ACCESSTIME = 0x0010,
        FD_WRITESTIME = 0x0020,
        FD_FILESIZE = 0x0040,
        FD_PROGRESSUI = 0x4000,
        FD_LINKUI = 0x8000,
        /// <summary>
        /// This bit is 0x80000000, which does not fit in int. It is why the enum is backed by uint.
        /// </summary>
        FD_UNICODE = 0x80000000
    }

    // FILEDESCRIPTOR struct, used to describe the FileDescriptor object derived from the IDataObject interface
    public struct FILEDESCRIPTORA
    {
        /// <summary>
        /// U4 keeps the flags field exactly 4 bytes wide, so the offsets of the following fields
        /// are unchanged.
        /// </summary>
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
        /// <summary>
        /// The file size is split into two 32-bit halves: size = (high &lt;&lt; 32) | low. For
        /// example, high 1 and low 0 give 4294967296 bytes.
        /// </summary>
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        /// <summary>
        /// The struct declares no CharSet, so ByValTStr uses the default Ansi charset. The name is
        /// marshaled as 260 single-byte characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MaxPath)]
        public string cFileName;
        const int MaxPath = 260;
    }

    // DROPFILES struct, used to describe the Shell_IDLIST object derived from the IDataObject interface
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DROPFILES
    {
        /// <summary>
        /// Byte offset from the start of this struct to the file name list that follows it.
        /// </summary>
        public uint pFiles;
        public System.Drawing.Point pt;
        public int fNC;
        /// <summary>
        /// Nonzero means the file list after the header holds Unicode strings.
        /// </summary>
        public int fWide;
    }
}
