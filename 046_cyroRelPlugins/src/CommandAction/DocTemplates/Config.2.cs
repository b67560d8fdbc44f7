using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Utils;

namespace cyroRel.Plugins.CommandAction.DocTemplates;

/// <summary>
/// The configuration for DocTemplates (for Import and OpenFile)
/// </summary>
[Serializable]
public class Config
{
  private static readonly log4net.ILog _log = log4net.LogManager.GetLogger($"cyroRel.Plugins.CommandAction.DocTemplates.Config");

  /// <summary>
  /// Gets or sets the documenttemplate names.
  /// </summary>
  /// <value>
  /// The documenttemplate names.
  /// </value>
  [Obsolete("Remove this property when migration of the configuration is no longer supported")]
  public string[] TemplateNames { get; set; } = null;

  /// <summary>
  /// Gets or sets the documenttemplate ids.
  /// </summary>
  /// <value>
  /// The documenttemplate ids.
  /// </value>
  public string[] TemplateIDs { get; set; }

  /// <summary>
  /// <c>true</c> if the loaded configuration is in the old style and has template names set. 
  /// This will be set to <code>false</code> on the first migration.
  /// </summary>
  [Obsolete("Remove this property when migration of the configuration is no longer supported")]
  public bool HasOldStyleConfiguration => TemplateNames?.Any() == true;

  /// <summary>
  /// Initializes a new instance of the <see cref="Config"/> class and with default values.
  /// </summary>
  public Config()
  {
    // An empty array, not null, so Concat in the migration and string.Join on save work without
    // null checks.
    TemplateIDs = [];
  }

  /// <summary>
  /// Called to produce the debugging output.
  /// </summary>
  /// <returns>
  ///   A text describing the template ids and, if present, the old template names.
  /// </returns>
  public override string ToString()
  {
    return "DocTemplates.Config(" + (new[] { TemplateIDsString, TemplateNamesString }).JoinNotNull(", ") + ")";
  }

  /// <summary>
  /// The "?." guards let ToString run even if TemplateIDs was set to null after construction.
  /// </summary>
  private string TemplateIDsString => "TemplateIDs: [" + TemplateIDs?.Select((a) => a.FormatValue())?.JoinNotNull(", ") + "]";

  /// <summary>
  /// Returns null while no names are present, so JoinNotNull in ToString leaves the part out.
  /// </summary>
  private string TemplateNamesString => TemplateNames != null ? "TemplateNames: [" + TemplateNames?.Select((a) => a.FormatValue())?.JoinNotNull(", ") + "];" : null;

  /// <summary>
  /// Initializes a new instance of the <see cref="Config" /> class with values loaded from the ElementFormat's Plugin-Config for the DocTemplates Plugin.
  /// </summary>
  /// <param name="pluginConfig">The ElementFormat's Plugin-Config for the DocTemplates Plugin.</param>
  /// <param name="provider">The CyroRel hierarchy provider</param>
  public Config(Dictionary<string, string> pluginConfig, IHierarchyProvider provider)
  {
    TemplateIDs = new string[0];

    if (pluginConfig != null)
    {
      // The debug check avoids building the dictionary text when debug logging is off.
      if (_log.IsDebugEnabled) _log.Debug("Loading configuration: " + pluginConfig.ToStringEx());

      // A missing "TemplateIDs" key results in an empty list, not null.
      TemplateIDs = new string[0];

      if (pluginConfig.ContainsKey("TemplateIDs"))
      {
        // IDs are stored as one '|'-separated string, for example "a|b" becomes ["a", "b"].
        TemplateIDs = pluginConfig["TemplateIDs"].Split('|');
      }

      // The migration runs synchronously inside the constructor; the names key is removed only
      // when every name resolved.
      if (pluginConfig.ContainsKey("TemplateNames") && AsyncHelpers.RunSync(() => migrateOldConfiguration(provider, pluginConfig["TemplateNames"].Split('|'))))
      {
        // This changes the caller's dictionary, so the old names are not migrated again on the
        // next load.
        pluginConfig.Remove("TemplateNames");
      }

      // The "?." is not needed here because TemplateIDs was assigned above; only names that failed
      // to migrate show up in this log.
      if (_log.IsDebugEnabled) _log.Debug("Loaded configuration: " + ToString());
    }
  }

