/*
 * Prepares item and form configuration for clients. MergeDefaults* collect Defaults entries that
 * share format ids, item URI and the exact-URI flag, then fold their action lists into one entry
 * and remove the rest. CheckConfigsAsync returns cloned configs with localized names, icons turned
 * into thumbnails and visibility set from group membership. It calls CheckCommandActionAsync and
 * CheckPropsAsync to localize command props.
 */
using cyroRel.Web.Domain.Abstractions;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.Helpers;

/// <summary> Item/Form actions/defaults cofig helpers </summary>
public static class ItemConfigHelpers {
    /// <summary> Merge two lists to single and remove duplicates </summary>
    public static IList<T> MergeTwoConfigs<T>(IList<T> firstPrio, IList<T> second) where T : IId, ICloneable<T> {
        // ToLookup keeps groups in order of first appearance and Aggregate keeps the first item
        // per Id, so firstPrio wins on ties. Example: [A1,B2] and [A1',C3] give clones of
        // [A1,B2,C3].
        return firstPrio
            .Concat(second)
            .ToLookup(t => t.Id)
            .Select(t => t.Aggregate((t1, t2) => t1))
            .ToList()
            .ConvertAll(t => t.Clone());
    }

    /// <summary>
    /// GroupBy reads the whole Defaults list before the first group comes out, so callers may
    /// remove entries from config.Defaults while looping over the groups.
    /// </summary>
    private static IEnumerable<IGrouping<string, DefaultsDTO>> GetGroupedDefaults(GeneralConfigWithExtras config) {
        return config.Defaults
            .GroupBy(a => {
                // The key is the sorted format ids joined with "." (or "-1" if there are none),
                // then ItemUri, then ExactItemUri's text. For example, ids [3,1] and URI "x" give
                // "1.3x" plus the flag text.
                var formatIdsString = "-1";
                try {
                    if (a.FormatIds?.Any() == true) formatIdsString = String.Join(".", a.FormatIds.OrderBy(t => t));
                } finally {
                    formatIdsString += a.ItemUri;
                    formatIdsString += a.ExactItemUri.ToString();
                }
                return formatIdsString;
            })
            .Where(a => a.Count() > 1);
    }

    public static GeneralConfigWithExtras MergeDefaultsItemActions(GeneralConfigWithExtras config) {
        ArgumentNullException.ThrowIfNull(config);

        foreach (var g in GetGroupedDefaults(config)) {
            // An entry whose ItemActions has Replace set is preferred as the merge target.
            // Otherwise the first entry of the group is used.
            var mainSetting = g.FirstOrDefault(a => a.ItemActions?.Replace == true) ?? g.FirstOrDefault();
            if (mainSetting == null) continue;
            foreach (var a in g.Where(a => a != mainSetting)) {
                if (mainSetting.ItemActions != null && a.ItemActions != null) {
                    // The other entry is passed first, so on duplicate Ids its action and category
                    // wins over the target's.
                    mainSetting.ItemActions.Actions = MergeTwoConfigs(a.ItemActions.Actions, mainSetting.ItemActions.Actions);
                    mainSetting.ItemActions.Categories = MergeTwoConfigs(a.ItemActions.Categories, mainSetting.ItemActions.Categories);
                    // An entry is removed only after it has been merged. Entries with no
                    // ItemActions, or whose target has none, stay in Defaults.
                    config.Defaults.Remove(a);
                }
            }
        }
        return config;
    }
    public static GeneralConfigWithExtras MergeDefaultsFormActions(GeneralConfigWithExtras config) {
        ArgumentNullException.ThrowIfNull(config);

        foreach (var g in GetGroupedDefaults(config)) {
            // Works like the item-action merge but uses FormActions and merges only Actions,
            // because there are no categories here.
            var mainSetting = g.FirstOrDefault(a => a.FormActions?.Replace == true) ?? g.FirstOrDefault();
            if (mainSetting == null) continue;
            foreach (var a in g.Where(a => a != mainSetting)) {
                if (mainSetting.FormActions != null && a.FormActions != null) {
                    mainSetting.FormActions.Actions = MergeTwoConfigs(a.FormActions.Actions, mainSetting.FormActions.Actions);
                    config.Defaults.Remove(a);
                }
            }
        }
        return config;
    }

