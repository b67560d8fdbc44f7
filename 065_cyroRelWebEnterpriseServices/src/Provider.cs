/*
 * Keeps one hierarchy provider and one settings cache per access token in static dictionaries
 * shared by every instance, and resolves them from the caller's claims for each request.
 * GetProviderFor takes a distributed lock on the token, creates or reuses the provider,
 * initializes it and sets the thread culture from the user's client settings; the indexers only
 * look up a provider that already exists. Token lifetime is tracked by a memory-cache entry with
 * sliding expiration whose eviction callback removes and disposes that token's provider and
 * settings. Documents, client settings and search counts are cached briefly per user on top of
 * these providers.
 */
#region using

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Foundatio.Lock;
using cyroRel.API;
using cyroRel.Utils;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Abstractions;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;
using cyroRel.Web.Secure.DI;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.FeatureManagement;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Serilog;

#endregion

namespace cyroRel.Web.EnterpriseServices;

/// <summary>
/// Unify (WCF) API provider.
/// </summary>
public partial class Provider : IProvider, IDisposable
{

    /// <summary>
    /// Access token to provider; static, so every Provider instance and every request with the same
    /// token share one entry.
    /// </summary>
    private static readonly ConcurrentDictionary<string, IHierarchyProvider> tokenProviders = new();

    /// <summary>
    /// Access token to that user's settings cache; emptied together with tokenProviders when the
    /// token entry expires or is removed.
    /// </summary>
    private static readonly ConcurrentDictionary<string, SettingsProvider> tokenSettings = new();

    private static readonly ILogger logger = Log.ForContext<Provider>();

    /// <summary>
    /// Static, so it is reassigned by each constructor call rather than held per instance.
    /// </summary>
    private static System.Timers.Timer cacheCompactTimer;

    private readonly IPlugins plugins;

    private readonly IMemoryCache memoryCache;

    private readonly IConfigService configService;

    private readonly IFeatureManager featureManager;

    private readonly IJwtService jwtService;

    private readonly ISecureParamsHandler secureParamsHandler;

    private readonly IUserResolverService userResolverService;

    private readonly ILockProvider lockProvider;

    private bool pluginsInitialized;

    private bool isDisposed;

    public Provider
    (
        IPlugins plugins,
        IMemoryCache memoryCache,
        IConfigService configService,
        IFeatureManager featureManager,
        IJwtService jwtService,
        ISecureParamsHandler secureParamsHandler,
        IUserResolverService userResolverService,
        ILockProvider lockProvider
    )
    {
        this.plugins = plugins ?? throw new ArgumentNullException(nameof(plugins));
        this.memoryCache = memoryCache ?? throw new ArgumentNullException(nameof(memoryCache));
        this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
        this.featureManager = featureManager ?? throw new ArgumentNullException(nameof(featureManager));
        this.jwtService = jwtService ?? throw new ArgumentNullException(nameof(jwtService));
        this.secureParamsHandler = secureParamsHandler ?? throw new ArgumentNullException(nameof(secureParamsHandler));

        // Every 60 seconds the timer compacts the cache by 10%. The cast requires the injected
        // cache to be a concrete MemoryCache, or the callback throws InvalidCastException. Token
        // entries set with NeverRemove priority are not removed by compaction.
        cacheCompactTimer = new System.Timers.Timer(60000);
        cacheCompactTimer.Elapsed += (s, e) => { ((MemoryCache)this.memoryCache).Compact(0.1); };
        cacheCompactTimer.Enabled = true;

        this.userResolverService = userResolverService;
        this.lockProvider = lockProvider ?? throw new ArgumentNullException(nameof(lockProvider));
    }

    public string WebUrl { get; internal set; }

    public string CoreUrl { get; internal set; }

    /// <summary>
    /// Provider for the user of the current request, as resolved by userResolverService; throws
    /// like the claims indexer when no provider exists.
    /// </summary>
    public IHierarchyProvider U => this[userResolverService.User];

