/*
 * Declares lookups that turn a mail's sender or recipients into SmtpAddress sequences; the flags
 * choose whether distribution lists are expanded into members and whether the list itself is
 * reported.
 */
namespace cyroRel.Plugins.WPF.ArchiveSuggestion.Sys
{
	using cyroRel.Plugins.ArchiveSuggestion.Sys;
	using Microsoft.Office.Interop.Outlook;
	using System.Collections.Generic;
	using System.ServiceModel.Channels;

	public interface IMailItemUtilities
	{
		IEnumerable<SmtpAddress> GetSenderSmtpAddresses(MailItem mail, bool expandAddressLists = true, bool addAddressLists = true);
		IEnumerable<SmtpAddress> GetRecipientSmtpAddresses(MailItem mailItem, bool expandAddressLists = true, bool addAddressLists = true);
	}
}
