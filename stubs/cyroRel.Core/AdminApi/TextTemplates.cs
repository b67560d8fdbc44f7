// Stand-in for the cyroRel.Core server: Admin API template mails as 025's TextTemplatesApi sends them; recorded and written to the log, never sent.
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Core.AdminApi;

public static class TextTemplates
{
    public static void MapTextTemplates(this RouteGroupBuilder api)
    {
        api.MapPost("/texttemplates/email", ([FromBody] Mail mail, Store store) => Results.Ok(store.RecordMail(mail)));
    }
}
