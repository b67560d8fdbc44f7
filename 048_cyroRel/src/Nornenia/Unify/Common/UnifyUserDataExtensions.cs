/*
 * Makes sure a user-data object and its server settings exist and are fully populated. A null
 * input is replaced by a new instance, a null settings object is created, and undefined settings
 * are reset to defaults in every case. Callers must use the return value, because it may be a new
 * instance.
 */
using Serilog;

namespace Nornenia.Unify.Common
{
    public static class UnifyUserDataExtensions
    {
        internal static readonly ILogger _log = Log.ForContext<UnifyUserData>();

        public static UnifyUserData InitAndFixServerSettings(this UnifyUserData unifyUserData)
        {
            if (unifyUserData == null)
            {
                _log.Debug($"UserData and {nameof(unifyUserData.ServerSettings)} are null => initialize it with default values");
                unifyUserData = new UnifyUserData()
                {
                    ServerSettings = new ServerSettings()
                };
            }
            if (unifyUserData.ServerSettings == null)
            {
                _log.Debug($"UserData.{nameof(unifyUserData.ServerSettings)} are null => initialize it with default values");
                unifyUserData.ServerSettings = new ServerSettings();
            }
            unifyUserData.ServerSettings.SetUndefinedPropertiesToDefaults();
            return unifyUserData;
        }
    }
}
