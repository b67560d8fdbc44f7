using cyroRel.API.Events;
using Microsoft.Extensions.Caching.Memory;
using Nornenia.API;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Threading;
using DocTemplate = cyroRel.Common.DocTemplates.DocTemplate;
using DocTemplateFilter = cyroRel.Common.DocTemplates.DocTemplateFilter;

namespace cyroRel.API.Cache
{
  /// <summary>
  /// Cache for provider requests in the sense of what the GetXXXX and SetXXXX methods
  /// of IHierarchyProvider return. This is mainly needed for maintaining a cache for
  /// servers using cyroRel.Core. In clients this is separately maintained within them.
  /// </summary>
  public interface IHierarchyProviderCache
  {
    /// <summary>
    /// Returns the cached user details for the given user ID, or null when nothing is cached; the
    /// ID is nullable, so a missing user is a valid key.
    /// </summary>
    UserDetails GetUserDetails(int? userId);

    /// <summary>
    /// Get UnifyUser data object from cache.
    /// </summary>
    /// <param name="userId">The user ID. User from DMI or Nornenia DB can be used. Can be -1.</param>
    /// <returns>UnifyUser or null if there is no corresponding record in the cache.</returns>
    [Obsolete("Use GetUserDetails(userId)")]
    UnifyUser GetUnifyUser(int? userId);

    /// <summary>
    /// Stores the user details and returns what the cache now holds. When no caching options
    /// factory is given, the cache's default entry options apply.
    /// </summary>
    UserDetails SetUserDetails(UserDetails userDetails, Func<MemoryCacheEntryOptions> cachingOptions = default);

    /// <summary>
    /// Store UnifyUser data object in cache.
    /// </summary>
    [Obsolete("Use SetUserDetails(userId)")]
    UnifyUser SetUnifyUser(UnifyUser unifyUser, Func<MemoryCacheEntryOptions> cachingOptions = null);

    /// <inheritdoc cref="UnifyUser.Data"/>
    UnifyUserData GetServerSettings();

    /// <summary>
    /// Stores the server-wide settings, which are not keyed by user, and returns the value the
    /// cache now holds.
    /// </summary>
    UnifyUserData SetServerSettings(UnifyUserData serverSettings, Func<MemoryCacheEntryOptions> cachingOptions = null);

    /// <inheritdoc cref="UnifyUser.Data"/>
    UnifyUserData GetClientSettings(int? userId);

    /// <summary>
    /// Stores the client settings for one user. They are kept apart from the server settings
    /// because they are keyed by the user ID.
    /// </summary>
    UnifyUserData SetClientSettings(int? userId, UnifyUserData clientSettings, Func<MemoryCacheEntryOptions> cachingOptions = null);

    /// <summary>
    /// Returns the cached language of the user, which is used as part of the element format key.
    /// </summary>
    string GetUserLanguage(int? userId);

    /// <summary>
    /// Returns the mailbox admin group for a tenant, or null when none is cached. The tenant ID may
    /// be null.
    /// </summary>
    int? GetMailboxAdminGroupId(int? tenantId);

    /// <summary>
    /// Caches the mailbox admin group taken from the group details and returns its ID.
    /// </summary>
    int SetMailboxAdminGroupId(GroupDetails groupDetails);

    /// <summary>
    /// If true, the user has mailbox admin privileges.
    /// </summary>
    bool? GetIsMailboxAdmin(int userId);

    /// <summary>
    /// Store value indicating whether the user has mailbox admin privileges into the cache.
    /// </summary>
    /// <param name="isMailboxAdmin">User has mailbox admin privileges.</param>
    bool SetIsMailboxAdmin(int userId, bool isMailboxAdmin, Func<MemoryCacheEntryOptions> cachingOptions = null);

    /// <summary>
    /// Get ElementFormat data object from cache.
    /// </summary>
    /// <param name="userId">The user ID. User from DMI or Nornenia DB can be used. Can be 0, -1 or actual user ID.</param>
    /// <param name="ownerFormatId">The ID from where the elementFormat was taken from.</param>
    /// <param name="language">The user language.</param>
    /// <returns>ElementFormat or null if there is no corresponding record in the cache.</returns>
    ElementFormat GetElementFormat(int userId, int ownerFormatId, string language);

    /// <summary>
    /// Store ElementFormat data object in cache.
    /// </summary>
    /// <param name="userId">The user ID. User from DMI or Nornenia DB can be used. Can be 0, -1 or actual user ID.</param>
    /// <param name="ownerFormatId">The ID from where the elementFormat was taken from.</param>
    /// <param name="language">The user language.</param>
    /// <param name="elementFormat">The element format object.</param>
    /// <param name="canChange">True if the data doesn't come from resource cache.</param>
    /// <returns>ElementFormat if the data was stored into the cache, otherwise returns the old data which is stored in the cache.</returns>
    ElementFormat SetElementFormat(int userId, int ownerFormatId, string language, ElementFormat elementFormat, bool canChange, CancellationToken cancellationToken, Func<MemoryCacheEntryOptions> cachingOptions = null);

    /// <summary>
    ///  Get DocTemplates data object from cache.
    /// </summary>
    /// <param name="tenantId">The tenant ID. TenantId from DMI or Nornenia DB can be used.</param>
    /// <param name="searchFilter">Search filter that needs to be used for search doc templates</param>
    /// <returns>List of DocTemplates or empty list if there is no corresponding record in the cache.</returns>
    List<DocTemplate> GetDocTemplates(int tenantId, DocTemplateFilter searchFilter);

    /// <summary>
    /// Store DocTemplates data object in cache.
    /// </summary>
    /// <param name="tenantId">The tenant ID. TenantId from DMI or Nornenia DB can be used.</param>
    /// <param name="searchFilter">Search filter that needs to be used for search doc templates</param>
    /// <param name="docTemplates">The list of DocTemplates.</param>
    /// <returns>List of DocTemplates if the data was stored into the cache, otherwise returns the old data which is stored in the cache.</returns>
    List<DocTemplate> SetDocTemplates(int tenantId, DocTemplateFilter searchFilter, List<DocTemplate> docTemplates, CancellationToken cancellationToken, Func<MemoryCacheEntryOptions> cachingOptions = null);

    /// <summary>
    /// Returns the cached list of repository ids and names that can be used in attribute lookups.
    /// </summary>
    /// <param name="tenantId">ID of the tenant</param>
    /// <returns>List of repository ids and names</returns>
    List<KeyValuePair<int, string>> GetLookupRepositories(int tenantId);

    /// <summary>
    /// Sets the list of lookup repository ids and names for a given tenant
    /// </summary>
    /// <param name="tenantId">ID of the tenant</param>
    /// <param name="lookupRepositories">List of repository ids and names</param>
    /// <param name="cachingOptions">Options for caching functionality</param>
    /// <returns>New list of repositories ids and names if list was different or the same as what's been provided if the data was new</returns>
    List<KeyValuePair<int, string>> SetLookupRepositories(int tenantId, List<KeyValuePair<int, string>> lookupRepositories, CancellationToken cancellationToken = default, Func<MemoryCacheEntryOptions> cachingOptions = null);
  }
}
