/*
 * Reads a stored message file into a result map, branching on whether it holds a contact or a
 * mail. A contact yields name, company, department, a single-line work address and numbered phone
 * and email entries. A mail yields sender, recipients, subject, plain-text body, attachment count,
 * conversation index and received or sent time. Each value goes through addValue, and any failure
 * while opening or reading is wrapped with the path and recorded in errors.
 */
namespace cyroRel.FileParsers.FileParsers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using cyroRel.Common;
    using cyroRel.Utils;
    using static Nornenia.Match.OutlookStorage;
    using Serilog;

    public class MsgFileParser : FileParserBase
    {
        private static readonly ILogger __log = Log.ForContext<MsgFileParser>();
        /// <inheritdoc />
        protected override ILogger _log { get { return __log; } }

        public override void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            if (errors == null)
            {
                throw new ArgumentNullException(nameof(errors));
            }

            try
            {
                // No FileShare is given, so the FileStream default of FileShare.Read applies and
                // opening fails while another process holds the file open for writing. The OpenXML
                // parsers pass FileShare.ReadWrite instead.
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    using (Message compFile = new Message(fileStream))
                    {
                        if (compFile.IsContact) //map contact
                        {
                            OutlookContact contact = compFile.GetContact();

                            addValue(result, "Contact.Name", contact.DisplayName);
                            addValue(result, "Contact.Company", contact.CompanyName);
                            addValue(result, "Contact.Department", contact.DepartmentName);
                            // Environment.NewLine sequences are removed, so "Street 1", a newline
                            // and "City" become "Street 1City".
                            addValue(result, "Contact.WorkAddress", contact.WorkAddress.Replace(Environment.NewLine, string.Empty));
                            // Numbering starts at 1: the first phone number goes under WorkTel(1),
                            // the second under WorkTel(2), and emails follow the same scheme.
                            for (int i = 0; i < contact.TelephonNumbers.Length; i++)
                            {
                                addValue(result, CommonSourceProperties._Contact.WorkTel(i + 1), contact.TelephonNumbers[i]);
                            }

                            for (int i = 0; i < contact.SmtpAddresses.Length; i++)
                            {
                                addValue(result, CommonSourceProperties._Contact.Email(i + 1), contact.SmtpAddresses[i]);
                            }
                        }
                        else
                        {
                            //map mail
                            addValue(result, CommonSourceProperties._Mail.SenderName, compFile.FromDisplayName);
                            addValue(result, CommonSourceProperties._Mail.SenderEmailAddress, compFile.FromSmtpAddress);
                            // To addresses are joined with ";" while CC and BCC use "; ". With no
                            // recipient of a kind the join gives an empty string, which addValue
                            // still stores because it drops only null.
                            addValue(result, CommonSourceProperties._Mail.RecipientEmailAddress, string.Join(";", compFile.Recipients.Where(r => r.Type == RecipientType.To).Select(r => r.EmailAddress)));
                            addValue(result, CommonSourceProperties._Mail.CC, string.Join("; ", compFile.Recipients.Where(r => r.Type == RecipientType.Cc).Select(r => r.EmailAddress)));
                            addValue(result, CommonSourceProperties._Mail.BCC, string.Join("; ", compFile.Recipients.Where(r => r.Type == RecipientType.Bcc).Select(r => r.EmailAddress)));
                            addValue(result, CommonSourceProperties._Mail.Subject, compFile.Subject);
                            addValue(result, CommonSourceProperties._Mail.Body, compFile.BodyTextPlain);
                            // The count and the time are turned into strings here, so result holds
                            // their text rather than numbers or time objects.
                            addValue(result, CommonSourceProperties._Mail.AttachmentCount, compFile.Attachments.Count.ToString());
                            addValue(result, CommonSourceProperties._Mail.ConversationIndex, compFile.ConversationIndexHeaderText);
                            addValue(result, CommonSourceProperties._Mail.ReceivedTime, compFile.ReceivedOrSentTime.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errors.AddError(() => { throw new Exception("Error loading Outlook-Message " + path.FormatValue(), ex); });
            }
        }
    }
}