    /// <summary>
    /// Needs a userId claim (-1 means none, giving 401) and reads the access token from the same
    /// principal, then delegates to the token indexer.
    /// </summary>
    public IHierarchyProvider this[System.Security.Claims.ClaimsPrincipal User]
    {
        get
        {
            var userId = jwtService.GetUserId(User);
            if (userId == -1)
                throw new ApiException(LoggingEvents.NotAuthorized, 401, "No userId in Claims.");

            var token = jwtService.GetAccessToken(User);
            var provider = this[userId, token];
            return provider;
        }
    }

    /// <summary>
    /// Pure lookup that never creates or initializes a provider; the userId is used only in the 503
    /// message. Call GetProviderFor first so the token is present.
    /// </summary>
    public IHierarchyProvider this[int userId, string token]
    {
        get
        {
            if (!tokenProviders.TryGetValue(token, out var p))
                throw new ApiException(LoggingEvents.InitializeProvider, 503,
                    $"Could not retrieve Provider for user {userId}");
            return p;
        }
    }

    /// <summary>
    /// Checks the claims before delegating, so a missing userId or an empty token fails with 401
    /// before any lock is taken.
    /// </summary>
    public Task<IHierarchyProvider> GetProviderFor(System.Security.Claims.ClaimsPrincipal user,
        CancellationToken cancellationToken = default)
    {
        var userId = jwtService.GetUserId(user);
        if (userId == -1)
            throw new ApiException(LoggingEvents.NotAuthorized, 401, "No userId in Claims.");

        var token = jwtService.GetAccessToken(user);
        if (string.IsNullOrEmpty(token))
            throw new ApiException(LoggingEvents.NotAuthorized, 401, "No access token found in Claims.");
        return GetProviderFor(userId, token, cancellationToken);
    }

    /// <summary>
    /// Creates or reuses the token's provider under a per-token lock, so concurrent requests with
    /// one token do not initialize it in parallel.
    /// </summary>
    public async Task<IHierarchyProvider> GetProviderFor(int userId, string token,
        CancellationToken cancellationToken = default)

    {
        if (userId == -1)
            throw new ApiException(LoggingEvents.NotAuthorized, 401, "Invalid userId.");
        if (string.IsNullOrEmpty(token))
            throw new ApiException(LoggingEvents.NotAuthorized, 401, "No access token provided.");

        // Reading the token entry counts as an access, which pushes back its sliding inactivity
        // expiration.
        memoryCache.Get(token);
        // Linked source so either the caller's token or the one-minute cap can cancel the wait for
        // the lock.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        cts.CancelAfter(TimeSpan.FromMinutes(1));
        // The 30 seconds are the lock's lease time; the wait itself is bounded by the one-minute
        // token. The lock is released when this method exits, after initialization.
        await using var tokenLock =
            await lockProvider.AcquireAsync(token, TimeSpan.FromSeconds(30), cancellationToken: cts.Token);

        // A null lock means it was not acquired in time; the token is masked in the message.
        if (tokenLock is null)
            throw new OperationCanceledException("Could not acquire lock for token: " + maskToken(token));

        // The new provider is stored before initialization, so the indexers can find it as soon as
        // this call has added it.
        var p = tokenProviders.GetOrAdd(token, t => new HierarchyProvider());
        if (p is null)
            throw new ApiException(LoggingEvents.InitializeProvider, 503,
                $"Could not retrieve Provider.Cache for user {userId}");

        var provider = p;
        // Initialization runs while the lock is still held; the lock is passed along with the
        // linked cancellation token.
        provider = await InitializeTokenProvider(provider, userId, token, 0, tokenLock, cts.Token);

        if (!provider.IsConnected)
            throw new ApiException(LoggingEvents.InitializeProvider, 503, "Provider.IsConnected is FALSE!");

        // The null-safe chain passes a null language when settings are missing, which
        // setThreadCulture maps to Cultures.Default.
        var cr = await provider.Setting_GetClientSettingsCachedAsync();
        setThreadCulture(cr.Result?.ClientSettings?.Language, userId);
        return provider;
    }

    /// <summary>
    /// Keeps only the last six characters for logs, e.g. a 20-character token ending in "opqrst"
    /// becomes "***opqrst"; null, empty or tokens of 8 characters or fewer become "***".
    /// </summary>
    private static string maskToken(string token) =>
        string.IsNullOrEmpty(token) || token.Length <= 8 ? "***" : "***" + token[^6..];

