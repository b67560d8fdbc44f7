/*
 * Base view model for a settings dialog that lets a user pick site settings, subfolders, folder
 * attributes, element formats, folder templates, document templates and search forms, with the
 * concrete action supplied by a subclass. When the window loads, OnLoaded runs the subclass's
 * Initialize on a background task while the window is disabled and a busy indicator shows.
 * Subclasses then use the shared helpers: folder templates filtered by site, element formats
 * cached per site and hierarchy, WebDAV path and site-setting lookups, and converters that wrap
 * data in selection visuals. Error helpers log through log4net, append to the Messages list and
 * show message boxes on the UI thread via DispatcherHelper. The user can save the collected
 * messages to a .log file or clear them.
 */
#region
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Utils;
using log4net;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Prism.Mvvm;
using AttributeCache = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Nornenia.Unify.Common.ElementFormatInfo>>;
#endregion

namespace cyroRel.Plugins.CommandAction.ExportImport;

public abstract class SettingsViewModelBase : BindableBase
{
    /// <summary>
    /// One log4net logger, named after this base class, is shared by every subclass, so subclass
    /// messages appear under the base class name.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(SettingsViewModelBase).FullName);

    protected readonly IHierarchyProvider _provider;
    protected readonly IUIStateService _uiStateInstance;
    public Action CloseOK;
    public Action Close;

    /// <summary>
    /// These selection visuals are created once in the constructor and exposed through
    /// read-only-in-practice properties whose setters throw.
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
    /// Both option rows start hidden; a subclass shows one by setting its visibility, and
    /// SettingsVisibility then shows the shared settings area.
    /// </summary>
    private Visibility _xmlFormatVisibility = Visibility.Collapsed;
    private Visibility _allowInvalidLocalizationsVisibility = Visibility.Collapsed;
    private bool? _xmlFormat;
    private bool _allowInvalidLocalizations;

    protected readonly IUriInfos _uriInfos;
    protected readonly IFolderTemplateAccess _folderTemplateAccess;
    protected readonly IFolderTemplateLoader _folderTemplateLoader;
    protected readonly IFolderTemplateBuilder _folderTemplateBuilder;
    protected readonly IFolderTemplateUtils _folderTemplateUtils;
    
    /// <summary>
    /// Holds element format lists keyed by site id and hierarchy id, filled by
    /// ListExistingElementFormats.
    /// </summary>
    private readonly FormatCache _formatCache = new();

    /// <summary>
    /// Stays null until the first AddMessage and goes back to null when messages are cleared.
    /// </summary>
    private ObservableCollection<LogMessage> _messages;

    /// <summary>
    /// Caption and command of the dialog's main action button, supplied by the concrete dialog.
    /// </summary>
    public abstract string Button_Action_Text { get; }
    public abstract DelegateCommand Button_Action { get; }

    /// <summary>
    /// Called by OnLoaded on a thread-pool task, so implementations must marshal UI work
    /// themselves; an exception thrown here closes the window.
    /// </summary>
    public abstract Task Initialize();

    #region UI

    public SettingsViewModelBase(IHierarchyProvider provider, IUIStateService UIStateInstance)
    {
        _provider = provider;
        _uiStateInstance = UIStateInstance;
        _globalSite = new EnabledSelectedListVisual<SettingsItemSelectionVisual>();
        _subFolders = new EnabledSelectedVisual();
        // _folderAttributes receives _subFolders and _formatsInSubFolders receives _formats, so
        // each of those parents must be constructed before its dependent.
        _folderAttributes = new EnabledSelectedVisual(_subFolders);
        _formats = new EnabledSelectedVisual();
        _formatsInSubFolders = new EnabledSelectedVisual(_formats);
        _folderTemplates = new EnabledSelectedListVisual<FolderTemplateSelectionVisual>();
        _docTemplates = new EnabledSelectedListVisual<FullDocTemplateSelectionVisual>();
        _searchForms = new EnabledSelectedListVisual<SearchFormInfoSelectionVisual>();

        // Only folder templates and search forms get a select-all command here; the other lists
        // keep whatever their own SelectAll is.
        _folderTemplates.SelectAll = new DelegateCommand(FolderTemplatesSelectAllExecute);
        _searchForms.SelectAll = new DelegateCommand(SearchFormsSelectAllExecute);

        _uriInfos = new UriInfos(_uiStateInstance, _provider);
        // One factory instance supplies all four folder template services, so they share the same
        // provider.
        var factory = new FolderTemplateFactory(provider);
        _folderTemplateAccess = factory.FolderTemplateAccess;
        _folderTemplateLoader = factory.FolderTemplateLoader;
        _folderTemplateBuilder = factory.FolderTemplateBuilder;
        _folderTemplateUtils = factory.FolderTemplateUtils;
    }

