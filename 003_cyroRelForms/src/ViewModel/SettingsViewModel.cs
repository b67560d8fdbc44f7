/*
 * Backs the settings window with server selection, culture choice, archive rules, offline and
 * subscription items, document grid layout options, identity login and logout, an About text
 * rendered as rich text, and a connection test. Most edits go into _tempClientSettings or straight
 * into the hierarchy provider's configuration. Button_OK_Execute saves through the
 * SettingsProvider when connected and compatible. It then either switches the environment or
 * applies queued offline removals, hands the edited settings to the window, saves the
 * configuration and closes. Login, logout and connection-test commands use guard flags to block
 * re-entry while their awaits run.
 */
using cyroRel.API.Plugins;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using SettingsProvider = cyroRel.API.SettingsProvider;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Infragistics.Documents.RichText;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Forms.Controls.Archive;
using cyroRel.Forms.View;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.Settings;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using cyroRel.Forms.ViewModel;
using Serilog;
using SettingService = cyroRel.Forms.Services.Settings.SettingService;
using IPCHelper = cyroRel.API.IPC.Helper;
using cyroRel.WPF.ImageViewer;
using Nornenia.API;
using cyroRel.API.GRPC;
using cyroRel.Forms.Controls.Admin;

namespace cyroRel.Forms.ViewModel
{
using Resources = cyroRel.Resources;
    /// <summary>
    /// Viewmodel for <see cref="SettingsWindow"/>.
    /// </summary>
    public partial class SettingsViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Static because LoadHtml is static and logs through it. It also records failures from OK,
        /// subscription removal, clipboard copy and the connection test.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<SettingsViewModel>();


        #region UI-specific

        /// <summary>
        /// The service which loads the settings.
        /// </summary>
        private readonly SettingsProvider _settingsProvider;

        /// <summary>
        /// Edited copy of the client settings. SelectedCulture writes Language into it, OK compares
        /// that Language with _culture, and OK finally assigns the copy to _window.Settings.
        /// </summary>
        private ClientSettings _tempClientSettings;

        /// <summary>
        /// The current settings.
        /// </summary>
        private ClientSettings _settings;


        /// <summary>
        /// Reference to the <see cref="SettingsWindow"/>, used for communicating with the window.
        /// </summary>
        private SettingsWindow _window;


        /// <summary>
        /// The the current environment name.
        /// </summary>
        private string _currentEnvironment;

        /// <summary>
        /// Setting this field raises no change notification. OK reads its Name and the connection
        /// test reads its ServiceUrl and CoreUrl, so a server has to be selected before either
        /// runs.
        /// </summary>
        private EnvironmentAddress _selectedServer;
        /// <summary>
        /// When true, a subscription may be removed even if its AllowRemove flag is false.
        /// </summary>
        private bool _isAdmin;
        /// <summary>
        /// OK calls Equals on it, so it must be non-null by then. A different Language in
        /// _tempClientSettings triggers the language-changed info message.
        /// </summary>
        private string _culture;
        /// <summary>
        /// Offline items whose offline status is removed on the server only when OK runs without an
        /// environment change.
        /// </summary>
        private List<OfflineItem> _removeOfflineItemsAtOK;
        private List<CultureVisual> _availableCultures;
        private CultureVisual _selectedCulture;
        private ObservableCollection<ArchiveSuggestionMatchDefinition> _archiveRules;
        /// <summary>
        /// Created once on first read of LayoutOptionChanged and reused afterwards.
        /// </summary>
        private DelegateCommand<object> _layoutOptionChanged;
        /// <summary>
        /// Changing this flag or the next one does not reach SettingService by itself; only
        /// LayoutOptionChanged_Execute copies both across.
        /// </summary>
        private bool _documentGridUserLayoutSaveFolder;
        private bool _documentGridUserLayoutSaveFormat;
        /// <summary>
        /// Bound availability of the connection test. It is false while TestConnection_Execute
        /// runs.
        /// </summary>
        private bool _testConnectionAvailable;
        /// <summary>
        /// Created lazily on first read of ClearUserLayouts.
        /// </summary>
        private ICommand _clearUserLayouts;

        /// <summary>
        /// OK calls Save on this provider, and Dispose releases it.
        /// </summary>
        public SettingsProvider SettingsProvider
        {
            get { return _settingsProvider; }
        }

        /// <summary>
        /// Returns all available search forms that can be displayed in <see cref="ArchiveDialogSearch"/>.
        /// </summary>
        public object[] AvailableSearchForms
        {
            get
            {
                // Recomputed from the hierarchy provider on every read; nothing is cached.
                return ArchiveDialogSelectedSearchUtils.LocateAvailableSearchForms(_hierarchyProvider);
            }
        }

        /// <summary>
        /// Assigned by the view. Cancel and a successful login invoke it, while OK invokes
        /// CloseWindowOK instead.
        /// </summary>
        public Action CloseWindow { get; set; }

