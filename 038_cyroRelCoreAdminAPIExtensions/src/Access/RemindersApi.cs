/*
 * Exposes the admin reminder endpoints through a wrapper around a generated Api.RemindersApi
 * client built from the given configuration. Each method wraps one call on that client in a
 * lambda, hands it to the inherited WithApi and returns the resulting task. Each call also passes
 * the instance's ImpersonationUser as an argument.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Core.API.Common;
using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Model;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.AdminAPI.Extensions.Access
{
    public class RemindersApi : BaseAPI<Api.IRemindersApi>, IRemindersApi
    {
        /// <summary>
        /// The client is created from the same configuration object that goes to the base, so the
        /// Configuration property below reads that object back from _api.
        /// </summary>
        public RemindersApi(ILogger log, Client.Configuration configuration, IAccessTokenFetcher accessTokenFetcher = null, string impersonationUser = null) : base(log, configuration, new Api.RemindersApi(configuration), accessTokenFetcher, impersonationUser)
        { }
        public RemindersApi(RemindersApi template, string impersonationUser = null) : base(template, impersonationUser)
        { }
        public Client.Configuration Configuration => (Client.Configuration)_api.Configuration;

        public Task<ReminderFilterValues> AdminRemindersWithCustomActionFilterValuesAsync(ReminderFilter reminderFilter = default)
        {
            // A null filter is replaced by an empty ReminderFilter, so the client never receives
            // null here; the count and list methods below do the same.
            return WithApi(() => _api.AdminRemindersWithCustomActionFilterValuesAsync(ImpersonationUser, reminderFilter ?? new ReminderFilter()));
        }

        public Task<int> AdminCountRemindersWithCustomActionAsync(ReminderFilter reminderFilter = default)
        {
            return WithApi(() => _api.AdminCountRemindersWithCustomActionAsync(ImpersonationUser, reminderFilter ?? new ReminderFilter()));
        }

        public Task<List<ReminderResultDTO>> AdminListRemindersWithCustomActionAsync(ReminderFilter reminderFilter = default, bool? summary = default, int? pagesize = default, int? pagenum = default)
        {
            // The impersonation user goes first here and the filter goes last, while the reset
            // calls pass the impersonation user last; the arguments are positional, so keep each
            // order when editing.
            return WithApi(() => _api.AdminListRemindersWithCustomActionAsync(ImpersonationUser, summary, pagesize, pagenum, reminderFilter ?? new ReminderFilter()));
        }

        public Task<int> ResetReminderActionStateByActionIdAsync(string actionId, CustomActionStateDTO actionStateOld, CustomActionStateDTO actionStateNew)
        {
            return WithApi(() => _api.ResetReminderActionStateByActionIdAsync(actionId, actionStateOld, actionStateNew, ImpersonationUser));
        }

        public Task<int> ResetReminderActionStateListAsync(CustomActionStateDTO actionState, List<int> reminderIDs)
        {
            return WithApi(() => _api.ResetReminderActionStateListAsync(actionState, reminderIDs, ImpersonationUser));
        }
    }
}
