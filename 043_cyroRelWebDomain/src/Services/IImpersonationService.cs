/*
 * Contract for deriving a TokenResult from an incoming HTTP request, asynchronously.
 */
using Microsoft.AspNetCore.Http;

namespace cyroRel.Web.Domain.Services
{
    public interface IImpersonationService
    {
        Task<TokenResult> GetToken(HttpRequest request, CancellationToken cancellationToken = default);
    }
}
