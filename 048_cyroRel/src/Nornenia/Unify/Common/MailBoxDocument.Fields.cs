// The MailField indexer the web server's DocumentService reads (mailbox document form: mail[mfv.Field]). Each
// MailField maps to the MailBoxDocument property holding that value; a field the document does not carry gives null.
namespace Nornenia.Unify.Common
{
    public partial class MailBoxDocument
    {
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
