/*
 * Turns an Outlook mail item into a flat dictionary of named source properties. tryParseMailItem
 * casts the object to MailItem and, when that works, fills the caller's dictionary with parent
 * folder facts, the sender, recipients grouped by type, subject, body, attachment count, a
 * shortened conversation index and received time, then returns true. Sender and recipient
 * addresses come from MailItemUtilities, whose lazy iterators resolve each kind of Outlook address
 * entry into SmtpAddress values and can expand Exchange distribution lists recursively. Keys are
 * added with Add, so the dictionary passed in must not already hold any of them.
 */
using Microsoft.Office.Interop.Outlook;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.InteropServices;
using cyroRel.API.Plugins;
using Application = Microsoft.Office.Interop.Outlook.Application;

using Folder = Microsoft.Office.Interop.Outlook.Folder;
using cyroRel.Common;
using cyroRel.Plugins.ArchiveSuggestion.Sys;
using cyroRel.Utils;

namespace cyroRel.Plugins.WPF.ArchiveSuggestion.Sys
{
    /// <summary>
    /// Holds no state besides one MailItemUtilities instance, so one object can parse many items as
    /// long as each call gets a dictionary without the keys it adds.
    /// </summary>
    [ArchiveSuggestionWpf(typeof(FileParserBridge))]
    public class FileParserBridgeWpf : IArchiveSuggestionWpf, IFileParserBridgeWpf
    { 
        private readonly IMailItemUtilities _mailItemUtilities = new MailItemUtilities();

        public FileParserBridgeWpf()
        {
        }

        /// <summary>
        /// Any object that is not a MailItem, null included, makes the as-cast give null, so the
        /// method returns false and leaves the dictionary untouched.
        /// </summary>
        public bool tryParseMailItem(IDictionary<string, object> sourceProperties, object mailItem)
        {
            return parseMailItem(sourceProperties, mailItem as MailItem);
        }

