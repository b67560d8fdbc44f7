/*
 * Keeps user details, mailbox-admin flags and group ids, server and client settings, element
 * formats, document templates and lookup repositories in one IMemoryCache under string keys built
 * by the private key helpers. Every Set method picks entry options, from the caller's factory or
 * from its own defaults, and writes through SetCache. Every Get method reads through GetCache,
 * which logs a hit or a miss. Nothing here loads data itself, so a Get only finds what an earlier
 * Set stored under the same key arguments. Several Set methods remove the entry when given null,
 * while others throw.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Utils;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Nornenia.API;
using Nornenia.Unify;
using Nornenia.Unify.Common;
using log4net;

namespace cyroRel.API.Cache
{
    /// <summary>
    /// Caches user details, settings, element formats, document templates and lookup repositories
    /// in a <see cref="IMemoryCache"/>.
    /// </summary>
    public class HierarchyProviderCache : IHierarchyProviderCache
    {
        /// <summary>
        /// Static, so every instance writes to the same log4net logger; the wrapper lets the fluent
        /// WithDebug/Args/Log calls below feed it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("cyroRel.API.HierarchyProviderCache");
        private static readonly ILogger Logger = new LogWrapper(Log);

        /// <summary>
        /// A memory cache which is used to store the cyroRel.API.API classes from the server
        /// </summary>
        internal IMemoryCache MemoryCache { get; }

        /// <summary>
        /// Jeder <see cref="HierarchyProviderCache"/> kümmert sich um die Caching eines
        /// <see cref="MemoryCache"/>-Cache
        /// </summary>
        public HierarchyProviderCache(IMemoryCache memoryCache = null)
        {
            // Without an injected cache each instance creates its own MemoryCache, so two
            // instances built this way never see each other's entries.
            MemoryCache = memoryCache ?? new MemoryCache(new MemoryCacheOptions());
        }

        #region Private method

        /// <summary>
        /// The compiler fills callerMethod with the calling member's name, and it is used only in
        /// the debug line. The value comes back from MemoryCache.Set, so Set methods can return
        /// what they stored.
        /// </summary>
        private T SetCache<T>(string key, T value, MemoryCacheEntryOptions options, [CallerMemberName] string callerMethod = null)
        {
            Logger.WithDebug("{method} store {key}").Args(callerMethod, key).Log();

            return MemoryCache.Set(key, value, options);
        }
        private T GetCache<T>(string key, [CallerMemberName] string callerMethod = null)
        {
            // A null or empty key returns default(T) without touching the cache. That is null for
            // every type requested in this class.
            if (string.IsNullOrEmpty(key))
            {
                return default(T);
            }

            var result = MemoryCache.Get<T>(key);

            // Equals(object, object) is used because T is unconstrained. A boxed empty Nullable is
            // null, so a missing int? or bool? entry is logged as "not found".
            if (Equals(result, null))
            {
                Logger.WithDebug("{method} not found {key}").Args(callerMethod, key).Log();
            }
            else
            {
                Logger.WithDebug("{method} retrieve {key}").Args(callerMethod, key).Log();
            }

            return result;
        }
        private void RemoveCache(string key, [CallerMemberName] string callerMethod = null)
        {
            // Removing a key that is absent does nothing in IMemoryCache, but the removal is still
            // logged.
            MemoryCache.Remove(key);

            Logger.WithDebug("{method} removed {key}").Args(callerMethod, key).Log();
        }

        /// <summary>
        /// The prefixes keep kinds apart, so user 42 maps to "user#42" and its client settings to
        /// "clientSettings#42". Interning makes equal keys share one string instance.
        /// </summary>
        private static string UserDetailsKey(int userId) => string.Intern($"user#{userId}");
        private static string UnifyUserKey(int userId) => string.Intern($"unifyUser#{userId}");
        private static string ServerSettingsKey() => string.Intern($"serverSettings");
        private static string ClientSettingsKey(int userId) => string.Intern($"clientSettings#{userId}");
        /// <summary>
        /// For example, user 7, owner format 3 and language "de" give "7_EF_3_de". A null language
        /// interpolates as nothing, giving "7_EF_3_".
        /// </summary>
        private static string ElementFormatKey(int userId, int ownerFormatId, string language) => string.Intern($"{userId}_EF_{ownerFormatId}_{language}");

        /// <summary>
        /// The key uses only the filter's Identifier. Filters with the same Identifier share one
        /// entry, and a null filter for tenant 5 gives "docTemplates#5-".
        /// </summary>
        private static string DocTemplatesKey(int tenantId, DocTemplateFilter filter) =>
            string.Intern($"docTemplates#{tenantId}-{filter?.Identifier}");

        private static string LookupRepositoriesKey(int tenantId) => string.Intern($"lookupRepositories#{tenantId}");

        private static string MailboxAdminGroupKey(int tenantId) => string.Intern($"mailboxAdminGroup#{tenantId}");
        private static string IsMailboxAdminKey(int userId) => string.Intern($"isMailboxAdmin#{userId}");

        #endregion

        #region UserDetails

        /// <inheritdoc />
        public UserDetails GetUserDetails(int? userId)
        {
            // A null id returns null without any cache lookup or log line.
            if (!userId.HasValue)
            {
                return null;
            }

            return GetCache<UserDetails>(UserDetailsKey(userId.Value));
        }

        #endregion

        #region MailboxAdminGroup

        /// <inheritdoc />
        public int? GetMailboxAdminGroupId(int? tenantId)
        {
            if (!tenantId.HasValue)
            {
                // default for int? is null, the same result as a tenant with nothing cached.
                return default;
            }
            return GetCache<int?>(MailboxAdminGroupKey(tenantId.Value));
        }

        /// <inheritdoc />
        public int SetMailboxAdminGroupId(GroupDetails groupDetails)
        {
            if (groupDetails is null)
            {
                throw new ArgumentNullException(nameof(groupDetails));
            }

            // No expiration is set, so this entry stays until it is overwritten, removed or
            // evicted by the cache itself.
            var cachingOptions = new MemoryCacheEntryOptions();

            // TenantId must have a value because it is the only part of the key. Only the group's
            // Id is stored, not the whole GroupDetails.
            var key = groupDetails.TenantId is {} tenantId ? MailboxAdminGroupKey(tenantId) : throw new ArgumentException("TenantId is required for MailboxAdminGroup cache", nameof(groupDetails));
            SetCache(key, groupDetails.Id, cachingOptions);
            return groupDetails.Id;
        }

        #endregion

        #region IsMailboxAdmin

        public bool? GetIsMailboxAdmin(int userId)
        {
            // Returns null when no flag was stored or it has expired, and true or false otherwise.
            return GetCache<bool?>(IsMailboxAdminKey(userId));
        }

        public bool SetIsMailboxAdmin(int userId, bool isMailboxAdmin, Func<MemoryCacheEntryOptions> cachingOptions = null )
        {
            // The factory is invoked on each call, and a null result falls back to the defaults.
            // Under the defaults an entry unread for 1 minute is dropped, and any entry is dropped
            // at the latest 5 minutes after it was stored.
            var options = cachingOptions?.Invoke() ?? new MemoryCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(5),
                SlidingExpiration = TimeSpan.FromMinutes(1),
            };

            SetCache(IsMailboxAdminKey(userId), isMailboxAdmin, options);
            return isMailboxAdmin;
        }

        #endregion

        #region UnifyUser

        /// <inheritdoc />
        [Obsolete("Use GetUserDetails(userId)")]
        public UnifyUser GetUnifyUser(int? userId)
        {
            // Reads the same cached UserDetails entry as GetUserDetails and converts it, so users
            // stored by either setter can be read here.
            var userDetails = GetUserDetails(userId);
            if (userDetails == null) return null;

            return userDetails.ToUnifyUser();
        }

        /// <inheritdoc />
        public UserDetails SetUserDetails(UserDetails userDetails, Func<MemoryCacheEntryOptions> cachingOptions = null)
        {
            if (userDetails is null)
            {
                throw new ArgumentNullException(nameof(userDetails));
            }

            var options = cachingOptions?.Invoke() ?? new MemoryCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(5),
                SlidingExpiration = TimeSpan.FromMinutes(1),
            };

            // Keyed only by userDetails.Id, so a later call for the same id replaces the earlier
            // entry and its expiration.
            SetCache(UserDetailsKey(userDetails.Id), userDetails, options);
            return userDetails;
        }

        /// <inheritdoc />
        [Obsolete("Use SetUserDetails(userId)")]
        public UnifyUser SetUnifyUser(UnifyUser unifyUser, Func<MemoryCacheEntryOptions> cachingOptions = null)
        {
            if (unifyUser is null)
            {
                throw new ArgumentNullException(nameof(unifyUser));
            }

            var options = cachingOptions?.Invoke() ?? new MemoryCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(5),
                SlidingExpiration = TimeSpan.FromMinutes(1),
            };

            // The user is stored as converted UserDetails under the same "user#" key that
            // SetUserDetails uses.
            var userDetails = unifyUser.ToUserDetails();

            SetCache(UserDetailsKey(unifyUser.ID), userDetails, options);
            // The caller gets back its own UnifyUser, not the converted object that was cached.
            return unifyUser;
        }

        #endregion

        #region ServerSettings

        /// <inheritdoc />
        public UnifyUserData GetServerSettings()
        {
            return GetCache<UnifyUserData>(ServerSettingsKey());
        }

        /// <inheritdoc />
        public UnifyUserData SetServerSettings(UnifyUserData serverSettings, Func<MemoryCacheEntryOptions> cachingOptions = null)
        {
            // Null clears the single server-wide entry instead of storing null.
            if (serverSettings == null)
            {
                RemoveCache(ServerSettingsKey());
                return null;
            }

            var options = cachingOptions?.Invoke() ?? new MemoryCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(5),
                SlidingExpiration = TimeSpan.FromMinutes(1),
            };

            // One fixed key for all users and tenants, so each call overwrites the previous server
            // settings.
            SetCache(ServerSettingsKey(), serverSettings, options);
            return serverSettings;
        }

        #endregion

        #region ClientSettings

        /// <inheritdoc />
        public UnifyUserData GetClientSettings(int? userId)
        {
            if (!userId.HasValue)
            {
                // Unlike GetUserDetails, a missing id throws here instead of returning null.
                throw new ArgumentNullException(nameof(userId), "A userID is required to retrieve the client settings");
            }

            return GetCache<UnifyUserData>(ClientSettingsKey(userId.Value));
        }

        /// <inheritdoc />
        public UnifyUserData SetClientSettings(int? userId, UnifyUserData clientSettings, Func<MemoryCacheEntryOptions> cachingOptions = null)
        {
            // The id check comes first, so a null id throws even when the call would only clear
            // settings.
            if (!userId.HasValue)
            {
                throw new ArgumentNullException(nameof(userId), "A userID is required to save the client settings");
            }

            if (clientSettings is null)
            {
                // Null settings remove the user's entry and return null.
                RemoveCache(ClientSettingsKey(userId.Value));
                return null;
            }

            var options = cachingOptions?.Invoke() ?? new MemoryCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(5),
                SlidingExpiration = TimeSpan.FromMinutes(1),
            };

            SetCache(ClientSettingsKey(userId.Value), clientSettings, options);
            return clientSettings;
        }

        #endregion

        #region UserLanguage

        /// <inheritdoc />
        public string GetUserLanguage(int? userId)
        {
            if (!userId.HasValue)
            {
                Logger.WithDebug("cannot fetch user without UserId").Log();
                return null;
            }

            // The user's details must be cached. Without them the method returns null even if
            // client settings exist, and their Name is used in the log lines.
            var userDetails = GetUserDetails(userId.Value);
            if (userDetails is null)
            {
                Logger.WithDebug("user #{userIn} not found")
                      .Args(userId)
                      .Log();
                return null;
            }

            // userId has a value at this point, so GetClientSettings cannot throw its
            // ArgumentNullException here.
            var clientSettings = GetClientSettings(userId);
            if (clientSettings is null)
            {
                Logger.WithDebug("user {userName} has no ClientSettings")
                      .Args(userDetails.Name)
                      .Log();
                return null;
            }

            // The outer settings object may be cached without its inner ClientSettings part. That
            // case also yields null rather than an exception.
            if (clientSettings.ClientSettings is null)
            {
                Logger.WithDebug("user {userName} has no ClientSettings.ClientSettings")
                    .Args(userDetails.Name)
                    .Log();
                return null;
            }

            // The language is returned exactly as cached and may itself be null.
            var userLanguage = clientSettings.ClientSettings.Language;

            Logger.WithDebug("user {userName} has userLanguage={userLanguage}")
                .Args(userDetails.Name, userLanguage)
                .Log();

            return userLanguage;
        }

        #endregion

        #region ElementFormat

        /// <inheritdoc />
        public ElementFormat GetElementFormat(int userId, int ownerFormatId, string language)
        {
            // A lookup only hits when userId, ownerFormatId and language all match the values used
            // in SetElementFormat.
            return GetCache<ElementFormat>(ElementFormatKey(userId, ownerFormatId, language));
        }

        /// <inheritdoc />
        public ElementFormat SetElementFormat(int userId,
            int ownerFormatId,
            string language,
            ElementFormat elementFormat,
            bool canChange,
            CancellationToken cancellationToken,
            Func<MemoryCacheEntryOptions> cachingOptions = null)
        {
            // Null removes the entry for this user, format and language combination.
            if (elementFormat is null)
            {
                RemoveCache(ElementFormatKey(userId, ownerFormatId, language));
                return null;
            }

            // Options from the factory are used unchanged. They get no eviction logging and no
            // cancellation link unless the caller added them.
            var options = cachingOptions?.Invoke();

            if (options is null)
            {
                // Formats that can change expire sooner: canChange true keeps the entry 10
                // minutes, false keeps it 30. There is no sliding expiration here.
                var absoluteExpiration = canChange ? TimeSpan.FromMinutes(10) : TimeSpan.FromMinutes(30);

                options = new MemoryCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = absoluteExpiration,
                };
                // The callback only writes a debug line with the key and the eviction reason, such
                // as expiry, removal or replacement.
                options.PostEvictionCallbacks.Add(new PostEvictionCallbackRegistration
                {
                    EvictionCallback = (key, value, reason, state) =>
                    {
                        Logger.WithDebug("ElementFormat {key} evicted. Reason: {reason}")
                              .Args(key, reason)
                              .Log();
                    }
                });

                // A default token cannot be cancelled and is skipped. Otherwise cancelling it
                // expires the cached entry.
                if (cancellationToken.CanBeCanceled)
                    options.ExpirationTokens.Add(new CancellationChangeToken(cancellationToken));
            }

            // Ausnahme: options können auch bereits erstellt und übergeben werden
            SetCache(ElementFormatKey(userId, ownerFormatId, language), elementFormat, options);
            return elementFormat;
        }

        #endregion

        #region DocTemplates

        public List<DocTemplate> GetDocTemplates(int tenantId, DocTemplateFilter searchFilter)
        {
            return GetCache<List<DocTemplate>>(DocTemplatesKey(tenantId, searchFilter));
        }

        public List<DocTemplate> SetDocTemplates(int tenantId, DocTemplateFilter searchFilter, List<DocTemplate> docTemplates,
            CancellationToken cancellationToken, Func<MemoryCacheEntryOptions> cachingOptions = null)
        {
            // Null removes the entry for this tenant and filter Identifier.
            if (docTemplates is null)
            {
                RemoveCache(DocTemplatesKey(tenantId, searchFilter));
                return null;
            }

            var options = cachingOptions?.Invoke();

            if (options is null)
            {
                // Template lists are kept for only 30 seconds, much shorter than element formats
                // or lookup repositories.
                options = new MemoryCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(30),
                };

                options.PostEvictionCallbacks.Add(new PostEvictionCallbackRegistration
                {
                    EvictionCallback = (key, value, reason, state) =>
                    {
                        Logger.WithDebug("ElementFormat {key} evicted. Reason: {reason}")
                              .Args(key, reason)
                              .Log();
                    }
                });

                // As with element formats, cancelling the token ends the entry early, and the link
                // exists only when the defaults are built here.
                if (cancellationToken.CanBeCanceled)
                    options.ExpirationTokens.Add(new CancellationChangeToken(cancellationToken));
            }

            // Ausnahme: options können auch bereits erstellt und übergeben werden
            SetCache(DocTemplatesKey(tenantId, searchFilter), docTemplates, options);
            return docTemplates;
        }

        #endregion

        #region LookupTemplates


        /// <inheritdoc />
        public List<KeyValuePair<int, string>> GetLookupRepositories(int tenantId)
        {
            // Returns null when nothing was stored for the tenant or the 30-minute entry has
            // expired.
            return GetCache<List<KeyValuePair<int, string>>>(LookupRepositoriesKey(tenantId));
        }

        /// <inheritdoc />
        public List<KeyValuePair<int, string>> SetLookupRepositories(int tenantId, List<KeyValuePair<int, string>> lookupRepositories,
            CancellationToken cancellationToken = default, Func<MemoryCacheEntryOptions> cachingOptions = null)
        {
            // Null removes the tenant's cached repository list.
            if (lookupRepositories is null)
            {
                RemoveCache(LookupRepositoriesKey(tenantId));
                return null;
            }

            var options = cachingOptions?.Invoke();

            if (options is null)
            {
                // Default lifetime is 30 minutes from the store, with no sliding renewal on reads.
                options = new MemoryCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(30),
                };
                options.PostEvictionCallbacks.Add(new PostEvictionCallbackRegistration
                {
                    EvictionCallback = (key, value, reason, state) =>
                    {
                        Logger.WithDebug("LookupRepositories {key} evicted. Reason: {reason}")
                              .Args(key, reason)
                              .Log();
                    }
                });

                // cancellationToken defaults to none, so callers that omit it get only the
                // time-based expiration.
                if (cancellationToken.CanBeCanceled)
                    options.ExpirationTokens.Add(new CancellationChangeToken(cancellationToken));
            }

            // Ausnahme: options können auch bereits erstellt und übergeben werden
            SetCache(LookupRepositoriesKey(tenantId), lookupRepositories, options);
            // The list given by the caller is returned, the same one that was just stored.
            return lookupRepositories;
        }

        #endregion
    }
}
