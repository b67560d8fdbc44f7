using cyroRel.Plugins.Classification.AttributeFlow;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.CommandAction.DocRevisioning;

/// <summary>
/// The configuration for DocRevisioning (command action version)
/// </summary>
[Serializable]
public class RevisionConfig
{
  /// <summary>
  /// Gets or sets the attribute name.
  /// </summary>
  /// <value>
  /// The attribute name.
  /// </value>
  public string AttributeName { get; set; }
  /// <summary>
  /// Gets or sets the name of the attribute version.
  /// </summary>
  /// <value>
  /// The name of the attribute version.
  /// </value>
  public string AttributeRevisionName { get; set; }
  /// <summary>
  /// Gets or sets the version rules.
  /// </summary>
  /// <value>
  /// The version rules.
  /// </value>
  public List<RevisionStep> RevisionSteps { get; set; }

  /// <summary>
  /// Format placeholders are filled in order by string.Format.
  /// </summary>
  public string WORKVERSION_FILENAME = "{0}_{1}.XX{2}";
  public decimal MINOR_REVISION_STEP = 0.01m;
  public decimal MAJOR_REVISION_STEP = 1.0m;

  /// <summary>
  /// Initializes a new instance of the <see cref="RevisionConfig"/> class and with default values.
  /// </summary>
  public RevisionConfig()
  {
    // The default attribute names come from the complete default element format, so both lookups
    // throw if those fields are missing.
    List<DocumentFieldViewSettings> docFields = ElementFormat.GetCompleteDefaultElementFormat().DocumentFieldViewSettings;
    AttributeName = docFields.First(f => f.Field == DocumentField.VersionNo).CommonName;
    AttributeRevisionName = docFields.First(f => f.Field == DocumentField.VersionName).CommonName;
    RevisionSteps = new List<RevisionStep>();
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="RevisionConfig" /> class with values loaded from the ElementFormat's Plugin-Config for the DocRevisioning command action.
  /// </summary>
  /// <param name="pluginConfig">The ElementFormat's Plugin-Config for this plugin.</param>
  public RevisionConfig(Dictionary<string, string> pluginConfig) : this()
  {
    // The step list is taken from the flow configuration parsed from the same dictionary.
    Config flowConfig = new Config(pluginConfig);
    foreach (FlowStep step in flowConfig.FlowSteps)
    {
      // Only the action with this fixed ID counts as a reminder; any other step actions are
      // ignored.
      FlowStepAction reminderAction = step.StepActions.FirstOrDefault(a => a.ID.Equals(Guid.Parse("00000000-0000-0000-0005-000000000000")));

      // Every load assigns new step IDs, so the IDs do not stay the same across loads.
      RevisionSteps.Add(new RevisionStep()
      {
        ID = Guid.NewGuid(),
        StepName = step.StepName,
        Targets = step.Targets,
        Reminders = reminderAction == null ? new TimeSpan[0] : new TimeSpan[] { TimeSpan.FromDays(Convert.ToInt32(reminderAction.ActionParams["DaysReminder"])) }
      });
    }
  }
}

/// <summary>
/// Adds reminder intervals to a flow step; an empty array means no reminders.
/// </summary>
public class RevisionStep : FlowStep
{
  public TimeSpan[] Reminders { get; set; }
}
