using System;

namespace cyroRel.Core.AdminAPI.Client
{
    /// <summary>
    /// A delegate to ExceptionFactory method
    /// </summary>
    public delegate Exception ExceptionFactory(string methodName, IApiResponse response);
}
