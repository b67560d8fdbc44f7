using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Renderer.SharpScript.Json;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript.SharpScriptPlugins
{
    /// <summary>
    /// Resolves tokens as method: {{ t('docName') }}, or with a path on the value,
    /// {{ t('order.items[0]') }}. The inline resolver of the template context is asked first, then
    /// the registered resolvers in turn; the first value given is cached for the render.
    /// </summary>
    public class TokenResolveMethods : ScriptMethods
    {
        /// <summary>
        /// Resolves the token.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="variable">The token, optionally followed by a path.</param>
        /// <returns>Resolved token, or null when no resolver knew it.</returns>
        public object t(ScriptScopeContext scope, string variable)
        {
            if (variable == null)
            {
                throw new ArgumentNullException(nameof(variable));
            }

            // Same split as for additional resources: only the root name is resolved, the rest is
            // evaluated on the (JSON-parsed) value.
            var tokenSplit = variable.IndexOfAny(SharpScriptPlugin.ObjectResolveSplitter);
            if (tokenSplit > 0)
            {
                var tokenName = variable.Substring(0, tokenSplit);
                var resolvedValue = Resolve(scope, tokenName);
                if (resolvedValue == null)
                {
                    return null;
                }

                var passNewContext = JS.CreateScope(new Dictionary<string, object>
                {
                    { tokenName, JsonTools.Parse(resolvedValue) }
                });
                return JS.eval(tokenName + variable.Substring(tokenSplit), passNewContext);
            }

            return Resolve(scope, variable);
        }

        private static object Resolve(ScriptScopeContext scope, string name)
        {
            var cache = scope.GetArgument(SharpScriptPlugin.CacheKey) as ITokenResolverCache;
            if (cache != null && cache.TryGet(name, out var cached))
            {
                return cached;
            }

            var context = scope.GetArgument(SharpScriptPlugin.ContextKey) as ITemplateRenderContext;
            var templateContext = context?.TemplateContext;
            var token = new SharpScriptTemplateToken
            {
                Name = name,
                Culture = templateContext?.Culture,
                TemplateId = templateContext?.TemplateId,
                TemplateData = templateContext?.TemplateData
            };

            var resolvers = new List<Func<IToken, ITemplateContext, Task<TokenResolverResult>>>();
            if (templateContext?.InlineResolver != null)
            {
                resolvers.Add(templateContext.InlineResolver);
            }

            if (scope.GetArgument(SharpScriptPlugin.ResolversKey) is IEnumerable<ITokenResolver> registered)
            {
                foreach (var resolver in registered)
                {
                    resolvers.Add(resolver.ResolveAsync);
                }
            }

            foreach (var resolve in resolvers)
            {
                try
                {
                    var result = resolve(token, templateContext).GetAwaiter().GetResult();
                    if (result != null && result.Resolved)
                    {
                        return cache != null ? cache.AddToCache(name, result.Value) : result.Value;
                    }
                }
                catch (Exception exception)
                {
                    // A failing resolver is recorded and the next one is asked.
                    AddException(context, token, exception);
                }
            }

            AddException(context, token, new TokenNotResolvedException(token, ExceptionLocation.Resolver));
            return null;
        }

        private static void AddException(ITemplateRenderContext context, IToken token, Exception exception)
        {
            // Without a context, or during the argument pre-pass, nothing is recorded.
            if (context != null && !context.DoNotAddExceptions)
            {
                context.ResolverExceptions.Add(new ResolverException
                {
                    Exception = exception,
                    Token = token,
                    IsAdditionalResource = false
                });
            }
        }
    }
}
