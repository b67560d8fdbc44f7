using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.Cache;
using cyroRel.API.Events;
using cyroRel.API.GRPC;
using cyroRel.Templates.Abstractions.Services;
using cyroRel.Templates.Engine;
using cyroRel.Templates.Renderer.SharpScript;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using INorneniaWCF = cyroRel.API.Service.INorneniaWCF;
using ItemURI = Nornenia.Unify.CommonItemURI.ItemURI;
using UserDetails = Nornenia.API.UserDetails;

namespace cyroRel.API
{
    public partial class HierarchyProvider
    {
        // Session data; filled by Initialize, cleared by Disconnect, handed on by Create.
        private HierarchyProviderCache _cache = new HierarchyProviderCache();
        private InitProviderResult _initProviderResult;
        private List<SiteItem> _siteItems;
        // _favoriteItemUris (the favourite item uris as last read) is declared in HierarchyProvider.Element.cs
        private List<string> _administrableSites;
        private List<SearchFormInfo> _searchForms;
        private bool _isConnected;
        private bool _isCompatible = true;

        /// <summary>The client-side cache of users, settings, element formats, templates and lookups.</summary>
        internal IHierarchyProviderCache Cache => _cache;

        /// <summary>The id of the signed-in user (from Bundle_InitProvider), null before Initialize.</summary>
        internal int? CurrentUserId => State?.UserId > 0 ? State.UserId : null;

        #region Identity login

        public IIdentityLoginHelper IdentityLoginHelper { get; private set; }

        /// <summary>Sets the helper that logs in and refreshes the bearer token; returns the helper that was set before.</summary>
        public IIdentityLoginHelper SetIdentityLoginHelper(IIdentityLoginHelper identityLoginHelper)
        {
            var previous = IdentityLoginHelper;
            IdentityLoginHelper = identityLoginHelper;
            return previous;
        }

        /// <summary>The environment signs in through an identity server (bearer tokens) rather than Windows authentication.</summary>
        public bool IsIdentityAuthentication => !string.IsNullOrEmpty(Configuration?.CurrentEnvironment?.IdentityUrl);

        /// <summary>Stores the new token for the environment and initializes the provider with it.</summary>
        public async Task SaveNewTokenAndInitialize(TokenInfo newToken)
        {
            if (newToken?.HasValue == true)
                Configuration?.SaveTokenInfo(newToken);
            await Initialize(ImpersonationUser, newToken);
        }

        /// <summary>
        /// A token that has expired (or expires within a minute) is refreshed through the identity login helper;
        /// the refreshed token is saved for the environment.
        /// </summary>
        private async Task<TokenInfo> RefreshTokenIfExpiredAsync(TokenInfo token)
        {
            if (IdentityLoginHelper == null || token == null || !token.HasRefreshToken || token.Valid > TimeSpan.FromMinutes(1))
                return token;
            try
            {
                var (success, newToken) = await IdentityLoginHelper.Refresh(token);
                if (success == IdentityLoginSuccessValues.LoggedIn && newToken?.HasValue == true)
                {
                    Configuration?.SaveTokenInfo(newToken);
                    return newToken;
                }
            }
            catch (Exception ex)
            {
                _log.Error("Refreshing the bearer token failed", ex);
            }
            return token;
        }

        /// <summary>The TokenInfo saved for the current environment (<see cref="TokenInfo.Empty"/> if none), read through the configuration
        /// (registry, protected by the configuration's token serializer).</summary>
        public TokenInfo GetSavedBearerToken() => Configuration.ReadTokenInfo();

        /// <summary>Saves the TokenInfo for the current environment; false if it could not be stored.</summary>
        public bool SetSavedBearerToken(TokenInfo tokenInfo) => Configuration.SaveTokenInfo(tokenInfo);

        #endregion

        #region Connection state

        public Exception LastConnectionException { get; private set; }
        public event EventHandler InitializationCompleted;
        public event EventHandler<ProviderConnectionState> IsProviderConnectedChanged;

        public bool IsInitialized { get; private set; }
        public bool IsConnected => _isConnected;
        /// <summary>The service accepted the client version (ServiceVersionCheck); true until a check says otherwise.</summary>
        public bool IsCompatible => _isCompatible;

        /// <summary>Downloads overwrite existing files unless a call says otherwise.</summary>
        public bool OverwriteDownloadFiles { get; set; }

