/*
 * Implements a template renderer on one SharpScript context, set up with the plugin at
 * construction and shared by every call. Resolvers, functions and encoding settings are set
 * through the setters. Each RenderTextAsync call builds its own argument dictionary, holding the
 * token cache, resolvers, render configuration, rendered-argument map, the dictionary itself and
 * the render context, and plugin methods read these from their scope. Rendering runs in three
 * passes: arguments with errors suppressed, then the content, then every argument again with
 * errors raised. The context's resolver exceptions are returned with the result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Abstractions.Services;
using cyroRel.Templates.Renderer.SharpScript.Models;
using ServiceStack;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// Implements an <see cref="ITemplateRenderer"/> which uses SharpScript to render templates.
    /// </summary>
    /// <seealso cref="ITemplateRenderer" />
    public class SharpScriptTemplateRenderer : ITemplateRenderer
    {
        /// <summary>
        /// Functions registered here accumulate across SetFunctions calls and are seen by every
        /// render.
        /// </summary>
        private readonly SharpScriptContext scriptContext;

        /// <summary>
        /// Stays null until SetResolvers is called, and RenderTextAsync substitutes an empty list
        /// in that case.
        /// </summary>
        private IEnumerable<ITokenResolver> resolvers;

        /// <summary>
        /// Both encoding fields are read at each render, so a change applies from the next call on.
        /// </summary>
        private bool autoEncodingEnabled;
        private Func<ITemplateAutoEncodeValue, string> autoEncodingFunction;
        /// <summary>
        /// The HTML page format's encoder is the default when auto encoding is on without a custom
        /// function.
        /// </summary>
        private readonly Func<object, string> defaultEncodeFunction = new HtmlPageFormat().EncodeValue;
        /// <summary>
        /// Values implementing IRawString are emitted through ToRawString. Anything else goes
        /// through string interpolation, which turns null into an empty string.
        /// </summary>
        private readonly Func<object, string> defaultNoEncodeFunction = (v) =>
        {
            if (v is not IRawString encodedValue)
            {
                return $"{v}";
            }

            return encodedValue.ToRawString();
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="SharpScriptTemplateRenderer"/> class.
        /// </summary>
        public SharpScriptTemplateRenderer()
        {
            // The plugin has to be in Plugins before Init, because Init is where Register adds the
            // script methods and the block.
            scriptContext = new SharpScriptContext
            {
                Plugins =
                {
                    new SharpScriptPlugin()
                }
            };

            // initialize with methods
            scriptContext.Init();
        }

        /// <summary>
        /// Sets the resolvers used to resolve tokens.
        /// </summary>
        /// <param name="resolvers">The resolvers.</param>
        /// <exception cref="System.ArgumentNullException">resolvers</exception>
        public void SetResolvers(IEnumerable<ITokenResolver> resolvers)
        {
            if (resolvers == null)
            {
                throw new ArgumentNullException(nameof(resolvers));
            }

            // Keeps the caller's sequence without enumerating it here.
            this.resolvers = resolvers;
        }

        /// <summary>
        /// Sets the functions.
        /// </summary>
        /// <param name="functionObjects">The function objects.</param>
        /// <exception cref="System.ArgumentNullException">functionObjects</exception>
        public void SetFunctions(IEnumerable<ITemplateFunctionObject> functionObjects)
        {
            if (functionObjects == null)
            {
                throw new ArgumentNullException(nameof(functionObjects));
            }

            foreach (var fnObject in functionObjects)
            {
                // GetMethods with these flags also returns inherited public methods such as
                // ToString, so those become callable too. Registering the same object twice adds
                // duplicates, and the call method takes the first match by name and parameter
                // count.
                foreach (var method in fnObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Each entry pairs the method with the instance it is invoked on.
                    scriptContext.RegisteredFunctions.Add(new RegisteredFunction(method, fnObject));
                }
            }
        }

        /// <summary>
        /// State of auto encoding of tokens.
        /// </summary>
        /// <param name="enable">Whether to enable auto encoding or not.</param>
        /// <param name="encodingFunction">The encoding function. If null, default source encoding will be used.</param>
        public void SetAutoEncoding(bool enable, Func<ITemplateAutoEncodeValue, string> encodingFunction = null)
        {
            // Only stored here and used by later renders.
            autoEncodingEnabled = enable;
            autoEncodingFunction = encodingFunction;
        }

        /// <summary>
        /// Renders the text.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="context">The context.</param>
        /// <returns>The rendered text.</returns>
        public async Task<IRenderResult> RenderTextAsync(string input, ITemplateRenderContext context)
        {
            // The context may be null, and each use below is null-checked.
            var templateContext = context?.TemplateContext;

            // prepare render result
            var result = new SharpScriptRenderResult
            {
                Content = "",
                Arguments = new Dictionary<string, string>(),
                Culture = templateContext?.Culture,
                IsDefault = context?.IsDefault ?? false
            };

            // prepare render configuration
            var renderConfiguration = new SharpScriptRenderConfiguration
            {
                AutoEncodingEnabled = autoEncodingEnabled,
                AutoEncodingFunction = autoEncodingFunction,
                DefaultEncodeFunction = defaultEncodeFunction,
                DefaultNoEncodeFunction = defaultNoEncodeFunction
            };

            // prepare arguments
            var args = new Dictionary<string, object>
            {
                { SharpScriptPlugin.CacheKey, new SharpScriptTemplateTokenCache{ Culture = templateContext?.Culture, TemplateId = templateContext?.TemplateId, TemplateData = templateContext?.TemplateData} },
                { SharpScriptPlugin.ResolversKey, resolvers ?? new List<ITokenResolver>()},
                { SharpScriptPlugin.RenderConfigurationKey, renderConfiguration },
                { SharpScriptPlugin.RenderedArgumentsKey, result.Arguments }
            };
            // The dictionary holds itself under scriptArguments so that partial can find and
            // extend the very dictionary the page renders with.
            args.Add(SharpScriptPlugin.ScriptArgumentsKey, args);

            if (context is not null)
            {
                // Added only when non-null, so r and partial receive null otherwise.
                args.Add(SharpScriptPlugin.ContextKey, context);
            }

            if (context?.Arguments != null && context.Arguments.Any())
            {
                try
                {
                    // During this pass, RenderArgumentAsync swallows errors and the resolver
                    // methods record no exceptions. An argument that refers to one declared later
                    // may therefore render incomplete here without aborting. The final pass
                    // renders it again once the other value is in the dictionary.
                    context.DoNotAddExceptions = true;
                    
                    foreach (var arg in context.Arguments)
                    {
                        await SharpScriptArgumentRenderer.RenderArgumentAsync(scriptContext, args, arg.Key, arg.Value, context, renderConfiguration, result.Arguments);
                    }
                }
                finally
                {
                    // Resetting in finally keeps the flag from staying set after this pass, so the
                    // later passes record errors.
                    context.DoNotAddExceptions = false;
                }
            }

            // For null or empty input, Content stays "".
            if (!string.IsNullOrEmpty(input))
            {
                try
                {
                    // prepare page
                    var page = scriptContext.OneTimePage(input);
                    // The whole input serves as the key passed to a custom encoder for content.
                    page.Format.EncodeValue = !autoEncodingEnabled ? defaultNoEncodeFunction : autoEncodingFunction != null
                        ? (val) =>  autoEncodingFunction(new AutoEncodeValue { RenderType = RenderType.Content, Key = input, Value = val, Context = templateContext, DefaultEncode = defaultEncodeFunction, DefaultNoEncode = defaultNoEncodeFunction })
                        : defaultEncodeFunction;

                    // set default culture
                    if (context?.TemplateContext is not null && !string.IsNullOrEmpty(context.TemplateContext.Culture))
                    {
                        // Handled as for arguments: only a non-empty culture sets DefaultCulture,
                        // and an invalid one fails the content render.
                        page.Args["DefaultCulture"] = new CultureInfo(context.TemplateContext.Culture);
                    }

                    // prepare page arguments
                    var spResult = new PageResult(page)
                    {
                        Args = args
                    };

                    // Without a context, the default token means the render cannot be cancelled.
                    result.Content = await spResult.RenderScriptAsync(templateContext?.CancellationToken ?? default);
                    
                    // A Dictionary<string, object> left in the arguments under passingObjects is
                    // merged into the result. An entry of any other type is ignored.
                    if (spResult.Args.TryGetValue(SharpScriptPlugin.PassingObjects, out var passingObjects))
                    { 
                        if (passingObjects is Dictionary<string, object> passingObjs)
                        {
                            result.PassingObjects = result.PassingObjects.Merge(passingObjs);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Unlike the first pass, content errors always propagate, with the input text
                    // as the key.
                    throw new RenderException(RenderType.Content, key: input, message: "Error while rendering template content.", innerException: exception);
                }
            }

            // This pass renders every argument again, including any a partial added during the
            // content render. The dictionary now holds values from the first pass and from the
            // content, so references that failed before can now resolve.
            if (context?.Arguments != null && context.Arguments.Any())
            {
                foreach (var arg in context.Arguments)
                {
                    try
                    {
                        // prepare page
                        var page = scriptContext.OneTimePage(arg.Value.ToString());
                        // Each argument's own key is passed to a custom encoder.
                        page.Format.EncodeValue = !autoEncodingEnabled ? defaultNoEncodeFunction : autoEncodingFunction != null
                            ? (val) => autoEncodingFunction(new AutoEncodeValue { RenderType = RenderType.Argument, Key = arg.Key, Value = val, Context = templateContext, DefaultEncode = defaultEncodeFunction, DefaultNoEncode = defaultNoEncodeFunction })
                            : defaultEncodeFunction;

                        // set default culture
                        if (context.TemplateContext is not null && !string.IsNullOrEmpty(context.TemplateContext.Culture))
                        {
                            page.Args["DefaultCulture"] = new CultureInfo(context.TemplateContext.Culture);
                        }

                        // prepare page arguments
                        var spResult = new PageResult(page)
                        {
                            Args = args
                        };

                        var rendered = await spResult.RenderScriptAsync(templateContext?.CancellationToken ?? default);
                        // This pass updates only the dictionary and the result, not
                        // TemplateContext.Values.
                        args[arg.Key] = rendered;
                        result.Arguments[arg.Key] = rendered;
                    }
                    catch (Exception exception)
                    {
                        // Argument errors now propagate, with the raw argument text as the key.
                        throw new RenderException(RenderType.Argument, key: arg.Value, message: $"Error while rendering template argument {arg.Key}.", innerException: exception);
                    }
                }
            }

            if (context is not null)
            {
                // The result takes the context's own list, which holds everything the resolver
                // methods recorded during this render.
                result.ResolverExceptions = context.ResolverExceptions;
            }

            return result;
        }
    }
}
