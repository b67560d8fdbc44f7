/*
 * Resolves a mail item's sender and recipients into SmtpAddress values by the user type of each
 * address entry. Both public methods are lazy iterators that feed into getSmtpAddresses, which
 * reads the Exchange user, the Exchange distribution list or the entry's own fields, and recurses
 * into list members when asked. parseOlMailRecipientType maps recipient kinds to AddressType, and
 * a fallback type covers the rest.
 */
namespace cyroRel.Plugins.WPF.ArchiveSuggestion.Sys
{
	using cyroRel.Plugins.ArchiveSuggestion.Sys;
	using log4net;
	using Microsoft.Office.Interop.Outlook;
	using System;
	using System.Collections.Generic;

	public class MailItemUtilities : IMailItemUtilities
	{
		/// <summary>A log4net Logger .</summary>
		private static readonly ILog log = LogManager.GetLogger("cyroRel.Plugins.ArchiveSuggestion.Sys.MailItemUtilities");

		/// <summary>
		/// Yields nothing for a null mail or sender. Exchange user, list, remote user and SMTP
		/// senders go through getSmtpAddresses; any other type yields one From address built here,
		/// even without an email.
		/// </summary>
		public IEnumerable<SmtpAddress> GetSenderSmtpAddresses(MailItem mail, bool expandAddressLists = true, bool addAddressLists = true)
		{
			if (mail == null)
			{
				yield break;
			}

			var addressEntry = mail?.Sender;
			if(addressEntry != null)
			{
				var a = addressEntry.AddressEntryUserType;

				// olExchangeUserAddressEntry = 0,
				// olExchangeDistributionListAddressEntry = 1,
				// olExchangeRemoteUserAddressEntry = 5
				if (a == OlAddressEntryUserType.olExchangeUserAddressEntry || a == OlAddressEntryUserType.olExchangeDistributionListAddressEntry || a == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry || a == OlAddressEntryUserType.olSmtpAddressEntry)
				{
					foreach (var addr in getSmtpAddresses(addressEntry, null, AddressType.From, expandAddressLists, addAddressLists))
					{
						yield return addr;
					}
				}
				else
				{
					var senderSmtpAddress = new SmtpAddress()
					{
						Type = AddressType.From,
						Name = mail.SenderName
					};

					try
					{
						// A failed property read is logged and leaves EmailAddress unset, so the
						// fallback below can run.
						senderSmtpAddress.EmailAddress = addressEntry.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E") as String;
					}
					catch (Exception ex)
					{
						log.Error("Unable to extract PR_SMTP_ADDRESS=http://schemas.microsoft.com/mapi/proptag/0x39FE001E", ex);
					}

					if (!senderSmtpAddress.HasEmailAddress && mail.SenderEmailType != "EX")
					{
						senderSmtpAddress.EmailAddress = mail.SenderEmailAddress;
					}

					if (!senderSmtpAddress.HasEmailAddress)
					{
						log.Warn($"Found no SMTP address for {mail.SenderName} and type {a}.");
					}

					yield return senderSmtpAddress;
				}
			}
		}

		/// <summary>
		/// Each recipient's own Type sets To, Cc or Bcc, with From only as the fallback. Entries
		/// with no values are skipped; those without an email are still yielded.
		/// </summary>
		public IEnumerable<SmtpAddress> GetRecipientSmtpAddresses(MailItem mailItem, bool expandAddressLists = true, bool addAddressLists = true)
		{
			foreach (Recipient recip in mailItem.Recipients)
			{
				foreach (var addr in getSmtpAddresses(recip.AddressEntry, (OlMailRecipientType)recip.Type, AddressType.From, expandAddressLists, addAddressLists))
				{
					if (!addr.HasValue)
					{
						log.Warn($"Recipient {recip.AddressEntry} has no values.");
						continue;
					}

					if (!addr.HasEmailAddress)
					{
						log.Warn($"Recipient {addr} has no SMTP address.");
					}

					yield return addr;
				}
			}
		}

