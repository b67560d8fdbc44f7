/*
 * Registers the tus upload services. It expands and creates the temp directory, then adds a scoped
 * worker, one shared configuration, the cleanup background service and a form enricher bound to
 * the disk store.
 */
using cyroRel.Web.Domain.Enricher;
using cyroRel.Web.Server.Tus.Enricher;
using Microsoft.Extensions.DependencyInjection;
using tusdotnet.Stores;


namespace cyroRel.Web.Server.Tus
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddTusServices(this IServiceCollection services, TusOptions tusOptions)
        {
            if (tusOptions == null) throw new ArgumentNullException(nameof(tusOptions));

            // The expanded path is written back into the options object, so the configuration, the
            // worker and the cleanup job all see a real path such as the user's temp folder
            // instead of "%TEMP%".
            tusOptions.TusTempDir = Environment.ExpandEnvironmentVariables(tusOptions.TusTempDir);
            if (!Directory.Exists(tusOptions.TusTempDir))
            {
                Directory.CreateDirectory(tusOptions.TusTempDir);
            }

            services.AddScoped<ITusWorker, TusWorker>();

            // The factory runs when the configuration is first resolved, and that single instance
            // is then reused by every request and by the cleanup service.
            services.AddSingleton(serviceProvider => TusConfigurationExtensions.CreateTusConfiguration(serviceProvider, tusOptions));

            services.AddHostedService<TusCleanupHostedService>();

            services.AddSingleton<IFormEnricher, TusFormEnricher<TusDiskStore>>();

            return services;
        }
    }


}
