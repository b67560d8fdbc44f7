/*
 * Backs the export and import settings dialogs as a base view model: it holds the selectable
 * groups (global settings, subfolders, folder attributes, formats, folder templates, document
 * templates, search forms) that the dialog binds to, plus busy, progress and message state. When
 * the window loads, OnLoaded runs the subclass's Initialize on a worker thread, with the view
 * disabled and a busy indicator shown for at least half a second. Provider failures pass through
 * CheckAndFormatErrorMessage and the ILogAndShow members. These log the error, append a LogMessage
 * to Messages on the UI thread and show a message box. The user can save the collected messages to
 * a .log file or clear them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF;
using cyroRel.Plugins.WPF;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Resources;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using ItemURI = Nornenia.Unify.CommonItemURI.ItemURI;

namespace cyroRel.Plugins.CommandAction.ExportImport;
using Localization = cyroRel.Plugins.WPF.Localization;

public abstract class SettingsViewModelBase : BindableBase, ILogAndShow
{
  private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<SettingsViewModelBase>();

  protected readonly IHierarchyProvider _provider;
  protected readonly IUIStateService    _uiStateInstance;

  public Action CloseOK;
  public Action Close;

  /// <summary>
  /// Unchecking _subFolders clears _folderAttributes through the handler set up in the constructor.
  /// </summary>
  private readonly EnabledSelectedVisual _subFolders;
  private readonly EnabledSelectedVisual _folderAttributes;

  /// <summary>
  /// Unchecking _formats clears _formatsInSubFolders in the same way.
  /// </summary>
  private readonly EnabledSelectedVisual _formats;
  private readonly EnabledSelectedVisual _formatsInSubFolders;

  private readonly EnabledSelectedListVisual<SettingsItemSelectionVisual>     _globalSite;
  private readonly EnabledSelectedListVisual<FolderTemplateSelectionVisual>   _folderTemplates;
  private readonly EnabledSelectedListVisual<FullDocTemplateSelectionVisual>  _docTemplates;
  private readonly EnabledSelectedListVisual<SearchFormInfoSelectionVisual>   _searchForms;

  protected readonly IFolderTemplateAccess        _folderTemplateAccess;
  protected readonly IHierarchyElementCreator     _hierarchyElementCreator;
  protected readonly IHierarchyElementRecursiveBuilder _hierarchyElementRecursiveBuilder;

  public abstract string Button_Action_Text { get; }
  public abstract DelegateCommand Button_Action { get; }

  public abstract Task Initialize();

  public ILogAndShow LogAndShow => this;
  public IMessageBoxTool Show { get; }

  public Target SelectedTarget { get; }

  public IFolderTemplatesTools FolderTemplatesTools { get; }

  /// <summary>
  /// Subclasses fill these lists; this base class only declares them.
  /// </summary>
  protected List<FolderTemplate> _allFolderTemplates { get; set; }
  protected List<FolderTemplate> _availableFolderTemplates { get; set; }

  /// <summary>
  /// Builds every selection group before wiring the handlers that tie them together. It then takes
  /// the folder template services from one FolderTemplateFactory and resolves SelectedTarget from
  /// the current UI selection.
  /// </summary>
  public SettingsViewModelBase(IHierarchyProvider provider, IUIStateService UIStateInstance)
  {
    _provider               = provider;
    _uiStateInstance        = UIStateInstance;
    _globalSite = new EnabledSelectedListVisual<SettingsItemSelectionVisual>();

    _subFolders        = new EnabledSelectedVisual();
    _folderAttributes  = new EnabledSelectedVisual(_subFolders);
    // Only a change of Checked to false matters here, so checking subfolders again does not
    // re-check folder attributes.
    _subFolders.PropertyChanged       += ( s, e) => { if (e.PropertyName == nameof(_subFolders.Checked) && !_subFolders.Checked) _folderAttributes.Checked = false; } ;

    _formats           = new EnabledSelectedVisual();
    _formatsInSubFolders  = new EnabledSelectedVisual(_formats);
    _formats.PropertyChanged          += ( s, e) => { if (e.PropertyName == nameof(_formats.Checked) && !_formats.Checked) _formatsInSubFolders.Checked = false; } ;

    _folderTemplates   = new EnabledSelectedListVisual<FolderTemplateSelectionVisual>();
    _docTemplates      = new EnabledSelectedListVisual<FullDocTemplateSelectionVisual>();
    _searchForms       = new EnabledSelectedListVisual<SearchFormInfoSelectionVisual>();

    // Only folder templates and search forms get a SelectAll command in this class.
    _folderTemplates.SelectAll = new DelegateCommand(FolderTemplatesSelectAllExecute);
    _searchForms.SelectAll     = new DelegateCommand(SearchFormsSelectAllExecute);

    var factory = new FolderTemplateFactory(provider);
    _folderTemplateAccess            = factory.FolderTemplateAccess;
    _hierarchyElementCreator         = factory.HierarchyElementCreator;
    _hierarchyElementRecursiveBuilder = factory.HierarchyElementRecursiveBuilder;

    SelectedTarget = Target.FromSelected(UIStateInstance, provider);

    FolderTemplatesTools = new FolderTemplatesTools(_provider);

    Show = new ShowUI(new Show(null));
  }

  /// <summary>
  /// A new command is built on each read and wraps whatever delegate Close holds at that moment.
  /// </summary>
  public DelegateCommand Button_Cancel => new DelegateCommand(Close);

  private Visibility _xmlFormatVisibility = Visibility.Collapsed;
  public Visibility  XmlFormatVisibility
  {
    get { return _xmlFormatVisibility; }
    // SettingsVisibility depends on this value, so its change is raised only when SetProperty
    // reports an actual change.
    set { if (SetProperty(ref _xmlFormatVisibility, value)) RaisePropertyChanged(nameof(SettingsVisibility)); }
  }
  /// <summary>
  /// The settings area is visible when either the XML format option or the invalid-localizations
  /// option is visible, and collapsed only when both are hidden.
  /// </summary>
  public Visibility SettingsVisibility => Visibility.Visible.Equals(XmlFormatVisibility) || Visibility.Visible.Equals(AllowInvalidLocalizationsVisibility) ? Visibility.Visible : Visibility.Collapsed;

  private bool? _xmlFormat=null;
  public bool? XmlFormat
  {
    get { return _xmlFormat; }
    set { SetProperty(ref _xmlFormat, value); }
  }

  private Visibility _allowInvalidLocalizationsVisibility = Visibility.Collapsed;
  public Visibility  AllowInvalidLocalizationsVisibility
  {
    get { return _allowInvalidLocalizationsVisibility; }
    set { if (SetProperty(ref _allowInvalidLocalizationsVisibility, value)) RaisePropertyChanged(nameof(SettingsVisibility)); }
  }

  private bool _allowInvalidLocalizations = false;
  public bool  AllowInvalidLocalizations
  {
    get { return _allowInvalidLocalizations; }
    set { SetProperty(ref _allowInvalidLocalizations, value); }
  }

  /// <summary>
  /// Collapsed both when Messages is null, as after ClearMessage, and when it is empty.
  /// </summary>
  public Visibility MessagesVisibility => Messages?.Any() == true ? Visibility.Visible : Visibility.Collapsed;
  private ObservableCollection<LogMessage> _messages;
  public ObservableCollection<LogMessage> Messages 
  {
    get => _messages;

    set => SetProperty(ref _messages, value);
  }

  /// <summary>
  /// Creates the collection on first use, then adds the entry and raises MessagesVisibility on the
  /// UI thread, so callers on worker threads can report messages. Errors get level Error and
  /// everything else gets Warning.
  /// </summary>
  public void AddMessage(string message, bool isError)
  {
    if(Messages == null) Messages = new ObservableCollection<LogMessage>();

    DispatcherHelper.InvokeUi(() =>
    {
      Messages.Add(new LogMessage(isError ? Serilog.Events.LogEventLevel.Error : Serilog.Events.LogEventLevel.Warning, message));
      
      RaisePropertyChanged(nameof(MessagesVisibility));
    });
  }

  public string PackageFileName
  {
    get => _packageFileName;

    set
    {
      // Title is derived from the package file name, so its change is raised only when the name
      // actually changes.
      if (SetProperty(ref _packageFileName, value))
      {
        RaisePropertyChanged(nameof(Title));
      }
    }
  }
  /// <summary>
  /// Picks the export or the import title format from the runtime type of this instance, then fills
  /// in the file name part of _packageFileName.
  /// </summary>
  public string Title => string.Format(this is ExportSettingsViewModel ? Localization.ExportImport_Window_ExportTitleFormat
                                                                       : Localization.ExportImport_Window_ImportTitleFormat, PathToName(_packageFileName));

  /// <summary>
  /// Returns the last path segment when there is one, for example "a.zip" from a full path to
  /// a.zip. A path ending in a separator yields an empty name, so the full path is returned
  /// instead. The full path is also returned when GetFileName throws.
  /// </summary>
  private static string PathToName(string path)
  {
    try
    {
      var fileName = Path.GetFileName(path);
      return string.IsNullOrEmpty(fileName) ? path : fileName;
    }
    catch (Exception e)
    {
      _log.Error(e, "Cannot get filename from path {Path}", path);
      return path;
    }
  }

  private bool HaveMessage()
  {
    return Messages?.Any() == true;
  }
  /// <summary>
  /// The command reuses HaveMessage as its CanExecute check, so saving is only offered while at
  /// least one message exists.
  /// </summary>
  public ICommand SaveMessagesCommand => new DelegateCommand(SaveMessage, HaveMessage);
  /// <summary>
  /// Suggests a file named after the package without its extension, for example "a.log" for package
  /// a.zip, or "messages.log" when no package is set. The chosen file is overwritten.
  /// </summary>
  private void SaveMessage()
  {
    if (!HaveMessage()) return;

    var fileName = string.IsNullOrEmpty(PackageFileName) 
                 ? "messages"
                 : Path.GetFileNameWithoutExtension(PackageFileName);

    var saveFileDialog = new SaveFileDialog()
    {
      FileName = fileName + ".log",
      Filter   = "log file|*.log"
    };
    
    var result = saveFileDialog.ShowDialog();
    if (result != true) return;

    using var file = File.Open(saveFileDialog.FileName, FileMode.Create);
    using var writer = new StreamWriter(file);

    foreach (var log in Messages)
    {
      // Each line holds the sortable "s" timestamp, the level in upper case such as ERROR or
      // WARNING, and the message text.
      writer.WriteLine($"{log.Time:s} {log.Level.ToString().ToUpperInvariant()} {log.Message}");
    }
  }

  public ICommand ClearMessagesCommand => new DelegateCommand(ClearMessage, HaveMessage);
  private void ClearMessage()
  {
    // Setting the collection to null rather than emptying it makes both HaveMessage and
    // MessagesVisibility report no messages.
    Messages = null;
    this.RaisePropertyChanged(nameof(MessagesVisibility));
  }


  /// <summary>
  /// Starts initialization on the thread pool and returns at once, so the loaded event is not
  /// blocked. UI state changes are marshalled back through DispatcherHelper.
  /// </summary>
  public void OnLoaded(object sender, RoutedEventArgs e)
  {
    _ = Task.Run(async () =>
    {
      try
      {
        // The deadline is taken before Initialize runs so that the busy indicator stays up for at
        // least half a second. If Initialize takes 0.2 s, another 0.3 s is waited before the
        // indicator is cleared.
        var start = DateTime.Now + TimeSpan.FromSeconds(0.5);

        DispatcherHelper.InvokeUi(() =>
        {
          IsEnabled = false;
          IsProcessingVisible = IsProcessingIndeterminate = true;
        });

        await Initialize();

        var remainingTime = start - DateTime.Now;
        if (remainingTime > TimeSpan.Zero)
        {
          await Task.Delay(remainingTime);
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex, "Error in initialization.");
        // The error box is shown before the window is closed, so the user sees it while the dialog
        // is still open.
        Show.Error("Error initializing window! See logs for details.", null);
        // After an initialization error the window is closed through Close. The finally block
        // still runs afterwards and resets the busy state.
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
    }).ConfigureAwait(false);
  }

  /// <summary>
  /// The window is stored on the message box tool, so dialogs shown through Show can use it.
  /// </summary>
  public Window Window
  { 
    get => Show.Window;
    set => Show.Window = value;
  }

  /// <summary>
  /// This and the following group properties are effectively read-only: the setter throws. Bindings
  /// must therefore update the members of the returned object, never replace the object.
  /// </summary>
  public EnabledSelectedListVisual<SettingsItemSelectionVisual>     GlobalSite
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
    set => throw new InvalidOperationException();

    get
    {
      return _formats;
    }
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
  
  public EnabledSelectedListVisual<SearchFormInfoSelectionVisual>  SearchForms
  { 
    get => _searchForms; 
    set => throw new InvalidOperationException();
  }

  /// <summary>
  /// Replaces the search form selection with the selected items for which the predicate returns
  /// true, so items that fail it are dropped. A null predicate drops every item. The assignment is
  /// done on the UI thread.
  /// </summary>
  protected void RemoveSelectedSearchForm(Func<SearchFormInfoSelectionVisual, bool> wherePredicate)
  {
    var newSelection = SearchForms.Selected.Where( i => i is SearchFormInfoSelectionVisual f && wherePredicate?.Invoke( f) == true).ToObservableOrDefault();
    DispatcherHelper.InvokeUi( () => SearchForms.Selected = newSelection);
  }

  private bool   _isEnabled;
  private string _processingText;
  private bool   _isProcessionVisible;
  private bool   _isProcessingIndeterminate;
  private int    _progressBarValue;
  private string _packageFileName;

  public bool IsEnabled
  {
    get => _isEnabled;
    set => SetProperty(ref _isEnabled, value);
  }

  public string ProcessingText
  {
    get => _processingText;
    set => SetProperty(ref _processingText, value);
  }

  public bool IsProcessingVisible
  {
    get => _isProcessionVisible;
    set => SetProperty(ref _isProcessionVisible, value);
  }

  /// <summary>
  /// Returns the visibility as it was before this call, read before the update is dispatched, so a
  /// caller can restore it later.
  /// </summary>
  public bool SetProcessingVisibleUI( bool isProcessingVisible = true)
  {
    var result = IsProcessingVisible;
    DispatcherHelper.InvokeUi( () => IsProcessingVisible = isProcessingVisible);
    return result;
  }

  public bool IsProcessingIndeterminate
  {
    get => _isProcessingIndeterminate;
    set => SetProperty(ref _isProcessingIndeterminate, value);
  }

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
  /// Maps a 0 to 100 bar value to a 0.0 to 1.0 fraction, for example 50 to 0.5.
  /// </summary>
  public double ProgressPercentage => _progressBarValue / 100.0;

  /// <summary>
  /// Picks one visual per distinct template name, limited to templates whose Exists is None. Each
  /// name is looked up with a case-insensitive compare and the first match is taken. When no name
  /// qualifies, the current selection is left unchanged.
  /// </summary>
  private void FolderTemplatesSelectAllExecute()
  {
    var names = FolderTemplates.AvailableVisuals.Where( a => a.Exists == FolderTemplateExistsReasons.None).Select( a => a.Template.Name).Distinct();
    if( names?.Any() == true)
    {
      var visuals = names.Select( name => FolderTemplates.AvailableVisuals.First( a => string.Equals( a.Template.Name, name, StringComparison.InvariantCultureIgnoreCase)));
      FolderTemplates.Selected = visuals.Cast< ItemSelectionVisual>().ToObservableOrDefault();
    }
  }

  private void SearchFormsSelectAllExecute()
  {
    // Only search forms that do not exist yet and whose NoPath flag is false are candidates. As
    // with folder templates, each distinct name maps to its first case-insensitive match.
    var names = SearchForms.AvailableVisuals.Where( a => a.Exists == false).Where( a => a.NoPath == false).Select( a => a.Name).Distinct();
    if( names?.Any() == true)
    {
      var visuals = names.Select( name => SearchForms.AvailableVisuals.First( a => string.Equals( a.Name, name, StringComparison.InvariantCultureIgnoreCase)));
      SearchForms.SelectedVisuals = visuals;
    }
  }

  /// <summary>
  /// A single entry in the dialog's message list, carrying the data the view shows and the data
  /// SaveMessage writes.
  /// </summary>
  [DebuggerDisplay( "{Level} {Message}")]
  public class LogMessage
  {
    public DateTime                      Time    { get; }
    public Serilog.Events.LogEventLevel  Level   { get; }
    public ImageSource                   Image   { get; }
    public string                        Message { get; }
    public string                        Caption { get; }
    public string                        ToolTip { get; }

    public LogMessage( Serilog.Events.LogEventLevel level, string message)
    {
      Time    = DateTime.Now;
      // A null message becomes an empty string, so Caption and ToolTip are never null.
      Message = message ?? string.Empty;

      var newLineIndex = Message.IndexOf( Environment.NewLine, StringComparison.Ordinal);
      // Caption is the text before the first newline, for example "Disk full" for "Disk full"
      // followed by a newline and "retry". A message that starts with a newline, where the index
      // is 0, keeps the whole text as caption.
      Caption = newLineIndex > 0 ? Message.Substring( 0, newLineIndex) : Message;
      ToolTip = Message;
      Level   = level;

      // Only Warning and Error levels get an image; any other level leaves Image null.
      if( level == Serilog.Events.LogEventLevel.Warning)
        Image = SystemImages.WarningImage;
      else if( level == Serilog.Events.LogEventLevel.Error)
        Image = SystemImages.ErrorImage;
    }
  }

  [DebuggerDisplay( "locId #{localizationId} format {format}")]
  public class AttributeLabelInfo
  {
    public int localizationId;

    public ElementFormat                   format;
    
    public DocumentFieldViewSettings[]     docSettings;
    public string[]                        docCommonNames;
    public string[]                        docDisplayNames;

    public ElementFieldViewSettings[]      eleSettings;
    public string[]                        eleCommonNames;
    public string[]                        eleDisplayNames;
  }

  /// <summary>
  /// Searches both the regular and the additional formats of the package.
  /// </summary>
  protected static AttributeLabelInfo[] FindLabelInfo( PackageContents package, int localizationId)
    => FindLabelInfo( package.Formats.Concat( package.AdditionalFormats), localizationId);

  /// <summary>
  /// Collects the matching document and element settings for each format and drops formats with no
  /// match in either. One AttributeLabelInfo is returned per remaining format, so the result is
  /// empty when nothing matches.
  /// </summary>
  protected static AttributeLabelInfo[] FindLabelInfo( IEnumerable< ElementFormat> formats, int localizationId)
    => formats.Select( format => (format: format, 
                                  docSettings: format.DocumentFieldViewSettings.Where( a => a.LocID == localizationId).ToArray(),
                                  eleSettings: format.ElementFieldViewSettings .Where( a => a.LocID == localizationId).ToArray())) 

              .Where( a => a.docSettings.Any() || a.eleSettings.Any()) 

              .Select( s => new AttributeLabelInfo { localizationId = localizationId,
                                                     format         = s.format, 
                                                     
                                                     docSettings     = s.docSettings,
                                                     docCommonNames  = s.docSettings.Select( a => a.CommonName).ToArray(),
                                                     docDisplayNames = s.docSettings.Select( a => a.Caption   ).ToArray(),

                                                     eleSettings     = s.eleSettings,
                                                     eleCommonNames  = s.eleSettings.Select( a => a.CommonName).ToArray(),
                                                     eleDisplayNames = s.eleSettings.Select( a => a.Caption   ).ToArray()
                                                   })
              .ToArray();

  private readonly FormatCache _formatCache = new FormatCache();

  /// <summary>
  /// When not given, siteId comes from the selected hierarchy element, or is 0 if none is selected,
  /// and hierarchyId comes from the selected item URI. A cached list for that pair is returned at
  /// once without calling the provider.
  /// </summary>
  protected async Task< List< ElementFormatInfo>> ListExistingElementFormats( string caption, bool breakOnError = false,
                                                                              int? siteId = null, int? hierarchyId = null)
  {
    siteId     ??= _uiStateInstance.SelectedHierarchyElement?.SiteId ?? 0;
    hierarchyId??= _uiStateInstance.SelectedHierarchyElementItemURI.HierarchyID;

    if (_formatCache.TryGetValue((int)siteId, (int)hierarchyId, out var result))
      return result;

    var existingFormats = new List< ElementFormatInfo>();
    // Queries every ElementType except Undefined, one provider call per type, one after another.
    foreach (ElementType eType in Enum.GetValues(typeof(ElementType)))
    {
      if( eType == ElementType.Undefined) continue;

      var formatsRes = await _provider.ElementFormat_ListMultipleAsync(eType, (int)siteId, (int)hierarchyId);
      if (formatsRes.IsSuccess)
      {
        existingFormats.AddRange(formatsRes.Result);
      }
      else
      {
        _log.Error( formatsRes.Exception, "Cannot list element formats for ElementType {ElementType}, Site {SiteId} and Hierarchy {HierarchyId}",
                    eType, siteId, hierarchyId);
        Show.Error( $"Cannot list element formats for ElementType {eType}, Site {siteId} and Hierarchy {hierarchyId}", caption);

        // With breakOnError the method returns null at the first failure, and nothing is cached
        // for this site and hierarchy pair.
        if (breakOnError)
          return null;
      }
    }

    // Without breakOnError, failed types are skipped after being reported, and the formats that
    // were read are cached for this pair. Later calls then reuse them without asking the provider
    // again.
    _formatCache[(int)siteId, (int)hierarchyId] = existingFormats;
    return existingFormats;
  }

  protected IEnumerable< SettingsItemSelectionVisual> FormatSetting( IEnumerable< Nornenia.Unify.Common.Setting> settings)
  {
    // Both overloads return null for null input, rather than an empty sequence.
    return settings?.Select( a => new SettingsItemSelectionVisual( a));
  }
  
  protected IEnumerable< SettingsItemSelectionVisual> FormatSetting( IEnumerable< KeyValuePair< SettingsName, string>> kvps)
  {
    return kvps?.Select( a => new SettingsItemSelectionVisual( a));
  }

  protected IEnumerable< FullDocTemplateSelectionVisual> FormatDocTemplates( IEnumerable< FullDocTemplate> fullDocTemplates)
  {
    // Sorts by lower-cased template name. Templates without metadata or name have a null key and
    // sort first.
    return fullDocTemplates?.OrderBy( dt => dt.Metadata?.Name?.ToLowerInvariant())
                            .Select( FullDocTemplateSelectionVisual.Create);
  }

  protected IEnumerable< SearchFormInfoSelectionVisual> FormatSearchForms( IEnumerable< FullSearchForm> forms,
                                                                      List< SearchFormInfo> availableSearchForms)
  {
    // For each form, Create receives whether a form with the same Header exists in
    // availableSearchForms. That list must not be null whenever forms is non-null.
    return forms?.Select( sf => SearchFormInfoSelectionVisual.Create( sf, availableSearchForms.Any( a => a.Header == sf.SearchForm.Header)));
  }

  /// <summary>
  /// Returns null without calling error when the URI is empty. On a failed lookup, or on a
  /// successful but empty path, it calls error with the result's exception, which can be null in
  /// the empty-path case, and returns null.
  /// </summary>
  protected async Task< string> GetWebDavPath( string itemUri, Action< Exception> error = null)
  {
    if( string.IsNullOrEmpty( itemUri)) return null;

    var webDavPathRes = await _provider.GetWebDavFromUri( itemUri);
    if( webDavPathRes.IsFailure || string.IsNullOrEmpty( webDavPathRes.Result))
    {
      error?.Invoke( webDavPathRes.Exception);
      return null;
    }
    return webDavPathRes.Result;
  }
  
  protected async Task< HierarchyProviderResult< Nornenia.Unify.Common.Setting>> GetSiteSetting( SettingsName settingsName, int hierarchyId, int siteId, ItemURI itemUri)
  {
    // The fourth argument is passed as 0 for every site setting lookup made here.
    return await _provider.Setting_GetAsync( settingsName, hierarchyId, siteId, 0, itemUri);
  }

  /// <summary>
  /// Returns null for a successful result and otherwise a user-facing text. The action callback is
  /// only invoked on failure and supplies the verb phrase, for example "export templates".
  /// </summary>
  protected string CheckAndFormatErrorMessage< T>( HierarchyProviderResult< T> result, Func< string> action)
  {
    if( result.IsSuccess) return null;

    var message   = null as string;
    var errorCode = null as cyroRelStatus?;

    // FaultException<cyroRelFault> derives from FaultException, so it must be tested before the
    // plain FaultException branch or its error code is lost.
    if( result.Exception is cyroRelException ipe)
    {
      errorCode = ipe.ErrorCode;
      message   = ipe.ErrorMessage;
    }
    else if( result.Exception is FaultException< cyroRelFault> fipf)
    {
      errorCode = fipf.Detail?.ErrorCode;
      message   = fipf.Detail?.ErrorMessage;
    }
    else if( result.Exception is FaultException fpe)
    {
      message = fpe.Message;
    }
    else
    {
      message = result.Exception?.Message;
    }

    string result2;
    if( errorCode == cyroRelStatus.NotAllowed)
    {
      // For NotAllowed with the action "export templates" this gives "You are not allowed to
      // export templates", without error code or server message.
      result2 = "You are not allowed to " + action?.Invoke();
    }
    else if( errorCode.HasValue)
    {
      // Other known error codes show both the code and the server message on separate lines after
      // a blank line.
      result2 = $"Unable to {action?.Invoke()}.{Environment.NewLine}{Environment.NewLine}ErrorCode: {errorCode}.{Environment.NewLine}ErrorMessage: {message}";
    }
    else if( !string.IsNullOrEmpty( message))
    {
      result2 = $"Unable to {action?.Invoke()}.{Environment.NewLine}Message: {message}";
    }
    else
    {
      // Reached when there is no error code and no message text, for example when the result
      // carries no exception.
      result2 = $"Unable to {action?.Invoke()}.{Environment.NewLine}See logs for more details.";
    }

    return result2;
  }

  /// <summary>
  /// Returns null when result succeeded. Otherwise the formatted message is both added to Messages
  /// and shown in an error box, then returned.
  /// </summary>
  protected string CheckAndShowErrorMessage< T>( HierarchyProviderResult< T> result, string caption, Func< string> action)
  {
    var message = CheckAndFormatErrorMessage( result, action);
    if( message == null) return null;

    AddMessage( message, true);
    Show.Error( message, caption);

    return message;
  }

  protected string CheckAndQueryErrorMessage< T>( HierarchyProviderResult< T> result, string caption, Func< string> action, out bool @continue)
  {
    @continue = true;

    var message = CheckAndFormatErrorMessage( result, action);
    if( message == null) return null;

    AddMessage(message, true);
    if( Show.QuestionYesNo( message + Environment.NewLine + Environment.NewLine + "Do you want to continue?", caption) != MessageBoxResult.Yes)
      @continue = false;

    return message;
  }

  /// <summary>
  /// Logs with the exception when one is given and falls back to "Error" as log text for a null
  /// message. It then records the message in the list and shows it, returning the text.
  /// </summary>
  string ILogAndShow.Error( Func< string> message, string caption, Exception exception)
  {
    var msg = message?.Invoke();
    if( exception != null) 
         _log.Error(exception, msg ?? "Error");
    else _log.Error(           msg ?? "Error");

    AddMessage(msg, true);

    Show.Error( msg, caption);

    return msg;
  }

  /// <summary>
  /// Same sequence as Error, but at Warning level, with a warning box, and the entry is added as a
  /// non-error message.
  /// </summary>
  string ILogAndShow.Warn( Func< string> message, string caption, Exception exception)
  {
    var msg = message?.Invoke();
    if( exception != null)
         _log.Warning(exception, msg ?? "Warning");
    else _log.Warning(           msg ?? "Warning");

    AddMessage(msg, false);

    Show.Warn(msg, caption);

    return msg;
  }

  (MessageBoxResult, string) ILogAndShow.WarnYesNoCancel(Func<string> message, string caption, Exception exception, bool showMessageBox)
  {
    // With showMessageBox false the warning is still logged and listed, and MessageBoxResult.None
    // is returned in place of a user answer.
    var msg = message?.Invoke();
    if (exception != null)
      _log.Warning(exception, msg ?? "Warning");
    else _log.Warning(msg ?? "Warning");

    AddMessage(msg, false);

    if (showMessageBox)
      return (Show.WarnYesNoCancel(msg, caption), msg);
    else
      return (MessageBoxResult.None, msg);
  }

  (MessageBoxResult, string) ILogAndShow.ErrorYesNoCancel(Func<string> message, string caption, Exception exception, bool showMessageBox)
  {
    // Error-level counterpart of WarnYesNoCancel: the entry is added as an error, and None is
    // returned when no box is shown.
    var msg = message?.Invoke();
    if (exception != null)
      _log.Error(exception, msg ?? "Error");
    else _log.Error(msg ?? "Error");

    AddMessage(msg, true);

    if( showMessageBox)
      return (Show.ErrorYesNoCancel(msg, caption), msg);
    else
      return (MessageBoxResult.None, msg);
  }
}