    /// <summary>
    /// A new command wrapping Close is created on every read, so it picks up the Close delegate
    /// assigned at that moment.
    /// </summary>
    public DelegateCommand Button_Cancel => new(Close);

    #region Errors, warnings, messages

    /// <summary>
    /// Visible when either option row is visible, so both visibility setters raise a change for
    /// this derived property.
    /// </summary>
    public Visibility SettingsVisibility => Visibility.Visible.Equals(XmlFormatVisibility) || Visibility.Visible.Equals(AllowInvalidLocalizationsVisibility) ? Visibility.Visible : Visibility.Collapsed;

    public Visibility XmlFormatVisibility
    {
        get => _xmlFormatVisibility;
        set
        {
            if (SetProperty(ref _xmlFormatVisibility, value))
            {
                RaisePropertyChanged(nameof(SettingsVisibility));
            }
        }
    }
    public bool? XmlFormat { get => _xmlFormat; set => SetProperty(ref _xmlFormat, value); }

    public Visibility AllowInvalidLocalizationsVisibility
    {
        get => _allowInvalidLocalizationsVisibility;
        set
        {
            if (SetProperty(ref _allowInvalidLocalizationsVisibility, value))
            {
                RaisePropertyChanged(nameof(SettingsVisibility));
            }
        }
    }
    public bool AllowInvalidLocalizations { get => _allowInvalidLocalizations; set => SetProperty(ref _allowInvalidLocalizations, value); }

    [DebuggerDisplay("{Level} {Message}")]
    public class LogMessage
    {
        public DateTime Time { get; }
        public LogLevel Level { get; }
        public System.Windows.Media.ImageSource Image { get; }
        public string Message { get; }
        public string Caption { get; }
        public string ToolTip { get; }

        /// <summary>
        /// Caption is the text before the first newline, so "Failed\r\nStack" gives the caption
        /// "Failed"; a message starting with a newline (index 0) or without one keeps the whole
        /// text as caption.
        /// </summary>
        public LogMessage(LogLevel level, string message)
        {
            Time = DateTime.Now;
            Message = message ?? string.Empty;
            var index = Message.IndexOf(Environment.NewLine);
            Caption = index > 0 ? Message.Substring(0, index) : Message;
            ToolTip = Message;
            Level = level;
            // Only Warning and Error get an icon; any other level leaves Image null.
            switch (level)
            {
                case LogLevel.Warning:
                    Image = SystemImages.WarningImage;
                    break;
                case LogLevel.Error:
                    Image = SystemImages.ErrorImage;
                    break;
            }
        }
    }

    /// <summary>
    /// Not backed by a field, so every change to Messages must be followed by a manual change
    /// notification, as AddMessage and ClearMessage do.
    /// </summary>
    public Visibility MessagesVisibility => Messages?.Any() == true ? Visibility.Visible : Visibility.Collapsed;
    public ObservableCollection<LogMessage> Messages { get => _messages; set => SetProperty(ref _messages, value); }
    public void AddMessage(string message, bool isError)
    {
        // The collection is created on the calling thread, while adding to it happens on the UI
        // thread.
        Messages ??= new();
        DispatcherHelper.InvokeUi(() =>
        {
            // isError chooses between the only two levels used here, Error and Warning; adding an
            // item does not change the Messages property itself, so MessagesVisibility is raised
            // explicitly.
            Messages.Add(new(isError ? LogLevel.Error : LogLevel.Warning, message));
            RaisePropertyChanged(nameof(MessagesVisibility));
        });
    }

