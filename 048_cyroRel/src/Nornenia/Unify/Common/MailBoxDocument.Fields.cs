namespace Nornenia.Unify.Common
{
    public partial class MailBoxDocument
    {
        /// <summary>
        /// The value of a mail field (the web server's DocumentService reads mail[mfv.Field] for the mailbox document
        /// form): the MailBoxDocument property holding that value; a field the document does not carry gives null.
        /// </summary>
        public object this[MailField field] => field switch
        {
            MailField.ReceivedDate => Mail_ReceivedDate,
            MailField.From => Mail_FROM,
            MailField.Subject => Mail_Subject,
            MailField.To => Mail_TO,
            MailField.CC => Mail_CC,
            MailField.BCC => Mail_BCC,
            MailField.AttachmentCount => AttachmentCount,
            MailField.Version => Version,
            MailField.ModifiedDate => ModifiedDate,
            MailField.FileSize => FileSize,
            _ => null,
        };
    }
}
