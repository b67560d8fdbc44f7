using System.Configuration.Install;
using System.ServiceProcess;

namespace cyroRel.Web.Server
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
  /// <summary>
  /// Registers the cyroRel.Web.Server Windows service to run under LocalSystem and start
  /// automatically after boot with a delay.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  [System.ComponentModel.RunInstaller(true)]
  public class ProjectInstaller : Installer
  {
    private ServiceInstaller serviceInstaller1;
    private ServiceProcessInstaller processInstaller;

    public ProjectInstaller()
    {
      processInstaller = new ServiceProcessInstaller();
      serviceInstaller1 = new ServiceInstaller();

      // LocalSystem needs no stored credentials, so installation never prompts for an account.
      processInstaller.Account = ServiceAccount.LocalSystem;

      serviceInstaller1.ServiceName = "cyroRel.Web.Server";
      serviceInstaller1.Description = "cyroRel.Web Server by NORTERO";
      // Delayed start only applies together with the Automatic start type set next.
      serviceInstaller1.DelayedAutoStart = true;
      serviceInstaller1.StartType = ServiceStartMode.Automatic;

      //add an installer to the collection.
      Installers.Add(serviceInstaller1);
      Installers.Add(processInstaller);
    }
  }
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