    public string PackageFileName { get; set; }
    
    private bool HaveMessage() => Messages != null && Messages.Any();
    /// <summary>
    /// HaveMessage serves as the command's can-execute check and is checked again inside
    /// SaveMessage.
    /// </summary>
    public ICommand SaveMessagesCommand => new DelegateCommand(SaveMessage, HaveMessage);
    private void SaveMessage()
    {
        if (!HaveMessage())
        {
            return;
        }
        // The log name follows the package file, so "site.pkg" proposes "site.log"; without a
        // package name "messages.log" is proposed.
        var defaultName = string.IsNullOrEmpty(PackageFileName) ? "messages" : Path.GetFileNameWithoutExtension(PackageFileName);
        var saveDialog = new SaveFileDialog
        {
            FileName = defaultName + ".log",
            Filter = "log file|*.log"
        };
        if (saveDialog.ShowDialog() != true)
        {
            return;
        }
        // FileMode.Create replaces an existing file of the same name rather than appending.
        using var logFile = File.Open(saveDialog.FileName, FileMode.Create);
        using var sw = new StreamWriter(logFile);
        foreach (var message in Messages)
        {
            // Each line holds the sortable "s" timestamp, the level in upper case and the full
            // message, including any embedded newlines.
            sw.WriteLine($"{message.Time:s} {message.Level.ToString().ToUpperInvariant()} {message.Message}");
        }
    }

    public ICommand ClearMessagesCommand => new DelegateCommand(ClearMessage, HaveMessage);
    private void ClearMessage()
    {
        // Setting null rather than clearing makes HaveMessage false, which disables both message
        // commands, and collapses the message area.
        Messages = null;
        RaisePropertyChanged(nameof(MessagesVisibility));
    }

    #endregion

