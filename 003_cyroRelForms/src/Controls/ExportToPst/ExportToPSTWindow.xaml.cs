/*
 * Exports e-mails into a PST file, starting either from a folder subtree of the hierarchy provider
 * or from a free-text search. Button_Start_Execute picks one of two Start methods, which makes a
 * cache folder named by an MD5 hash of the root URI or query text, loads or creates an ExportBatch
 * file "mails.xml" there, and hands the rest to a background task. That task fills the batch with
 * export entries, by walking the folder tree or by paging the search, then downloads each entry
 * into the cache folder and runs an external converter process that builds the PST. The batch is
 * saved after each download, so CheckResumableExports can offer an interrupted run again. One
 * CancellationTokenSource, shared by Cancel/Close, Dispose and every run, stops the work between
 * items, while the bound Progress, Maximum and StatusProgress properties are set from the
 * background task.
 */
using System;
using System.Windows;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Common.WPF;
using System.Collections.Generic;
using cyroRel.Common;
using cyroRel.API;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Serilog;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;
using DispatcherHelper = cyroRel.Utils.DispatcherHelper;
using FormatExtensions = cyroRel.Utils.FormatExtensions;
using System.Linq;
using NewResult = cyroRel.API.HierarchyProviderResult<Nornenia.Unify.Common.SearchResult>;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using cyroRel.Common.WPF.ItemsFetcher;
using cyroRel.API.ItemsFetcher;
using cyroRel.Resources;
using Prism.Mvvm;
using System.Runtime.CompilerServices;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.ExportToPst;

public class ExportToPSTViewModel : BindableBase, IDisposable
{
    private static readonly ILogger _log = Log.ForContext<ExportToPSTViewModel>();
    private const string TITLEPREFIX = "title:";
    /// <summary>
    /// Number of download attempts per entry before its status keeps the error text.
    /// </summary>
    private const int DOWNLOADTRIES = 2;
    /// <summary>
    /// Used as the search page size, and DownloadFiles runs an extra converter pass when the entry
    /// count is an exact multiple of it.
    /// </summary>
    private const int PUSHMAILLIMIT = 1000;

    private readonly IHierarchyProvider _provider;
    private readonly IExportToPstUtils _utils;

    private string _internalLogPath = string.Empty;
    private string _selectedUri = string.Empty;

    /// <summary>
    /// _isRunning is set by Start and disables Start, Browse and the options; _running is true only
    /// while a background export task runs.
    /// </summary>
    private bool _isRunning, _running;
    /// <summary>
    /// Becomes false once a resume is accepted, which turns OptionsEnabled off so the restored
    /// settings cannot be edited.
    /// </summary>
    private bool _notContinueMode = true;

    private SearchQuery? __searchQuery;
    private ItemsFetcherFactory? _itemsFetcherFactory;
    private string? __baseFolder;
    private bool __flatChecked = true, __folderStructureChecked;
    private bool _separateFolderForEachUser;
    private string? __outputPath;

    private string? __status;
    private double __maximum, __progress;
    private string? __statusProgress;

    public Window? Owner { get; set; }
    public Action CloseWindow { get; set; }
    public DelegateCommand Button_Start { get; }
    public DelegateCommand Button_CancelClose { get; }
    public DelegateCommand Button_Browse { get; }

    /// <summary>
    /// Commands are created first, since their CanExecute methods read fields of this instance.
    /// utilsForTest lets a test replace the hashing, bitness and entry-building helpers. The token
    /// source is made once, so a single cancel affects every later run of this instance.
    /// </summary>
    public ExportToPSTViewModel(IHierarchyProvider provider, IExportToPstUtils? utilsForTest = null)
    {
        Button_Start = new(Button_Start_Execute, Button_Start_CanExecute);
        Button_CancelClose = new(Button_CancelClose_Execute, Button_CancelClose_CanExecute);
        Button_Browse = new(Button_Browse_Execute, Button_Browse_CanExecute);

        _provider = provider;
        _utils = utilsForTest ?? new ExportToPstUtils();
        _cancellationTokenSource = new CancellationTokenSource();
    }

    public SearchQuery? SearchQuery
    {
        get => __searchQuery;
        set
        {
            // SetProperty returns true only when the value actually changed, so
            // IsSeparateFolderPerUserEnabled is re-raised only then.
            if (SetProperty(ref __searchQuery, value))
                RaisePropertyChanged("IsSeparateFolderPerUserEnabled");
        }
    }

    public string? SelectedUri
    {
        get => _selectedUri;
        set
        {
            // Unlike the other setters, this one has no equality check and always raises the
            // dependent property.
            _selectedUri = value!;
            RaisePropertyChanged("IsSeparateFolderPerUserEnabled");
        }
    }


