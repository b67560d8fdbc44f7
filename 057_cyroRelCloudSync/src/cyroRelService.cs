/*
 * Wraps the core document API and the admin API so callers can push document content into folders,
 * look documents up, build folder chains with access rights, and turn a mail address or name into
 * a numeric user or group id. Document calls impersonate one fixed service account, while folder
 * calls impersonate the tenant's admin group. Folder results and principal lookups go through one
 * shared memory cache, kept apart by the key prefixes "Folder|", "UM|", "UN|" and "GM|".
 * GetOrCreateMultipleFolders walks a slash-separated path from the top down. Each level it gets or
 * creates becomes the parent URI for the next level, until a configured depth limit stops that.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

using cyroRel.CloudSync.DB;
using cyroRel.Core.API.Extensions;
using cyroRel.Core.API.Extensions.ClientProvider;
using cyroRel.Core.API.Model;
using cyroRel.Core.AdminAPI.Extensions.ClientProvider;
using cyroRel.Core.AdminAPI.Model;

using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace cyroRel.CloudSync
{
    public class cyroRelService : IcyroRelService
    {
        public const string ItemUriFromEidPrefix = "nornenia-item://hierarchy=0@path=@eid=";
        /// <summary>
        /// Impersonation identity for every document call in this class (create, update content or
        /// fields, retention, lookup). Folder and security calls use TenantAdminGroupFqdn instead.
        /// </summary>
        private const string cyroRelUser = "syscloud@ip";
        /// <summary>
        /// Group id that is always given the full rights list by GetAllRights, next to the tenant
        /// admin group, whenever a folder's security list is applied.
        /// </summary>
        private const int RootGroupId = 1;

        private readonly ILogger<cyroRelService> _logger;
        private readonly ICoreApiClients _coreApi;
        private readonly IAdminApiClients _coreAdminApi;
        /// <summary>
        /// Shared by folder lookups and principal lookups. Each kind builds its key from its own
        /// prefix, so the same tenant and text never collide across kinds.
        /// </summary>
        private readonly IMemoryCache _memoryCache;
        private readonly AppSettings _settings;
        /// <summary>
        /// Only read in SetCacheOptions. Its change token makes cached entries expire when the
        /// settings source reports a change.
        /// </summary>
        private readonly IOptionsChangeTokenSource<AppSettings> _configurationMonitor;

        public cyroRelService(ILogger<cyroRelService> logger, ICoreApiClients coreApi, IAdminApiClients coreAdminApi, IMemoryCache memoryCache, IOptions<AppSettings> settingsAccessor, IOptionsChangeTokenSource<AppSettings> configurationMonitor)
        {
            _logger = logger;
            _coreApi = coreApi;
            _coreAdminApi = coreAdminApi;
            _memoryCache = memoryCache;
            // The settings value is read once, at construction, and a null accessor falls back to
            // defaults. Later configuration changes expire cache entries but do not change
            // _settings for this instance.
            _settings = settingsAccessor?.Value ?? new AppSettings();
            _configurationMonitor = configurationMonitor;
        }

        /// <summary>
        /// Replaces a document's content and optional fields, then optionally sets its retention
        /// date. The size parameter is not passed to the API here; the md5 value is passed on as
        /// the content hash header.
        /// </summary>
        public async Task UpdateDocument(string itemUri, Stream content, string md5, long size, Dictionary<string, object> extra = null, int? retentionMonths = null)
        {
            if (itemUri == null)
            {
                throw new ArgumentNullException(nameof(itemUri));
            }

            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            try
            {
                Dictionary<string, object> headers = await _coreApi.Docs.UpdateDocContentAsync(
                    itemUri: itemUri,
                    xContentMD5: md5,
                    xImpersonation: cyroRelUser,
                    fields: extra,
                    content: content)
                    .ConfigureAwait(false);
                // Zero or a missing value skips retention. Any other value, including -1 (passed
                // to CalculateRetention as "infinite"), triggers the retention call.
                if (retentionMonths.HasValue && retentionMonths.Value != 0)
                {
                    // The update response can name an item URI. When it holds a non-empty string,
                    // the retention call targets that URI rather than the one passed in; otherwise
                    // the original URI is kept.
                    if (headers?.TryGetValue("$ItemUri", out var itemUriHeader) == true)
                    {
                        if (itemUriHeader is string s)
                        {
                            if (!string.IsNullOrEmpty(s))
                                itemUri = s;
                        }
                    }
                    var retention = CalculateRetention(retentionMonths.Value);
                    await _coreApi.Docs.UpdateDocRetentionAsync(itemUri, retention, cyroRelUser).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Because itemUri may have been replaced above, a failure in the retention step
                // logs the URI taken from the response header. The exception is rethrown after
                // logging.
                _logger.LogError(ex, "UpdateDocument failed: {itemUri}", itemUri);
                throw;
            }
        }

        /// <summary>
        /// Fields-only overload: it sends the extra dictionary as the request body with no content
        /// stream and no retention. Unlike the content overload, it does no null checks of its own.
        /// </summary>
        public async Task UpdateDocument(string itemUri, Dictionary<string, object> extra = null)
        {
            try
            {
                await _coreApi.Docs.UpdateDocFieldsAsync(
                    itemUri: itemUri,
                    requestBody: extra,
                    xImpersonation: cyroRelUser)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UpdateDocument failed: {itemUri}", itemUri);
                throw;
            }
        }

        private const string CacheFolderKeyPrefix = "Folder|";

        /// <summary>
        /// Creates a cache key for a folder. Format is Folder|<parentUri>|<name>
        /// </summary>
        /// <param name="parentUri">The item URI of the parent folder.</param>
        /// <param name="name">The name of the current subfolder.</param>
        /// <returns>cache key</returns>
        private static string CacheCreateFolderKey(string parentUri, string name)
        {
            // Example: parentUri "P" and name "Docs" give "Folder|P|Docs". A null name
            // concatenates as empty, giving "Folder|P|", which is the key used for a lookup of the
            // parent itself.
            return CacheFolderKeyPrefix + parentUri + "|" + name;
        }

        private static string TenantAdminGroupFqdn(int tenantId)
        {
            // The "0" format writes the plain integer, so tenant 7 gives "ip_t7_admin@ip". This
            // string is the impersonation user for all folder and rights calls.
            return $"ip_t{tenantId:0}_admin@ip";
        }

        /// <summary>
        /// Computes the cyroRel security value for having all base rights
        /// </summary>
        /// <param name="groupId">A tenant group id</param>
        /// <returns>The rights for the given group.</returns>
        private static ItemRightDTO GetAllRights(int groupId)
        {
            // Builds one rights entry with rightId 0 for the given group. It grants the ten folder
            // rights and nine document rights listed below, and never NoAccess.
            return new ItemRightDTO(
                rightId: 0,
                groupId: groupId,
                allowedRights: new System.Collections.Generic.List<ItemAllowedRights>
                {
                    // The rights of 010's ItemAllowedRights, all but NoAccess (rights such as ViewImmediately
                    // or DownloadAsOwner are not in the generated client).
                    ItemAllowedRights.FolderRead,
                    ItemAllowedRights.FolderCreate,
                    ItemAllowedRights.FolderModify,
                    ItemAllowedRights.FolderDelete,
                    ItemAllowedRights.FolderShare,
                    ItemAllowedRights.FolderChangePermissions,
                    ItemAllowedRights.FolderEditReminder,
                    ItemAllowedRights.FolderStartWorkflow,
                    ItemAllowedRights.FolderChangeFormat,
                    ItemAllowedRights.FolderCreateExternalUser,
                    ItemAllowedRights.DocumentRead,
                    ItemAllowedRights.DocumentCreate,
                    ItemAllowedRights.DocumentModify,
                    ItemAllowedRights.DocumentDelete,
                    ItemAllowedRights.DocumentShare,
                    ItemAllowedRights.DocumentChangePermissions,
                    ItemAllowedRights.DocumentEditReminder,
                    ItemAllowedRights.DocumentStartWorkflow,
                    ItemAllowedRights.DocumentSendByEmail,
                });
        }

        /// <summary>
        /// Asks the server whether a subfolder with this name exists under itemUri. It builds the
        /// result from the X-ItemUri, X-WebDavName and X-Breadcrumb response headers, so the
        /// breadcrumb becomes FolderPath.
        /// </summary>
        private async Task<FolderDto> FindFolder(string userName, string itemUri, string name)
        {
            try
            {
                _logger.LogInformation("FindFolder: search for '{itemUri}' and '{name}'", itemUri, name);
                var result = await _coreApi.Folders.ExistsSubFolderWithHttpInfoAsync(
                    itemUri: itemUri,
                    name: name,
                    xImpersonation: userName)
                    .ConfigureAwait(false);
                // A status other than OK, or an OK response without an X-ItemUri header, falls
                // through to the "not found" null. Only a 404 ApiException is swallowed; other
                // errors propagate to the caller.
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    var folderUri = result.Headers.GetHeaderOrDefault<string>("X-ItemUri");
                    if (!string.IsNullOrEmpty(folderUri))
                    {
                        _logger.LogInformation("FindFolder: search for '{itemUri}' and '{name}' -> found '{itemUriFound}'", itemUri, name, folderUri);
                        return new FolderDto(
                            ItemUri: folderUri,
                            FolderName: result.Headers.GetHeaderOrDefault<string>("X-WebDavName")!,
                            FolderPath: result.Headers.GetHeaderOrDefault<string>("X-Breadcrumb")!);
                    }
                }
            }
            catch (cyroRel.Core.API.Client.ApiException apiEx) when (apiEx.ErrorCode == 404)
            {
                // ignore, we look then start a search
                ;
            }

            // A null return tells GetOrCreateFolder_Intern that it must create the folder.
            _logger.LogInformation("FindFolder: search for '{itemUri}' and '{name}' -> not found", itemUri, name);
            return null;
        }

        /// <summary>
        /// Same server call as FindFolder but with a null name, so it describes the folder at
        /// itemUri itself. It is used to read the parent's breadcrumb path when a child is created.
        /// </summary>
        private async Task<FolderDto> GetFolder(string userName, string itemUri)
        {
            try
            {
                _logger.LogInformation("GetFolder: search for '{itemUri}'", itemUri);
                var result = await _coreApi.Folders.ExistsSubFolderWithHttpInfoAsync(
                    itemUri: itemUri,
                    name: null,
                    xImpersonation: userName)
                    .ConfigureAwait(false);
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    var folderUri = result.Headers.GetHeaderOrDefault<string>("X-ItemUri");
                    if (!string.IsNullOrEmpty(folderUri))
                    {
                        _logger.LogInformation("GetFolder: search for '{itemUri}' -> found '{itemUriFound}'", itemUri, folderUri);
                        return new FolderDto(
                            ItemUri: folderUri,
                            FolderName: result.Headers.GetHeaderOrDefault<string>("X-WebDavName")!,
                            FolderPath: result.Headers.GetHeaderOrDefault<string>("X-Breadcrumb")!);
                    }
                }
            }
            catch (cyroRel.Core.API.Client.ApiException ex)
            {
                // Unlike FindFolder, every ApiException here, a 404 included, is logged and
                // rethrown. A missing parent folder therefore aborts the folder creation.
                _logger.LogError(ex, "FindFolder: search for '{itemUri}' -> error: {error}", itemUri, ex.Message);
                throw;
            }

            return null;
        }

        /// <summary>
        /// Every entry lives at most 30 minutes, and drops out earlier after 5 minutes without
        /// access. For example, an entry read every 4 minutes still expires at the 30-minute mark.
        /// </summary>
        private void SetCacheOptions(ICacheEntry cacheEntry)
        {
            cacheEntry.SetOptions(new MemoryCacheEntryOptions
            {
                // Keep in cache for this time, reset time if accessed.
                SlidingExpiration = TimeSpan.FromMinutes(5),
                // Remove from cache after this time, regardless of sliding expiration
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(30),
            });

            // Ties the entry to the settings change token, so a configuration change evicts it
            // before either timeout.
            cacheEntry.AddExpirationToken(_configurationMonitor.GetChangeToken());
        }

        /// <summary>
        /// Public entry point that always checks for an existing folder first. It never runs the
        /// update-security step and discards the "created" flag.
        /// </summary>
        public async Task<FolderDto> GetOrCreateFolder(int tenantId, string itemUri, string name = null, bool setSecurity = false, FindCloudPermission findPermission = null)
        {
            var result = await GetOrCreateFolder_Intern(tenantId: tenantId, itemUri: itemUri, name: name, setSecurity: setSecurity, noExistanceCheck: false, findPermission: findPermission).ConfigureAwait(false);
            return result.Item1;
        }

        /// <summary>
        /// Searches the tenant's groups for the text "IP_T{id}_ADMIN" and takes the first group
        /// returned. If none comes back it throws KeyNotFoundException, which aborts any folder
        /// creation or security update that needs it.
        /// </summary>
        private async Task<GroupDetails> FetchTenantAdmin(string impersonationUser, int tenantId)
        {
            var tenantAdminName = $"IP_T{tenantId:0}_ADMIN";

            PrincipalSearchResult searchResult = await _coreAdminApi.Users.FindPrincipalsAsync(new PrincipalSearchOptions(
                searchCriteria: tenantAdminName,
                includeUsers: false,
                includeGroups: true),
                tenantId)
                .ConfigureAwait(false);
            // Null-propagation covers both a null search result and a null group list, and both
            // end in the exception below.
            var group = searchResult?.Groups?.FirstOrDefault();
            if (group == null)
            {
                throw new KeyNotFoundException($"The admin group for Tenant '{tenantId}' was not found!");
            }
            return group;
        }

        /// <summary>
        /// Gets or creates one folder named name under itemUri, caching the FolderDto per parent
        /// and name. It returns that folder together with whether this call created it. The created
        /// flag is set only inside the cache factory, so a cache hit always reports false.
        /// </summary>
        private async Task<(FolderDto, bool)> GetOrCreateFolder_Intern(int tenantId, string itemUri, string name, bool setSecurity, bool noExistanceCheck, FindCloudPermission findPermission = null, bool updateSecurity = false, Dictionary<string, object> metadata = null)
        {
            // name is null when we call the method from the root folder. itemUri has the folder name then.
            var cacheKey = CacheCreateFolderKey(parentUri: itemUri, name: name);
            var created = false;
            _logger.LogInformation("GetOrCreateFolder: Tenant: {tenantId}, ItemUri: {itemUri}, Name: {name}, setting security: {setSecurity}", tenantId, itemUri, name, setSecurity);
            // The factory runs only when the key is missing. On a hit, none of the lookup,
            // creation or security code below runs, and the cached FolderDto is returned as is.
            var folderInfo = await _memoryCache.GetOrCreateAsync(cacheKey, async cacheEntry =>
            {
                try
                {
                    SetCacheOptions(cacheEntry);
                    var userName = TenantAdminGroupFqdn(tenantId);

                    FolderDto? result = null;
                    // GetOrCreateMultipleFolders passes true once a parent was just created,
                    // because a brand-new folder cannot yet contain the child, so the server
                    // lookup is skipped.
                    if (!noExistanceCheck)
                    {
                        result = await FindFolder(userName, itemUri, name).ConfigureAwait(false);
                        if (result is not null)
                        {
                            return result;
                        }
                    }

                    // Without a name nothing can be created, so a failed lookup of the parent
                    // itself ends with null.
                    if (string.IsNullOrEmpty(name))
                    {
                        _logger.LogInformation("GetOrCreateFolder: Tenant: {tenantId}, ItemUri: {itemUri}, Name: {name} -> not found", tenantId, itemUri, name);
                        return null;
                    }

                    _logger.LogInformation("GetOrCreateFolder: Tenant: {tenantId}, ItemUri: {itemUri}, Name: {name} -> create folder", tenantId, itemUri, name);
                    GroupDetails tenantAdmin = null;
                    List<ItemRightDTO> security = null;
                    // Both parent lookups are started here and awaited only after the security
                    // list is built, so they run while FetchTenantAdmin is in progress.
                    var parentFolderT = _coreApi.Folders.GetFolderSummaryAsync(
                        itemUri: itemUri,
                        xImpersonation: userName);
                    var parentFolderInfoT = GetFolder(userName, itemUri);
                    if (setSecurity)
                    {
                        // With SyncSecurity enabled, the callback supplies the folder's
                        // permissions and must not be null. With it disabled or unset, an empty
                        // list is used, so only the root and tenant admin groups receive rights.
                        var updateMode = _settings.SyncSecurity ?? false;
                        if (updateMode)
                        {
                            if (findPermission is null)
                            {
                                throw new ArgumentNullException(nameof(findPermission));
                            }

                            // The second argument true allows inherited permissions. A null return
                            // means no usable configuration, and then no security is applied at
                            // all.
                            security = findPermission(name, true);
                        }
                        else
                        {
                            security = new();
                        }


                        if (security is not null)
                        {
                            // The root group and the tenant admin group are added to whatever the
                            // callback returned, so both always keep full rights on a secured
                            // folder.
                            tenantAdmin = await FetchTenantAdmin(userName, tenantId).ConfigureAwait(false);
                            security.Add(GetAllRights(RootGroupId));
                            security.Add(GetAllRights(tenantAdmin.Id));
                        }
                        // on null invalid configuration. Ignore security, create users have no access yet.
                    }

                    var parentFolder = await parentFolderT.ConfigureAwait(false);
                    var parentFolderInfo = await parentFolderInfoT.ConfigureAwait(false);
                    var createFolder = new CreateFolderRequestDTO(
                        name: name,
                        type: ElementType.Folder,
                        parentType: Convert.ToInt32(parentFolder.GetValueOrDefault("$FormatId", 0), CultureInfo.InvariantCulture),
                        parentUri: itemUri,
                        properties: metadata);
                    Dictionary<string, object> folderObject = await _coreApi.Folders.CreateFolderAsync(
                        xImpersonation: userName,
                        createFolderRequestDTO: createFolder)
                        .ConfigureAwait(false);

                    // The created folder's path is the parent's breadcrumb plus its name. For
                    // example, parent path "/Root/A" and name "B" give "/Root/A/B".
                    var folderName = folderObject["Name"] as string;
                    result = new FolderDto(
                        ItemUri: folderObject["$ItemUri"] as string,
                        FolderName: folderName,
                        FolderPath: $"{parentFolderInfo.FolderPath}/{folderName}");
                    _logger.LogInformation("GetOrCreateFolder: Tenant: {tenantId}, ItemUri: {itemUri}, Name: {name} -> folder created {folderCreated}", tenantId, itemUri, name, result);

                    if (security is not null)
                    {
                        var folderItemUri = result.ItemUri;
                        // Security is applied to the new folder's URI only after creation has
                        // succeeded, impersonating the tenant admin group.
                        _coreApi.Rights.SetSecurityItem(
                            itemUri: folderItemUri,
                            itemRightDTO: security,
                            xImpersonation: userName);
                        _logger.LogInformation("GetOrCreateFolder: Tenant: {tenantId}, ItemUri: {itemUri}, Name: {name} -> folder created {folderCreated}, security set", tenantId, itemUri, name, result);
                    }
                    // Reached only on creation, so GetOrCreateMultipleFolders can skip lookups for
                    // the next level.
                    created = true;
                    return result;
                }
                catch (Exception ex)
                {
                    // Any failure inside the factory is logged with tenant, parent and name, then
                    // rethrown out of GetOrCreateAsync.
                    _logger.LogError(ex, "GetOrCreateFolder: Tenant: {tenantId}, ItemUri: {itemUri}, Name: {name} failed!", tenantId, itemUri, name);
                    throw;
                }
            }).ConfigureAwait(false);
            // Re-applies security to a folder that already existed, whether it came from the cache
            // or was found on the server. This needs SyncSecurity and an explicit request, and is
            // skipped for a folder this call just created, because the factory already set its
            // security.
            if ((_settings.SyncSecurity ?? false) && updateSecurity && !created)
            {
                if (findPermission is null)
                {
                    throw new ArgumentNullException(nameof(findPermission));
                }

                // A new list comes from the callback, so adding the root and admin rights below
                // does not change an earlier list. A null return skips the update.
                var security = findPermission(name, true);
                if (security is not null)
                {
                    var userName = TenantAdminGroupFqdn(tenantId);
                    var tenantAdmin = await FetchTenantAdmin(userName, tenantId).ConfigureAwait(false);
                    security.Add(GetAllRights(RootGroupId));
                    security.Add(GetAllRights(tenantAdmin.Id));

                    var folderItemUri = folderInfo.ItemUri;
                    _coreApi.Rights.SetSecurityItem(
                        itemUri: folderItemUri,
                        itemRightDTO: security,
                        xImpersonation: userName);
                    _logger.LogInformation("GetOrCreateFolder: Tenant: {tenantId}, ItemUri: {itemUri}, Name: {name} -> updated security {folderCreated}, security set", tenantId, itemUri, name, folderInfo);
                }
            }
            // folderInfo can be null when name was empty and the parent lookup failed.
            return (folderInfo, created);
        }

        public async Task<int> FindUserByMail(int tenant, string userMail)
        {
            // These caches are keyed by tenant and mail. A missing user is not kept in the cache
            // and is returned as 0.
            string cacheKey = "UM|" + tenant.ToString(CultureInfo.InvariantCulture) + "|" + userMail;
            var userId = await _memoryCache.GetOrCreateAsync(cacheKey, async cacheEntry =>
            {
                SetCacheOptions(cacheEntry);
                PrincipalSearchResult result = await _coreAdminApi.Users.FindPrincipalsAsync(new PrincipalSearchOptions(
                    searchCriteria: userMail,
                    includeUsers: true,
                    includeGroups: false,
                    searchScope: new() { PrincipalSearchScope.Mail }),
                    tenant).ConfigureAwait(false);
                // Null when the search, its user list or its first entry is missing.
                int? userId = result?.Users?.FirstOrDefault()?.Id;
                _logger.LogInformation("Fetch User from cyroRel by mail: {userMail}, Tenant {tenant} -> found userId: {userId}", userMail, tenant, userId);
                return userId;
            }).ConfigureAwait(false);
            // A miss is removed right away, so the next call searches again instead of returning a
            // cached 0 for up to 30 minutes.
            if (userId is null)
            {
                _memoryCache.Remove(cacheKey);
            }
            // 0 is the "not found" value, since a found user's id is returned unchanged.
            return userId ?? 0;
        }

        // Find user in a tenant that is not inherited - immediate only
        public async Task<int> FindUserByName(int tenant, string userName)
        {
            // The search has no mail scope, unlike FindUserByMail. This factory sets no cache
            // options, so the entry gets neither the 5/30-minute expiry nor the settings change
            // token, and a null result is not removed.
            string cacheKey = "UN|" + tenant.ToString(CultureInfo.InvariantCulture) + "|" + userName;
            var userId = await _memoryCache.GetOrCreateAsync(cacheKey, async cacheEntry =>
            {
                var result = await _coreAdminApi.Users.FindPrincipalsAsync(new PrincipalSearchOptions(
                    searchCriteria: userName,
                    includeUsers: true,
                    includeGroups: false),
                    tenant).ConfigureAwait(false);
                var userIdFound = result?.Users?.FirstOrDefault()?.Id;
                _logger.LogInformation("Fetch User from cyroRel by name: {userName}, Tenant {tenant} -> found userId: {userId}", userName, tenant, userIdFound);
                return userIdFound;
            }).ConfigureAwait(false);
            return userId ?? 0;
        }

        /// <summary>
        /// Same pattern as FindUserByMail but for groups, with "GM|" keys. It sets no cache options
        /// and does not remove a null result, so a missing group keeps returning 0 while its entry
        /// stays cached.
        /// </summary>
        public async Task<int> FindGroupByMail(int tenant, string groupMail)
        {
            string cacheKey = "GM|" + tenant.ToString(CultureInfo.InvariantCulture) + "|" + groupMail;
            var groupId = await _memoryCache.GetOrCreateAsync(cacheKey, async cacheEntry =>
            {
                var result = await _coreAdminApi.Users.FindPrincipalsAsync(new PrincipalSearchOptions(
                    searchCriteria: groupMail,
                    includeUsers: false,
                    includeGroups: true,
                    searchScope: new() { PrincipalSearchScope.Mail }),
                    tenant).ConfigureAwait(false);
                int? groupIdFound = result?.Groups?.FirstOrDefault()?.Id;
                _logger.LogInformation("Fetch Group from cyroRel by mail: {groupMail}, Tenant {tenant} -> found groupId: {groupId}", groupMail, tenant, groupIdFound);
                return groupIdFound;
            }).ConfigureAwait(false);
            return groupId ?? 0;
        }

        /// <summary>
        /// Creates or finds each folder of folderList in turn below itemUri and returns the folder
        /// made for the last segment. fullPath must be at least as long as folderList, because only
        /// their lengths are used to split off the part above folderList.
        /// </summary>
        public async Task<FolderDto> GetOrCreateMultipleFolders(int tenantId, string itemUri, string folderList, string fullPath, FindCloudPermission findPermission, bool updateSecurity)
        {
            if (string.IsNullOrEmpty(itemUri))
            {
                throw new ArgumentNullException(nameof(itemUri));
            }

            if (folderList is null)
            {
                throw new ArgumentNullException(nameof(folderList));
            }

            if (fullPath is null)
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            // Split always yields at least one segment. An empty folderList gives one empty name.
            var folders = folderList.Split('/');
            FolderDto result = null;
            // check existance only at the beginning.
            bool noExistanceCheck = false;
            // level counts only the segments of folderList and decides whether security is set.
            // totalcyroRelLevels starts from Helper.CountString over itemUri and grows by one per
            // segment, and it drives the depth limit.
            int level = 0;
            int totalcyroRelLevels = Helper.CountString(itemUri, "\\,");
            // set security for the lowest level. In case of several subfolders (e.g. due to limits) loosen the restriction.
            int? maxLevel = _settings.SecurityFolderLevel < 0 ? int.MaxValue : _settings.SecurityFolderLevel;
            // Example: fullPath "Root/A/B" and folderList "A/B" leave "Root/", trimmed to "Root".
            // The loop then builds "Root/A" and "Root/A/B", which are handed to the permission
            // callback.
            var sb = new StringBuilder(fullPath.Substring(0, fullPath.Length - folderList.Length).TrimEnd('/'));
            // Collects the segment names joined with '_' once the depth limit is reached.
            var sbIP = new StringBuilder();
            Dictionary<string, object> addProperties = null;
            bool allowInherited = true;
            int length = folders.Length;
            int lastElement = length - 1;
            // Without LimitFolderLevels, folderMax is -1. The merge branch then never runs and
            // folderLast is int.MaxValue, so itemUri moves down at every level.
            int folderMax = _settings.LimitFolderLevels ?? -1;
            int folderLast = folderMax > 0 ? (folderMax - 1) : int.MaxValue;
            bool created;
            // The loop is strictly in order: each iteration may use the previous result as parent
            // and the previous created flag as noExistanceCheck.
            for (var i = 0; i < length; i++)
            {
                var name = folders[i];
                level++;
                totalcyroRelLevels++;
                if (sb.Length > 0)
                {
                    sb.Append('/');
                }

                sb.Append(name);
                // At or past the limit, the segment name is merged with the earlier ones into one
                // folder. The full path is stored as its "Beschreibung" property, and inherited
                // permissions are turned off for this and all later segments.
                if (folderMax > 0 && totalcyroRelLevels >= folderMax)
                {
                    // collect all name into a single folder.
                    if (sbIP.Length == 0 && i > 0)
                    {
                        // The first merged folder also takes the previous segment's name. Example
                        // with a start count of 1 and LimitFolderLevels 4 for "A/B/C": A is
                        // created under itemUri, B under A, then "B_C" also under A, because
                        // itemUri stopped moving after B (3 is not below folderLast 3).
                        sbIP.Append(folders[i - 1]);
                    }

                    if (sbIP.Length > 0)
                    {
                        sbIP.Append('_');
                    }
                    sbIP.Append(name);
                    name = sbIP.ToString();
                    // Records where the merged folder would sit in the full hierarchy, for example
                    // "Root/A/B/C".
                    addProperties = new Dictionary<string, object>() { { "Beschreibung", sb.ToString() } };
                    allowInherited = false;
                }
                // The wrapper ignores its arguments and asks the caller's callback for the current
                // full path and inherit flag. The lambda reads sb and allowInherited when it is
                // called, inside the GetOrCreateFolder_Intern call below, so it sees this
                // iteration's values.
                var findFolderPermission = new FindCloudPermission((f, _) => findPermission(sb.ToString(), allowInherited));
                (result, created) = await GetOrCreateFolder_Intern(
                        tenantId: tenantId,
                        itemUri: itemUri,
                        name: name,
                        setSecurity: level <= maxLevel,
                        noExistanceCheck: noExistanceCheck,
                        findPermission: findFolderPermission,
                        updateSecurity: lastElement == i && updateSecurity,
                        metadata: addProperties)
                        .ConfigureAwait(false);
                // After a creation, the next level is created without a lookup. An existing folder
                // keeps lookups on.
                noExistanceCheck = created;
                // Below the limit the new folder becomes the next parent. From folderLast on,
                // later segments are created beside the last advanced parent.
                if (totalcyroRelLevels < folderLast)
                {
                    itemUri = result.ItemUri;
                }
            }

            // The folder for the final segment, merged or not. It may be null if the final name
            // was empty and not found.
            return result;
        }

        /// <summary>
        /// Uploads a new document into the folder at itemUri and returns its item URI, read from
        /// the "$ItemUri" field the create call was asked to select.
        /// </summary>
        public async Task<string> CreateDocument(string itemUri, string name, Stream content, string md5, long size, Dictionary<string, object> extra = null, int? retentionMonths = null)
        {
            try
            {
                Dictionary<string, object> headers = await _coreApi.Docs.CreateDocAsync(
                    itemUri: itemUri,
                    xContentMD5: md5,
                    xImpersonation: cyroRelUser,
                    select: "$ItemUri",
                    fields: extra,
                    content: content,
                    contentName: name,
                    size: size)
                    .ConfigureAwait(false);
                // If the response lacks "$ItemUri", the indexer throws, and the exception is
                // logged and rethrown by the catch below.
                string docUri = headers["$ItemUri"] as string;
                // Only positive month counts set retention here. A value of -1, which
                // UpdateDocument maps to the far-future date, sets no retention on creation.
                if (retentionMonths.HasValue && retentionMonths.Value > 0)
                {
                    var retention = CalculateRetention(retentionMonths.Value);
                    await _coreApi.Docs.UpdateDocRetentionAsync(docUri, retention, cyroRelUser).ConfigureAwait(false);
                }
                return docUri;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "CreateDocument failed: {itemUri}", itemUri);
                throw;
            }
        }


        /// <summary>
        /// Returns the item URI of the document with this name in the folder, or null when none
        /// exists. Two different errors arise: an OK response without a URI throws, and a status
        /// other than OK or NotFound is turned into an exception.
        /// </summary>
        public async Task<string> FindDocument(string folderItemUri, string name)
        {
            try
            {
                var result = await _coreApi.Docs.ExistsDocumentWithHttpInfoAsync(
                     itemUri: folderItemUri,
                     documentName: name,
                     xImpersonation: cyroRelUser)
                     .ConfigureAwait(false);

                // A NotFound status can come back as a result or as a 404 ApiException, depending
                // on the client. Both paths end in null.
                if (result.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }
                else if (result.StatusCode == HttpStatusCode.OK)
                {
                    // A found document must carry its URI. An empty header is treated as an error
                    // rather than as "not found".
                    string docUri = result.Headers.GetHeaderOrDefault<string>("X-ItemUri");
                    if (string.IsNullOrEmpty(docUri))
                    {
                        throw new ApplicationException($"A document was found, but the returned ItemUri was empty! (folder: {folderItemUri}, docName: {name})");
                    }
                    return docUri;
                }
                else
                {
                    // Prefers the client's own exception factory. If it is missing or returns
                    // null, an ApiException is built from the status, raw body and headers.
                    throw _coreApi.Docs?.ExceptionFactory.Invoke("ExistsDocument", result) ?? new cyroRel.Core.API.Client.ApiException((int)result.StatusCode, "ExistsDocument failed", result.RawContent, result.Headers);
                }
            }
            catch (cyroRel.Core.API.Client.ApiException ex) when (ex.ErrorCode == 404)
            {
                // When the document was not found, we return null (no exception)
                return null;
            }
            catch (Exception ex)
            {
                // Every other failure, including the ApplicationException above, is logged with
                // folder and name and rethrown.
                _logger.LogError(ex, "FindDocument failed: {itemUri} {name}", folderItemUri, name);
                throw;
            }
        }

        /// <summary>
        /// Turns a month count into a UTC retention date for the retention API.
        /// </summary>
        private static DateTime CalculateRetention(int retentionMonths)
        {
            // -1 means keep forever, represented as 31 Dec 9999 UTC.
            if (retentionMonths is -1) // infinite
            {
                return new DateTime(9999, 12, 31, 0, 0, 0, DateTimeKind.Utc);
            }
            // AddMonths clamps to the month's last day, so 1 month from 31 January gives 28 or 29
            // February. 24 gives the same time of day two years ahead.
            return DateTime.UtcNow.AddMonths(retentionMonths);
        }

    }
}
