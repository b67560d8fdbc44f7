using System.Net;

namespace cyroRel.Web.Common.Utils.Config
{
  /// <summary>
  /// Called once at start (031 Program) before any outgoing connection: where the process has a
  /// fixed protocol list (not the operating system's default), TLS 1.2 is added to it.
  /// </summary>
  public static class ConfigSecurityProtocols
  {
    public static void Setup()
    {
      if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
      {
        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
      }
    }
  }
}
