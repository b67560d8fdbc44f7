/*
 * Turns the virtual files dropped or copied from Outlook into plain .NET data: file names come
 * from the descriptor formats, contents from one COM request per file. GetData routes each format,
 * and for "FileContents" it first reads the names, because their count decides how many indexes
 * (lindex 0..n-1) are asked for. GetFileContents takes the medium the source chooses and turns it
 * into a read-only MemoryStream: streams and HGLOBALs are read whole, and storages are copied into
 * a compound file held in memory. The medium is freed after each read, and any other format goes
 * straight to the wrapped IDataObject.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Nornenia.Unify.Common.DDE;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace cyroRel.Forms
{
    /// <summary>
    /// Reads the virtual files that Outlook puts on a drag or the clipboard: "FileGroupDescriptorW" gives the file
    /// names (read with DdeUtils), "FileContents" one medium per file, fetched by its index (lindex) through the COM
    /// IDataObject: an IStream or HGLOBAL (attachments) or an IStorage (a mail, copied into an in-memory compound file,
    /// the .msg). Any other format is handed on to the wrapped data object.
    /// </summary>
    public class OutlookDataObject
    {
        private const string FileGroupDescriptorW = "FileGroupDescriptorW";
        private const string FileGroupDescriptor = "FileGroupDescriptor";
        private const string FileContents = "FileContents";

        private readonly IDataObject _data;

        public OutlookDataObject(IDataObject data)
        {
            // A null source is rejected here, so the readers below never check _data.
            _data = data ?? throw new ArgumentNullException(nameof(data));
        }

        /// <summary>
        /// FileGroupDescriptor(W): the file names (string[]); FileContents: one MemoryStream per file (MemoryStream[]);
        /// any other format: the wrapped data object's data.
        /// </summary>
        public object GetData(string format)
        {
            // Both descriptor formats are answered by the same name reader; the case of the format
            // string must match exactly.
            switch (format)
            {
                case FileGroupDescriptorW:
                case FileGroupDescriptor:
                    return GetFileNames();
                case FileContents:
                    var names = GetFileNames();
                    // With three names this asks for indexes 0, 1 and 2 and returns three streams;
                    // a missing descriptor gives null rather than an empty array.
                    return names == null ? null : Enumerable.Range(0, names.Length).Select(GetFileContents).ToArray();
                default:
                    return _data.GetData(format);
            }
        }

        private string[] GetFileNames()
        {
            // DdeUtils gets a lookup that yields the format's data only when it is present and is
            // a MemoryStream, else null.
            var descriptors = DdeUtils.GetFileDescriptorFromClipboard(f => _data.GetDataPresent(f) ? _data.GetData(f) as MemoryStream : null);
            return descriptors?.Select(d => d.cFileName).ToArray();
        }

        private MemoryStream GetFileContents(int index)
        {
            // The wrapped object must also be a COM IDataObject, or this cast throws
            // InvalidCastException.
            var comData = (ComTypes.IDataObject)_data;
            // The tymed mask lets the source pick any of the three media; lindex selects which
            // file of the descriptor is read.
            var format = new ComTypes.FORMATETC
            {
                cfFormat = (short)DataFormats.GetDataFormat(FileContents).Id,
                dwAspect = ComTypes.DVASPECT.DVASPECT_CONTENT,
                lindex = index,
                ptd = IntPtr.Zero,
                tymed = ComTypes.TYMED.TYMED_ISTREAM | ComTypes.TYMED.TYMED_ISTORAGE | ComTypes.TYMED.TYMED_HGLOBAL
            };
            // The finally block releases the medium on every path, including the
            // unsupported-medium throw and failed reads.
            comData.GetData(ref format, out ComTypes.STGMEDIUM medium);
            try
            {
                switch (medium.tymed)
                {
                    case ComTypes.TYMED.TYMED_ISTREAM:
                        return ReadStream((ComTypes.IStream)Marshal.GetObjectForIUnknown(medium.unionmember));
                    case ComTypes.TYMED.TYMED_HGLOBAL:
                        // fDeleteOnRelease is false because the HGLOBAL still belongs to the
                        // medium, which ReleaseStgMedium frees.
                        Marshal.ThrowExceptionForHR(NativeMethods.CreateStreamOnHGlobal(medium.unionmember, false, out var hGlobalStream));
                        return ReadStream(hGlobalStream);
                    case ComTypes.TYMED.TYMED_ISTORAGE:
                        return ReadStorage((NativeMethods.IStorage)Marshal.GetObjectForIUnknown(medium.unionmember));
                    default:
                        throw new NotSupportedException($"FileContents {index}: medium {medium.tymed} is not supported");
                }
            }
            finally
            {
                NativeMethods.ReleaseStgMedium(ref medium);
            }
        }

        private static MemoryStream ReadStream(ComTypes.IStream stream)
        {
            // STATFLAG_NONAME skips allocating the name, and only cbSize is used; the seek is
            // needed because the source may hand over a stream that is not at position 0.
            stream.Stat(out var stat, 1 /* STATFLAG_NONAME */);
            stream.Seek(0, 0 /* STREAM_SEEK_SET */, IntPtr.Zero);
            var bytes = new byte[stat.cbSize];
            // An empty stream skips the read and yields an empty, read-only MemoryStream.
            if (bytes.Length > 0)
            {
                stream.Read(bytes, bytes.Length, IntPtr.Zero);
            }
            return new MemoryStream(bytes, false);
        }

        /// <summary>Copies the storage into a compound file on memory and returns its bytes.</summary>
        private static MemoryStream ReadStorage(NativeMethods.IStorage source)
        {
            // A zero handle makes ole32 allocate the memory, and fDeleteOnRelease true frees it
            // when lockBytes is released in the finally block.
            Marshal.ThrowExceptionForHR(NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out var lockBytes));
            Marshal.ThrowExceptionForHR(NativeMethods.StgCreateDocfileOnILockBytes(lockBytes,
                NativeMethods.STGM_CREATE | NativeMethods.STGM_READWRITE | NativeMethods.STGM_SHARE_EXCLUSIVE, 0, out var target));
            try
            {
                // Zero exclusions and no SNB copy every element of the mail's storage; the flush
                // and commit must come before Stat so the size and bytes cover the whole compound
                // file.
                source.CopyTo(0, null, IntPtr.Zero, target);
                lockBytes.Flush();
                target.Commit(0);
                lockBytes.Stat(out var stat, 1 /* STATFLAG_NONAME */);
                var bytes = new byte[stat.cbSize];
                lockBytes.ReadAt(0, bytes, bytes.Length, IntPtr.Zero);
                return new MemoryStream(bytes, false);
            }
            finally
            {
                // The source storage is released here as well, even though the medium it came from
                // is also released by GetFileContents.
                Marshal.ReleaseComObject(target);
                Marshal.ReleaseComObject(lockBytes);
                Marshal.ReleaseComObject(source);
            }
        }

        /// <summary>
        /// The ole32 entry points and two COM interfaces are declared by hand; the STGM flags are
        /// combined in ReadStorage to create a new exclusive read-write docfile.
        /// </summary>
        private static class NativeMethods
        {
            public const uint STGM_READWRITE = 0x2;
            public const uint STGM_SHARE_EXCLUSIVE = 0x10;
            public const uint STGM_CREATE = 0x1000;

            [DllImport("ole32.dll")]
            public static extern int CreateStreamOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out ComTypes.IStream ppstm);

            [DllImport("ole32.dll")]
            public static extern int CreateILockBytesOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out ILockBytes ppLkbyt);

            [DllImport("ole32.dll")]
            public static extern int StgCreateDocfileOnILockBytes(ILockBytes plkbyt, uint grfMode, uint reserved, out IStorage ppstgOpen);

            [DllImport("ole32.dll")]
            public static extern void ReleaseStgMedium(ref ComTypes.STGMEDIUM pmedium);

            /// <summary>IStorage in vtable order up to Commit (the methods after it are not called).</summary>
            [ComImport, Guid("0000000B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            public interface IStorage
            {
                void CreateStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, uint grfMode, uint reserved1, uint reserved2, out ComTypes.IStream ppstm);
                void OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out ComTypes.IStream ppstm);
                void CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, uint grfMode, uint reserved1, uint reserved2, out IStorage ppstg);
                void OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgPriority, uint grfMode, IntPtr snbExclude, uint reserved, out IStorage ppstg);
                void CopyTo(uint ciidExclude, Guid[] rgiidExclude, IntPtr snbExclude, IStorage pstgDest);
                void MoveElementTo([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgDest, [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName, uint grfFlags);
                void Commit(uint grfCommitFlags);
            }

            /// <summary>
            /// With InterfaceIsIUnknown, calls are bound by slot, so these methods must keep
            /// ILockBytes' vtable order; reordering or dropping one misroutes Flush, Stat and
            /// ReadAt.
            /// </summary>
            [ComImport, Guid("0000000A-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            public interface ILockBytes
            {
                /// <summary>
                /// SizeParamIndex 2 ties the marshalled array length to cb, so the whole buffer is
                /// copied back.
                /// </summary>
                void ReadAt(long ulOffset, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb, IntPtr pcbRead);
                void WriteAt(long ulOffset, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb, IntPtr pcbWritten);
                void Flush();
                void SetSize(long cb);
                void LockRegion(long libOffset, long cb, int dwLockType);
                void UnlockRegion(long libOffset, long cb, int dwLockType);
                void Stat(out ComTypes.STATSTG pstatstg, int grfStatFlag);
            }
        }
    }
}