    /// <summary>
    /// Scans each subfolder of the cache folder for "mails.xml"; folders without one are skipped
    /// and left alone. The first batch found is offered: Yes restores the options and progress and
    /// returns true; any other answer deletes that folder and stops the scan, so at most one batch
    /// is offered per call and false is returned.
    /// </summary>
    public bool CheckResumableExports()
    {
        string[] directories = Directory.GetDirectories(Path.Combine(_provider.Configuration.CacheFolder));
        foreach (string directory in directories)
        {
            string batchPath = Path.Combine(directory, "mails.xml");

            if (!File.Exists(batchPath))
                continue;

            ExportBatch batch = new ExportBatch(batchPath);
            batch.Load(batchPath);

            if (MessageBox.Show(
                Localization.PstExport_Resume + Environment.NewLine +
                batch.StoreTitle + Environment.NewLine + batch.StartedOn.ToString(),
                Localization.Window_Title, MessageBoxButton.YesNo, MessageBoxImage.Question
            ) == MessageBoxResult.Yes)
            {
                SelectedUri = batch.RootURI;
                Basefolder = batch.Basefolder;
                OutputPath = batch.PstTargetPath;
                SeparateFolders = batch.SeparateFoldersPerUser;
                // Falls back to 10 when the batch holds no count, so the percentage in Progress
                // has a non-zero divisor.
                Maximum = batch.NumberOfItems > 0 ? batch.NumberOfItems : 10;
                // Counts entries with any non-empty status, both "Ok" and error text; for example
                // 3 handled out of 5 gives Progress 3.
                Progress = batch.ExportEntries.FindAll(x => !string.IsNullOrEmpty(x.DownloadStatus)).Count;

                _notContinueMode = false;
                RaisePropertyChanged("OptionsEnabled");

                return true;
            }

            // A failed delete is only logged; the break below still ends the scan.
            try
            {
                Directory.Delete(directory, true);
            }
            catch (Exception ex)
            {
                internalLog($"Could not remove directory: {directory}{Environment.NewLine}{ex}", true);
            }

            break;
        }

        return false;
    }

    /// <summary>
    /// Stores the folder URI as a string; Button_Start_Execute passes SelectedUri to the folder
    /// export whenever no SearchQuery is set.
    /// </summary>
    public void PrepareExportPstFromSelectedFolder(HierarchyElement selectedHierarchyElement, ItemURI selectedUri)
    {
        SelectedUri = selectedUri.ToString();
    }

    /// <summary>
    /// Fetches the root element synchronously and, on failure, shows a message and returns false.
    /// Otherwise it prepares the cache folder and batch and returns true right after starting the
    /// background run, without waiting for it.
    /// </summary>
    public bool StartExportPstFromSelectedFolder(string exportRootItemUri, string exportedFolderName,
        string targetPSTPath, bool creatorSubfolders, bool useSubfolders, CancellationToken cancellationToken)
    {
        setLogPath(targetPSTPath);
        internalLog(
            $"StartExportPst {exportRootItemUri} {exportedFolderName} {targetPSTPath}"
        );

        HierarchyProviderResult<HierarchyElement>? folder =
            AsyncHelpers.RunSync(() => _provider.Element_GetAsync(exportRootItemUri));

        if (folder.IsFailure)
        {
            internalLog("Error fetching folder", true, folder.Exception);
            CommonService.MessageBoxHelper.ShowFailure("Fehler beim herunterladen notwendiger Ordnerinformationen!");
            return false;
        }

        // A cancel requested by now closes the window; the steps below still run, but the
        // background task is only started while the token is not cancelled.
        if (cancellationToken.IsCancellationRequested)
            CloseWindow();

        var rootElement = folder.Result;
        var documentsForFolder = new Dictionary<string, MailboxStructureEntry>();

        // The hash of the root URI makes the same folder export reuse the same cache folder, which
        // is what lets a later run resume it.
        string tempRootPath = Path.Combine(_provider.Configuration.CacheFolder, _utils.CalculateMD5Hash(exportRootItemUri));
        string tempBatchPath = Path.Combine(tempRootPath, "mails.xml");

        if (!Directory.Exists(tempRootPath))
            Directory.CreateDirectory(tempRootPath);

        // An existing batch file is loaded over the new object, so stored entries and flags such
        // as QueryFinished survive, while the assignments below overwrite the settings on every
        // start.
        var eb = new ExportBatch(tempBatchPath, exportRootItemUri, targetPSTPath);
        if (File.Exists(tempBatchPath))
            eb.Load();

        eb.StartedOn = DateTime.Now;
        eb.LastChange = DateTime.Now;
        eb.MakeIncrementalSaves = true;
        eb.IncrementalSavesCount = 100;
        eb.IncrementalSavesTime = TimeSpan.FromSeconds(5);
        eb.Basefolder = exportedFolderName;
        eb.CreateStructure = creatorSubfolders;
        eb.SeparateFoldersPerUser = useSubfolders;
        eb.StoreTitle = rootElement.WebDavName; // only used for title display

        // The task is not awaited; exceptions inside it are caught by
        // RunExportPstFromSelectedFolder, which logs them and closes the window.
        if (!cancellationToken.IsCancellationRequested)
            Task.Factory.StartNew(() =>
            {
                _running = true;
                try
                {
                    RunExportPstFromSelectedFolder(exportRootItemUri, documentsForFolder, targetPSTPath, useSubfolders, tempRootPath, eb, cancellationToken);
                }
                finally
                {
                    _running = false;
                }
            });

        if (cancellationToken.IsCancellationRequested)
            CloseWindow();

        return true;
    }

