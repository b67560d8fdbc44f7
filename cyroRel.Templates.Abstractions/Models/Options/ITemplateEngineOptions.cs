/*
 * Configuration a template engine is built from: renderer, storage provider, default sub culture,
 * token resolvers, function objects, transformer pipelines and auto encoding. The Set and Add
 * methods return the options interface, so calls can be chained.
 */
using System;
using System.Collections.Generic;
using cyroRel.Templates.Abstractions.Services;

namespace cyroRel.Templates.Abstractions.Models.Options
{
    /// <summary>
    /// Configuration of a template engine.
    /// </summary>
    public interface ITemplateEngineOptions
    {
        ITemplateRenderer? Renderer { get; set; }

        IStorageProvider? StorageProvider { get; set; }

        /// <summary>Sub culture that marks the default templates (see CultureReducer).</summary>
        string? DefaultSubCulture { get; set; }

        IList<ITokenResolver> TokenResolvers { get; set; }

        IList<ITemplateFunctionObject> FunctionObjects { get; set; }

        IList<ITemplateTransformerPipeline> TransformerPipelines { get; set; }

        /// <summary>
        /// SetAutoEncoding takes the same pair of values as this flag and AutoEncodingFunction.
        /// </summary>
        bool AutoEncodingEnabled { get; set; }

        /// <summary>
        /// Custom encoder handed each value about to be written, with the renderer's default encode
        /// and no-encode functions.
        /// </summary>
        Func<ITemplateAutoEncodeValue, string?>? AutoEncodingFunction { get; set; }

        /// <summary>
        /// The renderer type is fixed by T; an instance may be passed or left null.
        /// </summary>
        ITemplateEngineOptions SetTemplateRenderer<T>(T? instance = null) where T : class, ITemplateRenderer;

        /// <summary>
        /// Takes a resolver type and an optional instance, like SetTemplateRenderer.
        /// </summary>
        ITemplateEngineOptions AddTokenResolver<T>(T? instance = default) where T : class, ITokenResolver;

        ITemplateEngineOptions SetAutoEncoding(bool enable, Func<ITemplateAutoEncodeValue, string?>? encodingFunction = null);

        ITemplateEngineOptions AddFunctionObject(ITemplateFunctionObject function);

        ITemplateEngineOptions AddTransformerPipeline(ITemplateTransformerPipeline pipeline);
    }
}
