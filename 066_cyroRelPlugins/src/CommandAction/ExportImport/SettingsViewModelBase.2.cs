/*
 * Backs an export or import settings window and is completed by a derived view model that supplies
 * Initialize and the action button. The constructor builds the selection visuals, links each
 * dependent checkbox to its parent, and takes a snapshot of the current target from the UI state.
 * OnLoaded runs Initialize on a worker task while the window is disabled and a busy indicator is
 * shown for at least half a second. Errors and warnings pass through the ILogAndShow members,
 * which write to log4net, append to Messages (which can be saved to a .log file) and may show a
 * message box. Helpers turn provider results into readable messages, cache element formats per
 * site and hierarchy, and find format fields by localization id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GTranslate.Services;
using log4net;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.Common.ShellExtensions;
using Prism.Mvvm;
using cyroRel.API;
using cyroRel.API.Document;
using cyroRel.API.FolderTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF;
using cyroRel.Plugins.WPF;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Templates.Abstractions;
using cyroRel.Utils;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    /// <summary>
    /// Binding-notifying base; Messages, visibility flags and progress values are read by the
    /// window, and the derived class fills the selection lists during Initialize.
    /// </summary>
    public abstract class SettingsViewModelBase : BindableBase, ILogAndShow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SettingsViewModelBase));

        /// <summary>
        /// One entry in the message list, with its fields fixed at construction.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{Level} {Message}")]
        public class LogMessage
        {
            public DateTime Time { get; }
            public LogLevel Level { get; }
            public ImageSource Image { get; }
            public string Message { get; }
            public string Caption { get; }
            public string ToolTip { get; }
            /// <summary>
            /// Caption is the text before the first newline, so "Failed\r\nDetails" gives the
            /// caption "Failed" and the full text as tooltip. A newline at index 0 gives a position
            /// of 0, which is not above 0, so the whole message becomes the caption. Image stays
            /// null for any level other than Error or Warning.
            /// </summary>
            public LogMessage(LogLevel level, string message)
            {
                Time = DateTime.Now;
                Message = message ?? string.Empty;
                int newLinePosition = Message.IndexOf(Environment.NewLine, StringComparison.Ordinal);
                Caption = newLinePosition > 0 ? Message.Substring(0, newLinePosition) : Message;
                ToolTip = Message;
                Level = level;
                switch (level)
                {
                    case LogLevel.Error:
                        Image = SystemImages.ErrorImage;
                        break;
                    case LogLevel.Warning:
                        Image = SystemImages.WarningImage;
                        break;
                }
            }
        }

        /// <summary>
        /// Result row of FindLabelInfo; docCommonNames[i] and docDisplayNames[i] belong to
        /// docSettings[i], and the ele arrays line up with eleSettings the same way.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("locId #{localizationId} format {format}")]
        public class AttributeLabelInfo
        {
            public int localizationId;
            public ElementFormat format;
            public DocumentFieldViewSettings[] docSettings;
            public string[] docCommonNames;
            public string[] docDisplayNames;
            public ElementFieldViewSettings[] eleSettings;
            public string[] eleCommonNames;
            public string[] eleDisplayNames;
        }

        protected readonly IHierarchyProvider _provider;
        protected readonly IUIStateService _uiStateInstance;

        public abstract string Button_Action_Text { get; }
        public abstract DelegateCommand Button_Action { get; }
        /// <summary>
        /// A new command is built on each read and holds the Close delegate that was current at
        /// that moment, so a later reassignment of Close is not seen by a command already handed
        /// out.
        /// </summary>
        public DelegateCommand Button_Cancel => new DelegateCommand(Close);

        /// <summary>
        /// Callbacks set by the owner of the window; Close is also invoked on the UI thread when
        /// initialization fails.
        /// </summary>
        public Action CloseOK;
        public Action Close;

        /// <summary>
        /// The parent visual has to exist before its dependent is built, because the dependent
        /// takes it as a constructor argument. The target is captured once here and does not follow
        /// later changes to the selection.
        /// </summary>
        public SettingsViewModelBase(IHierarchyProvider provider, IUIStateService UIStateInstance)
        {
            _provider = provider;
            _uiStateInstance = UIStateInstance;

            _globalSite = new EnabledSelectedListVisual<SettingsItemSelectionVisual>();

            _subFolders = new EnabledSelectedVisual();
            _folderAttributes = new EnabledSelectedVisual(_subFolders);
            // Unchecking SubFolders forces FolderAttributes off, but checking it again does not
            // turn them back on; Formats and FormatsInSubFolders below follow the same rule.
            _subFolders.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ItemSelectionVisual.Checked) && _subFolders.Checked == false)
                    _folderAttributes.Checked = false;
            };

            _formats = new EnabledSelectedVisual();
            _formatsInSubFolders = new EnabledSelectedVisual(_formats);
            _formats.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ItemSelectionVisual.Checked) && _formats.Checked == false)
                    _formatsInSubFolders.Checked = false;
            };

            _folderTemplates = new EnabledSelectedListVisual<FolderTemplateSelectionVisual>();
            _docTemplates = new EnabledSelectedListVisual<FullDocTemplateSelectionVisual>();
            _searchForms = new EnabledSelectedListVisual<SearchFormInfoSelectionVisual>();

            // Select-all is wired here only for folder templates and search forms; the other lists
            // keep their default command.
            _folderTemplates.SelectAll = new DelegateCommand(FolderTemplatesSelectAllExecute);
            _searchForms.SelectAll = new DelegateCommand(SearchFormsSelectAllExecute);

            var factory = new cyroRel.API.FolderTemplates.FolderTemplateFactory(provider);
            _folderTemplateAccess = factory.FolderTemplateAccess;
            _hierarchyElementCreator = factory.HierarchyElementCreator;
            _hierarchyElementRecursiveBuilder = factory.HierarchyElementRecursiveBuilder;

            SelectedTarget = Target.FromSelected(UIStateInstance, provider);

            FolderTemplatesTools = new FolderTemplatesTools(provider);
            // The message tool starts with no window; the owner is supplied later through the
            // Window property.
            Show = new ShowUI(new Show(null));
        }

        /// <summary>
        /// Called from OnLoaded on a thread-pool task; an exception thrown here makes the window
        /// close through Close.
        /// </summary>
        public abstract Task Initialize();

        /// <summary>
        /// The ILogAndShow members are implemented explicitly, so this property is how callers
        /// reach them without a cast.
        /// </summary>
        public ILogAndShow LogAndShow => this;

        public IMessageBoxTool Show { get; }

        public Target SelectedTarget { get; }

        public IFolderTemplatesTools FolderTemplatesTools { get; }

        protected List<FolderTemplate> _allFolderTemplates { get; set; }
        protected List<FolderTemplate> _availableFolderTemplates { get; set; }

        /// <summary>
        /// Shows the settings area when either option row is visible; both setters below raise this
        /// name because it is computed and has no setter of its own.
        /// </summary>
        public Visibility SettingsVisibility => ((Visibility.Visible.Equals(XmlFormatVisibility)) || (Visibility.Visible.Equals(AllowInvalidLocalizationsVisibility))) ? Visibility.Visible : Visibility.Collapsed;

        private Visibility _xmlFormatVisibility = Visibility.Collapsed;
        public Visibility XmlFormatVisibility
        {
            get => _xmlFormatVisibility;
            set { if (SetProperty(ref _xmlFormatVisibility, value)) RaisePropertyChanged(nameof(SettingsVisibility)); }
        }

        private bool? _xmlFormat = null;
        public bool? XmlFormat
        {
            get => _xmlFormat;
            set => SetProperty(ref _xmlFormat, value);
        }

        private Visibility _allowInvalidLocalizationsVisibility = Visibility.Collapsed;
        public Visibility AllowInvalidLocalizationsVisibility
        {
            get => _allowInvalidLocalizationsVisibility;
            set { if (SetProperty(ref _allowInvalidLocalizationsVisibility, value)) RaisePropertyChanged(nameof(SettingsVisibility)); }
        }

        private bool _allowInvalidLocalizations = false;
        public bool AllowInvalidLocalizations
        {
            get => _allowInvalidLocalizations;
            set => SetProperty(ref _allowInvalidLocalizations, value);
        }

        /// <summary>
        /// Computed from Messages; AddMessage and ClearMessage raise it by hand because adding to
        /// the collection does not notify this property.
        /// </summary>
        public Visibility MessagesVisibility => (Messages?.Any() == true) ? Visibility.Visible : Visibility.Collapsed;

        private ObservableCollection<LogMessage> _messages;
        public ObservableCollection<LogMessage> Messages
        {
            get => _messages;
            set => SetProperty(ref _messages, value);
        }

        /// <summary>
        /// A null Messages is replaced on the calling thread, and the setter notifies the binding.
        /// The add itself runs through the dispatcher so the bound collection changes on the UI
        /// thread. isError false is recorded as Warning, since there is no other level.
        /// </summary>
        public void AddMessage(string message, bool isError)
        {
            if (Messages == null)
            {
                Messages = new ObservableCollection<LogMessage>();
            }
            
            DispatcherHelper.InvokeUi(() =>
            {
                Messages.Add(new LogMessage(isError ? LogLevel.Error : LogLevel.Warning, message));
                RaisePropertyChanged(nameof(MessagesVisibility));
            });
        }

        private string _packageFileName;
        public string PackageFileName
        {
            get => _packageFileName;
            // Title is built from this value, so a real change also notifies Title.
            set { if (SetProperty(ref _packageFileName, value)) RaisePropertyChanged(nameof(Title)); }
        }

        /// <summary>
        /// The export format string is chosen when the instance is an ExportSettingsViewModel and
        /// the import format otherwise, and only the file name is shown: "C:\pkg\site.zip" gives
        /// "site.zip".
        /// </summary>
        public string Title => string.Format(this is ExportSettingsViewModel
            ? Localization.ExportImport_Window_ExportTitleFormat
            : Localization.ExportImport_Window_ImportTitleFormat, PathToName(_packageFileName));

        /// <summary>
        /// Falls back to the full path when GetFileName yields an empty name (for example a path
        /// ending in a separator) or throws, so the title always shows something; a null path comes
        /// back as null.
        /// </summary>
        private string PathToName(string path)
        {
            try
            {
                string fileName = System.IO.Path.GetFileName(path);
                return string.IsNullOrEmpty(fileName) ? path : fileName;
            }
            catch (Exception ex)
            {
                _log.Error($"Cannot get filename from path {{path}}", ex);
                return path;
            }
        }

        private bool HaveMessage()
        {
            return Messages?.Any()==true;
        }

        /// <summary>
        /// Enabled only while there is at least one message; a new command is created on each read.
        /// </summary>
        public ICommand SaveMessagesCommand => new DelegateCommand(SaveMessage, HaveMessage);

        /// <summary>
        /// The default file name is the package name without its extension, so "C:\out\site.pkg"
        /// suggests "site.log", or "messages.log" when no package is set. A null dialog result
        /// counts as cancel. FileMode.Create overwrites an existing file.
        /// </summary>
        private void SaveMessage()
        {
            if (!HaveMessage()) return;

            var fileName = string.IsNullOrEmpty(PackageFileName)
                ? "messages"
                : System.IO.Path.GetFileNameWithoutExtension(PackageFileName);

            var saveDialog = new SaveFileDialog
            {
                FileName = fileName + ".log",
                Filter = @"log file|*.log"
            };
            if (!(saveDialog.ShowDialog() ?? false)) return;

            using (var fileStream = File.Open(saveDialog.FileName, FileMode.Create))
            using (var writer = new StreamWriter(fileStream))
            {
                foreach (var message in Messages)
                {
                    // Each line holds the sortable local time, the upper-cased level such as ERROR
                    // or WARNING, and the full message, including any embedded newlines.
                    writer.WriteLine($"{message.Time:s} {message.Level.ToString().ToUpperInvariant()} {message.Message}");
                }
            }
        }

        public ICommand ClearMessagesCommand => new DelegateCommand(ClearMessage, HaveMessage);

        private void ClearMessage()
        {
            // Setting null rather than clearing lets the setter notify the binding, and AddMessage
            // creates a fresh collection on the next message.
            Messages = null;
            RaisePropertyChanged(nameof(MessagesVisibility));
        }

        /// <summary>
        /// Fire-and-forget: the returned task is dropped, so every exception must be handled inside
        /// the lambda, which it is. The controls are disabled before Initialize and re-enabled in
        /// finally whether it succeeds or fails.
        /// </summary>
        public void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    // The deadline is set before initialization starts: if Initialize takes 0.2 s
                    // the code waits about 0.3 s more, and if it takes 2 s it does not wait at
                    // all, so the busy indicator never just flickers.
                    var start = DateTime.Now + TimeSpan.FromSeconds(0.5);
                    DispatcherHelper.InvokeUi(() =>
                    {
                        IsEnabled = false;
                        IsProcessingVisible = IsProcessingIndeterminate = true;
                    });

                    await Initialize().ConfigureAwait(true);

                    var wait = start - DateTime.Now;
                    if (wait > TimeSpan.Zero)
                        await Task.Delay(wait);
                }
                catch (Exception ex)
                {
                    _log.Error($"Error in initialization.", ex);
                    // On failure the window is closed through Close, not CloseOK, so the caller
                    // sees the same exit as on cancel; the finally block still re-enables the
                    // controls.
                    Show.Error("Error initializing window! See logs for details.", null);
                    DispatcherHelper.InvokeUi(Close);
                }
                finally
                {
                    DispatcherHelper.InvokeUi(() =>
                    {
                        IsEnabled = true;
                        IsProcessingVisible = IsProcessingIndeterminate = false;
                        ProcessingText = null;
                    });
                }
            })
            .ConfigureAwait(false);
        }

        /// <summary>
        /// Passes through to the message tool, which was created without a window.
        /// </summary>
        public Window Window
        {
            get { return Show.Window; }
            set { Show.Window = value; }
        }

        /// <summary>
        /// These instances never change; the public setters below throw, so a binding or caller
        /// cannot swap a visual and break the checkbox links set up in the constructor.
        /// </summary>
        private readonly EnabledSelectedVisual _subFolders;
        private readonly EnabledSelectedVisual _folderAttributes;
        private readonly EnabledSelectedVisual _formats;
        private readonly EnabledSelectedVisual _formatsInSubFolders;
        private readonly EnabledSelectedListVisual<SettingsItemSelectionVisual> _globalSite;
        private readonly EnabledSelectedListVisual<FolderTemplateSelectionVisual> _folderTemplates;
        private readonly EnabledSelectedListVisual<FullDocTemplateSelectionVisual> _docTemplates;
        private readonly EnabledSelectedListVisual<SearchFormInfoSelectionVisual> _searchForms;

        /// <summary>
        /// Provided by the FolderTemplateFactory built in the constructor, for use by derived
        /// classes.
        /// </summary>
        protected readonly IFolderTemplateAccess _folderTemplateAccess;
        protected readonly IHierarchyElementCreator _hierarchyElementCreator;
        protected readonly IHierarchyElementRecursiveBuilder _hierarchyElementRecursiveBuilder;

        /// <summary>
        /// The getter exposes the fixed instance, and any write throws InvalidOperationException.
        /// </summary>
        public EnabledSelectedListVisual<SettingsItemSelectionVisual> GlobalSite
        {
            get => _globalSite;
            set => throw new InvalidOperationException();
        }

        public EnabledSelectedVisual SubFolders
        {
            get => _subFolders;
            set => throw new InvalidOperationException();
        }

        public EnabledSelectedVisual FolderAttributes
        {
            get => _folderAttributes;
            set => throw new InvalidOperationException();
        }

        public EnabledSelectedVisual Formats
        {
            get => _formats;
            set => throw new InvalidOperationException();
        }

        public EnabledSelectedVisual FormatsInSubFolders
        {
            get => _formatsInSubFolders;
            set => throw new InvalidOperationException();
        }

        public EnabledSelectedListVisual<FolderTemplateSelectionVisual> FolderTemplates
        {
            get => _folderTemplates;
            set => throw new InvalidOperationException();
        }

        public EnabledSelectedListVisual<FullDocTemplateSelectionVisual> DocTemplates
        {
            get => _docTemplates;
            set => throw new InvalidOperationException();
        }

        public EnabledSelectedListVisual<SearchFormInfoSelectionVisual> SearchForms
        {
            get => _searchForms;
            set => throw new InvalidOperationException();
        }

        /// <summary>
        /// Keeps only the selected items for which the predicate returns true and drops the rest;
        /// with a null predicate the comparison is null == true, so no item is kept. Filtering runs
        /// on the calling thread and only the assignment is dispatched.
        /// </summary>
        protected void RemoveSelectedSearchForm(Func<SearchFormInfoSelectionVisual, bool> wherePredicate)
        {
            var newSelection = SearchForms.Selected.Where(i => i is SearchFormInfoSelectionVisual && wherePredicate?.Invoke((SearchFormInfoSelectionVisual)i) == true).ToObservableOrDefault();
            DispatcherHelper.InvokeUi(() => SearchForms.Selected = newSelection);
        }

        private bool _isEnabled;

        /// <summary>
        /// OnLoaded sets this to false while Initialize runs and back to true afterwards.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        private string _processingText;
        public string ProcessingText
        {
            get => _processingText;
            set => SetProperty(ref _processingText, value);
        }

        private bool _isProcessionVisible = false;
        public bool IsProcessingVisible
        {
            get => _isProcessionVisible;
            set => SetProperty(ref _isProcessionVisible, value);
        }

        /// <summary>
        /// Returns the value read on the calling thread before the change is dispatched, so a
        /// caller can restore the earlier state later.
        /// </summary>
        public bool SetProcessingVisibleUI(bool isProcessingVisible = true)
        {
            bool oldVisible = IsProcessingVisible;
            DispatcherHelper.InvokeUi(() => IsProcessingVisible = isProcessingVisible);
            return oldVisible;
        }

        private bool _isProcessingIndeterminate = false;
        public bool IsProcessingIndeterminate
        {
            get => _isProcessingIndeterminate;
            set => SetProperty(ref _isProcessingIndeterminate, value);
        }

        /// <summary>
        /// A real change also notifies ProgressPercentage, which is derived from this value.
        /// </summary>
        private int _progressBarValue = 0;
        public int ProgressBarValue
        {
            get => _progressBarValue;
            set { if (SetProperty(ref _progressBarValue, value)) RaisePropertyChanged(nameof(ProgressPercentage)); }
        }

        public double ProgressPercentage
        {
            // Scales the value to a fraction, so 45 becomes 0.45.
            get => _progressBarValue / 100.0;
        }

        /// <summary>
        /// Only templates whose Exists is None are selected; if none qualify, the current selection
        /// stays as it is.
        /// </summary>
        private void FolderTemplatesSelectAllExecute()
        {
            var available = FolderTemplates.AvailableVisuals.Where(a => a.Exists==FolderTemplateExistsReasons.None).Select(a => a.Template.Name).Distinct();
            if (available?.Any() == true)
            {
                // Distinct compares names exactly, while this lookup ignores case, so each
                // distinct name maps to the first available visual whose name matches it
                // case-insensitively.
                var all = available.Select(name => FolderTemplates.AvailableVisuals.First(a => string.Equals(a.Template.Name, name, StringComparison.InvariantCultureIgnoreCase)));
                FolderTemplates.Selected = all.Cast<ItemSelectionVisual>().ToObservableOrDefault();
            }
        }

        /// <summary>
        /// Skips forms that already exist or have no path. Unlike the folder-template variant, this
        /// sets SelectedVisuals, and it also leaves the selection alone when nothing qualifies.
        /// </summary>
        private void SearchFormsSelectAllExecute()
        {
            var available = SearchForms.AvailableVisuals.Where(a => !a.Exists).Where(a => !a.NoPath).Select(a => a.Name).Distinct();
            if (available?.Any() == true)
            {
                var all = available.Select(name => SearchForms.AvailableVisuals.First(a => string.Equals(a.Name, name, StringComparison.InvariantCultureIgnoreCase)));
                SearchForms.SelectedVisuals = all;
            }
        }

        /// <summary>
        /// Searches Formats first and then AdditionalFormats, and results come back in that order.
        /// </summary>
        protected static AttributeLabelInfo[] FindLabelInfo(PackageContents package, int localizationId)
        {
            return FindLabelInfo(package.Formats.Concat(package.AdditionalFormats), localizationId);
        }

        /// <summary>
        /// Yields one entry per format that has at least one document or element field with the
        /// given LocID; a format with two matching document fields and no element fields gives
        /// docSettings of length 2 and empty element arrays. Formats with no match are left out, so
        /// an unknown id gives an empty array.
        /// </summary>
        protected static AttributeLabelInfo[] FindLabelInfo(IEnumerable<ElementFormat> formats, int localizationId)
        {
            return formats
                .Select(format => (format,
                    docSettings: format.DocumentFieldViewSettings
                            .Where(a => a.LocID == localizationId).ToArray(),
                    eleSettings: format.ElementFieldViewSettings
                            .Where(a => a.LocID == localizationId).ToArray()))
                .Where(s => s.docSettings.Any() || s.eleSettings.Any())
                .Select(s => new AttributeLabelInfo
                {
                    localizationId = localizationId,
                    format = s.format,
                    docSettings = s.docSettings,
                    docCommonNames = s.docSettings.Select(a => a.CommonName).ToArray(),
                    docDisplayNames = s.docSettings.Select(a => a.Caption).ToArray(),

                    eleSettings = s.eleSettings,
                    eleCommonNames = s.eleSettings.Select(a => a.CommonName).ToArray(),
                    eleDisplayNames = s.eleSettings.Select(a => a.Caption).ToArray(),
                }).ToArray();
        }

        /// <summary>
        /// Per-instance cache keyed by site id and hierarchy id, filled by
        /// ListExistingElementFormats.
        /// </summary>
        private readonly FormatCache _formatCache = new FormatCache();

        /// <summary>
        /// Missing ids default to the selected element's SiteId (or 0 when nothing is selected) and
        /// the selected item's HierarchyID. A cache hit skips the provider entirely.
        /// </summary>
        protected async Task<List<ElementFormatInfo>> ListExistingElementFormats(string caption,
            bool breakOnError = false, int? siteId = null, int? hierarchyId = null)
        {
            if (siteId == null)
                siteId = _uiStateInstance.SelectedHierarchyElement?.SiteId ?? 0;
            if (hierarchyId == null)
                hierarchyId = _uiStateInstance.SelectedHierarchyElementItemURI.HierarchyID;

            if (_formatCache.TryGetValue(siteId.Value, hierarchyId.Value, out var format)) return format;

            var existingFormats = new List<ElementFormatInfo>();
            // Makes one provider call per ElementType value except Unspecified, and the formats of
            // all types are merged into one list.
            foreach (ElementType eType in Enum.GetValues(typeof(ElementType)))
            {
                if (eType == ElementType.Unspecified) continue;

                var formatsResult = await _provider.ElementFormat_ListMultipleAsync(eType, siteId.Value, hierarchyId.Value);
                if (formatsResult.OperationResult == HierarchyProviderOperationResult.Success)
                {
                    existingFormats.AddRange(formatsResult.Result);
                }
                else
                {
                    _log.Error($"Cannot list element formats for ElementType {eType}, Site {siteId} and Hierarchy {hierarchyId}", formatsResult.Exception);
                    Show.Error($"Cannot list element formats for ElementType {eType}, Site {siteId} and Hierarchy {hierarchyId}", caption);

                    if (breakOnError)
                        return null;
                }
            }

            _formatCache[siteId.Value, hierarchyId.Value] = existingFormats;
            return existingFormats;
        }

        /// <summary>
        /// Both overloads return null for null input and wrap the items lazily, one visual per
        /// setting.
        /// </summary>
        protected IEnumerable<SettingsItemSelectionVisual> FormatSetting(IEnumerable<Nornenia.Unify.Common.Setting> settings)
        {
            return settings?.Select(a => new SettingsItemSelectionVisual(a));
        }

        protected IEnumerable<SettingsItemSelectionVisual> FormatSetting(IEnumerable<KeyValuePair<SettingsName, string>> kvps)
        {
            return kvps?.Select(a => new SettingsItemSelectionVisual(a));
        }

        protected IEnumerable<FullDocTemplateSelectionVisual> FormatDocTemplates(IEnumerable<FullDocTemplate> fullDocTemplates)
        {
            // Orders by the lower-cased metadata name, so "beta" and "Alpha" come out as Alpha,
            // beta.
            return fullDocTemplates?.OrderBy(dt => dt.Metadata.Name.ToLowerInvariant()).Select(FullDocTemplateSelectionVisual.Create);
        }

        protected IEnumerable<SearchFormInfoSelectionVisual> FormatSearchForms(IEnumerable<FullSearchForm> forms, List<SearchFormInfo> availableSearchForms)
        {
            // For each form, passes to Create whether availableSearchForms holds an entry whose
            // Header equals that form's Header.
            return forms?.Select(sf => SearchFormInfoSelectionVisual.Create(sf, availableSearchForms.Any(a => a.Header == sf.SearchForm.Header)));
        }

        /// <summary>
        /// Returns null without calling the provider when the uri is empty. A failed lookup or an
        /// empty path also gives null and passes the result's exception, possibly null, to the
        /// callback.
        /// </summary>
        protected async Task<string> GetWebDavPath(string itemUri, Action<Exception> error = null)
        {
            if (string.IsNullOrEmpty(itemUri))
                return null;

            var webDav = await _provider.GetWebDavFromUri(itemUri);
            if (webDav.OperationResult != cyroRel.API.HierarchyProviderOperationResult.Success
                || string.IsNullOrEmpty(webDav.Result))
            {
                error?.Invoke(webDav.Exception);
                return null;
            }

            return webDav.Result;
        }

        protected async Task<HierarchyProviderResult<Setting>> GetSiteSetting(SettingsName settingsName, int hierarchyId, int siteId, ItemURI itemUri)
        {
            return await _provider.Setting_GetAsync(settingsName, hierarchyId, siteId, 0, itemUri);
        }

        /// <summary>
        /// Returns null on success. Otherwise action supplies the phrase that finishes the
        /// sentence: "export the folder" gives "Unable to export the folder." followed by the
        /// details, or "You are not allowed to export the folder" for AccessDenied. action is
        /// invoked only when a message is built.
        /// </summary>
        protected string CheckAndFormatErrorMessage<T>(HierarchyProviderResult<T> result, Func<string> action)
        {
            if (result?.OperationResult == HierarchyProviderOperationResult.Success)
                return null;

            string exceptionMessage = null;
            cyroRelStatus? errorCode = null;
            // An cyroRel exception and a typed fault carry an error code; a plain fault and any
            // other exception give only a message.
            switch (result.Exception)
            {
                case cyroRelException cyroRelException:
                    errorCode = cyroRelException.ErrorCode;
                    exceptionMessage = cyroRelException.ErrorMessage;
                    break;

                case System.ServiceModel.FaultException<cyroRelFault> faultException:
                    errorCode = faultException.Detail?.ErrorCode;
                    exceptionMessage = faultException.Detail?.ErrorMessage;
                    break;

                case System.ServiceModel.FaultException faultException:
                    exceptionMessage = faultException.Message;
                    break;

                default:
                    exceptionMessage = result.Exception?.Message;
                    break;
            }

            string message;
            // AccessDenied gets its own wording, any other error code prints code and message, and
            // without a code the exception text is used, or a pointer to the logs when there is
            // none.
            switch (errorCode)
            {
                case cyroRelStatus.AccessDenied:
                    message = $"You are not allowed to {action?.Invoke()}";
                    break;
                // Matches every remaining non-null code, because AccessDenied was caught by the
                // case above.
                case var _ when errorCode != null:
                    message = $"Unable to {action?.Invoke()}.{Environment.NewLine}{Environment.NewLine}ErrorCode: {errorCode}.{Environment.NewLine}ErrorMessage: {exceptionMessage}";
                    break;
                default:
                    if (!string.IsNullOrEmpty(exceptionMessage))
                    {
                        message = $"Unable to {action?.Invoke()}.{Environment.NewLine}Message: {exceptionMessage}";
                    }
                    else
                    {
                        message = $"Unable to {action?.Invoke()}.{Environment.NewLine}See logs for more details.";
                    }
                    break;
            }

            return message;
        }

        /// <summary>
        /// Returns null and shows nothing on success; on failure the message is added to the list
        /// as an error before the box is shown.
        /// </summary>
        protected string CheckAndShowErrorMessage<T>(HierarchyProviderResult<T> result, string caption, Func<string> action)
        {
            var message = CheckAndFormatErrorMessage<T>(result, action);
            if (message == null) return null;

            AddMessage(message, true);
            Show.Error(message, caption);
            return message;
        }

        protected string CheckAndQueryErrorMessage<T>(HierarchyProviderResult<T> result, string caption, Func<string> action, out bool @continue)
        {
            @continue = true;
            var message = CheckAndFormatErrorMessage<T>(result, action);
            if (message == null) return null;

            AddMessage(message, true);
            if (Show.QuestionYesNo(message + Environment.NewLine + Environment.NewLine + "Do you want to continue?", caption) != MessageBoxResult.Yes)
                @continue = false;

            return message;
        }

        (MessageBoxResult, string) ILogAndShow.ErrorYesNoCancel(Func<string> message, string caption, Exception exception, bool showMessageBox)
        {
            // The message factory is invoked once, and the same string is logged, added to the
            // list as an error and returned. The Yes/No/Cancel box is shown only when
            // showMessageBox is set; otherwise None comes back.
            var messageString = message?.Invoke();
            if (exception != null) _log.Error(messageString, exception);
            else _log.Error(messageString);

            AddMessage(messageString, true);

            if (showMessageBox)
                return (Show.ErrorYesNoCancel(messageString, caption), messageString);

            return (MessageBoxResult.None, messageString);
        }

        string ILogAndShow.Error(Func<string> message, string caption, Exception exception)
        {
            // Logs at error level, with the exception when one is given, adds the text to the list
            // and always shows an error box.
            var messageString = message?.Invoke();
            if (exception != null) _log.Error(messageString, exception);
            else _log.Error(messageString);

            AddMessage(messageString, true);
            Show.Error(messageString, caption);

            return messageString;
        }

        string ILogAndShow.Warn(Func<string> message, string caption, Exception exception)
        {
            // Same flow as Error, but at warning level, and the entry is added with isError false.
            var messageString = message?.Invoke();
            if (exception != null) _log.Warn(messageString, exception);
            else _log.Warn(messageString);

            AddMessage(messageString, false);
            Show.Warn(messageString, caption);

            return messageString;
        }

        (MessageBoxResult, string) ILogAndShow.WarnYesNoCancel(Func<string> message, string caption, Exception exception, bool showMessageBox)
        {
            // Same flow as ErrorYesNoCancel, but at warning level; None is returned when no box is
            // shown.
            var messageString = message?.Invoke();
            if (exception != null) _log.Warn(messageString, exception);
            else _log.Warn(messageString);

            AddMessage(messageString, false);

            if (showMessageBox)
                return ((Show.WarnYesNoCancel(messageString, caption)), messageString);

            return (MessageBoxResult.None, messageString);
        }
    }
}
