using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using HierarchyInfo = cyroRel.API.Service.HierarchyInfo;
using Tenant = cyroRel.API.Service.Tenant;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    #region Server / client settings

    // The cached variants read and fill the session cache (HierarchyProviderCache: server settings, client settings per user id).

    /// <summary>Server settings (UnifyWCF GetServerSettings); never null on success, the missing parts filled with defaults.</summary>
    public async Task<HierarchyProviderResult<UnifyUserData>> Setting_GetServerSettingsAsync()
    {
      using var psw = StartStopWatch(this, nameof(Setting_GetServerSettingsAsync));
      TaskResult<UnifyUserData> taskResult = await WcfUnifyAsync(a => a.GetServerSettingsAsync(), null, nameof(Setting_GetServerSettingsAsync));
      var result = taskResult.ToHierarchyProviderResultNotNull<UnifyUserData, UnifyUserData>(a => a.InitAndFixServerSettings());
      if (result.IsSuccess)
        Cache.SetServerSettings(result.Result);
      return result;
    }

    public async Task<HierarchyProviderResult<UnifyUserData>> Setting_GetServerSettingsCachedAsync()
    {
      var cached = Cache.GetServerSettings();
      if (cached != null)
        return TaskResultTools.NewSuccessTaskResult(cached).ToHierarchyProviderResult();
      return await Setting_GetServerSettingsAsync();
    }

    /// <summary>Stores the server settings (UnifyWCF SetServerSettings); the cached copy is dropped.</summary>
    public async Task<HierarchyProviderResult> Setting_SetServerSettingsAsync(ServerSettings serverSettings)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => serverSettings);
      using var psw = StartStopWatch(this, nameof(Setting_SetServerSettingsAsync));
      TaskResult taskRes = await WcfUnifyAsync(a => a.SetServerSettingsAsync(new UnifyUserData { ServerSettings = serverSettings }),
        parameters, nameof(Setting_SetServerSettingsAsync));
      Cache.SetServerSettings(null);
      return new HierarchyProviderResult(taskRes, parameters());
    }

    /// <summary>
    /// The settings of the signed-in user: the UserData the server hands out with the provider initialisation
    /// (gRPC / UnifyWCF Bundle_InitProvider); ClientSettings is never null on success.
    /// </summary>
    public async Task<HierarchyProviderResult<UnifyUserData>> Setting_GetClientSettingsAsync()
    {
      using var psw = StartStopWatch(this, nameof(Setting_GetClientSettingsAsync));
      var state = State;
      TaskResult<InitProviderResult> taskResult = gRpcActive
        ? await GrpcAsync(a => a.Bundle_InitProvider(false, state?.BearerToken?.Token, state?.CancellationToken ?? default), null, nameof(Setting_GetClientSettingsAsync))
        : await WcfUnifyAsync(a => a.Bundle_InitProviderAsync(false), null, nameof(Setting_GetClientSettingsAsync));
      var result = taskResult.ToHierarchyProviderResultNotNull<UnifyUserData, InitProviderResult>(a =>
      {
        var data = a?.UserData ?? new UnifyUserData();
        data.ClientSettings ??= new ClientSettings();
        return data;
      });
      if (result.IsSuccess)
        Cache.SetClientSettings(CurrentUserId ?? 0, result.Result);
      return result;
    }

    public async Task<HierarchyProviderResult<UnifyUserData>> Setting_GetClientSettingsCachedAsync()
    {
      var cached = Cache.GetClientSettings(CurrentUserId ?? 0);
      if (cached != null)
        return TaskResultTools.NewSuccessTaskResult(cached).ToHierarchyProviderResult();
      return await Setting_GetClientSettingsAsync();
    }

    // The user data is one UnifyUserData {ServerSettings, ClientSettings} that UnifyWCF GetServerSettings hands out and
    // SetServerSettings stores; the client settings are put into the stored user data.
    /// <summary>
    /// Stores the client settings of the signed-in user: the stored user data is read (UnifyWCF GetServerSettings),
    /// its ClientSettings replaced and written back (SetServerSettings), so the server settings stay as they are.
    /// The cached client settings are dropped.
    /// </summary>
    public async Task<HierarchyProviderResult> Setting_SetClientSettingsAsync(ClientSettings clientSettings)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => clientSettings);
      using var psw = StartStopWatch(this, nameof(Setting_SetClientSettingsAsync));
      TaskResult taskRes = await WcfUnifyAsync(async a =>
      {
        var userData = await a.GetServerSettingsAsync() ?? new UnifyUserData();
        userData.ClientSettings = clientSettings;
        await a.SetServerSettingsAsync(userData);
      }, parameters, nameof(Setting_SetClientSettingsAsync));
      Cache.SetClientSettings(CurrentUserId ?? 0, null);
      return new HierarchyProviderResult(taskRes, parameters());
    }

    [Obsolete("Use Setting_GetServerSettingsCachedAsync instead.")]
    public UnifyUserData ServerSettings => AsyncHelpers.RunSync(() => Setting_GetServerSettingsCachedAsync()).Result;

    [Obsolete("Use Setting_GetClientSettingsCachedAsync instead.")]
    public UnifyUserData ClientSettings => AsyncHelpers.RunSync(() => Setting_GetClientSettingsCachedAsync()).Result;

    // The kind of the server's database (003 QueryHintsControl offers the MSSQL or the Oracle query hints by it). No WCF/gRPC
    // operation of the client carries it; it is read as 057 CyroRelDbConfig and 006 RepositoryDatabaseFactory read it, through the
    // core admin API GET /admin/v1/settings/db/default (025 SettingsApi.GetDbDefault), once per provider from the environment's
    // CoreUrl with the session's bearer token. MSSQL -> MSSQL, Oracle -> ORACLE; another kind or no CoreUrl -> NotSet; a
    // refused/failed read (e.g. a token without the admin API scope) gives NotSet this time and is tried again on the next access.
    // With NotSet the control offers neither database's hints.
    private DatabaseTypeServer? _databaseType;

    public DatabaseTypeServer DatabaseType => (_databaseType ??= DatabaseType_Read()) ?? DatabaseTypeServer.NotSet;

    /// <summary>The server's database kind; null when the read failed, so the next access tries again.</summary>
    private DatabaseTypeServer? DatabaseType_Read()
    {
      string coreUrl = Configuration?.CurrentEnvironment?.CoreUrl;
      if (string.IsNullOrEmpty(coreUrl))
        return DatabaseTypeServer.NotSet;
      try
      {
        var settings = new cyroRel.Core.AdminAPI.Api.SettingsApi(new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = coreUrl, AccessToken = _state?.BearerToken?.Token });
        return settings.GetDbDefault()?.DbType switch
        {
          cyroRel.Core.AdminAPI.Model.DatabaseType.MSSQL => DatabaseTypeServer.MSSQL,
          cyroRel.Core.AdminAPI.Model.DatabaseType.Oracle => DatabaseTypeServer.ORACLE,
          _ => DatabaseTypeServer.NotSet,
        };
      }
      catch (Exception ex)
      {
        _log.Exception(ex);
        return null;
      }
    }

    #endregion

    #region User data: custom data and offline status

    // The user's data store of the server (gRPC UserGet/Set/ClearPublicData, NorneniaWCF the same operations).
    private static string OfflineStatusKey(Guid itemID) => "OfflineItemStatus_" + itemID.ToString("D");

    private async Task<HierarchyProviderResult<byte[]>> UserDataGetAsync(string key, string methodName)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => key);
      TaskResult<byte[]> taskResult = gRpcActive
        ? await GrpcAsync(async a => (await a.UserGetPublicData(key, State))?.ToArray(), parameters, methodName)
        : await WcfAsync(a => a.UserGetPublicDataAsync(key), parameters, methodName);
      // Nothing stored comes back as an empty array (protobuf has no null list): that is "no data" (null).
      return taskResult.ToHierarchyProviderResult<byte[], byte[]>(a => a.Length == 0 ? null : a, parameters());
    }

    private async Task<HierarchyProviderResult> UserDataSetAsync(string key, byte[] data, string methodName)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => key);
      TaskResult taskRes = gRpcActive
        ? await GrpcAsync(a => a.UserSetPublicData(key, data?.ToList() ?? new List<byte>(), State), parameters, methodName)
        : await WcfAsync(a => a.UserSetPublicDataAsync(key, data ?? Array.Empty<byte>()), parameters, methodName);
      return new HierarchyProviderResult(taskRes, parameters());
    }

    public async Task<HierarchyProviderResult<byte[]>> Setting_GetUserCustomDataAsync(string key)
    {
      using var psw = StartStopWatch(this, nameof(Setting_GetUserCustomDataAsync));
      return await UserDataGetAsync(key, nameof(Setting_GetUserCustomDataAsync));
    }

    public async Task<HierarchyProviderResult> Setting_SetUserCustomDataAsync(string key, byte[] data)
    {
      using var psw = StartStopWatch(this, nameof(Setting_SetUserCustomDataAsync));
      return await UserDataSetAsync(key, data, nameof(Setting_SetUserCustomDataAsync));
    }

    public async Task<HierarchyProviderResult> Settings_SetOfflineStatus(Guid itemID, OfflineItemStatus status)
    {
      using var psw = StartStopWatch(this, nameof(Settings_SetOfflineStatus));
      return await UserDataSetAsync(OfflineStatusKey(itemID), status?.Serialize(), nameof(Settings_SetOfflineStatus));
    }

    public async Task<HierarchyProviderResult> Settings_RemoveOfflineStatus(Guid itemID)
    {
      string key = OfflineStatusKey(itemID);
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemID);
      using var psw = StartStopWatch(this, nameof(Settings_RemoveOfflineStatus));
      TaskResult taskRes = gRpcActive
        ? await GrpcAsync(a => a.UserClearPublicData(key, State), parameters, nameof(Settings_RemoveOfflineStatus))
        : await WcfAsync(a => a.UserClearPublicDataAsync(key), parameters, nameof(Settings_RemoveOfflineStatus));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    /// <summary>The stored status of the item, null when none is stored.</summary>
    public async Task<HierarchyProviderResult<OfflineItemStatus>> Settings_GetOfflineStatus(Guid itemID)
    {
      using var psw = StartStopWatch(this, nameof(Settings_GetOfflineStatus));
      var data = await UserDataGetAsync(OfflineStatusKey(itemID), nameof(Settings_GetOfflineStatus));
      return data.ToTaskResult(a => a == null ? null : OfflineItemStatus.Deserialize(a)).ToHierarchyProviderResult(data.Parameters);
    }

    #endregion

    #region Settings (UnifyWCF Setting_*)

    public async Task<HierarchyProviderResult<List<CascadingSetting>>> Setting_GetAllSettingsAsync(List<SettingsName> names,
      SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId, string itemUri,
      int? overrideUserId = null, int? overrideTenantId = null, bool exactFolderMatch = false)
    {
      var nameStrings = names?.Select(n => n.ToString()).ToList() ?? new List<string>();
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => nameStrings, () => maxLevel, () => hierarchyId,
        () => siteId, () => formatId, () => itemUri, () => overrideUserId, () => overrideTenantId, () => exactFolderMatch);
      using var psw = StartStopWatch(this, nameof(Setting_GetAllSettingsAsync));
      TaskResult<List<CascadingSetting>> taskResult = await WcfUnifyAsync(a => a.Setting_GetAllSettingsAsync(nameStrings, maxLevel,
        hierarchyId, siteId, formatId, itemUri, overrideUserId, overrideTenantId, exactFolderMatch), parameters, nameof(Setting_GetAllSettingsAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<Setting>> Setting_GetAsync(SettingsName name, int hierarchyId, int siteId, int formatId, string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => name, () => hierarchyId, () => siteId, () => formatId, () => itemUri);
      using var psw = StartStopWatch(this, nameof(Setting_GetAsync));
      TaskResult<Setting> taskResult = await WcfUnifyAsync(a => a.Setting_GetAsync(name.ToString(), hierarchyId, siteId, formatId, itemUri),
        parameters, nameof(Setting_GetAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<string>> Setting_GetValueAsync(SettingsName name, int hierarchyId, int siteId, int formatId, string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => name, () => hierarchyId, () => siteId, () => formatId, () => itemUri);
      using var psw = StartStopWatch(this, nameof(Setting_GetValueAsync));
      TaskResult<string> taskResult = await WcfUnifyAsync(a => a.Setting_GetValueAsync(name.ToString(), hierarchyId, siteId, formatId, itemUri),
        parameters, nameof(Setting_GetValueAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<Setting>> Setting_GetExactAsync(SettingsName name, int tenantId, int hierarchyId, int siteId, int userId, int formatId, string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => name, () => tenantId, () => hierarchyId, () => siteId,
        () => userId, () => formatId, () => itemUri);
      using var psw = StartStopWatch(this, nameof(Setting_GetExactAsync));
      TaskResult<Setting> taskResult = await WcfUnifyAsync(a => a.Setting_GetExactAsync(name.ToString(), tenantId, hierarchyId, siteId, userId, formatId, itemUri),
        parameters, nameof(Setting_GetExactAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<Dictionary<string, string>>> Setting_GetValuesAsync(List<SettingsName> names, int hierarchyId, int siteId, int formatId, string itemUri)
    {
      var nameStrings = names?.Select(n => n.ToString()).ToList() ?? new List<string>();
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => nameStrings, () => hierarchyId, () => siteId, () => formatId, () => itemUri);
      using var psw = StartStopWatch(this, nameof(Setting_GetValuesAsync));
      TaskResult<Dictionary<string, string>> taskResult = await WcfUnifyAsync(a => a.Setting_GetValuesAsync(nameStrings, hierarchyId, siteId, formatId, itemUri),
        parameters, nameof(Setting_GetValuesAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>Creates (Id 0) or updates the setting; the result is its id.</summary>
    public async Task<HierarchyProviderResult<int>> Setting_SetAsync(Setting setting)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => setting);
      using var psw = StartStopWatch(this, nameof(Setting_SetAsync));
      TaskResult<int> taskResult = await WcfUnifyAsync(a => a.Setting_SetAsync(setting), parameters, nameof(Setting_SetAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult> Setting_DeleteByIdAsync(int id)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id);
      using var psw = StartStopWatch(this, nameof(Setting_DeleteByIdAsync));
      TaskResult taskRes = await WcfUnifyAsync(a => a.Setting_DeleteByIdAsync(id), parameters, nameof(Setting_DeleteByIdAsync));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    public async Task<HierarchyProviderResult> Setting_DeleteByNameAsync(SettingsName name, SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => name, () => level, () => tenantId, () => hierarchyId,
        () => siteId, () => formatid, () => userId, () => itemUri);
      using var psw = StartStopWatch(this, nameof(Setting_DeleteByNameAsync));
      TaskResult taskRes = await WcfUnifyAsync(a => a.Setting_DeleteByNameAsync(name.ToString(), level, tenantId, hierarchyId, siteId, formatid, userId, itemUri),
        parameters, nameof(Setting_DeleteByNameAsync));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    public async Task<HierarchyProviderResult> Setting_DeleteExactAsync(SettingsName name, SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => name, () => level, () => tenantId, () => hierarchyId,
        () => siteId, () => formatid, () => userId, () => itemUri);
      using var psw = StartStopWatch(this, nameof(Setting_DeleteExactAsync));
      TaskResult taskRes = await WcfUnifyAsync(a => a.Setting_DeleteExactAsync(name.ToString(), level, tenantId, hierarchyId, siteId, formatid, userId, itemUri),
        parameters, nameof(Setting_DeleteExactAsync));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    #endregion

    #region Users and groups

    /// <summary>The one principal search (gRPC / NorneniaWCF UserListPrincipals) the other user/group lookups go through.</summary>
    public async Task<HierarchyProviderResult<PrincipalSearchResult>> UserGroup_ListAsync(PrincipalSearchOptions searchOptions)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => searchOptions);
      using var psw = StartStopWatch(this, nameof(UserGroup_ListAsync));
      TaskResult<PrincipalSearchResult> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserListPrincipals(searchOptions, State), parameters, nameof(UserGroup_ListAsync))
        : await WcfAsync(a => a.UserListPrincipalsAsync(searchOptions), parameters, nameof(UserGroup_ListAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    private async Task<HierarchyProviderResult<List<UnifyUser>>> ListUsersAsync(PrincipalSearchOptions options)
    {
      options.IncludeUsers = true;
      var res = await UserGroup_ListAsync(options);
      return res.ToHierarchyProviderResultNotNull<List<UnifyUser>, PrincipalSearchResult>(
        a => a?.Users?.Select(u => u.ToUnifyUser()).ToList() ?? new List<UnifyUser>(), res.Parameters);
    }

    [Obsolete("Use UserGroup_ListAsync() with options SearchPattern and IncludeSystemTenant set.")]
    public Task<HierarchyProviderResult<List<UnifyUser>>> UserGroup_SearchUsersAsync(string pattern)
      => ListUsersAsync(new PrincipalSearchOptions { SearchCriteria = pattern, IncludeSystemTenant = true });

    [Obsolete("Use UserGroup_ListAsync() with options IDs and IncludeUsers set instead.")]
    public Task<HierarchyProviderResult<List<UnifyUser>>> UserGroup_GetUsersAsync(List<int> userIds)
      => ListUsersAsync(new PrincipalSearchOptions { IDs = userIds });

    [Obsolete("Use UserGroup_ListAsync() with options IDs and IncludeGroups set instead.")]
    public async Task<HierarchyProviderResult<List<UnifyGroup>>> UserGroup_GetGroupsAsync(List<int> groupIds)
    {
      var res = await UserGroup_ListAsync(new PrincipalSearchOptions { IDs = groupIds, IncludeGroups = true });
      return res.ToHierarchyProviderResultNotNull<List<UnifyGroup>, PrincipalSearchResult>(
        a => a?.Groups?.Select(g => g.ToUnifyGroup()).ToList() ?? new List<UnifyGroup>(), res.Parameters);
    }

    /// <summary>The active group with its active member users (HierarchyProvider.UserResourcesAndBreadcrumb.cs UserGroup_GetGroupsAndUsersByGroupIdGrpc).</summary>
    public async Task<HierarchyProviderResult<UnifyGroup>> UserGroup_GetGroupsAndUsersByGroupIdAsync(int id)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id);
      using var psw = StartStopWatch(this, nameof(UserGroup_GetGroupsAndUsersByGroupIdAsync));
      var (failed, group, exception) = await UserGroup_GetGroupsAndUsersByGroupIdGrpc(id, parameters);
      return (failed
          ? TaskResultTools.NewFailureTaskResult<UnifyGroup>(exception ?? new KeyNotFoundException($"Group {id} not found"))
          : TaskResultTools.NewSuccessTaskResult(group))
        .ToHierarchyProviderResult(parameters());
    }

    /// <summary>The group (gRPC GroupGetById, else the principal search by id).</summary>
    public async Task<HierarchyProviderResult<UnifyGroup>> UserGroup_GetGroupByIdAsync(int id)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id);
      using var psw = StartStopWatch(this, nameof(UserGroup_GetGroupByIdAsync));
      TaskResult<GroupDetails> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GroupGetById(id, State), parameters, nameof(UserGroup_GetGroupByIdAsync))
        : await WcfAsync(async a => (await a.UserListPrincipalsAsync(new PrincipalSearchOptions { IDs = new List<int> { id }, IncludeGroups = true, IncludeSystemTenant = true }))
            ?.Groups?.FirstOrDefault(g => g.Id == id), parameters, nameof(UserGroup_GetGroupByIdAsync));
      return taskResult.ToHierarchyProviderResult(a => a.ToUnifyGroup(), parameters());
    }

    /// <summary>The user (gRPC UserGetById, else the principal search by id).</summary>
    [Obsolete("Use UserGroup_ListAsync() with options IDs,IncludeUsers and IncludeSystemTenant set.")]
    public async Task<HierarchyProviderResult<UnifyUser>> UserGroup_GetUserByIdAsync(int id)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id);
      using var psw = StartStopWatch(this, nameof(UserGroup_GetUserByIdAsync));
      TaskResult<UserDetails> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserGetById(id, State), parameters, nameof(UserGroup_GetUserByIdAsync))
        : await WcfAsync(async a => (await a.UserListPrincipalsAsync(new PrincipalSearchOptions { IDs = new List<int> { id }, IncludeUsers = true, IncludeSystemTenant = true }))
            ?.Users?.FirstOrDefault(u => u.Id == id), parameters, nameof(UserGroup_GetUserByIdAsync));
      return taskResult.ToHierarchyProviderResult(a => a.ToUnifyUser(), parameters());
    }

    /// <summary>The user by logon name (gRPC UserGetByName, else NorneniaWCF UserGetByName).</summary>
    public async Task<HierarchyProviderResult<UnifyUser>> UserGroup_GetUserByNameAsync(string name)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => name);
      using var psw = StartStopWatch(this, nameof(UserGroup_GetUserByNameAsync));
      TaskResult<UnifyUser> taskResult = gRpcActive
        ? await GrpcAsync(async a => (await a.UserGetByName(name, State)).ToUnifyUser(), parameters, nameof(UserGroup_GetUserByNameAsync))
        : await WcfAsync(async a => (await a.UserGetByNameAsync(name)).ToUnifyUser(), parameters, nameof(UserGroup_GetUserByNameAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> UserGroup_IsUserInGroup(int userId, int groupId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => userId, () => groupId);
      using var psw = StartStopWatch(this, nameof(UserGroup_IsUserInGroup));
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserGroup_IsUserInGroup(userId, groupId, State), parameters, nameof(UserGroup_IsUserInGroup))
        : await WcfUnifyAsync(a => a.UserGroup_IsUserInGroupAsync(userId, groupId), parameters, nameof(UserGroup_IsUserInGroup));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<UnifyUser>> User_AddExternalAsync(string itemUri, string email, string name)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => email, () => name);
      using var psw = StartStopWatch(this, nameof(User_AddExternalAsync));
      TaskResult<UnifyUser> taskResult = gRpcActive
        ? await GrpcAsync(async a => (await a.User_AddExternal(itemUri, email, name, State)).ToUnifyUser(), parameters, nameof(User_AddExternalAsync))
        : await WcfUnifyAsync(a => a.User_AddExternalAsync(itemUri, email, name), parameters, nameof(User_AddExternalAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> User_IsEmailUniqueForCreateAsync(string itemUri, string email)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => itemUri, () => email);
      using var psw = StartStopWatch(this, nameof(User_IsEmailUniqueForCreateAsync));
      TaskResult<bool> taskResult = gRpcActive
        ? await GrpcAsync(a => a.UserIsEmailUniqueForCreate(itemUri, email, State), parameters, nameof(User_IsEmailUniqueForCreateAsync))
        : await WcfAsync(a => a.UserIsEmailUniqueForCreateAsync(itemUri, email), parameters, nameof(User_IsEmailUniqueForCreateAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    // The synchronous Active Directory administration (003 AdminUserTabViewModel, ADSearchViewModel): each returns the
    // *CompletedEventArgs of HierarchyProviderCompletedEventArgs.cs (Result Success/Failure, Exception set).
    private static T ToEventArgs<T>(TaskResult taskResult, T args, Func<NameValueCollectionEx> parameters, string callerMemberName)
      where T : HierarchyProviderEventArgs
    {
      args.Result = taskResult.OperationResult;
      args.Exception = taskResult.IsFailure ? taskResult.Exception : null;
      args.CallerMemberName = callerMemberName;
      args.Parameters = parameters?.Invoke() ?? new NameValueCollectionEx();
      return args;
    }

    /// <summary>The AD domains the server searches (UnifyWCF GetSearchAdDomains). userState is not used.</summary>
    public GetAdDomainsCompletedEventArgs UserGroup_GetAdDomainsEventArgs(object userState)
    {
      using var psw = StartStopWatch(this, nameof(UserGroup_GetAdDomainsEventArgs));
      var taskResult = AsyncHelpers.RunSync(() => WcfUnifyAsync(a => a.GetSearchAdDomainsAsync(), null, nameof(UserGroup_GetAdDomainsEventArgs)));
      var args = ToEventArgs(taskResult, new GetAdDomainsCompletedEventArgs(), null, nameof(UserGroup_GetAdDomainsEventArgs));
      args.Domains = taskResult.IsSuccess ? taskResult.Result ?? new List<string>() : null;
      return args;
    }

    /// <summary>
    /// The active groups imported from the Active Directory (principal source AD), each with its active member users
    /// (UserGroup_GetGroupsAndUsersByGroupIdAsync, the way the admin tab loads the root group).
    /// </summary>
    public GetADGroupsCompletedEventArgs UserGroup_GetADGroups()
    {
      using var psw = StartStopWatch(this, nameof(UserGroup_GetADGroups));
      var args = new GetADGroupsCompletedEventArgs { CallerMemberName = nameof(UserGroup_GetADGroups) };
      var list = AsyncHelpers.RunSync(() => UserGroup_ListAsync(new PrincipalSearchOptions
      {
        IncludeGroups = true,
        DeletedStates = new List<UserDeletionState> { UserDeletionState.Active },
      }));
      if (list.IsFailure)
      {
        args.Exception = list.Exception;
        return args;
      }

      var groups = new List<UnifyGroup>();
      foreach (var group in list.Result?.Groups?.Where(g => g != null && g.PrincipalSource == PrincipalSource.AD) ?? Enumerable.Empty<GroupDetails>())
      {
        var withUsers = AsyncHelpers.RunSync(() => UserGroup_GetGroupsAndUsersByGroupIdAsync(group.Id));
        if (withUsers.IsFailure)
        {
          args.Exception = withUsers.Exception;
          return args;
        }
        var unifyGroup = withUsers.Result ?? group.ToUnifyGroup();
        unifyGroup.Users ??= new List<UnifyUser>();
        groups.Add(unifyGroup);
      }

      args.Groups = groups;
      args.Result = HierarchyProviderOperationResult.Success;
      return args;
    }

    /// <summary>
    /// Imports the AD group with this Guid, or updates the group imported from it, with its members (NorneniaWCF
    /// AdSyncImportOrUpdateGroup; the same call serves both, isAdGroup only tells which of the two the caller holds).
    /// The server runs it at once, so no job id is returned (JobId stays null).
    /// </summary>
    public SyncADGroupCompletedEventArgs UserGroup_SyncADGroup(string guid, bool isAdGroup)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => guid, () => isAdGroup);
      using var psw = StartStopWatch(this, nameof(UserGroup_SyncADGroup));
      if (!Guid.TryParse(guid, out var groupGuid))
      {
        return ToEventArgs(TaskResultTools.NewFailureTaskResult(new ArgumentException($"'{guid}' is not a Guid", nameof(guid))),
          new SyncADGroupCompletedEventArgs(), parameters, nameof(UserGroup_SyncADGroup));
      }
      var taskResult = AsyncHelpers.RunSync(() => WcfAsync(a => a.AdSyncImportOrUpdateGroupAsync(groupGuid), parameters, nameof(UserGroup_SyncADGroup)));
      return ToEventArgs(taskResult, new SyncADGroupCompletedEventArgs(), parameters, nameof(UserGroup_SyncADGroup));
    }

    /// <summary>Deletes the (imported) group (NorneniaWCF GroupDelete).</summary>
    public RemoveADGroupCompletedEventArgs UserGroup_RemoveADGroup(int groupId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => groupId);
      using var psw = StartStopWatch(this, nameof(UserGroup_RemoveADGroup));
      var taskResult = AsyncHelpers.RunSync(() => WcfAsync(a => a.GroupDeleteAsync(groupId), parameters, nameof(UserGroup_RemoveADGroup)));
      return ToEventArgs(taskResult, new RemoveADGroupCompletedEventArgs(), parameters, nameof(UserGroup_RemoveADGroup));
    }

    /// <summary>Makes the user a member of the group (NorneniaWCF UserAdminAddMembers).</summary>
    public UserAddToGroupCompletedEventArgs UserGroup_UserAddToGroup(int userId, int groupId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => userId, () => groupId);
      using var psw = StartStopWatch(this, nameof(UserGroup_UserAddToGroup));
      var taskResult = AsyncHelpers.RunSync(() => WcfAsync(a => a.UserAdminAddMembersAsync(
        new PrincipalInfo { Id = groupId, PrincipalType = PrincipalType.Group },
        new List<PrincipalInfo> { new PrincipalInfo { Id = userId, PrincipalType = PrincipalType.User } }), parameters, nameof(UserGroup_UserAddToGroup)));
      return ToEventArgs(taskResult, new UserAddToGroupCompletedEventArgs(), parameters, nameof(UserGroup_UserAddToGroup));
    }

    /// <summary>Removes the user from the group (NorneniaWCF UserRemoveFromGroup).</summary>
    public UserRemoveFromGroupCompletedEventArgs UserGroup_UserRemoveFromGroup(int userId, int groupId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => userId, () => groupId);
      using var psw = StartStopWatch(this, nameof(UserGroup_UserRemoveFromGroup));
      var taskResult = AsyncHelpers.RunSync(() => WcfAsync(a => a.UserRemoveFromGroupAsync(userId, groupId), parameters, nameof(UserGroup_UserRemoveFromGroup)));
      return ToEventArgs(taskResult, new UserRemoveFromGroupCompletedEventArgs(), parameters, nameof(UserGroup_UserRemoveFromGroup));
    }

    #endregion

    #region Administration (NorneniaWCF; the gRPC contract has no admin operations)

    public async Task<HierarchyProviderResult<List<Tenant>>> Admin_GetTenantsAsync()
    {
      using var psw = StartStopWatch(this, nameof(Admin_GetTenantsAsync));
      TaskResult<List<Tenant>> taskResult = await WcfAsync(a => a.AdminGetTenantsAsync(), null, nameof(Admin_GetTenantsAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<Tenant>, List<Tenant>>(a => a ?? new List<Tenant>());
    }

    public async Task<HierarchyProviderResult<List<HierarchyInfo>>> Admin_GetAllHierarchiesAsync(int? tenantId = null, int? repositoryId = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => tenantId, () => repositoryId);
      using var psw = StartStopWatch(this, nameof(Admin_GetAllHierarchiesAsync));
      TaskResult<List<HierarchyInfo>> taskResult = await WcfAsync(a => a.AdminGetAllHierarchiesAsync(tenantId, repositoryId), parameters, nameof(Admin_GetAllHierarchiesAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<HierarchyInfo>, List<HierarchyInfo>>(a => a ?? new List<HierarchyInfo>(), parameters());
    }

    #endregion

    #region Hierarchy settings provider

    private SettingsProvider _hierarchySettingsProvider;
    private IHierarchyProviderState _hierarchySettingsProviderState;
    private readonly object _hierarchySettingsProviderLock = new object();

    /// <summary>
    /// The settings of the signed-in user as they cascade down to User level, for every setting that has a default
    /// (SettingsDefaults; a name without default would fail the load). Created on first use while connected, again
    /// after a new sign-in (State); null while no session was ever connected.
    /// </summary>
    public SettingsProvider HierarchySettingsProvider
    {
      get
      {
        lock (_hierarchySettingsProviderLock)
        {
          if (_hierarchySettingsProvider != null && !ReferenceEquals(_hierarchySettingsProviderState, State))
          {
            _hierarchySettingsProvider.Dispose();
            _hierarchySettingsProvider = null;
          }
          if (_hierarchySettingsProvider == null && IsConnected)
          {
            _hierarchySettingsProviderState = State;
            _hierarchySettingsProvider = new SettingsProvider(this, SettingsLevel.User, SettingsDefaults.Settings.Keys.ToArray());
          }
          return _hierarchySettingsProvider;
        }
      }
    }

    public bool HasHierarchySettingsProvider => HierarchySettingsProvider != null;

    public ISettingsProvider iHierarchySettingsProvider => HierarchySettingsProvider;

    #endregion

    #region Local

    /// <summary>
    /// The mirror root folder from the LocalMirrorRoot setting (e.g. "%appdata%\cyroRelMirror"): environment variables
    /// expanded, made absolute, without trailing separator (the shell workers cut "root\" off mirror paths).
    /// </summary>
    public string CalculateLocalMirrorRoot(string localMirrorRootSetting)
    {
      if (string.IsNullOrWhiteSpace(localMirrorRootSetting))
        return localMirrorRootSetting;
      var root = Path.GetFullPath(Environment.ExpandEnvironmentVariables(localMirrorRootSetting.Trim()));
      return root.Length > Path.GetPathRoot(root).Length
        ? root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
        : root;
    }

    #endregion
  }
}
