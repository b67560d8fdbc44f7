/*
 * Holds the DocTemplate IDs configured for a format, stored in the plugin config as one
 * pipe-joined string. The loading constructor reads "TemplateIDs". When an old "TemplateNames"
 * entry exists, it blocks on a migration that looks templates up through the provider and maps
 * names to IDs. If every name resolves, the IDs are merged in, the names are dropped and the key
 * is removed from the caller's dictionary. Otherwise the names stay and ConvertToPluginConfig
 * writes them back next to the IDs.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Nornenia.Unify.Common;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.DocTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    [Serializable]
    public class Config
    {
        [Obsolete("Remove this property when migration of the configuration is no longer supported")]
        public string[] TemplateNames { get; set; }
        public string[] TemplateIDs { get; set; }
        [Obsolete("Remove this property when migration of the configuration is no longer supported")]
        public bool HasOldStyleConfiguration => TemplateNames?.Any() == true;

        public Config()
        {
            TemplateIDs = Array.Empty<string>();
        }

        public override string ToString()
        {
            // TemplateNamesString is null when TemplateNames is null.
            return "DocTemplates.Config(" + new[] { TemplateIDsString, TemplateNamesString }.JoinNotNull(", ") + ")";
        }

        private string TemplateIDsString => "TemplateIDs: [" + TemplateIDs?.Select(a => a.FormatValue()).JoinNotNull(", ") + "]";
        private string TemplateNamesString => TemplateNames == null ? null : "TemplateNames: [" + TemplateNames?.Select(a => a.FormatValue())?.JoinNotNull(", ") + "];";

        private static readonly ILogger _log = Log.ForContext<Config>();

        /// <summary>
        /// This constructor does not chain to the parameterless one, so a null dictionary leaves
        /// TemplateIDs null; the later uses guard it with ??.
        /// </summary>
        public Config(Dictionary<string, string> pluginConfig, IHierarchyProvider provider)
        {
            if (pluginConfig != null)
            {
                _log.Debug("Loading configuration: {Config}", pluginConfig.ToStringEx());
                TemplateIDs = Array.Empty<string>();
                if (pluginConfig.TryGetValue("TemplateIDs", out string templateIDs))
                    TemplateIDs = (templateIDs ?? string.Empty).Split('|');

                if (pluginConfig.TryGetValue("TemplateNames", out string templateNames))
                {
                    var templateNamesArray = (templateNames ?? string.Empty).Split('|');

                    // RunSync makes the constructor wait for the migration to finish.
                    bool removeOldConfiguration = AsyncHelpers.RunSync(() => migrateOldConfiguration(provider, templateNamesArray));
                    if (removeOldConfiguration)
                        pluginConfig.Remove("TemplateNames");
                }
                _log.Debug("Loaded configuration: {Config}", ToString());
            }
        }

        [Obsolete("Remove this method when migration of the configuration is no longer supported")]
        private async Task<bool> migrateOldConfiguration(IHierarchyProvider provider, string[] templateNames)
        {
            // Starts true and is cleared by any lookup failure or unknown name, which keeps the
            // names for a later retry.
            var removeOldConfigurationSetting = true;
            _log.Warning("Found old configuration with DocTemplate names. Converting...");
            HierarchyProviderResult<List<DocTemplate>> getTemplateResult;
            try
            {
                // No name pattern is set; names are matched below against the templates that come
                // back.
                var filter = new DocTemplateFilter
                {
                    NamePatterns = null
                };
                getTemplateResult = await provider.DocTemplate_FindAsync(filter);
            }
            catch (Exception ex)
            {
                //something went wrong
                _log.Error(ex, "Error converting DocTemplate names into ID'sAll templates in the old configuration are ignored until the old configuration was fixed.");
                // Kept names make HasOldStyleConfiguration true, so they are saved back unchanged.
                TemplateNames = templateNames;
                return removeOldConfigurationSetting = false;
            }

            if (getTemplateResult.IsFailure)
            {
                TemplateNames = templateNames;
                return removeOldConfigurationSetting = false;
            }

            // Templates without a name are dropped and equal names are grouped, so two templates
            // named "Offer" give one entry with both.
            var templates = getTemplateResult.Result
                .Where(a => a.Name != null)
                .GroupBy(a => a.Name)
                .ToDictionary(
                    k => k.Key,
                    v => v.ToArray());
            var result = new List<string>();
            foreach (var templateName in templateNames)
            {
                // An unknown name does not stop the loop; templatesFound is then null, so the two
                // checks below skip it, and the other names are still looked up.
                if (!templates.TryGetValue(templateName, out var templatesFound))
                {
                    _log.Warning("Error converting DocTemplate name {TemplateName} into a templateID: A Template with this name not found!", templateName + " All templates in the old configuration are ignored until the old configuration was fixed.", templateName);
                    TemplateNames = templateNames;
                    removeOldConfigurationSetting = false;
                }
                if (templatesFound != null && templatesFound.Length > 1)
                {
                    _log.Warning("Error converting DocTemplate name {TemplateName}' into a templateID: The name is not distinct! All templates with this name are selected.", templateName);
                }
                // Every template with that name contributes its ID, not just the first; null IDs
                // are skipped.
                if (templatesFound != null)
                {
                    result.AddRange(
                        templatesFound
                            .Where(a => a.Id != null)
                            .Select(a => a.Id));
                }
            }

            // Merging happens only when all names resolved. Existing IDs come first and duplicates
            // go: ["a"] plus ["b","a"] gives ["a","b"].
            if (removeOldConfigurationSetting)
            {
                TemplateIDs = (TemplateIDs ?? Array.Empty<string>())
                    .Concat(result)
                    .Distinct()
                    .ToArray();
                TemplateNames = null;
            }

            return removeOldConfigurationSetting;
        }

        /// <summary>
        /// TemplateIDs is always written; TemplateNames only while names are still kept.
        /// </summary>
        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            _log.Debug("Saving configuration: {Config}", ToString());
            var dict = new Dictionary<string, string>();
            // ["a","b"] is saved as "a|b"; a null array is saved as an empty string.
            dict.Add("TemplateIDs", string.Join("|", TemplateIDs ?? Array.Empty<string>()));
            if (HasOldStyleConfiguration)
            {
                _log.Warning("Saving back old configuration with DocTemplate names!");
                dict.Add("TemplateNames", string.Join("|", TemplateNames ?? Array.Empty<string>()));
            }
            _log.Debug("saved configuration: {Result}", dict);

            return dict;
        }

    }
}
