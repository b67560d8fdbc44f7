/*
 * Plain settable implementation of the template context, naming a stored template or inline text
 * to render.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Abstractions
{
    /// <inheritdoc cref="ITemplateContext"/>
    public class TemplateContext : ITemplateContext
    {
        public string? TemplateId { get; set; }

        public string? TemplateData { get; set; }

        public string? Culture { get; set; }

        public Func<IToken, ITemplateContext, Task<TokenResolverResult>>? InlineResolver { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, so renders can write values without a null check.
        /// </summary>
        public IDictionary<string, object> Values { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Holds the default token, which never cancels, until a caller sets one.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }
    }
}
