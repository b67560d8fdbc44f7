/*
 * Extracts properties of a mail item into a caller-supplied, string-keyed dictionary for archive
 * suggestion. tryParseMailItem casts the incoming object and passes it to parseMailItem.
 * parseMailItem first records the containing folder and its default-folder flags through
 * parseParentFolder. It then adds the sender, the To, Cc and Bcc recipients, subject, body,
 * attachment count, a thread header from calculateConversationIndex and the received time. Entries
 * are added with Add, so the dictionary should not already hold these keys.
 */
namespace cyroRel.Plugins.WPF.ArchiveSuggestion.Sys
{
	using cyroRel.API.Plugins;
	using cyroRel.Plugins.ArchiveSuggestion.Sys;
	using cyroRel.Common;
	using cyroRel.Utils;
	using log4net;
	using Microsoft.Office.Interop.Outlook;
	using Nornenia.Unify.Common;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	[ArchiveSuggestionWpfAttribute(typeof(FileParserBridge))]
	public class FileParserBridgeWpf : IArchiveSuggestionWpf, IFileParserBridgeWpf
	{
		/// <summary>A log4net Logger .</summary>
		private static readonly ILog log = LogManager.GetLogger("cyroRel.Plugins.Wpf.ArchiveSuggestion.Sys.FileParserBridge");

		private readonly IMailItemUtilities _mailItemUtilities = new MailItemUtilities();

		public FileParserBridgeWpf()
		{
		}

		public bool tryParseMailItem(IDictionary<string, object> sourceProperties, object mailItem)
		{
			// The as-cast yields null for any object that is not a MailItem, so parseMailItem
			// returns false and adds nothing.
			return parseMailItem(sourceProperties, mailItem as MailItem);
		}

		private bool parseMailItem(IDictionary<string, object> sourceProperties, MailItem mailItem)
		{
			if (mailItem == null)
			{
				return false;
			}

			log.Debug($"Source is a MailItem");

			// Folder entries come first, so they also appear first in the debug dump below.
			parseParentFolder(sourceProperties, mailItem, mailItem.Parent as Folder);

			log.Debug($"Parse Parent Folder finished");

			// Takes the first sender entry that has an email address; if none has one, both sender
			// keys are still added with null values.
			var senderSmtpAddress = _mailItemUtilities.GetSenderSmtpAddresses(mailItem, false, true).Where(a => a.HasEmailAddress).FirstOrDefault();
			sourceProperties.Add(CommonSourceProperties._Mail.SenderName, senderSmtpAddress?.Name);
			sourceProperties.Add(CommonSourceProperties._Mail.SenderEmailAddress, senderSmtpAddress?.EmailAddress);

			log.Debug($"Added sender");

			// Each recipient list is joined with semicolons, so two To addresses give "a;b", and a
			// type with no addresses gives an empty string, not null.
			var recipientSmtpAddresses = _mailItemUtilities.GetRecipientSmtpAddresses(mailItem, false, true).Where(a => a.HasEmailAddress).Distinct().ToArray();
			sourceProperties.Add(CommonSourceProperties._Mail.RecipientEmailAddress, String.Join(";", recipientSmtpAddresses.Where(a => a.Type == AddressType.To).Select(a => a.EmailAddress)));
			sourceProperties.Add(CommonSourceProperties._Mail.CC, String.Join(";", recipientSmtpAddresses.Where(a => a.Type == AddressType.Cc).Select(a => a.EmailAddress)));
			sourceProperties.Add(CommonSourceProperties._Mail.BCC, String.Join(";", recipientSmtpAddresses.Where(a => a.Type == AddressType.Bcc).Select(a => a.EmailAddress)));

			log.Debug($"Added recipients");

			sourceProperties.Add(CommonSourceProperties._Mail.Subject, mailItem.Subject);
			sourceProperties.Add(CommonSourceProperties._Mail.Body, mailItem.Body);
			sourceProperties.Add(CommonSourceProperties._Mail.AttachmentCount, mailItem.Attachments.Count.ToString());
			sourceProperties.Add(CommonSourceProperties._Mail.ConversationIndex, calculateConversationIndex(mailItem));
			sourceProperties.Add(CommonSourceProperties._Mail.ReceivedTime, mailItem.ReceivedTime);

			if (log.IsDebugEnabled)
			{
				String s = $"Extracted {sourceProperties.Count} fields";
				String newLineTabs = Environment.NewLine + "\t";
				if (sourceProperties.Any())
				{
					// Builds one log message with each entry on its own newline-and-tab-indented
					// line as "key: value".
					s += ":" + newLineTabs + sourceProperties.Select(a => a.Key + ": " + a.Value.FormatValue()).JoinNotNull(newLineTabs);
				}
				else
				{
					s += ".";
				}

				log.Debug(s);
			}

			return true;
		}

