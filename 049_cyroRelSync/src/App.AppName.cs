namespace cyroRel.Sync
{
  public partial class App
  {
    /// <summary>
    /// The program's title, which ConflictWindow.xaml shows ({x:Static sync:App.AppName}); every balloon tip and
    /// message box of this program is captioned "cyroRel".
    /// </summary>
    public static string AppName => "cyroRel";
  }
}
