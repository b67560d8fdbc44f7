/*
 * Outlook address entry kinds. The first six count from 0 to 5, and the others have explicit
 * values.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlAddressEntryUserType")]
    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry,
        olExchangeDistributionListAddressEntry,
        olExchangePublicFolderAddressEntry,
        olExchangeAgentAddressEntry,
        olExchangeOrganizationAddressEntry,
        olExchangeRemoteUserAddressEntry,
        /// <summary>
        /// Jumps to 10, so olOutlookDistributionListAddressEntry is 11.
        /// </summary>
        olOutlookContactAddressEntry = 10,
        olOutlookDistributionListAddressEntry,
        olLdapAddressEntry = 20,
        olSmtpAddressEntry = 30,
        olOtherAddressEntry = 40
    }
}
