namespace cyroRel.DORMELIA.CMIS;

/// <summary>
/// One entry of "cyroRel.DORMELIA.CMIS:Repositories", read by RepositoryApi,
/// RepositoryServiceController and RepositoryDatabaseFactory.
/// </summary>
public record RepositorySetting
{
  /// <summary>Display name; the repository id when empty.</summary>
  public string? Name { get; set; }

  /// <summary>cyroRel item URI of the repository root, e.g. ".../cyroRel/CMIS/SERVERS/11/TmpCmisType/hierarchy=201".</summary>
  public string? ItemUri { get; set; }

  /// <summary>Delete marks documents instead of removing them.</summary>
  public bool? LogicalDelete { get; set; }

  /// <summary>Overrides the global VirusScan setting for this repository.</summary>
  public bool? VirusScan { get; set; }
}
