using System;
using System.Collections.Generic;
using System.Net;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// The untyped view of an <see cref="ApiResponse{T}"/>, as the exception factory sees it.
    /// </summary>
    public interface IApiResponse
    {
        Type ResponseType { get; }

        object Content { get; }

        HttpStatusCode StatusCode { get; }

        Multimap<string, string> Headers { get; }

        string ErrorText { get; set; }

        List<Cookie> Cookies { get; set; }

        string RawContent { get; }
    }
}
