// The generated interface, as in cyroRel.Core.API.Client.
using System;

namespace cyroRel.Core.AdminAPI.Client
{
    /// <summary>
    /// A delegate to ExceptionFactory method
    /// </summary>
    public delegate Exception ExceptionFactory(string methodName, IApiResponse response);
}