    /// <summary>
    /// Runs four phases in order: count mails per folder, write the entries into the batch,
    /// download them, build the PST. For each phase an AggregateException from RunSync with one
    /// inner exception is rethrown as a new exception naming the phase, and one with several is
    /// rethrown as is. The batch is saved first so finished work persists. Any exception ends in a
    /// log entry and a closed window.
    /// </summary>
    private void RunExportPstFromSelectedFolder(string exportRootItemUri, Dictionary<string, MailboxStructureEntry> documentsForFolder, string targetPSTPath, bool useSubfolders, 
        string tempRootPath, ExportBatch eb, CancellationToken cancellationToken)
    {
        try
        {
            var cache = new SimpleFolderCache();
            var fetched = new FetchedInfo();
            internalLog("StartExportPst fetching structure...");

            // Progress is still 0 on a fresh start; a resumed run keeps the progress restored by
            // CheckResumableExports.
            if (Progress == 0)
            {
                Maximum = 1; // avoid errors while progress not started
                Progress = 0;
            }
            StatusProgress = Localization.EmailExportGatheringInformation;

            // A stored item count means the structure was already counted in an earlier run, so
            // the count is not repeated once the structure is in the batch. Otherwise it is
            // repeated, as the per-folder mail lists it fills are not stored.
            if (eb.NumberOfItems == 0 || !eb.QueryFinished)
            {
                try
                {
                    // Fills documentsForFolder with the mail list of every folder in the subtree;
                    // ExportStructure reads those lists, so this phase must run before it.
                    AsyncHelpers.RunSync(() => GetStructureSize(exportRootItemUri, documentsForFolder, fetched, cache));
                    eb.NumberOfItems = GetNumberOfMailboxDocuments(documentsForFolder);
                    eb.Save();
                }
                catch (AggregateException aggEx)
                {
                    eb.Save();
                    if ((aggEx.InnerExceptions?.Count ?? 0) > 1)
                        throw;

                    throw new Exception(" getStructureSize failed: " + aggEx.InnerException!.Message, aggEx.InnerException);
                }
            }
            // Progress is then set to a small non-zero value before downloads report real counts.
            Maximum = eb.NumberOfItems;
            Progress = 0.001;

            internalLog($"StartExportPst found {Maximum:#,##0} e-mails");
            StatusProgress = Localization.EmailExportExportingEmails;

            if (cancellationToken.IsCancellationRequested)
            {
                CloseWindow();
                return;
            }

            if (!eb.QueryFinished)
            {
                // step 2, a) exporting the structure to the batch object
                internalLog("StartExportPst is exporting the folder structure...");

                // Entries left by an unfinished earlier run are added again below.
                eb.ExportEntries.Clear();

                try
                {
                    // Starts the recursion at the root with an empty folder name and Basefolder as
                    // the path prefix for every entry.
                    AsyncHelpers.RunSync(() => ExportStructure(exportRootItemUri, "",
                        tempRootPath, eb, Basefolder!, useSubfolders, targetPSTPath, documentsForFolder, fetched, cache, cancellationToken));

                    eb.Save();
                }
                catch (AggregateException aggEx)
                {
                    eb.Save();
                    if ((aggEx.InnerExceptions?.Count ?? 0) > 1)
                        throw;

                    throw new Exception(" exportStructure failed: " + aggEx.InnerException!.Message, aggEx.InnerException);
                }
            }
            if (cancellationToken.IsCancellationRequested)
            {
                CloseWindow();
                return;
            }
            // Set only after the entries are stored, so a resumed run skips the structure phase,
            // and the count phase too when a count is stored.
            eb.QueryFinished = true;
            eb.Save();
            internalLog("  exportStructure saved " + eb.ExportBatchTargetPath);

            // step 2, option b) download the individual documents into a temp folder
            internalLog("StartExportPst is downloading the files...");
            try
            {
                // DownloadFiles returns false on cancel; that result is not read here, and the
                // token check after it stops the run instead.
                AsyncHelpers.RunSync(() => DownloadFiles(eb, tempRootPath, targetPSTPath, cancellationToken));
            }
            catch (AggregateException aggEx)
            {
                if ((aggEx.InnerExceptions?.Count ?? 0) > 1)
                    throw;

                throw new Exception(" downloadFiles failed: " + aggEx.InnerException!.Message, aggEx.InnerException);
            }
            eb.Save();

            if (cancellationToken.IsCancellationRequested)
            {
                CloseWindow();
                return;
            }

            // step 3 : creating the PST from the downloaded e-mails
            internalLog("StartExportPst is creating the PST file...");
            // With cleanup on, a successful conversion deletes the cache folder together with
            // "mails.xml", so no resume is offered afterwards.
            ExportPst(tempRootPath, targetPSTPath, true);

            internalLog("StartExportPst finished!");

            _running = false;
            CloseWindow();
        }
        catch (Exception ex)
        {
            internalLog("StartExportPst failed: " + ex.Message, true, ex);
            _running = false;
            CloseWindow();
        }
    }

