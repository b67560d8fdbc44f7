namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Marks an archive suggestion target as suggested by a plugin or as coming from the system.
  /// </summary>
  public enum ArchiveSuggestionTargetType
  {
    Suggested = 0,
    System = 1,
    // the "n more" leaf after the first page of an archive search
    // (AssignmentViewModel); below the others, as SuggestionsTreeNodeModel sorts by type descending
    MoreLeaf = -1
  }
}
