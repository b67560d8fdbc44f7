using System.Collections.Generic;
using System.Linq;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// Contains render result.
    /// </summary>
    /// <seealso cref="IRenderResult" />
    public class SharpScriptRenderResult : IRenderResult
    {
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the arguments.
        /// </summary>
        public IDictionary<string, string> Arguments { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the resolver exceptions.
        /// </summary>
        public IList<ResolverException> ResolverExceptions { get; set; } = new List<ResolverException>();

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Gets or sets whether is default.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets passing objects.
        /// </summary>
        public IDictionary<string, object> PassingObjects { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Verify whether all template tokens are resolved. Check whether resolver exceptions are empty,
        /// or not, when not it is likely that there is unresolved token in the template.
        /// </summary>
        /// <returns><c>true</c> if all tokens are solved, <c>false</c> otherwise.</returns>
        public bool AllTokensResolved()
        {
            // Missing additional resources are recorded in the same list, so they also make this
            // false. With no context the list stays empty and this returns true; failures
            // swallowed during the argument pre-pass are never recorded.
            return !ResolverExceptions.Any();
        }
    }
}
