/*
 * Registers the template engine and its parts in a dependency injection container. The engine is
 * added as a singleton, a caller's callback fills an options object, and the renderer, storage
 * provider, token resolvers, function objects and transformer pipelines it set are then registered
 * as singletons, followed by the options instance itself.
 */
using System.Diagnostics.CodeAnalysis;

using cyroRel.Templates.Abstractions.Models.Options;
using cyroRel.Templates.Abstractions.Services;
using cyroRel.Templates.Engine;

using Microsoft.Extensions.DependencyInjection.Extensions;


namespace Microsoft.Extensions.DependencyInjection {
    public static class ServiceCollectionExtensions {
        /// <summary>
        /// Add a <see cref="ITemplateEngine"/>.
        /// </summary>
        /// <param name="services">The <see cref="IServiceCollection"/>.</param>
        /// <param name="configure">A method the be used to configure the <see cref="ITemplateEngine"/>.</param>
        /// <returns>The <see cref="IServiceCollection"/> to support chaining.</returns>
        [ExcludeFromCodeCoverage]
        public static IServiceCollection AddTemplateEngine(this IServiceCollection services, Action<ITemplateEngineOptions>? configure = null) {
            // Register the singleton services for the application
            services.AddSingleton<ITemplateEngine, TemplateEngine>();

            // The options wrap this same collection, and the callback runs before the
            // registrations below, so those registrations use the values set in configure; with no
            // callback the options keep their defaults.
            TemplateEngineOptions options = new(services);
            configure?.Invoke(options);

            if (options.Renderer != null) {
                // TryAdd keeps any ITemplateRenderer already registered, so an earlier
                // registration wins over the configured one.
                services.TryAddSingleton<ITemplateRenderer>(options.Renderer);
            }

            if (options.StorageProvider != null) {
                services.TryAddSingleton<IStorageProvider>(options.StorageProvider);
            }

            // Each entry goes through TryAddSingleton, so an entry whose service is already
            // registered is skipped rather than duplicated.
            foreach (var resolver in options.TokenResolvers) {
                services.TryAddSingleton(resolver);
            }

            foreach (var functionObject in options.FunctionObjects) {
                services.TryAddSingleton(functionObject);
            }

            foreach (var transformerPipeline in options.TransformerPipelines) {
                services.TryAddSingleton(transformerPipeline);
            }

            services.AddSingleton<ITemplateEngineOptions>(options);

            return services;
        }
    }
}
