/*
 * Lists or fetches TemplateInfo entries by term or id, with lang defaulting to "en", and reports
 * whether short names are preferred.
 */
using cyroRel.WF.Abstractions.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface ITemplateInfoProvider
    {
        Task<IEnumerable<TemplateInfo>> ListTemplateInfo(string term, int skip, int take, string lang = "en");
        Task<TemplateInfo> GetTemplateInfo(string templateId, string lang = "en");

        bool PreferShortNames { get; }
    }
}