    /// <summary>
    /// Registers the token entry whose expiry controls the provider's lifetime. The value is only a
    /// marker; the sliding window comes from GeneralConfig.ProviderCacheInactivityMin, and
    /// NeverRemove keeps compaction from dropping it.
    /// </summary>
    private void setTokenInactivityTimeout(string token, string userName)
    {
        logger.LogInformation("Provider.Cache for {ProviderToken}:'{ProviderUserName}' created.", maskToken(token), userName);
        memoryCache.Set(
            token,
            true,
            new MemoryCacheEntryOptions()
                .SetPriority(CacheItemPriority.NeverRemove)
                .SetSlidingExpiration(TimeSpan.FromMinutes(configService.GeneralConfig.ProviderCacheInactivityMin))
                .RegisterPostEvictionCallback((key, value, reason, state) =>
                    {
                        logger.LogInformation(
                            "Provider.Cache for {ProviderToken}:'{ProviderUserName}' was evicted because: {reason}",
                            maskToken(token), userName, reason);
                        // The callback decides, from the eviction reason, whether the token's
                        // provider lives on or is torn down.
                        switch (reason)
                        {
                            // For None or Capacity the user is not treated as inactive, so the
                            // entry is registered again with the same callback and the provider
                            // stays.
                            case EvictionReason.None:
                            case EvictionReason.Capacity:
                                setTokenInactivityTimeout(token, userName);
                                return;
                            // Removed (e.g. via InvalidateTokenCache), Expired or TokenExpired end
                            // the session: the provider and the settings cache are each taken out
                            // and disposed, and a missing one is logged as a warning.
                            case EvictionReason.Removed:
                            case EvictionReason.Expired:
                            case EvictionReason.TokenExpired:
                                logger.LogTrace("Provider.Cache for {ProviderToken}:'{ProviderUserName}' will be removed.", maskToken(token), userName);
                                if (!tokenProviders.TryRemove(token, out var p))
                                {
                                    logger.LogWarning("Provider.Cache for {ProviderToken}:'{ProviderUserName}' could not be removed.", maskToken(token), userName);
                                }
                                else
                                {
                                    p?.Dispose();
                                    logger.LogInformation("Provider.Cache for {ProviderToken}:'{ProviderUserName}' has been removed.", maskToken(token), userName);
                                }
                                if (!tokenSettings.TryRemove(token, out var sp))
                                {
                                    logger.LogWarning("Provider.SettingsCache for {ProviderToken}:'{ProviderUserName}' could not be removed.", maskToken(token), userName);
                                }
                                else
                                {
                                    sp?.Dispose();
                                    logger.LogInformation("Provider.SettingsCache for {ProviderToken}:'{ProviderUserName}' has been removed.", maskToken(token), userName);
                                }

                                return;
                            // Replaced means a new entry now sits under the same key with its own
                            // callback, so nothing is removed here.
                            case EvictionReason.Replaced:
                                return;
                        }
                    }
                ));
    }

    /// <summary>
    /// Removing the entry triggers the Removed eviction callback if it was registered by
    /// setTokenInactivityTimeout, which disposes the provider and settings for this token.
    /// </summary>
    public void InvalidateTokenCache(string token)
    {
        memoryCache.Remove(token);
    }

    #region Settings

    /// <summary>
    /// Returns null when the principal has no access token or no settings were stored for it;
    /// nothing is created here.
    /// </summary>
    public SettingsProvider? GetUserSettings(System.Security.Claims.ClaimsPrincipal? user)
    {
        var token = jwtService.GetAccessToken(user);
        if (string.IsNullOrEmpty(token))
            return null;
        return GetUserSettings(token);
    }

    public string? GetUserSetting(System.Security.Claims.ClaimsPrincipal? user, SettingsName settingsName)
    {
        var sp = GetUserSettings(user);
        return sp?[settingsName];
    }

    /// <summary>
    /// Falls back to defaultValue only when no settings cache exists; conversion of a present value
    /// is left to SettingsProvider.Convert.
    /// </summary>
    public T GetUserSetting<T>(System.Security.Claims.ClaimsPrincipal? user, SettingsName settingsName, T defaultValue)
    {
        var sp = GetUserSettings(user);
        return sp is null ? defaultValue : sp.Convert(settingsName, defaultValue);
    }

