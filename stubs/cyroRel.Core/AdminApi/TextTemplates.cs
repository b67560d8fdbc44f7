// Stand-in for the cyroRel.Core server: Admin API template mails as 025's TextTemplatesApi sends them; recorded and written to the log, never sent.
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Core.AdminApi;

public static class TextTemplates
{
    public static void MapTextTemplates(this RouteGroupBuilder api)
    {
        api.MapPost("/texttemplates/email", ([FromBody] Mail mail, Store store, ILoggerFactory loggers) =>
        {
            var id = store.RecordMail(mail);
            // One value a line, so a link can be copied from the console.
            var text = new StringBuilder();
            foreach (var (name, value) in mail.TemplateValues)
            {
                text.Append('\n').Append(name).Append(": ").Append(value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText());
            }
            loggers.CreateLogger(typeof(TextTemplates)).LogInformation("Mail {id} '{template}' ({culture}) to {name} <{address}>, not sent:{values}",
                id, mail.TemplateId, mail.TemplateCulture, mail.RecipientName, mail.RecipientAddress, text.ToString());
            return Results.Ok(id);
        });
    }
}
