/*
 * Declares managed bindings for COM interfaces, each tied to a fixed IID, plus the enums and
 * structs that carry flags and data through those calls. Each interface is IUnknown-based. Every
 * method keeps its native HRESULT or raw return, so callers check the int result instead of
 * catching exceptions. Pointers and buffers mostly travel as IntPtr or raw pointers, which leaves
 * allocation, marshaling and lifetime to the calling code. The structs use sequential layout, so
 * field order and types fix their native offsets, and their IntPtr fields make sizes differ
 * between 32- and 64-bit processes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using LogicNP.EZNamespaceExtensions;

namespace Interop {
    /// <summary>
    /// The runtime binds this to the COM interface whose IID is in the Guid attribute. Vtable slots
    /// after IUnknown follow declaration order here and in every interface below, so reordering or
    /// inserting a method sends calls to the wrong native function.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("00000122-0000-0000-c000-000000000046")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDropHandler {
        /// <summary>
        /// pdwEffect points to caller-owned memory that the callee can read and overwrite, so it
        /// must stay valid for the whole call. The pointer parameters need the project compiled
        /// with unsafe code enabled.
        /// </summary>
        [PreserveSig()]
        unsafe int DragEnter(
          IntPtr pDataObj,
          uint grfKeyState,
          POINTL pt,
          uint* pdwEffect);

        [PreserveSig()]
        unsafe int DragOver(
            uint grfKeyState,
            POINTL pt,
            uint* pdwEffect);

        [PreserveSig()]
        int DragLeave();

        [PreserveSig()]
        unsafe int Drop(
            IntPtr pDataObj,
            uint grfKeyState,
            POINTL pt,
            uint* pdwEffect);
    }

    [ComImport]
    [Guid("000214F1-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDocumentReader {
        /// <summary>
        /// The surface is passed as a managed interface reference, which interop converts to a
        /// native interface pointer for the duration of the call.
        /// </summary>
        [PreserveSig()]
        int Attach(INativeSurface surface);

        [PreserveSig()]
        int Fetch(INativeSurface surface, uint code);

        [PreserveSig()]
        int Read(INativeSurface surface, IntPtr data);
    }

    [ComImport]
    [Guid("2047E320-F2A9-11CE-AE65-08002B2E1262")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDataTransfer {
        /// <summary>
        /// [In] marshals operation into the callee only, so nothing is copied back. stride and
        /// extent are raw addresses that the caller keeps valid.
        /// </summary>
        [PreserveSig()]
        int Transfer([In] OpCode operation, IntPtr stride, IntPtr extent);
    }

    [ComImport]
    [Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IHostObject {
        [PreserveSig()]
        int Initialize(IntPtr site);

        /// <summary>
        /// riid goes by reference, so native code receives a pointer to the Guid. result is a raw
        /// address the callee writes through, not a managed out parameter.
        /// </summary>
        [PreserveSig()]
        int Lookup(ref Guid riid, IntPtr result);
    }

    [ComImport]
    [Guid("0000000b-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IEntryContainer {
        /// <summary>
        /// Names and outputs all cross as IntPtr, so the caller supplies native strings and output
        /// slots. The reserved arguments still occupy positions in the native signature and must
        /// stay in place.
        /// </summary>
        [PreserveSig()]
        int CreateEntry(IntPtr name, uint mode, uint reserved1, uint reserved2, IntPtr entry);

        [PreserveSig()]
        int CopyEntry(IntPtr name, IntPtr reserved1, uint mode, uint reserved2, IntPtr entry);

        [PreserveSig()]
        int OpenEntry(IntPtr name, uint mode, uint reserved1, uint reserved2, IntPtr result);

        [PreserveSig()]
        int MoveEntry(IntPtr name, IntPtr priority, uint mode, IntPtr excluded, uint reserved, IntPtr result);

        [PreserveSig()]
        int SetFlags(uint count, IntPtr interfaces, IntPtr excluded, IntPtr target);

        [PreserveSig()]
        int RenameEntry(IntPtr name, IntPtr target, IntPtr newName, uint flags);

        [PreserveSig()]
        int SetMode(uint commitFlags);

        [PreserveSig()]
        int Commit();

        [PreserveSig()]
        int EnumerateEntries(uint reserved1, IntPtr reserved2, uint reserved3, IntPtr enumerator);

        [PreserveSig()]
        int Revert(IntPtr name);

        [PreserveSig()]
        int Link(IntPtr oldName, IntPtr newName);

        [PreserveSig()]
        int Transform(IntPtr name, IntPtr created, IntPtr accessed, IntPtr modified);

        [PreserveSig()]
        int Discard(IntPtr classId);

        [PreserveSig()]
        int SetTimes(uint state, uint mask);

        [PreserveSig()]
        int SetClass(IntPtr status, uint statusFlags);
    }

    [ComImport]
    [Guid("953BB1EE-93B4-11d1-98A3-00C04FB687DA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IBufferReader {
        /// <summary>
        /// range and result are passed by reference, so the callee reads and updates the caller's
        /// IntRange and int directly. IntRange is two ints, an 8-byte block.
        /// </summary>
        [PreserveSig()]
        int Fill(IntPtr buffer, uint flags, IntPtr size, ref IntRange range, int priority, ref int result);

        [PreserveSig()]
        int Reset(IntPtr state);

        [PreserveSig()]
        int GetCount(ref long count);
    }

    [ComImport]
    [Guid("00021500-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IRawHandle {
        /// <summary>
        /// Results come back through raw pointers. For example, GetLength writes a uint into the
        /// variable whose address the caller passes.
        /// </summary>
        [PreserveSig()]
        unsafe int GetPointer(uint high, IntPtr* result);

        [PreserveSig()]
        unsafe int GetLength(uint* length);
    }

    [ComImport]
    [Guid("ae8c987d-8797-4ed3-be72-2a47dd938db0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IObjectResolver {
        /// <summary>
        /// Resolve takes the requested IID by reference and writes the resulting pointer through
        /// result. The other getters fill caller variables the same way.
        /// </summary>
        [PreserveSig()]
        unsafe int Resolve(ref Guid riid, IntPtr* result);

        [PreserveSig()]
        int Bind(IntPtr source, IntPtr target);

        [PreserveSig()]
        unsafe int GetCode(int* code);

        [PreserveSig()]
        unsafe int GetId(uint* id);

        [PreserveSig()]
        unsafe int GetRange(int* first, int* last);

        [PreserveSig()]
        unsafe int ReadBuffer(IntPtr buffer, uint size, uint* read);

        [PreserveSig()]
        unsafe int GetSize(uint* size);
    }

    [ComImport]
    [Guid("00000002-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IMemoryAllocator {
        /// <summary>
        /// These methods return values directly rather than an HRESULT. The int size caps one
        /// request at int.MaxValue bytes, and the returned blocks are native memory that the
        /// garbage collector does not track.
        /// </summary>
        [PreserveSig()]
        IntPtr Allocate(int size);

        [PreserveSig()]
        IntPtr Reallocate(IntPtr block, int size);

        [PreserveSig()]
        void Free(IntPtr block);

        [PreserveSig()]
        int GetBlockSize(IntPtr block);

        [PreserveSig()]
        int DidAllocate(IntPtr block);

        [PreserveSig()]
        void Compact();
    }

    [ComImport]
    [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IServiceLocator {
        /// <summary>
        /// result is ref IntPtr, so the callee's pointer lands in the caller's variable. Under COM
        /// rules, a returned interface pointer carries a reference that the caller releases.
        /// </summary>
        [PreserveSig()]
        int Lookup(ref Guid service, ref Guid riid, ref IntPtr result);
    }

    [ComImport]
    [Guid("000214E8-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IItemInserter {
        /// <summary>
        /// MarshalAs Interface sends source as a pointer to the IInsertSource interface itself.
        /// </summary>
        [PreserveSig()]
        int Insert(IntPtr folder, [MarshalAs(UnmanagedType.Interface)] IInsertSource source, IntPtr key);
    }

    [ComImport]
    [Guid("10339516-2894-11d2-9039-00C04F8EEB3E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IStreamReader {
        /// <summary>
        /// Attach, Fetch and Read repeat IDocumentReader's signatures rather than inheriting them,
        /// because a ComImport interface's vtable holds only the methods it declares. These three
        /// take the first slots, and Skip, Seek and Reset follow.
        /// </summary>
        [PreserveSig()]
        int Attach(INativeSurface surface);

        [PreserveSig()]
        int Fetch(INativeSurface surface, uint code);

        [PreserveSig()]
        int Read(INativeSurface surface, IntPtr data);

        [PreserveSig()]
        int Skip(INativeSurface surface, uint count);

        [PreserveSig()]
        int Seek(INativeSurface surface, IntPtr position, int flags);

        [PreserveSig()]
        int Reset(IntPtr result);
    }

    // Classes & Enumerations --------------------------------------------------------------------------------
    internal enum DisplayFlags : int {
        /// <summary>
        /// Each member is a single bit, so members combine without overlap, e.g. Alpha | Gamma is
        /// 5.
        /// </summary>
        Alpha = 1,
        Beta = 2,
        Gamma = 4,
        Delta = 8,
    }

    internal enum ToggleState : int {
        Unset = 0,
        Set = 1,
    }

    [Flags]
    internal enum AccessFlags : int {
        /// <summary>
        /// Flag3 and Flag12 are not single bits: 3 is 1|2 and 12 is 4|8. So (value &amp; Flag3) !=
        /// 0 is true when either the 1 bit or the 2 bit is set.
        /// </summary>
        Flag1 = 1,
        Flag3 = 3,
        Flag4 = 4,
        Flag12 = 12,
        Flag16 = 16,
        Flag32 = 32,
        Flag64 = 64,
        Flag128 = 128,
        Flag256 = 256,
        Flag512 = 512,
        Flag1024 = 1024,
        Flag16384 = 16384,
        Flag32768 = 32768,
        Flag1048576 = 1048576,
        Flag2097152 = 2097152,
        Flag8388608 = 8388608,
        Flag16777216 = 16777216,
        Flag33554432 = 33554432,
        Flag67108864 = 67108864,
    }

    /// <summary>
    /// Values 1 to 6 run in sequence except for 4. Extended and Hidden are single bits above
    /// Maximum (255), outside the low byte, e.g. Start | Hidden is 8193.
    /// </summary>
    internal enum PlaybackState : int {
        None = 0,
        Start = 1,
        Pause = 2,
        Stop = 3,
        Resume = 5,
        Cancel = 6,
        Maximum = 255,
        Extended = 4096,
        Hidden = 8192,
    }

    [Flags]
    internal enum ValidationFlags : int {
        /// <summary>
        /// The bits combine freely, e.g. Large | Narrow is 1040. Listing the members out of numeric
        /// order does not change their values.
        /// </summary>
        Large = 1024,
        Wide = 2048,
        Compact = 256,
        Narrow = 16,
    }

    internal enum Priority : int {
        Low = 0,
        Normal = 1,
        High = 2,
    }

    // internal structs --------------------------------------------------------------------------------
    internal struct NativeFindData {
        /// <summary>
        /// The string fields make this struct non-blittable, so interop converts it rather than
        /// passing it as-is. The IntPtr fields are 4 or 8 bytes depending on process bitness.
        /// </summary>
        internal uint Attributes;
        internal NativeFileTime CreationTime;
        internal IntPtr SizeHigh;
        internal IntPtr SizeLow;
        internal string FileName;
        internal string AlternateFileName;
        internal int Reserved;
        internal uint Index;
        internal IntPtr Handle;
    }

    /// <summary>
    /// Eight shorts in sequence make a 16-byte block with no padding.
    /// </summary>
    internal struct ShortBlock {
        internal short Value0;
        internal short Value1;
        internal short Value2;
        internal short Value3;
        internal short Value4;
        internal short Value5;
        internal short Value6;
        internal short Value7;
    }

    internal struct ColumnDescriptor {
        internal ShellColumnFormat Format;
        internal int Width;
        internal ColumnPropertyKey Property;
    }

    internal struct IntRange {
        internal int Min;
        internal int Max;
    }

    /// <summary>
    /// On 64-bit the fields sit at offsets 0, 8, 16, 24 and 32, with 4 padding bytes after Flags,
    /// for 40 bytes. On 32-bit the struct is 20 bytes.
    /// </summary>
    internal struct BufferLayout {
        internal IntPtr Origin;
        internal IntPtr Extent;
        internal IntPtr Stride;
        internal uint Flags;
        internal IntPtr Reserved;
    }

    internal struct RectInt {
        internal int Left;
        internal int Top;
        internal int Right;
        internal int Bottom;
    }

    /// <summary>
    /// On 64-bit, Token starts at 16 and Count at 24, then 4 padding bytes put Offset at 32, for 40
    /// bytes. On 32-bit the struct is 28 bytes.
    /// </summary>
    internal struct FileStatus {
        internal uint Mode;
        internal uint Flags;
        internal uint Length;
        internal uint Checksum;
        internal IntPtr Token;
        internal uint Count;
        internal IntPtr Offset;
    }

    /// <summary>
    /// Pack = 1 removes padding, so the size is 8 plus three pointer sizes: 32 bytes on 64-bit and
    /// 20 on 32-bit. The IntPtr fields start at offset 8 in both cases.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
      internal struct PackedHeader {
        internal int Version;
        internal int Size;
        internal IntPtr Offset;
        internal IntPtr Length;
        internal IntPtr Extra;
      }

    /// <summary>
    /// Low comes first, so on little-endian machines the pair overlays a 64-bit value's low and
    /// high halves in that order.
    /// </summary>
    internal struct UIntPair {
        internal uint Low;
        internal uint High;
    }

    /// <summary>
    /// On 64-bit, 4 padding bytes after Code align Base at offset 8, giving 24 bytes. On 32-bit the
    /// struct is 12 bytes.
    /// </summary>
    internal struct SegmentDescriptor {
        internal int Code;
        internal IntPtr Base;
        internal IntPtr Limit;
    }
}
