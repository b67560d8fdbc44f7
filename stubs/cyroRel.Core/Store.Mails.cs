// Stand-in for the cyroRel.Core server: the mails it was asked to send (recorded and written to the log, never sent).
using System.Text;
using System.Text.Json;

namespace cyroRel.Core;

public class Mail
{
    public Guid Id { get; set; }
    public DateTime Recorded { get; set; }
    public string TemplateId { get; set; }
    public string TemplateCulture { get; set; }
    public string RecipientName { get; set; }
    public string RecipientAddress { get; set; }
    public Dictionary<string, JsonElement> TemplateValues { get; set; } = new();
}

public partial class Store
{
    private readonly List<Mail> mails = new();

    /// <summary>Records the mail and writes it to the log, one template value a line (so a link can be copied from the console).</summary>
    public Guid RecordMail(Mail mail)
    {
        mail.Id = Guid.NewGuid();
        mail.Recorded = DateTime.UtcNow;
        lock (sync) mails.Add(mail);
        var text = new StringBuilder();
        foreach (var (name, value) in mail.TemplateValues)
            text.Append('\n').Append(name).Append(": ").Append(value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText());
        MailLog?.LogInformation("Mail {id} '{template}' ({culture}) to {name} <{address}>, not sent:{values}",
            mail.Id, mail.TemplateId, mail.TemplateCulture, mail.RecipientName, mail.RecipientAddress, text.ToString());
        return mail.Id;
    }
}
