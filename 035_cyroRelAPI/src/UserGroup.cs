namespace cyroRel.API
{
  /// <summary>
  /// The two special values of a visibility setting (SettingsProvider.IsVisible); any other value is the id of the group
  /// that sees the element. The visibility settings default to "0" (SettingsDefaults), which shows the element to everybody.
  /// </summary>
  public enum UserGroup
  {
    NotForAnyone = -1,
    Everyone = 0,
  }
}
