/*
 * Turns the sender and recipients of an Outlook mail item into SmtpAddress values, each tagged
 * From, To, CC or BCC. Both public methods are iterators, so no COM call runs until a caller
 * enumerates them, and any exception raised then surfaces during enumeration. Both rely on the
 * private getSmtpAddresses, which reads an address entry according to its user type. For Exchange
 * distribution lists it can yield the list itself and also recurse into the list's members.
 * Resolution problems are mostly logged rather than thrown, and usually still yield an entry, so
 * results may lack an email address.
 */
using System;
using System.Collections.Generic;

using Microsoft.Office.Interop.Outlook;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
{
    public class MailItemUtilities : IMailItemUtilities
    {
        /// <summary>
        /// Shared static logger; most resolution problems are written here and do not stop
        /// enumeration.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("cyroRel.Plugins.ArchiveSuggestion.Sys.MailItemUtilities");
        public IEnumerable<SmtpAddress> GetSenderSmtpAddresses(MailItem mail, bool expandAddressLists = true, bool addAddressLists = true)
        {
            // A null mail or a null sender yields an empty sequence instead of throwing.
            if (mail == null) yield break;

            var sender = mail?.Sender;
            if (sender == null) yield break;
            var senderEntryType = sender.AddressEntryUserType;

            // These four entry types go through getSmtpAddresses with From as the fallback type; a
            // distribution-list sender may expand into several entries.
            if (senderEntryType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry ||
                senderEntryType == OlAddressEntryUserType.olExchangeUserAddressEntry ||
                senderEntryType == OlAddressEntryUserType.olExchangeDistributionListAddressEntry ||
                senderEntryType == OlAddressEntryUserType.olSmtpAddressEntry)
            {
                var resolvedSenders = getSmtpAddresses(sender, fallbackType: AddressType.From, expandAddressLists: expandAddressLists, addAddressLists: addAddressLists);
                foreach (var resolvedSender in resolvedSenders)
                    yield return resolvedSender;
            }
            else
            {
                // Any other sender type yields exactly one From entry, named after SenderName,
                // even when no address can be found.
                var smtpAddress = new SmtpAddress
                {
                    Type = AddressType.From,
                    Name = mail.SenderName
                };
                try
                {
                    // Reads PR_SMTP_ADDRESS through the MAPI property accessor; a non-string
                    // result becomes null, and an exception is logged and leaves the address
                    // unset.
                    smtpAddress.EmailAddress = sender.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E") as string;
                }
                catch (Exception ex)
                {
                    log.Error("Unable to extract PR_SMTP_ADDRESS=http://schemas.microsoft.com/mapi/proptag/0x39FE001E", ex);
                }
                // An Exchange-type SenderEmailAddress is not an SMTP address, so it is used as a
                // fallback only for other sender email types.
                if (!smtpAddress.HasEmailAddress && mail.SenderEmailType != "EX")
                {
                    smtpAddress.EmailAddress = mail.SenderEmailAddress;
                }
                if (!smtpAddress.HasEmailAddress)
                    log.Warn($"Found no SMTP address for {mail.SenderName} and type {senderEntryType}.");
                yield return smtpAddress;
            }
        }

        public IEnumerable<SmtpAddress> GetRecipientSmtpAddresses(MailItem mailItem, bool expandAddressLists = true, bool addAddressLists = true)
        {
            // Recipients are resolved in collection order, and one recipient can yield several
            // entries when a distribution list is expanded.
            foreach (Recipient recip in mailItem.Recipients)
            {
                // The raw int Type is cast to the enum, and From is the fallback when it does not
                // map. Example: a CC recipient yields entries typed CC, and the members of a CC
                // list inherit CC.
                var resolvedRecips = getSmtpAddresses(recip.AddressEntry, (OlMailRecipientType)recip.Type, AddressType.From, expandAddressLists: expandAddressLists, addAddressLists: addAddressLists);
                foreach (var resolvedRecip in resolvedRecips)
                {
                    // Entries with no value at all are dropped with a warning; entries that only
                    // lack an email address are still yielded.
                    if(!resolvedRecip.HasValue)
                    {
                        log.Warn($"Recipient {recip.AddressEntry} has no values.");
                        continue;
                    }
                    if (!resolvedRecip.HasEmailAddress)
                        log.Warn($"Recipient {resolvedRecip} has no SMTP address.");
                    yield return resolvedRecip;
                }

            }
        }

        /// <summary>
        /// As an iterator, the null check below throws only once enumeration starts, not at the
        /// call. The entry type is the parsed recipient type, else fallbackType, else
        /// default(AddressType).
        /// </summary>
        private IEnumerable<SmtpAddress> getSmtpAddresses(AddressEntry addressEntry, OlMailRecipientType? addressType = null, AddressType? fallbackType = null, bool expandAddressLists = true, bool addAddressLists = true)
        {
            if (addressEntry == null) throw new ArgumentNullException(nameof(addressEntry));
            var smtpAddress = new SmtpAddress
            {
                Type = parseOlMailRecipientType(addressType) ?? fallbackType ?? default(AddressType)
            };
            // Branches other than the distribution-list one break out to the single yield after
            // the switch, so even a failed lookup yields an entry carrying only its Type.
            switch (addressEntry.AddressEntryUserType)
            {
                case OlAddressEntryUserType.olSmtpAddressEntry:
                case OlAddressEntryUserType.olOutlookContactAddressEntry:
                    smtpAddress.Name = addressEntry.Name;
                    smtpAddress.EmailAddress = addressEntry.Address;
                    if (!smtpAddress.HasEmailAddress)
                        log.Warn($"AddressEnty for {addressEntry.Address} of type {addressEntry.AddressEntryUserType} has no address set.");
                    break;
                case OlAddressEntryUserType.olExchangeUserAddressEntry:
                case OlAddressEntryUserType.olExchangeRemoteUserAddressEntry:
                    // GetExchangeUser may return null or throw; both cases are logged, and the
                    // partial entry is still yielded after the switch.
                    ExchangeUser exUser = null;
                    try
                    {
                        exUser = addressEntry.GetExchangeUser();
                        if (exUser == null)
                        {
                            log.Error($"Could not get ExchangeUser for {addressEntry.Address} of type {addressEntry.AddressEntryUserType}");
                            break;
                        }
                        smtpAddress.Name = exUser.Name;
                        smtpAddress.EmailAddress = exUser.PrimarySmtpAddress;
                        if (!smtpAddress.HasEmailAddress)
                            log.Warn($"ExchangeUser {exUser.Name} for {addressEntry.Address} of type {addressEntry.AddressEntryUserType} has no PrimarySmtpAddress assigned.");
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Could not get SMTP address for {addressEntry.Address} of type {addressEntry.AddressEntryUserType}. User is {exUser?.Name}.", ex);
                    }
                    break;
                case OlAddressEntryUserType.olExchangeDistributionListAddressEntry:
                    ExchangeDistributionList exDistList = null;
                    try
                    {

                        // If the list cannot be fetched, the break leads to a partial entry typed
                        // like the list.
                        exDistList = addressEntry.GetExchangeDistributionList();
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Could not get ExchangeDistributionList for {addressEntry.Address} of type {addressEntry.AddressEntryUserType}.", ex);
                        break;
                    }
                    // With addAddressLists the list is yielded as its own entry before any of its
                    // members.
                    if (addAddressLists)
                    {
                        smtpAddress.Name = exDistList?.Name;
                        smtpAddress.EmailAddress = exDistList?.PrimarySmtpAddress;
                        if (!smtpAddress.HasEmailAddress)
                            log.Warn($"AddressEnty for {exDistList?.Name} of type {addressEntry.AddressEntryUserType} has no PrimarySmtpAddress assigned.");
                        yield return smtpAddress;
                    }
                    // With expansion off, enumeration ends here, so the list entry is not yielded
                    // a second time after the switch.
                    if (!expandAddressLists) yield break;
                    foreach (AddressEntry member in exDistList.Members)
                    {
                        // Members take the list's type as fallback and the same flags, so nested
                        // lists expand recursively. Example: a BCC list of two users yields the
                        // list entry, then two BCC user entries.
                        var resolvedMembers = getSmtpAddresses(member, fallbackType: smtpAddress.Type, expandAddressLists: expandAddressLists, addAddressLists: addAddressLists);
                        foreach (var resolvedMember in resolvedMembers)
                            yield return resolvedMember;
                    }
                    // Ends here so the list entry is not yielded again after the switch.
                    yield break;
                // Remaining types, such as public folders, LDAP entries or Outlook distribution
                // lists, are logged and yield an entry with only its Type.
                default:
                    log.Error($"Could not get SMTP address for {addressEntry.Address} of type {addressEntry.AddressEntryUserType}.");
                    break;
            }
            yield return smtpAddress;
        }

        /// <summary>
        /// Maps the four Outlook recipient roles to AddressType. Null input returns null, and any
        /// other value returns null with a warning, so the caller's fallback applies in both cases.
        /// </summary>
        private AddressType? parseOlMailRecipientType(OlMailRecipientType? type)
        {
            if (type == null)
                return null;
            switch (type.Value)
            {
                case OlMailRecipientType.olOriginator:
                    return AddressType.From;

                case OlMailRecipientType.olTo:
                    return AddressType.To;

                case OlMailRecipientType.olCC:
                    return AddressType.CC;

                case OlMailRecipientType.olBCC:
                    return AddressType.BCC;

            }
            log.Warn($"Unknown OlMailRecipientType: {type}.");
            return null;
        }
    }
}
