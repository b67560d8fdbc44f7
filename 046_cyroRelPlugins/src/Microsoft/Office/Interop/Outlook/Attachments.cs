using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// The Guid and DispIds must match the client's type library. DefaultMember "Item" maps the COM
    /// default indexer. Only the members declared here are callable.
    /// </summary>
    // [DefaultMember("Item")] — the compiler emits it for the Item indexer below
    [TypeIdentifier]
    [ComImport]
    [Guid("0006303C-0000-0000-C000-000000000046")]
    public interface Attachments : IEnumerable
    {
        [DispId(80)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(80)] get; }

        // 003 FileInfoVisualBuilder: the default member Item (1-based index), as in the other Outlook collections (Count 80, Item 81)
        [DispId(81)]
        Attachment this[[In][MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(81)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Optional parameters are VARIANTs; Type.Missing can be passed to omit them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(101)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Attachment Add([In][MarshalAs(UnmanagedType.Struct)] object Source, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Type, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Position, [In][Optional][MarshalAs(UnmanagedType.Struct)] object DisplayName);
    }
}
