using System;

namespace cyroRel.Web.Domain.Salesforce
{
    /// <summary>
    /// Plain JSON model; property names are lowercase to match the payload fields.
    /// </summary>
    public class Version
    {
        /// <summary>
        /// Winter14
        /// </summary>
        public string season { get; set; }

        /// <summary>
        /// API version
        /// </summary>
        public string api { get; set; }
    }
}
