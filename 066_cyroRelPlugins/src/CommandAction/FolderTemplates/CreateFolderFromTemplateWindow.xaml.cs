/*
 * A WPF dialog that lets the user pick a folder template usable at the currently selected
 * hierarchy element and create a new folder from it under that element. When the window loads,
 * templates are read on a thread pool task through either the new or the old template API, chosen
 * by a static flag. They are then filtered by permission and placement checks, sorted, and
 * assigned on the UI thread. The create command checks the name with the provider, fetches folder
 * data the template lacks, and runs the creator with progress reporting and a cancellation token.
 * It then publishes a tree refresh and closes the window with DialogResult true. A shared counter
 * of running operations drives the busy indicator, the list's enabled state and the taskbar
 * progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.FolderTemplates;
using cyroRel.Common;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Configuration;
using cyroRel.Plugins.WPF;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.CommonItemURI;
using Prism.Commands;
using Prism.Events;
using ItemURI = Nornenia.Unify.CommonItemURI.ItemURI;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    public partial class CreateFolderFromTemplateWindow : INotifyPropertyChanged, IDataErrorInfo
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<CreateFolderFromTemplateWindow>();

        private readonly WindowSettings _settings;
        private readonly IHierarchyProvider _provider;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUIStateService _uiStateInstance;
        private readonly IFolderTemplateCurrentElementScope _folderTemplateCurrentElementScope;
        /// <summary>
        /// Created anew for each creation attempt that passes the name check, so it is null before
        /// the first one; Cancel and Unloaded therefore use a null-conditional call.
        /// </summary>
        private CancellationTokenSource _cancelToken;

        private IHierarchyElementCreator _folderTemplateCreator { get; }

        [Obsolete("old FolderTemplates!")]
        private IFolderTemplateUtils _folderTemplateUtils { get; }

        [Obsolete("old FolderTemplates!")]
        private IFolderTemplateLoader _folderTemplateLoader { get; }

        /// <summary>
        /// The getter builds a new command on each read; ObservesProperty makes Prism re-query
        /// CanExecute whenever one of the three listed properties raises PropertyChanged.
        /// </summary>
        public ICommand Button_Create => new DelegateCommand(CreateExecute, CreateCanExecute).ObservesProperty(() => IsProcessingVisible).ObservesProperty(() => SelectedTemplate).ObservesProperty(() => TargetFolderName);

        /// <summary>
        /// Validate with no column name runs every field check; null means no validation error.
        /// </summary>
        private bool CreateCanExecute() => !IsProcessingVisible && SelectedTemplate != null && Validate() == null;

        private async void CreateExecute()
        {
            // Paired with SetProcessing(false) in the finally block, so the busy counter returns
            // to its earlier value on every exit path, including the early returns.
            SetProcessing(true);
            try
            {
                // A negative value switches the progress bar and the taskbar into indeterminate
                // mode while the server is queried.
                ProgressBarValue = -1;
                var parentElement = _uiStateInstance.SelectedHierarchyElement;

                // The provider checks the name under the selected parent for the template's
                // format; with no selected element a null parent URI is passed.
                var nameUniqueResult = await _provider.Element_ValidateNameForCreateAsync(
                    TargetFolderName, parentElement?.ItemUri, SelectedTemplate.Folder.FormatId);

                if (nameUniqueResult.IsFailure)
                {
                    _log.Error(nameUniqueResult.Exception, "Error occurred");
                    ShowGenericError(nameUniqueResult.Exception?.Message ?? nameUniqueResult.OperationResult.ToString());
                    return;
                }

                // A recommended name signals a name conflict; it is put into the textbox so the
                // user can press Create again with the suggestion.
                if (nameUniqueResult.Result?.RecommendedName != null)
                {
                    ShowFolderAlreadyExistsError();
                    TargetFolderName = nameUniqueResult.Result.RecommendedName;
                    return;
                }

                _cancelToken = new CancellationTokenSource();

                // Progress callbacks are marshalled to the UI thread, and the ProgressBarValue
                // setter also updates the taskbar.
                var progressIndicator = new Progress<int>(value => Dispatcher.Invoke(() => ProgressBarValue = value));

                var template = SelectedTemplate.Folder;

                // When the selected visual carries no folder data and is a new-API template, it is
                // re-read by ID; the read must report status Read and the first returned
                // template's folder is used. Exceptions thrown here are not caught by the catch
                // blocks below, which only wrap the creation call.
                if (template == null)
                {
                    var tpl = SelectedTemplate;
                    if (tpl is cyroRel.Common.FolderTemplates.FolderTemplate newTemplate)
                    {
                        var filter = FolderTemplateFilter.ForID(newTemplate.ID, FolderTemplateReadBackSettings.Short);
                        var tempResult = await _provider.GetFolderTemplates(filter);
                        if (tempResult.IsFailure)
                            throw tempResult.Exception;

                        if (tempResult.Result.Status != FolderTemplateResultStatus.Read)
                            throw new Exception($"Could not fetch folder data for template {newTemplate.ID}");
                        template = tempResult.Result.Templates[0].Folder;
                    }
                }

                HierarchyElement createdTemplate;
                try
                {
                    // The user ID falls back to 1 when the provider expression yields null.
                    createdTemplate = await _folderTemplateCreator.CreateFromTemplate(
                        parentElement, template, TargetFolderName, _provider?.GetCurrentUserIdSync() ?? 1, progressIndicator, _cancelToken.Token, skipSecurity: false);

                    ProgressBarValue = 100;
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (FaultException<cyroRelFault> fault)
                {
                    ProgressBarValue = 100;
                    _log.Error(fault, "Error occurred");
                    // For UnknownError faults, two markers at the end of the server message
                    // separate a name conflict from a failure whose exception text is shown; any
                    // other message falls through to the joined text below.
                    if (fault.Detail.ErrorCode == cyroRelStatus.UnknownError)
                    {
                        if (fault.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate1]"))
                        {
                            ShowFolderAlreadyExistsError();
                            return;
                        }

                        if (fault.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate2]"))
                        {
                            ShowGenericError(fault.Detail.ExceptionMessage);
                            return;
                        }
                    }
                    // The detail's error and exception messages are joined with ": ", skipping
                    // null parts; when that gives null or empty text, the fault's own message is
                    // shown instead.
                    string message = new[]
                    {
                        fault.Detail?.ErrorMessage,
                        fault.Detail?.ExceptionMessage
                    }.JoinNotNull(": ");
                    if (String.IsNullOrEmpty(message))
                    {
                        message = fault.Message;
                    }
                    ShowGenericError(message);
                    return;
                }
                catch (Exception ex)
                {
                    ProgressBarValue = 100;
                    _log.Error(ex, "Error occurred");
                    ShowGenericError(ex.Message);
                    return;
                }

                // After the window has unloaded, the refresh is skipped, and the return also skips
                // the close below.
                if (_disposed) return;

                // The refresh names the parent URL of the created element, so the tree can show
                // the new child under it.
                _eventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItem(new ItemURI((createdTemplate.ItemUri)).Parent.Url, createdTemplate.ItemUri);
            }
            finally
            {
                SetProcessing(false);
            }
            // Reached only after a successful creation, because every error and cancel path
            // returns from inside the try block first.
            DispatcherHelper.InvokeUi(() =>
            {
                DialogResult = true;
                Close();
            });
        }
        
        /// <summary>
        /// The box's title names the target folder; the message text is the server or exception
        /// message.
        /// </summary>
        private void ShowGenericError(string message)
        {
            CommonService.MessageBoxHelper.ShowFailure(this, message,
                string.Format(cyroRel.Plugins.WPF.Localization.FolderTemplates_Error_CreateFolder, TargetFolderName));
        }

        private void ShowFolderAlreadyExistsError()
        {
            CommonService.MessageBoxHelper.ShowFailure(this,
                string.Format(cyroRel.Plugins.WPF.Localization.FolderTemplates_Error_FolderAlreadyExists, TargetFolderName),
                string.Format(cyroRel.Plugins.WPF.Localization.FolderTemplates_Error_CreateFolder, TargetFolderName));
        }

        public ICommand Button_Cancel => new DelegateCommand(CancelExecute);
        private void CancelExecute()
        {
            // Requests cancellation of a running creation before closing; that creation then ends
            // through its OperationCanceledException branch.
            _cancelToken?.Cancel();

            DialogResult = false;
            Close();
        }

        private readonly IFolderTemplateChecks _folderTemplateChecks;
        private IFolderTemplateVisual[] _templates;
        public IFolderTemplateVisual[] Templates { get { return _templates; } set { SetProperty(ref _templates, value); } }

        private IFolderTemplateVisual _selectedTemplate;
        /// <summary>
        /// Selecting a template replaces TargetFolderName with the template's default name, or null
        /// when the selection is cleared, before SelectedTemplate raises its own change.
        /// </summary>
        public IFolderTemplateVisual SelectedTemplate { get { return _selectedTemplate; } set { _selectedTemplate = value; TargetFolderName = _selectedTemplate?.TargetFolderName; RaisePropertyChanged(); } }

        private string _targetFolderName = String.Empty;
        public string TargetFolderName { get { return _targetFolderName; } set { SetProperty(ref _targetFolderName, value); }}

        private bool _isProcessionVisible;
        public bool IsProcessingVisible { get { return _isProcessionVisible; } set { SetProperty(ref _isProcessionVisible, value); }}

        private int _progressBarValue;
        /// <summary>
        /// Holds -1 for indeterminate progress or a percentage from 0 to 100; the backing field and
        /// notifications are set on the UI thread, and the taskbar follows.
        /// </summary>
        public int ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    _ = SetProperty(ref _progressBarValue, value);
                    RaisePropertyChanged(nameof(ProgressBarIsIndeterminate));
                });
                UpdateTaskbarItemInfo();
            }
        }

        /// <summary>
        /// Derived from the progress value, so the setter does nothing; its change is raised from
        /// the ProgressBarValue setter.
        /// </summary>
        public bool ProgressBarIsIndeterminate
        {
           get => _progressBarValue < 0;
           set
           {
           }
        }

        /// <summary>
        /// Counts overlapping operations such as the template load and a creation. It is changed
        /// with Interlocked because loading runs on a thread pool thread. Example: load running
        /// gives 1, a create started gives 2; when the load ends the count is 1 and the window
        /// stays busy.
        /// </summary>
        private int _processing;
        private bool SetProcessing(bool raise)
        {
            // The post-change count decides the state, so busy ends only when it drops back to 0.
            var processing = raise ? Interlocked.Increment(ref _processing) : Interlocked.Decrement(ref _processing);
            var isProcessing = processing > 0;
            DispatcherHelper.InvokeUi(() =>
            {
                IsProcessingVisible = isProcessing;
                // The template list is disabled while busy, so the selection cannot change during
                // an operation.
                lst.IsEnabled = !isProcessing;
            });
            UpdateTaskbarItemInfo();
            return isProcessing;
        }

        private void UpdateTaskbarItemInfo()
        {
            // Both values are read before dispatching, so the UI lambda uses the state at call
            // time.
            var progressValue = _progressBarValue;
            var isProcessing = _processing != 0;
            DispatcherHelper.InvokeUi(() =>
            {
                // Maps percent to the taskbar's 0 to 1 range, for example 40 becomes 0.4.
                TaskbarItemInfo.ProgressValue = progressValue / 100.0;
                // Not busy gives None; busy with a negative value gives Indeterminate; otherwise
                // Normal.
                var newProgressState = isProcessing ? progressValue < 0.0
                    ? TaskbarItemProgressState.Indeterminate
                    : TaskbarItemProgressState.Normal : TaskbarItemProgressState.None;
                // The state is assigned only when it actually changes.
                if (newProgressState != TaskbarItemInfo.ProgressState)
                    TaskbarItemInfo.ProgressState = newProgressState;
            });
        }

        public bool IsAdmin => _provider.IsRootAdmin || _provider.IsTenantAdmin;

        [Obsolete("Not used in WPF!", true)]
        public string Error => null;
        /// <summary>
        /// WPF binding validation calls this indexer with a property name; it returns an error
        /// message or null.
        /// </summary>
        public string this[string columnName] => Validate(columnName);

        private string Validate(string columnName = null)
        {
            // A null column name means "validate everything", which is how CreateCanExecute uses
            // it.
            if (columnName == null || columnName == nameof(TargetFolderName))
            {
                if (ValidateTargetFolderName(out string message)) return message;
            }

            return null;
        }

        /// <summary>
        /// Returns true when the name is invalid and sets the message: empty or whitespace is
        /// checked first, then characters rejected by PathHelper.
        /// </summary>
        private bool ValidateTargetFolderName(out string message)
        {
            if (String.IsNullOrWhiteSpace(TargetFolderName))
            {
                message = cyroRel.Resources.Localization.ValidationError_FieldEmpty;
                return true;
            }
            if (!PathHelper.IsValidFolderName(TargetFolderName))
            {
                message = cyroRel.Resources.Localization.ValidationError_InvalidFileNameChars;
                return true;
            }
            message = null;
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Returns false and raises nothing when the default equality comparer finds the value
        /// unchanged.
        /// </summary>
        protected bool SetProperty<TValue>(ref TValue backingField, TValue newValue, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<TValue>.Default.Equals(backingField, newValue)) return false;
            backingField = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }


        /// <summary>
        /// The template factory built from the provider supplies the creator, the checks and the
        /// old-API helpers. DataContext is set before InitializeComponent, so the XAML bindings
        /// resolve against this window.
        /// </summary>
        public CreateFolderFromTemplateWindow(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            _provider = provider;
            _eventAggregator = eventAggregator;
            _uiStateInstance = uiStateInstance;

            _folderTemplateCurrentElementScope = new cyroRel.API.FolderTemplates.FolderTemplateCurrentElementScope(_uiStateInstance, _provider);
            var folderTemplateFactory = new cyroRel.API.FolderTemplates.FolderTemplateFactory(provider);
            _folderTemplateCreator = folderTemplateFactory.HierarchyElementCreator;
            _folderTemplateChecks = folderTemplateFactory.FolderTemplateChecks;
            _folderTemplateUtils = folderTemplateFactory.FolderTemplateUtils;
            _folderTemplateLoader = folderTemplateFactory.FolderTemplateLoader;

            DataContext = this;
            InitializeComponent();
            _settings = new WindowSettings(this, this.GetType().Name);

            // The title is marked when the old template API is active.
            if (!NewFolderTemplateApi)
            {
                Title += " [ Using old FolderTemplate API ]";
            }
        }

        private bool _disposed;
        /// <summary>
        /// Read once per window from the static helper, so a window keeps the API it was created
        /// with.
        /// </summary>
        private bool NewFolderTemplateApi = FolderTemplateHelper.NewFolderTemplateApi;
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads templates off the UI thread without awaiting; GetTemplates catches and shows
            // its own errors.
            Task.Run(() => GetTemplates()).ConfigureAwait(false);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Later steps check this flag after their awaits, so they stop before touching the
            // closed window.
            _disposed = true;

            _cancelToken?.Cancel();
        }

        private void lst_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            txtTargetFolderName.Focus();
        }

        private void lst_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double-click creates with the same rules as the Create button.
            if (CreateCanExecute())
            {
                CreateExecute();
            }
        }

        private async Task GetTemplates()
        {
            SetProcessing(true);
            // The bar becomes indeterminate only if no progress is shown yet, and finally resets
            // it only if it is still -1, leaving any other value in place.
            if (ProgressBarValue == 0)
            {
                ProgressBarValue = -1;
            }

            try
            {
                if (_disposed) return;

                if (NewFolderTemplateApi)
                {
                    await GetNewTemplates().ConfigureAwait(false);
                }
                else
                {
                    await GetOldTemplates().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error occurred");
                if (!_disposed)
                {
                    // The error is shown only while the window is still loaded.
                    DispatcherHelper.InvokeUi(() => CommonService.MessageBoxHelper.ShowFailure(this, ex.Message, this.Title));
                }
            }
            finally
            {
                if (ProgressBarValue == -1)
                {
                    ProgressBarValue = 0;
                }
                SetProcessing(false);
            }
        }

        private async Task GetNewTemplates()
        {
            // The helper already limits templates to the same site and hierarchy; the checks then
            // keep those the user may use and may create below the current element, ordered by
            // name and then element type.
            var templates = await FolderTemplateHelper.GetFolderTemplatesForSameSiteAndHierarchy(_uiStateInstance, _provider, FolderTemplateReadBackSettings.Everything);
            var myTemplatesForCreation = templates
                           .Where(t => _folderTemplateChecks.IsAllowedToUse(t, _folderTemplateCurrentElementScope))
                           .Where(t => _folderTemplateChecks.CanCreateBelow(t, _folderTemplateCurrentElementScope))
                           .OrderBy(a => a.Name)
                           .ThenBy(a => a.ElementType)
                           .ToArray();

            if (_disposed) return;

            DispatcherHelper.InvokeUi(() => this.Templates = myTemplatesForCreation);
        }

        [Obsolete("old FolderTemplates!")]
        private async Task GetOldTemplates()
        {
            // The old loader is synchronous, so it runs on a thread pool task. The same-site check
            // is done here, and templates without folder data sort as Folder.
            var templates = await Task.Run(() => _folderTemplateLoader.GetTemplates(_folderTemplateCurrentElementScope));
            var myTemplatesForCreation = templates
                                    .Where(t => _folderTemplateUtils.IsSameSiteAndHierarchy(t, _folderTemplateCurrentElementScope))
                                    .Where(t => _folderTemplateUtils.IsAllowedToUse(t, _folderTemplateCurrentElementScope))
                                    .Where(t => _folderTemplateUtils.CanCreateBelow(t, _folderTemplateCurrentElementScope))
                                    .OrderBy(a => a.Name)
                                    .ThenBy(a => a.Folder?.ElementType ?? ElementType.Folder)
                                    .ToArray();

            if (_disposed) return;

            DispatcherHelper.InvokeUi(() => this.Templates = myTemplatesForCreation);
        }
    }
}
