/*
 * Builds the settings window's view model. The constructor works on a protobuf deep clone of the
 * client settings, or on fresh settings when none are given. It reads connection, admin and
 * language state from _hierarchyProvider and wires the OK and Cancel commands. When the provider
 * is connected and compatible, it also loads the archive rules and, blocking, the subscriptions.
 * GenerateAboutText collects one labelled line per fact through a local helper that turns a
 * failing getter into an error text, reading Windows facts from WMI and the registry.
 * ClearUserLayouts_Execute asks the user, deletes the layouts asynchronously and reports the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Forms.Controls.Settings;
using cyroRel.Forms.Services.Settings;
using cyroRel.Forms.View;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using SettingsProvider = cyroRel.API.SettingsProvider;

namespace cyroRel.Forms.ViewModel
{
    public partial class SettingsViewModel
    {
        /// <summary>
        /// settings: the user data the client holds (may be null before the first sync). The window gets an
        /// edited copy of its client settings back in Button_OK (window.Settings); the original stays untouched.
        /// </summary>
        public SettingsViewModel(UnifyUserData settings, SettingsWindow window)
        {
            _window = window;
            // Null user data or null ClientSettings becomes fresh ClientSettings, so none of the
            // code below has to check _settings for null.
            _settings = settings?.ClientSettings ?? new ClientSettings();
            // The window edits this clone. Because DeepClone builds a separate object graph,
            // nothing done in the window changes _settings itself.
            _tempClientSettings = ProtoBuf.Serializer.DeepClone(_settings);
            _removeOfflineItemsAtOK = new List<OfflineItem>();

            var configuration = _hierarchyProvider.Configuration;
            // Connected means reachable and compatible. Both admin rights and the data loads at
            // the end depend on it, so an incompatible server counts as offline.
            bool connected = _hierarchyProvider.IsConnected && _hierarchyProvider.IsCompatible;
            _isAdmin = connected && (_hierarchyProvider.IsRootAdmin || _hierarchyProvider.IsTenantAdmin);

            // The language in force now; Button_OK compares the chosen one against it.
            _culture = configuration?.Language ?? _tempClientSettings.Language ?? "de";
            // Only fills a missing language. With no configuration and no stored language, both
            // _culture and the clone get "de"; a stored "en" stays "en".
            _tempClientSettings.Language ??= _culture;
            AvailableCultures = CultureVisual.GetAllWithoutCountry();
            // The comparison ignores case, so "DE" matches "de". The selection is null when the
            // culture is not in the list.
            _selectedCulture = AvailableCultures.FirstOrDefault(c => string.Equals(c.Name, _culture, StringComparison.OrdinalIgnoreCase));

            // Both fields stay null when the provider has no configuration.
            _currentEnvironment = configuration?.EnvironmentName;
            _selectedServer = configuration?.CurrentEnvironment;

            // The settings the window's controls show, cascading from the user level.
            _settingsProvider = new SettingsProvider(_hierarchyProvider, SettingsLevel.User, SettingsNameCollector.FromTree(window), initialize: connected);

            identityLogin = new IdentityLoginHelper(_hierarchyProvider, window);

            Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);

            // Read once from the SettingService singleton when the window opens; later changes to
            // that singleton do not reach this view model.
            _documentGridUserLayoutSaveFolder = SettingService.Instance.Settings.DocumentGridUserLayoutSaveFolder;
            _documentGridUserLayoutSaveFormat = SettingService.Instance.Settings.DocumentGridUserLayoutSaveFormat;
            _testConnectionAvailable = true;

            // A null offline list counts as empty. Each item is wrapped in its own visual, and the
            // visuals share the items with the clone.
            OfflineItems = new ObservableCollection<OfflineItemVisual>((_tempClientSettings.OfflineItems ?? new List<OfflineItem>()).Select(i => new OfflineItemVisual(i)));
            SubscriptionItems = new ObservableCollection<SubscriptionItemVisual>();
            ArchiveRules = new ObservableCollection<ArchiveSuggestionMatchDefinition>();

            // When offline, the archive rules and subscriptions stay empty rather than null, so
            // bindings still work.
            if (connected)
            {
                LoadArchiveRules();
                // RunSync blocks the constructor until the server answers, so the window is not
                // built before the subscriptions arrive.
                var subscriptions = AsyncHelpers.RunSync(() => _hierarchyProvider.ElementLink_GetSubscriptions());
                // A success with a null result adds nothing and logs nothing. A failure is only
                // logged, and the window still opens with an empty list.
                if (subscriptions.IsSuccess && subscriptions.Result != null)
                {
                    foreach (var link in subscriptions.Result)
                        SubscriptionItems.Add(new SubscriptionItemVisual(link));
                }
                else if (subscriptions.IsFailure)
                {
                    _log.Error(subscriptions.Exception, "Loading the subscriptions failed");
                }
            }
        }

        /// <summary>
        /// Builds the about text (one "label TAB value" line per fact, an empty line between the groups, the
        /// layout ToHtml turns into tables) and through the AboutText setter the rich-text document.
        /// </summary>
        private void GenerateAboutText()
        {
            var sb = new StringBuilder();
            // The value comes in as a delegate, so an exception is thrown inside the try below and
            // spoils only its own line, not the whole text.
            void line(string label, Func<object> value)
            {
                string text;
                try
                {
                    // A null value gives an empty value column. A thrown exception gives
                    // "<message>", so the failure is visible in the about text as well as in the
                    // log.
                    text = value()?.ToString() ?? string.Empty;
                }
                catch (Exception ex)
                {
                    _log.Warning(ex, "About: reading {Label} failed", label);
                    text = "<" + ex.Message + ">";
                }
                sb.Append(label).Append('\t').AppendLine(text);
            }

            var entry = System.Reflection.Assembly.GetEntryAssembly();
            // If there is no entry assembly, the ?. leaves both of these lines empty instead of
            // failing.
            line("Application", () => entry?.GetName().Name);
            line("Version", () => entry?.GetName().Version);
            line("cyroRel.Forms", () => typeof(SettingsViewModel).Assembly.GetName().Version);
            line("cyroRel.API", () => typeof(cyroRel.API.HierarchyProvider).Assembly.GetName().Version);
            line("Interface version", () => FormatVersion(cyroRel.API.HierarchyProvider.InterfaceVersion));
            // Trailing separators are trimmed before the lookup; when it returns null, the raw
            // base directory is shown.
            line("Installation path", () => GetWindowsPhysicalPath(AppContext.BaseDirectory.TrimEnd('\\', '/')) ?? AppContext.BaseDirectory);
            // The empty line separates the groups.
            sb.AppendLine();

            // The ?. on _hierarchyProvider keeps the connection group buildable even without a
            // provider; every value is then empty or false.
            var configuration = _hierarchyProvider?.Configuration;
            var environment = configuration?.CurrentEnvironment;
            line("Environment", () => configuration?.EnvironmentName);
            line("Service URL", () => environment?.ServiceUrl);
            line("Core URL", () => environment?.CoreUrl);
            line("Identity URL", () => environment?.IdentityUrl);
            // == true turns a missing provider (null) into False instead of an empty value.
            line("Connected", () => _hierarchyProvider?.IsConnected == true);
            line("Compatible", () => _hierarchyProvider?.IsCompatible == true);
            // UserId 0 shows only the name. UserId 42 with name "x" shows "x (42)".
            line("User", () => UserId == 0 ? UserName : $"{UserName} ({UserId})");
            line("Language", () => configuration?.Language);
            sb.AppendLine();

            // When WMI gives no caption, for example on a non-Windows system, the runtime's OS
            // version string is shown.
            line("Operating system", () => ReadOperatingSystemCaption() ?? Environment.OSVersion.ToString());
            line("64-bit process", () => Environment.Is64BitProcess);
            line("Runtime", () => RuntimeInformation.FrameworkDescription);
            line(".NET Framework", () => ReadFrameworkReleaseKey() is int releaseKey ? CheckFor45PlusVersion(releaseKey) : CheckFor45PlusVersion(0));
            line("Computer", () => Environment.MachineName);

            // The AboutText setter turns the text into the rich-text document.
            AboutText = sb.ToString();
        }

        /// <summary>
        /// A null version gives null, which the line helper shows as an empty value.
        /// </summary>
        private static string FormatVersion(ServiceVersion version) =>
            version == null ? null : $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";

        /// <summary>The caption of the installed Windows (WMI Win32_OperatingSystem), or null.</summary>
        private static string ReadOperatingSystemCaption()
        {
            // Returns before any WMI query runs on other systems.
            if (!OperatingSystem.IsWindows())
                return null;
            using var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            // Takes the caption of the first result; an empty result set gives null.
            foreach (var os in searcher.Get())
                return os["Caption"]?.ToString();
            return null;
        }

        /// <summary>The "Release" value of the installed .NET Framework 4.5+ (registry), or null.</summary>
        private static int? ReadFrameworkReleaseKey()
        {
            if (!OperatingSystem.IsWindows())
                return null;
            // Opens the 32-bit view of HKLM explicitly. A missing key gives null through key?.
            using var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\");
            // A value that is missing or not a DWORD int gives null through the as cast.
            return key?.GetValue("Release") as int?;
        }

        /// <summary>Deletes all layouts the current user saved, after asking.</summary>
        private async void ClearUserLayouts_Execute()
        {
            // Answering No returns before anything is deleted or reported.
            if (!CommonService.MessageBoxHelper.QueryYesNo(_window, cyroRel.Resources.Localization.LayoutSave_ClearUserLayoutQuestion))
                return;

            var result = await _hierarchyProvider.Layout_DeleteAllUserAsync();
            // Success shows an info box. Failure is logged with its exception and shown as a
            // failure box, all on the window.
            if (result.IsSuccess)
            {
                CommonService.MessageBoxHelper.ShowInfo(_window, cyroRel.Resources.Localization.Settings_LayoutDelete_Successfully);
            }
            else
            {
                _log.Error(result.Exception, "Deleting the user layouts failed");
                CommonService.MessageBoxHelper.ShowFailure(_window, cyroRel.Resources.Localization.Settings_LayoutDelete_Failed);
            }
        }
    }
}
