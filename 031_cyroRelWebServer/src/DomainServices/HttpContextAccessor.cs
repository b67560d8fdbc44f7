using Microsoft.AspNetCore.Http;

namespace cyroRel.Web.Server.DomainServices;

/// <summary>
/// Keeps the context in a static AsyncLocal, so each async flow sees its own value, shared across
/// all instances.
/// </summary>
public class HttpContextAccessor : IHttpContextAccessor
{
    private static AsyncLocal<HttpContext?> _httpContextCurrent = new();

    /// <summary>
    /// The implementation of the property context
    /// </summary>
    /// <value>The HTTP context.</value>
    /// <returns>The HTTP context.</returns>
    public HttpContext? HttpContext
    {
        get => _httpContextCurrent.Value;
        // Setting a value affects only the current execution context and whatever flows from it,
        // not the callers that came before.
        set => _httpContextCurrent.Value = value;
    }
}