    /// <summary>
    /// Builds Basefolder from the header and search text: only one set gives that one, both give
    /// "header: text", e.g. "Inbox" and "invoice" give "Inbox: invoice".
    /// </summary>
    public void PrepareExportPstFromSearchResult(SearchQuery searchQuery, string header)
    {
        if (searchQuery == null)
            return;

        SearchQuery = searchQuery;
        Basefolder = string.IsNullOrEmpty(header) 
            ? SearchQuery.SearchText 
            : string.IsNullOrEmpty(SearchQuery.SearchText) 
                ? header
                : header + ": " + SearchQuery.SearchText;
    }

    /// <summary>
    /// The cache folder is keyed by the MD5 of searchQuery.ToString(), so an identical query string
    /// reuses its earlier batch. The target path is set on the batch below rather than in its
    /// constructor.
    /// </summary>
    public bool StartExportPstFromSearchResult(SearchQuery searchQuery, string exportedFolderName,
        string targetPSTPath, bool creatorSubfolders, bool useSubfolders, CancellationToken cancellationToken)
    {
        string tempRootPath = Path.Combine(_provider.Configuration.CacheFolder,
            _utils.CalculateMD5Hash(searchQuery.ToString()));

        setLogPath(targetPSTPath);
        string tempBatchPath = Path.Combine(tempRootPath, "mails.xml");
        ExportBatch batch = new ExportBatch(tempBatchPath);
        if (!Directory.Exists(tempRootPath))
            Directory.CreateDirectory(tempRootPath);

        if (File.Exists(tempBatchPath))
            batch.Load();

        batch.MakeIncrementalSaves = true;
        batch.Basefolder = exportedFolderName;
        batch.CreateStructure = creatorSubfolders;
        batch.SeparateFoldersPerUser = useSubfolders;
        batch.StoreTitle = Localization.PstExport_StoreTitle;
        batch.StartedOn = DateTime.Now;
        batch.LastChange = DateTime.Now;
        batch.MakeIncrementalSaves = true;
        batch.PstTargetPath = targetPSTPath;

        internalLog("StartExportPst / exporting search results");
        internalLog($"searchQuery: {searchQuery}");
        internalLog($"exportedFolderName: {exportedFolderName}, target PST: {targetPSTPath}, creatorSubfolders: {creatorSubfolders}, useSubfolders: {useSubfolders}");

        // step 1, get all e-mails, here as items, add directly to the batch export file
        // downloader takes SearchResult.Item
        internalLog("Searching...");
        // Resets paging before the run; the loop then changes Page and QueryContinue on this same
        // SearchQuery object, which is also the view model's SearchQuery when started from
        // Button_Start_Execute.
        searchQuery.PageSize = PUSHMAILLIMIT;
        searchQuery.Page = 0;
        searchQuery.QueryContinue = SearchQueryContinue.StartNew();

        if (!cancellationToken.IsCancellationRequested)
            Task.Factory.StartNew(() =>
            {
                _running = true;
                try
                {
                    RunExportPstFromSearchResult(searchQuery, exportedFolderName, targetPSTPath, creatorSubfolders, useSubfolders, tempRootPath, batch, cancellationToken);
                }
                finally
                {
                    _running = false;
                }
            });

        if (cancellationToken.IsCancellationRequested)
            CloseWindow();

        return true;
    }

