/*
 * Renders templates. The engine keeps token resolvers, function objects and transformer pipelines
 * in concurrent bags, and shares the resolver and function bags with its renderer. A call to
 * RenderTemplateAsync runs in a fixed order: BeforeRender pipelines, loading the template text
 * from the storage provider or taking it from the context, setting the thread culture, stripping
 * the leading arguments, rendering, then AfterRender pipelines with the result. Validate wraps the
 * same render and turns resolver failures and thrown exceptions into validation messages, using
 * HandleException to dig through exception chains for the deepest library exception.
 */
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Abstractions.Models.Options;
using cyroRel.Templates.Abstractions.Services;
using cyroRel.Templates.Common.Arguments;
using cyroRel.Templates.Common.Culture;
using cyroRel.Templates.Engine.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Templates.Engine;

public class TemplateEngine : ITemplateEngine
{
    /// <summary>
    /// InitEngine replaces these bags. The resolver and function bag instances are the ones handed
    /// to the renderer, so later registrations go into those same objects.
    /// </summary>
    private ConcurrentBag<ITokenResolver> resolvers;
    private ConcurrentBag<ITemplateFunctionObject> functions;
    private ConcurrentBag<ITemplateTransformerPipeline> pipelines;
    private ITemplateRenderer templateRenderer;
    private IStorageProvider? storageProvider;
    private IArgumentParser argumentParser;
    private CultureReducer cultureReducer;

    /// <summary>
    /// The options must already carry a renderer, or InitEngine throws InvalidOperationException.
    /// </summary>
    public TemplateEngine(ITemplateEngineOptions options)
    {
        if (options == null) throw new ArgumentNullException(nameof(options));
        InitEngine(options);
    }

    /// <summary>
    /// This method is exclusively used by DependencyInjection and should not be used publicly.
    /// </summary>
    public TemplateEngine(ITemplateRenderer templateRenderer,
                          IEnumerable<ITokenResolver> resolvers,
                          IEnumerable<ITemplateFunctionObject> functions, 
                          ITemplateEngineOptions options,
                          IEnumerable<ITemplateTransformerPipeline> pipelines,
                          IStorageProvider? storageProvider = default)
    {
        // Injected services overwrite whatever the options held for the renderer, resolvers,
        // storage, functions and pipelines before the shared InitEngine runs. The options'
        // auto-encoding and default sub-culture settings are kept.
        options.Renderer = templateRenderer;
        options.TokenResolvers = resolvers.ToList();
        options.StorageProvider = storageProvider;
        options.FunctionObjects = functions.ToList();
        options.TransformerPipelines = pipelines.ToList();
        InitEngine(options);
    }

    /// <summary>
    /// Order matters here: the bags are created and passed to the renderer before any entry is
    /// added, so additions land in the bags the renderer received. Resolvers go through
    /// RegisterTokenResolver, so two resolvers of the same runtime type make construction throw.
    /// Functions have no such check.
    /// </summary>
    private void InitEngine(ITemplateEngineOptions options)
    {
        this.templateRenderer = options.Renderer ?? 
                                throw new InvalidOperationException($"TemplateEngine cant be created without a {nameof(ITemplateRenderer)}");
        this.storageProvider = options.StorageProvider;
        cultureReducer = new CultureReducer(options.DefaultSubCulture);        
        argumentParser = new ArgumentParser();
        resolvers = new ConcurrentBag<ITokenResolver>();
        functions = new ConcurrentBag<ITemplateFunctionObject>();
        pipelines = new ConcurrentBag<ITemplateTransformerPipeline>();
        templateRenderer.SetResolvers(resolvers);
        templateRenderer.SetFunctions(functions);
        // Auto-encoding is read only here, so changing the options after construction has no
        // effect on this engine.
        templateRenderer.SetAutoEncoding(options.AutoEncodingEnabled, options.AutoEncodingFunction);
        if (options.TokenResolvers?.Any() == true)
        {
            foreach(var resolver in options.TokenResolvers)
            {
                RegisterTokenResolver(resolver);
            }
        }
        if(options.FunctionObjects?.Any() == true)
        {
            foreach(var function in options.FunctionObjects)
            {
                RegisterFunction(function);
            }
        }
        // Pipelines are added straight to the bag, skipping the same-type check that
        // AddTransformerPipeline applies.
        if (options.TransformerPipelines.Any())
        {
            foreach (var pipeline in options.TransformerPipelines)
                this.pipelines.Add(pipeline);
        }
    }