    public SettingsProvider? GetUserSettings(string token)
    {
        if (!tokenSettings.TryGetValue(token, out var sp))
            return null;
        return sp;
    }

    /// <summary>
    /// Builds and initializes a new SettingsProvider on each call at the given scope level. It is
    /// not stored in tokenSettings, so Dispose here does not dispose it.
    /// </summary>
    public async Task<SettingsProvider> GetScopedSettings(System.Security.Claims.ClaimsPrincipal user,
        SettingsName[] settingsNames, string? itemUri, SettingsLevel scopeLevel = SettingsLevel.Admin)
    {
        var sp = new SettingsProvider(this[user], scopeLevel, settingsNames, itemUri: itemUri);
        await sp.InitializeAsync();
        return sp;
    }
    #endregion

    // ReSharper disable once InconsistentNaming
    private void setThreadCulture(string userLanguage = null, int userId = 0)
    {
        // Build culture from UserSettings
        var culture = new CultureInfo(userLanguage ?? Cultures.Default);
        // Applies the Gregorian calendar even where the language's culture defaults to another
        // calendar.
        CultureBuilder.EnforceGregorianCalendar(culture);

        logger.LogDebug(
            "Setting {ProviderUserId} culture to '{culture}' on thread '{threadName}/{threadId}'",
            userId, culture.Name, Thread.CurrentThread.Name,
            Environment.CurrentManagedThreadId);

        // Sets both formatting and UI culture for the current thread and its async flow.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
    }

    #region Document, search, recent/fav search

    /// <summary>
    /// Key combines the userId claim and the URI, e.g. "doc_7_" followed by the item URI, so users
    /// never share cached documents.
    /// </summary>
    private string docCacheKey(System.Security.Claims.ClaimsPrincipal user, string itemUri) =>
        $"doc_{jwtService.GetUserId(user)}_{itemUri}";

    public void InvalidateDocCache(System.Security.Claims.ClaimsPrincipal user, string itemUri) =>
        memoryCache.Remove(docCacheKey(user, itemUri));

    public async Task<HierarchyDocument?> GetDoc(System.Security.Claims.ClaimsPrincipal user, string itemUri)
    {
        logger.LogInformation(LoggingEvents.DocumentGet, "GetDocument {itemUri}", itemUri);

        // A URI whose TextEid equals this fixed constant (compared case-insensitively) returns
        // null without calling the service.
        if (new ItemURI(itemUri).TextEid.Equals("00000000|000|000|0000000000000000000000000",
                StringComparison.OrdinalIgnoreCase))
            return null;

        // Served from the per-user document cache when present; otherwise the factory fetches over
        // WCF.
        return await memoryCache.GetOrCreateAsync(
            docCacheKey(user, itemUri), async entry =>
            {
                logger.LogInformation(LoggingEvents.DocumentGet, "GetDocument (wcf) {itemUri}", itemUri);
                var t = await this[user].Document_GetByItemUriAsync(itemUri);

                // A failed call or a null result throws, so no null document is returned from the
                // factory.
                if (t.OperationResult == HierarchyProviderOperationResult.Failure ||
                    t.Result is null)
                    throw new ApiException(LoggingEvents.DocumentGet, t.Exception,
                        "Could not get document at {itemUri}", itemUri);

                // Five-second absolute lifetime: repeated reads in quick succession reuse one
                // fetch, and changes show up soon after.
                entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(5);
                return t.Result;
            });
    }

