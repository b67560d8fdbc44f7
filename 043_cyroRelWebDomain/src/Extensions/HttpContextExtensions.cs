/*
 * Reads per-request flags from HttpContext.Items, where the mere presence of a key marks the
 * request, and encrypts item URIs for secure requests.
 */
using cyroRel.Web.Secure.DI;
using Microsoft.AspNetCore.Http;

namespace cyroRel.Web.Domain.Extensions;

public static partial class HttpContextExtensions
{
    public static bool IsSecure(this HttpContext context)
    {
        return context?.Items?.ContainsKey("secureParams") == true;
    }

    public static string SecureItemUri(this HttpContext context, ISecureParamsHandler secureParams, string itemUri)
    {
        // Non-secure requests get the URI back unchanged. A secure request with no handler gets
        // null rather than the plain URI.
        if (!context.IsSecure()) return itemUri;            
        if (secureParams == null) return null;
        
        return secureParams.EncryptItemUri(itemUri);
    }

    public static bool IsMiniView(this HttpContext context)
    {
        return context?.Items?.ContainsKey("miniView") == true;
    }
}