    public void RegisterFunction(ITemplateFunctionObject function)
    {
        if (function == null) throw new ArgumentNullException(nameof(function));
        functions.Add(function);
        // The function bag is handed to the renderer again after each addition.
        // RegisterTokenResolver does not repeat SetResolvers.
        templateRenderer.SetFunctions(functions);
    }

    public void RegisterTokenResolver(ITokenResolver resolver)
    {
        if (resolver == null) throw new ArgumentNullException(nameof(resolver));
        // Duplicates are judged by exact runtime type, not by instance or assignability, so a
        // subclass of a registered resolver is accepted.
        if (resolvers.Any(r => r.GetType() == resolver.GetType()))
            throw new InvalidOperationException($"There is already a resolver with the type {resolver.GetType().Name} registered.");
        resolvers.Add(resolver);        
    }

    public void AddTransformerPipeline(ITemplateTransformerPipeline pipeline)
    {
        if (pipeline == null) throw new ArgumentNullException(nameof(pipeline));
        if (this.pipelines.Any(r => r.GetType() == pipeline.GetType()))
            throw new InvalidOperationException($"There is already a TransformerPipeline with the type {pipeline.GetType().Name} registered.");
        this.pipelines.Add(pipeline);
    }

    /// <summary>
    /// This is an exact type match too: a resolver deriving from T does not count.
    /// </summary>
    public bool HasResolver<T>() where T : ITokenResolver => resolvers.Any(r => r.GetType() == typeof(T));

    /// <inheritdoc/>
    public async Task<IRenderResult> RenderTemplateAsync(ITemplateContext context)
    {
        if (context == null)
            throw new ArgumentNullException(nameof(context));

        // This local culture may be replaced by the stored template's culture below, and that
        // value is what drives the thread culture.
        var culture = context.Culture;
        IDictionary<string, object>? additionalResources = default;
        string? templateData;

        // Before template resolving
        await RunPipelinesAsync(TransformerPipelineEntry.BeforeRender, context);

        // Storage is used only when an id, a provider and a culture are all present. If any is
        // missing, the code falls back to TemplateData, so an id with a null culture is ignored
        // rather than reported.
        if (!string.IsNullOrEmpty(context.TemplateId) && storageProvider != null && culture != null)
        {
            // The culture is reduced to candidate cultures and passed to the provider as an array.
            // The returned template carries the culture it actually matched, which replaces the
            // requested one.
            var cfg = cultureReducer.Reduce(culture).ToArray();
            var template = await storageProvider.GetAsync(context.TemplateId, cfg, default, context.CancellationToken);
            if (template != null)
            {
                templateData = template.Data;
                culture = template.Culture;
                additionalResources = template.AdditionalResources;
            }
            else
            {
                throw new TemplateNotFoundException(context.TemplateId,
                                                    ExceptionLocation.Storage,
                                                    $"The storage provider does not contain a file with the id '{context.TemplateId}'",
                                                    templateId: context.TemplateId);
            }
        }
        else
        {
            // Empty or whitespace-only inline data is rejected with InvalidContextException.
            templateData = !string.IsNullOrWhiteSpace(context.TemplateData)
                         ? context.TemplateData
                         : throw new InvalidContextException(ExceptionLocation.Engine, 
                                                             $"Either {nameof(context.TemplateId)} or {nameof(context.TemplateData)} has to be set to render a template.");
        }
        var renderContext = new TemplateRenderContext
        {
            TemplateContext = context,
            CultureReducer = cultureReducer,
            AdditionalResources = additionalResources
        };
        // Setting the culture
        if (!string.IsNullOrEmpty(culture))
        {
            // The default sub-culture is stripped before building the CultureInfo, and the
            // stripped name is written back into the context, while IsDefault is checked against
            // the unstripped value. An unknown culture name makes the CultureInfo constructor
            // throw CultureNotFoundException.
            var cultureString = cultureReducer.RemoveDefaultSubCulture(culture);
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(cultureString);
            context.Culture = cultureString;
            renderContext.IsDefault = cultureReducer.IsDefault(culture);
        }
        renderContext.StorageProvider = storageProvider;
        // Arguments at the start of the template are parsed first, and the parser reports how many
        // characters they used. Only the text after that offset is rendered, so an offset of 0
        // renders the whole template.
        renderContext.Arguments = argumentParser.ParseArguments(templateData, out var offset);
        templateData = templateData?.Substring(offset);
        var result = await templateRenderer.RenderTextAsync(templateData, renderContext);
        // AfterRender pipelines receive the render result. A failure here throws, so the caller
        // never receives that result.
        await RunPipelinesAsync(TransformerPipelineEntry.AfterRender, context, result);
        return result;
    }

