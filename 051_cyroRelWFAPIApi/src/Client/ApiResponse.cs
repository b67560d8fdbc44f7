/*
 * Holds the outcome of one HTTP call as a fixed status, headers, typed body and raw text, while
 * ErrorText and Cookies stay settable after construction. Through IApiResponse the same object can
 * be read without knowing T, which is how the exception factory inspects a failed call.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// The result of one call: status, headers, the deserialized body and the raw body text.
    /// </summary>
    public class ApiResponse<T> : IApiResponse
    {
        public HttpStatusCode StatusCode { get; }

        public Multimap<string, string> Headers { get; }

        public T Data { get; }

        public string ErrorText { get; set; }

        public List<Cookie> Cookies { get; set; }

        public Type ResponseType => typeof(T);

        /// <summary>
        /// Returns Data typed as object, so a value-type body is boxed on each read.
        /// </summary>
        public object Content => Data;

        public string RawContent { get; }

        public ApiResponse(HttpStatusCode statusCode, Multimap<string, string> headers, T data, string rawContent)
        {
            StatusCode = statusCode;
            Headers = headers;
            Data = data;
            RawContent = rawContent;
        }

        /// <summary>
        /// Chains to the full constructor with RawContent null; the constructor below leaves
        /// Headers null instead, so readers must allow for either being missing.
        /// </summary>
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
