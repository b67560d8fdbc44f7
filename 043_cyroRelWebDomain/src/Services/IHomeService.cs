/*
 * Async hooks that take the main HTML page or the main config and return rewritten versions.
 */
using cyroRel.Web.Domain.ConfigDTO;

namespace cyroRel.Web.Domain.Services;

public interface IHomeService
{
    Task<string> RewriteMainHtml(string html, CancellationToken cancellationToken = default);

    Task<ConfigResultDTO> RewriteMainConfig(ConfigResultDTO config, CancellationToken cancellationToken = default);
}