        private void SetConnectionState(bool isConnected, bool isCompatible)
        {
            bool changed = _isConnected != isConnected || _isCompatible != isCompatible;
            _isConnected = isConnected;
            _isCompatible = isCompatible;
            if (changed)
                IsProviderConnectedChanged?.Invoke(this, new ProviderConnectionState { IsConnected = isConnected, IsCompatible = isCompatible });
        }

        /// <summary>
        /// The exception says the signed-in user is unknown to the service or the token was refused
        /// (cyroRel fault NotFoundUser/Unauthenticated, gRPC Unauthenticated, HTTP 401).
        /// </summary>
        public bool IsUserNotFoundError(Exception ex)
        {
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (e is AggregateException ae && ae.InnerExceptions.Count == 1)
                    return IsUserNotFoundError(ae.InnerExceptions[0]);
                if (e is Grpc.Core.RpcException rpc)
                    return rpc.StatusCode == Grpc.Core.StatusCode.Unauthenticated;
                if (e is System.ServiceModel.Security.MessageSecurityException)
                    return true;
                if (e is System.Net.Http.HttpRequestException http && http.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return true;
                if (e is FaultException)
                {
                    var code = TaskResultTools.NewFailureTaskResult(e).FaultErrorCode;
                    return code == cyroRelStatus.NotFoundUser || code == cyroRelStatus.Unauthenticated;
                }
            }
            return false;
        }

        #endregion

        #region Initialize / Create / Disconnect

