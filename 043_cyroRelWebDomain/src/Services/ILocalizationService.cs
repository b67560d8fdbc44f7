/*
 * Resolves a single string, either from a LocalizedConfig or from a dictionary of texts keyed by
 * string.
 */
using cyroRel.Web.Domain.ConfigDTO;

namespace cyroRel.Web.Domain.Services
{
    public interface ILocalizationService
    {
        Task<string> Get(LocalizedConfig localizedConfig, CancellationToken cancellationToken = default);
        Task<string> Get(IDictionary<string, string> texts, CancellationToken cancellationToken = default);
    }
}
