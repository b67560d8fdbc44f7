/*
 * Plain settable implementation of the render context the engine hands to the renderer for one
 * render.
 */
using System.Collections.Generic;
using cyroRel.Templates.Abstractions.Services;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <inheritdoc cref="ITemplateRenderContext"/>
    public class TemplateRenderContext : ITemplateRenderContext
    {
        public ITemplateContext TemplateContext { get; set; }

        public ICultureReducer CultureReducer { get; set; }

        public IDictionary<string, object>? AdditionalResources { get; set; }

        public bool IsDefault { get; set; }

        public IStorageProvider? StorageProvider { get; set; }

        public IDictionary<string, string>? Arguments { get; set; }

        public bool DoNotAddExceptions { get; set; }

        /// <summary>
        /// Starts as an empty list, so a failure can be recorded without a null check; the other
        /// reference members start null.
        /// </summary>
        public IList<ResolverException> ResolverExceptions { get; set; } = new List<ResolverException>();
    }
}