        /// <summary>
        /// Starts the session: takes the bearer token (refreshed through the identity login helper when expired),
        /// checks the service version, calls Bundle_InitProvider (current user, settings, mail fields) and loads the
        /// site items, favorites, administrable sites and search forms. A service that cannot be reached leaves the
        /// provider not connected (LastConnectionException); an unknown user / refused token is thrown.
        /// </summary>
        public async Task Initialize(string impersonationUser = null, TokenInfo bearerToken = null)
        {
            using var psw = StartStopWatch(this, nameof(Initialize));
            IsInitialized = false;
            ImpersonationUser = impersonationUser ?? ImpersonationUser;
            var token = await RefreshTokenIfExpiredAsync(bearerToken ?? State?.BearerToken);
            State = HierarchyProviderState.Create((token, 0, Configuration?.Language), State?.CacheMode ?? CacheMode.Initial,
                State?.CancellationToken ?? default);
            InitializeWcf();
            ClearSession();

            var version = await Version_GetServiceVersionExAsync();
            bool compatible = !version.IsSuccess || version.Result.Item1;

            var init = await Bundle_InitProviderAsync();
            if (init.IsFailure)
            {
                LastConnectionException = init.Exception;
                SetConnectionState(false, compatible);
                if (IsUserNotFoundError(init.Exception))
                    throw init.Exception;
                return;
            }

            LastConnectionException = null;
            SetSession(init.Result);
            SetConnectionState(true, compatible);
            if (compatible)
            {
                await Provider_UpdateSiteItemsAsync();
                await LoadUserListsAsync();
            }
            IsInitialized = true;
            InitializationCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Takes the result of Bundle_InitProvider into State and the cache.</summary>
        private void SetSession(InitProviderResult initResult)
        {
            _initProviderResult = initResult;
            var user = initResult?.User;
            string language = initResult?.UserData?.ClientSettings?.Language ?? Configuration?.Language;
            State = HierarchyProviderState.Clone(State, (State?.BearerToken, user?.ID ?? 0, language));
            if (user != null)
            {
                _cache.SetUnifyUser(user);
                if (initResult.UserData != null)
                    _cache.SetClientSettings(user.ID, initResult.UserData);
            }
            if (initResult?.UserData != null)
                _cache.SetServerSettings(initResult.UserData);
        }

        private async Task LoadUserListsAsync()
        {
            var favorites = await WcfUnifyAsync(a => a.GetFavoriteItemUrisAsync(), null, "GetFavoriteItemUris");
            _favoriteItemUris = favorites.IsSuccess ? favorites.Result ?? new List<string>() : null;

            var administrable = gRpcActive
                ? await GrpcAsync(a => a.ListAdministrableSites(State), null, "ListAdministrableSites")
                : await WcfUnifyAsync(a => a.ListAdministrableSitesAsync(), null, "ListAdministrableSites");
            _administrableSites = administrable.IsSuccess ? administrable.Result ?? new List<string>() : null;

            var forms = gRpcActive
                ? await GrpcAsync(a => a.ListSearchFormInfos(State), null, "ListSearchFormInfos")
                : await WcfUnifyAsync(a => a.ListSearchFormInfosAsync(), null, "ListSearchFormInfos");
            _searchForms = forms.IsSuccess ? forms.Result ?? new List<SearchFormInfo>() : null;
        }

        private void ClearSession()
        {
            _initProviderResult = null;
            _siteItems = null;
            _favoriteItemUris = null;
            _administrableSites = null;
            _searchForms = null;
            DropSearchCaches();
        }

        /// <summary>
        /// Another provider of the same configuration and session (user, site items, cache), with its own State:
        /// another bearer token, cache mode or cancellation token. The caller disposes it.
        /// </summary>
        public Task<IHierarchyProvider> Create(TokenInfo newBearerToken = null, CacheMode? newCacheMode = null, CancellationToken? newCancellationToken = null)
        {
            var state = HierarchyProviderState.Clone(State,
                newBearerToken != null ? (newBearerToken, State?.UserId ?? 0, State?.UserLanguage) : null,
                newCacheMode, newCancellationToken);
            var provider = new HierarchyProvider(Configuration, initializeWcf: false, legacyHs4WServer: _legacyHs4WServer,
                impersonationUser: ImpersonationUser, bearerToken: state.BearerToken, allowFactoryCache: AllowFactoryCache)
            {
                _cache = _cache,
                _initProviderResult = _initProviderResult,
                _siteItems = _siteItems,
                _favoriteItemUris = _favoriteItemUris,
                _administrableSites = _administrableSites,
                _searchForms = _searchForms,
                _isConnected = _isConnected,
                _isCompatible = _isCompatible,
                IsInitialized = IsInitialized,
                IdentityLoginHelper = IdentityLoginHelper,
                OverwriteDownloadFiles = OverwriteDownloadFiles,
            };
            provider.State = state;
            provider.InitializeWcf();
            return Task.FromResult<IHierarchyProvider>(provider);
        }

        /// <summary>Ends the session: the provider is no longer connected or initialized; the session data is dropped.</summary>
        public void Disconnect()
        {
            IsInitialized = false;
            ClearSession();
            _grpcClient?.Dispose();
            _grpcClient = null;
            SetConnectionState(false, _isCompatible);
        }

        #endregion

        /// <summary>Prepares the process for a provider created from PowerShell (assembly resolution beside cyroRel.API).</summary>
        public static void InitializeForPowershell(bool enableDebugLog) => PowerShellHelper.InitializeForPowershell(enableDebugLog);

        #region Service calls

        /// <summary>Interface (client) version of cyroRel.API, the same value Version_GetServiceVersionExAsync sends as client version.</summary>
        public static ServiceVersion InterfaceVersion { get; } =
            new ServiceVersion(typeof(HierarchyProvider).Assembly.GetName().Version ?? new Version(0, 0));

        /// <summary>Checks the client version against the service: (compatible, service version, service version text).</summary>
        public async Task<HierarchyProviderResult<ValueTuple<bool, ServiceVersion, string>>> Version_GetServiceVersionExAsync()
        {
            using var psw = StartStopWatch(this, nameof(Version_GetServiceVersionExAsync));
            var clientVersion = new ServiceVersion(typeof(HierarchyProvider).Assembly.GetName().Version ?? new Version(0, 0));
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => clientVersion);
            TaskResult<ValueTuple<bool, ServiceVersion, string>> taskResult = gRpcActive
                ? await GrpcAsync(async _ =>
                {
                    using var anonymous = new GrpcApiAnonymousClient(Configuration.CurrentEnvironment.CoreUrl);
                    var response = await anonymous.ServiceVersionCheck(clientVersion, State?.CancellationToken ?? default);
                    return (response.ServiceVersionCheckResult, response.ServiceVersion, response.ServerVersion);
                }, parameters, nameof(Version_GetServiceVersionExAsync))
                : await WcfUnifyAsync(a => a.ServiceVersionCheckExAsync(clientVersion), parameters, nameof(Version_GetServiceVersionExAsync));
            return taskResult.ToHierarchyProviderResult<ValueTuple<bool, ServiceVersion, string>>(parameters());
        }

        /// <summary>Version_GetServiceVersionExAsync as a pair: (compatible, service version).</summary>
        [Obsolete("Unused? Will be removed 2026.3", true)]
        public async Task<HierarchyProviderResult<Tuple<bool, ServiceVersion>>> Version_GetServiceVersionAsync()
        {
            var result = await Version_GetServiceVersionExAsync();
            return result.ToHierarchyProviderResult(version => Tuple.Create(version.Item1, version.Item2), result.Parameters);
        }

