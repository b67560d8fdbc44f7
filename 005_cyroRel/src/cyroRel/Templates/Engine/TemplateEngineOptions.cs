/*
 * Collects the settings a TemplateEngine is built from: renderer, token resolvers, function
 * objects, transformer pipelines and auto-encoding, set through fluent methods that return this
 * same instance. When a service collection is supplied, the renderer and resolvers are also
 * registered there as singletons, which is how the dependency injection constructor of
 * TemplateEngine can receive them. Without one, instances are kept in the properties or created
 * through a parameterless constructor.
 */
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Abstractions.Models.Options;
using cyroRel.Templates.Abstractions.Services;
using cyroRel.Templates.Common.Options;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;

namespace cyroRel.Templates.Engine;

/// <summary>
/// Represents options for configuring a template engine.
/// </summary>
/// <remarks>
/// This class provides methods for configuring the template renderer, token resolvers, and auto encoding.
/// </remarks>
public class TemplateEngineOptions : TemplateOptions<ITemplateEngineOptions>, ITemplateEngineOptions
{
    /// <inheritdoc />
    public IList<ITokenResolver> TokenResolvers { get; set; } = new System.Collections.Generic.List<ITokenResolver>();

    /// <inheritdoc />
    public bool AutoEncodingEnabled { get; set; } = true;

    /// <inheritdoc />
    public IList<ITemplateFunctionObject> FunctionObjects { get; set; } = new System.Collections.Generic.List<ITemplateFunctionObject>();

    /// <inheritdoc />
    public IList<ITemplateTransformerPipeline> TransformerPipelines { get; set; } = new System.Collections.Generic.List<ITemplateTransformerPipeline>();

    public TemplateEngineOptions(IServiceCollection? services = default) : base(services)
    {
        TokenResolvers = new System.Collections.Generic.List<ITokenResolver>();
    }

    /// <inheritdoc/>
    public ITemplateRenderer? Renderer { get; set; }

    /// <inheritdoc/>
    public Func<ITemplateAutoEncodeValue, string?>? AutoEncodingFunction { get; set; }

    /// <inheritdoc />
    public ITemplateEngineOptions SetTemplateRenderer<T>(T? instance = null) where T : class, ITemplateRenderer
    {
        // There are three cases. A given instance is stored and, when services exist, registered
        // as a singleton. With services but no instance, only the type is registered and Renderer
        // stays null. With neither, T is created through its parameterless constructor, and any
        // failure, such as a missing constructor, is wrapped in a plain Exception.
        if (instance != null)
        {
            Renderer = instance;
            Services?.AddSingleton<ITemplateRenderer>(instance);
        }
        else if (Services != null)
            Services.AddSingleton<ITemplateRenderer, T>();
        else
        {
            try
            {
                Renderer = Activator.CreateInstance(typeof(T)) as ITemplateRenderer;
            }
            catch (Exception ex)
            {
                throw new Exception($"Error while creating instance of type {typeof(T)} via parameterless contructor.", ex);
            }
        }
        return this;
    }

    /// <inheritdoc />
    public ITemplateEngineOptions AddTokenResolver<T>(T? instance = default) where T : class, ITokenResolver
    {
        // The same three cases as SetTemplateRenderer apply. When only the type is registered with
        // services, TokenResolvers is left unchanged and the resolver exists solely as a service
        // registration.
        if (instance != null)
        {
            TokenResolvers.Add(instance);
            Services?.AddSingleton<ITokenResolver>(instance);
        }
        else if (Services != null)
            Services.AddSingleton<ITokenResolver, T>();
        else
        {
            try
            {
                // If the created object is not an ITokenResolver, nothing is added and no error is
                // raised.
                if (Activator.CreateInstance(typeof(T)) is ITokenResolver resolver)
                    TokenResolvers.Add(resolver);
            }
            catch (Exception ex)
            {
                throw new Exception($"Error while creating instance of type {typeof(T)} via parameterless contructor.", ex);
            }
        }
        return this;
    }

    /// <inheritdoc />
    public ITemplateEngineOptions SetAutoEncoding(bool enable, Func<ITemplateAutoEncodeValue, string?>? encodingFunction = null)
    {
        // Both values are overwritten, so calling without a function clears any function set
        // earlier.
        AutoEncodingEnabled  = enable;
        AutoEncodingFunction = encodingFunction;
        return this;
    }

    /// <inheritdoc />
    public ITemplateEngineOptions AddFunctionObject(ITemplateFunctionObject function)
    {
        if (function == null) throw new ArgumentNullException(nameof(function));
        FunctionObjects.Add(function);
        return this;
    }

    /// <inheritdoc />
    public ITemplateEngineOptions AddTransformerPipeline(ITemplateTransformerPipeline pipeline)
    {
        if (pipeline == null) throw new ArgumentNullException(nameof(pipeline));
        // There is no duplicate check here, and TemplateEngine also adds these pipelines without
        // its same-type check.
        TransformerPipelines.Add(pipeline);
        return this;
    }
}