    /// <returns> Cloned items with processed visibility, Name, and Desc from Localization struct </returns>
    public static async Task<IList<T>> CheckConfigsAsync<T>(this IList<T> items, ILocalizationService localizationService, IPrincipalService principalService, CancellationToken cancellationToken = default)
        where T : ConfigBase, ICloneable<T> {
        ArgumentNullException.ThrowIfNull(items);
        ArgumentNullException.ThrowIfNull(localizationService);
        ArgumentNullException.ThrowIfNull(principalService);

        // The input items are cloned, so the caller's config objects are never changed.
        var returnList = new List<T>(items.Count);
        items.ForEach(i => returnList.Add(i.Clone()));
        //localization
        foreach (var action in returnList.Where(a => a.Visible)) {
            if (action.Title != null)
                action.Name = await localizationService.Get(action.Title, cancellationToken);

            if (action.Description != null)
                action.Desc = await localizationService.Get(action.Description, cancellationToken);

            // Icon is treated as a file path. If the file exists it is replaced with a thumbnail
            // string, and if conversion throws the icon is cleared.
            if (action.Icon != null && File.Exists(action.Icon)) {
                try {
                    action.Icon = Base64Image.ToStringThumbnail(action.Icon);
                } catch {
                    action.Icon = null;
                }
            }
            // Visibility is set after localization from membership in all listed groups, so an
            // item may end up hidden while still carrying localized text.
            action.Visible = await principalService.IsMemberInAllGroups(action.Groups, cancellationToken: cancellationToken);


            if (action is ICommandAction commandAction)
                commandAction.CommandAction = await CheckCommandActionAsync(commandAction.CommandAction, localizationService, cancellationToken);
        }
        return returnList;
    }

    public static async Task<CommandActionPropsDTO?> CheckCommandActionAsync(CommandActionPropsDTO? commandAction, ILocalizationService localizationService, CancellationToken cancellationToken = default) {
        ArgumentNullException.ThrowIfNull(localizationService);

        // Null command actions, or command actions without props, are returned as given.
        if (commandAction?.Props == null) return commandAction;
        //else
        commandAction.Props = await CheckPropsAsync(commandAction.Props, localizationService, cancellationToken);
        return commandAction;
    }

    /// <summary>
    /// Replace props with translation
    /// </summary>
    public static async Task<IDictionary<string, object>?> CheckPropsAsync(IDictionary<string, object>? props, ILocalizationService localizationService, CancellationToken cancellationToken = default) {
        ArgumentNullException.ThrowIfNull(localizationService);

        if (props == null) return props;

        foreach (var el in props) {
            // A value is localized if it is a LocalizedConfig, a JToken that converts to one, or a
            // dictionary with at least one supported culture key. Other values stay as they are.
            if (el.Value is LocalizedConfig locMon) {
                props[el.Key] = await localizationService.Get(locMon, cancellationToken);
            } else if (el.Value is JToken token) {
                // JSON-typed values, such as props read as JObject, are converted before
                // localizing. A null conversion leaves the value unchanged.
                var monToken = token.ToObject<LocalizedConfig>();
                if (monToken != null) {
                    props[el.Key] = await localizationService.Get(monToken, cancellationToken);
                }
            } else {
                // Object-valued dictionaries are checked before string-valued ones. Each is
                // wrapped in a new LocalizedConfig only when a supported culture appears as a key.
                if (el.Value is IDictionary<string, object> dic && Cultures.Supported.Any(k => dic.ContainsKey(k))) {
                    props[el.Key] = await localizationService.Get(new(dic), cancellationToken);
                } else
                    if (el.Value is IDictionary<string, string> dict && Cultures.Supported.Any(k => dict.ContainsKey(k))) {
                    props[el.Key] = await localizationService.Get(new(dict), cancellationToken);
                }
            }
        }
        return props;
    }
}
