// Stand-in for the cyroRel.Core server: the mails it was asked to send (recorded, never sent).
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

    public Guid RecordMail(Mail mail)
    {
        mail.Id = Guid.NewGuid();
        mail.Recorded = DateTime.UtcNow;
        lock (sync) mails.Add(mail);
        return mail.Id;
    }
}
