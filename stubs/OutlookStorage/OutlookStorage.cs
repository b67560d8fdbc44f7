// Stand-in for the CodeProject "OutlookStorage" classes (class Nornenia.Match.OutlookStorage with nested
// Message, Recipient, Attachment, OutlookContact, RecipientType), which no registry serves.
// It hands the reading of .msg files on to the served MsgReader package and keeps only the members
// that 017 (MsgFileHasher), 001 (MsgFileParser) and 046/066 (EmbeddedGrid) call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MsgReader.Outlook;

namespace Nornenia.Match
{
    public class OutlookStorage : IDisposable
    {
        public enum RecipientType
        {
            To,
            Cc,
            Bcc,
            Unknown
        }

        public class Recipient
        {
            internal Recipient(Storage.Recipient recipient)
            {
                DisplayName = recipient.DisplayName;
                EmailAddress = recipient.Email;
                switch (recipient.Type)
                {
                    case MsgReader.Outlook.RecipientType.To: Type = RecipientType.To; break;
                    case MsgReader.Outlook.RecipientType.Cc: Type = RecipientType.Cc; break;
                    case MsgReader.Outlook.RecipientType.Bcc: Type = RecipientType.Bcc; break;
                    default: Type = RecipientType.Unknown; break;
                }
            }

            public string DisplayName { get; }

            public string EmailAddress { get; }

            public RecipientType Type { get; }
        }

        public class Attachment
        {
            internal Attachment(Storage.Attachment attachment)
            {
                Filename = attachment.FileName;
                Data = attachment.Data;
            }

            public string Filename { get; }

            /// <summary>The file name without the characters a file name may not hold (003 hashes and shows attachments under it).</summary>
            public string SafeFilename => string.IsNullOrEmpty(Filename) ? Filename : string.Concat(Filename.Where(c => Array.IndexOf(Path.GetInvalidFileNameChars(), c) < 0));

            public byte[] Data { get; }
        }

        public class OutlookContact
        {
            public string DisplayName { get; set; }

            public string CompanyName { get; set; }

            public string DepartmentName { get; set; }

            public string WorkAddress { get; set; }

            public string[] TelephonNumbers { get; set; }

            public string[] SmtpAddresses { get; set; }
        }

        public class Message : OutlookStorage
        {
            private readonly Storage.Message _message;
            private List<Recipient> _recipients;
            private List<Attachment> _attachments;

            public Message(Stream storageStream)
            {
                // The caller owns the stream (it disposes it itself), so MsgReader leaves it open.
                _message = new Storage.Message(storageStream, FileAccess.Read, true);
                _storage = _message;
            }

            /// <summary>writable: false opens the message read-only; the caller keeps owning the stream.</summary>
            public Message(Stream storageStream, bool writable)
            {
                _message = new Storage.Message(storageStream, writable ? FileAccess.ReadWrite : FileAccess.Read, true);
                _storage = _message;
            }

            /// <summary>A message embedded in another one (an attached mail).</summary>
            private Message(Storage.Message embeddedMessage)
            {
                _message = embeddedMessage;
                _storage = _message;
            }

            private List<Message> _messages;

            /// <summary>The mails attached to this one (file attachments are in Attachments).</summary>
            public List<Message> Messages
                => _messages ??= _message.Attachments.OfType<Storage.Message>().Select(m => new Message(m)).ToList();

            /// <summary>True when the message has file attachments.</summary>
            public bool HasAttachments => Attachments.Count > 0;

            /// <summary>The file name of the message (MsgReader: the subject without invalid characters, .msg).</summary>
            public string MsgFileName => _message.FileName;

            public void Save(Stream stream) => _message.Save(stream);

            public void Save(string fileName) => _message.Save(fileName);

            public bool IsContact => _message.Type == MessageType.Contact;

            public string MessageID => _message.Id;

            public string Subject => _message.Subject;

            public string BodyTextPlain => _message.BodyText;

            public string FromDisplayName => _message.Sender?.DisplayName;

            public string FromSmtpAddress => _message.Sender?.Email;

            public string SenderDisplayName => _message.Sender?.DisplayName;

            public string SenderRepresentingName => _message.SenderRepresenting?.DisplayName;

            /// <summary>The delivery time, else the submit time, in local time; DateTime.MinValue when neither is set.</summary>
            public DateTime ReceivedOrSentTime => (_message.ReceivedOn ?? _message.SentOn)?.LocalDateTime ?? DateTime.MinValue;

            public List<Recipient> Recipients
                => _recipients ??= _message.Recipients.Select(r => new Recipient(r)).ToList();

            /// <summary>File attachments; embedded messages are not counted.</summary>
            public List<Attachment> Attachments
                => _attachments ??= _message.Attachments.OfType<Storage.Attachment>().Select(a => new Attachment(a)).ToList();

            /// <summary>
            /// Base64 of the first 22 bytes of PR_CONVERSATION_INDEX (the conversation header block, shared by all
            /// messages of one thread), null when the message has none.
            /// </summary>
            public string ConversationIndexHeaderText
            {
                get
                {
                    var index = GetMapiProperty(PR_CONVERSATION_INDEX) as byte[];
                    if (index == null || index.Length == 0)
                    {
                        return null;
                    }

                    return Convert.ToBase64String(index, 0, Math.Min(22, index.Length));
                }
            }

            public OutlookContact GetContact()
            {
                var c = _message.Contact;
                if (c == null)
                {
                    return null;
                }

                return new OutlookContact
                {
                    DisplayName = c.DisplayName,
                    CompanyName = c.Company,
                    DepartmentName = c.Department,
                    WorkAddress = c.WorkAddress ?? string.Empty,
                    TelephonNumbers = new[] { c.BusinessTelephoneNumber, c.BusinessTelephoneNumber2 }
                        .Where(n => !string.IsNullOrEmpty(n)).ToArray(),
                    SmtpAddresses = new[] { c.Email1EmailAddress, c.Email2EmailAddress, c.Email3EmailAddress }
                        .Where(a => !string.IsNullOrEmpty(a)).ToArray()
                };
            }
        }

        private const string PR_CONVERSATION_INDEX = "00710102";

        private Storage _storage;

        /// <summary>
        /// The raw value of a MAPI property given as 8 hex digits (4 for the id, 4 for the type), e.g. "00710102":
        /// a byte[] for binary, a string for string types, else the boxed value; null when it is absent.
        /// </summary>
        public object GetMapiProperty(string propIdentifier)
        {
            return _storage.GetMapiProperty(propIdentifier);
        }

        public void Dispose()
        {
            (_storage as IDisposable)?.Dispose();
            _storage = null;
        }
    }
}