		/// <summary>
		/// As an iterator, it throws for a null entry only once enumeration starts. Type comes from
		/// addressType, else fallbackType, else the enum default. Unless a call throws outside a
		/// try, each branch but a successful list lookup ends at the final yield.
		/// </summary>
		private IEnumerable<SmtpAddress> getSmtpAddresses(AddressEntry addressEntry, OlMailRecipientType? addressType, AddressType? fallbackType, bool expandAddressLists, bool addAddressLists)
		{
			if (addressEntry == null)
			{
				throw new ArgumentNullException(nameof(addressEntry));
			}

			var addr = new SmtpAddress()
			{
				Type = parseOlMailRecipientType(addressType) ?? fallbackType ?? default
			};

			OlAddressEntryUserType type;
			switch (type = addressEntry.AddressEntryUserType)
			{
				case OlAddressEntryUserType.olExchangeUserAddressEntry:
				case OlAddressEntryUserType.olExchangeRemoteUserAddressEntry:
					ExchangeUser eu = null;
					try
					{
						// A null user or a caught error leaves Name and EmailAddress unset, but
						// the address is still yielded after the switch.
						eu = addressEntry.GetExchangeUser();
						if (eu == null)
						{
							log.Error($"Could not get ExchangeUser for {addressEntry.Address} of type {addressEntry.AddressEntryUserType}");
							break;
						}
						addr.Name = eu.Name;
						addr.EmailAddress = eu.PrimarySmtpAddress;

						if (!addr.HasEmailAddress)
						{
							log.Warn($"ExchangeUser {eu.Name} for {addressEntry.Address} of type {addressEntry.AddressEntryUserType} has no PrimarySmtpAddress assigned.");
						}
					}
					catch (Exception ex)
					{
						log.Error($"Could not get SMTP address for {addressEntry.Address} of type {addressEntry.AddressEntryUserType}. User is {eu?.Name}.", ex);
					}

					break;

				case OlAddressEntryUserType.olExchangeDistributionListAddressEntry:
					ExchangeDistributionList edl = null;
					try
					{
						edl = addressEntry.GetExchangeDistributionList();
					}
					catch (Exception ex)
					{
						log.Error($"Could not get ExchangeDistributionList for {addressEntry.Address} of type {addressEntry.AddressEntryUserType}.", ex);
						break;
					}

					if (addAddressLists)
					{
						addr.Name = edl?.Name;
						addr.EmailAddress = edl?.PrimarySmtpAddress;

						if (!addr.HasEmailAddress)
						{
							log.Warn($"AddressEnty for {edl?.Name} of type {addressEntry.AddressEntryUserType} has no PrimarySmtpAddress assigned.");
						}

						yield return addr;
					}

					// Members recurse with the list's Type as fallback, so members of a Cc list
					// stay Cc.
					if (expandAddressLists)
					{
						foreach (AddressEntry editr in edl.Members)
						{
							foreach (var a in getSmtpAddresses(editr, null, addr.Type, expandAddressLists, addAddressLists))
							{
								yield return a;
							}
						}
					}
					// Stops so the trailing yield does not return the list entry again.
					yield break;

				case OlAddressEntryUserType.olOutlookContactAddressEntry:
				case OlAddressEntryUserType.olSmtpAddressEntry:
					addr.Name = addressEntry.Name;
					addr.EmailAddress = addressEntry.Address;

					if (!addr.HasEmailAddress)
					{
						log.Warn($"AddressEnty for {addressEntry.Address} of type {addressEntry.AddressEntryUserType} has no address set.");
					}

					break;

				// Unhandled types, such as LDAP entries, yield an address with only Type set.
				default:
					log.Error($"Could not get SMTP address for {addressEntry.Address} of type {addressEntry.AddressEntryUserType}.");
					break;
			}

			yield return addr;
		}

		/// <summary>
		/// A null or unknown kind returns null, so the caller's fallback type applies.
		/// </summary>
		private AddressType? parseOlMailRecipientType(OlMailRecipientType? type)
		{
			if (type.HasValue)
			{
				switch (type.Value)
				{
					case OlMailRecipientType.olOriginator:
						return AddressType.From;
					case OlMailRecipientType.olTo:
						return AddressType.To;
					case OlMailRecipientType.olCC:
						return AddressType.Cc;
					case OlMailRecipientType.olBCC:
						return AddressType.Bcc;
					default:
						log.Warn($"Unknown OlMailRecipientType: {type}.");
						break;
				}
			}

			return null;
		}
	}
}
