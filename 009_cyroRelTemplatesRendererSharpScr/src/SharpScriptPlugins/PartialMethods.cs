/*
 * Renders a partial template inline from within a SharpScript page. It takes the render context
 * from the scope and loads the template by id, trying a list of fallback cultures. Any arguments
 * parsed from the start of the template are merged into the context. Values supplied by the caller
 * are copied into the template context, and the rest of the template is then written into the
 * current page output. Every asynchronous call is blocked on synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Common.Arguments;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript.SharpScriptPlugins
{
    /// <summary>
    /// Renders partials.
    /// </summary>
    public class PartialMethods : ScriptMethods
    {
        /// <summary>
        /// One parser instance is shared by all calls. ParseArguments returns the parsed arguments
        /// and reports through skip an offset into the template data, which is used later to cut
        /// off the body.
        /// </summary>
        private static readonly ArgumentParser argumentParser = new ArgumentParser();

        /// <summary>
        /// Renders partial.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="id">The ID.</param>
        /// <returns>Null.</returns>
        public object partial(ScriptScopeContext scope, string id)
        {
            // Forwards with null partial arguments, so the step that copies caller values is
            // skipped.
            return partial(scope, id, null);
        }

        /// <summary>
        /// Renders partial.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="id">The ID.</param>
        /// <param name="partialArgs">Partial arguments to used when rendering. It has some requirements:
        /// You can not use the partial arguments in the body of the same partial. It will lead to an unresolved token.
        /// These are another context, meaning you can use this when using this inside partial. Not possible to acces to value outside of the partial context.</param>
        /// <returns>Null.</returns>
        /// <exception cref="System.ArgumentNullException">id</exception>
        public object partial(ScriptScopeContext scope, string id, IDictionary<string, object> partialArgs)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var context = scope.GetArgument(SharpScriptPlugin.ContextKey) as ITemplateRenderContext;
            // Without a storage provider or template context, nothing is rendered and the method
            // just returns null.
            if (context?.StorageProvider != null && context.TemplateContext != null)
            {
                var current = context.TemplateContext.Culture;
                var cultures = new List<string>
                {
                    context.TemplateContext.Culture
                };

                if (context.CultureReducer != null)
                {
                    // Builds the culture fallback list by appending each reduced culture until
                    // TryReduce fails. For example, if a reducer maps "de-CH" to "de" and then
                    // stops, the list is ["de-CH", "de"].
                    while (context.CultureReducer.TryReduce(current, out current))
                    {
                        cultures.Add(current);
                    }
                }

                // Blocks on the asynchronous lookup with Result, so storage failures surface here
                // while the page is being rendered.
                var template = context.StorageProvider.GetAsync(id, cultures, GetOptions.Default, context.TemplateContext.CancellationToken).Result;
                if (template != null && !string.IsNullOrEmpty(template.Data))
                {
                    var renderedArguments = argumentParser.ParseArguments(template.Data, out var skip);
                    if (renderedArguments.Any())
                    {
                        // Replaces the context's dictionary with a fresh copy before adding keys,
                        // so the previous dictionary object is not changed. Parsed values then
                        // overwrite any existing keys of the same name.
                        context.Arguments = context.Arguments == null ? new Dictionary<string, string>() : new Dictionary<string, string>(context.Arguments);
                        foreach (var arg in renderedArguments)
                        {
                            if (context.Arguments.ContainsKey(arg.Key))
                            {
                                context.Arguments[arg.Key] = arg.Value;
                            }
                            else
                            {
                                context.Arguments.Add(arg.Key, arg.Value);
                            }

                            // An argument is also rendered into the script arguments only when the
                            // scope holds both a render configuration and a script argument
                            // dictionary. Otherwise the argument is only stored on the context.
                            if (scope.GetArgument(SharpScriptPlugin.RenderConfigurationKey) is SharpScriptRenderConfiguration renderConfiguration && scope.GetArgument(SharpScriptPlugin.ScriptArgumentsKey) is Dictionary<string, object> scriptArguments)
                            {
                                var renderArguments = scope.GetArgument(SharpScriptPlugin.RenderedArgumentsKey) as IDictionary<string, string>;
                                SharpScriptArgumentRenderer.RenderArgumentAsync(scope.Context, scriptArguments, arg.Key, arg.Value, context, renderConfiguration, renderArguments).GetAwaiter().GetResult();
                            }
                        }
                    }
                    
                    // Caller values go into the shared TemplateContext.Values and overwrite keys
                    // that already exist. Nothing here removes them after the partial has been
                    // rendered.
                    if (partialArgs is not null && partialArgs.Any())
                    {
                        foreach (var pArgs in partialArgs)
                        {
                            if (context.TemplateContext.Values.ContainsKey(pArgs.Key))
                            {
                                context.TemplateContext.Values[pArgs.Key] = pArgs.Value;
                            }
                            else
                            {
                                context.TemplateContext.Values.Add(pArgs.Key, pArgs.Value);
                            }
                        }
                    }

                    // Skips the parsed argument block, so only the template body is compiled into
                    // the one-time page.
                    var contentToRender = template.Data?.Substring(skip);
                    if (contentToRender != null)
                    {
                        var partialPage = scope.Context.OneTimePage(contentToRender);
                        // Falls back to the current page's args when the scope holds no script
                        // argument dictionary.
                        var args = scope.GetArgument(SharpScriptPlugin.ScriptArgumentsKey) as Dictionary<string, object> ?? scope.Page.Args;
                        scope.WritePageAsync(partialPage, null, args, context.TemplateContext.CancellationToken).Wait();
                    }
                }
            }

            // Always returns null. The rendered partial reaches the output only through
            // WritePageAsync.
            return null;
        }
    }
}
