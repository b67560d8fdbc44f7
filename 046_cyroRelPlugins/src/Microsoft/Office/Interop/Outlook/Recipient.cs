/*
 * Local COM declaration of a mail recipient, identified by GUID and reached through DispIds; it
 * exposes only the recipient's address entry and its role.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [ComImport]
    [Guid("00063045-0000-0000-C000-000000000046")]
    public interface Recipient
    {
        /// <summary>
        /// Entry that MailItemUtilities passes to getSmtpAddresses, which throws if it is null.
        /// </summary>
        [DispId(121)]
        AddressEntry AddressEntry
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(121)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(121)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// Role as a raw int; casting it to OlMailRecipientType lets values outside 0 to 3 reach
        /// the parser's warning branch.
        /// </summary>
        [DispId(3093)]
        int Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3093)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3093)]
            [param: In]
            set;
        }
    }
}
