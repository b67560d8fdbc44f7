using cyroRel.API;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using Foundatio.Lock;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices;

public partial class Provider
{
    /// <summary>How often a session whose log-in failed is started afresh before the request fails.</summary>
    private const int maxInitializeAttempts = 2;

    /// <summary>The user-level settings the services read through GetUserSetting.</summary>
    private static readonly SettingsName[] userSettingsNames =
    [
        SettingsName.SearchResultPageSize,
        SettingsName.SORT_BUCKET_COUNT,
        SettingsName.SearchScopeData,
        SettingsName.WFHSServiceUrl,
        SettingsName.WfReportUri,
        SettingsName.WorkflowReport,
        SettingsName._AxonIvyPortalUrl,
        SettingsName._AxonIvyStartCriteria,
        SettingsName.CalendarSettings, SettingsName.DashboardSettings, SettingsName.ReportsSettings, SettingsName.TasksSettings, SettingsName.RecycleBinSettings
    ];

    /// <summary>
    /// Logs the provider of this token in to Unify with the token (once; an initialized, connected
    /// session is reused), loads the plug-ins, reads the user's settings and starts the
    /// session's inactivity timeout. Runs under the token's lock (taken by the caller). A log-in
    /// that throws drops the session and starts a fresh one, up to maxInitializeAttempts.
    /// </summary>
    private async Task<IHierarchyProvider> InitializeTokenProvider(IHierarchyProvider provider, int userId, string token,
        int attempt, ILock tokenLock, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(provider);
        cancellationToken.ThrowIfCancellationRequested();

        var urls = (UrlsConfig)configService.UrlsConfig;
        WebUrl = urls?.cyroRelWeb?.ToString();
        CoreUrl = !string.IsNullOrWhiteSpace(configService.GeneralConfig.CoreUrl)
            ? configService.GeneralConfig.CoreUrl
            : urls?.cyroRelCore?.ToString() ?? configService.GeneralConfig.GetCoreUrl();

        if (provider.IsInitialized && provider.IsConnected && tokenSettings.ContainsKey(token))
            return provider;

        try
        {
            logger.LogDebug("Provider.Cache for {ProviderToken} (user {ProviderUserId}) is logging in, attempt {attempt}.",
                maskToken(token), userId, attempt + 1);
            await provider.Initialize(bearerToken: token);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            logger.LogWarning(ex, "Provider.Cache for {ProviderToken} (user {ProviderUserId}) could not log in.", maskToken(token), userId);
            tokenProviders.TryRemove(token, out _);
            provider.Dispose();
            if (attempt + 1 >= maxInitializeAttempts)
                throw new ApiException(LoggingEvents.InitializeProvider, ex, "Could not initialize Provider for user {userId}", userId);

            var fresh = tokenProviders.GetOrAdd(token, _ => new HierarchyProvider());
            return await InitializeTokenProvider(fresh, userId, token, attempt + 1, tokenLock, cancellationToken);
        }

        // Not connected: the caller answers 503; nothing is cached for the token.
        if (!provider.IsConnected)
            return provider;

        if (!pluginsInitialized)
        {
            await plugins.InitializePlugins(provider, null);
            pluginsInitialized = true;
        }

        var settings = new SettingsProvider(provider, SettingsLevel.User, userSettingsNames, initialize: false);
        await settings.InitializeAsync();
        if (tokenSettings.TryRemove(token, out var previous))
            previous?.Dispose();
        tokenSettings[token] = settings;

        var user = await provider.GetCurrentUser();
        setTokenInactivityTimeout(token, user?.DisplayName ?? userId.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return provider;
    }
}
