namespace cyroRel.Configuration
{
  /// <summary>
  /// Lets a window (or its view model) keep its own extra state in the window settings as one
  /// string (usually packed "k=v;k=v" with PackCustomSetting).
  /// </summary>
  public interface ICustomSettingAccessor
  {
    /// <summary>Called after the stored settings were read, with the stored custom string (may be null).</summary>
    void OnApplyCustomSetting(string customSetting);

    /// <summary>Called before the settings are written; the result is stored as the custom string.</summary>
    string OnSaveCustomSetting();
  }
}
