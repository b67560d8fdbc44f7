/*
 * Runs a WPF dialog that lists folder templates, shows only those the current user may edit or
 * delete, and lets the user edit or delete one. One of two back ends is chosen once in the
 * constructor from FolderTemplateHelper.NewFolderTemplateApi. Loading, editing and deleting run on
 * worker threads and reach the UI through DispatcherHelper.InvokeUi. Each operation wraps itself
 * in SetProcessing(true/false), which updates a shared counter, so nested steps (edit, save,
 * reload) keep the window busy until the outermost one ends. After a save or delete, the whole
 * list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shell;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Configuration;
using cyroRel.Plugins.WPF;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Prism.Commands;
using Prism.Events;
using Serilog;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    using Localization = cyroRel.Plugins.WPF.Localization;
  public partial class ManageTemplatesWindow : Window, INotifyPropertyChanged
  {
    private static readonly ILogger _log = Log.ForContext<ManageTemplatesWindow>();
    private readonly WindowSettings _settings;
    private IFolderTemplateCurrentElementScope _folderTemplateCurrentElementScope;
    /// <summary>
    /// Set when the window unloads; background work checks it after awaits and stops before
    /// touching results.
    /// </summary>
    private bool _disposed;
    private ICollectionView _templates;
    private ObservableCollection<IFolderTemplateVisual> _allTemplates;
    private IFolderTemplateVisual _selectedTemplate;
    private bool _isProcessionVisible;
    private int _progressBarValue;
    private string _progressMessage;
    /// <summary>
    /// Number of operations in flight, changed only through Interlocked in SetProcessing; nonzero
    /// means busy.
    /// </summary>
    private int _processing;

    private IHierarchyProvider _provider { get; }
    private IEventAggregator _eventAggregator { get; }
    private IUIStateService _uiStateInstance { get; }
    private IAllowedChecks _allowedChecks { get; }
    private IFolderTemplateChecks _folderTemplateChecks { get; }
    [Obsolete("old FolderTempaltes!")]
    private IFolderTemplateUtils _folderTemplateUtils { get; }
    [Obsolete("old FolderTempaltes!")]
    private IFolderTemplateLoader _folderTemplateLoader { get; }
    /// <summary>
    /// Captured once, so every branch in this window uses the same API and casts templates to that
    /// API's concrete FolderTemplate type.
    /// </summary>
    private bool _newFolderTemplateApi { get; }

    public ManageTemplatesWindow(
      IHierarchyProvider provider,
      IUIStateService uiStateInstance,
      IEventAggregator eventAggregator)
    {
      _newFolderTemplateApi = FolderTemplateHelper.NewFolderTemplateApi;
      _provider = provider;
      _eventAggregator = eventAggregator;
      _uiStateInstance = uiStateInstance;
      // Scope shared by the list filters and the old loader's load and save calls.
      _folderTemplateCurrentElementScope = new FolderTemplateCurrentElementScope(_uiStateInstance, _provider);
      FolderTemplateFactory folderTemplateFactory = new FolderTemplateFactory(_provider);
      _allowedChecks = folderTemplateFactory.AllowedChecks;
      // Only one API's helpers are assigned; the other API's fields stay null for this window's
      // lifetime.
      if (_newFolderTemplateApi)
      {
        _folderTemplateChecks = folderTemplateFactory.FolderTemplateChecks;
      }
      else
      {
        _folderTemplateUtils = folderTemplateFactory.FolderTemplateUtils;
        _folderTemplateLoader = folderTemplateFactory.FolderTemplateLoader;
      }
      // DataContext is set before InitializeComponent so the XAML bindings resolve against this
      // window's properties.
      DataContext = this;
      // ObservesProperty re-queries CanExecute whenever SelectedTemplate or IsProcessingVisible
      // raises PropertyChanged, which SetProperty does on every real change.
      Button_Edit = new DelegateCommand(EditExecute, EditCanExecute)
        .ObservesProperty(() => SelectedTemplate)
        .ObservesProperty(() => IsProcessingVisible);
      Button_Delete = new DelegateCommand(DeleteExecute, DeleteCanExecute)
        .ObservesProperty(() => SelectedTemplate)
        .ObservesProperty(() => IsProcessingVisible);
      Button_Cancel = new DelegateCommand(CancelExecute);
      // InitializeComponent loads the XAML Title, so the suffix appended below must come after it.
      InitializeComponent();
      _settings = new WindowSettings(this, GetType().Name, null);
      if (_newFolderTemplateApi)
        return;
      Title += " [ Using old FolderTemplate API ]";
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Loading runs on the thread pool so the window can render while templates are fetched.
      Task.Run((() => GetTemplates()));
    }

    private void Window_Unloaded(object sender, RoutedEventArgs e) => _disposed = true;

    public DelegateCommand Button_Edit { get; }

    public DelegateCommand Button_Delete { get; }

    public DelegateCommand Button_Cancel { get; }

    /// <summary>
    /// Edit needs a selection and no operation in progress.
    /// </summary>
    private bool EditCanExecute() => SelectedTemplate != null && !IsProcessingVisible;

    private void EditExecute()
    {
      if (!EditCanExecute())
        return;
      // The selected template is read once when the task starts and passed on, so the whole edit
      // works on that one object.
      Task.Run((() => this.EditExecuteAsync(this.SelectedTemplate))).ConfigureAwait(false);
    }

    /// <summary>
    /// Opens the editor dialog for the template, saves through the active API if the editor reports
    /// changes, then reloads the list. Progress steps 0, 25, 50, 75 and 100 mark the stages. Errors
    /// are logged here and not rethrown.
    /// </summary>
    private async void EditExecuteAsync(IFolderTemplateVisual selectedTemplate)
    {
      SetProcessing(true);
      try
      {
        ProgressBarValue = 0;
        // Names of the other templates, used by the editor. A name is excluded if it equals the
        // edited one ignoring case, e.g. names ["Projects","Archive"] while editing "projects"
        // give ["Archive"].
        string[] array = AllTemplates.Select((a => a.Name)).Where((a => !string.Equals(a, selectedTemplate.Name, StringComparison.InvariantCultureIgnoreCase))).ToArray();
        TemplateEditorViewModelBase editorViewModelBase;
        if (_newFolderTemplateApi)
        {
          string[] strArray = array;
          editorViewModelBase = new NewTemplateEditorViewModel(_provider, (cyroRel.Common.FolderTemplates.FolderTemplate)selectedTemplate, strArray);
        }
        else
        {
          string[] existingNames = array;
          editorViewModelBase = new OldTemplateEditorViewModel(_provider, (FolderTemplate)selectedTemplate, existingNames);
        }
        TemplateEditorViewModelBase viewModel = editorViewModelBase;
        // The editor window is created and shown on the UI thread, owned by this window.
        // ShowDialog blocks this worker until it closes, and a null result counts as cancel.
        TemplateEditor templateEditor = DispatcherHelper.InvokeUi((() => new TemplateEditor(false, viewModel)
        {
          Owner = this
        }));
        if (DispatcherHelper.InvokeUi((() => templateEditor.ShowDialog())).GetValueOrDefault())
        {
          ProgressBarValue = 25;
          // A false result means no changes, and nothing is saved (see the log below).
          if (viewModel.UpdateTemplate(false))
          {
            // Stops if the window closed while the editor was open.
            if (_disposed)
              return;
            List<MessageRecipientById> owners = selectedTemplate.Owners;
            // When the template has owners and the current user is not allowed to edit or delete
            // it, the user is asked. On yes, the current user is added to the owners as a User
            // recipient before saving.
            if (owners != null && owners.Any()
                && !_allowedChecks.IsAllowedToEditOrDelete(selectedTemplate, _provider.GetCurrentUserIdOrAnonymousSync())
                && CommonService.MessageBoxHelper.QueryYesNo(Localization.FolderTemplates_RemoveMyself))
              selectedTemplate.Owners.Add(new MessageRecipientById(_provider.GetCurrentUserIdOrAnonymousSync(), RecipientType.User));
            ProgressBarValue = 50;
            _log.Debug("Saving FolderTemplate {TargetName}", (object) viewModel.TargetName);
            // The new API sends just this template; the old API saves the whole AllTemplates list,
            // which holds the edited instance.
            if (_newFolderTemplateApi)
              await UpdateTemplate((cyroRel.Common.FolderTemplates.FolderTemplate)selectedTemplate).ConfigureAwait(false);
            else
              await UpdateOldTemplate().ConfigureAwait(false);
            if (_disposed)
              return;
            ProgressBarValue = 75;
            // GetTemplates keeps the 75 shown here, because it switches to indeterminate only from
            // 0.
            await GetTemplates().ConfigureAwait(false);
            ProgressBarValue = 100;
            // Returning inside try still runs the finally block, which clears the busy state.
            return;
          }
          _log.Debug("Not saving FolderTemplate {ViewModel}: No changes made!", (object) viewModel);
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex, "Editing FolderTemplate failed");
      }
      finally
      {
        SetProcessing(false);
      }
    }

    /// <summary>
    /// Delete also requires a root or tenant administrator.
    /// </summary>
    private bool DeleteCanExecute() => SelectedTemplate != null && !IsProcessingVisible && IsAdmin;

    private void DeleteExecute()
    {
      if (!DeleteCanExecute())
        return;
      Task.Run((() => DeleteExecuteAsync(SelectedTemplate))).ConfigureAwait(false);
    }

    private async Task DeleteExecuteAsync(IFolderTemplateVisual selectedTemplate)
    {
      SetProcessing(true);
      try
      {
        ProgressBarValue = 33;
        IFolderTemplateVisual templateToDelete = selectedTemplate;
        // Confirmation is shown on the UI thread. Answering no returns, and finally still clears
        // the busy state.
        if (!CommonService.MessageBoxHelper.QueryYesNoUI(this, string.Format(Localization.FolderTemplates_DeleteQuestion, templateToDelete?.Name)))
          return;
        if (_newFolderTemplateApi)
        {
          // templateToDelete becomes the object DeleteTemplate returns: the first template in the
          // result, or null after a reported failure. The removal below looks up that object.
          var folderTemplate = await DeleteTemplate((cyroRel.Common.FolderTemplates.FolderTemplate) templateToDelete).ConfigureAwait(false);
          templateToDelete = folderTemplate;
        }
        else
          await DeleteOldTemplate(templateToDelete).ConfigureAwait(false);
        ProgressBarValue = 67;
        // AllTemplates is bound, so it is changed on the UI thread; the reload below rebuilds it
        // anyway.
        DispatcherHelper.InvokeUi((() => AllTemplates.Remove(templateToDelete)));
        await GetTemplates().ConfigureAwait(false);
        ProgressBarValue = 100;
      }
      finally
      {
        SetProcessing(false);
      }
    }

    private void CancelExecute()
    {
      // Closes the dialog with a false result.
      DialogResult = new bool?(false);
      Close();
    }

    /// <summary>
    /// Filtered view bound to the list; AllTemplates holds every loaded template and feeds the name
    /// check and old-API saves.
    /// </summary>
    public ICollectionView Templates
    {
      get => _templates;
      set => SetProperty(ref _templates, value);
    }

    public ObservableCollection<IFolderTemplateVisual> AllTemplates
    {
      get => _allTemplates;
      set => SetProperty(ref _allTemplates, value);
    }

    public IFolderTemplateVisual SelectedTemplate
    {
      get => _selectedTemplate;
      set => SetProperty(ref _selectedTemplate, value);
    }

    public bool IsProcessingVisible
    {
      get => _isProcessionVisible;
      set => SetProperty(ref _isProcessionVisible, value);
    }

    /// <summary>
    /// The setter marshals to the UI thread and also raises ProgressBarIsIndeterminate, since that
    /// property is derived from this value. A negative value means indeterminate.
    /// </summary>
    public int ProgressBarValue
    {
      get => _progressBarValue;
      set
      {
        DispatcherHelper.InvokeUi((() =>
        {
          SetProperty(ref _progressBarValue, value);
          RaisePropertyChanged(nameof (ProgressBarIsIndeterminate));
        }));
        UpdateTaskbarItemInfo();
      }
    }

    /// <summary>
    /// True while the progress value is negative; the load and save helpers use -1.
    /// </summary>
    public bool ProgressBarIsIndeterminate
    {
      get => _progressBarValue < 0;
      set
      {
      }
    }

    public string ProgressMessage
    {
      get => _progressMessage;
      set => SetProperty(ref _progressMessage, value);
    }

    /// <summary>
    /// Counts nested operations. For example, an edit takes the count to 1, its reload to 2, the
    /// reload finishing back to 1 (still busy), and the edit finishing to 0 (idle). While busy, the
    /// list control is disabled. Returns whether work is still pending.
    /// </summary>
    private bool SetProcessing(bool raise)
    {
      int num = raise ? Interlocked.Increment(ref _processing) : Interlocked.Decrement(ref _processing);
      bool isProcessing = num > 0;
      DispatcherHelper.InvokeUi((() =>
      {
        IsProcessingVisible = isProcessing;
        lst.IsEnabled = !isProcessing;
      }));
      UpdateTaskbarItemInfo();
      return isProcessing;
    }

    /// <summary>
    /// Snapshots the fields on the calling thread, then maps them on the UI thread. Idle gives
    /// None, a negative value gives Indeterminate, and otherwise Normal with value/100, e.g. 75
    /// gives 0.75. The state is assigned only when it differs.
    /// </summary>
    private void UpdateTaskbarItemInfo()
    {
      double progressBarValue = _progressBarValue;
      bool isProcessing = _processing != 0;
      DispatcherHelper.InvokeUi((() =>
      {
        TaskbarItemInfo.ProgressValue = progressBarValue / 100.0;
        TaskbarItemProgressState taskbarItemProgressState = isProcessing ? (progressBarValue < 0.0 ? TaskbarItemProgressState.Indeterminate : TaskbarItemProgressState.Normal) : TaskbarItemProgressState.None;
        if (taskbarItemProgressState == TaskbarItemInfo.ProgressState)
          return;
        TaskbarItemInfo.ProgressState = taskbarItemProgressState;
      }));
    }

    /// <summary>
    /// False when there is no provider.
    /// </summary>
    public bool IsAdmin => _provider != null && (_provider.IsRootAdmin || _provider.IsTenantAdmin);

    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
      // The handler is copied to a local so an unsubscribe between the null check and the call
      // cannot leave a null delegate.
      PropertyChangedEventHandler propertyChanged = PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetProperty<TValue>(
      ref TValue backingField,
      TValue newValue,
      [CallerMemberName] string propertyName = null)
    {
      // Equal values under the default comparer raise nothing, so repeated assignments do not
      // re-query commands or refresh bindings.
      if (EqualityComparer<TValue>.Default.Equals(backingField, newValue))
        return false;
      backingField = newValue;
      RaisePropertyChanged(propertyName);
      return true;
    }

    /// <summary>
    /// Reloads the list through the active API while showing a loading message. Every exit,
    /// including the early return on a closed window, runs the finally cleanup.
    /// </summary>
    private async Task GetTemplates()
    {
      SetProcessing(true);
      ProgressMessage = Localization.FolderTemplates_Loading;
      // An explicit percentage from an outer step is kept. Only an idle bar (0) becomes
      // indeterminate, and finally restores 0 only if it is still -1.
      if (ProgressBarValue == 0)
        ProgressBarValue = -1;
      try
      {
        if (_disposed)
          return;
        if (_newFolderTemplateApi)
          await GetNewTemplates().ConfigureAwait(false);
        else
          await GetOldTemplates().ConfigureAwait(false);
      }
      finally
      {
        if (ProgressBarValue == -1)
          ProgressBarValue = 0;
        // The message is cleared only if it is still this operation's text, so text set by another
        // operation stays.
        if (ProgressMessage == Localization.FolderTemplates_Loading)
          ProgressMessage = null;
        SetProcessing(false);
      }
    }

    private async Task GetNewTemplates()
    {
      // Fetches templates for the same site and hierarchy, reading back direct children only.
      cyroRel.Common.FolderTemplates.FolderTemplate[] allTemplates = await FolderTemplateHelper.GetFolderTemplatesForSameSiteAndHierarchy(_uiStateInstance, _provider, FolderTemplateReadBackSettings.DirectChildrenOnly);
      if (_disposed)
        return;
      DispatcherHelper.InvokeUi((() =>
      {
        // Sorted by name, then element type. The view's filter hides templates the current user
        // may not edit or delete, while AllTemplates keeps all of them.
        ObservableCollection<IFolderTemplateVisual> toObservableOrDefault = allTemplates.OrderBy((a => a.Name)).ThenBy((a => a.ElementType)).Cast<IFolderTemplateVisual>().ToObservableOrDefault();
        ICollectionView defaultView = CollectionViewSource.GetDefaultView(toObservableOrDefault);
        defaultView.Filter = (object template) => _folderTemplateChecks.IsAllowedToEditOrDelete(template as cyroRel.Common.FolderTemplates.FolderTemplate, _folderTemplateCurrentElementScope);
        AllTemplates = toObservableOrDefault;
        Templates = defaultView;
      }));
    }

    /// <summary>
    /// Sends one template to the provider. A failed result rethrows its exception, and any status
    /// other than Updated throws, so both reach the catch in EditExecuteAsync.
    /// </summary>
    private async Task UpdateTemplate(cyroRel.Common.FolderTemplates.FolderTemplate template)
    {
      SetProcessing(true);
      ProgressMessage = "Updating template...";
      if (ProgressBarValue == 0)
        ProgressBarValue = -1;
      try
      {
        HierarchyProviderResult<FolderTemplateResult> result = await _provider.UpdateFolderTemplate(template, FolderTemplateReadBackSettings.DirectChildrenOnly);
        if (result.IsFailure)
          throw result.Exception;
        if (result.Result.Status != FolderTemplateResultStatus.Updated)
          throw new Exception($"Error updating.Status={result.Result.Status}");
        _ = result.Result.Templates[0];
        _ = result.Result.ClippingInfo;
      }
      finally
      {
        if (ProgressBarValue == -1)
          ProgressBarValue = 0;
        if (ProgressMessage == "Updating template...")
          ProgressMessage = null;
        SetProcessing(false);
      }
    }

    /// <summary>
    /// Deletes by ID. Failures are shown in a message box and return null instead of throwing. On
    /// success, returns the first template in the result, or null if the result has none. The
    /// finally cleanup runs before either return.
    /// </summary>
    private async Task<cyroRel.Common.FolderTemplates.FolderTemplate> DeleteTemplate(cyroRel.Common.FolderTemplates.FolderTemplate template)
    {
      SetProcessing(true);
      ProgressMessage = "Deleting template...";
      if (ProgressBarValue == 0)
        ProgressBarValue = -1;
      cyroRel.Common.FolderTemplates.FolderTemplate deletedTemplate;
      try
      {
        HierarchyProviderResult<FolderTemplateResult> result = await _provider.DeleteFolderTemplate(template.ID, FolderTemplateReadBackSettings.DirectChildrenOnly);
        if (result.IsFailure)
        {
          CommonService.MessageBoxHelper.ShowFailureUI($"Failed to delete template {template.Name} with ID {template.ID}{Environment.NewLine}{Environment.NewLine}Error: {result.Exception}");
          return null;
        }
        if (result.Result.Status != FolderTemplateResultStatus.Deleted)
        {
          CommonService.MessageBoxHelper.ShowFailureUI($"Failed to delete template {template.Name} with ID {template.ID}{Environment.NewLine}{Environment.NewLine}Status: {result.Result.Status}");
          return null;
        }
        List<cyroRel.Common.FolderTemplates.FolderTemplate> templates = result.Result.Templates;
        deletedTemplate = templates != null ? templates.FirstOrDefault() : null;
      }
      finally
      {
        if (ProgressBarValue == -1)
          ProgressBarValue = 0;
        if (ProgressMessage == "Deleting template...")
          ProgressMessage = null;
        SetProcessing(false);
      }
      return deletedTemplate;
    }

    [Obsolete("old FolderTemplates!")]
    private async Task GetOldTemplates()
    {
      // The old loader returns every template for the scope; Task.Yield makes the rest continue
      // asynchronously.
      List<FolderTemplate> all = await _folderTemplateLoader.GetTemplates(_folderTemplateCurrentElementScope);
      await Task.Yield();
      if (_disposed)
        return;
      DispatcherHelper.InvokeUi((() =>
      {
        // Sorted by name, then by folder element type, with Undefined when there is no folder. A
        // template is shown only if it is in the same site and hierarchy and the user may edit or
        // delete it.
        ObservableCollection<IFolderTemplateVisual> toObservableOrDefault = all.OrderBy((a => a.Name)).ThenBy((a => a.Folder?.ElementType ?? ElementType.Undefined)).Cast<IFolderTemplateVisual>().ToObservableOrDefault();
        ICollectionView defaultView = CollectionViewSource.GetDefaultView(toObservableOrDefault);
        defaultView.Filter = (template =>
        {
          if (!_folderTemplateUtils.IsSameSiteAndHierarchy(template as FolderTemplate, _folderTemplateCurrentElementScope))
            return false;
          return _folderTemplateUtils.IsAllowedToEditOrDelete(template as FolderTemplate, _folderTemplateCurrentElementScope);
        });
        AllTemplates = toObservableOrDefault;
        Templates = defaultView;
      }));
    }

    [Obsolete("old FolderTemplates!")]
    private async Task UpdateOldTemplate() => await SaveTemplates(AllTemplates.Cast<FolderTemplate>().ToList()).ConfigureAwait(false);

    [Obsolete("old FolderTemplates!")]
    private async Task DeleteOldTemplate(IFolderTemplateVisual templateToDelete)
    {
      // Works on a copy, so AllTemplates is unchanged until the reload after saving.
      List<FolderTemplate> newTemplates = AllTemplates.Cast<FolderTemplate>().ToList();
      newTemplates.Remove((FolderTemplate) templateToDelete);
      await SaveTemplates(newTemplates).ConfigureAwait(false);
    }

    /// <summary>
    /// Writes the given list as the scope's template set, with the same progress and message
    /// handling as GetTemplates.
    /// </summary>
    [Obsolete("old FolderTemplates!", true)]
    private async Task SaveTemplates(List<FolderTemplate> newTemplates)
    {
      SetProcessing(true);
      ProgressMessage = Localization.FolderTemplates_Saving;
      if (ProgressBarValue == 0)
        ProgressBarValue = -1;
      try
      {
        await _folderTemplateLoader.SaveTemplates(_folderTemplateCurrentElementScope, newTemplates);
      }
      finally
      {
        if (ProgressBarValue == -1)
          ProgressBarValue = 0;
        if (ProgressMessage == Localization.FolderTemplates_Saving)
          ProgressMessage = null;
        SetProcessing(false);
      }
    }

    /// <summary>
    /// A double-click goes through the same check as the Edit button.
    /// </summary>
    private void lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if (!EditCanExecute())
        return;
      EditExecute();
    }
  }
}