    /// <summary>
    /// Pages through the search until batch.QueryFinished, adding entries for each page, then
    /// downloads and converts. A loaded batch already marked finished skips straight to the
    /// download.
    /// </summary>
    private void RunExportPstFromSearchResult(SearchQuery searchQuery, string exportedFolderName, string targetPSTPath, bool creatorSubfolders, 
        bool useSubfolders, string tempRootPath, ExportBatch batch, CancellationToken cancellationToken)
    {
        var resultItems = new List<SearchResultItem>();
        int total = 0;
        while (!batch.QueryFinished)
        {
            // Reading t.Result blocks the background thread until the page arrives.
            Task<NewResult> t = _provider.Search_FreeTextAsync(searchQuery);
            if (t.Result.IsSuccess)
            {
                resultItems = t.Result.Result.Items;
                int oldTotal = total;
                total += resultItems.Count;
                int remoteTotal = t.Result.Result.TotalCount;
                // A negative TotalCount leaves the stored count unchanged.
                if (remoteTotal >= 0)
                    batch.NumberOfItems = remoteTotal;
                
                // Maximum exceeds the count by one page, e.g. 2,500 reported plus 1,000 gives
                // 3,500.
                Maximum = batch.NumberOfItems + searchQuery.PageSize;
                internalLog($" Fetched page {searchQuery.Page + 1}: Items {oldTotal:#,##0} - {total:#,##0}");
            }
            else
            {
                internalLog($" Failed after {total:#,##0} items: {t.Exception ?? t?.Result?.Exception}");
                resultItems.Clear();
                // Yes leaves the loop and downloads the entries gathered so far; any other answer
                // marks the query finished and closes the window without downloading.
                if (DispatcherHelper.InvokeUi(() => MessageBox.Show(Owner,
                    string.Format(System.Globalization.CultureInfo.CurrentCulture, Localization.PstExport_SearchFailedFormat, total),
                    "cyroRel", MessageBoxButton.YesNo, MessageBoxImage.Error)) == MessageBoxResult.Yes)
                {
                    break;
                }

                // no, we don't want to continue
                internalLog("StartExportPst aborted on user request");
                batch.QueryFinished = true;
                CloseWindow();
                return;
            }

            bool oldMakeIncrementalSaves = batch.MakeIncrementalSaves;
            try
            {
                // Incremental saves stay off for the page, come back on just before its last item,
                // so adding that item can trigger one save per page, and are restored in finally
                // even when a cancel returns early.
                batch.MakeIncrementalSaves = false; // save operation is SLOW!!

                for (int i = 0; i < resultItems.Count; i++)
                {
                    SearchResultItem item = resultItems[i];
                    if (cancellationToken.IsCancellationRequested)
                    {
                        internalLog("StartExportPst aborted on user request");
                        CloseWindow();
                        return;
                    }

                    if (i + 1 == resultItems.Count)
                        batch.MakeIncrementalSaves = oldMakeIncrementalSaves;

                    // BuildExportEntry decides each entry's values; items for which it returns
                    // false are not added.
                    if (_utils.BuildExportEntry(item, exportedFolderName, creatorSubfolders, useSubfolders, out (string, string, string, string) tuple))
                        batch.AddExportEntry(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4);
                }
            }
            finally
            {
                batch.MakeIncrementalSaves = oldMakeIncrementalSaves;
            }

            // A full page means more may follow; the count is raised to one page beyond what has
            // been fetched, e.g. 2,000 fetched gives 3,000. A short or empty page ends the search
            // and saves the batch, so a result count that is an exact multiple of 1,000 costs one
            // extra empty request.
            if (searchQuery.PageSize == t.Result.Result.Items.Count)
            {
                batch.NumberOfItems = total + searchQuery.PageSize;
                searchQuery.Page++;
                searchQuery.QueryContinue = t.Result.Result.QueryContinue;
            }
            else
            {
                batch.QueryFinished = true;
                batch.Save();
                internalLog("StartExportPst / metadata file created, starting download");
            }
        }

        internalLog($"StartExportPst / Search results available, downloading {total}...");
        AsyncHelpers.RunSync(() => DownloadFiles(batch, tempRootPath, targetPSTPath, cancellationToken));

        // _shouldCancel reads the same token source that produced cancellationToken.
        if (_shouldCancel)
        {
            internalLog("StartExportPst aborted on user request");
            CloseWindow();
            return;
        }

        ExportPst(tempRootPath, targetPSTPath, true);
        CloseWindow();
    }



    /// <summary>
    /// The log file sits next to the target, e.g. "D:\out.pst" gives "D:\out.pst_log.log".
    /// </summary>
    private void setLogPath(string targetPSTPath)
    {
        _internalLogPath = targetPSTPath + "_log.log";
    }

    /// <summary>
    /// Always writes to Serilog at Debug or Error level; it also appends a timestamped line to the
    /// export log file once setLogPath has run. Before that, as in CheckResumableExports, only
    /// Serilog receives it. The exception goes only to Serilog, and the file is opened and closed
    /// on each call.
    /// </summary>
    private void internalLog(string message, bool isError = false, Exception? ex = null)
    {
        if (!isError)
        {
            _log.Debug(ex, message);
        }
        else
        {
            _log.Error(ex, message);
        }

        if (string.IsNullOrEmpty(_internalLogPath))
            return;

        using (StreamWriter sw = File.AppendText(_internalLogPath))
        {
            sw.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {(isError ? "Error: " : "")}{message}");
        }
    }


    /// <summary>
    /// Runs the converter with the source folder, the target PST and "-expand", adding "-nogui"
    /// when CleanUp is false, and blocks until it exits. It returns true only for exit code 0; a
    /// missing executable returns false without starting anything.
    /// </summary>
    private bool ExportPst(string rootDirectory, string targetPSTPath, bool CleanUp)
    {
        string pstExportExe = FindPstExport();
        bool ret = false;
        StatusProgress = Localization.EmailExportCreatingPst;
        
        if (!File.Exists(pstExportExe))
        {
            internalLog(" exportPst: Cant find PstExport executable at: " + pstExportExe, true);
            return ret;
        }

        internalLog(" exportPst: Starting external process...");
        Process process = new Process();
        string optinalNoGuiParameter = string.Empty;
        if (!CleanUp)
            optinalNoGuiParameter = " -nogui";

        string parameters = $"\"{rootDirectory}\" \"{targetPSTPath}\" -expand{optinalNoGuiParameter}";
        process.StartInfo = new ProcessStartInfo(pstExportExe)
        {
            UseShellExecute = false,
            Verb = "open",
            Arguments = parameters,
            CreateNoWindow = true
        };
        internalLog(" exportPst: Starting " + pstExportExe + " " + parameters);

        if (!process.Start())
            internalLog("  exportPst: Failed to start process! " + pstExportExe + " " + parameters, true);

        internalLog(" exportPst: Process started. Waiting to finish...");
        process.WaitForExit();
        internalLog($" exportPst: Finished with {process.ExitCode}");

        if (process.ExitCode == 0)
            ret = true;

        // The non-short-circuit & evaluates both operands; the result is the same as with &&.
        if (process.ExitCode == 0 & CleanUp)
        {
            try
            {
                internalLog(" exportPst: Cleaning up : " + rootDirectory + " ...");
                Directory.Delete(rootDirectory, true);
            }
            catch (Exception ex)
            {
                internalLog(
                    " exportPst: Could not remove temporary directory: " + rootDirectory + Environment.NewLine +
                    ex.Message, true, ex);
            }
        }

        return ret;
    }

