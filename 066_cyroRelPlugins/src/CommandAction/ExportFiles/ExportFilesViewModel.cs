/*
 * Shows the export window's state while a chosen folder tree of the hierarchy provider is copied
 * to a local folder, then lets the user open the result or the log. `SetFolder` must run first to
 * pick the target; `Process` then fetches the source element and starts a background task. That
 * task scans the tree recursively with `ExportStructure`, which records one `ExportFileEntry` per
 * document in an `ExportFilesBatch` and flags names that break the enabled limits. If any entry is
 * flagged, the user chooses in an error window whether to skip them or cancel. `DownloadFiles`
 * then writes each entry below the target folder, logging to log4net and to a text log file.
 * `ProgressViewModel` and `StatusViewModel` carry the bound progress and status text, and
 * `_shouldCancel` ties the Cancel button to the cancellation token.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.ItemsFetcher;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.ItemsFetcher;
using cyroRel.Plugins.WPF;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using Window = System.Windows.Window;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Windows.Forms;
using OpenFolderDialog = System.Windows.Forms.FolderBrowserDialog;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
    using Localization = cyroRel.Plugins.WPF.Localization;
    /// <summary>
    /// Holds the window's commands, title and two fixed child view models, and runs the scan and
    /// download; one run per `Process` call.
    /// </summary>
    class ExportFilesViewModel : BindableBase
    {
        /// <summary>
        /// Progress bar state; `Percentage` and `Status` are computed from `Value` and `Maximum`,
        /// so changing either raises change notices for both computed properties.
        /// </summary>
        public class ProgressViewModel : ViewModelBase
        {
            #region IsIndeterminate

            private bool _isIndeterminate;
            public bool IsIndeterminate
            {
                get => _isIndeterminate;
                set => SetProperty(ref _isIndeterminate, value);
            }

            #endregion

            #region Maximum

            private double _maximum;
            public double Maximum
            {
                get => _maximum;
                set
                {
                    // `SetProperty` returns true only when the value really changed, so the
                    // derived properties are re-announced only then.
                    if (SetProperty(ref _maximum, value))
                    {
                        RaisePropertyChanged(nameof(Percentage));
                        RaisePropertyChanged(nameof(Status));
                    }
                }
            }

            #endregion

            #region Value

            private double _value;
            public double Value
            {
                get => _value;
                set
                {
                    if (SetProperty(ref _value, value))
                    {
                        RaisePropertyChanged(nameof(Percentage));
                        RaisePropertyChanged(nameof(Status));
                    }
                }
            }

            #endregion

            #region Composed

            public string Status => $@"{Percentage}%";

            /// <summary>
            /// Value 25 with Maximum 200 gives 25 / 200 * 100 = 12.5, shown by `Status` as "12.5%".
            /// </summary>
            public double Percentage
            {
                get
                {
                    // With no maximum yet, 0 is returned instead of dividing by zero, which for
                    // doubles would give NaN or infinity.
                    if (Maximum == 0) { return 0; }
                    return Convert.ToDouble(Value / Maximum * 100);
                }
            }

            #endregion
        }

        /// <summary>
        /// Status texts for the window: the current step, the folder path, a nested location trail
        /// built by `PushLocation`/`PopLocation`, and the fetch counts in `Found`.
        /// </summary>
        public class StatusViewModel : ViewModelBase
        {
            #region Text

            private string _text;
            public string Text
            {
                get => _text;
                set => SetProperty(ref _text, value);
            }

            #endregion

            #region Path

            private string _path;
            public string Path
            {
                get => _path; set
                {
                    if (SetProperty(ref _path, value))
                    {
                        RaisePropertyChanged(nameof(LocationAndPathVisibility));
                    }
                }
            }

            #endregion

            #region Location

            private string _location;
            public string Location
            {
                get => _location; private set
                {
                    if (SetProperty(ref _location, value))
                    {
                        RaisePropertyChanged(nameof(LocationAndPathVisibility));
                    }
                }
            }

            #endregion

            #region LocationVisibility

            /// <summary>
            /// The path/location area stays visible as long as either of the two strings has text;
            /// it collapses only when both are null or empty.
            /// </summary>
            public Visibility LocationAndPathVisibility =>
                string.IsNullOrEmpty(Path) && string.IsNullOrEmpty(Location) ? Visibility.Collapsed : Visibility.Visible;
            #endregion

            #region Found

                private string _found;
                public string Found
                {
                    get => _found;
                    set => SetProperty(ref _found, value);
                }

            #endregion

            #region Methods

            /// <summary>
            /// Appends one level to the location trail and returns the previous trail so the caller
            /// can restore it with `PopLocation`; pairs of calls must nest like a stack. The index
            /// is shown one-based: starting from an empty trail, `PushLocation(0, 3)` yields the
            /// localized text built from 1 and 3, and a further `PushLocation(4, 10)` appends " / "
            /// plus the text built from 5 and 10.
            /// </summary>
            public string PushLocation(int current, int total)
            {
                var oldLocation = Location;

                var result = new StringBuilder(oldLocation);
                if (!string.IsNullOrEmpty(oldLocation))
                {
                    result.Append(" / ");
                }

                result.AppendFormat(Localization.ExportFiles_Location, current + 1, total);

                Location = result.ToString();
                return oldLocation;
            }

            /// <summary>
            /// Restores the trail saved by the matching `PushLocation`; passing null clears it.
            /// </summary>
            public void PopLocation(string oldLocation)
            {
                Location = oldLocation;
            }

            #endregion
        }

        #region ExportLimit
        
        /// <summary>
        /// One rule for the scan: a numeric threshold, a boolean value used by the path-character
        /// rule, the status it sets on an entry, and whether the rule is enabled.
        /// </summary>
        class ExportLimit
        {
            public int defaultIntValue = int.MinValue;
            public bool defaultboolValue = true;
            public ExportEntryStatus LinkedEntryStatus;
            public bool UseLimit;

            public ExportLimit(int defi,bool defb, ExportEntryStatus status,bool useLimit)
            {
                defaultIntValue = defi;
                defaultboolValue = defb;
                LinkedEntryStatus = status;
                UseLimit = useLimit;
            }
        }

        #endregion ExportLimit

        #region ExportLimitation

        class ExportLimitation
        {
            private readonly List<ExportLimit> limits = new List<ExportLimit>();

            /// <summary>
            /// Only the file-name length (over 100), folder depth (over 10) and path-character
            /// rules are enabled; the folder-name and complete-path rules are present but switched
            /// off, so checks against them change nothing.
            /// </summary>
            public ExportLimitation()
            {
                limits.Add(new ExportLimit(10, true, ExportEntryStatus.ErrorMaxFolderNameLength, false));
                limits.Add(new ExportLimit(100, true, ExportEntryStatus.ErrorMaxFileNameLength, true));
                limits.Add(new ExportLimit(255, true, ExportEntryStatus.ErrorMaxCompletePathNameLength, false));
                limits.Add(new ExportLimit(10, true, ExportEntryStatus.ErrorMaxFolderLevel, true));
                limits.Add(new ExportLimit(10, true, ExportEntryStatus.ErrorUseOnlyWindowsPathCharacters, true));
            }

            /// <summary>
            /// If the rule for `status` is enabled and `realValue` exceeds its threshold, the
            /// entry's status becomes `status`. Each call can overwrite an earlier flag, so when
            /// several rules fail the last check made wins. Example: a 120-character file name
            /// against the threshold of 100 sets ErrorMaxFileNameLength.
            /// </summary>
            public void CheckLimit(ref ExportFileEntry efe, int realValue, ExportEntryStatus status)
            {
                if (UseLimitation(status))
                {
                    var DefaultValue = (int)GetDefaultValue(status);
                    if (realValue > DefaultValue)
                    {
                        efe.DownloadStatus = status;
                    }
                }
            }

            /// <summary>
            /// `FindLast` means a later entry for the same status would take precedence; a status
            /// with no entry counts as disabled.
            /// </summary>
            public bool UseLimitation(ExportEntryStatus status)
            {
                var limit = limits.FindLast(x => x.LinkedEntryStatus == status );
                return limit != null ? limit.UseLimit : false;
                
            }

            /// <summary>
            /// Returns the rule's value boxed: the boolean for the path-character rule, the integer
            /// threshold for every other listed status, and -1 when the status has no entry.
            /// </summary>
            private object GetDefaultValue(ExportEntryStatus status)
            {
                var limit = limits.FindLast(x => x.LinkedEntryStatus == status);
                if (limit != null)
                {
                    if (status == ExportEntryStatus.ErrorUseOnlyWindowsPathCharacters)
                    {
                        return limit.defaultboolValue;
                    }
                    return limit.defaultIntValue;
                }

                return -1;
            }

        }
        #endregion ExportLimitation

        #region Private members
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.ExportFiles"); 
        readonly IHierarchyProvider _provider;
        readonly string _itemUri;
        readonly Window _window;
        bool __shouldCancel;
        /// <summary>
        /// Static, so its value is shared by every instance of this view model, not just the
        /// current window.
        /// </summary>
        private static bool _isFinished = false;
        /// <summary>
        /// Created inside the background task of `Process`; `_shouldCancel` cancels it, and the
        /// task's `finally` disposes it and clears this field.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        string _targetFolder;
        string _button_CancelClose_Label;
        
        private string _windowTitle;

        ItemsFetcherFactory _itemsFetcherFactory;
        #endregion

        #region Properties

        /// <summary>
        /// Setting this to true also cancels the running token, so the recursive scan, which checks
        /// this flag, and the download loop, which checks the token, stop together.
        /// </summary>
        bool _shouldCancel
        {
            get => __shouldCancel;
            set
            {
                if (value == true)
                {
                    _cancellationTokenSource?.Cancel();

                }
                __shouldCancel = value;
            }
        }

        public DelegateCommand Button_Open { get; }
        public DelegateCommand Button_OpenLog { get; }
        public DelegateCommand Button_CancelClose { get; }
        public string Button_CancelClose_Label
        {
            get => _button_CancelClose_Label;
            private set => SetProperty(ref _button_CancelClose_Label, value);
        }

        /// <summary>
        /// Folder for the text log, set from a temporary-files root on the first `Process` call;
        /// null before that.
        /// </summary>
        string InternalLogPath { get; set; }
        string InternalLogFileName => Path.Combine(InternalLogPath, "exportlog.txt");
        /// <summary>
        /// Must be assigned by the window before `Button_CancelClose_Execute` runs, because that
        /// method calls it without a null check.
        /// </summary>
        public Action CloseWindow { get; set; }
        #endregion Properties

        #region Design Time constructor
        bool useAutomaticPathShortening = true;
        /// <summary>
        /// Fills both child view models with sample data; the `Obsolete` attribute with `true`
        /// makes any call from code a compile error.
        /// </summary>
        [Obsolete("Design Time Contructor", true)]
        public ExportFilesViewModel()
        {
            Progress.IsIndeterminate = true;
            Progress.Maximum = 1234;
            Progress.Value = 123.4;
            Status.Text = "status.Text1 status.Text2 status.Text3 status.Text4 status.Text5 status.Text6 status.Text7 status.Text8";
            Status.Path = "status.Path1 / status.Path2 / status.Path3 / status.Path4 / status.Path5 / status.Path6 / status.Path7 / status.Path8";
            Status.Found = new FetchedInfo { Elements = 123456, Documents = 78901 } + $@" status.Found1 status.Found2 status.Found3 status.Found4 status.Found5 status.Found6 status.Found7 status.Found8";

            Status.PushLocation(956, 10000);
            Status.PushLocation(1570, 8000);
            Status.PushLocation(1570, 8000);
            Status.PushLocation(1570, 8000);
            Status.PushLocation(1570, 8000);
        }
        #endregion Design Time constructor

        #region Main Use Constructor
        private ExportFilesViewModel.ProgressViewModel _progressViewModel = new ExportFilesViewModel.ProgressViewModel();

        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }
            set
            {
                this.SetProperty(ref _windowTitle, value);
            }
        }

        /// <summary>
        /// The setter ignores its value, so the instance created with the field is the only one
        /// ever bound; the same holds for `Status`.
        /// </summary>
        public ProgressViewModel Progress { get => _progressViewModel; set { } }
        private StatusViewModel _statusViewModel = new StatusViewModel();
        public StatusViewModel Status { get => _statusViewModel; set { } }
        
        /// <summary>
        /// `owner` is used later as the owner of the error window when it is on screen.
        /// </summary>
        public ExportFilesViewModel(IHierarchyProvider provider, string uri, Window owner)
        {
            _provider = provider;
            _itemUri = uri;
            _window = owner;

            #region delegateCommands
            Button_Open = new DelegateCommand(Button_Open_Execute, Button_Open_CanExecute);
            Button_OpenLog = new DelegateCommand(Button_OpenLog_Execute, Button_OpenLog_CanExecute);
            Button_CancelClose = new DelegateCommand(Button_CancelClose_Execute, Button_CancelClose_CanExecute);
            #endregion delegateCommands

            Button_CancelClose_Label = Localization.ExportFiles_Cancel;

            Progress.Maximum = 100;
            Progress.Value = 0;
        }
        #endregion Main Use Constructor

        #region DelegateCommands
        /// <summary>
        /// The Open button stays disabled until a download run has finished.
        /// </summary>
        public bool Button_Open_CanExecute()
        {
            return _isFinished;
        }

        public void Button_Open_Execute()
        {
            if (!string.IsNullOrEmpty(_targetFolder))
            {
                OpenExplorer(_targetFolder);
            }
        }

        /// <summary>
        /// `Path.Combine` throws while `InternalLogPath` is still null, so the exception is turned
        /// into a disabled button instead of failing the binding.
        /// </summary>
        public bool Button_OpenLog_CanExecute()
        {
            try
            {
                var result = File.Exists(InternalLogFileName);
                return result;
            }
            catch
            {
                return false;
            }

        }

        public void Button_OpenLog_Execute()
        {
            if (Button_OpenLog_CanExecute())
            {
                OpenExplorer(InternalLogFileName);
            }
        }

        /// <summary>
        /// Setting `_shouldCancel` cancels the current token; the button is re-evaluated so it
        /// disables itself while the cancelled run is still going.
        /// </summary>
        public void Button_CancelClose_Execute()
        {
            _shouldCancel = true;
            Button_CancelClose.RaiseCanExecuteChanged();
            CloseWindow();
        }
        /// <summary>
        /// Enabled once the run has finished, or while no cancel has been asked for; disabled only
        /// between a cancel request and the end of the run.
        /// </summary>
        public bool Button_CancelClose_CanExecute()
        {
            if (_isFinished)
            {
                return true;
            }
            else if(!_shouldCancel)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shows a folder picker and stores the chosen path as the export target; returns false and
        /// leaves the target unchanged if the user does not confirm.
        /// </summary>
        public bool SetFolder()
        {
            OpenFolderDialog dialog = new OpenFolderDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _targetFolder = dialog.SelectedPath;
                return true;
            }

            return false;
        }
        #endregion DelegateCommands

        #region Process

        /// <summary>
        /// Prepares the run on the calling thread, then does the scan and download in a task
        /// started with `Task.Factory.StartNew`. The outer catch covers only the synchronous part;
        /// exceptions rethrown inside the task stay on that task.
        /// </summary>
        public void Process(string itemUri)
        {
            try
            {
                // Without a target folder from `SetFolder` nothing is started.
                if (string.IsNullOrEmpty(_targetFolder))
                {
                    return;
                }
                if (string.IsNullOrEmpty(InternalLogPath))
                {
                    // Only the root path of the temporary-files manager is kept; `InternalLog`
                    // checks that the folder exists before writing, so the file log is skipped if
                    // it is gone.
                    using (var tempFileManager = new Nornenia.Unify.Common.TempFileManagers.TempFileManager(null))
                    {
                        InternalLogPath = tempFileManager.RootPath;
                    }
                }
                // Resets shared flags before the buttons re-query their state for the new run.
                _isFinished = false;

                _shouldCancel = false;
                Button_Open.RaiseCanExecuteChanged();
                Button_OpenLog.RaiseCanExecuteChanged();
                Button_CancelClose.RaiseCanExecuteChanged();
                // Blocks until the source element is loaded; a failed fetch is only logged and the
                // window stays in its idle state.
                var sourceEleTask = AsyncHelpers.RunSync(() => _provider.Element_GetAsync(itemUri));

                if (sourceEleTask.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    _log.Error($"Cant open>{itemUri}");
                    return;
                }
                WindowTitle = Localization.ExportFiles_WindowTitle.Format(sourceEleTask.Result.WebDavName);
                
                Progress.IsIndeterminate = true;

                var efb = new ExportFilesBatch();

                efb.StartedOn = DateTime.Now;
                efb.TargetFolder = _targetFolder;
                efb.BaseFolderUri = itemUri;
                Task.Factory.StartNew(() =>
                {
                    CancellationTokenSource cts;
                    // The local copy lets the `finally` block dispose exactly this source even if
                    // the field is replaced by a later run.
                    cts = _cancellationTokenSource = new CancellationTokenSource();

                    var fetched = new FetchedInfo();
                    try
                    {
                        try
                        {
                            Status.Text = Localization.ExportFiles_StatusScanning;

                            var limit = new ExportLimitation();
                            // Scans from the selected item with an empty relative root, so its
                            // top-level documents land directly in the target folder.
                            AsyncHelpers.RunSync(() => ExportStructure(itemUri, efb, string.Empty, sourceEleTask.Result.WebDavName, string.Empty, limit, fetched, cts.Token));

                            // The bar switches from indeterminate to a count of all scanned
                            // entries.
                            Progress.Maximum = efb.ExportEntries.Count;
                            Progress.IsIndeterminate = false;
                        }
                        catch (Exception ex)
                        {
                            Status.Text = Localization.ExportFiles_ScanningFailed.Format(ex.Message);
                            _log.Error(Localization.ExportFiles_ScanningFailed.Format(ex.Message), ex);
                            throw;
                        }

                        bool skipErrors = false;

                        // Any entry not left Pending was flagged by a limit during the scan, so
                        // the user decides before anything is written.
                        if (efb.ExportEntries.Count(x => x.DownloadStatus != ExportEntryStatus.Pending) > 0)
                        {
                            DispatcherHelper.InvokeUi(() =>
                            {
                                var window = new ExportErrorsWindow(efb.ExportEntries.FindAll(x => x.DownloadStatus != ExportEntryStatus.Pending));
                                // The owner is set only when the window is connected to a
                                // presentation source, since a hidden or closed owner cannot own a
                                // dialog.
                                if (System.Windows.PresentationSource.FromVisual(_window) != null)
                                {
                                    window.Owner = _window;
                                }
                                // Confirming the dialog takes over its skip choice; closing or
                                // rejecting it cancels the run and closes this window.
                                if (window.ShowDialog() is true)
                                {
                                    skipErrors = window.SkipErrors;
                                }
                                else
                                {
                                    Button_CancelClose_Execute();
                                }
                            });
                        }

                        // Also skipped when the user pressed Cancel during the scan.
                        if (_shouldCancel == false)
                        {
                            try
                            {
                                Status.Path = null;
                                // Clears the scan's location trail before the download phase.
                                Status.PopLocation(null);

                                Status.Text = Localization.ExportFiles_Downloading;
                                AsyncHelpers.RunSync(() => DownloadFiles(efb, skipErrors, fetched, cts.Token));

                                // Counts over the whole batch, so entries left with a limit status
                                // are counted in neither number.
                                var downloaded = efb.ExportEntries.Count(x => x.DownloadStatus == ExportEntryStatus.OK);
                                var Donwloaderror = efb.ExportEntries.Count(x => x.DownloadStatus == ExportEntryStatus.ErrorDownload);

                                Status.Text = Localization.ExportFiles_Log.Format(downloaded.ToString(), Donwloaderror.ToString());
                            }
                            catch (Exception ex)
                            {
                                Status.Text = Localization.ExportFiles_DonwloadFailed.Format(ex.Message);
                                throw;
                            }
                        }

                        // Runs after a completed or cancelled run; the button label becomes OK.
                        DispatcherHelper.InvokeUi(() =>
                        {
                            Button_CancelClose.RaiseCanExecuteChanged();
                            Button_CancelClose_Label = Localization.Button_OK;
                        });
                    }
                    finally
                    {
                        cts.Dispose();
                        // Clears the field only if it still refers to this run's source, so a
                        // newer run's source is left alone.
                        if (cts == _cancellationTokenSource)
                        {
                            _cancellationTokenSource = null;
                        }
                    }
                });

            }
            catch(Exception ex)
            {
                // Reached only by errors during the synchronous setup above.
                _log.Error("ExportFiles error", ex);
                System.Windows.MessageBox.Show(Localization.ExportFiles_ErrorMsgBox, "cyroRel", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private string GetShortPathName(string longPath)
        {
            return longPath;
        }

        /// <summary>
        /// Resolves both paths with `GetFullPath` and compares them case-insensitively after
        /// trimming trailing separators. Example: with base C:\Out, C:\Out\..\Other\a.txt resolves
        /// to C:\Other\a.txt and is rejected; C:\Output\x is rejected too, because the prefix test
        /// appends a separator.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            var basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes to log4net at Debug or Error level and, when the log folder exists, appends a
        /// line to the log file: the date and time padded to 20 characters, an "Error: " marker for
        /// errors, then the message.
        /// </summary>
        void InternalLog(string message, bool isError)
        {
            if (isError == false)
            {
                _log.Debug(message);
            }
            else
            {
                _log.Error(message);
            }

            if (Directory.Exists(InternalLogPath))
            {
                using (var streamWriter = File.AppendText(InternalLogFileName))
                {
                    var logTime = $"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToShortTimeString()}";
                    streamWriter.WriteLine(logTime.PadRight(20) + (isError == true ? "Error: " : string.Empty) + message);
                }
            }
        }
        /// <summary>
        /// Created on first use; its callback puts each progress value the fetcher reports into
        /// `Status.Found`.
        /// </summary>
        ItemsFetcherFactory ItemsFetcherFactory => _itemsFetcherFactory ?? (_itemsFetcherFactory = new ItemsFetcherFactory(_provider,
            (i) => Status.Found = i, null));

        /// <summary>
        /// Recursively walks one folder: first its documents, then its child elements, appending an
        /// entry to `meta` for each kept document. `currentRoot` is the backslash-prefixed path
        /// relative to the target folder, empty at the top; `currentFolderName` is the folder's own
        /// name.
        /// </summary>
        async Task ExportStructure(string uri, ExportFilesBatch meta, string currentRoot, string rootFolderName, string currentFolderName, ExportLimitation limit, FetchedInfo fetched, CancellationToken cancellationToken)
        {
            // `uri` and `rootFolderName` must be non-empty; `currentRoot` and `currentFolderName`
            // may be empty but not null.
            if (string.IsNullOrEmpty(uri)) { throw new ArgumentNullException(nameof(uri)); }
            if (meta == null) { throw new ArgumentNullException(nameof(meta)); }
            if (currentRoot == null) { throw new ArgumentNullException(nameof(currentRoot)); }
            if (string.IsNullOrEmpty(rootFolderName)) { throw new ArgumentNullException(nameof(rootFolderName)); }
            if (currentFolderName == null) { throw new ArgumentNullException(nameof(currentFolderName)); }
            if (limit == null) { throw new ArgumentNullException(nameof(limit)); }
            if (fetched == null) { throw new ArgumentNullException(nameof(fetched)); }

            #region documents

            // A null result ends this folder without visiting its child elements.
            var documents = await ItemsFetcherFactory.ItemsFetcher.GetDocumentsWithPaging(uri, fetched, cancellationToken).ConfigureAwait(true);

            if (documents == null)
            {
                return;
            }


            // At the top level the relative root is empty, so the status shows the source
            // element's name instead.
            var folderInfo = currentRoot;
            if (string.IsNullOrEmpty(folderInfo))
            {
                folderInfo = rootFolderName;
            }

            Status.Path = folderInfo;
            foreach (var i in documents)
            {
                String subject = null;
                // Only e-mails and documents are exported; any other item type is skipped.
                if (i is SimpleEmail email)
                {
                    subject = email.Subject;
                }
                else if (i is SimpleDocument document)
                {
                }
                else
                {
                    continue;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                 // Each entry starts as Pending; the checks below replace that status when an
                 // enabled rule fails.
                 ExportFileEntry efe = new ExportFileEntry() { DownloadStatus = ExportEntryStatus.Pending };

                limit.CheckLimit(ref efe, currentFolderName.Length, ExportEntryStatus.ErrorMaxFolderNameLength);
                limit.CheckLimit(ref efe, i.WebDavName.Length, ExportEntryStatus.ErrorMaxFileNameLength);
                // Depth is the number of backslashes in the relative root: \A\B gives 2, so more
                // than 10 nested levels flag the entry.
                limit.CheckLimit(ref efe, currentRoot.Count(c => c == '\\'), ExportEntryStatus.ErrorMaxFolderLevel);

                efe.Webdavname = i.WebDavName;
                efe.Filesize = i.FileSize;
                efe.URI = i.ItemUri;

                try
                { 
                    // `GetFullPath` throws for a name that cannot form a valid Windows path, which
                    // sends the entry to the catch below.
                    string fullPath = Path.GetFullPath(Path.Combine(meta.TargetFolder + currentRoot, i.WebDavName));

                    limit.CheckLimit(ref efe, (currentRoot + i.WebDavName).Length, 
                        ExportEntryStatus.ErrorMaxCompletePathNameLength);
                }
                catch
                {
                    // The entry is marked invalid in any case, and gets the path-character status
                    // only when that rule is enabled.
                    efe.IsValid = false;
                    if (limit != null && limit.UseLimitation(ExportEntryStatus.ErrorUseOnlyWindowsPathCharacters) == true)
                    {
                        efe.DownloadStatus = ExportEntryStatus.ErrorUseOnlyWindowsPathCharacters;
                    }
                }

                // Entries store the folder path relative to the target, not the full local path.
                efe.LocalPath = currentRoot;
                meta.AddEntry(efe);
            }

            #endregion
            // Child elements are fetched only after all documents of this folder were handled.
            var items = await ItemsFetcherFactory.ItemsFetcher.GetChildElementsPaging(uri, fetched, null, cancellationToken).ConfigureAwait(true);

            {
                if (items == null)
                {
                    return;
                }

                for (int j = 0; j < items.Count; j++)
                {
                    // The `_shouldCancel` setter cancels the token as well, so this flag and the
                    // token agree.
                    if (_shouldCancel)
                    {
                        return;
                    }

                    // Each subfolder adds its index and the sibling count to the trail, and the
                    // saved trail is restored after the recursive call returns.
                    var oldLocationText = Status.PushLocation(j, items.Count);

                    // For a root \A and child B this gives \A\B.
                    string newRoot = $"{currentRoot}\\{items[j].WebDavName}";
                    await ExportStructure(items[j].ItemUri, meta, newRoot, rootFolderName, items[j].WebDavName, limit, fetched, cancellationToken);
                    meta.lastChange = DateTime.Now;

                    Status.PopLocation(oldLocationText);
                }
            }

        }

        /// <summary>
        /// Writes the scanned entries below `meta.TargetFolder`, setting each to OK or
        /// ErrorDownload and logging every outcome. When it completes, the UI thread marks the run
        /// finished and refreshes the buttons.
        /// </summary>
        private async Task DownloadFiles(ExportFilesBatch meta, bool skipErrors, FetchedInfo fetched, CancellationToken cancellationToken)
        {
            List<ExportFileEntry> toDownload;

            // With `skipErrors` only Pending entries are processed; otherwise flagged entries are
            // attempted as well.
            if (skipErrors)
            {
                toDownload = meta.ExportEntries.FindAll(x => x.DownloadStatus == ExportEntryStatus.Pending);
            }
            else
            {
                toDownload = meta.ExportEntries;
            }

            var errors = 0;

            // Counts errors for this run and the shared fetch info; the log button is refreshed on
            // the first error, after its log line has been written.
            Action raiseError = () =>
            {
                errors++;
                fetched.Errors++;
                Status.Found = fetched.ToString();
                if (errors == 1)
                {
                    Button_OpenLog.RaiseCanExecuteChanged();
                }
            };

            InternalLog($"Downloading {toDownload.Count} files...", false);

            Progress.Maximum = toDownload.Count;

            for (int i = 0; i < toDownload.Count; i++)
            {
                var oneItem = toDownload[i];

                // Built only when a log line needs it; absent fields are left out and the position
                // shown is the zero-based loop index.
                Func<string> docInfo = () => new[]
                    {
                        string.IsNullOrEmpty(oneItem.Webdavname) ? null : $@"WebDavName={oneItem.Webdavname.FormatValue()}",
                        string.IsNullOrEmpty(oneItem.Subject) ? null : $@"Subject={oneItem.Subject.FormatValue()}",
                        string.IsNullOrEmpty(oneItem.URI) ? null : $@"ItemURI={oneItem.URI.FormatValue()}",
                        oneItem.Filesize != 0 ? $@"Size={oneItem.Filesize.FormatValue()} bytes" : null,
                        $@"({i:#,##0} of {toDownload.Count:#,##0})",
                    }
                    .Where(a => a != null).JoinNotNullOrEmpty(@", ");

                // Returning here also skips the final UI block, so `_isFinished` stays false after
                // a cancelled download.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                try
                {
                    // Counts every entry of the batch that is no longer Pending, including those
                    // flagged during the scan.
                    Progress.Value = meta.ExportEntries.Count(x => x.DownloadStatus != ExportEntryStatus.Pending);
                    Status.Text = Localization.ExportFiles_DownloadingFiles.Format(oneItem.Webdavname);
                    var folders = (oneItem.LocalPath?.Split('/') ?? Array.Empty<string>());
                    Status.Path = $@"/ {new[] { string.Empty }.Concat(folders.Where(a => a != null)).JoinNotNullOrEmpty(@" / ")}";

                    // The relative root begins with a backslash, so plain concatenation yields,
                    // for example, C:\Out plus \A\B as C:\Out\A\B.
                    var targetFolderPath = meta.TargetFolder + oneItem.LocalPath;
                    string localPath = Path.Combine(targetFolderPath, oneItem.Webdavname);

                    // Names coming from the provider could contain parts such as .. that resolve
                    // outside the target; such entries are refused and logged.
                    if (!IsWithinFolder(meta.TargetFolder, targetFolderPath) || !IsWithinFolder(meta.TargetFolder, localPath))
                    {
                        oneItem.DownloadStatus = ExportEntryStatus.ErrorDownload;
                        InternalLog($"ERROR Downloading document: {docInfo()}, local path {localPath} is outside of target folder {meta.TargetFolder}", true);
                        raiseError();
                        continue;
                    }

                    // A failure to create the folder is recorded for this entry only, and the loop
                    // continues.
                    if (!Directory.Exists(targetFolderPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(targetFolderPath);
                        }
                        catch (Exception ex)
                        {
                            oneItem.DownloadStatus = ExportEntryStatus.ErrorDownload;
                            InternalLog($"ERROR Downloading document: {docInfo()}, cannot create local directory: {targetFolderPath} because of: {ex.Message}", true);
                            raiseError();
                            continue;
                        }
                    }

                    // Existing files are never overwritten; they are treated as already
                    // downloaded.
                    if (!File.Exists(localPath))
                    {
                        if (useAutomaticPathShortening)
                        {
                            localPath = GetShortPathName(localPath);
                        }

                        var downloadTask = await _provider.Document_DownloadAsync(oneItem.URI, localPath).ConfigureAwait(true);

                        if (downloadTask == null)
                        {

                        }
                        else if (downloadTask.OperationResult == HierarchyProviderOperationResult.Success)
                        {
                            oneItem.DownloadStatus = ExportEntryStatus.OK;

                            InternalLog($"Downloaded: {docInfo()}", false);
                        }
                        else
                        {
                            var error = string.Empty;

                            if (downloadTask.Exception != null)
                            {
                                error = downloadTask.Exception.Message;
                            }
                            oneItem.DownloadStatus = ExportEntryStatus.ErrorDownload;
                            // Logs the provider's exception message when present, otherwise an
                            // empty error text.
                            InternalLog($"ERROR Downloading document: {docInfo()} to {targetFolderPath}, error: {error}", true);
                            raiseError();
                        }
                    }
                    else
                    {
                        oneItem.DownloadStatus = ExportEntryStatus.OK;

                        InternalLog($"SKIPPING File already exists: {docInfo()}", false);
                    }
                }
                catch (Exception ex)
                {
                    // Any other failure, such as invalid path characters, marks just this entry
                    // and the loop goes on.
                    oneItem.DownloadStatus = ExportEntryStatus.ErrorDownload;
                    InternalLog($"ERROR Downloading document: {docInfo()}, error: {ex.Message}", true);
                    raiseError();
                }
            }


            InternalLog($"Downloading finished with {errors} errors", false);

            DispatcherHelper.InvokeUi(() =>
            {
                // With zero entries `Percentage` would show 0, so the maximum is raised to 1 and
                // the bar ends at 100%.
                if (Progress.Maximum == 0)
                {
                    Progress.Maximum = 1;
                }

                Progress.Value = Progress.Maximum;

                // Enables the Open button and lets Cancel/Close stay available now that the run is
                // over.
                _isFinished = true;
                Button_Open.RaiseCanExecuteChanged();
                Button_OpenLog.RaiseCanExecuteChanged();
                Button_CancelClose.RaiseCanExecuteChanged();
            });
        }
        /// <summary>
        /// Open explorer and select specified path.
        /// </summary>
        /// <param name="folderPath"></param>
        void OpenExplorer(string folderPath)
        {
            // Does nothing once a cancel was requested.
            if (_shouldCancel)
            {
                return;
            }
            var result = folderPath;

            // Explorer's /Select switch opens the parent folder with the given item selected.
            ProcessHelper.StartExplorer(@"/Select, ""{0}""".Format(result));
        }
        #endregion process
    }
}
