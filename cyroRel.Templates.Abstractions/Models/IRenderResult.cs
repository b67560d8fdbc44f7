using System.Collections.Generic;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Result of rendering a template.
    /// </summary>
    public interface IRenderResult
    {
        /// <summary>The rendered text; transformers may replace it.</summary>
        string Content { get; set; }

        /// <summary>The rendered template arguments (e.g. "subject").</summary>
        IDictionary<string, string> Arguments { get; set; }

        /// <summary>Failures recorded while resolving tokens.</summary>
        IList<ResolverException> ResolverExceptions { get; set; }

        /// <summary>The culture the template was rendered in.</summary>
        string Culture { get; set; }

        /// <summary>True if the template found was the default-culture one.</summary>
        bool IsDefault { get; set; }

        /// <summary>Objects handed out of the render (passing blocks, transformers).</summary>
        IDictionary<string, object> PassingObjects { get; set; }

        /// <summary>True if no resolver failure was recorded.</summary>
        bool AllTokensResolved();
    }
}