    internal string FindPstExport()
    {
        // The converter executable must match the bitness of the installed Office, for example
        // "cyroRel.PstExport64.exe" for 64-bit Office.
        string suffix = _utils.IsOffice64Bit() ? "64" : string.Empty;
        return Path.Combine(CurrentDomainHelper.GetExecutableDirectory(), "cyroRel.PstExport" + suffix + ".exe");
    }

    /// <summary>
    /// Handles only entries whose status is still empty. A file already in the cache folder counts
    /// as "Ok" without downloading. Otherwise up to DOWNLOADTRIES attempts are made: success sets
    /// "Ok"; failure sets the exception message or "Error"; a null result changes nothing, so the
    /// status can stay empty and the entry is tried again on a later run. The batch is saved after
    /// every entry.
    /// </summary>
    private async Task<bool> DownloadFiles(ExportBatch eb, string exportPathRoot, string targetPSTPath, CancellationToken cancellationToken)
    {
        List<ExportEntry> entriesToDownload = eb.ExportEntries
            .FindAll(x => string.IsNullOrEmpty(x.DownloadStatus));

        for (int i = 0; i < entriesToDownload.Count; i++)
        {
            if (cancellationToken.IsCancellationRequested)
                return false;

            string fileName = entriesToDownload[i].FileName;
            string tempPath = Path.Combine(exportPathRoot, fileName);
            string status = string.Empty;
            if (File.Exists(tempPath))
            {
                status = DownloadStatus.Ok.ToString();
            }
            else
            {
                int retries = 0;
                do
                {
                    internalLog($" downloading {i + 1} of {entriesToDownload.Count}: {entriesToDownload[i].ItemUri} -> {tempPath}");
                    HierarchyProviderResult<string>? result = await _provider.Document_DownloadAsync(
                        entriesToDownload[i].ItemUri, tempPath);
                    if (result != null)
                    {
                        if (result.IsSuccess)
                        {
                            if (File.Exists(tempPath))
                                internalLog(
                                    $"  {entriesToDownload[i].ItemUri} -> {tempPath} downloaded {new FileInfo(tempPath).Length} bytes");
                            else
                                internalLog($"  {entriesToDownload[i].ItemUri} -> {tempPath} NOTHING DONWLOADED!");

                            // when arriving here there could still be missing attachments
                            status = DownloadStatus.Ok.ToString();
                            break;
                        }

                        if (result.Exception != null)
                            status = result.Exception.Message;

                        // status may still hold the message of an earlier attempt, in which case
                        // it is kept.
                        if (string.IsNullOrEmpty(status))
                            status = DownloadStatus.Error.ToString();

                        internalLog("Downloading mail, retrying... " + status, true, result.Exception);
                    }
                } while (++retries < DOWNLOADTRIES);
            }

            entriesToDownload[i].DownloadStatus = status;
            eb.Save();

            // report progress
            int totalHandled = eb.ExportEntries.FindAll(x => !string.IsNullOrEmpty(x.DownloadStatus)).Count;
            // Counts handled entries across the whole batch, including those from earlier runs,
            // capped at Maximum.
            Progress = Math.Min(totalHandled, Maximum);
        }
        Progress = Maximum;
        eb.Save();

        // When the total entry count is a multiple of 1,000 (including 0), the converter runs
        // without cleanup and with "-nogui", and the batch is reloaded from disk afterwards.
        if (eb.ExportEntries.Count % PUSHMAILLIMIT == 0)
        {
            if (cancellationToken.IsCancellationRequested)
                return false;

            ExportPst(exportPathRoot, targetPSTPath, false);

            eb.Load();
        }

        return true;
    }

