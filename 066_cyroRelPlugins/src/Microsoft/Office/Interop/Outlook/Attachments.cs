/*
 * Declares the part of Outlook's COM Attachments collection used here: Count, Add, and enumeration
 * through IEnumerable. The gap methods keep Count and Add on their real vtable slots, so members
 * must keep this order.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [CompilerGenerated]
    [DefaultMember("Item")]
    [Guid("0006303C-0000-0000-C000-000000000046")]
    [ComImport]
    public interface Attachments : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_4();

        [DispId(80)]
        int Count { [DispId(80)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [SpecialName]
        void _VtblGap2_1();

        /// <summary>
        /// Only Source is required; Type, Position and DisplayName are optional COM variants and
        /// may be left out.
        /// </summary>
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Attachment Add([In][MarshalAs(UnmanagedType.Struct)] object Source, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Type, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Position, [Optional][In][MarshalAs(UnmanagedType.Struct)] object DisplayName);
    }
}
