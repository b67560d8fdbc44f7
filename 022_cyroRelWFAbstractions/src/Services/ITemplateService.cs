/*
 * Renders templates with args for a lang into either a MailMessage or an item note string, and
 * lists or fetches TemplateInfo. A template is given as an id hierarchy array or, for item notes
 * only, as an inline template string.
 */
using cyroRel.WF.Abstractions.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface ITemplateService
    {
        Task<System.Net.Mail.MailMessage> GenerateMailMessage(string[] templateIdHierarchy, string recipient, string lang, Dictionary<string, object> args);

        Task<string> GenerateItemNote(string[] templateIdHierarchy, string lang, Dictionary<string, object> args);
        Task<string> GenerateItemNote(string inlineTemplate, string lang, Dictionary<string, object> args);
        Task<IEnumerable<TemplateInfo>> ListTemplateInfos(string term, int skip, int take, string lang = "en");
        Task<TemplateInfo> GetTemplateInfo(string template, string lang = "en");
    }
}