        /// <summary>The first call of a session: current user, user data (server and client settings), mail fields and service version.</summary>
        public async Task<HierarchyProviderResult<InitProviderResult>> Bundle_InitProviderAsync(bool slim = false)
        {
            using var psw = StartStopWatch(this, nameof(Bundle_InitProviderAsync));
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => slim);
            TaskResult<InitProviderResult> taskResult = gRpcActive
                ? await GrpcAsync(a => a.Bundle_InitProvider(slim, State?.BearerToken?.Token, State?.CancellationToken ?? default), parameters, nameof(Bundle_InitProviderAsync))
                : await WcfUnifyAsync(a => a.Bundle_InitProviderAsync(slim), parameters, nameof(Bundle_InitProviderAsync));
            return taskResult.ToHierarchyProviderResult<InitProviderResult>(parameters());
        }

        /// <summary>Reloads the site list (UnifyWCF ListHierarchyAreas over all site types; the gRPC contract has no such operation).</summary>
        public async Task<HierarchyProviderResult> Provider_UpdateSiteItemsAsync()
        {
            using var psw = StartStopWatch(this, nameof(Provider_UpdateSiteItemsAsync));
            var taskResult = await WcfUnifyAsync(a => a.ListHierarchyAreasAsync(HierarchySiteType.NotSet), null, nameof(Provider_UpdateSiteItemsAsync));
            if (taskResult.IsSuccess)
                _siteItems = taskResult.Result ?? new List<SiteItem>();
            return new HierarchyProviderResult(taskResult, new NameValueCollectionEx());
        }

        /// <summary>The site item of the hierarchy the item uri belongs to, null if there is none.</summary>
        public async Task<SiteItem> Provider_FindSiteItemAsync(ItemURI itemUri)
        {
            if (itemUri == null)
                return null;
            var siteItems = await GetSiteItems();
            return siteItems?.FirstOrDefault(s => s.HierarchyId == itemUri.HierarchyID);
        }

        #endregion

        #region Current user

        [Obsolete("Use GetCurrentUser() instead,")]
        public UnifyUser CurrentUser => GetCurrentUserSync();

        public UnifyUser GetCurrentUserSync()
            => _cache.GetUnifyUser(CurrentUserId) ?? (CurrentUserId.HasValue ? AsyncHelpers.RunSync(GetCurrentUser) : null);

        public UserDetails GetCurrentUserDetailsSync()
            => _cache.GetUserDetails(CurrentUserId) ?? (CurrentUserId.HasValue ? AsyncHelpers.RunSync(GetCurrentUserDetails) : null);

        // IsTenantAdmin / IsRootAdmin: the NorneniaWCF operations IsTenantAdmin / IsRoot, asked once per signed-in user.
        private Tuple<int, bool> _isTenantAdmin;
        private Tuple<int, bool> _isRootAdmin;

        /// <summary>The signed-in user is administrator of its tenant (NorneniaWCF IsTenantAdmin); false while nobody is signed in or the call fails.</summary>
        public bool IsTenantAdmin => AdminFlag(ref _isTenantAdmin, c => c.IsTenantAdminAsync(), nameof(IsTenantAdmin));

        /// <summary>The signed-in user is administrator of the root (NorneniaWCF IsRoot); false while nobody is signed in or the call fails.</summary>
        public bool IsRootAdmin => AdminFlag(ref _isRootAdmin, c => c.IsRootAsync(), nameof(IsRootAdmin));

        /// <summary>The answer is kept for the user it was asked for; a failed call is not kept, so the next read asks again.</summary>
        private bool AdminFlag(ref Tuple<int, bool> cached, Func<INorneniaWCF, Task<bool>> operation, string methodName)
        {
            if (!(CurrentUserId is int userId))
                return false;
            var known = cached;
            if (known != null && known.Item1 == userId)
                return known.Item2;
            var result = AsyncHelpers.RunSync(() => WcfAsync(operation, null, methodName));
            if (!result.IsSuccess)
                return false;
            cached = Tuple.Create(userId, result.Result);
            return result.Result;
        }

        #endregion

        #region Session lists

        public async Task<List<SiteItem>> GetSiteItems()
        {
            if (_siteItems == null && IsConnected)
                await Provider_UpdateSiteItemsAsync();
            return _siteItems ?? new List<SiteItem>();
        }

        public List<SiteItem> GetSiteItemsSync()
            => _siteItems ?? AsyncHelpers.RunSync(GetSiteItems);

        [Obsolete("Use GetSiteItems")]
        public List<SiteItem> SiteItems => GetSiteItemsSync();

