using System;

namespace cyroRel.Core.AdminAPI.Client
{
    /// <summary>
    /// Represents configuration aspects required to interact with the API endpoints.
    /// </summary>
    public interface IApiAccessor
    {
        /// <summary>
        /// Settings used to build each request; replacing them affects later calls.
        /// </summary>
        IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Root address that endpoint paths are appended to.
        /// </summary>
        String GetBasePath();

        /// <summary>
        /// Turns a response into an exception; a null result means no error.
        /// </summary>
        ExceptionFactory ExceptionFactory { get; set; }
    }
}
