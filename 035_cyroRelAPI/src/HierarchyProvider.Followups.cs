// Added for the build (issue 5 follow-ups): IHierarchyProvider members that were still PENDING.
// - IsTenantAdmin / IsRootAdmin: the NorneniaWCF operations IsTenantAdmin / IsRoot of the older generated client
//   (035 src/Service/NorneniaWCFClient.cs, not built; declared in Added/INorneniaWCF.cs), asked once per signed-in user.
// - DecryptItemUri: the item-URI encryption of 063 cyroRel.Web.Secure (Crypto.DecryptItemUri), with the rule of 003's
//   IPCMessageBase.DecodeItemURI (plain hierarchy URIs pass unless forced; on failure throw or hand back the input).
// - Setting_SetClientSettingsAsync: the user data is one UnifyUserData {ServerSettings, ClientSettings} that UnifyWCF
//   GetServerSettings hands out and SetServerSettings stores; the client settings are put into the stored user data.
using System;
using System.Threading.Tasks;
using cyroRel.API.Service;
using cyroRel.Utils;
using cyroRel.Web.Secure;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public partial class HierarchyProvider
    {
        private const string PlainHierarchyUriPrefix = "nornenia-item://hierarchy=";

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

        /// <summary>
        /// Decrypts an item URI that came encrypted from outside (web links, IPC). A plain
        /// "nornenia-item://hierarchy=" URI is handed back as is unless <paramref name="force"/> is set (secure
        /// parameters were found, so the URIs are expected encrypted). When decryption fails the exception is
        /// thrown with <paramref name="failOnError"/>, else the input is handed back.
        /// </summary>
        public string DecryptItemUri(string itemUri, bool force, bool failOnError = true)
        {
            if (itemUri == null)
                return null;
            if (!force && itemUri.StartsWith(PlainHierarchyUriPrefix, StringComparison.InvariantCultureIgnoreCase))
                return itemUri;
            try
            {
                return Crypto.DecryptItemUri(itemUri);
            }
            catch (Exception ex)
            {
                _log.Error($"DecryptItemUri failed for {itemUri}", ex);
                if (failOnError)
                    throw;
                return itemUri;
            }
        }
    }
}
