/*
 * Reads an Outlook message file and stores either contact fields or mail header and body fields in
 * the result dictionary. The file is opened read-only and wrapped in a Message, and IsContact
 * chooses between the two branches. Any failure is recorded in errors together with the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Nornenia.Match.OutlookStorage;

using cyroRel.Common;
using cyroRel.Utils;
using log4net;

using Message = Nornenia.Match.OutlookStorage.Message;

namespace cyroRel.FileParsers.FileParsers
{
	public class MsgFileParser : FileParserBase
	{
		private static readonly ILog __log = LogManager.GetLogger("cyroRel.FileParser.FileParsers.MsgFileParser");
		protected override ILog _log => __log;

		public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
		{
			if (result == null) throw new ArgumentNullException(nameof(result));
			if (errors == null) throw new ArgumentNullException(nameof(errors));

			try
			{
				// Unlike the OpenXML parsers, this FileStream uses the default sharing, so a file
				// that another process holds open for writing fails to open.
				using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
				using (var msg = new Message(fileStream))
				{
					if (msg.IsContact)
					{
						var contact = msg.GetContact();

						this.addValue(result, "Contact.Name", contact.DisplayName);
						this.addValue(result, "Contact.Company", contact.CompanyName);
						this.addValue(result, "Contact.Department", contact.DepartmentName);
						this.addValue(result, "Contact.WorkAddress",
							contact.WorkAddress.Replace(Environment.NewLine, string.Empty));
					    // Phone numbers and e-mail addresses are numbered from 1, so array index 0
					    // is stored under WorkTel(1) or Email(1).
					    for (int i = 0; i < contact.TelephonNumbers.Length; i++)
							this.addValue(result, CommonSourceProperties._Contact.WorkTel(i+1), contact.TelephonNumbers[i]);
						for (int i = 0; i < contact.SmtpAddresses.Length; i++)
							this.addValue(result, CommonSourceProperties._Contact.Email(i + 1), contact.SmtpAddresses[i]);
					}
					else
					{
						this.addValue(result, CommonSourceProperties._Mail.SenderName, msg.FromDisplayName);
						this.addValue(result, CommonSourceProperties._Mail.SenderEmailAddress, msg.FromSmtpAddress);

						// To recipients are joined with a bare semicolon, while Cc and Bcc use ";
						// ". With no matching recipients an empty string, not null, is stored.
						this.addValue(result, CommonSourceProperties._Mail.RecipientEmailAddress,
							string.Join(";",
								msg.Recipients.Where(r => r.Type == RecipientType.To).Select(r => r.EmailAddress)));
						this.addValue(result, CommonSourceProperties._Mail.CC,
							string.Join("; ",
								msg.Recipients.Where(r => r.Type == RecipientType.Cc).Select(r => r.EmailAddress)));
						this.addValue(result, CommonSourceProperties._Mail.BCC,
							string.Join("; ",
								msg.Recipients.Where(r => r.Type == RecipientType.Bcc).Select(r => r.EmailAddress)));

						this.addValue(result, CommonSourceProperties._Mail.Subject, msg.Subject);
						this.addValue(result, CommonSourceProperties._Mail.Body, msg.BodyTextPlain);
						// The attachment count and the received time are stored as strings; the
						// time is formatted by ToString with the current thread culture.
						this.addValue(result, CommonSourceProperties._Mail.AttachmentCount,
							msg.Attachments.Count.ToString());
						this.addValue(result, CommonSourceProperties._Mail.ConversationIndex,
							msg.ConversationIndexHeaderText);
						this.addValue(result, CommonSourceProperties._Mail.ReceivedTime,
							msg.ReceivedOrSentTime.ToString());
					}
				}
			}
			catch (Exception ex)
			{
				errors.AddError(() => throw new Exception($"Error loading Outlook-Message {path.FormatValue()}", ex));
			}
		}
	}
}
