/*
 * Renderer contract: set resolvers, function objects and auto encoding first, then render text
 * against a render context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Abstractions.Services
{
    /// <summary>
    /// Renders template text with tokens, functions and arguments.
    /// </summary>
    public interface ITemplateRenderer
    {
        void SetResolvers(IEnumerable<ITokenResolver> resolvers);

        void SetFunctions(IEnumerable<ITemplateFunctionObject> functionObjects);

        void SetAutoEncoding(bool enable, Func<ITemplateAutoEncodeValue, string?>? encodingFunction = null);

        /// <summary>
        /// The context carries the arguments and resources, plus the list that collects resolver
        /// failures.
        /// </summary>
        Task<IRenderResult> RenderTextAsync(string input, ITemplateRenderContext context);
    }
}
