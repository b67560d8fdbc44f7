using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ClientProvider = cyroRel.Core.AdminAPI.Extensions.ClientProvider;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtensions 
    {
        /// <summary>
        /// Регистрация "глобальной" фабрики клиентов.
        /// <inheritdoc cref="ClientProvider.IAdminApiClients"/>
        /// </summary>
        public static IServiceCollection AddAdminApiClients(this IServiceCollection services, IConfiguration configuration)
        {
            // Both service addresses are checked here, at registration, so a missing or blank
            // setting fails at startup instead of on the first resolve of the client factory.
            var cyroRelIdentity = configuration["urls:cyroRelIdentity"];
            if (string.IsNullOrWhiteSpace(cyroRelIdentity)) throw new ArgumentNullException(nameof(cyroRelIdentity), "Missing cyroRelIdentity Url!");
            var cyroRelCore = configuration["urls:cyroRelCore"];
            if (string.IsNullOrWhiteSpace(cyroRelCore)) throw new ArgumentNullException(nameof(cyroRelCore), "Missing cyroRelCore Url!");

            // One factory instance is shared by the whole container; the two addresses are read
            // once and later configuration changes are not picked up.
            // The identity client id and secret come from configuration (urls:IdentityClientId / urls:IdentityClientSecret).
            var clientId = configuration["urls:IdentityClientId"];
            var clientSecret = configuration["urls:IdentityClientSecret"];
            _ = services.AddSingleton<ClientProvider.IAdminApiClients>(_ => new ClientProvider.AdminApiClients(cyroRelCore, cyroRelIdentity, null, clientId, clientSecret));

            return services;
        }
    }
}