    public async Task<IList<string>> GetSearchAggregations(SearchQuery searchQuery)
    {
        ArgumentNullException.ThrowIfNull(searchQuery);

        var cu = userResolverService.User;

        List<string> elements;
        // Site and Folder scopes read the user's own SearchScopeData setting; every other scope
        // reads that setting at folder level for the hierarchy and site of the current item.
        if (searchQuery.Scope is SearchScope.Site or SearchScope.Folder)
        {
            elements = GetUserSetting(cu, SettingsName.SearchScopeData).ExtractFromCommaSeparated();
        }
        else
        {
            var x = new ItemURI(searchQuery.CurrentItemUri);
            var folderId = x.GetHierarchyIdOriginal();
            var siteId = x.GetSiteIdOriginal();
            // Temporary folder-scoped settings for the current user, disposed at the end of the
            // block.
            using (var siteSettingsProvider = new SettingsProvider(U, settingsNames:
                       [
                           SettingsName.SearchScopeData
                       ],
                       settingsLevel: SettingsLevel.Folder, hierarchyId: folderId, siteId: siteId,
                       itemUri: searchQuery.CurrentItemUri))
            {
                await siteSettingsProvider.InitializeAsync();
                elements = siteSettingsProvider[SettingsName.SearchScopeData].ExtractFromCommaSeparated();
            }
        }

        return elements;
    }


    public async Task<int> GetSearchCount(System.Security.Claims.ClaimsPrincipal user, SearchQuery searchQuery,
        RecentSearchItem rec)
    {
        ArgumentNullException.ThrowIfNull(user);
        ArgumentNullException.ThrowIfNull(searchQuery);
        ArgumentNullException.ThrowIfNull(rec);

        // Cache key suffix "rec" plus the item ID keeps recent counts apart from favorite counts
        // with the same ID.
        var count = await getSearchCountOrCached(user, searchQuery, $"rec{rec.ID}");
        return count;
    }

    public async Task<int> GetSearchCount(System.Security.Claims.ClaimsPrincipal user, SearchQuery searchQuery,
        FavoriteSearchItem fav)
    {
        ArgumentNullException.ThrowIfNull(user);
        ArgumentNullException.ThrowIfNull(searchQuery);
        ArgumentNullException.ThrowIfNull(fav);

        var count = await getSearchCountOrCached(user, searchQuery, $"fav{fav.ID}");
        return count;
    }

    private async Task<int> getSearchCountOrCached(System.Security.Claims.ClaimsPrincipal user,
        SearchQuery searchQuery, string key)
    {
        // With the RecentSearchCount toggle off, -1 is returned at once and nothing is cached.
        var featureToggleEnabled = await featureManager.IsEnabledAsync(FeatureToggle.RecentSearchCount.ToString());
        if (!featureToggleEnabled) return -1;
        // Key is "count_", the rec/fav suffix and the identity name, e.g. "count_rec42" followed
        // by the name. A failure or null result is stored as -1 and reused for the whole ten
        // minutes.
        var count = await memoryCache.GetOrCreateAsync("count_" + key + user.Identity.Name, async cacheEntry =>
        {
            // Cache recent and favorite search count for 10 min
            cacheEntry.SetAbsoluteExpiration(TimeSpan.FromMinutes(10));

            var count = -1;
            try
            {
                var result = await GetSearchCount(user, searchQuery);
                count = result?.TotalCount ?? -1;
            }
            catch (Exception e)
            {
                logger.LogError(LoggingEvents.Unhandled, e, "Failed to get TotalCount");
            }

            return count;
        });
        return count;
    }

    public async Task<SearchResult> GetSearchCount(System.Security.Claims.ClaimsPrincipal user,
        SearchQuery searchQuery)
    {
        ArgumentNullException.ThrowIfNull(user);
        ArgumentNullException.ThrowIfNull(searchQuery);
        logger.LogInformation(LoggingEvents.DocumentGet, "GetSearchCount({@searchQuery})", searchQuery);
        // PageSize 0 asks only for the total, and it changes the caller's query object as well.
        searchQuery.PageSize = 0;
        var t = await this[user].Search_FreeTextAsync(searchQuery);

        if (t.OperationResult == HierarchyProviderOperationResult.Failure ||
            t.Result is null)
        {
            logger.LogError(LoggingEvents.RecentSearchCount, t.Exception, "Could not doSearchCount({@searchQuery})",
                searchQuery);
            // Failures are logged and return null instead of throwing; getSearchCountOrCached
            // turns that into -1.
            return null;
        }

        logger.LogInformation(LoggingEvents.DocumentGet, "GetSearchCount({@searchQuery}) found {totalCount} results",
            searchQuery, t.Result.TotalCount);
        return t.Result;
    }

