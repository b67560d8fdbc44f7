/*
 * Enumerates kinds of address entry; MailItemUtilities uses the kind to decide how an SMTP address
 * is found.
 */
namespace Microsoft.Office.Interop.Outlook {
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlAddressEntryUserType")]
	[Serializable]
	public enum OlAddressEntryUserType
	{
		olExchangeUserAddressEntry,
		olExchangeDistributionListAddressEntry,
		olExchangePublicFolderAddressEntry,
		olExchangeAgentAddressEntry,
		olExchangeOrganizationAddressEntry,
		olExchangeRemoteUserAddressEntry,
		/// <summary>
		/// The first six members take 0 to 5 by position; from here the values are 10, 11, 20, 30
		/// and 40.
		/// </summary>
		olOutlookContactAddressEntry = 10,
		olOutlookDistributionListAddressEntry,
		olLdapAddressEntry = 20,
		olSmtpAddressEntry = 30,
		olOtherAddressEntry = 40
	}
}