        /// <summary>Item uris of the user's favorites (documents and folders), loaded with the session.</summary>
        public List<string> FavoriteItemUris
        {
            get
            {
                if (_favoriteItemUris == null && IsConnected)
                {
                    var result = AsyncHelpers.RunSync(() => WcfUnifyAsync(a => a.GetFavoriteItemUrisAsync(), null, "GetFavoriteItemUris"));
                    if (result.IsSuccess)
                        _favoriteItemUris = result.Result ?? new List<string>();
                }
                return _favoriteItemUris ?? new List<string>();
            }
        }

        /// <summary>Item uris of the sites the user administers, loaded with the session; null when unknown.</summary>
        public List<string> AdministrableSites => _administrableSites;

        /// <summary>The search forms the user may use, loaded with the session.</summary>
        public List<SearchFormInfo> SearchForms => _searchForms ?? new List<SearchFormInfo>();

        /// <summary>The mail field view settings from Bundle_InitProvider.</summary>
        public List<MailFieldViewSettings> MailFields => _initProviderResult?.MailFields ?? new List<MailFieldViewSettings>();

        #endregion

        #region Search caches (per session: created on first use, dropped with the session)

        private FavoriteSearchesCache _favoriteSearchesCache;
        private RecentSearchesCache _recentSearchesCache;

        public bool HasFavoriteSearchesCache => _favoriteSearchesCache != null;
        /// <summary>The signed-in user's favourite searches; synchronised with the service in the background.</summary>
        public FavoriteSearchesCache FavoriteSearchesCache => _favoriteSearchesCache ??= new FavoriteSearchesCache(this);

        public bool HasRecentSearchesCache => _recentSearchesCache != null;
        /// <summary>The signed-in user's recent searches; synchronised with the service in the background.</summary>
        public RecentSearchesCache RecentSearchesCache => _recentSearchesCache ??= new RecentSearchesCache(this);

        private void DropSearchCaches()
        {
            _favoriteSearchesCache?.Dispose();
            _favoriteSearchesCache = null;
            _recentSearchesCache?.Dispose();
            _recentSearchesCache = null;
        }

        #endregion

        #region Local template engine

        private ITemplateEngine _localTemplateEngine;

        /// <summary>
        /// Template engine that renders on the client: SharpScript renderer, the templates stored in the hierarchy
        /// (TemplateHierarchyStorageProvider over this provider) and the MJML pipeline (image sources, MJML to HTML).
        /// </summary>
        public ITemplateEngine LocalTemplateEngine => _localTemplateEngine ??= new TemplateEngine(new TemplateEngineOptions
        {
            Renderer = new SharpScriptTemplateRenderer(),
            StorageProvider = new Templates.TemplateHierarchyStorageProvider(this),
            TransformerPipelines = { new Templates.MjmlTransformerPipeline() },
        });

        #endregion

        #region Special area elements (client-side roots; Extensions.GetSpecialAreas recognises their item uris)

        private static HierarchyElement NewSpecialAreaElement(string itemUri, HierarchySiteType siteType)
            => new HierarchyElement { ItemUri = itemUri, WebDavName = itemUri, ElementType = ElementType.Root, SiteType = siteType, HasAnyChild = true };

        public HierarchyElement GetSharedDocumentsElement() => NewSpecialAreaElement("shareddocuments", HierarchySiteType.SharedDocuments);
        public HierarchyElement GetRecycledDocumentsElement() => NewSpecialAreaElement("recycleddocuments", HierarchySiteType.DeletedDocuments);
        public HierarchyElement GetFavoritesRootElement() => NewSpecialAreaElement("favorites", HierarchySiteType.Favorits);
        public HierarchyElement GetFavoritesSearchRootElement() => NewSpecialAreaElement("favoritesearches", HierarchySiteType.Favorits);

        [Obsolete("Use GetSharedDocumentsElement() instead.")]
        public HierarchyElement SharedDocumentsElement => GetSharedDocumentsElement();
        [Obsolete("Use GetRecycledDocumentsElement() instead.")]
        public HierarchyElement RecycledDocumentsElement => GetRecycledDocumentsElement();
        [Obsolete("Use GetFavoritesRootElement() instead.")]
        public HierarchyElement FavoritesRootElement => GetFavoritesRootElement();
        [Obsolete("Use GetFavoritesSearchRootElement() instead.")]
        public HierarchyElement FavoritesSearchRootElement => GetFavoritesSearchRootElement();

        #endregion
    }
}