    public async Task<List<(RecentSearchItem RecentSearchItem, SearchQuery SearchQuery, int count)>?> GetUserRecentSearches(
        System.Security.Claims.ClaimsPrincipal user)
    {
        // Unlike the favorites method, a failed fetch here returns an empty list instead of
        // throwing.
        var result = new List<(RecentSearchItem, SearchQuery, int)>();
        var rec = await this[user].ElementLink_GetRecentSearchTermsAsync();
        if (rec.OperationResult == HierarchyProviderOperationResult.Failure ||
            rec.Result is null)
        {
            logger.LogError(LoggingEvents.DocumentGet, rec.Exception, "Could not getRecentSearchTerms");
            return result;
        }

        if (rec.Result.Count <= 0)
            return result;

        // Only JSON object terms are kept, and terms containing SearchContext or
        // SelectedElementItemURI (ignoring case) are skipped.
        foreach (var rsi in rec.Result.Where(rsi => !rsi.SearchTerm.Contains("SearchContext", StringComparison.OrdinalIgnoreCase) &&
                                                    !rsi.SearchTerm.Contains("SelectedElementItemURI", StringComparison.OrdinalIgnoreCase) &&
                                                    rsi.SearchTerm.StartsWith('{')))
        {
            SearchQuery searchQuery = null;
            try
            {
                searchQuery = SerializationHelper.FromJSONSearchQuery(rsi.SearchTerm);
                searchQuery = searchQuery.FixJArray();
            }
            catch (Exception e)
            {
                logger.LogError(LoggingEvents.DocumentSearch, e, "Failed to parse {SearchTerm} to SearchQuery",
                    rsi.SearchTerm);
                continue;
            }

            // A term that fails to parse is skipped, so only parsed queries are counted.
            result.Add((rsi, searchQuery, await GetSearchCount(user, searchQuery, rsi)));
        }

        return result;
    }

    public async Task<List<(FavoriteSearchItem FavoriteSearchItem, SearchQuery SearchQuery, int count)>?> GetUserFavoriteSearches(
        System.Security.Claims.ClaimsPrincipal user)
    {
        var result = new List<(FavoriteSearchItem, SearchQuery, int)>();
        var rec = await this[user].ElementLink_GetFavoriteSearchTermsAsync();
        if (rec.OperationResult == HierarchyProviderOperationResult.Failure ||
            rec.Result is null)
            throw new ApiException(LoggingEvents.DocumentGet, rec.Exception, "Could not getFavoriteSearchTerms");

        if (rec.Result.Count <= 0)
            return result;

        // Same term filter as for recent searches; each kept term is parsed and counted in order,
        // one count request per term.
        foreach (var rsi in rec.Result.Where(rsi => !rsi.SearchTerm.Contains("SearchContext", StringComparison.OrdinalIgnoreCase) &&
                                                    !rsi.SearchTerm.Contains("SelectedElementItemURI", StringComparison.OrdinalIgnoreCase) &&
                                                    rsi.SearchTerm.StartsWith('{')))
        {
            SearchQuery searchQuery = null;
            try
            {
                searchQuery = SerializationHelper.FromJSONSearchQuery(rsi.SearchTerm);
                searchQuery = searchQuery.FixJArray();
            }
            catch (Exception e)
            {
                logger.LogError(LoggingEvents.DocumentSearch, e, "Failed to parse {SearchTerm} to SearchQuery",
                    rsi.SearchTerm);
                continue;
            }

            result.Add((rsi, searchQuery, await GetSearchCount(user, searchQuery, rsi)));
        }

        return result;
    }