    public void OnLoaded(object sender, RoutedEventArgs e)
    {
        Task.Run(async () =>
        {
            try
            {
                // The deadline is fixed before Initialize runs so the busy indicator stays up at
                // least half a second: if Initialize takes 0.2 s, the task waits another 0.3 s; if
                // it takes 0.8 s, wait is negative and no delay follows.
                var start = DateTime.Now + TimeSpan.FromSeconds(0.5);
                DispatcherHelper.InvokeUi(() =>
                {
                    // Disabling and showing the indeterminate indicator are dispatched to the UI
                    // thread because this body runs on a thread-pool task.
                    IsEnabled = false;
                    IsProcessingVisible = IsProcessingIndeterminate = true;
                });
                await Initialize().ConfigureAwait(true);
                var wait = start - DateTime.Now;
                if (wait > TimeSpan.Zero)
                {
                    await Task.Delay(wait);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error in initialization.", ex);
                ShowError("Error initializing window! See logs for details.", "Error");
                // After a failed initialization the window closes through Close, not CloseOK, and
                // the error box has already been shown.
                DispatcherHelper.InvokeUi(Close);
            }
            finally
            {
                // Runs after both success and failure, re-enabling the window and clearing the
                // busy indicator and its text.
                DispatcherHelper.InvokeUi(() =>
                {
                    IsEnabled = true;
                    IsProcessingVisible = IsProcessingIndeterminate = false;
                    ProcessingText = null;
                });
            }
        }).ConfigureAwait(false);
    }

    public Window Window { get; set; }

    /// <summary>
    /// These visuals are fixed for the view model's lifetime: bindings may read them, but any
    /// assignment throws InvalidOperationException.
    /// </summary>
    public EnabledSelectedListVisual<SettingsItemSelectionVisual> GlobalSite { get => _globalSite; set => throw new InvalidOperationException(); }
    public EnabledSelectedVisual SubFolders { get => _subFolders; set => throw new InvalidOperationException(); }
    public EnabledSelectedVisual FolderAttributes { get => _folderAttributes; set => throw new InvalidOperationException(); }
    public EnabledSelectedVisual Formats { get => _formats; set => throw new InvalidOperationException(); }
    public EnabledSelectedVisual FormatsInSubFolders { get => _formatsInSubFolders; set => throw new InvalidOperationException(); }
    public EnabledSelectedListVisual<FolderTemplateSelectionVisual> FolderTemplates { get => _folderTemplates; set => throw new InvalidOperationException(); }
    public EnabledSelectedListVisual<FullDocTemplateSelectionVisual> DocTemplates { get => _docTemplates; set => throw new InvalidOperationException(); }
    public EnabledSelectedListVisual<SearchFormInfoSelectionVisual> SearchForms { get => _searchForms; set => throw new InvalidOperationException(); }

    /// <summary>
    /// Keeps only the selected search forms for which the predicate returns true; a null predicate
    /// leaves the selection empty or default, per ToObservableOrDefault.
    /// </summary>
    protected void RemoveSelectedSearchForm(Func<SearchFormInfoSelectionVisual, bool> wherePredicate)
    {
        var newSelection = SearchForms.Selected.Where(i => i is SearchFormInfoSelectionVisual s && wherePredicate != null && wherePredicate(s)).ToObservableOrDefault();
        // The filtered set is built on the calling thread and assigned to Selected on the UI
        // thread.
        DispatcherHelper.InvokeUi(() => SearchForms.Selected = newSelection);
    }

    private bool _isEnabled;

    public bool IsEnabled
    {
        get => _isEnabled;
        set => SetProperty(ref _isEnabled, value, nameof(IsEnabled));
    }

    private string _processingText;
    public string ProcessingText
    {
        get => _processingText;
        set => SetProperty(ref _processingText, value, nameof(ProcessingText));
    }

    private bool _isProcessionVisible;
    public bool IsProcessingVisible
    {
        get => _isProcessionVisible;
        set => SetProperty(ref _isProcessionVisible, value, nameof(IsProcessingVisible));
    }
    /// <summary>
    /// Returns the value read on the calling thread before the change is dispatched, so a caller
    /// can restore the earlier state afterwards.
    /// </summary>
    public bool SetProcessingVisibleUI(bool isProcessingVisible = true)
    {
        var wasVisible = IsProcessingVisible;
        DispatcherHelper.InvokeUi(() => IsProcessingVisible = isProcessingVisible);
        return wasVisible;
    }

    private bool _isProcessingIndeterminate;
    public bool IsProcessingIndeterminate
    {
        get => _isProcessingIndeterminate;
        set => SetProperty(ref _isProcessingIndeterminate, value, nameof(IsProcessingIndeterminate));
    }

    private int _progressBarValue;
    public int ProgressBarValue
    {
        get => _progressBarValue;
        set
        {
            if (SetProperty(ref _progressBarValue, value))
            {
                RaisePropertyChanged(nameof(ProgressPercentage));
            }
        }
    }
    /// <summary>
    /// ProgressBarValue is on a 0 to 100 scale and this maps it to a fraction, so 45 gives 0.45;
    /// the ProgressBarValue setter raises the change for this property.
    /// </summary>
    public double ProgressPercentage => _progressBarValue / 100.0;

    #endregion
    #region Export/Import Shared

    /// <summary>
    /// Returns the full template list together with the templates whose folder belongs to siteId;
    /// with no site the second item is an empty array, not null.
    /// </summary>
    protected async Task<(List<FolderTemplate>, FolderTemplate[])> LoadAvailableFolderTemplates(int? siteId)
    {
        var allTemplates = await _folderTemplateLoader.GetTemplates(_uriInfos);
        if (siteId.HasValue)
        {
            return (allTemplates, allTemplates.Where(a => a.Folder.SiteId == siteId).ToArray());
        }
        return (allTemplates, Array.Empty<FolderTemplate>());
    }

    private void FolderTemplatesSelectAllExecute()
    {
        // Only templates not already present are candidates; when every available template exists,
        // the current selection is left unchanged.
        var notExistingTemplateNames = FolderTemplates.AvailableVisuals.Where(a => !a.Exists).Select(a => a.Template.Name).Distinct();
        if (notExistingTemplateNames?.Any() == true)
        {
            // For each distinct name the first available visual whose name matches ignoring case
            // is chosen, so each name contributes one selected visual.
            var templates = notExistingTemplateNames.Select(name =>
                FolderTemplates.AvailableVisuals.First(a =>
                    string.Equals(a.Template.Name, name, StringComparison.InvariantCultureIgnoreCase)));
            FolderTemplates.Selected = templates.Cast<ItemSelectionVisual>().ToObservableOrDefault();
        }
    }
    private void SearchFormsSelectAllExecute()
    {
        // Search forms flagged NoPath are left out along with those that already exist, and an
        // empty candidate set leaves the selection unchanged.
        var notExistingSearchFormNames = SearchForms.AvailableVisuals.Where(a => !a.Exists).Where(a => !a.NoPath).Select(a => a.Name).Distinct();
        if (notExistingSearchFormNames?.Any() == true)
        {
            var searchForms = notExistingSearchFormNames.Select(name =>
                SearchForms.AvailableVisuals.First(a =>
                    string.Equals(a.Name, name, StringComparison.InvariantCultureIgnoreCase)));
            SearchForms.SelectedVisuals = searchForms;
        }
    }

    protected static IEnumerable<string> TemplatesWithDuplicateName(IEnumerable<FolderTemplateSelectionVisual> templates) => TemplatesWithDuplicateName(templates.Select(a => a.Template));
    /// <summary>
    /// Names are grouped case-insensitively through ToUpperInvariant, and each clashing group
    /// reports its first name: "Docs", "DOCS", "Other" yields just "Docs"; a null input yields
    /// null.
    /// </summary>
    protected static IEnumerable<string> TemplatesWithDuplicateName(IEnumerable<FolderTemplate> templates) => templates?.GroupBy(a => a.Name.ToUpperInvariant()).Where(a => a.Count() > 1).Select(a => a.First().Name);
    /// <summary>
    /// Returns the names of the templates flagged Exists; a null array yields null.
    /// </summary>
    protected static IEnumerable<string> TemplatesWithExists(FolderTemplateSelectionVisual[] templates) => templates?.Where(a => a.Exists).Select(a => a.Name);

    protected static AttributeLabelInfo[] FindLabelInfo(PackageContents package, int localizationId)
    {
        // Searches the package's Formats and AdditionalFormats together, so labels from both lists
        // appear in one result.
        return FindLabelInfo(package.Formats.Concat(package.AdditionalFormats), localizationId);
    }
    /// <summary>
    /// For each format, both the document and element field view settings are filtered to the one
    /// localization; formats with neither are dropped, and the name arrays keep the order of the
    /// settings they came from.
    /// </summary>
    protected static AttributeLabelInfo[] FindLabelInfo(IEnumerable<ElementFormat> formats, int localizationId)
    {
        return formats.
            Select(format => new
            { 
                format, 
                docSettings = format.DocumentFieldViewSettings.Where(a => a.LocID == localizationId).ToArray(),
                eleSettings = format.ElementFieldViewSettings.Where(a => a.LocID == localizationId).ToArray(),
            }).
            Where(a => a.docSettings.Any() || a.eleSettings.Any()).
            Select(s => new AttributeLabelInfo
            {
                localizationId = localizationId,
                format = s.format,
                docSettings = s.docSettings,
                docCommonNames = s.docSettings.Select(a => a.CommonName).ToArray(),
                docDisplayNames = s.docSettings.Select(a => a.Caption).ToArray(),
                eleSettings = s.eleSettings,
                eleCommonNames = s.eleSettings.Select(a => a.CommonName).ToArray(),
                eleDisplayNames = s.eleSettings.Select(a => a.Caption).ToArray(),
            }).
            ToArray();
    }

    [DebuggerDisplay("locId #{localizationId} format {format}")]
    public class AttributeLabelInfo
    {
        /// <summary>
        /// Entry i of docCommonNames and docDisplayNames belongs to docSettings[i], and likewise
        /// the ele arrays belong to eleSettings.
        /// </summary>
        public int localizationId;
        public ElementFormat format;
        public DocumentFieldViewSettings[] docSettings;
        public string[] docCommonNames;
        public string[] docDisplayNames;
        public ElementFieldViewSettings[] eleSettings;
        public string[] eleCommonNames;
        public string[] eleDisplayNames;
    }

    protected async Task<List<ElementFormatInfo>> ListExistingElementFormats(string caption, bool breakOnError = false, int? siteId = null, int? hierarchyId = null)
    {
        // Missing ids fall back to the current UI selection; with no selected element the site id
        // becomes 0, and the hierarchy id comes from the selected item URI.
        siteId ??= _uiStateInstance.SelectedHierarchyElement?.SiteId ?? 0;
        hierarchyId ??= _uiStateInstance.SelectedHierarchyElementItemURI.HierarchyID;
        // A hit returns the list stored by an earlier call for the same site and hierarchy without
        // contacting the provider.
        if (_formatCache.TryGetValue(siteId.Value, hierarchyId.Value, out var list))
        {
            return list;
        }

        var existingFormats = new List<ElementFormatInfo>();
        // Every ElementType except Unknown is queried separately, and their results are merged
        // into one list.
        foreach (ElementType eType in Enum.GetValues(typeof(ElementType)))
        {
            if (eType == ElementType.Unknown) continue;
            var result = await _provider.ElementFormat_ListMultipleAsync(eType, siteId.Value, hierarchyId.Value);
            if (result.OperationResult == HierarchyProviderOperationResult.Ok)
            {
                existingFormats.AddRange(result.Result);
            }
            else
            {
                _log.Error($"Cannot list element formats for ElementType {eType}, Site {siteId} and Hierarchy {hierarchyId}", result.Exception);
                ShowError($"Cannot list element formats for ElementType {eType}, Site {siteId} and Hierarchy {hierarchyId}", caption);
                // With breakOnError the method returns null and caches nothing; otherwise the
                // failed type is skipped and the formats of the remaining types are still cached
                // and returned.
                if (breakOnError)
                {
                    return null;
                }
            }
        }
        _formatCache[siteId.Value, hierarchyId.Value] = existingFormats;
        return existingFormats;
    }
    protected IEnumerable<SettingsItemSelectionVisual> FormatSetting(IEnumerable<Setting> settings) => settings?.Select(a => new SettingsItemSelectionVisual(a));
    protected IEnumerable<SettingsItemSelectionVisual> FormatSetting(IEnumerable<KeyValuePair<SettingsName, string>> kvps) => kvps?.Select(a => new SettingsItemSelectionVisual(a));

    /// <summary>
    /// Templates are sorted by lower-cased name, and Exists is set only when an existing template
    /// has exactly the same case-sensitive name; passing no existing templates marks none as
    /// existing.
    /// </summary>
    protected IEnumerable<FolderTemplateSelectionVisual> FormatFolderTemplates(IEnumerable<FolderTemplate> folderTemplates, params FolderTemplate[] existingTemplates) => folderTemplates?.OrderBy(ft => ft.Name.ToLowerInvariant()).Select(ft => FolderTemplateSelectionVisual.Create(ft, existingTemplates.Any(a => a.Name == ft.Name)));
    /// <summary>
    /// Sorted by lower-cased metadata name; a null input yields null.
    /// </summary>
    protected IEnumerable<FullDocTemplateSelectionVisual> FormatDocTemplates(IEnumerable<FullDocTemplate> fullDocTemplates) => fullDocTemplates?.OrderBy(dt => dt.Metadata.Name.ToLowerInvariant()).Select(FullDocTemplateSelectionVisual.Create);
    protected IEnumerable<SearchFormInfoSelectionVisual> FormatSearchForms(IEnumerable<FullSearchForm> forms, List<SearchFormInfo> availableSearchForms)
    {
        // A form counts as existing when any available search form has the same Header; the input
        // order is kept and a null input yields null.
        return forms?.Select(sf => SearchFormInfoSelectionVisual.Create(sf, availableSearchForms.Any(a => a.Header == sf.SearchForm.Header)));
    }

    /// <summary>
    /// Returns null for an empty URI without calling the provider, and null after a failed or empty
    /// lookup, in which case error receives the result's exception, which may itself be null.
    /// </summary>
    protected async Task<string> GetWebDavPath(string itemUri, Action<Exception> error = null)
    {
        if (string.IsNullOrEmpty(itemUri))
        {
            return null;
        }
        var itemWebDavResult = await _provider.GetWebDavFromUri(itemUri);
        if (itemWebDavResult.OperationResult != HierarchyProviderOperationResult.Ok || string.IsNullOrEmpty(itemWebDavResult.Result))
        {
            error?.Invoke(itemWebDavResult.Exception);
            return null;
        }
        return itemWebDavResult.Result;
    }

    /// <summary>
    /// Passes the item URI through as the provider's itemURI argument alongside the hierarchy and
    /// site ids.
    /// </summary>
    protected async Task<HierarchyProviderResult<Setting>> GetSiteSetting(SettingsName settingsName, int hierarchyId, int siteId, Nornenia.Unify.CommonItemURI.ItemURI itemUri) => await _provider.Setting_GetAsync(settingsName, hierarchyId, siteId, itemURI: itemUri);

    #endregion
    #region Error handling

    protected string CheckAndFormatErrorMessage<T>(HierarchyProviderResult<T> result, Func<string> action)
    {
        // An Ok OperationResult yields null, so only a result whose OperationResult is not Ok
        // produces a message. A null result also yields
        // null, which callers read as "nothing to report".
        if (result is null || result.OperationResult == HierarchyProviderOperationResult.Ok)
        {
            return null;
        }

        string errorMessage = null;
        cyroRelStatus? errorCode = default;
        // An exception of any other type leaves both code and message empty, which leads to the
        // "See logs" text below.
        switch (result.Exception)
        {
            case cyroRelException cyroRelException:
                errorCode = cyroRelException.ErrorCode;
                errorMessage = cyroRelException.ErrorMessage;
                break;
            // Must precede the plain FaultException case: the first matching type pattern wins,
            // and a FaultException<cyroRelFault> is also a FaultException.
            case FaultException<cyroRelFault> faultException:
                errorCode = faultException.Detail?.ErrorCode;
                errorMessage = faultException.Detail?.ErrorMessage;
                break;
            case FaultException faultException:
                errorMessage = faultException.Message;
                break;
        }

        string errorText;
        // Forbidden takes precedence over the generic code text: with action returning "export
        // templates" it yields "You are not allowed to export templates".
        if (errorCode == cyroRelStatus.Http_403_Forbidden)
        {
            errorText = $"You are not allowed to {action?.Invoke()}";
        }
        else if (errorCode.HasValue)
        {
            // Any other error code gives a multi-line text with a blank line, the code and the
            // message, e.g. "Unable to export templates." followed by the code and message lines.
            errorText = $"Unable to {action?.Invoke()}.{Environment.NewLine}" +
                $"{Environment.NewLine}" +
                $"ErrorCode: {errorCode}.{Environment.NewLine}" +
                $"ErrorMessage: {errorMessage}";
        }
        else if (!string.IsNullOrEmpty(errorMessage))
        {
            errorText = $"Unable to {action?.Invoke()}.{Environment.NewLine}" +
                 $"Message: {errorMessage}";
        }
        else
        {
            errorText = $"Unable to {action?.Invoke()}.{Environment.NewLine}" +
                 $"See logs for more details.";
        }
        return errorText;
    }

    /// <summary>
    /// Returns null and shows nothing on success; on failure the text is added to Messages as an
    /// error and also shown in an error box.
    /// </summary>
    protected string CheckAndShowErrorMessage<T>(HierarchyProviderResult<T> result, string caption, Func<string> action)
    {
        var errorText = CheckAndFormatErrorMessage(result, action);
        if (errorText == null)
        {
            return null;
        }
        AddMessage(errorText, true);
        ShowError(errorText, caption);
        return errorText;
    }

    protected string CheckAndQueryErrorMessage<T>(HierarchyProviderResult<T> result, string caption, Func<string> action, out bool @continue)
    {
        @continue = true;
        var errorText = CheckAndFormatErrorMessage(result, action);
        if (errorText == null)
        {
            return null;
        }
        AddMessage(errorText, true);
        if (ShowQuestion($"{errorText}{Environment.NewLine}{Environment.NewLine}Do you want to continue?", caption) != MessageBoxResult.Yes)
        {
            @continue = false;
        }
        return errorText;
    }

    /// <summary>
    /// The message delegate is invoked once and the same text is logged, added to Messages as an
    /// error, shown and returned.
    /// </summary>
    protected string LogAndShowError(Func<string> message, string caption, Exception exception = null)
    {
        string msg = message?.Invoke();
        if (exception != null)
        {
            _log.Error(msg, exception);
        }
        else
        {
            _log.Error(msg);
        }

        AddMessage(msg, true);
        ShowError(msg, caption);
        return msg;
    }

    /// <summary>
    /// Same flow as LogAndShowError but logged at warning level, added as a warning and shown with
    /// a warning icon.
    /// </summary>
    protected string LogAndShowWarn(Func<string> message, string caption, Exception exception = null)
    {
        string msg = message?.Invoke();
        if (exception != null)
        {
            _log.Warn(msg, exception);
        }
        else
        {
            _log.Warn(msg);
        }

        AddMessage(msg, false);
        ShowWarning(msg, caption);
        return msg;
    }

    /// <summary>
    /// With showMessageBox false the warning is still logged and added to Messages, and the result
    /// is MessageBoxResult.None.
    /// </summary>
    protected (MessageBoxResult, string) LogAndShowWarnYesNoCancel(Func<string> message, string caption, Exception exception = null, bool showMessageBox = true)
    {
        string msg = message?.Invoke();
        if (exception != null)
        {
            _log.Warn(msg, exception);
        }
        else
        {
            _log.Warn(msg);
        }

        AddMessage(msg, false);
        return (showMessageBox ? ShowWarningYesNoCancel(msg, caption) : MessageBoxResult.None, msg);
    }

    /// <summary>
    /// Error-level counterpart of LogAndShowWarnYesNoCancel, also returning MessageBoxResult.None
    /// when no box is shown.
    /// </summary>
    protected (MessageBoxResult, string) LogAndShowErrorYesNoCancel(Func<string> message, string caption, Exception exception = null, bool showMessageBox = true)
    {
        string msg = message?.Invoke();
        if (exception != null)
        {
            _log.Error(msg, exception);
        }
        else
        {
            _log.Error(msg);
        }

        AddMessage(msg, true);
        return (showMessageBox ? ShowErrorYesNoCancel(msg, caption) : MessageBoxResult.None, msg);
    }

    /// <summary>
    /// Every box is shown through DispatcherHelper on the UI thread with Window as owner, so these
    /// helpers can be called from background tasks.
    /// </summary>
    protected void ShowError(string message, string caption) => DispatcherHelper.InvokeUi(() => MessageBox.Show(Window, message, caption, MessageBoxButton.OK, MessageBoxImage.Error));
    protected MessageBoxResult ShowErrorYesNoCancel(string message, string caption) => DispatcherHelper.InvokeUi(() => MessageBox.Show(Window, message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Error));
    protected void ShowWarning(string message, string caption) => DispatcherHelper.InvokeUi(() => MessageBox.Show(Window, message, caption, MessageBoxButton.OK, MessageBoxImage.Warning));
    protected MessageBoxResult ShowWarningYesNoCancel(string message, string caption) => DispatcherHelper.InvokeUi(() => MessageBox.Show(Window, message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning));
    protected void ShowInfo(string message, string caption) => DispatcherHelper.InvokeUi(() => MessageBox.Show(Window, message, caption, MessageBoxButton.OK, MessageBoxImage.Information));
    protected MessageBoxResult ShowQuestion(string message, string caption) => DispatcherHelper.InvokeUi(() => MessageBox.Show(Window, message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes));

    #endregion
}
