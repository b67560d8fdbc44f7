using System;
using System.Collections.Generic;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// The parts of one request that a generated *Api method fills in before the call.
    /// </summary>
    public class RequestOptions
    {
        /// <summary>Values for the {name} placeholders of the path.</summary>
        public Dictionary<string, string> PathParameters { get; set; }

        public Multimap<string, string> QueryParameters { get; set; }

        public Multimap<string, string> HeaderParameters { get; set; }

        /// <summary>The request body, sent serialized as JSON.</summary>
        public Object Data { get; set; }

        public RequestOptions()
        {
            PathParameters = new Dictionary<string, string>();
            QueryParameters = new Multimap<string, string>();
            HeaderParameters = new Multimap<string, string>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
