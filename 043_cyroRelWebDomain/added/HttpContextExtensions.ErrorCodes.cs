// Added (issue 9): ErrorCodes named by 065 ExtraAttributesGridConversion (ApiException statusCode argument) and declared nowhere.
namespace cyroRel.Web.Domain.Extensions;

public static partial class HttpContextExtensions
{
    public static class ErrorCodes
    {
        /// <summary>HTTP status sent when a server-side conversion exceeds its time limit.</summary>
        public const int Timeout = Microsoft.AspNetCore.Http.StatusCodes.Status408RequestTimeout;
    }
}