        public Action CloseWindowOK { get; set; }

        public DelegateCommand Button_OK { get; set; }
        public DelegateCommand Button_Cancel { get; set; }

        /// <summary>
        /// Always true, so the OK and Cancel buttons are never disabled by their commands.
        /// </summary>
        public bool Button_OK_CanExecute()
        {
            return true;
        }
        public void Button_OK_Execute()
        {
            // The provider save is attempted only while connected to a compatible server.
            // Otherwise it is skipped without a message, and the remaining steps still run.
            if (_hierarchyProvider.IsConnected && _hierarchyProvider.IsCompatible)
            {
                // RunSync blocks the calling thread until Save finishes. A false result only shows
                // a failure message and does not stop the window from closing.
                var saveResult = AsyncHelpers.RunSync(SettingsProvider.Save);
                if (!saveResult)
                {
                    CommonService.MessageBoxHelper.ShowFailure(_window, Resources.Localization.Settings_ErrorSaving);
                }
            }

            // Compared with Equals, so the check is case-sensitive: "de" and "DE" count as
            // different and show the info message.
            if (!_culture.Equals(_tempClientSettings.Language))
            {
                CommonService.MessageBoxHelper.ShowInfo(_window, Resources.Localization.Settings_LanguageChanged);
            }

            // The name match ignores case, so "Test" and "test" are treated as the same
            // environment. On a change, the new name goes to the configuration and the whole
            // offline branch below is skipped, so removals queued in _removeOfflineItemsAtOK are
            // not sent.
            if (_currentEnvironment == null || !_currentEnvironment.Equals(SelectedServer.Name, StringComparison.OrdinalIgnoreCase))
            {
                _hierarchyProvider.Configuration.EnvironmentName = SelectedServer.Name;
            }
            else
            {
                try
                {
                    // Removals run one at a time and synchronously. The first failure shows a
                    // message and ends the loop: items after it are not attempted, while earlier
                    // removals stay done.
                    if (_removeOfflineItemsAtOK.Count > 0)
                    {
                        foreach (var item in _removeOfflineItemsAtOK)
                        {
                            var erg = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.Settings_RemoveOfflineStatus(item.ID));
                            if (erg.IsFailure)
                            {
                                CommonService.MessageBoxHelper.ShowFailure(_window, Resources.Localization.Settings_ErrorSaving);
                                break;
                            }
                        }
                    }
                    // The stored list is rebuilt only when its count differs from the shown list.
                    // For example, 5 stored and 3 shown gives a new list of the 3 OriginalItem
                    // values plus a RefreshOffline IPC command to the local session. A null stored
                    // list skips this step.
                    if (_tempClientSettings.OfflineItems != null && _tempClientSettings.OfflineItems.Count != OfflineItems.Count)
                    {
                        _tempClientSettings.OfflineItems = OfflineItems.Select(i => i.OriginalItem).ToList();

                        // The helper is disposed right after the single command is sent.
                        using (var ipc = new IPCHelper())
                            ipc.SendCommandSessionLocal(IPCMessageCommands.RefreshOffline, null, "sync");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the offline updates is only logged, and OK continues with
                    // saving the configuration.
                    _log.Error(ex, "While Saving OfflineItems Settings");
                }

            }



            // Runs on both branches, so the window always receives the edited copy before the
            // configuration save. A failed save only shows a message.
            _window.Settings = _tempClientSettings;
            if (!_hierarchyProvider.Configuration.SaveSettings())
            {
                CommonService.MessageBoxHelper.ShowFailure(_window, Resources.Localization.Settings_ErrorSaving);
            }



            // Reached in every case, so the window closes even after failure messages were shown.
            CloseWindowOK();


        }
        
        public bool Button_Cancel_CanExecute()
        {
            return true;
        }
        public void Button_Cancel_Execute()
        {
            // No changes are reverted here. A language that SelectedCulture already wrote to the
            // configuration stays there.
            CloseWindow();
        }

        public bool Button_EditRule_Enabled
        {
            // True only when a row index is selected and the list has rules. Nothing in this class
            // raises a change notification for it.
            get { return SelectedRuleIndex >= 0 && ArchiveRules.Count > 0; }
        }
        public ICommand Button_EditRule
        {
            get
            {
                // A new command instance is built on every read of the property.
                return new DelegateCommand(
                    () =>
                    {
                        // Opens the rule editor modally on a
                        // VisualArchiveSuggestionMatchDefinition built from the selected rule.
                        // Once the dialog closes, the rules are reloaded from Storage whatever the
                        // outcome, which replaces the ArchiveRules collection.
                        if (SelectedRuleIndex >= 0)
                        {
                            AssignmentRuleWindow view = new AssignmentRuleWindow();
                            view.SetWindowOwner();
                            view.vm.MatchDefinition = new VisualArchiveSuggestionMatchDefinition(ArchiveRules[SelectedRuleIndex]);
                            view.ShowDialog();
                            LoadArchiveRules();
                        }
                    });
            }
        }