        private bool parseMailItem(IDictionary<string, object> sourceProperties, MailItem mailItem)
        {
            if (mailItem == null)
                return false;

            log.Debug("Source is a MailItem");
            
            // Folder facts go in first; a parent that is not a Folder is skipped, and the result
            // is ignored because parseParentFolder swallows its own failures.
            parseParentFolder(sourceProperties, mailItem, mailItem.Parent as Folder);
            
            log.Debug("Parse Parent Folder finished");

            // Only the first sender entry that has an email address is used; with
            // expandAddressLists false a distribution-list sender gives just the list itself. When
            // no entry qualifies, sender is null and both keys are still added with null values.
            var sender = _mailItemUtilities.GetSenderSmtpAddresses(mailItem, expandAddressLists: false, addAddressLists: true).Where(a => a.HasEmailAddress).FirstOrDefault();
            sourceProperties.Add(CommonSourceProperties._Mail.SenderName, sender?.Name);
            sourceProperties.Add(CommonSourceProperties._Mail.SenderEmailAddress, sender?.EmailAddress);
            
            log.Debug("Added sender");
            
            // Recipient entries without an email address are dropped here, and Distinct relies on
            // SmtpAddress's own equality to remove repeats before the grouping by type below.
            var recips = _mailItemUtilities.GetRecipientSmtpAddresses(mailItem, expandAddressLists: false, addAddressLists: true).Where(a => a.HasEmailAddress).Distinct().ToArray();
            
            // Addresses of one type are joined with semicolons, e.g. To entries A and B give
            // "A;B"; a type with no entries gives an empty string, not null.
            sourceProperties.Add(CommonSourceProperties._Mail.RecipientEmailAddress, string.Join(";", recips.Where(a => a.Type == AddressType.To).Select(a => a.EmailAddress)));
            sourceProperties.Add(CommonSourceProperties._Mail.CC, string.Join(";", recips.Where(a => a.Type == AddressType.CC).Select(a => a.EmailAddress)));
            sourceProperties.Add(CommonSourceProperties._Mail.BCC, string.Join(";", recips.Where(a => a.Type == AddressType.BCC).Select(a => a.EmailAddress)));

            log.Debug("Added recipients");
            
            sourceProperties.Add(CommonSourceProperties._Mail.Subject, mailItem.Subject);
            sourceProperties.Add(CommonSourceProperties._Mail.Body, mailItem.Body);
            // The count is stored as text, while ReceivedTime below is stored as the DateTime
            // value itself.
            sourceProperties.Add(CommonSourceProperties._Mail.AttachmentCount, mailItem.Attachments.Count.ToString());
            // A ConversationIndex shorter than 44 characters, or none, is stored as null.
            sourceProperties.Add(CommonSourceProperties._Mail.ConversationIndex, calculateConversationIndex(mailItem));
            sourceProperties.Add(CommonSourceProperties._Mail.ReceivedTime, mailItem.ReceivedTime);

            // The summary formats every value, body included, so it is built only when Debug
            // logging is on.
            if (log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
            {
                var message = $"Extracted {sourceProperties.Count} fields";
                var newLine = Environment.NewLine + "\t";
                if (sourceProperties.Any())
                {
                    message += ":" + newLine + sourceProperties.Select(a => a.Key + ": " + a.Value.FormatValue()).JoinNotNull(newLine);
                }
                else
                {
                    message += ".";
                }
                log.Debug(message);
            }

            // Reaching here means every key above was added; an exception from Outlook or from a
            // duplicate key leaves the method instead of turning into false.
            return true;
        }

        /// <summary>
        /// Adds name, path and EntryID of the folder, then flags for each default folder the parent
        /// matches by EntryID. A flag is only ever added with the value "1", so a missing key means
        /// no match.
        /// </summary>
        private bool parseParentFolder(IDictionary<string, object> sourceProperties, MailItem mailItem, Folder parentFolder)
        {
            if (parentFolder == null)
                return false;

            // The outer catch discards any failure, so keys added before it stay in the dictionary
            // and the method still returns true.
            try
            {
               
                sourceProperties.Add("Mail.FolderName", parentFolder.Name);
                sourceProperties.Add("Mail.FolderPath", parentFolder.FolderPath);
                sourceProperties.Add("Mail.FolderEntryID", parentFolder.EntryID);

                if (mailItem?.Session != null)
                {
                    try
                    {
                        // EntryIDs are compared as strings; if GetDefaultFolder throws for Sent
                        // Items, the catch also skips the Inbox check, so that flag can be missing
                        // too.
                        if (parentFolder.EntryID == mailItem.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).EntryID)
                            sourceProperties.Add("Mail.IsFolderSentMail", "1");

                        if (parentFolder.EntryID == mailItem.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).EntryID)
                            sourceProperties.Add("Mail.IsFolderInboxMail", "1");
                    }
                    catch
                    {
                    }

                    // Sent Items and Inbox are not excluded here, so a match on them also gets the
                    // IsDefaultFolder key built from the enum name. Each remaining folder type
                    // costs one GetDefaultFolder call on the session.
                    var folderTypes = Enum.GetValues(typeof(OlDefaultFolders)).Cast<OlDefaultFolders>()
                            .Where(df => df != OlDefaultFolders.olFolderSuggestedContacts && // Stops crash of Outlook 12
                            df != OlDefaultFolders.olFolderServerFailures &&
                            df != OlDefaultFolders.olFolderManagedEmail &&
                            df != OlDefaultFolders.olPublicFoldersAllPublicFolders); // Evaluating FolderPublicFolders immediately creates public folders, if none are there
                    foreach (var type in folderTypes)
                    {
                        // A failure on one folder type is caught per iteration, so the loop moves
                        // on to the next type.
                        try
                        {
                            log.Debug("type={Type} start", type);
                            MAPIFolder folder = mailItem.Session.GetDefaultFolder(type);

                            if (folder != null && parentFolder.EntryID == folder.EntryID)
                                sourceProperties.Add(CommonSourceProperties._Mail.IsDefaultFolder($"{type}"), "1");

                            log.Debug("type={Type} finished", type);
                        }
                        catch
                        {
                            /*outlook throws a COMException if the folder doesn't exists (info only)*/
                        }
                    }
                }
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Keeps the first 44 hex characters of ConversationIndex and re-encodes them as Base64.
        /// Example: 44 hex characters become 22 bytes, whose Base64 form is 32 characters ending in
        /// "==". A non-hex character in that prefix makes Convert.ToByte throw, and the exception
        /// leaves parseMailItem.
        /// </summary>
        private string calculateConversationIndex(MailItem mailItem)
        {
            var conversationIndex = mailItem.ConversationIndex;
            if (conversationIndex == null || conversationIndex.Length < 44)
                return null;

            var hex = conversationIndex.Substring(0, 44); // Looks like first 22 bytes are always unchanged. Don't know about exact MS logic

            var bytes = new byte[hex.Length / 2];
            // Each byte comes from the two hex digits at offset index*2, e.g. "0A" at positions 0
            // and 1 becomes 10 in bytes[0].
            for (int index = 0; index < bytes.Length; ++index)
                bytes[index] = Convert.ToByte(hex.Substring(index * 2, 2), 16);
            
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Static, so all instances share one logger, whose context is FileParserBridge rather than
        /// this class.
        /// </summary>
        private static readonly ILogger log = Serilog.Log.ForContext<FileParserBridge>();
    }

    /// <summary>
    /// Both public methods are iterators, so no Outlook call happens until the result is
    /// enumerated, and each new enumeration repeats the COM calls.
    /// </summary>
    public class MailItemUtilities : IMailItemUtilities
    {
        private static readonly ILogger log = Serilog.Log.ForContext<MailItemUtilities>();

        /// <summary>
        /// A null mail or one without a Sender yields nothing. Exchange and SMTP sender types go
        /// through getSmtpAddresses with no recipient type, so their Type falls back to From; other
        /// types produce exactly one From entry read from the mail itself.
        /// </summary>
        public IEnumerable<SmtpAddress> GetSenderSmtpAddresses(MailItem mail, bool expandAddressLists = true, bool addAddressLists = true)
        {
            if (mail == null)
                yield break;

            var sender = mail?.Sender;
            if (sender == null)
                yield break;

            var addrType = sender.AddressEntryUserType;
            if (addrType == OlAddressEntryUserType.olExchangeUserAddressEntry
                || addrType == OlAddressEntryUserType.olExchangeDistributionListAddressEntry
                || addrType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry
                || addrType == OlAddressEntryUserType.olSmtpAddressEntry)
            {
                var senderSmtpAddrs = getSmtpAddresses(sender, addressType: null, fallbackType: AddressType.From, expandAddressLists: expandAddressLists, addAddressLists: addAddressLists);
                foreach (var senderSmtpAddr in senderSmtpAddrs)
                {
                    yield return senderSmtpAddr;
                }
                yield break;
            }

            var smtpAddr = new SmtpAddress
            {
                Type = AddressType.From,
                Name = mail.SenderName
            };

            // Reading the SMTP address property can fail; the error is logged and the sender falls
            // through to the checks below.
            try
            {
                // http://stackoverflow.com/questions/9201964/smtpaddress-failing-for-one-account-but-not-another 
                smtpAddr.EmailAddress = sender.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E") as string;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Unable to extract PR_SMTP_ADDRESS={SmtpAddress}", "http://schemas.microsoft.com/mapi/proptag/0x39FE001E");
            }

            if (!smtpAddr.HasEmailAddress)
            {
                // SenderEmailAddress is taken only for non-Exchange senders; an Exchange sender
                // without the property ends up with no email address and only the warning below.
                if (mail.SenderEmailType != "EX") // EX = Exchange
                    smtpAddr.EmailAddress = mail.SenderEmailAddress;
            }

            if (!smtpAddr.HasEmailAddress)
            {
                log.Warning("Found no SMTP address for {SenderName} and type {AddressType}.", mail.SenderName, addrType);
            }
           
            // The entry is yielded even without an email address; parseMailItem filters such
            // entries out.
            yield return smtpAddr;
        }

        /// <summary>
        /// Expects a non-null mailItem, since Recipients is read without a check. recip.Type is an
        /// int cast to OlMailRecipientType, and an unmapped value falls back to From. A recipient
        /// whose AddressEntry is null makes getSmtpAddresses throw ArgumentNullException, ending
        /// the whole enumeration.
        /// </summary>
        public IEnumerable<SmtpAddress> GetRecipientSmtpAddresses(MailItem mailItem, bool expandAddressLists = true, bool addAddressLists = true)
        {
            foreach (Recipient recip in mailItem.Recipients)
            {
                var smtpAddrs = getSmtpAddresses(recip.AddressEntry, (OlMailRecipientType) recip.Type, fallbackType: AddressType.From, expandAddressLists: expandAddressLists, addAddressLists: addAddressLists);
                foreach (var smtpAddr in smtpAddrs)
                {
                    // Entries with nothing set are skipped; entries with a name but no email are
                    // still yielded after a warning.
                    if (!smtpAddr.HasValue)
                    {
                        log.Warning("Recipient {Address} has no values.", recip.AddressEntry);
                        continue;
                    }

                    if (!smtpAddr.HasEmailAddress)
                    {
                        log.Warning("Recipient {Recipient} has no SMTP address.", smtpAddr);
                    }

                    yield return smtpAddr;
                }
            }
        }

        /// <summary>
        /// Builds one SmtpAddress from the entry, or several for a distribution list. Being an
        /// iterator, the ArgumentNullException below surfaces on the first MoveNext, not at the
        /// call. Type comes from the recipient type when it maps, else from fallbackType, else from
        /// AddressType's default value.
        /// </summary>
        private IEnumerable<SmtpAddress> getSmtpAddresses(AddressEntry addressEntry, OlMailRecipientType? addressType, AddressType? fallbackType, bool expandAddressLists, bool addAddressLists)
        {
            if (addressEntry == null)
                throw new ArgumentNullException(nameof(addressEntry));
            
            var value = new SmtpAddress
            {
                Type = parseOlMailRecipientType(addressType) ?? fallbackType.GetValueOrDefault(),
            };
            switch (addressEntry.AddressEntryUserType)
            {
                case OlAddressEntryUserType.olExchangeUserAddressEntry:
                case OlAddressEntryUserType.olExchangeRemoteUserAddressEntry:
                    ExchangeUser exchangeUser = null;

                    try
                    {
                        exchangeUser = addressEntry.GetExchangeUser();
                        // Breaking out leaves value with only its Type set; it is still yielded
                        // after the switch, and the recipient path drops it when HasValue reports
                        // it empty.
                        if (exchangeUser == null)
                        {
                            log.Error("Could not get ExchangeUser for {Address} of type {AddressType}", addressEntry.Address, addressEntry.AddressEntryUserType);
                            break;
                        }

                        value.Name = exchangeUser.Name; // not as reliable as addressEntry.Name
                        value.EmailAddress = exchangeUser.PrimarySmtpAddress;
                        if (!value.HasEmailAddress)
                        {
                            log.Warning("ExchangeUser {UserName} for {Address} of type {AddressType} has no PrimarySmtpAddress assigned.", exchangeUser.Name, addressEntry.Address, addressEntry.AddressEntryUserType);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex, "Could not get SMTP address for {Address} of type {AddressType}. User is {UserName}.", addressEntry.Address, addressEntry.AddressEntryUserType, exchangeUser?.Name);
                    }
                    break;

                case OlAddressEntryUserType.olExchangeDistributionListAddressEntry:
                    ExchangeDistributionList distList = null;

                    try
                    {
                        distList = addressEntry.GetExchangeDistributionList();
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex, "Could not get ExchangeDistributionList for {Address} of type {AddressType}.", addressEntry.Address, addressEntry.AddressEntryUserType);
                        // A failed lookup breaks to the final yield, which returns an entry
                        // carrying only its Type.
                        break;
                    }

                    // If address that should be added
                    if (addAddressLists)
                    {
                        // The list itself is yielded once here; with both flags false a list
                        // yields nothing, because the yield break below skips the final yield.
                        value.Name = distList?.Name;
                        value.EmailAddress = distList?.PrimarySmtpAddress;
                        if (!value.HasEmailAddress)
                        {
                            log.Warning("AddressEnty for {Name} of type {AddressType} has no PrimarySmtpAddress assigned.", distList?.Name, addressEntry.AddressEntryUserType);
                        }

                        yield return value;
                    }

                    // If members should be expanded 
                    if (!expandAddressLists)
                        yield break; 
                    // Members are resolved recursively with no recipient type, so each inherits
                    // the list's Type, e.g. members of a CC list come out as CC; nested lists
                    // expand the same way.
                    foreach (AddressEntry member in distList.Members)
                    {
                        var smtpAddrs = getSmtpAddresses(member, addressType: null, fallbackType: value.Type, expandAddressLists: expandAddressLists, addAddressLists: addAddressLists);
                        foreach (var smtpAddr in smtpAddrs)
                        {
                            yield return smtpAddr;
                        }
                    }
                    // Ends here so the list entry is not yielded a second time by the final yield.
                    yield break; 

                case OlAddressEntryUserType.olOutlookContactAddressEntry:
                case OlAddressEntryUserType.olSmtpAddressEntry:
                    // Contact and plain SMTP entries take name and address straight from the entry
                    // without further lookup.
                    value.Name = addressEntry.Name;
                    value.EmailAddress = addressEntry.Address;
                    if (!value.HasEmailAddress)
                    {
                        log.Warning("AddressEnty for {Address} of type {AddressType} has no address set.", addressEntry.Address, addressEntry.AddressEntryUserType);
                    }
                    break;

                // Unknown entry types still reach the final yield with only Type set.
                default: 
                    log.Error("Could not get SMTP address for {Address} of type {AddressType}.", addressEntry.Address, addressEntry.AddressEntryUserType);
                    break;
            }

            yield return value;
        }

        /// <summary>
        /// Maps Outlook recipient types onto AddressType; null or an unmapped value gives null,
        /// which getSmtpAddresses replaces with its fallback type.
        /// </summary>
        private AddressType? parseOlMailRecipientType(OlMailRecipientType? type)
        {
            if (type == null)
                return null;

            switch (type)
            {
                case OlMailRecipientType.olOriginator:
                    return AddressType.From;
                case OlMailRecipientType.olTo:
                    return AddressType.To;
                case OlMailRecipientType.olCC:
                    return AddressType.CC;
                case OlMailRecipientType.olBCC:
                    return AddressType.BCC;
                default:
                    log.Warning("Unknown OlMailRecipientType: {Type}.", type);
                    break;
            }

            return null;
        }
    }
}
