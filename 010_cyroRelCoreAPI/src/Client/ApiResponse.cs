using System;
using System.Collections.Generic;
using System.Net;

namespace cyroRel.Core.API.Client
{
    /// <summary>
    /// API Response
    /// </summary>
    public class ApiResponse<T> : IApiResponse
    {
        /// <summary>HTTP status code.</summary>
        public HttpStatusCode StatusCode { get; }

        /// <summary>HTTP headers.</summary>
        public Multimap<string, string> Headers { get; }

        /// <summary>Data (parsed HTTP body).</summary>
        public T Data { get; }

        /// <summary>Error text set when the call fails.</summary>
        public string ErrorText { get; set; }

        /// <summary>Cookies of the response.</summary>
        public List<Cookie> Cookies { get; set; }

        /// <summary>The type of the deserialized content.</summary>
        Type IApiResponse.ResponseType => typeof(T);

        /// <summary>The deserialized content.</summary>
        public object Content => Data;

        /// <summary>The raw body text.</summary>
        public string RawContent { get; }

        public ApiResponse(HttpStatusCode statusCode, Multimap<string, string> headers, T data, string rawContent)
        {
            StatusCode = statusCode;
            Headers = headers;
            Data = data;
            RawContent = rawContent;
        }

        public ApiResponse(HttpStatusCode statusCode, Multimap<string, string> headers, T data) : this(statusCode, headers, data, null)
        {
        }

        public ApiResponse(HttpStatusCode statusCode, T data, string rawContent) : this(statusCode, null, data, rawContent)
        {
        }

        public ApiResponse(HttpStatusCode statusCode, T data) : this(statusCode, data, null)
        {
        }
    }
}
