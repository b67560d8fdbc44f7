// App.AppName, the title ConflictWindow.xaml shows ({x:Static sync:App.AppName}), as every balloon tip and message
// box of this program (App.cs, SyncStatusListViewModel.cs) is captioned "cyroRel".
namespace cyroRel.Sync
{
  public partial class App
  {
    public static string AppName => "cyroRel";
  }
}
