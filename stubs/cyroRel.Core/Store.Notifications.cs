// Stand-in for the cyroRel.Core server: the mails the document services send (share notices, reminders) — recorded
// with the other mails and written to the log, never sent.
using System.Text.Json;

namespace cyroRel.Core;

public partial class Store
{
    /// <summary>Where the recorded mails are written (the server's log).</summary>
    public ILogger? MailLog { get; set; }

    /// <summary>Records a mail of the document services and writes it to the log, one template value a line.</summary>
    public Guid SendMail(string templateId, User recipient, Dictionary<string, object?> values, string? recipientAddress = null)
    {
        var mail = new Mail
        {
            TemplateId = templateId,
            TemplateCulture = recipient.Language,
            RecipientName = recipient.FullName ?? recipient.Name,
            RecipientAddress = recipientAddress ?? recipient.EmailAddress,
            TemplateValues = values.ToDictionary(v => v.Key, v => JsonSerializer.SerializeToElement(v.Value, Json)),
        };
        return RecordMail(mail);
    }

    /// <summary>Takes back a recorded mail (a reminder that changed or went away); false when there is none of that id.</summary>
    public bool RemoveMail(Guid id)
    {
        lock (sync)
        {
            if (mails.RemoveAll(m => m.Id == id) == 0)
                return false;
        }
        MailLog?.LogInformation("Mail {id} taken back", id);
        return true;
    }
}
