using System.Collections.Generic;


using log4net;

using Microsoft.Extensions.Configuration;

using Serilog;


namespace cyroRel.DORMELIA.CMIS;

/// <summary>
/// CyroRelSettings
/// </summary>
public record CyroRelSettings
{
  /// <summary>
  /// Null leaves the serializer's own default in place; only an explicit true or false overrides
  /// it.
  /// </summary>
  public bool? JsonWriteIndented { get; set; }

  /// <summary>
  /// FileLocation name and Pattern
  /// </summary>
  public string? FileLocation { get; set; }

  /// <summary>
  /// Username user / client  
  /// </summary>
  public string? User { get; set; }

  /// <summary>
  /// Password user / client  
  /// </summary>
  public string? Password { get; set; }

  /// <summary>
  /// Execute virus checker
  /// </summary>
  public bool VirusScan { get; set; } = true;

  /// <summary>
  /// Define the expanded properties should be added to all input, output, and return data.
  /// </summary>
  public bool IncludeSapEcmProperties { get; set; } = false;

  /// <summary>
  /// Define the available repositories.
  /// </summary>
  public Dictionary<string, RepositorySetting> Repositories { get; } = new();
}

/// <summary>
/// AppSettings
/// </summary>
public record AppSettings
{
  /// <summary>
  /// CMIS settings
  /// </summary>
  [ConfigurationKeyName("cyroRel.DORMELIA.CMIS")]
  public CyroRelSettings Settings { get; set; } = new();
}
