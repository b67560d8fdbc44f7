using Microsoft.Extensions.DependencyInjection;

namespace cyroRel.DORMELIA.CMIS;

public partial class Startup
{
  /// <summary>
  /// ICyroRelWcf → WcfServerAccess (Nornenia WCF through 035's NorneniaWcf/UnifyWcf). Implemented in
  /// Startup.WcfServerAccess.cs, which builds together with WcfServerAccess.cs.
  /// </summary>
  partial void AddWcfAccess(IServiceCollection services);
}