		/// <summary>
		/// Returns false only for a null folder; once it is past that check it returns true even if
		/// property reads fail partway.
		/// </summary>
		private bool parseParentFolder(IDictionary<string, object> sourceProperties, MailItem mailItem, Folder parentFolder)
		{
			if (parentFolder == null)
			{
				return false;
			}

			try
			{
				sourceProperties.Add("Mail.FolderName", parentFolder.Name);
				sourceProperties.Add("Mail.FolderPath", parentFolder.FolderPath);
				sourceProperties.Add("Mail.FolderEntryID", parentFolder.EntryID);

				// Default-folder checks need the session, so without one only the three folder
				// entries are added.
				if (mailItem != null && mailItem.Session != null)
				{
					try
					{
						// Flags are written only on a match, so a missing key means "not that
						// folder" rather than "0".
						if (parentFolder.EntryID == mailItem.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).EntryID)
						{
							sourceProperties.Add("Mail.IsFolderSentMail", "1");
						}
						if (parentFolder.EntryID == mailItem.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).EntryID)
						{
							sourceProperties.Add("Mail.IsFolderInboxMail", "1");
						}
					}
					catch
					{
					}

					// Every default folder type except the four listed is tried in turn. A failure
					// for one type is swallowed, so the loop goes on with the next.
					foreach (OlDefaultFolders type in Enum.GetValues(typeof(OlDefaultFolders)).Cast<OlDefaultFolders>().Where(df => df != OlDefaultFolders.olFolderSuggestedContacts && df != OlDefaultFolders.olFolderServerFailures && df != OlDefaultFolders.olFolderManagedEmail && df != OlDefaultFolders.olPublicFoldersAllPublicFolders))
					{
						try
						{
							log.DebugFunc(() => "type='" + type.ToStringEx() + "' start");
							MAPIFolder defaultFolder = mailItem.Session.GetDefaultFolder(type);
							// Folders are matched by entry ID, and a null default folder is
							// skipped.
							if (defaultFolder != null && parentFolder.EntryID == defaultFolder.EntryID)
							{
								sourceProperties.Add(CommonSourceProperties._Mail.IsDefaultFolder($"{type}"), "1");
							}
							log.DebugFunc(() => "type='" + type.ToStringEx() + "' finished");
						}
						catch
						{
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
		/// Takes the first 44 hex characters, the 22-byte header shared by a thread, and returns it
		/// as Base64; e.g. 44 hex chars become 22 bytes and then a 32-character string. A shorter
		/// or missing index yields null.
		/// </summary>
		private String calculateConversationIndex(MailItem mailItem)
		{
			String conversationIndex = mailItem.ConversationIndex;
			if (conversationIndex == null || conversationIndex.Length < 44)
			{
				return null;
			}
			String parentString = conversationIndex.Substring(0, 44);
			byte[] parentBytes = new byte[parentString.Length / 2];
			for (int i = 0; i < parentBytes.Length; i++)
			{
				parentBytes[i] = Convert.ToByte(parentString.Substring(i * 2, 2), 16);
			}
			return Convert.ToBase64String(parentBytes);
		}
	}
}
