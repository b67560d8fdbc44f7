/*
 * Wraps the generated text-template client so that template rendering and template-based email
 * sending run through BaseAPI's WithApi helper. Each call passes the current ImpersonationUser and
 * the caller's cancellation token along to the generated client.
 */
using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Core.API.Common;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.AdminAPI.Extensions.Access;

public class TextTemplatesApi : BaseAPI<Api.ITextTemplatesApi>, ITextTemplatesApi
{
    /// <summary>
    /// Builds the generated TextTemplatesApi from the same configuration given to the base. The
    /// token fetcher and the impersonation user are optional and default to null.
    /// </summary>
    public TextTemplatesApi(ILogger log, Configuration configuration, IAccessTokenFetcher? accessTokenFetcher = null, string? impersonationUser = null) :
        base(log, configuration, new AdminAPI.Api.TextTemplatesApi(configuration), accessTokenFetcher, impersonationUser)
    {
    }

    /// <summary>
    /// Derives a new wrapper from an already configured one, with its own impersonation user;
    /// BaseAPI decides what is carried over from the template.
    /// </summary>
    public TextTemplatesApi(TextTemplatesApi template, string? impersonationUser = null) : base(template, impersonationUser)
    {
    }

    public Task<TemplateRenderResultDTO> RenderTemplateAsync(TemplateContextDTO templateContextDTO, CancellationToken cancellationToken = default)
    {
        // The call is wrapped in a lambda, so the request is only issued when WithApi invokes it.
        return WithApi(() => _api.RenderTemplateAsync(templateContextDTO, ImpersonationUser, cancellationToken), nameof(RenderTemplateAsync));
    }

    public Task<Guid> SendTemplateEmailAsync(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, CancellationToken cancellationToken = default)
    {
        return WithApi(() => _api.SendTemplateEmailAsync(sendTemplateEmailRequestDTO, ImpersonationUser, cancellationToken), nameof(SendTemplateEmailAsync));
    }
}
