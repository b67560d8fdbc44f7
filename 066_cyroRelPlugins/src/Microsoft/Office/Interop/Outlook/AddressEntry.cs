/*
 * Declares the part of Outlook's COM AddressEntry interface this program calls: display name and
 * address, the entry's user type, and access to its Exchange user, Exchange distribution list or
 * property accessor. Guid and ComImport bind it to the COM interface, and TypeIdentifier lets it
 * stand in for Outlook's own interop type. Calls go by vtable position, so each gap method holds
 * the place of slots not declared here.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    
    [TypeIdentifier]
    [CompilerGenerated]
    [Guid("0006304B-0000-0000-C000-000000000046")]
    [ComImport]
    public interface AddressEntry
    {
        
        /// <summary>
        /// Keeps Address on its real vtable slot; removing or reordering a gap shifts every later
        /// member onto the wrong COM method.
        /// </summary>
        [SpecialName]
        void _VtblGap1_4();
        
        [DispId(12291)]
        string Address { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12291)] [return: MarshalAs(UnmanagedType.BStr)] get;[MethodImpl(MethodImplOptions.InternalCall)] [DispId(12291)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

        
        [SpecialName]
        void _VtblGap2_6();
        
        [DispId(12289)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12289)] [return: MarshalAs(UnmanagedType.BStr)] get;[MethodImpl(MethodImplOptions.InternalCall)] [DispId(12289)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [SpecialName]
        void _VtblGap3_8();

        [DispId(64241)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ExchangeUser GetExchangeUser();

        [DispId(64242)]
        OlAddressEntryUserType AddressEntryUserType { [DispId(64242)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(64239)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ExchangeDistributionList GetExchangeDistributionList();

        [DispId(64253)]
        PropertyAccessor PropertyAccessor { [DispId(64253)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
