using System;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// Maps a response to the exception an API method throws, or null for none.
    /// (Client runtime of the generated WF API client, as the same generator's interfaces in
    /// 010_cyroRelCoreAPI/src/Client.)
    /// </summary>
    public delegate Exception ExceptionFactory(string methodName, IApiResponse response);
}