    /// <summary>
    /// Walks the tree depth-first: child folders are handled before this folder's own mails, and
    /// each level appends "\" plus the child name to folderName, e.g. "\Inbox\Sub". Entries are
    /// then added from the lists that GetStructureSize collected for this URI.
    /// </summary>
    private async Task<bool> ExportStructure(string uri, string folderName, string exportPathRoot, ExportBatch eb, string pathPrefix,
        bool useSubfolders, string targetPSTPath, Dictionary<string, MailboxStructureEntry> documentsForFolder, FetchedInfo fetched, 
        SimpleFolderCache cache, CancellationToken cancellationToken)
    {
        var items = await ItemsFetcherFactory.ItemsFetcher.GetChildElementsPaging(uri, fetched, cache, cancellationToken);
        // A null child list returns false, and this folder's own mails are then not added.
        if (items == null)
            return false;

        for (int i = 0; i < items.Count; i++)
        {
            if (_shouldCancel)
            {
                CloseWindow();
                return false;
            }

            string parentDoc = $@"{folderName}\{items[i].WebDavName}";
            internalLog($" exportStructure query {i + 1} of {items.Count}: {parentDoc}");
            await ExportStructure(items[i].ItemUri, parentDoc,
                exportPathRoot, eb, pathPrefix, useSubfolders, targetPSTPath, documentsForFolder, fetched, cache, cancellationToken);
        }

        List<SimpleEmail>? mailboxDocuments = null;
        if (documentsForFolder.ContainsKey(uri))
            mailboxDocuments = documentsForFolder[uri].MailboxDocuments;

        for (int i = 0; i < (mailboxDocuments?.Count ?? 0); i++)
        {
            if (_shouldCancel)
                return false;

            // The file name is the MD5 of the item URI plus ".msg", so the same mail maps to the
            // same cache file in every run and DownloadFiles can detect it.
            string filename = _utils.CalculateMD5Hash(mailboxDocuments![i].ItemUri) + ".msg";
            // With subfolders the entry path is prefix, "\" and folderName, e.g. "Export" and
            // "\Inbox" give "Export\\Inbox"; without them every mail goes to "Export\".
            if (useSubfolders)
            {
                string entryPath = (string.IsNullOrEmpty(pathPrefix) ? string.Empty : pathPrefix) + "\\" + folderName;
                eb.AddExportEntry(entryPath, mailboxDocuments[i].ItemUri, filename, string.Empty);
            }
            else
            {
                string entryPath = string.IsNullOrEmpty(pathPrefix) ? string.Empty : pathPrefix + "\\";
                eb.AddExportEntry(entryPath, mailboxDocuments[i].ItemUri, filename, string.Empty);
            }

            int succeeded = eb.ExportEntries.FindAll(x => !string.IsNullOrEmpty(x.DownloadStatus)).Count;
            // Integer division: 25 handled entries give Progress 2.
            Progress = succeeded / 10;

            internalLog($"  exportStructure added entries {i + 1} of {mailboxDocuments.Count}: ItemURI {mailboxDocuments[i].ItemUri}, FileName {filename}");
        }

        return true;
    }

    /// <summary>
    /// Recurses into the child folders before recording this folder, so leaves enter
    /// documentsForFolder first. Dictionary.Add throws if a URI is reached twice.
    /// </summary>
    private async Task GetStructureSize(string uri, Dictionary<string, MailboxStructureEntry> documentsForFolder, FetchedInfo fetched, SimpleFolderCache cache)
    {
        if (_shouldCancel)
        {
            CloseWindow();
            return;
        }

        var items = await ItemsFetcherFactory.ItemsFetcher
            .GetChildElements(uri, fetched, cache);

        var mailBoxDocuments = await ItemsFetcherFactory.ItemsFetcher.GetDocuments(uri, fetched);

        internalLog($" getStructureSize {uri} fetched {items.Count} sub-folders, {mailBoxDocuments.Count} e-mails.");
        if (items?.Any() == true)
            for (int i = 0; i < items.Count; i++)
                await GetStructureSize(items[i].ItemUri, documentsForFolder, fetched, cache);

        var entry = new MailboxStructureEntry(uri);
        if (mailBoxDocuments?.Any() == true)
            entry.MailboxDocuments.AddRange(mailBoxDocuments.Cast<SimpleEmail>());

        documentsForFolder.Add(uri, entry);
    }

    /// <summary>
    /// Sums the mail counts of all folders; this total becomes eb.NumberOfItems.
    /// </summary>
    private int GetNumberOfMailboxDocuments(Dictionary<string, MailboxStructureEntry> documentsForFolder)
    {
        int ret = 0;
        foreach (string parentUri in documentsForFolder.Keys)
        {
            MailboxStructureEntry entry = documentsForFolder[parentUri];
            if (entry.MailboxDocuments != null)
                ret += entry.MailboxDocuments.Count;
        }

        return ret;
    }

    /// <summary>
    /// Holds the mails found directly in one folder, keyed in documentsForFolder by the folder URI.
    /// </summary>
    private class MailboxStructureEntry
    {
        public string Uri { get; }
        public List<SimpleEmail> MailboxDocuments { get; }

        public MailboxStructureEntry(string uri)
        {
            Uri = uri;
            MailboxDocuments = new List<SimpleEmail>();
        }

        public override string ToString()
            => $"{nameof(MailboxStructureEntry)}({MailboxDocuments.Count} e-mails, {FormatExtensions.FormatValue(Uri)})";
    }

