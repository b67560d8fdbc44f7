// Root.ROOT_PATH, which Worker (RefreshRootAndExplorer, RefreshShell, NotifyUpdated) hands to Root.Initialize: the
// shell parsing name of the namespace root, which Root registers under My Computer (NSETarget.eMyComputerFolder)
// with the class id of its [Guid].
namespace cyroRel.Shell
{
  public partial class Root
  {
    public const string ROOT_PATH = @"::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\::{B4486A35-F86F-4199-B431-2FA5AFFC095A}";
  }
}
