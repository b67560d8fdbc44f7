// Stand-in for LogicNP EZNamespaceExtensions.Net: the internal interop pieces that 037's files (a fragment of this library) use:
// native structs/enums (shell and COM layouts), the IStream handle behind ComStream, the rest of ComStream, and the
// ShellViewSite that hosts an NSEShellView (the ICommDlgBrowser-style site Explorer talks to).
using System;
using System.IO;
using System.Runtime.InteropServices;
using LogicNP.EZNamespaceExtensions;

namespace Interop
{
    /// <summary>POINTL: a point in screen coordinates (drag and drop).</summary>
    internal struct POINTL { internal int x; internal int y; }

    /// <summary>FILETIME as two 32-bit halves.</summary>
    internal struct SizeInfo { internal uint Low; internal uint High; }

    internal struct NativeFileTime { internal uint Low; internal uint High; }

    /// <summary>STATSTG layout used through a pointer by IByteStream.GetStatistics.</summary>
    internal struct ChunkHeader
    {
        internal IntPtr Name;
        internal uint Type;
        internal ulong Size;
        internal SizeInfo Modified;
        internal SizeInfo Created;
        internal SizeInfo Accessed;
        internal uint Mode;
        internal uint LocksSupported;
        internal Guid ClassId;
        internal uint StateBits;
        internal uint Reserved;
    }

    /// <summary>STATSTG as ComStream reads it (cbSize = stream length).</summary>
    internal struct STATSTG
    {
        internal IntPtr pwcsName;
        internal int type;
        internal long cbSize;
        internal long mtime;
        internal long ctime;
        internal long atime;
        internal int grfMode;
        internal int grfLocksSupported;
        internal Guid clsid;
        internal int grfStateBits;
        internal int reserved;
    }

    /// <summary>SHCOLUMNINFO format flags (LVCFMT_*).</summary>
    [Flags]
    internal enum ShellColumnFormat : int { Left = 0, Right = 1, Center = 2 }

    /// <summary>PROPERTYKEY: format id + property id.</summary>
    internal struct ColumnPropertyKey { internal Guid FormatId; internal uint PropertyId; }

    /// <summary>OLEMENUGROUPWIDTHS: six menu-group widths.</summary>
    internal struct Bindings
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal int[] Widths;
    }

    /// <summary>FOLDERSETTINGS-like view settings (view mode + flags).</summary>
    internal struct SurfaceSettings { internal uint ViewMode; internal uint Flags; }

    internal enum StorageContext : int { None = 0, Folder = 1, Item = 2 }
    internal enum WriteMode : int { Replace = 0, Append = 1 }
    internal enum SeekMode : int { Begin = 0, Current = 1, End = 2 }

    /// <summary>A source of items to insert (IUnknown-based callback).</summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("B722BCCB-4E68-101B-A2BC-00AA00404770")]
    internal interface IInsertSource
    {
        [PreserveSig]
        int Next(uint count, IntPtr items, out uint fetched);
    }

    /// <summary>IStream, in vtable order, as ComStream calls it.</summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0000000C-0000-0000-C000-000000000046")]
    internal interface IComStreamHandle
    {
        [PreserveSig] int ReadBytes(IntPtr buffer, int count, IntPtr bytesRead);
        [PreserveSig] int WriteBytes(IntPtr buffer, int count, IntPtr bytesWritten);
        [PreserveSig] int Seek(long offset, int origin, IntPtr newPosition);
        [PreserveSig] int SetSize(long newSize);
        [PreserveSig] int CopyTo(IComStreamHandle target, long count, IntPtr bytesRead, IntPtr bytesWritten);
        [PreserveSig] int Commit(int flags);
        [PreserveSig] int Revert();
        [PreserveSig] int LockRegion(long offset, long count, int lockType);
        [PreserveSig] int UnlockRegion(long offset, long count, int lockType);
        void GetStatistics(out STATSTG statistics, int flags);
        [PreserveSig] int Clone(out IComStreamHandle clone);
    }

    /// <summary>The reading and seeking half of ComStream (its file holds the rest).</summary>
    internal partial class ComStream
    {
        public override unsafe int Read(byte[] buffer, int offset, int count)
        {
            EnsureNotClosed();
            if (count == 0) return 0;
            int read = 0;
            fixed (byte* p = &buffer[offset])
            {
                int hr = stream.ReadBytes(new IntPtr(p), count, new IntPtr(&read));
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);
            }
            return read;
        }

        public override unsafe long Seek(long offset, SeekOrigin origin)
        {
            EnsureNotClosed();
            long position = 0;
            int hr = stream.Seek(offset, (int)origin, new IntPtr(&position));
            if (hr < 0) Marshal.ThrowExceptionForHR(hr);
            return position;
        }
    }

    /// <summary>
    /// The site an NSEShellView is hosted by: the folder it shows, the shell browser Explorer gave (IUnknown), and the common-dialog
    /// browser (set when the view runs inside a file dialog). Explorer talks to it through INativeSurface.
    /// </summary>
    internal class ShellViewSite : INativeSurface
    {
        /// <summary>First command id of the folder's own context-menu items in the view's menus.</summary>
        internal const int SHVIEW_COMBO_CMD_FIRST = 0x7000;

        internal NSEFolder nseFolder;
        internal IDocumentHost fcd;
        internal IntPtr pUnk_ShellBrowser;
        internal IntPtr handle;
        internal bool visible;
        internal bool enabled = true;
        internal uint style;
        internal int invalidations;
        internal SurfaceSettings settings;

        internal ShellViewSite(NSEFolder folder, IntPtr shellBrowser, IDocumentHost commonDialog)
        {
            nseFolder = folder;
            pUnk_ShellBrowser = shellBrowser;
            fcd = commonDialog;
        }

        public void GetHandle(out IntPtr h) => h = handle;
        public void SetVisible(bool v) => visible = v;
        public int Show(IntPtr message) => visible ? 0 : 1;
        public void SetEnabled(bool e) => enabled = e;
        public void SetStyle(uint s) => style = s;
        public void Invalidate() => invalidations++;
        public int Draw(IntPtr previous, ref SurfaceSettings s, IntPtr browser, ref RectInt bounds, ref IntPtr result) { settings = s; return 0; }
        public void Update() => nseFolder?.RefreshView();
        public void Measure(ref SurfaceSettings s) => s = settings;
        public int Paint(uint reserved, IntPtr callback, int parameter) => NativeMethods.E_NOTIMPL;
        public int Refresh() { nseFolder?.RefreshView(); return 0; }
        public void SetClip(IntPtr item, uint flags) { }
        public int Query(uint kind, ref Guid interfaceId, ref IntPtr result) { result = IntPtr.Zero; return NativeMethods.E_NOTIMPL; }
    }
}
