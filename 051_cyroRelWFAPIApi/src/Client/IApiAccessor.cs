using System;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// What every generated *Api class exposes: its configuration, base path and exception factory.
    /// </summary>
    public interface IApiAccessor
    {
        IReadableConfiguration Configuration { get; set; }

        String GetBasePath();

        ExceptionFactory ExceptionFactory { get; set; }
    }
}
