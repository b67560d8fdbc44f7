namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Marks an archive suggestion target as suggested by a plugin or as coming from the system.
  /// </summary>
  public enum ArchiveSuggestionTargetType
  {
    Suggested = 0,
    System = 1
  }
}
