namespace cyroRel.Shell
{
  public partial class Root
  {
    /// <summary>
    /// The shell parsing name of the namespace root, which Worker hands to Root.Initialize; Root registers it under My
    /// Computer (NSETarget.eMyComputerFolder) with the class id of its [Guid].
    /// </summary>
    public const string ROOT_PATH = @"::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\::{B4486A35-F86F-4199-B431-2FA5AFFC095A}";
  }
}
