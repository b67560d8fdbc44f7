/*
 * Declares the part of Outlook's COM MAPIFolder interface read here: EntryID, Name and FolderPath.
 * The parser compares EntryID strings to tell which default folder a mail sits in. The gap methods
 * pin each property to its real vtable slot, so the order must not change.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("00063006-0000-0000-C000-000000000046")]
    [ComImport]
    public interface MAPIFolder
    {
        [SpecialName]
        void _VtblGap1_8();

        [DispId(61470)]
        string EntryID { [DispId(61470)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [SpecialName]
        void _VtblGap2_2();

        [DispId(12289)]
        string Name { [DispId(12289)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(12289)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [SpecialName]
        void _VtblGap3_19();

        [DispId(64120)]
        string FolderPath { [DispId(64120)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