  /// <summary>
  /// Performs migration from the older configuration that used document template names for identification instead of ight key ids to specify the document templates.
  /// </summary>
  /// <param name="provider">The CyroRel hierarchy provider to fetch document templates from the provider.</param>
  /// <param name="templateNames">The template names to translate into document keys.</param>
  /// <returns>
  ///   True, if this configuration has caused remove of the old configuration settings full or partially. Partial caused if user is not allowed to read information about one or more of the old configuration templates.
  /// </returns>
  [Obsolete("Remove this method when migration of the configuration is no longer supported")]
  private async Task<bool> migrateOldConfiguration(IHierarchyProvider provider, string[] templateNames)
  {
    // Stays true only if every name maps to at least one template; a single miss keeps the whole
    // old setting.
    var removeOldConfigurationSetting = true;

    _log.Warn("Found old configuration with DocTemplate names. Converting...");

    HierarchyProviderResult<List<DocTemplate>> templatesResult;
    Dictionary<string, DocTemplate[]> map;

    try
    {
      // A null pattern requests all templates, so names can be matched in memory below.
      var filter = new DocTemplateFilter
      {
        NamePatterns = null
      };
      templatesResult = await provider.DocTemplate_FindAsync(filter);
    }
    catch (Exception ex)
    {
      _log.Error("Error converting DocTemplate names into ID'sAll templates in the old configuration are ignored until the old configuration was fixed.", ex);

      // Keeping the names makes HasOldStyleConfiguration true, so they are saved back and retried
      // later.
      TemplateNames = templateNames;
      return removeOldConfigurationSetting = false;
    }

    if (templatesResult.OperationResult != HierarchyProviderOperationResult.Success)
    {
      TemplateNames = templateNames;
      return removeOldConfigurationSetting = false;
    }

    // Grouping by name handles duplicate template names; matching is exact and case-sensitive
    // through the dictionary key.
    map = templatesResult.Result.GroupBy(a => a.Name).ToDictionary(k => k.Key, v => v.ToArray());

    var identifiedTemplateIDs = new List<string>();

    foreach (var templateName in templateNames)
    {
      if (!map.TryGetValue(templateName, out var templates))
      {
        _log.Warn($"Error converting DocTemplate name '{templateName}' into a templateID: A Template with this name not found!All templates in the old configuration are ignored until the old configuration was fixed.");
        TemplateNames = templateNames;
        removeOldConfigurationSetting = false;
        // The loop keeps going so every unknown name is logged, but no ids are taken over
        // afterwards.
        continue;
      }

      if (templates.Length > 1)
      {
        _log.Warn($"Error converting DocTemplate name '{templateName}' into a templateID: The name is not distinct!All templates with this name are selected.");
      }

      // A name that is not unique adds the ids of all matching templates, for example two
      // templates named "Letter" add two ids.
      identifiedTemplateIDs.AddRange(templates.Select(a => a.Id));
    }

    if (removeOldConfigurationSetting)
    {
      // Distinct prevents duplicates when a migrated id was already in TemplateIDs.
      TemplateIDs = TemplateIDs.Concat(identifiedTemplateIDs).Distinct().ToArray();
      TemplateNames = null;
    }

    return removeOldConfigurationSetting;
  }

  /// <summary>
  /// Serializes this configuration to the plugin configuration dictionary type.
  /// </summary>
  /// <returns>The serialized data.</returns>
  internal Dictionary<string, string> ConvertToPluginConfig()
  {
    if (_log.IsDebugEnabled) _log.Debug("Saving configuration: " + ToString());

    var result = new Dictionary<string, string>();
    result.Add("TemplateIDs", string.Join("|", TemplateIDs));

    // Names that could not be migrated are written back so a later load can try the migration
    // again.
    if (this.HasOldStyleConfiguration)
    {
      _log.Warn("Saving back old configuration with DocTemplate names!");
      result.Add("TemplateNames", string.Join("|", TemplateNames));
    }

    if (_log.IsDebugEnabled) _log.Debug("saved configuration: " + result.ToStringEx());

    return result;
  }
}
