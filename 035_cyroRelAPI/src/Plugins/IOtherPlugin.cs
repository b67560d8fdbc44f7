namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Interface which is mainly needed for WPF purposes
  /// so that the UIStateInstance can be accessed instantly
  /// when the library is loaded
  /// </summary>
  public interface IOtherPlugin
  {
    /// <summary>
    /// Gives the plugin the UI state service as soon as its library is loaded.
    /// </summary>
    void Initialize(IUIStateService uiStateInstance);
  }
}