    public async Task<BreadcrumbResultDTO> GetFolderBreadcrumb(System.Security.Claims.ClaimsPrincipal user,
        string itemUri, bool isSecure = false, IEnumerable<SidebarItemDTO>? sidebarItems = null)
    {
        logger.LogInformation(LoggingEvents.DocumentGet, "GetFolderBreadcrumb {itemUri}", itemUri);
        // Special URLs are mapped to fixed names and parsed without a breadcrumb request; a URI
        // that is special but neither recycle bin nor shared site is passed on unchanged.
        if (itemUri.IsSpecialUrl())
        {
            if (itemUri.IsRecycleBinUri())
                itemUri = "recycleddocuments";
            else if (itemUri.IsSharedSiteUri())
                itemUri = "shareddocuments";

            return BreadcrumbParser.ParseBreadcrumb(string.Empty, itemUri, -1, this[user], false,
                isSecure, secureParamsHandler, sidebarItems);
        }

        // The format is fetched before the path; if there is no format, -1 is passed as its id.
        var format = await this[user].GetFormat(itemUri, false);
        var breadcrumbTask = await this[user].BreadCrumb_GetPathAsync(itemUri);

        if (breadcrumbTask.OperationResult == HierarchyProviderOperationResult.Failure)
            throw new ApiException(LoggingEvents.DocumentGet, breadcrumbTask.Exception,
                "Could not GetFolderBreadcrumb {itemUri}", itemUri);

        // Site items go to the parser in place of the provider used for special URLs.
        var siteItems = await this[user].GetSiteItems();

        return BreadcrumbParser.ParseBreadcrumb(breadcrumbTask.Result, itemUri, format?.Id ?? -1, siteItems, false,
            isSecure, secureParamsHandler, sidebarItems);
    }

    public Task<ClientSettings> GetClientSettings(System.Security.Claims.ClaimsPrincipal user)
    {
        // Cached per userId claim for ten minutes; SaveClientSettings removes this key so the next
        // read gets fresh data.
        return memoryCache.GetOrCreateAsync($"clientSettings_{jwtService.GetUserId(user)}", async entry =>
        {
            logger.LogInformation(LoggingEvents.DocumentGet, "GetClientSettings (wcf) {userName}",
                user.Identity?.Name);
            entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(10);
            var t = await this[user].Setting_GetClientSettingsAsync();

            if (t.OperationResult == HierarchyProviderOperationResult.Failure)
                throw new ApiException(LoggingEvents.DocumentGet, t.Exception,
                    "Could not get ClientSettings for " + user.Identity?.Name);

            // Only Failure throws; a result without settings is not checked here.
            return t.Result.ClientSettings;
        });
    }

    public async Task<bool> SaveClientSettings(System.Security.Claims.ClaimsPrincipal user,
        ClientSettings clientSettings)
    {
        var r = await this[user].Setting_SetClientSettingsAsync(clientSettings);

        if (r.OperationResult == HierarchyProviderOperationResult.Failure)
            throw new ApiException(LoggingEvents.UserSettingsSet, r.Exception, "Could not save ClientSettings");

        // The cache is cleared only after a successful save, so a failed save leaves the previous
        // cached settings.
        memoryCache.Remove($"clientSettings_{jwtService.GetUserId(user)}");
        return true;
    }

    public async Task<string> GetUserLanguage(System.Security.Claims.ClaimsPrincipal user)
    {
        string language = null;
        try
        {
            // Any exception from the cached read, including a failed WCF call, falls back to a
            // direct uncached request.
            var cr = await GetClientSettings(user);
            language = cr.Language;
        }
        catch
        {
            // If this fallback also throws, the exception propagates; the finally block still runs
            // but the return is not reached.
            var cr = await this[user].Setting_GetClientSettingsAsync();
            language = cr.Result.ClientSettings.Language;
        }
        finally
        {
            // An empty or missing language becomes Cultures.Default, so the result is never null
            // or empty on success.
            if (string.IsNullOrEmpty(language)) language = Cultures.Default;
        }

        return language;
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Dispose managed/unmanaged objects
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            if (disposing)
            {
                // The dictionaries are static, so disposing any one instance removes and disposes
                // the providers and settings of all tokens. TryRemove makes sure each item is
                // disposed only once.
                tokenProviders.Foreach(p =>
                {
                    if (!tokenProviders.TryRemove(p.Key, out var hp)) return;
                    hp.Dispose();
                });

                tokenSettings.Foreach(s =>
                {
                    if (!tokenSettings.TryRemove(s.Key, out var sp)) return;
                    sp.Dispose();
                });
            }
            // Set even when disposing is false, so a later Dispose(true) does nothing.
            isDisposed = true;
        }
    }
    public void Dispose()
    {
        // do NOT change this code.
        Dispose(true);
        // Finalization is suppressed because cleanup has already run.
        GC.SuppressFinalize(this);
    }
    #endregion
}
