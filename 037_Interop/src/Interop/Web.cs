namespace Interop
{
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Vtable order must match the native stream interface exactly; COM calls go by slot position,
    /// so reordering or inserting members here sends calls to the wrong native method.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0000000C-0000-0000-C000-000000000046")]
    internal interface IByteStream
    {
        /// <summary>
        /// PreserveSig keeps the native HRESULT as the return value instead of turning failures
        /// into exceptions, so callers must check the returned int themselves.
        /// </summary>
        [PreserveSig]
        int ReadBytes(nint buffer, uint count, ref uint bytesRead);
        [PreserveSig]
        int WriteBytes(nint buffer, uint count, ref uint bytesWritten);
        [PreserveSig]
        unsafe int SeekPosition(long offset, int origin, ulong* newPosition);
        [PreserveSig]
        int SetLength(ulong newSize);
        [PreserveSig]
        int CopyTo([In][MarshalAs(UnmanagedType.Interface)] IByteStream target, ulong count, ref ulong bytesRead, ref ulong bytesWritten);
        [PreserveSig]
        int Commit(uint flags);
        [PreserveSig]
        int Revert();
        [PreserveSig]
        int LockRange(ulong offset, ulong count, uint lockType);
        [PreserveSig]
        int UnlockRange(ulong offset, ulong count, uint lockType);
        [PreserveSig]
        unsafe int GetStatistics(ChunkHeader* statistics, uint statFlag);
        [PreserveSig]
        int Duplicate(nint clone);
    }
    internal enum StorageType
    {
        Storage = 1,
        Stream = 2,
        LockBytes = 3,
    }
    /// <summary>
    /// Unicode charset makes FileName marshal as UTF-16, so the fixed 260-character buffer takes
    /// 520 bytes in the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct FindFileData
    {
        internal Priority Times;
        /// <summary>
        /// Names longer than 259 characters are truncated on marshaling, leaving room for the
        /// terminating null in the fixed buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        internal string FileName;
    }
    internal struct StatusRecord
    {
        internal int Version;
        internal int Size;
        internal int Checksum;
        internal int Count;
        internal int Status;
        internal nint Handle;
        internal nint Context;
        internal RectInt Created;
        internal nint Cookie;
    }
    internal enum AccessFlags2
    {
        Read = 1,
        Write = 2,
        Execute = 4,
        Delete = 8,
        Append = 16,
        Create = 32,
        Truncate = 64,
        Hidden = 128,
        Reserved = 256,
        Archive = 512,
        Compressed = 1024,
        Encrypted = 2048,
        Temporary = 4096,
        Offline = 8192,
        Sparse = 16384,
        ReadOnly = 32768,
        Directory = 65536,
        Link = 131072,
        Mount = 262144,
        Lock = 67108864,
        Sync = 134217728,
        /// <summary>
        /// Combined masks overlap the single bits above, so test them with a bitwise AND against
        /// the mask rather than equality.
        /// </summary>
        Legacy = 145439,
        Extended = 201687520,
        AllBits = 2147483647,
        /// <summary>
        /// The top bit must be written as a negative int because the enum's underlying type is int;
        /// 2147483648 does not fit.
        /// </summary>
        SignBit = -2147483648,
    }
    internal struct ColorBounds
    {
        internal uint Red;
        internal uint Green;
        internal uint Blue;
        internal uint Alpha;
    }
    internal struct Handles
    {
        internal nint FirstHandle;
        internal nint SecondHandle;
        internal uint Flags;
    }
    /// <summary>
    /// Auto charset picks Unicode on current Windows, so Path and Label are 260 and 80 UTF-16
    /// characters there; a native side expecting ANSI would see a different size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct FileEntry
    {
        internal nint Handle;
        internal int Kind;
        internal uint Size;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        internal string Path;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        internal string Label;
    }
    [ComImport]
    [Guid("CB728B20-F786-11CE-92AD-00AA00A74CD0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IObjectSink
    {
        [PreserveSig]
        int QueryFormat(ref System.Guid formatId, IServiceLocator locator, out uint result);
        [PreserveSig]
        int SetFlags(uint flags);
    }
    /// <summary>
    /// Methods without PreserveSig throw a COMException on a failing HRESULT; those with
    /// PreserveSig return the code instead.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("000214E2-0000-0000-C000-000000000046")]
    internal interface IDocumentHost
    {
        void GetWindowHandle(out nint windowHandle);
        void SetVisible(bool visible);
        void GetBindings(nint menu, ref Bindings bindings);
        void InsertItem(nint menu, nint resource, nint activeObject);
        void RemoveItem(nint menu);
        void SetTitle(string text);
        void SetEnabled(bool enabled);
        void SetPosition(nint message, short id);
        [PreserveSig]
        int ApplyStyle(nint itemList, uint flags);
        [PreserveSig]
        int GetItemHandle(uint mode, ref nint result);
        [PreserveSig]
        int FindItem(uint id, ref nint windowHandle);
        void UpdateRange(uint id, uint message, nint wParam, nint lParam, ref int result);
        void ReleaseHandle(nint view);
        [PreserveSig]
        int CloseItem(nint view);
        [PreserveSig]
        int SetLayout(nint buttons, int count, uint flags);
    }
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("1AC3D9F0-175C-11d1-95BE-00609797EA4F")]
    internal interface IPersistClass
    {
        [PreserveSig]
        int GetCategoryId(out System.Guid classId);
        [PreserveSig]
        int SetOwner(nint itemList);
        [PreserveSig]
        int GetOwner(ref nint itemList);
    }
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("BCFCE0A0-EC17-11d0-8D10-00A0C90F2719")]
    internal interface IDrawSurface
    {
        [PreserveSig]
        int DrawRectangle(nint handle, int first, int second, int third, uint flags);
        [PreserveSig]
        int DestroySurface(nint surface);
        [PreserveSig]
        int BlitSurface(nint source, int index, nint first, nint second, int flags);
        [PreserveSig]
        int SetClipRegion(int mode, nint first, nint second);
        [PreserveSig]
        int LockSurface(int mode, nint first, nint second, nint third);
    }
    internal enum ConnectionState
    {
        Step1 = 1,
        Step2 = 2,
        Step3 = 3,
        Step4 = 4,
        Step5 = 5,
        Step6 = 6,
        Step7 = 7,
        Step8 = 8,
        Step9 = 9,
        Step10 = 10,
        Step11 = 11,
        Step12 = 12,
        Step13 = 13,
        Step14 = 14,
        Step15 = 15,
        Step16 = 16,
        Step17 = 17,
    }
    /// <summary>
    /// Field order and sizes define the native layout; Size is expected to hold the marshaled size
    /// of this struct before it is passed out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct FolderInfo
    {
        internal uint Size;
        internal System.Guid Identifier;
        internal IntRange Owner;
        internal IntPair Handler;
        internal uint Flags;
        internal SizeInfo CreatedAt;
        internal SizeInfo ModifiedAt;
        internal SizeInfo AccessedAt;
        internal uint Capacity;
        internal uint Length;
        /// <summary>
        /// Fixed 260-character path buffer; longer paths are cut off when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        internal string Path;
    }
    [ComImport]
    [Guid("a88826f8-186f-4987-aade-ea0cef8fbfe8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDeviceTable
    {
        /// <summary>
        /// Handles must point to room for at least count entries; fetched receives how many were
        /// written and may be fewer than count at the end of the sequence.
        /// </summary>
        [PreserveSig]
        unsafe int GetHandles(uint count, nint* handles, uint* fetched);
        [PreserveSig]
        int Release(uint count);
        [PreserveSig]
        int Reset();
        [PreserveSig]
        unsafe int GetHandleTable(nint* table);
    }
    /// <summary>
    /// Members are declared out of numeric order, so the declaration sequence carries no meaning;
    /// only the explicit values cross to native code.
    /// </summary>
    internal enum OpCode
    {
        Code47 = 47,
        Code32 = 32,
        Code48 = 48,
        Code24 = 24,
        Code26 = 26,
        Code27 = 27,
        Code36 = 36,
        Code14 = 14,
        Code68 = 68,
        Code5 = 5,
        Code6 = 6,
        Code23 = 23,
        Code3 = 3,
        Code63 = 63,
        Code49 = 49,
        Code59 = 59,
        Code53 = 53,
        Code4 = 4,
        Code58 = 58,
        Code7 = 7,
        Code2 = 2,
        Code1 = 1,
        Code25 = 25,
        Code39 = 39,
        Code57 = 57,
        Code41 = 41,
        Code28 = 28,
        Code31 = 31,
        Code15 = 15,
        Code16 = 16,
        Code10 = 10,
        Code9 = 9,
        Code8 = 8,
        Code12 = 12,
        Code86 = 86,
    }
    [ComImport]
    [Guid("CEF04FDF-FE72-11d2-87A5-00C04F6837CF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDataSource
    {
        [PreserveSig]
        int GetClassId(out System.Guid classId);
        [PreserveSig]
        int Initialize(nint itemList);
        [PreserveSig]
        int GetHandle(ref nint itemList);
        [PreserveSig]
        int Connect(nint first, nint second, nint target);
        [PreserveSig]
        int Disconnect(nint target);
    }
}
