/*
 * Extracts SMTP addresses from an Outlook MailItem's sender or recipients, with flags for
 * expanding and adding address lists that both default to true.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using cyroRel.Plugins.ArchiveSuggestion.Sys;

namespace cyroRel.Plugins.WPF.ArchiveSuggestion.Sys;

public interface IMailItemUtilities
{
    IEnumerable<SmtpAddress> GetSenderSmtpAddresses(MailItem mail, bool expandAddressLists = true, bool addAddressLists = true);
    IEnumerable<SmtpAddress> GetRecipientSmtpAddresses(MailItem mailItem, bool expandAddressLists = true, bool addAddressLists = true);
}
