using System.Collections.Generic;
using cyroRel.Templates.Abstractions.Services;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// What the engine hands to the renderer for one render.
    /// </summary>
    public interface ITemplateRenderContext
    {
        ITemplateContext TemplateContext { get; set; }

        ICultureReducer CultureReducer { get; set; }

        /// <summary>Additional resources of the stored template (names to values).</summary>
        IDictionary<string, object>? AdditionalResources { get; set; }

        /// <summary>True if the template is the default-culture one.</summary>
        bool IsDefault { get; set; }

        IStorageProvider? StorageProvider { get; set; }

        /// <summary>The template arguments parsed off the template (and its partials).</summary>
        IDictionary<string, string>? Arguments { get; set; }

        /// <summary>While set, resolver failures are not recorded.</summary>
        bool DoNotAddExceptions { get; set; }

        /// <summary>Resolver failures recorded during the render.</summary>
        IList<ResolverException> ResolverExceptions { get; set; }
    }
}
