/*
 * Lets the user pick a folder template and create a new folder from it below the hierarchy element
 * currently selected in the UI. On load, templates are fetched in the background, filtered by site
 * and hierarchy, permission and placement, then bound to the list. Create checks the name with the
 * provider, runs the template creation with progress and cancellation, publishes a tree refresh
 * that selects the new element, and closes with DialogResult true. A shared counter of running
 * operations drives the busy flag, the list's enabled state and the taskbar progress, where a
 * progress value of -1 means indeterminate. The window is its own DataContext and supplies change
 * notification and name validation itself.
 */
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.API.Plugins;
using cyroRel.API.WPF.ViewModels;
using cyroRel.Templates;
using cyroRel.Templates.Abstractions;
using log4net;
using Prism.Commands;
using Prism.Events;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Shell;
using System.Windows.Controls;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    /// <summary>
    /// Interaction logic for CreateFolderFromTemplateWindow.xaml
    /// </summary>
    public partial class CreateFolderFromTemplateWindow : Window, INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Logger named after the declaring type of the current method, this window class.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Starts empty so CreateCanExecute is false until a template fills in a name or the user
        /// types one.
        /// </summary>
        private string _targetFolderName = string.Empty;

        private readonly IHierarchyProvider _provider;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUIStateService _uiStateInstance;
        private readonly IUriInfos _uriInfos;
        private readonly IFolderTemplateUtils _folderTemplateUtils;
        private readonly IFolderTemplateLoader _folderTemplateLoader;

        /// <summary>
        /// A new source is made for each creation run; it stays null until the first run, hence the
        /// null-conditional cancels.
        /// </summary>
        private CancellationTokenSource _cancelToken;
        /// <summary>
        /// Checked after each await so that results are not shown or published once the window has
        /// been unloaded.
        /// </summary>
        private bool _disposed = false; // Track whether the window has been unloaded.

        public CreateFolderFromTemplateWindow(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            this._provider = provider;
            this._eventAggregator = eventAggregator;
            this._uiStateInstance = uiStateInstance;
            // Context passed to the template loader and to every template filter in GetTemplates.
            this._uriInfos = new UriInfos(_uiStateInstance, _provider);

            FolderTemplateFactory factory = new FolderTemplateFactory(provider);
            _folderTemplateUtils = factory.FolderTemplateUtils;
            _folderTemplateLoader = factory.FolderTemplateLoader;

            this.DataContext = this;
            // ObservesProperty re-queries CreateCanExecute whenever one of these three properties
            // raises PropertyChanged, so the button follows name, selection and busy state.
            this.Button_Create =
                new DelegateCommand(CreateExecute, CreateCanExecute)
                .ObservesProperty(() => TargetFolderName)
                .ObservesProperty(() => SelectedTemplate)
                .ObservesProperty(() => IsProcessingVisible);
            this.Button_Cancel = new DelegateCommand(CancelExecute);
            // The commands are get-only and raise no change notification, so they are assigned
            // before the XAML bindings are created here.
            InitializeComponent();
        }

        #region window events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading runs on a thread-pool thread; GetTemplates catches its own exceptions and
            // pushes UI updates through DispatcherHelper.
            _ = Task.Run(() => GetTemplates()).ConfigureAwait(false);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // The flag is set before cancelling, so a creation that stops early finds the window
            // already marked as gone.
            _disposed = true;
            _cancelToken?.Cancel();
        }

        #endregion

        #region bindings

        public DelegateCommand Button_Create { get; }
        public DelegateCommand Button_Cancel { get; }

        private bool CreateCanExecute()
        {
            // Also guards the double-click path; requiring !IsProcessingVisible blocks a second
            // creation while one is running.
            return !string.IsNullOrEmpty(TargetFolderName) && SelectedTemplate != null && !IsProcessingVisible;
        }

        private async void CreateExecute()
        {
            // Paired with SetProcessing(false) in the finally below, so every early return still
            // lowers the counter.
            SetProcessing(true);
            try
            {
                // Indeterminate while the name is being checked, before any real progress exists.
                ProgressBarValue = -1;

                var parentElement = _uiStateInstance.SelectedHierarchyElement;

                // Validation runs against the parent's URI, which is null when nothing is
                // selected, and the template folder's format.
                var nameValidateResult = await _provider.Element_ValidateNameForCreateAsync(TargetFolderName, parentElement?.ItemUri, SelectedTemplate.Folder.FormatId);
                if (nameValidateResult.OperationResult != HierarchyProviderOperationResult.Success)
                {
                    if (nameValidateResult.Exception != null)
                        _log.Exception(nameValidateResult.Exception);
                    ShowGenericError(nameValidateResult.Exception?.Message ?? nameValidateResult.OperationResult.ToString());
                    return;
                }
                // A recommended name means the typed name is taken; it replaces the typed text so
                // that pressing Create again uses the suggestion.
                if (nameValidateResult.Result?.RecommendedName != null)
                {
                    ShowFolderAlreadyExistsError();
                    TargetFolderName = nameValidateResult.Result.RecommendedName;
                    return;
                }

                _cancelToken = new CancellationTokenSource();
                // Progress reports arrive off the UI thread, so each value is set through
                // Dispatcher.Invoke.
                var progress = new Progress<int>(value => { Dispatcher.Invoke(() => ProgressBarValue = value); });

                HierarchyElement resultElement;
                try
                {
                    // The user id falls back to 1 when the provider or its current user is null.
                    resultElement = await _folderTemplateUtils.CreateFromTemplate(
                        parentElement, SelectedTemplate.Folder, TargetFolderName,
                        UserId: _provider?.CurrentUser?.ID ?? 1, progress, _cancelToken.Token);
                    ProgressBarValue = 100;
                }
                catch (OperationCanceledException)
                {
                    // Deliberately discard any OperationCanceledException since this is a controlled error
                    return;
                }
                catch (FaultException<cyroRelFault> faultException)
                {
                    ProgressBarValue = 100;
                    _log.Exception(faultException);

                    // Two message suffixes select specific dialogs; every other fault falls
                    // through to the combined message below.
                    if (faultException.Detail.ErrorCode == cyroRelStatus.Error)
                    {
                        if (faultException.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate1]"))
                        {
                            ShowFolderAlreadyExistsError();
                            return;
                        }
                        else if (faultException.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate2]"))
                        {
                            ShowGenericError(faultException.Detail.ExceptionMessage);
                            return;
                        }
                    }
                    // Error and exception detail messages are joined with ": "; if that yields
                    // nothing, the fault's own Message is used.
                    string errorMessage = new[] { faultException.Detail?.ErrorMessage, faultException.Detail?.ExceptionMessage }.JoinNotNull(": ");
                    if (string.IsNullOrEmpty(errorMessage))
                        errorMessage = faultException.Message;
                    ShowGenericError(errorMessage);
                    return;
                }
                catch (Exception ex)
                {
                    ProgressBarValue = 100;
                    _log.Exception(ex);
                    ShowGenericError(ex.Message);
                    return;
                }


                // Skips the refresh and the closing below, because the window is already gone.
                if (_disposed)
                {
                    // The window has been closed while we are processing.
                    return;
                }

                // Raise the refresh event on the newly created element to display it
                var refreshPayload = new cyroRel.API.Events.TreeItemUriRefreshPayload
                {
                    ItemUri = new Nornenia.Unify.CommonItemURI.ItemURI(resultElement.ItemUri).Parent.Url,
                    ItemUriToSelect = resultElement.ItemUri,
                    RefreshMode = API.Events.TreeRefreshMode.Full
                };
                // Refreshes the new element's parent in full and asks the tree to select the new
                // element.
                _eventAggregator.GetEvent<API.Events.TreeItemUriRefresh>().Publish(refreshPayload);
            }
            finally
            {
                // Runs before the close below, so the busy state is cleared on success and on
                // every early return.
                SetProcessing(false);
            }

            // Reached only when creation succeeded and no return fired.
            DispatcherHelper.InvokeUi(() =>
            {
                this.DialogResult = true;
                Close();
            });
        }

        private void ShowGenericError(string message)
        {
            // The caption names the folder that failed, using the current TargetFolderName.
            CommonService.MessageBoxHelper.ShowFailure(this,
                message,
                string.Format(cyroRel.Plugins.Localization.FolderTemplates_Error_CreateFolder, TargetFolderName));
        }

        private void ShowFolderAlreadyExistsError()
        {
            CommonService.MessageBoxHelper.ShowFailure(this,
                string.Format(cyroRel.Plugins.Localization.FolderTemplates_Error_FolderAlreadyExists, TargetFolderName),
                string.Format(cyroRel.Plugins.Localization.FolderTemplates_Error_CreateFolder, TargetFolderName));
        }

        private void CancelExecute()
        {
            // Cancelling makes a running CreateFromTemplate throw OperationCanceledException,
            // which CreateExecute discards without showing an error.
            _cancelToken?.Cancel();
            DialogResult = false;
            Close();
        }

        public FolderTemplate[] Templates
        {
            get { return _templates; }
            set { SetProperty(ref _templates, value); }
        }
        private FolderTemplate[] _templates;

        public FolderTemplate SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                // Choosing a template overwrites any typed name with the template's default, and a
                // null selection clears it.
                _selectedTemplate = value;
                TargetFolderName = _selectedTemplate?.TargetFolderName;
                // Raised by hand because the field is set directly, so the event fires even when
                // the same template is chosen again.
                RaisePropertyChanged();
            }
        }
        private FolderTemplate _selectedTemplate;

        public string TargetFolderName
        {
            get { return this._targetFolderName; }
            set
            {
                SetProperty(ref this._targetFolderName, value);
            }
        }

        public bool IsProcessingVisible
        {
            get { return _isProcessionVisible; }
            set { SetProperty(ref _isProcessionVisible, value); }
        }
        private bool _isProcessionVisible = false;

        public int ProgressBarValue
        {
            get { return _progressBarValue; }
            set
            {
                // The setter can be called from background threads, so the field and both
                // notifications are updated through the UI dispatcher.
                DispatcherHelper.InvokeUi(() =>
                {
                    SetProperty(ref _progressBarValue, value);
                    RaisePropertyChanged(nameof(ProgressBarIsIndeterminate));
                });
                updateTaskbarItemInfo();
            }
        }
        /// <summary>
        /// Derived from the stored progress value; writes are ignored.
        /// </summary>
        public bool ProgressBarIsIndeterminate
        {
            get => _progressBarValue < 0;
            set { }
        }
        private int _progressBarValue = 0;

        int _processing = 0;
        /// <summary>
        /// A counter rather than a flag lets loading and creation overlap: if loading holds it at 1
        /// and Create raises it to 2, the window stays busy until both have finished.
        /// </summary>
        private bool SetProcessing(bool raise)
        {
            var processing = raise
                    ? Interlocked.Increment(ref _processing)
                    : Interlocked.Decrement(ref _processing);
            var isProcessing = processing > 0;

            DispatcherHelper.InvokeUi(() =>
            {
                IsProcessingVisible = isProcessing;
                // The list is disabled so the selected template cannot change while work runs.
                this.lst.IsEnabled = !isProcessing;
            });

            updateTaskbarItemInfo();

            return isProcessing;
        }

        /// <summary>
        /// Values are copied on the calling thread; not processing gives None, processing at -1
        /// gives Indeterminate, otherwise Normal with value / 100, so 45 becomes 0.45.
        /// </summary>
        private void updateTaskbarItemInfo()
        {
            var progressBarValue = this._progressBarValue;
            var isProcessing = this._processing != 0;
            DispatcherHelper.InvokeUi(() =>
            {
                this.TaskbarItemInfo.ProgressValue = progressBarValue / 100.0;

                var progressState = isProcessing
                    ? progressBarValue < 0
                    ? TaskbarItemProgressState.Indeterminate : TaskbarItemProgressState.Normal
                    : TaskbarItemProgressState.None;
                // Assigned only on change, so repeated progress updates leave the state alone.
                if (progressState != TaskbarItemInfo.ProgressState)
                {
                    TaskbarItemInfo.ProgressState = progressState;
                }
            });
        }

        public bool IsAdmin
        {
            get { return _provider.IsRootAdmin || _provider.IsTenantAdmin; }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Returns false and raises nothing when the new value equals the stored one under the
        /// default comparer.
        /// </summary>
        protected bool SetProperty<TValue>(ref TValue backingField, TValue newValue, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<TValue>.Default.Equals(backingField, newValue))
                return false;

            backingField = newValue;

            RaisePropertyChanged(propertyName);

            return true;
        }
        #endregion

        #region IDataErrorInfo
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Only TargetFolderName is checked; an empty string means valid, otherwise a localization
        /// key string is returned as the message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                if (columnName == nameof(TargetFolderName))
                {
                    if (string.IsNullOrWhiteSpace(TargetFolderName))
                        result = "cyroRel.Resources.Localization.ValidationError_FieldEmpty";
                    else if (!PathHelper.IsValidFolderName(TargetFolderName))
                        result = "cyroRel.Resources.Localization.ValidationError_InvalidFileNameChars";
                }

                return result;
            }
        }
        #endregion
        #endregion

        #region data grid events
        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Moves focus to the name box so the default name can be edited right after picking a
            // template.
            this.txtTargetFolderName.Focus();
        }

        private void lst_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same guard as the Create button, so a double-click during processing does nothing.
            if (CreateCanExecute())
            {
                CreateExecute();
            }
        }
        #endregion

        #region method region
        private async Task GetTemplates()
        {
            SetProcessing(true);
            // Switches to indeterminate only if no other operation has set a progress value.
            if (ProgressBarValue == 0)
            {
                ProgressBarValue = -1;
            }

            try
            {
                if (_disposed) { return; }

                // The loader call itself also runs on the thread pool.
                var templates = await Task.Run(() => _folderTemplateLoader.GetTemplates(_uriInfos));

                // A template is kept only if it passes all three checks against the current URI
                // context.
                var myTemplates =
                    templates
                    .Where(t => _folderTemplateUtils.IsSameSiteAndHierarchy(t, _uriInfos))
                    .Where(t => _folderTemplateUtils.IsAllowedToUse(t, _uriInfos))
                    .Where(t => _folderTemplateUtils.CanCreateBelow(t, _uriInfos))
                    .ToArray();

                // Checked again because the window may have closed during the load.
                if (_disposed) { return; }
                DispatcherHelper.InvokeUi(() => this.Templates = myTemplates);
            }
            catch (Exception ex)
            {
                _log.Exception(ex);
                if (!_disposed)
                {
                    DispatcherHelper.InvokeUi(() => CommonService.MessageBoxHelper.ShowFailure(this, ex.Message, this.Title));
                }
            }
            finally
            {
                // Restores 0 only if the value is still the -1 set above, leaving a value written
                // by a running creation alone.
                if (ProgressBarValue == -1)
                {
                    ProgressBarValue = 0;
                }

                SetProcessing(false);
            }
        }
        #endregion
    }
}
