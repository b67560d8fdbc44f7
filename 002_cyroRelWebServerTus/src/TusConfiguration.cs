/*
 * Provides the tus server configuration. It adds the app's options to the library configuration
 * type, builds one shared instance at startup, and for each request builds a copy whose event
 * handlers point at that request's scoped TusWorker. The store, route and sliding expiration are
 * created once and shared by every copy.
 */
namespace cyroRel.Web.Server.Tus
{
    using System;
    using System.Threading.Tasks;
    using cyroRel.Web.Domain.Services;
    using Microsoft.Extensions.DependencyInjection;
    using tusdotnet.Interfaces;
    using tusdotnet.Models;
    using tusdotnet.Models.Configuration;
    using tusdotnet.Models.Expiration;
    using tusdotnet.Stores;

    /// <summary>
    /// TusOptions travels with the configuration so the worker and the cleanup job can read the
    /// temp directory and the scanning switches from it.
    /// </summary>
    public class TusConfiguration : DefaultTusConfiguration
    {
        public TusOptions? TusOptions { get; set; }
    }

    public static class TusConfigurationExtensions
    {
        /// <summary>
        /// Parsed from the upload's "mode" metadata by TusWorker. Only ModifyDocument requires an
        /// "itemUri" and is handled on upload completion.
        /// </summary>
        public enum UploadMode
        {
            CreateDocument,
            ModifyDocument
        }

        /// <summary>
        /// Builds one configuration shared by all requests; UseTusConfiguration copies it per
        /// request and sets the callbacks in that copy's Events.
        /// </summary>
        public static TusConfiguration CreateTusConfiguration(IServiceProvider serviceProvider, TusOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));

            var tusConfiguration = new TusConfiguration
            {
                TusOptions = options,
                Store = new TusDiskStore(options.TusTempDir, true),
                UrlPath = options.UploadRoute,
                Expiration = new SlidingExpiration(TimeSpan.FromMinutes(options.ExpirationMinutes)),
                Events = new Events()
            };

            return tusConfiguration;
        }

        /// <summary>
        /// Builds a per-request copy of the shared configuration whose event handlers use the
        /// scoped worker of that request.
        /// </summary>
        public static Task<DefaultTusConfiguration> UseTusConfiguration(this Microsoft.AspNetCore.Http.HttpContext httpContext)
        {
            if (httpContext == null) throw new ArgumentNullException(nameof(httpContext));

            var sharedConfiguration = httpContext.RequestServices.GetRequiredService<TusConfiguration>();
            // Events is new here, so handlers bound to one request's worker never end up in the
            // shared instance. Store is shared, so every request writes into the same directory.
            var tusConfiguration = new TusConfiguration
            {
                TusOptions = sharedConfiguration.TusOptions,
                Store = sharedConfiguration.Store,
                UrlPath = sharedConfiguration.UrlPath,
                Expiration = sharedConfiguration.Expiration,
                Events = new Events()
            };
            // ITusWorker is registered as scoped, so this resolves the worker of the current
            // request together with its own licensing service and scanner.
            var tusWorker = httpContext.RequestServices.GetRequiredService<ITusWorker>();
           
            tusConfiguration.Events.OnAuthorizeAsync = tusWorker.OnAuthorizeAsync;
            tusConfiguration.Events.OnBeforeCreateAsync = tusWorker.OnBeforeCreateAsync;
            tusConfiguration.Events.OnFileCompleteAsync = tusWorker.OnFileCompleteAsync;
            tusConfiguration.Events.OnCreateCompleteAsync = tusWorker.OnCreateCompleteAsync;
            tusConfiguration.Events.OnDeleteCompleteAsync = tusWorker.OnDeleteCompleteAsync;

            // No awaited work is needed, so the finished copy is wrapped in a completed task.
            return Task.FromResult<DefaultTusConfiguration>(tusConfiguration);
        }
    }
}
