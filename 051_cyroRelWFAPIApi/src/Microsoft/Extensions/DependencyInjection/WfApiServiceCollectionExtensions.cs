using System;
using cyroRel.WF.API.ClientProvider;
using Microsoft.Extensions.Configuration;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection
{
    public static class WfApiServiceCollectionExtensions
    {
        /// <summary>
        /// Registers one shared <see cref="IWfApiClients"/> for the WF service at "Urls:cyroRelWF";
        /// "cyroRelWF:ApiKey", when set, is sent as the X-APIKEY header. A missing URL fails here,
        /// at registration.
        /// </summary>
        public static IServiceCollection AddWfApiClients(this IServiceCollection services, IConfiguration configuration)
        {
            var cyroRelWF = configuration["Urls:cyroRelWF"];
            if (string.IsNullOrWhiteSpace(cyroRelWF))
                throw new ArgumentNullException(nameof(cyroRelWF), "Missing cyroRelWF Url!");

            var apiKey = configuration["cyroRelWF:ApiKey"];

            services.AddSingleton<IWfApiClients>(_ => new WfApiClients(cyroRelWF, apiKey));
            return services;
        }
    }
}
