/*
 * Exposes the script method r, which resolves an additional-resource name. It looks first in the
 * render context's AdditionalResources dictionary and otherwise asks the storage provider. A plain
 * name returns the resource as stored. A name followed by a member path, split at the first '.' or
 * '[', has its head resolved, passed through JsonTools.Parse and bound in a fresh scope, where the
 * full expression is then evaluated. Storage failures and unresolved names are recorded on the
 * context as ResolverExceptions unless DoNotAddExceptions is set.
 */
using System;
using System.Collections.Generic;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Renderer.SharpScript.Json;
using ServiceStack;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript.SharpScriptPlugins
{
    /// <summary>
    /// Resolves additional resource tokens as method.
    /// </summary>
    public class AdditionalResourcesResolveMethods : ScriptMethods
    {
        /// <summary>
        /// Resolves the token.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="variable">The token.</param>
        /// <returns>Resolved token.</returns>
        public object r(ScriptScopeContext scope, string variable)
        {
            // The context is null when the renderer was called without one, and both helpers
            // handle that case.
            var context = scope.GetArgument(SharpScriptPlugin.ContextKey) as ITemplateRenderContext;
            // For "labels.title" this gives 6 and for "items[0]" it gives 5. Both -1 (no
            // separator) and 0 (a leading separator) fall through to the plain-name lookup at the
            // end.
            var tokenSplit = variable.IndexOfAny(SharpScriptPlugin.ObjectResolveSplitter);
            if (tokenSplit > 0)
            {
                var tokenName = variable.Substring(0, tokenSplit);
                var toSplit = variable.Substring(tokenSplit);

                // Only the head is looked up: "labels.title" resolves "labels", and ".title" is
                // kept for evaluation.
                var resolvedValue = ResolveFromContext(tokenName, context) ?? ResolveFromStorageProvider(tokenName, context);
                if (resolvedValue != null)
                {
                    var parsedValue = JsonTools.Parse(resolvedValue);
                    var passNewContext = JS.CreateScope(new Dictionary<string, object>
                    {
                        {tokenName, parsedValue}
                    });

                    // Binding the parsed value under the head name lets the full expression, for
                    // example "labels.title", walk into it.
                    return JS.eval(tokenName + toSplit, passNewContext);
                }

                // A null here needs no extra record, because the storage lookup has already added
                // any resolver exception.
                return null;
            }

            // Without a path, the value is returned without JSON parsing.
            return ResolveFromContext(variable, context) ?? ResolveFromStorageProvider(variable, context);
        }

        private static object ResolveFromContext(string variable, ITemplateRenderContext context)
        {
            // The key is checked before indexing, so a missing key yields null and the storage
            // provider is tried next.
            if (context?.AdditionalResources == null || !context.AdditionalResources.ContainsKey(variable))
            {
                return null;
            }

            return context.AdditionalResources[variable];
        }

        private static object ResolveFromStorageProvider(string variable, ITemplateRenderContext context)
        {
            if (context?.StorageProvider != null && context.TemplateContext != null)
            {
                try
                {
                    // The call blocks on the task because this method returns synchronously. If
                    // the provider returns null without throwing, that null is returned at once
                    // and no not-resolved record is added.
                    return context.StorageProvider.GetAdditionalResourceAsync(context.TemplateContext.TemplateId, context.TemplateContext.Culture, variable, context.TemplateContext.CancellationToken).Result;
                }
                catch (Exception exception)
                {
                    // After this record, execution falls through, so a thrown error also adds the
                    // TokenNotResolvedException below, which gives two entries.
                    if (!context.DoNotAddExceptions)
                    {
                        context.ResolverExceptions.Add(new ResolverException
                        {
                            Exception = exception,
                            Token = new SharpScriptTemplateToken
                            {
                                Culture = context.TemplateContext.Culture,
                                Name = variable,
                                TemplateId = context.TemplateContext.TemplateId,
                                TemplateData = context.TemplateContext.TemplateData
                            },
                            IsAdditionalResource = true
                        });
                    }
                }
            }

            // The null-conditionals are needed because this point is also reached when context or
            // its TemplateContext is null.
            var notResolvedToken = new SharpScriptTemplateToken
            {
                Culture = context?.TemplateContext?.Culture,
                Name = variable,
                TemplateId = context?.TemplateContext?.TemplateId,
                TemplateData = context?.TemplateContext?.TemplateData
            };

            if (context != null && !context.DoNotAddExceptions)
            {
                context.ResolverExceptions.Add(new ResolverException
                {
                    Exception = new TokenNotResolvedException(notResolvedToken, ExceptionLocation.Additional),
                    Token = notResolvedToken,
                    IsAdditionalResource = true
                });
            }

            return null;
        }
    }
}