    /// <summary>
    /// Created on first use; the fetcher reports status text into StatusProgress and logs through
    /// internalLog.
    /// </summary>
    private ItemsFetcherFactory ItemsFetcherFactory => _itemsFetcherFactory ??= new(_provider, x => StatusProgress = x, internalLog);

    public bool OptionsEnabled => !_isRunning && _notContinueMode;

    public string? Basefolder
    {
        get => __baseFolder;
        set => SetProperty(ref __baseFolder, value);
    }

    public bool FlatChecked
    {
        get => __flatChecked;
        set => SetProperty(ref __flatChecked, value);
    }

    public bool FolderStructureChecked
    {
        get => __folderStructureChecked;
        set => SetProperty(ref __folderStructureChecked, value);
    }

    /// <summary>
    /// Per-user folders are offered only for search exports.
    /// </summary>
    public bool IsSeparateFolderPerUserEnabled => SearchQuery != null;

    public bool SeparateFolders
    {
        get => _separateFolderForEachUser;
        set => SetProperty(ref _separateFolderForEachUser, value);
    }

    public string? OutputPath
    {
        get => __outputPath;
        set => SetProperty(ref __outputPath, value);
    }

    public string? Status
    {
        get => __status;
        set => SetProperty(ref __status, value);
    }

    public double Maximum
    {
        get => __maximum;
        set => SetProperty(ref __maximum, value);
    }

    /// <summary>
    /// Each change also rewrites StatusProgress; values of 1 or more show Progress/Maximum as a
    /// rounded whole percent, e.g. 250 of 1,000 gives "25%".
    /// </summary>
    public double Progress
    {
        get => __progress;
        set
        {
            SetProperty(ref __progress, value);
            StatusProgress = Convert.ToDouble(__progress) < 1.0
                ? $"{100}%"
                : $"{Convert.ToInt32(Convert.ToDouble(__progress) / Convert.ToDouble(__maximum) * 100.0)}%";
        }
    }

    public string? StatusProgress
    {
        get => __statusProgress;
        set => SetProperty(ref __statusProgress, value);
    }


    public bool Button_Start_CanExecute() => !_isRunning;

    /// <summary>
    /// Without an output path it opens the save dialog first, and cancelling the dialog aborts the
    /// start. A set SearchQuery selects the search export, otherwise the folder export runs.
    /// _separateFolderForEachUser goes in as creatorSubfolders and FolderStructureChecked as
    /// useSubfolders. Exceptions from the synchronous part are only logged.
    /// </summary>
    public void Button_Start_Execute()
    {
        if (string.IsNullOrEmpty(OutputPath) && !openBrowse())
            return;

        _isRunning = true;

        Button_CancelClose.RaiseCanExecuteChanged();
        Button_Start.RaiseCanExecuteChanged();
        RaisePropertyChanged("OptionsEnabled");

        var cancellationToken = _cancellationTokenSource.Token;
        try
        {
            if (SearchQuery != null)
            {
                internalLog("ExportMailbox.StartExportPst started from search");
                StartExportPstFromSearchResult(SearchQuery!, Basefolder!,
                    OutputPath!, _separateFolderForEachUser, FolderStructureChecked, cancellationToken);
            }
            else
            {
                internalLog("ExportMailbox.StartExportPst started from folder");
                StartExportPstFromSelectedFolder(SelectedUri!,
                    Basefolder!, OutputPath!, _separateFolderForEachUser, FolderStructureChecked, cancellationToken);
            }
        }
        catch (Exception ex)
        {
            internalLog("Error in ExportMailbox.StartExportPst: " + ex.Message, true, ex);
        }

        Button_CancelClose.RaiseCanExecuteChanged();
    }


    /// <summary>
    /// One source for the life of the view model; once cancelled it stays cancelled, so
    /// Cancel/Close disables itself for good.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource { get; }
    private bool _shouldCancel => _cancellationTokenSource.IsCancellationRequested;

    public bool Button_CancelClose_CanExecute()
    {
        if (_shouldCancel)
            return false;

        return true;
    }
    /// <summary>
    /// Background loops stop at their next token check; the window is closed right away without
    /// waiting for them.
    /// </summary>
    public void Button_CancelClose_Execute()
    {
        _cancellationTokenSource.Cancel();
        Button_CancelClose.RaiseCanExecuteChanged();
        CloseWindow();
    }

    public bool Button_Browse_CanExecute()
        => !_isRunning;

    public void Button_Browse_Execute()
    {
        openBrowse();
    }

    /// <summary>
    /// Returns true only when the user confirms a file, which then becomes OutputPath.
    /// </summary>
    private bool openBrowse()
    {
        SaveFileDialog saveFileDialog = new()
        {
            Filter = "Outlook PST file (*.pst)|*.pst"
        };

        if (!saveFileDialog.ShowDialog().GetValueOrDefault())
            return false;

        OutputPath = saveFileDialog.FileName;
        return true;
    }

    private bool _isDisposed;

    /// <summary>
    /// Cancels any export still running before disposing the token source; later calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
