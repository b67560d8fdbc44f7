/*
 * Decides whether the alternate mirror for long path names is on by reconciling a mode in the
 * local configuration with a setting held by the hierarchy provider. Get and GetAsync wait on a
 * semaphore under a 90-second cancellation, then GetInternal takes the online path when the
 * provider is connected and the offline path otherwise. Offline, the local mode alone maps to a
 * bool. Online, the server setting decides for most modes, and the local mode is rewritten to
 * enabled or disabled to match it. A local true mode instead pushes true into the server setting,
 * creating a user-level copy when the stored setting is not user-level.
 */
using Microsoft.Extensions.Logging;
using cyroRel.Common;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.API
{
    public class AlternativeMirrorForLongPathNamesReader : IAlternateMirrorForLongPathNamesReader
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.API.AlternativeMirrorForLongPathNamesReader");
        private static readonly Microsoft.Extensions.Logging.ILogger _logger = new LogWrapper(_log);

        private readonly SemaphoreHandler _lock;
        /// <summary>
        /// Upper bound on waiting for the semaphore. Get and GetAsync turn it into a
        /// CancellationTokenSource, so the token they pass to the semaphore is cancelled after 90
        /// seconds.
        /// </summary>
        internal TimeSpan _semaphoreTimeOut;
        public IHierarchyProvider Provider { get; }

        public string? AlternateUnifyConfigPath { get; }

        /// <summary>
        /// Wraps a provider Setting that must carry the long-path alternate-mirror name and exposes
        /// its string value as a bool.
        /// </summary>
        [DebuggerDisplay("{" + nameof(Setting) + "." + nameof(Setting.Name) + "}={" + nameof(Value) + "} ({" + nameof(Setting) + "." + nameof(Setting.Level) + "})")]
        public class AlternateMirrorForLongPathNamesSetting
        {
            public Setting? Setting { get; }

            /// <summary>
            /// Convinence accessor for turning string values into bools
            /// </summary>
            public bool Value
            {
                // A null parse result becomes false through GetValueOrDefault.
                get { return ParseExtensions.TryParseBool(Setting!.Value, false, false).GetValueOrDefault(); }
                // Writes the bool back as its string form, "True" or "False".
                set { Setting!.Value = value.ToString(null); }
            }

            public AlternateMirrorForLongPathNamesSetting(Setting setting)
            {
                Setting = setting ?? throw new ArgumentNullException(nameof(setting));

                Setting.VerifySetting(Setting);

                // The name check is ordinal and case-sensitive. Any other setting name throws
                // ArgumentException.
                if (!SettingsName.cyroRelArchiveDisplayFilesLongPathAlternateMirror.ToString().Equals(Setting.Name, StringComparison.Ordinal))
                    throw new ArgumentException($"Expecting a setting of type {SettingsName.cyroRelArchiveDisplayFilesLongPathAlternateMirror} but got: {setting}", nameof(setting));

            }

            /// <summary>
            /// Create an user specific setting out of a more generic setting.
            /// </summary>
            /// <param name="currentUser">The user for whom to create the setting</param>
            /// <param name="template">An existing global setting from which to derive the new setting</param>
            public AlternateMirrorForLongPathNamesSetting(UnifyUser? currentUser, AlternateMirrorForLongPathNamesSetting? template)
                : this(CreateUserSetting(template?.Setting.Value, template?.Setting?.Name, currentUser?.TenantId, currentUser?.ID))
            { }

            /// <summary>
            /// Builds an enabled user-level Setting. Missing parts fall back to the mirror
            /// setting's name, the value "False", and zero for tenant and user id. With no template
            /// at all, the result is a false user setting for the given user.
            /// </summary>
            public static Setting CreateUserSetting(string? value, string? name, int? tenantId, int? userId)
            {
                Setting result = new Setting
                {
                    Level = SettingsLevel.User,
                    Reason = SettingsLevel.User.ToString(),
                    Name = name ?? SettingsName.cyroRelArchiveDisplayFilesLongPathAlternateMirror.ToString(),
                    Value = value?.ToString() ?? false.ToString(),
                    TenantId = tenantId ?? 0,
                    UserId = userId ?? 0,
                    Enabled = true,
                };
                return result;
            }
        }

        public AlternativeMirrorForLongPathNamesReader(IHierarchyProvider provider, string? alternateUnifyConfigPath = null)
        {
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
            AlternateUnifyConfigPath = alternateUnifyConfigPath;

            _lock = new SemaphoreHandler(Serilog.Log.ForContext<AlternativeMirrorForLongPathNamesReader>(), "AlternativeMirrorForLongPathNamesReader", 1, 30d); // 044 SemaphoreHandler logs through Serilog
            _semaphoreTimeOut = TimeSpan.FromSeconds(90);
        }

        /// <summary>
        /// Prefers the path passed to the constructor and otherwise uses the global configuration
        /// file path. SaveIfChanged writes the configuration there.
        /// </summary>
        public string? ConfigFilePath => AlternateUnifyConfigPath ?? UnifyConfiguration.ConfigFilePath;

        /// <summary>
        /// Returns null when the provider call fails or finds no setting. The online path treats
        /// null as having no server setting.
        /// </summary>
        private async Task<AlternateMirrorForLongPathNamesSetting?> GetAlternateMirrorForLongPathNamesSetting()
        {
            var hpResult = await Provider.Setting_GetAsync(SettingsName.cyroRelArchiveDisplayFilesLongPathAlternateMirror);
            if (hpResult.IsSuccess && hpResult.Result != null)
            {
                var result = new AlternateMirrorForLongPathNamesSetting(hpResult.Result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Returns the provider's integer result on success and null on failure. The caller only
        /// checks HasValue.
        /// </summary>
        private async Task<int?> SetAlternateMirrorForLongPathNamesSetting(AlternateMirrorForLongPathNamesSetting setting)
        {
            var hpResult = await Provider.Setting_SetAsync(setting.Setting!);
            if (hpResult.IsSuccess)
            {
                return hpResult.Result;
            }
            return null;
        }

        UnifyConfiguration.AlternateMirrorMode GetLocalAlternateMirrorForLongPathNamesMode()
            => Provider.Configuration.AlternateMirrorForLongPathNamesMode;

        private bool SaveIfChanged(UnifyConfiguration.AlternateMirrorMode newMode, UnifyConfiguration.AlternateMirrorMode originalMode)
        {
            bool updateSucceeded;
            var savingRequired = (newMode != originalMode);
            if (savingRequired)
            {
                var configuration = Provider.Configuration;
                if (newMode != originalMode)
                {
                    configuration.AlternateMirrorForLongPathNamesMode = newMode;
                    configuration.Save(ConfigFilePath!);
                }
                updateSucceeded = true;
            }
            else
                updateSucceeded = false;
            return updateSucceeded;
        }

        /// <summary>
        /// Runs GetInternal synchronously while holding the same semaphore that GetAsync uses.
        /// </summary>
        public bool Get()
        {
            using (var cancel = new CancellationTokenSource(_semaphoreTimeOut)) //Prevents infinite wait timeouts
            {
                using (_lock.Enter(cancel.Token))
                {
                    return AsyncHelpers.RunSync(GetInternal);
                }
            }
        }

        public async Task<bool> GetAsync()
        {
            using (var cancel = new CancellationTokenSource(_semaphoreTimeOut)) //Prevents infinite wait timeouts
            {
                using (await _lock.EnterAsync(cancel.Token))
                {
                    return await GetInternal();
                }
            }
        }

        /// <summary>
        /// Reads the local mode first. IsConnected then decides whether the server setting takes
        /// part at all.
        /// </summary>
        public async Task<bool> GetInternal()
        {
            var configMode = GetLocalAlternateMirrorForLongPathNamesMode();

            bool result;
            if (Provider.IsConnected)
            {
                // Online - Compare with stored setting
                result = await GetAlternateMirrorForLongPathNamesOnline(configMode);
            }
            else
            {
                // Offline - Compare with config value
                result = GetAlternateMirrorForLongPathNamesOffline(configMode);
            }
            return result;
        }

        private async Task<bool> GetAlternateMirrorForLongPathNamesOnline(UnifyConfiguration.AlternateMirrorMode configMode)
        {
            var originalConfigMode = configMode;

            var chkResult = await GetAlternateMirrorForLongPathNamesSetting();
            // Without a server setting, the local mode is only read and never saved. Enabled and
            // @true give true; everything else gives false.
            if (chkResult == null)
            {
                switch (configMode)
                {
                    case UnifyConfiguration.AlternateMirrorMode.enabled:
                    case UnifyConfiguration.AlternateMirrorMode.@true:
                        return true;
                    case UnifyConfiguration.AlternateMirrorMode.disabled:
                    case UnifyConfiguration.AlternateMirrorMode.@false:
                        return false;
                    default:
                        return false;
                }
            }
            else
            {
                switch (configMode)
                {
                    // A local @true forces the server setting to true. UpdateSettingIfNeeded also
                    // returns true when the server value was already true, and then the local mode
                    // is rewritten to enabled too. If storing fails, the local mode stays @true,
                    // but true is still returned.
                    case UnifyConfiguration.AlternateMirrorMode.@true:
                        if (await UpdateSettingIfNeeded(chkResult, true))
                        {
                            configMode = UnifyConfiguration.AlternateMirrorMode.enabled;
                            SaveIfChanged(configMode, originalConfigMode);
                            return true;
                        }
                        else
                            return true;
                    case UnifyConfiguration.AlternateMirrorMode.@false:
                        // The server value decides. For example, a stored "True" makes the local
                        // mode enabled, which is saved because it differs from @false, and true is
                        // returned.
                        configMode = chkResult.Value ? UnifyConfiguration.AlternateMirrorMode.enabled : UnifyConfiguration.AlternateMirrorMode.disabled;
                        SaveIfChanged(configMode, originalConfigMode);
                        return chkResult.Value;
                    // A local enabled also lands here, so a server value of false switches it to
                    // disabled and returns false.
                    case UnifyConfiguration.AlternateMirrorMode.disabled:
                    default:
                        configMode = chkResult.Value ? UnifyConfiguration.AlternateMirrorMode.enabled : UnifyConfiguration.AlternateMirrorMode.disabled;
                        SaveIfChanged(configMode, originalConfigMode);
                        return chkResult.Value;
                }
            }
        }

        /// <summary>
        /// Returns true when the value already matches; otherwise returns whether the provider
        /// accepted the stored setting. The passed-in wrapper's value is changed before deciding
        /// where to store it.
        /// </summary>
        private async Task<bool> UpdateSettingIfNeeded(AlternateMirrorForLongPathNamesSetting setting, bool newValue)
        {
            if (setting.Value != newValue)
            {
                setting.Value = newValue;
                AlternateMirrorForLongPathNamesSetting? toStore;
                // A user-level setting is stored in place. A broader setting only serves as the
                // template for a new user-level setting for the current user, which copies the
                // already changed value, so the broader setting itself is not sent back.
                if (setting.Setting?.Level == SettingsLevel.User)
                {
                    toStore = setting;
                }
                else
                {
                    var user = await Provider.GetCurrentUser();
                    toStore = new AlternateMirrorForLongPathNamesSetting(user, setting);
                }

                int? updResult = await SetAlternateMirrorForLongPathNamesSetting(toStore);
                return updResult.HasValue;
            }
            return true;
        }

        private static bool GetAlternateMirrorForLongPathNamesOffline(UnifyConfiguration.AlternateMirrorMode configMode)
        {
            switch (configMode)
            {
                case UnifyConfiguration.AlternateMirrorMode.@true:
                    return true;
                case UnifyConfiguration.AlternateMirrorMode.@false:
                    return false;
                case UnifyConfiguration.AlternateMirrorMode.enabled:
                    return true;
                case UnifyConfiguration.AlternateMirrorMode.disabled:
                    return false;
                default:
                    return false;
            }
        }
    }
}
