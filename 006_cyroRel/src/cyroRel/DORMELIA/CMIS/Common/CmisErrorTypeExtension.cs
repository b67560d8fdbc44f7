/*
 * Maps a CmisErrorType to the HTTP status code sent with an error response, using a range check
 * followed by a switch.
 */
using System.Net;

namespace cyroRel.DORMELIA.CMIS.Common
{
    /// <summary>
    /// Extension methods for <see cref="CmisErrorType"/>.
    /// </summary>
    public static class CmisErrorTypeExtension
    {
        public static HttpStatusCode ToHttpStatusCode(this CmisErrorType status)
        {
            // Any value numbered 1 to 99 returns Conflict before the switch is reached. The named
            // cases apply only to values outside that range, and unlisted values get 500.
            if (status > 0 && status < (CmisErrorType)100)
            {
                return HttpStatusCode.Conflict;
            }

            switch (status)
            {
                case CmisErrorType.invalidArgument:
                    return HttpStatusCode.BadRequest;
                case CmisErrorType.notSupported:
                    return HttpStatusCode.NotAcceptable;
                case CmisErrorType.objectNotFound:
                    return HttpStatusCode.NotFound;
                case CmisErrorType.permissionDenied:
                    return HttpStatusCode.Forbidden;
                case CmisErrorType.runtime:
                    return HttpStatusCode.InternalServerError;

                default:
                    return HttpStatusCode.InternalServerError;
            }
        }
    }
}