    public async Task<bool> TemplateExists(string templateId, string culture)
    {
        // A missing id, culture or provider gives false rather than an exception. Otherwise the
        // same culture reduction used for rendering is applied.
        if(string.IsNullOrEmpty(templateId) || string.IsNullOrEmpty(culture) || storageProvider == null)
            return false;
        var cfg = cultureReducer.Reduce(culture).ToArray();
        return await storageProvider.ExistsAsync(templateId, cfg, default);
    }

    private async Task RunPipelinesAsync(TransformerPipelineEntry order,
                                         ITemplateContext context,
                                         IRenderResult? result = null)
    {
        // ConcurrentBag does not keep insertion order, so pipelines sharing an entry point run in
        // no promised order.
        var pipelines = this.pipelines.Where(p => p.Entry == order);
        foreach (var pipeline in pipelines)
        {
            // Any failure, whether from ShouldExecute, GetTransformers or a transformer, stops the
            // remaining pipelines and surfaces as TemplateTransformerPipelineException. A
            // transformer failure ends up wrapped twice: the pipeline exception over the
            // transformer exception over the original.
            try
            {
                // Evaluate "ShouldExecute"
                if (!await pipeline.ShouldExecute(context, result))
                    continue;
                // exec pipeline if applicable.
                var transformers = await pipeline.GetTransformers();
                // Transformers run one after another, each awaited before the next, and the first
                // failure stops the rest of this pipeline.
                foreach (var transformer in transformers)
                {
                    try
                    {
                        await transformer.ExecuteAsync(context, result);
                    }
                    catch(Exception ex)
                    {
                        throw new TemplateTransformerException(transformer, 
                                                               $"Error while calling {nameof(transformer.ExecuteAsync)} on transformer with the type of {transformer.GetType().Name}", ex);
                    }
                }
            }
            catch(Exception ex)
            {
                throw new TemplateTransformerPipelineException(pipeline,
                                                                $"Error while evaluating transformer pipeline with the type of {pipeline.GetType().Name}", ex);
            }
        }
    }

