/*
 * Registers WcfServerAccess as the single shared ICyroRelWcf instance.
 */
using Microsoft.Extensions.DependencyInjection;

namespace cyroRel.DORMELIA.CMIS;

public partial class Startup
{
  partial void AddWcfAccess(IServiceCollection services) => services.AddSingleton<ICyroRelWcf, WcfServerAccess>();
}
