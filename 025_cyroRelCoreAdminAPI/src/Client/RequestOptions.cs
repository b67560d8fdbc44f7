using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace cyroRel.Core.AdminAPI.Client
{
    /// <summary>
    /// A container for generalized request inputs: the parts an Api method fills before the client builds the HTTP request.
    /// </summary>
    public class RequestOptions
    {
        /// <summary>Parameters to be bound to path parts of the Request's URL</summary>
        public Dictionary<string, string> PathParameters { get; set; }

        /// <summary>Query parameters to be applied to the request; keys may have 1 or more values associated.</summary>
        public Multimap<string, string> QueryParameters { get; set; }

        /// <summary>Header parameters to be applied to the request; keys may have 1 or more values associated.</summary>
        public Multimap<string, string> HeaderParameters { get; set; }

        /// <summary>Form parameters to be sent along with the request.</summary>
        public Dictionary<string, string> FormParameters { get; set; }

        /// <summary>File parameters to be sent along with the request.</summary>
        public Multimap<string, Stream> FileParameters { get; set; }

        /// <summary>Cookies to be sent along with the request.</summary>
        public List<Cookie> Cookies { get; set; }

        /// <summary>Any data associated with a request body.</summary>
        public object Data { get; set; }

        public RequestOptions()
        {
            PathParameters = new Dictionary<string, string>();
            QueryParameters = new Multimap<string, string>();
            HeaderParameters = new Multimap<string, string>();
            FormParameters = new Dictionary<string, string>();
            FileParameters = new Multimap<string, Stream>();
            Cookies = new List<Cookie>();
        }

        /// <summary>
        /// Starts the header parameters with a copy of the given default headers.
        /// </summary>
        public RequestOptions(IDictionary<string, string> defaultHeaders) : this()
        {
            if (defaultHeaders != null)
                foreach (var header in defaultHeaders)
                    HeaderParameters.Add(header.Key, header.Value);
        }
    }
}
