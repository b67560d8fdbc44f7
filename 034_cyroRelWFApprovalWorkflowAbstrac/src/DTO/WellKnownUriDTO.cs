using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using System;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.DTO
{
    /// <summary>
    /// Defines a wrapper for uri and it function
    /// </summary>
    public class WellKnownUriDTO
    {
        public WellKnownUriFunction Function { get; set; }
        public Uri Uri { get; set; }

        /// <summary>
        /// Stores both arguments as given, with no null check, so Uri may be null; the property
        /// setters also allow changing either value afterwards.
        /// </summary>
        public WellKnownUriDTO(WellKnownUriFunction function, Uri uri)
        {
            Function = function;
            Uri = uri;
        }
    }
}