    public async Task<IValidationResult> Validate(ITemplateContext context,
                                                  ValidationOptions options = ValidationOptions.None)
    {
        var result = new Models.ValidationResult();
        // A null context yields a failed result with a single error message instead of the
        // ArgumentNullException that RenderTemplateAsync would throw.
        if (context == null)
        {
            result.Successful = false;
            result.Messages = new[] { new Models.ValidationMessage
            {
                Level = ValidationMessageLevel.Error,
                Location = ExceptionLocation.All,
                Message = "Invalid TemplateContext supplied."
            }};
            return result;
        }
        try
        {
            result.RenderResult = await RenderTemplateAsync(context);
            // Without OnlyValidResolvers, any completed render counts as successful and resolver
            // failures become warnings. With it, an unresolved token fails validation and the same
            // failures become errors.
            result.Successful   = !options.HasFlag(ValidationOptions.OnlyValidResolvers) || result.RenderResult.AllTokensResolved();            
            result.Messages     = result.RenderResult.ResolverExceptions.Select(e => new Models.ValidationMessage
            {
                Level = options.HasFlag(ValidationOptions.OnlyValidResolvers)
                        ? ValidationMessageLevel.Error
                        : ValidationMessageLevel.Warning,
                Message        = e.Exception.Message,
                Exception      = e.Exception,
                SourceCode     = e.Token.TemplateData,
                Location       = e.IsAdditionalResource ? ExceptionLocation.AdditionalResource : ExceptionLocation.Resolver
            }).ToList<IValidationMessage>();
        }
        catch (Exception e)
        {
            // Render failures never escape Validate; they become messages on the returned result.
            HandleException(options, result, e);
        }
        return result;
    }

    /// <summary>
    /// Turns an exception chain into at most one validation message and marks the result
    /// unsuccessful. An AggregateException is instead split, with each inner exception handled
    /// separately.
    /// </summary>
    private static void HandleException(ValidationOptions      options,
                                        Models.ValidationResult result,
                                        Exception e)
    {
        if(e is AggregateException aggregate)
        {
            foreach (var ex in aggregate.InnerExceptions)
            {
                HandleException(options, result, ex);
            }
            return;
        }
        // The list holds the chain from outermost to root, for example [pipeline exception,
        // transformer exception, InvalidOperationException].
        var exceptions = new List<Exception> { e };                                                    
        // fetch root cause
        var ex1 = e;
        while (ex1.InnerException != null)
        {
            exceptions.Add(ex1.InnerException);
            ex1 = ex1.InnerException;
        }
        // A library exception at the root already carries location, line, column and snippet, so
        // it is reported as is.
        if(ex1 is CyroRelTemplatesBaseException cyroRelTemplatesBaseException)
        {
            result.Messages.Add(new Models.ValidationMessage
            {
                Level      = ValidationMessageLevel.Error,
                Message    = cyroRelTemplatesBaseException.Message,
                Exception  = cyroRelTemplatesBaseException,
                SourceCode = cyroRelTemplatesBaseException.SourceCode,
                Location   = cyroRelTemplatesBaseException.Location,
                Column     = cyroRelTemplatesBaseException.Column,
                Line       = cyroRelTemplatesBaseException.Line,
                Snipet     = cyroRelTemplatesBaseException.Snipet
            });
        }
        else
        {
            // get error from the most inner exception of type CyroRelTemplatesBaseException
            for (var i=exceptions.Count - 1;i>=0;i--)
            {
                // Walking from the root outward finds the deepest library exception. In the
                // example chain the transformer exception is picked, and the message becomes
                // "Error while calling ExecuteAsync on transformer with the type of Foo: " plus
                // the root message. If no library exception is in the chain, no message is added,
                // but the result is still marked failed.
                if (exceptions[i] is CyroRelTemplatesBaseException cyroRelTemplatesBaseException1)
                {
                    var message = cyroRelTemplatesBaseException1.Message;
                    // Trailing periods are removed so the joined message does not read ".:".
                    while(message.EndsWith("."))
                        message = message.Remove(message.Length-1);
                    result.Messages.Add(new Models.ValidationMessage
                    {
                        Level      = ValidationMessageLevel.Error,
                        Message    = message + ": " + ex1.Message,
                        Exception  = ex1,
                        SourceCode = cyroRelTemplatesBaseException1.SourceCode,
                        Location = cyroRelTemplatesBaseException1.Location,
                        Column = cyroRelTemplatesBaseException1.Column,
                        Line = cyroRelTemplatesBaseException1.Line,
                        Snipet = cyroRelTemplatesBaseException1.Snipet
                    });
                    break;
                }
            }            
        }
        result.Successful = false;
    }
}
