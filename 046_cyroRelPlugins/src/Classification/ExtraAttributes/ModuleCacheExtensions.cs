/*
 * Helpers that resolve repository id and name pairs for an IModuleCacheOverrideProvider. A
 * caller-held lastRepository ref acts as a one-entry cache. A lookup uses the override cache
 * first, then the static ExtraAttributesStatics.ModuleCache. Id 0, a missing cache or an unknown
 * id produce a pair whose name carries a localized suffix after ": ". SaveRepositoryInfo hands
 * back the name with that suffix removed by ExtractRepositoryName.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes;

public static class ModuleCacheExtensions
{
    /// <summary>
    /// The last repository is stored even when both setters are null. Setters receive the key and
    /// the name without its suffix.
    /// </summary>
    public static void SaveRepositoryInfo(this IModuleCacheOverrideProvider moduleCacheOverrideProvider, KeyValuePair<int, string> value,
        Action<int>? setRepositoryId,
        Action<string>? setRepositoryName,
        ref KeyValuePair<int, string>? lastRepository
    )
    {
        lastRepository = value;
        if (setRepositoryId   != null) { setRepositoryId(value.Key); }
        if (setRepositoryName != null) { setRepositoryName(ExtractRepositoryName(value.Value)); }
    }

    [Obsolete("Ensure that ExtraAttributesStatics.InitializeScope() was called before or IModuleCacheOverrideProvider was initialized.")]
    public static KeyValuePair<int, string> GetRepositoryInfo(this IModuleCacheOverrideProvider moduleCacheOverrideProvider, int repositoryId, string? repositoryName, ref KeyValuePair<int, string>? lastRepository)
    {
        if (lastRepository != null)
        {
            // The cache hit compares only the id, so a different repositoryName passed in is
            // ignored when the id matches.
            if (lastRepository.Value.Key == repositoryId) { return lastRepository.Value; }
        }

        // The async lookup is run synchronously, which blocks the caller until it finishes, and
        // the result becomes the new one-entry cache.
        KeyValuePair<int, string> result = AsyncHelpers.RunSync(() => moduleCacheOverrideProvider.GetRepositoryInfo(repositoryId, repositoryName));
        lastRepository = result;
        return result;
    }

    private static async Task<KeyValuePair<int, string>> GetRepositoryInfo(this IModuleCacheOverrideProvider moduleCacheOverrideProvider, int repositoryId, string? repositoryName = null)
    {
        // An override, when set, is used even if a static ModuleCache is also available.
        if (moduleCacheOverrideProvider.ModuleCacheOverride != null)
        {
            _log.Debug("Fetching with ModuleCacheOverride repository for id {RepositoryId}", repositoryId);
            return await GetRepositoryOrDefault(moduleCacheOverrideProvider.ModuleCacheOverride, repositoryId, repositoryName);
        }

        var moduleCache = ExtraAttributesStatics.ModuleCache;
        if (moduleCache != null) { _log.Debug("Fetching with static ModuleCache repository for id {RepositoryId}", repositoryId); }
        else { _log.Debug("No static ModuleCache and also no ModuleCacheOverride available"); }

        return await GetRepositoryOrDefault(moduleCache, repositoryId, repositoryName);
    }

    private static async Task<KeyValuePair<int, string>> GetRepositoryOrDefault(IModuleCache? moduleCache, int repositoryId, string? repositoryName)
    {
        // Id 0 means nothing is selected. Example: name "Repo" gives "Repo: " plus the
        // please-select text, with no cache lookup.
        if (repositoryId == 0) { return new KeyValuePair<int, string>(repositoryId, BuilNameWithExtra(repositoryName, Info_PleaseSelectRepository)); }
        if (moduleCache == null)
        {
            _log.Warning("Could not fetch repository for id {RepositoryId} because the ModuleCache is not available!", repositoryId);
            return new KeyValuePair<int, string>(repositoryId, BuilNameWithExtra(repositoryName, Error_CouldNotLoadRepository));
        }

        var repository = moduleCache.GetRepository(repositoryId); // ModuleCache.3.cs: synchronous, default pair when not found
        if (repository.Value != null) { return repository; }
        _log.Warning("Repository with Id {RepositoryId} not found!", repositoryId);
        return new KeyValuePair<int, string>(repositoryId, BuilNameWithExtra(repositoryName, Error_UnknownRepository));
    }

    /// <summary>
    /// Example: with an empty extra, "Repo" gives "Repo". With an empty name, the extra alone is
    /// returned. With both, "Repo" and "X" give "Repo: X". When both are null or empty, the result
    /// is "".
    /// </summary>
    internal static string BuilNameWithExtra(string? repositoryName, string? extra)
    {
        if (string.IsNullOrEmpty(extra))        { return repositoryName ?? string.Empty; }
        if (string.IsNullOrEmpty(repositoryName)) { return extra ?? string.Empty; }
        return repositoryName + RepositoryNameSeparator + extra!;
    }

    internal static string ExtractRepositoryName(string nameWithExtra)
    {
        // LastIndexOf removes only the final segment: "A: B: C" gives "A: B". A plain name that
        // itself contains ": " is also cut at that point.
        var extraIndex = nameWithExtra.LastIndexOf(RepositoryNameSeparator);
        if (extraIndex >= 0)
        {
            var repositoryName = nameWithExtra.Substring(0, extraIndex);
            return repositoryName;
        }

        return nameWithExtra; // no extra present
    }

    public const string RepositoryNameSeparator = ": ";
    
    static ILogger _log = Log.ForContext(typeof(ModuleCacheExtensions));

    /// <summary>
    /// These texts are read from Localization on every access, so they follow the current culture.
    /// </summary>
    public static string Info_PleaseSelectRepository  => Localization.ModuleCache_PleaseSelectRepository;
    public static string Error_CouldNotLoadRepository => Localization.ModuleCache_CouldNotLoadRepository;
    public static string Error_UnknownRepository      => Localization.ModuleCache_UnknownRepository;
}
