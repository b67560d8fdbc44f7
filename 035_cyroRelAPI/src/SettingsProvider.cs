/*
 * Tracks a fixed set of named settings for one settings level: it loads their cascaded values from
 * a hierarchy provider and writes changed values back. The constructor records the scope
 * (hierarchy, site, format, item and optional user and tenant overrides) and the names to track.
 * Unless told not to, it loads them synchronously; otherwise InitializeAsync must be called.
 * Loading fills CascadingSettings and snapshots each name's first value into SavedValues, which
 * Save compares against to skip unchanged names. A fully successful Save publishes a
 * settings-changed event, and every subscribed provider answers it by clearing its snapshot and
 * reloading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using FormatExtensions = cyroRel.Utils.FormatExtensions;

namespace cyroRel.API
{
    /// <summary>
    /// Subscribes to an event on the static aggregator instance during its first load, so Dispose
    /// is what removes that subscription again.
    /// </summary>
    public class SettingsProvider : ISettingsProvider, IDisposable
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.API.SettingsProvider");

        /// <summary>
        /// Keys are fixed by the constructor and values stay null until a load fills them. Lookups
        /// for a name not passed to the constructor throw KeyNotFoundException from the indexers
        /// and DeleteLevel.
        /// </summary>
        public Dictionary<SettingsName, CascadingSetting> CascadingSettings { get; }

        public SettingsLevel SettingsLevel { get; }

        /// <summary>
        /// Holds the first entry's value for each name as last loaded or deleted. Save writes a
        /// name only when its current first value differs from this snapshot.
        /// </summary>
        public Dictionary<SettingsName, string> SavedValues { get; }

        private bool IsDisposed
        {
            get;
            set;
        }

        ///<summary>
        /// Full Sync-Ctor for new application-settings
        ///</summary>
        public SettingsProvider(IHierarchyProvider hierarchyProvider, SettingsLevel settingsLevel, SettingsName[] settingsNames
            ,int hierarchyId = 0, int siteId = 0, int formatId = 0, string itemUri = null
            , int? overrideUserId = null, int? overrideTenantId = null, bool exactFolderMatch = false, bool initialize = true)
        {
            CascadingSettings = new Dictionary<SettingsName, CascadingSetting>();
            SettingsLevel = settingsLevel;
            SavedValues = new Dictionary<SettingsName, string>();



            this.HierarchyProvider = hierarchyProvider;
            this.HierarchyId = hierarchyId;
            this.SiteId = siteId;
            this.FormatId = formatId;
            this.ItemUri = itemUri;
            this.OverrideUserId = overrideUserId;
            this.OverrideTenantId = overrideTenantId;
            this.ExactFolderMatch = exactFolderMatch;

            // A name passed twice makes Add throw ArgumentException, so the names must be
            // distinct.
            foreach (SettingsName sets in settingsNames)
            {
                CascadingSettings.Add(sets, null);
            }

            if (initialize)
            {
                // Blocks the caller until loading finishes. A failed or disconnected load leaves
                // Initialized false, so readers fall back to empty or default values.
                AsyncHelpers.RunSync(() => InitializeAsync());
            }
        }

        /// <summary>
        /// The changed level is ignored, so a save at any level reloads every subscribed provider.
        /// Initialized drops to false first, so readers return defaults while reloading, and stays
        /// false while disconnected.
        /// </summary>
        private void OnSettingsChangedEvent(SettingsLevel changedSettingsLevel)
        {
            Initialized = false;
            SavedValues.Clear();
            if (IsConnected)
                Initialized = AsyncHelpers.RunSync(() => LoadSettings());
        }

        private IHierarchyProvider HierarchyProvider { get; }
        private int HierarchyId { get; }

        private int SiteId { get; }

        private int FormatId { get; }

        private string ItemUri { get; }


        private int? OverrideUserId { get; }
        private int? OverrideTenantId { get; }
        internal bool ExactFolderMatch { get; }

        private bool EventRegistered { get; set; }

        internal bool Initialized { get; set; }

        /// <summary>
        /// A null provider counts as not connected.
        /// </summary>
        private bool IsConnected =>
            true == HierarchyProvider?.IsConnected;

        /// <summary>
        /// The argument is ignored; the event carries the current IsDirty value.
        /// </summary>
        public void OnIsDirtyChanged(bool unusedIsDirty)
        {
            IsDirtyChanged?.Invoke(this, IsDirty);
        }

        public event EventHandler<bool> IsDirtyChanged;
        private bool _isDirty;
        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // Raises IsDirtyChanged only on a real transition, so setting the same value twice
                // fires once.
                if (_isDirty != value)
                {
                    _isDirty = value;
                    OnIsDirtyChanged(value);
                }
            }
        }

        /// <summary>
        /// async initialization must be called after instanziating SettingsProvider when 
        /// soecifying initialize=false in the ctor
        /// </summary>
        public async Task InitializeAsync()
        {
            if (!IsConnected)
                return;
            Initialized = await LoadSettings();
        }

        /// <summary>
        /// Returns false without saving before initialization or while disconnected. The disposed
        /// check comes after that, so a disposed, uninitialized provider returns false instead of
        /// throwing.
        /// </summary>
        public async Task<bool> Save()
        {
            if (!Initialized || !IsConnected)
                return false;

            CheckDisposed();
            var success = true;

            var settingsNames = CascadingSettings.Keys.ToArray();
            for (var i = 0; i < settingsNames.Length; i++)
            {
                var setName = settingsNames[i];
                // A name with no snapshot leaves savedValueStr null for the comparison below.
                SavedValues.TryGetValue(setName, out var savedValueStr);

                CascadingSettings.TryGetValue(setName, out var cascSetting);
                if (cascSetting == null || cascSetting.Settings == null || cascSetting.Settings.Count == 0)
                {
                    _log.WarnFunc(() => $"No Setting named {setName.ToString()} has been loaded - cannot save, skipping");
                    continue;
                }

                // The first entry is the value the single-name indexer reports, so editing this
                // entry's Value is what marks a setting as changed.
                var set = cascSetting.Settings[0];
                var valueStrToSave = set.Value;


                // Only save if value has actually changed
                if (!savedValueStr.EqualIfBothNullOrSameValue(valueStrToSave))
                {

                    // An entry from another level (inherited or a default) is not overwritten; a
                    // new Setting with id 0 is built at this provider's level instead. Levels
                    // whose enum value is below User get user id 0, and the Tenant level gets
                    // tenant id 0. Otherwise the override, or the current user or tenant, is used.
                    if (set == null || set.Level != SettingsLevel)
                    {
                        set = new Setting(0)
                        {
                            Enabled = true,
                            UserId = (int)SettingsLevel < (int)SettingsLevel.User ? 0 : OverrideUserId.GetValueOrDefaultFunc(() => HierarchyProvider.GetCurrentUserIdOrAnonymousSync()),
                            TenantId = 
                                SettingsLevel == SettingsLevel.Tenant 
                                ? 0
                                : OverrideTenantId.GetValueOrDefaultFunc(() => HierarchyProvider.GetCurrentTenantIdOrSystemSync()),
                            SiteId = SiteId,
                            FormatId = FormatId,
                            ItemUri = ItemUri,
                            Level = SettingsLevel,
                            Name = setName.ToString(),
                            Reason = SettingsLevel.ToString(),
                            OverrideGroup = 0,
                            Value = valueStrToSave,
                            HierarchyId = HierarchyId,
                        };
                    }
                    else
                    {
                        // CascadingSettings keeps the inherited entry and SavedValues is not
                        // updated here. Both are refreshed only by the reload that the published
                        // event triggers.
                        set.Value = valueStrToSave;
                    }

                    var r = await HierarchyProvider.Setting_SetAsync(set);
                    // A failure is logged and marks the save unsuccessful, but the loop still
                    // tries the remaining names.
                    if (r.IsFailure)
                    {
                        _log.Exception(r.Exception, $"Cannot save Setting {setName}");
                        success = false;
                    }
                }
            }

            if (success)
            {
                // Published only when every changed name saved. A failure therefore leaves the
                // snapshot stale, and the next Save writes those names again.
                cyroRel.API.EventAggregatorService.Instance.EventAggregator.GetEvent<cyroRel.API.Events.SettingsChangedEvent>().Publish(SettingsLevel);
            }

            return success;
        }

        /// <summary>
        /// Returns an empty string before initialization, and null when the setting or its list is
        /// missing. Convert treats both as absent.
        /// </summary>
        public string this[SettingsName settingsName]
        {
            get
            {
                if (!Initialized)
                {
                    return String.Empty;
                }

                CascadingSetting setting = CascadingSettings[settingsName];
                if (setting == null)
                    return null;

                List<Setting> settings = setting.Settings;
                if (settings == null)
                    return null;

                return settings.FirstOrDefault()?.Value;
            }
        }

        /// <summary>
        /// Returns the value of the first entry whose level matches exactly, or null if there is
        /// none; no fallback to other levels.
        /// </summary>
        public string this[SettingsName settingsName, SettingsLevel settingsLevel]
        {
            get
            {
                if (!Initialized)
                {
                    return String.Empty;
                }

                CascadingSetting setting = CascadingSettings[settingsName];
                return setting?.Settings?.Find((s) => s.Level == settingsLevel)?.Value;
            }
        }

        /// <summary>
        /// Convert Setting to specified type T
        /// </summary>
        /// <returns>T or defaultValue</returns>
        public T Convert<T>(SettingsName name, T defaultValue)
        {
            // Every failure path returns defaultValue instead of throwing.
            if (!Initialized)
            {
                _log.WarnFunc(() => $"SettingsProvider did not initialize Setting {name.ToString()}, returning defaultValue:{defaultValue.FormatValue()}");
                return defaultValue;
            }

            // Guards against names not tracked by this provider, which would otherwise throw in
            // the indexer.
            if (CascadingSettings == null || !CascadingSettings.ContainsKey(name))
            {
                _log.WarnFunc(() => $"settingsValues is empty or does include {name.ToString()}, returning defaultValue:{defaultValue.FormatValue()}");
                return defaultValue;
            }

            string valueStr = this[name];
            if (string.IsNullOrEmpty(valueStr))
            {
                _log.WarnFunc(() => $"settings {name.ToString()} is null or empty, returning defaultValue:{defaultValue.FormatValue()}");
                return defaultValue;
            }

            try
            {
                // Parses with the invariant culture, so "1.5" reads as 1.5 whatever the current
                // culture. For Convert(name, 10) with a stored "abc", the Int32 converter throws
                // and the catch below returns 10.
                var converter = TypeDescriptor.GetConverter(typeof(T));
                if (converter != null)
                {
                    var newValue = converter.ConvertFromString(null, CultureInfo.InvariantCulture, valueStr);
                    if (newValue is T)
                    {
                        T resultValue = (T)newValue;

                        return resultValue;
                    }
                    else
                        return defaultValue;
                }
                else
                {
                    _log.WarnFunc(() => $"no converter found for setting {name.ToString()}, returning defaultValue:{defaultValue.FormatValue()}");
                    return defaultValue;
                }

            }
            catch (Exception)
            {
                _log.WarnFunc(() => $"converting {name.ToString()} with value: {valueStr} threw an exception, returning defaultValue:{defaultValue.FormatValue()}");

                // The conversion cannot be performed. 
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns false if the provider call fails or if any name has neither stored entries nor a
        /// default. Names processed successfully are still updated in that case.
        /// </summary>
        private async Task<bool> LoadSettings()
        {
            if (!IsConnected)
                return false;

            CheckDisposed();

            // Subscribes at most once per instance, and only once a connected load gets this far.
            if (!EventRegistered)
            {
                EventRegistered = true;
                cyroRel.API.EventAggregatorService.Instance.EventAggregator.GetEvent<cyroRel.API.Events.SettingsChangedEvent>().Subscribe(OnSettingsChangedEvent);
            }

            var success = true;

            // Fetches every tracked name in one call.
            var casSettResult = await HierarchyProvider.Setting_GetAllSettingsAsync(CascadingSettings.Keys.ToList(), SettingsLevel, HierarchyId, SiteId
               , FormatId, ItemUri, OverrideUserId, OverrideTenantId, ExactFolderMatch);

            if (casSettResult.IsSuccess && casSettResult.Result != null)
            {
                foreach (CascadingSetting cs in casSettResult.Result)
                {
                    // A name that does not match SettingsName, including a null one mapped to an
                    // empty string, makes Enum.Parse throw, and that exception leaves LoadSettings
                    // unhandled.
                    var settName = (SettingsName)Enum.Parse(typeof(SettingsName), cs.Name ?? string.Empty);
                    // A null Settings list does not equal 0, so it goes to the else branch and
                    // stores a null snapshot.
                    if (cs.Settings?.Count == 0)
                    {
                        if (SettingsDefaults.Settings == null || !SettingsDefaults.Settings.ContainsKey(settName))
                        {
                            _log.ErrorFunc(() => $"Setting {cs.Name} has no Default SettingsLevel defined!");
                            success = false; // <-- fails init of settingsprovider and then filehandling sites
                            continue;
                        }

                        // Cloned so that later edits and removals do not alter the shared
                        // defaults.
                        var csDefault = SettingsDefaults.Settings[settName].Clone();
                        CascadingSettings[settName] = csDefault;

                        SavedValues[settName] = csDefault.Settings?[0].Value;
                    }
                    else
                    {
                        CascadingSettings[settName] = cs;
                        SavedValues[settName] = cs.Settings?[0].Value;
                    }
                }
            }
            else
            {
                _log.Exception(casSettResult.Exception, "");
                success = false;
            }

            return success;
        }

        /// <summary>
        /// After this, LoadSettings and Save throw ObjectDisposedException through CheckDisposed.
        /// The indexers keep returning the last loaded values.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
            if (EventRegistered)
            {
                cyroRel.API.EventAggregatorService.Instance.EventAggregator.GetEvent<cyroRel.API.Events.SettingsChangedEvent>().Unsubscribe(OnSettingsChangedEvent);
                EventRegistered = false;
            }
        }

        private void CheckDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Deletes only when the first entry belongs to this provider's level; an inherited value
        /// returns false and is left in place. After removal the next entry becomes effective, or a
        /// default clone if none remain. No changed event is published.
        /// </summary>
        public async Task<bool> DeleteLevel(SettingsName settingName)
        {
            if (!Initialized)
            {
                return false;
            }

            // An untracked name throws KeyNotFoundException, and an empty list throws on index 0.
            var setting = this.CascadingSettings[settingName]?.Settings?[0];

            if (setting?.Level == SettingsLevel)
            {
                var r = await HierarchyProvider.Setting_DeleteByIdAsync(setting.Id);
                if (r.IsFailure)
                {
                    _log.Exception(r.Exception, $"Cannot delete Setting {settingName}");
                    return false;
                }
                CascadingSettings[settingName]?.Settings?.Remove(setting);

                if (CascadingSettings[settingName]?.Settings?.Count == 0)
                {
                    // Throws KeyNotFoundException if the name has no default.
                    CascadingSettings[settingName] = SettingsDefaults.Settings[settingName].Clone();
                }
                // Refreshes the snapshot so that Save does not write the fallback value back as a
                // change.
                SavedValues[settingName] = CascadingSettings[settingName]?.Settings?[0].Value;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if a visibility Setting is valid (different from "not for anyone" and different from "for anyone")
        /// and - if so - loads the setting, converts it to a groupid and fetches that group from hierarchy provider to check, 
        /// if the current user is part of that group.
        /// </summary>
        public bool IsVisible(SettingsName settingsName)
        {
            if (!Initialized)
            {
                return false;
            }

            // A missing or unparsable value falls back to Everyone, so such a setting counts as
            // visible.
            var vis = Convert(settingsName, (int)UserGroup.Everyone);

            // 1. Visible For Nobody
            if (vis == (int)UserGroup.NotForAnyone)
                return false;

            // 2. Visible For Everybody
            if (vis == (int)UserGroup.Everyone)
                return true;

            // 3. Visible for Specific Group
            var res = AsyncHelpers.RunSync(() => HierarchyProvider.UserGroup_IsUserInGroup(HierarchyProvider.GetCurrentUserIdOrAnonymousSync(), vis));
            // Blocks on the group lookup; if the lookup fails, the setting is treated as hidden.
            if (res.IsSuccess)
            {
                return res.Result;
            }
            else
            {
                _log.Exception(res?.Exception, "While checking visibility for Setting: " + settingsName.ToString());
                return false;
            }
        }
    }
}
