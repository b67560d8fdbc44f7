/*
 * Registers the handler with dependency injection and binds its options to the caller's
 * configuration delegate.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace cyroRel.Web.Secure.DI
{
    public static class SecureParamsHandlerExtensions
    {
        public static void AddSecureParamsHandler(this IServiceCollection services, Action<SecureParamsHandlerOptions> options)
        {
            // With a singleton lifetime, every consumer of the container shares one handler and
            // its Crypto instance.
            services.AddSingleton<ISecureParamsHandler, SecureParamsHandler>();
            services.Configure<SecureParamsHandlerOptions>(options);
        }

    }
}
