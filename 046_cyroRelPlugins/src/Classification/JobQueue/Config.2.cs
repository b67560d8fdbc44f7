using System;
using System.Collections.Generic;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.JobQueue;

/// <summary>
/// The configuration for JobQueue command action.
/// </summary>
[Serializable]
public class Config
{
  /// <summary>
  /// A confirmation text that should be displayed on start of job - confirmation must be clicked by the user.
  /// </summary>
  public string ConfirmationText { get; set; }

  /// <summary>
  /// Gets or sets the status text (before this job is queued) - is shown in the <c>Launch Job</c> button.
  /// </summary>
  /// <value>
  /// The status text.
  /// </value>
  public string StatusText_AddJob { get; set; }

  /// <summary>
  /// Gets or sets the status text if job is still queued.
  /// </summary>
  /// <value>
  /// The status text.
  /// </value>
  public string StatusText_Queued { get; set; }

  /// <summary>
  /// Gets or sets the status text if job has been started.
  /// </summary>
  /// <value>
  /// The status text.
  /// </value>
  public string StatusText_InProgress { get; set; }

  /// <summary>
  /// Gets or sets the status text if job has been finished.
  /// </summary>
  /// <value>
  /// The status text.
  /// </value>
  public string StatusText_Finished { get; set; }

  /// <summary>
  /// Gets or sets the status text if job has been finished with errors.
  /// </summary>
  /// <value>
  /// The status text.
  /// </value>
  public string StatusText_FinishedWithErrors { get; set; }

  /// <summary>
  /// Gets or sets the required group id. User is required to be in this group.
  /// </summary>
  /// <value>
  /// The required group id.
  /// </value>
  public int RequiredGroupId { get; set; }

  /// <summary>
  /// Gets or sets the job type.
  /// </summary>
  /// <value>
  /// The job type.
  /// </value>
  public string JobType { get; set; }

  /// <summary>
  /// Gets or sets the retention time in months. Result will be removed after this time.
  /// </summary>
  /// <value>
  /// The retention time months.
  /// </value>
  public int RetentionTimeMonths { get; set; }

  /// <summary>
  /// Gets or sets the storage scheme id.
  /// </summary>
  /// <value>
  /// The storage scheme id.
  /// </value>
  public int StorageSchemeId { get; set; }

  /// <summary>
  /// Gets or sets the flag to decide, if all versions are moved (<c>true</c>) or only the current version (<c>false</c>).
  /// </summary>
  /// <value>
  /// The keep versions flag.
  /// </value>
  public bool KeepVersions { get; set; }

  /// <summary>
  /// Gets or sets all the named subfolders that should be removed after a successful job run
  /// </summary>
  /// <value>
  /// The subfolder name or names, separated by comma or semicolon.
  /// </value>
  public string DeleteNamedSubFolders { get; set; }

  /// <summary>
  /// Initializes a new instance of the <see cref="Config" /> class and with default values.
  /// </summary>
  public Config()
  {
    ConfirmationText = string.Empty;
    StatusText_AddJob = string.Empty;
    StatusText_Queued = string.Empty;
    StatusText_InProgress = string.Empty;
    StatusText_Finished = string.Empty;
    StatusText_FinishedWithErrors = string.Empty;
    // -1 for both ids means that nothing is chosen.
    RequiredGroupId = -1;
    // The default job type is the enum name of the workflow step value.
    JobType = Job.JobTypes.WorkFlowStep.ToString();
    RetentionTimeMonths = 0;
    StorageSchemeId = -1;
    KeepVersions = true;
    DeleteNamedSubFolders = string.Empty;
}

/// <summary>
/// Initializes a new instance of the <see cref="Config" /> class and with values loaded from a dictionary.
/// </summary>
/// <param name="pluginConfig">The dictionary containing the previous values.</param>
public Config(Dictionary<string, string> pluginConfig)
  {
    // A null dictionary leaves every property at its type default (null, 0, false), not the values
    // from the parameterless constructor.
    if (pluginConfig != null)
    {
      // These defaults apply only to missing keys, and they differ from the empty strings the
      // parameterless constructor sets.
      ConfirmationText = pluginConfig.GetValue("ConfirmationText", "Are you sure?");
      StatusText_AddJob = pluginConfig.GetValue("StatusText_AddJob", "Start Job");
      StatusText_Queued = pluginConfig.GetValue("StatusText_Queued", "Queued");
      // The {0} and {1} placeholders are filled in with string.Format when the status is shown.
      StatusText_InProgress = pluginConfig.GetValue("StatusText_InProgress", "In progress since: {0}");
      StatusText_Finished = pluginConfig.GetValue("StatusText_Finished", "Finished on {0}: {1}");
      StatusText_FinishedWithErrors = pluginConfig.GetValue("StatusText_FinishedWithErrors", "Finished with errors on {0}: {1}");
      RequiredGroupId = pluginConfig.GetValue("RequiredGroupId", -1);
      JobType = pluginConfig.GetValue("JobType", Job.JobTypes.WorkFlowStep.ToString());
      RetentionTimeMonths = pluginConfig.GetValue("RetentionTimeMonths", 0);
      StorageSchemeId = pluginConfig.GetValue("StorageSchemeId", -1);
      KeepVersions = pluginConfig.GetValue("KeepVersions", true);
      DeleteNamedSubFolders = pluginConfig.GetValue("DeleteNamedSubFolders", string.Empty);
    }
  }

  /// <summary>
  /// Serializes this configuration to the plugin configuration dictionary type.
  /// </summary>
  internal Dictionary<string, string> ConvertToPluginConfig()
  {
    // Every value is written as a string, so the typed GetValue calls in the loading constructor
    // must be able to read these back.
    return new Dictionary<string, string>
    {
      { "ConfirmationText", ConfirmationText },
      { "StatusText_AddJob", StatusText_AddJob },
      { "StatusText_Queued", StatusText_Queued },
      { "StatusText_InProgress", StatusText_InProgress},
      { "StatusText_Finished", StatusText_Finished },
      { "StatusText_FinishedWithErrors", StatusText_FinishedWithErrors },
      { "RequiredGroupId", RequiredGroupId.ToString() },
      { "JobType", JobType },
      { "RetentionTimeMonths", RetentionTimeMonths.ToString() },
      { "StorageSchemeId", StorageSchemeId.ToString() },
      { "KeepVersions", KeepVersions.ToString() },
      { "DeleteNamedSubFolders", DeleteNamedSubFolders }
    };
  }
}
