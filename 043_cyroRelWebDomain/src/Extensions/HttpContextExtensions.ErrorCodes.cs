namespace cyroRel.Web.Domain.Extensions;

public static partial class HttpContextExtensions
{
    /// <summary>Status codes the server's conversions send as the statusCode of an ApiException.</summary>
    public static class ErrorCodes
    {
        /// <summary>HTTP status sent when a server-side conversion exceeds its time limit.</summary>
        public const int Timeout = Microsoft.AspNetCore.Http.StatusCodes.Status408RequestTimeout;
    }
}
