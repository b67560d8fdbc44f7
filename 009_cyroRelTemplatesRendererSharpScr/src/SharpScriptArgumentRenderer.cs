/*
 * Renders one template argument's text as a one-off SharpScript page against the shared argument
 * dictionary, then stores the output under the argument's key in that dictionary, in the template
 * context's values and in the optional rendered-argument map. Since the output is written back
 * into the dictionary, arguments rendered later with it can refer to this one. The output encoder
 * is chosen from the render configuration. A failure is either rethrown as a RenderException or
 * swallowed, depending on the context's DoNotAddExceptions flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Renderer.SharpScript.Models;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// Renders template arguments by scoping it into other template arguments for rendering.
    /// </summary>
    internal static class SharpScriptArgumentRenderer
    {
        /// <summary>
        /// Renders the template argument with the specified key and value.
        /// </summary>
        /// <param name="scriptContext">The script context.</param>
        /// <param name="args">The parsed arguments of the rendered content.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="context">The context.</param>
        /// <param name="renderConfiguration">The render configuration.</param>
        /// <param name="renderedArguments">The rendered arguments.</param>
        public static async Task RenderArgumentAsync(ScriptContext scriptContext, Dictionary<string, object> args, string key, string value, ITemplateRenderContext context, SharpScriptRenderConfiguration renderConfiguration, IDictionary<string, string> renderedArguments)
        {
            try
            {
                var page = scriptContext.OneTimePage(value);

                var templateContext = context?.TemplateContext;

                // Three cases. With auto encoding off, DefaultNoEncodeFunction is used. With it on
                // and a custom function set, that function is wrapped and receives
                // RenderType.Argument, the key, the value and both defaults so it can fall back.
                // With it on and no custom function, DefaultEncodeFunction is used.
                page.Format.EncodeValue = !renderConfiguration.AutoEncodingEnabled ? renderConfiguration.DefaultNoEncodeFunction : renderConfiguration.AutoEncodingFunction != null
                    ? (val) => renderConfiguration.AutoEncodingFunction(new AutoEncodeValue { RenderType = RenderType.Argument, Key = key, Value = val, Context = templateContext, DefaultEncode = renderConfiguration.DefaultEncodeFunction, DefaultNoEncode = renderConfiguration.DefaultNoEncodeFunction })
                    : renderConfiguration.DefaultEncodeFunction;

                // set default culture
                if (context?.TemplateContext is not null && !string.IsNullOrEmpty(context.TemplateContext.Culture))
                {
                    // Set only for a non-empty culture, for example "de-DE". An unknown culture
                    // name makes the CultureInfo constructor throw, which the catch below handles.
                    page.Args["DefaultCulture"] = new CultureInfo(context.TemplateContext.Culture);
                }

                // Giving the page the shared dictionary is what makes values of earlier rendered
                // arguments visible to this one.
                var spResult = new PageResult(page)
                {
                    Args = args
                };

                var rendered = await spResult.RenderScriptAsync(templateContext?.CancellationToken ?? CancellationToken.None);
                // An argument whose key equals a plugin key such as "context" replaces that entry
                // for every later render with this dictionary.
                args[key] = rendered;

                if (templateContext?.Values != null)
                {
                    templateContext.Values[key] = rendered;
                }

                if (renderedArguments != null)
                {
                    renderedArguments[key] = rendered;
                }
            }
            catch (Exception exception)
            {
                // When the flag is set, the error is swallowed and nothing is stored for the key.
                // The renderer sets the flag for its first argument pass.
                if (!(context?.DoNotAddExceptions ?? false))
                {
                    // The exception's key receives the raw argument text, while the message names
                    // the argument's key.
                    throw new RenderException(RenderType.Argument, key: value, message: $"Error while rendering template argument {key}.", innerException: exception);
                }
            }
        }
    }
}