        /// <summary>
        /// Plain auto-property without notification. Negative values count as no selection for both
        /// the edit command and Button_EditRule_Enabled.
        /// </summary>
        public int SelectedRuleIndex { get; set; }

        public ICommand Button_RemoveSyncItem
        {
            // The command parameter is converted with Convert.ToInt32, so a boxed 2 or the string
            // "2" both select row 2. An index outside the list throws from the indexer.
            get { return new DelegateCommand<object>(index =>
            {
                var item = OfflineItems[Convert.ToInt32(index)];
                if (item != null && item.OriginalItem != null)
                {
                    // The server removal happens immediately, not deferred to OK. The row is
                    // removed from OfflineItems only when the call succeeds; on failure it stays
                    // visible.
                    var erg = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.Settings_RemoveOfflineStatus(item.OriginalItem.ID));
                    if (erg.IsSuccess)
                        OfflineItems.RemoveAt(Convert.ToInt32(index));
                }
            }); }
        }
        public ICommand Button_RemoveSubscriptionItem
        {
            get { return new DelegateCommand<int>(async index =>
            {
                var item = SubscriptionItems[index];

                // Non-admins may remove only items whose AllowRemove is true. Admins skip this
                // check entirely.
                if (!_isAdmin && !item.AllowRemove)
                {
                    CommonService.MessageBoxHelper.ShowInfo(_window, Resources.Localization.Settings_Subscriptions_ErrorRemoveNotAllowed);
                    return;
                }

                // The server is addressed by the ID of the wrapped OriginalLink, not by the row
                // index.
                var result = await _hierarchyProvider.ElementLink_RemoveSubscription(item.OriginalLink.ID);
                if(result.IsSuccess)
                {
                    // The item itself is removed after the await, so changes to the list while the
                    // removal runs do not matter.
                    SubscriptionItems.Remove(item);
                    return;
                }

                // A failed result is logged with its exception, then reported to the user, and the
                // row stays in the list.
                _log.Error(result.Exception, "Error occurred");
                CommonService.MessageBoxHelper.ShowFailure(_window, Resources.Localization.Settings_Subscriptions_ErrorRemove);
            }); }
        }
        #endregion


        public void Dispose()
        {
            // Only the settings provider is released; a null provider is skipped.
            _settingsProvider?.Dispose();
        }
        void LoadArchiveRules()
        {
            // Replaces the whole collection instead of editing it, so the ArchiveRules setter
            // raises the change notification.
            ArchiveRules = new ObservableCollection<ArchiveSuggestionMatchDefinition>(Storage.GetAllRules(_hierarchyProvider));
        }

        /// <summary>
        /// Returns the dictionary (Name => Uri) of available servers.
        /// </summary>
        public Dictionary<string, EnvironmentAddress> AvailableServer
        {
            // Null when the configuration is null. Keys are environment names.
            get { return _hierarchyProvider.Configuration?.EnvironmentAddresses; }
        }

        /// <summary>
        /// Returns or sets the selected server.
        /// </summary>
        public EnvironmentAddress SelectedServer
        {
            get { return _selectedServer; }
            // Sets the field without notification, so bindings are not told about changes made
            // from code.
            set { _selectedServer = value; }
        }

        #region Culture

        public List<CultureVisual> AvailableCultures
        {
            get => _availableCultures;
            set => SetProperty(ref _availableCultures, value);
        }


        public CultureVisual SelectedCulture
        {
            get => _selectedCulture;
            set
            {
                // Acts only when SetProperty reports a real change. A null culture falls back to
                // "de". Either way, the value is written to both the edited settings and the live
                // configuration at once.
                if (SetProperty(ref _selectedCulture, value))
                {
                    if (_selectedCulture == null)
                    {
                        _tempClientSettings.Language = "de";
                        _hierarchyProvider.Configuration.Language = "de";
                        return;
                    }
                    _tempClientSettings.Language = _selectedCulture.Name;
                    _hierarchyProvider.Configuration.Language = _selectedCulture.Name;
                }
            }
        }
        #endregion

        #region Identity


        /// <summary>
        /// Performs the identity login and logout and decides whether the identity buttons are
        /// shown.
        /// </summary>
        private readonly IdentityLoginHelper identityLogin;
        /// <summary>
        /// Guard flags for the login and logout commands. Each blocks a second run while an await
        /// is pending and feeds into its CanExecute.
        /// </summary>
        private bool _loginWindowOpen;
        private bool _logoutWindowOpen;


        public Prism.Commands.DelegateCommand Button_Login
        {
            get
            {
                // The flag is set and Notify raised before the await, so bound controls re-query
                // the command while the login dialog is open. After a successful login, the
                // environment name is published on FileWatcherChanged and the window closes with
                // the flag still set. Any other result clears the flag again.
                return new Prism.Commands.DelegateCommand(async () =>
                {
                    if (_loginWindowOpen)
                        return;

                    _loginWindowOpen = true;
                    Notify(nameof(Button_Login));

                    var (result, loginException) = await identityLogin.Login(true);

                    if (result == IdentityLoginSuccessValues.LoggedIn)
                    {
                        EventAggregatorService.Instance.EventAggregator.GetEvent<FileWatcherChanged>().Publish(_hierarchyProvider.Configuration.EnvironmentName);
                        CloseWindow();
                    }
                    else
                    {
                        _loginWindowOpen = false;
                        Notify(nameof(Button_Login));
                    }




                }, () =>
                {

                    try
                    {
                        // Login is offered only when no login is running and the provider is
                        // either disconnected or has no current user details. An exception while
                        // checking also enables the button.
                        return _loginWindowOpen == false && (_hierarchyProvider.IsConnected == false || _hierarchyProvider.GetCurrentUserDetailsSync() == null);
                    }
                    catch
                    {
                        return true;
                    }
                })
                {

                }.ObservesProperty(() => UserId);
            }
        }



        public Prism.Commands.DelegateCommand Button_Logout
        {
            get
            {

                return new Prism.Commands.DelegateCommand(async () =>
                {
                    if (_logoutWindowOpen) return;
                    _logoutWindowOpen = true;
                    Notify(nameof(Button_Logout));

                    // A failed logout shows a fixed English message box. A successful one sends
                    // Logout over IPC on the client channel prefix and then disconnects the
                    // provider. The guard flag is cleared in both cases.
                    if (!await identityLogin.Logout())
                    {
                        System.Windows.MessageBox.Show("Failure when logging out.");
                    }
                    else
                    {
                        var ipc = new IPCHelper(ChannelNames.ClientChannelPrefix);
                        ipc.SendCommandWithoutCheck(IPCMessageCommands.Logout);
                        _hierarchyProvider.Disconnect();
                    }
                    _logoutWindowOpen = false;
                    Notify(nameof(Button_Logout));
                }, () =>
                {

                    if (_logoutWindowOpen == false)
                    {
                        // Logout is offered only when no logout is running, the provider is
                        // connected with current user details, and identity authentication is in
                        // use.
                        if (_hierarchyProvider?.IsConnected == true && _hierarchyProvider.GetCurrentUserDetailsSync() != null)
                        {
                            return _hierarchyProvider.IsIdentityAuthentication;
                        }
                    }
                    return false;
                }).ObservesProperty(() => UserId);

            }
        }

        #endregion

        #region About

        public DelegateCommand Button_CopyClipboard
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    try
                    {
                        // Reading AboutText first generates the text if it is still null. Any
                        // clipboard exception is logged instead of shown.
                        System.Windows.Forms.Clipboard.SetText(AboutText);
                    }
                    catch (Exception exc)
                    {
                        _log.Error(exc, "Error occurred");
                    }
                });
            }
        }

        public string TokenInfoLabel
        {
            get
            {
                try
                {
                    // Rebuilt on every read. A negative Valid duration marks the token as expired:
                    // for example, -1 hour produces the EXPIRED text with the validity range
                    // instead of a formatted duration.
                    var info = HierarchyProvider.Configuration.ReadTokenInfo();

                    var issuer = info.Issuer ?? "<no issuer>";

                    return info.Valid < TimeSpan.Zero ? ($"Token from {issuer}.{Environment.NewLine}EXPIRED !{Environment.NewLine}" +
                        $"It was valid from {info.ValidFrom} to {info.ValidTo}") : ($"Token from {issuer}.{Environment.NewLine}" +
                        $"Valid {info.Valid.FormatDuration(false, true, false)} from {info.ValidFrom} to {info.ValidTo}");

                }

                catch (Exception ex)
                {
                    // Errors are returned as label text, so the binding never sees an exception.
                    return "Error getting token details: " + ex.Message;
                }

            }
            // The assigned value is ignored; the setter only raises a notification so bindings
            // read the getter again.
            set => Notify();
        }

        /// <summary>
        /// Cache for AboutText. Null means not yet generated, and ResetAboutText sets it back to
        /// null.
        /// </summary>
        private string _aboutText;



        public string AboutText
        {
            get
            {
                // Lazy: a null cache calls GenerateAboutText before the field is returned.
                if (_aboutText == null)
                {
                    GenerateAboutText();
                }
                return _aboutText;
            }
            set
            {
                // Each real change converts the text with ToHtml and LoadHtml, which keeps
                // HtmlAboutDocument in step with the text.
                if (SetProperty(ref _aboutText, value))
                {
                    var plainText = this.ToHtml(_aboutText);
                    this.HtmlAboutDocument = LoadHtml(plainText);
                }
            }
        }

        private RichTextDocument _htmlAboutDocument;

        public RichTextDocument HtmlAboutDocument
        {
            get
            {
                // Same lazy pattern as AboutText, so reading either property first fills both
                // through GenerateAboutText.
                if (_htmlAboutDocument == null)
                {
                    GenerateAboutText();
                }
                return _htmlAboutDocument;
            }
            set => SetProperty(ref _htmlAboutDocument, value);
        }

        public string UserName
        {
            // Empty when not connected. When connected, null if no user details are returned. The
            // setter below only re-notifies.
            get { return _hierarchyProvider?.IsConnected == true ? _hierarchyProvider?.GetCurrentUserDetailsSync()?.DisplayName : ""; }
            set => Notify();
        }

        public int UserId
        {
            get
            {
                // 0 when disconnected or without user details. Notifying this property
                // re-evaluates the login and logout commands.
                if (_hierarchyProvider?.IsConnected == true && _hierarchyProvider.GetCurrentUserDetailsSync() != null)
                    return _hierarchyProvider.GetCurrentUserIdOrAnonymousSync();
                return 0;
            }
            set => Notify();
        }



        public Visibility ShowIdentityButtons
        {
            get
            {
                // The identity buttons are hidden unless identityLogin reports identity as
                // allowed.
                if (!identityLogin.IsIdentityAllowed())
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
            set => Notify();
        }


        /// <summary>
        /// Resets all fields that are generated by <see cref="GenerateAboutText"/>.
        /// </summary>
        public void ResetAboutText()
        {
            // Notifications are raised only for caches that actually held a value. The next
            // binding read then regenerates them lazily.
            if (_aboutText != null)
            {
                _aboutText = null;
                RaisePropertyChanged(nameof(AboutText));
            }
            if (_htmlAboutDocument != null)
            {
                _htmlAboutDocument = null;
                RaisePropertyChanged(nameof(HtmlAboutDocument));
            }
        }

        #region WindowsPath
        /// <summary>
        /// Returns The physical path for the given input path.
        /// </summary>
        /// <param name="path">The input path.</param>
        /// <returns>The long physical path with a lower-case first character, or null.</returns>
        private string GetWindowsPhysicalPath(string path)
        {
            // Converts to the short form and back to the long form, which yields the path as
            // stored on disk, then lowercases the first character ("C:\Dir" becomes "c:\Dir"). The
            // buffer starts at 255 characters.
            StringBuilder sb = new StringBuilder(255);
            GetShortPathName(path, sb, sb.Capacity);
            path = sb.ToString();
            uint size = GetLongPathName(path, sb, sb.Capacity);
            // On success GetLongPathName returns the length without the terminator, which fits
            // below the capacity. A larger value is the required size including the terminator.
            if (size > 0 && size < sb.Capacity)
            {
                sb[0] = char.ToLower(sb[0]);
                return sb.ToString(0, (int)size);
            }
            else if (size > 0)
            {
                // resize the string
                sb = new StringBuilder((int)size);
                // Second call with a buffer of the reported size. The returned length then fits
                // and is used to cut the string.
                size = GetLongPathName(path, sb, sb.Capacity);
                sb[0] = char.ToLower(sb[0]);
                return sb.ToString(0, (int)size);
            }
            // A size of 0 means the lookup failed, for example for a path that does not exist, and
            // null is returned.
            return null;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint GetLongPathName(string ShortPath, StringBuilder sb, int buffer);
        [DllImport("kernel32.dll")]
        static extern uint GetShortPathName(string longpath, StringBuilder sb, int buffer);

        #endregion


        /// <summary>
        /// Turns the About text into HTML. Consecutive non-empty lines form one table with
        /// tab-separated cells, and a blank line closes the table and adds a spacer paragraph. For
        /// example, "Version\t1.2" becomes a row with "Version" and a two-column cell "1.2".
        /// </summary>
        private string ToHtml(string aboutText)
        {
            StringBuilder sb = new();
            bool inTable = false;
            // Null input is read as empty, which yields an empty string.
            using (StringReader strReader = new StringReader(aboutText ?? string.Empty))
            {
                while (true)
                {
                    string line = strReader.ReadLine();
                    // ReadLine returns null only at the end of the text, which ends the loop.
                    if (line == null)
                        break;

                    bool isEmpty = string.IsNullOrEmpty(line);
                    string[] tokens = line.Split('\t');
                    if (isEmpty)
                    {
                        if (inTable)
                        {
                            sb.Append("</table></p>");
                            inTable = false;
                        }
                        sb.AppendLine("<p>&nbsp;</p>");
                    }
                    else
                    {
                        if (!inTable)
                        {
                            sb.Append("<p><table>");
                            inTable = true;
                        }
                        // Colspans make every row span three columns. Three or more tokens give
                        // two cells plus the rest rejoined with tabs. Two tokens give one cell
                        // plus a cell spanning two columns. One token gives a single three-column
                        // cell.
                        if (tokens.Length > 2)
                            sb.AppendLine(tr(td(tokens[0]), td(tokens[1]), td(tokens.Skip(2).JoinNotNullOrEmpty("\t"))));
                        else if (tokens.Length > 1)
                            sb.AppendLine(tr(td(tokens[0]), td(tokens.Skip(1).JoinNotNullOrEmpty("\t"), 2)));
                        else
                            sb.AppendLine(tr(td(tokens.Skip(0).JoinNotNullOrEmpty("\t"), 3)));
                    }
                }
            }
            // Closes a table that is still open when the text does not end in a blank line.
            if (inTable)
            {
                sb.Append("</table></p>");
            }

            return sb.ToString();
        }

        private static string tr(params string[] content)
        {
            // Concatenates the cell strings through JoinNotNullOrEmpty with no separator inside a
            // row element.
            return $"<tr>{content.JoinNotNullOrEmpty(string.Empty)}</tr>";
        }

        private static string td(string text, int colSpan = 1)
        {
            // The colspan attribute is written only for spans other than 1. For example, td("x",
            // 2) gives <td colspan=2>x</td>.
            return $"<td{(colSpan == 1 ? string.Empty : $" colspan={colSpan}")}>{text}</td>";
        }

        static RichTextDocument LoadHtml(string htmlFragment)
        {
            // Wraps the fragment in a full HTML page whose style sets the font, paragraph spacing
            // and full-width tables. The page is written as UTF-8 into a memory stream and rewound
            // so the loader reads it from the start.
            const string css = "<html>\r\n<head>\r\n <style>\r\n  html { font-family: SedgeUI; font-size: 12px; }\r\n  p { margin: 0; padding: 0; margin-bottom: 0.5em; }\r\n  ul { margin: 0; padding: 0; }\r\n  table { width: 100%; }\r\n </style>\r\n</head>\r\n<body>";
            var html = css + htmlFragment + "</body>\r\n</html>";

            //create the encoding instance using the UTF-8 encoding.

            var encoding = Encoding.UTF8;

            //create a memory stream with some find content.

            using var memoryStream = new MemoryStream();
            //create a stream writer using the encoding defined above.

            using var sw = new StreamWriter(memoryStream, encoding);
            //write out the contents

            sw.Write(html);

            //flush any buffered content to the stream

            sw.Flush();

            //Seeks to the beginning of the stream

            memoryStream.Position = 0;

            //load the memory stream into the document

            
            var document = new RichTextDocument();

            try
            {
                // If the HTML cannot be parsed, the warning is logged and a plain-text document
                // holding a notice plus the raw fragment is returned instead.
                document.LoadFromHtml(memoryStream);
            }
            catch (Exception ex)
            {
                _log.Warning(ex, "Error loading htmlFragment {HtmlFragment}.", htmlFragment.FormatValue());
                return LoadPlainText("Error formatting html message - see log for details!\r\nThe original message was:\r\n" + htmlFragment, false);
                
            }

            // Zero border size and spacing are applied to every character of the loaded document.
            CharacterSettings characterSettings = new CharacterSettings
            {
                Border = new RichTextBorder
                {
                    Size = new Extent(0, ExtentUnitType.Inches),
                    Spacing = new Extent(0, ExtentUnitType.Inches),
                }
            };
            string message;
            // The message returned by ApplyCharacterSettings is not inspected.
            document.ApplyCharacterSettings(DocumentSpan.All, characterSettings, out message);

            return document;
        }

        /// <summary>
        /// Loads text as a rich text document from a UTF-8 memory stream. One newline breaks a line
        /// and a blank line separates paragraphs. The whole text is then set in a fixed or
        /// proportional font at 12 points.
        /// </summary>
        private static RichTextDocument LoadPlainText(string plainText, bool useFixedFont)
        {
            //create the encoding instance using the UTF-8 encoding.

            var encoding = Encoding.UTF8;

            //create a memory stream with some find content.

            using var memoryStream = new MemoryStream();
            //create a stream writer using the encoding defined above.

            using var streamWriter = new StreamWriter(memoryStream, encoding);
            //write out the contents

            streamWriter.Write(plainText);

            //flush any buffered content to the stream

            streamWriter.Flush();

            //Seeks to the beginning of the stream

            memoryStream.Position = 0;

            //load the memory stream into the document


            var document = new RichTextDocument();
            PlainTextFormatOptions format = new PlainTextFormatOptions()
            {
                NewLineText = Environment.NewLine,
                ParagraphSeparationText = Environment.NewLine + Environment.NewLine,

            };

            document.LoadFromPlainText(memoryStream, new Infragistics.Documents.RichText.Serialization.PlainTextLoadOptions() { Encoding = encoding, FormatOptions = format });
            CharacterSettings characterSettings = new CharacterSettings
            {
                FontSettings = new FontSettings
                {
                    Ascii = new RichTextFont(useFixedFont ? "Courier New" : "Sedge UI"),
                },
                FontSize = new Extent(12, ExtentUnitType.Point),
            };

            string message;
            document.ApplyCharacterSettings(DocumentSpan.All, characterSettings, out message);
            return document;
        }

        private static string CheckFor45PlusVersion(int releaseKey)
        {
            // Thresholds are checked from highest to lowest and the first match wins. For example,
            // 461808 gives "4.7.2", while 461000 fails the checks down to 461308 and gives "4.7".
            // Anything below 378389 gives the not-detected text. Checking in ascending order would
            // make every key match the lowest threshold.
            if (releaseKey >= 528040)
                return "4.8 or later";
            if (releaseKey >= 461808)
                return "4.7.2";
            if (releaseKey >= 461308)
                return "4.7.1";
            if (releaseKey >= 460798)
                return "4.7";
            if (releaseKey >= 394802)
                return "4.6.2";
            if (releaseKey >= 394254)
                return "4.6.1";
            if (releaseKey >= 393295)
                return "4.6";
            if (releaseKey >= 379893)
                return "4.5.2";
            if (releaseKey >= 378675)
                return "4.5.1";
            if (releaseKey >= 378389)
                return "4.5";
            return "No 4.5 or later version detected";
        }
        #endregion

        public ObservableCollection<ArchiveSuggestionMatchDefinition> ArchiveRules
        {
            get
            {
                return _archiveRules;
            }
            // SetProperty raises a notification only when a different collection instance is
            // assigned.
            set => SetProperty(ref _archiveRules, value);
        }

        #region Layouts & DocumentGrid

        public DelegateCommand<object> LayoutOptionChanged
        {
            get
            {
                if (_layoutOptionChanged == null)
                {
                    // Created once and cached, so bindings always get the same command instance.
                    _layoutOptionChanged = new DelegateCommand<object>(LayoutOptionChanged_Execute);
                }
                return _layoutOptionChanged;
            }
        }
        void LayoutOptionChanged_Execute(object param)
        {
            // The parameter is ignored. Both flags are copied into the shared SettingService
            // settings each time the command fires.
            SettingService.Instance.Settings.DocumentGridUserLayoutSaveFolder = _documentGridUserLayoutSaveFolder;
            SettingService.Instance.Settings.DocumentGridUserLayoutSaveFormat = _documentGridUserLayoutSaveFormat;
        }

        public bool DocumentGridUserLayoutSaveFolder
        {
            get { return _documentGridUserLayoutSaveFolder; }
            set => SetProperty(ref _documentGridUserLayoutSaveFolder, value);
        }

        public bool DocumentGridUserLayoutSaveFormat
        {
            get { return _documentGridUserLayoutSaveFormat; }
            set => SetProperty(ref _documentGridUserLayoutSaveFormat, value);
        }
        #endregion

        public ICommand TestConnection
        {
            // A new command is built on every read. It runs the async test without the caller
            // awaiting it.
            get { return new DelegateCommand(async () => await TestConnection_Execute()); }
        }

        public bool TestConnectionAvailable
        {
            get { return _testConnectionAvailable; }
            set { SetProperty(ref _testConnectionAvailable, value); }
        }


        private async Task TestConnection_Execute()
        {
            // The button is disabled for the whole run and re-enabled after the result message is
            // shown.
            TestConnectionAvailable = false;

            // Test NorneniaWcf
            var sb = new StringBuilder();
            // Stays null, so both WCF test clients are created without a bearer token.
            string bearerToken = null;
            try
            {
                // The WCF probe counts as successful when WhoAmIEx returns any non-null result.
                var whoAmI = await new NorneniaWcf(ConfigurationService.Instance.Configuration, log4net.LogManager.GetLogger(typeof(SettingsViewModel)), $"SVM:{GetHashCode()}", true, bearerToken, null).ChannelCheckWhoAmIExTestConnection(SelectedServer.ServiceUrl).WhoAmIExAsync();
                if (whoAmI != null)
                {
                    sb.AppendLine(Resources.Localization.TestConnection_NorneniaWcf_succeeded);
                }
                else
                {
                    sb.AppendLine(Resources.Localization.TestConnection_NorneniaWcf_failed);
                    _log.Error("Calling NorneniaWcf in TestConnection failed, because whoAmI returned null!");
                }
            }
            catch (Exception e)
            {
                sb.AppendLine(Resources.Localization.TestConnection_NorneniaWcf_failed);
                _log.Error(e, "Testing NorneniaWcf");
            }



            // Test UnifyWcf
            string wcfServer = null;
            string grpcServer = null;
            try
            {
                // Item1 reports success, and Item3 is kept as the WCF server version for the
                // summary below.
                var serviceVersionCheck = await new UnifyWcf(ConfigurationService.Instance.Configuration, log4net.LogManager.GetLogger(typeof(SettingsViewModel)), $"SVM:{GetHashCode()}", true, bearerToken, null).ChannelCheckServiceVersionTestConnection(SelectedServer.ServiceUrl).ServiceVersionCheckExAsync(cyroRel.API.HierarchyProvider.InterfaceVersion);
                if (serviceVersionCheck.Item1)
                {
                    sb.AppendLine(Resources.Localization.TestConnection_UnifyWcf_succeeded);
                    wcfServer = serviceVersionCheck.Item3;
                }
                else
                {
                    sb.AppendLine(Resources.Localization.TestConnection_UnifyWcf_failed);
                    _log.Error(
                        "Calling UnifyWcf in TestConnection failed, because ServiceVersionCheckResult was not true!");
                }
            }
            catch (Exception e)
            {
                sb.AppendLine(Resources.Localization.TestConnection_UnifyWcf_failed);
                _log.Error(e, "Testing UnifyWcf");
            }



            // Test cyroRel.Core
            try
            {
                // Sends a request to CoreUrl with the current Windows credentials. Only status 200
                // counts as success; HttpWebRequest throws WebException for error statuses, which
                // lands in the catch below.
                var request = (HttpWebRequest)WebRequest.Create(SelectedServer.CoreUrl);
                request.PreAuthenticate = true;
                request.UseDefaultCredentials = true;
                // FromAsync turns the Begin/End pair into an awaitable task.
                var response = (HttpWebResponse)await Task<WebResponse>.Factory.FromAsync(request.BeginGetResponse, request.EndGetResponse, null);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    sb.AppendLine(Resources.Localization.TestConnection_Core_succeeded);
                }
                else
                {
                    sb.AppendLine(Resources.Localization.TestConnection_Core_failed);
                    _log.Error("Calling cyroRel.Core in TestConnection failed, because HttpStatusCode was not OK!");
                }
            }
            catch (Exception e)
            {
                sb.AppendLine(Resources.Localization.TestConnection_Core_failed);
                _log.Error(e, "Testing cyroRel.Core");
            }


            // Test cyroRel.API.GrpcService
            try
            {
                var serverUrl = SelectedServer.CoreUrl;
                // gRPC is tried only for an https CoreUrl. Otherwise no gRPC line is added at all,
                // and grpcServer stays null.
                if (!string.IsNullOrEmpty(serverUrl) && string.Equals(new Uri(serverUrl).Scheme, "https", StringComparison.OrdinalIgnoreCase))
                {
                    // The version check is cancelled after 10 seconds, and the resulting exception
                    // is reported as a gRPC failure.
                    var response = await new GrpcApiAnonymousClient(serverUrl).ServiceVersionCheck(cyroRel.API.HierarchyProvider.InterfaceVersion, new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
                    sb.AppendLine(Resources.Localization.TestConnection_gRpc_succeeded);
                    grpcServer = response.ServerVersion;
                }
            }
            catch (Exception e)
            {
                sb.AppendLine(Resources.Localization.TestConnection_gRpc_failed);
                _log.Error(e, "Testing gRPC failed");
            }

            // The summary appears only if at least one version was obtained. Equal versions such
            // as "5.1" and "5.1" give "Server: 5.1", while differing ones are listed separately.
            // If neither was obtained, no summary is added.
            if (wcfServer != null || grpcServer != null)
            {
                sb.AppendLine();
                if (grpcServer == null)
                {
                    sb.AppendLine($"WCF Server WCF: {wcfServer}");
                }
                else if (wcfServer == null)
                {
                    sb.AppendLine($"gRPC Server: {grpcServer}");
                }
                else if (string.Equals(wcfServer, grpcServer))
                {
                    sb.AppendLine($"Server: {grpcServer}");
                }
                else
                {
                    sb.AppendLine("Multiple server versions found!");
                    sb.AppendLine();
                    sb.AppendLine($"  WCF Server: {wcfServer}");
                    sb.AppendLine($"  gRPC Server: {grpcServer}");
                }
            }

            // All four probe results are shown together in one info message.
            CommonService.MessageBoxHelper.ShowInfo(_window, sb.ToString());

            TestConnectionAvailable = true;
        }

        public ICommand ClearUserLayouts
        {
            get
            {
                if (_clearUserLayouts == null)
                {
                    // Created once on first read and reused afterwards.
                    _clearUserLayouts = new DelegateCommand(ClearUserLayouts_Execute);
                }
                return _clearUserLayouts;
            }
        }

        /// <summary>
        /// Wrappers around offline items. OK compares their count with the stored list and rebuilds
        /// that list from each OriginalItem.
        /// </summary>
        public ObservableCollection<OfflineItemVisual> OfflineItems { get; set; }

        /// <summary>
        /// Wrappers around subscriptions. Removal uses each OriginalLink's ID and drops the wrapper
        /// after the server confirms.
        /// </summary>
        public ObservableCollection<SubscriptionItemVisual> SubscriptionItems { get; set; }
    }


}
