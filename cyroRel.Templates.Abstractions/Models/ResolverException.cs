using System;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// A failure recorded while resolving a token or an additional resource.
    /// </summary>
    public class ResolverException
    {
        /// <summary>The failure.</summary>
        public Exception Exception { get; set; }

        /// <summary>The token concerned.</summary>
        public IToken Token { get; set; }

        /// <summary>True if the token is an additional resource rather than a resolver token.</summary>
        public bool IsAdditionalResource { get; set; }
    }
}
