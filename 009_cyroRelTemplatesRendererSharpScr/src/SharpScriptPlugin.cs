using System;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Renderer.SharpScript.SharpScriptPlugins;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// Provides access to methods and scope objects.
    /// </summary>
    /// <seealso cref="IScriptPlugin" />
#pragma warning disable CS0618
    public class SharpScriptPlugin : IScriptPlugin
#pragma warning restore CS0618
    {
        /// <summary>
        /// The cache key used to indicate value whether to cache tokens or not.
        /// </summary>
        public const string CacheKey = "cache";

        /// <summary>
        /// The context key.
        /// </summary>
        public const string ContextKey = "context";

        /// <summary>
        /// The resolvers key.
        /// </summary>
        public const string ResolversKey = "resolvers";

        /// <summary>
        /// The passing objects key.
        /// </summary>
        public const string PassingObjects = "passingObjects";

        /// <summary>
        /// The render configuration key.
        /// </summary>
        public const string RenderConfigurationKey = "renderConfiguration";

        /// <summary>
        /// The rendered arguments key.
        /// </summary>
        public const string RenderedArgumentsKey = "renderedArguments";

        /// <summary>
        /// The script arguments key.
        /// </summary>
        public const string ScriptArgumentsKey = "scriptArguments";

        /// <summary>
        /// Object resolve splitter used for some methods.
        /// </summary>
        public static readonly char[] ObjectResolveSplitter = new[] { '.', '[' };

        /// <summary>
        /// Registers methods to the supplied <paramref name="context" />.
        /// </summary>
        /// <param name="context">The <see cref="ScriptContext" /> used in this context.</param>
        /// <exception cref="System.ArgumentNullException">context</exception>
        public void Register(ScriptContext context)
        {
            // A null context is reported with ContextKey as the parameter name, whose value equals
            // the parameter's name.
            if (context == null)
            {
                throw new ArgumentNullException(ContextKey);
            }

            // Methods registered here are available to every page of this context, including
            // arguments and partials rendered as one-time pages.
            context.ScriptMethods.Add(new TokenResolveMethods());
            context.ScriptMethods.Add(new PartialMethods());
            context.ScriptMethods.Add(new CallMethods());
            context.ScriptMethods.Add(new AdditionalResourcesResolveMethods());
            context.ScriptMethods.Add(new SetValMethod());
            context.ScriptBlocks.Add(new PassingCompoundScriptBlock());
        }
    }
}
