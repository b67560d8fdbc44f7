namespace cyroRel.SharedRibbon
{
  /// <summary>
  /// The ribbon the main view drives, whichever host shows it (stand-alone window or Outlook).
  /// "System" states are the ones the application sets from its own state; null means "no
  /// opinion", so the user-level state applies.
  /// </summary>
  public interface ISharedRibbon
  {
    void ActivateIt();
    void EnableSearch(bool enabled);
    bool? GetEnabledSystem(RibbonButtonType buttonType);
    bool GetToggleButtonState(RibbonToogleButtonType type);
    void InvalidateAll();
    void ResetAll(bool invalidate = false);
    void Restart();
    void SetCustom(RibbonButtonType type, string label, string image);
    void SetEnabled(RibbonButtonType buttonType, bool enabled);
    void SetEnabledSystem(RibbonButtonType buttonType, bool? enabled);
    void SetPluginsPath(string pluginsPath);
    void SetVisible(RibbonTabType tabType, bool visible);
    void SetVisible(RibbonGroupType groupType, bool visible);
    void SetVisible(RibbonButtonType buttonType, bool visible);
    void SetVisibleSystem(RibbonTabType tabType, bool? visible);
    void SetVisibleSystem(RibbonGroupType groupType, bool? visible);
    void SetVisibleSystem(RibbonButtonType buttonType, bool? visible);
    void ShowCustomPane();
    void ToggleButton(RibbonToogleButtonType type, bool toggled);
  }
}
