using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// What to render: a stored template (id + culture) or inline template data, with an optional
    /// inline resolver and a value bag shared with the renderer.
    /// </summary>
    public interface ITemplateContext
    {
        /// <summary>Id of a stored template.</summary>
        string? TemplateId { get; set; }

        /// <summary>Inline template text (used when there is no id or no storage).</summary>
        string? TemplateData { get; set; }

        /// <summary>Culture of the render (e.g. "en-US").</summary>
        string? Culture { get; set; }

        /// <summary>Resolver asked first for every token of this render.</summary>
        Func<IToken, ITemplateContext, Task<TokenResolverResult>>? InlineResolver { get; set; }

        /// <summary>Values written during the render (rendered arguments, partial arguments, setVal).</summary>
        IDictionary<string, object> Values { get; set; }

        /// <summary>Cancels the render.</summary>
        CancellationToken CancellationToken { get; set; }
    }
}
