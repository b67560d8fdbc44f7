using System;
using cyroRel.Core.API.Extensions.ClientProvider;
// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtensions
{  
  public static IServiceCollection AddCoreApiClients(this IServiceCollection services, Microsoft.Extensions.Configuration.IConfiguration configuration)
  {
    // Both addresses are checked up front, so a missing or blank setting fails at registration
    // instead of on the first call.
    var cyroRelIdentity = configuration["urls:cyroRelIdentity"];
    if (string.IsNullOrWhiteSpace(cyroRelIdentity))
      throw new ArgumentNullException(nameof(cyroRelIdentity), "Missing cyroRelIdentity Url!");
    
    var cyroRelCore = configuration["urls:cyroRelCore"];
    if (string.IsNullOrWhiteSpace(cyroRelCore))
      throw new ArgumentNullException(nameof(cyroRelCore), "Missing cyroRelCore Url!");
    
    // The factory defers construction until the first resolve, and the single instance is shared
    // by every consumer for the container's lifetime.
    // The identity client id and secret come from configuration (urls:IdentityClientId / urls:IdentityClientSecret).
    var clientId = configuration["urls:IdentityClientId"];
    var clientSecret = configuration["urls:IdentityClientSecret"];
    services.AddSingleton<ICoreApiClients>(_ => new CoreApiClients(cyroRelCore, cyroRelIdentity, null, clientId, clientSecret));
    return services;
  }
}
