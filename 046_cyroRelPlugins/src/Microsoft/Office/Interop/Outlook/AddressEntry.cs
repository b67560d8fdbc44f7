/*
 * Local COM declaration of an Outlook address entry, identified by its GUID; each member is
 * reached through its DispId, so these numbers must match the type library.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [ComImport]
    [Guid("0006304B-0000-0000-C000-000000000046")]
    public interface AddressEntry
    {
        /// <summary>
        /// Raw address of the entry; for SMTP and contact entries MailItemUtilities takes it as the
        /// email address, and it appears in log messages.
        /// </summary>
        [DispId(12291)]
        string Address
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(12291)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(12291)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(12289)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(12289)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(12289)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Used for Exchange user entries; callers check for a null result as well as exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(64241)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ExchangeUser GetExchangeUser();

        /// <summary>
        /// Read-only kind of the entry; MailItemUtilities switches on it to pick how the SMTP
        /// address is found.
        /// </summary>
        [DispId(64242)]
        OlAddressEntryUserType AddressEntryUserType { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(64242)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(64239)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ExchangeDistributionList GetExchangeDistributionList();

        /// <summary>
        /// Gives access to MAPI properties by proptag string, as used for reading PR_SMTP_ADDRESS.
        /// </summary>
        [DispId(64253)]
        PropertyAccessor PropertyAccessor { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(64253)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
