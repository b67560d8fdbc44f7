/*
 * Runs an import of files into one target element, each file going through its own classification
 * window, with progress shown and a cancel command. The constructors differ in start-up: the one
 * taking prepared ImportValues starts the import when the window loads, while the one taking a
 * target item URI only prepares values, so its caller has to call Handle itself.
 * Handle(DataObjectEx) turns the data object into file paths for Handle(List<string>), which loops
 * over the files one at a time. The loop ends the window through CloseWindowOK or CloseWindow, and
 * the cancel command sets a flag that the loop checks before each file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Forms.Services;
using Prism.Commands;
using Serilog;

namespace cyroRel.Forms.Controls.Import;

/// <summary>
/// The view model behind ImportWindow: every file is classified into the target element through the classification
/// window, one after the other, as ImportViewModel_Processor does for copies.
/// </summary>
public class ImportViewModel : INotifyPropertyChanged
{
    private static readonly ILogger _log = Log.ForContext<ImportViewModel>();

    /// <summary>
    /// Also read as an ImportWindow to reach its list of archived paths.
    /// </summary>
    private readonly Window _window;
    private readonly ImportValues _importValues;
    /// <summary>
    /// Set only by the item URI constructor; when not null it takes the place of
    /// ImportValues.DeleteSource.
    /// </summary>
    private readonly bool? _deleteSource;
    private readonly IImportViewModel_Utils _importUtils;
    /// <summary>
    /// Set by CancelCommand and checked before each file; after a cancel the loop exits without
    /// closing the window again.
    /// </summary>
    private bool _cancelled;
    private string _statusText;
    private string _statusProgressText;
    private int _progressValue;

    public event PropertyChangedEventHandler PropertyChanged;

    public Action CloseWindow { get; set; }
    public Action CloseWindowOK { get; set; }
    public DelegateCommand CancelCommand { get; }

    public string StatusText { get => _statusText; private set { _statusText = value; OnPropertyChanged(); } }
    public string StatusProgressText { get => _statusProgressText; private set { _statusProgressText = value; OnPropertyChanged(); } }
    public int ProgressValue { get => _progressValue; private set { _progressValue = value; OnPropertyChanged(); } }

    /// <summary>
    /// The target element comes from an ImportValues built from the URI alone and is then paired
    /// with the default attribute values.
    /// </summary>
    public ImportViewModel(Window window, string targetItemUri, IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues, bool? deleteSource = null)
        : this(window, new ImportValues(new ImportValues(targetItemUri).TargetElement, defaultAttributeValues), deleteSource)
    {
    }

    /// <summary>
    /// Built from prepared import values (drag and drop, clipboard or paths): the import starts as
    /// soon as the window is loaded.
    /// </summary>
    public ImportViewModel(Window window, ImportValues importValues)
        : this(window, importValues, null)
    {
        // Runs only once the window is loaded, so CloseWindow can close a window that is already
        // shown.
        window.Loaded += (s, e) =>
        {
            if (importValues == null || !importValues.IsValid)
            {
                _log.Warning("Import not started, invalid values: {ImportValues}", importValues);
                CloseWindow?.Invoke();
                return;
            }
            if (importValues.Source == Source.Paths)
                Handle(importValues.Paths);
            else
                Handle(importValues.DataObject, importValues.OverrideExtraInfo);
        };
    }

    private ImportViewModel(Window window, ImportValues importValues, bool? deleteSource)
    {
        _window = window;
        _importValues = importValues;
        _deleteSource = deleteSource;
        _importUtils = new ImportViewModel_Utils(window);
        // Sets the flag before closing, so the running loop stops at its next file and does not
        // call CloseWindowOK.
        CancelCommand = new DelegateCommand(() =>
        {
            _cancelled = true;
            CloseWindow?.Invoke();
        });
    }

    /// <summary>
    /// Imports the files of a data object (files, folders, mails; archive items are downloaded to
    /// temp files by GetFilePaths).
    /// </summary>
    public void Handle(DataObjectEx dataObject, string overrideExtraInfo = "")
    {
        // A null data object ends the import at once by closing the window.
        if (dataObject == null)
        {
            CloseWindow?.Invoke();
            return;
        }
        _log.Debug("Import of data object, extra info {ExtraInfo}", string.IsNullOrEmpty(overrideExtraInfo) ? dataObject.ExtraInfo : overrideExtraInfo);
        Handle(dataObject.GetFilePaths());
    }

    /// <summary>
    /// Imports the given files; a folder contributes the files below it.
    /// </summary>
    public async void Handle(List<string> paths)
    {
        var target = _importValues?.TargetElement;
        // Folders are expanded to every file below them, in any depth; paths that name no existing
        // file are dropped.
        var files = (paths ?? [])
            .SelectMany(p => Directory.Exists(p) ? Directory.GetFiles(p, "*", SearchOption.AllDirectories) : [p])
            .Where(File.Exists)
            .ToList();
        if (target == null || files.Count == 0)
        {
            _log.Warning("Nothing to import: target {Target}, {Count} files", target?.ItemUri, files.Count);
            CloseWindow?.Invoke();
            return;
        }

        var hierarchyProvider = HierarchyProviderService.Instance.HierarchyProvider;
        var formatResult = await hierarchyProvider.ElementFormat_GetByIdAsync(target.FormatId);
        if (!formatResult.IsSuccess)
        {
            Helper.ShowMessageBoxFailure(formatResult.ExceptionMessage);
            CloseWindow?.Invoke();
            return;
        }

        // An explicit constructor value wins, so a true or false passed in overrides the import
        // values.
        bool deleteSource = _deleteSource ?? _importValues.DeleteSource;
        // Apply-to-all is offered only when more than one file is imported.
        var applyToAllScope = new ApplyToAllScope(files.Count > 1);
        if (_importValues.DefaultAttributeValues != null)
            applyToAllScope.DefaultAttributeValues.AddRange(_importValues.DefaultAttributeValues);
        // Uses the window's own list when the window is an ImportWindow, so the window sees every
        // archived path; otherwise a local list only decides how the window closes.
        var archived = (_window as ImportWindow)?.SuccessfullyArchivedFilePaths ?? [];

        for (int i = 0; i < files.Count && !_cancelled; i++)
        {
            string file = files[i];
            StatusText = Path.GetFileName(file);
            StatusProgressText = $"{i + 1} / {files.Count}";
            // With 3 files this shows 0, 33 and 66, and 100 after the loop.
            ProgressValue = i * 100 / files.Count;

            var classificationWndTask = _importUtils.newClassificationWndTask();
            bool started = false;
            // A fresh copy of the scope's current defaults for each file.
            var defaults = applyToAllScope.DefaultAttributeValues.ToList();
            var classificationWindow = _importUtils.runClassification(
                classificationWndTask,
                applyToAllScope,
                w => started = w.StartNewDocument(formatResult.Result, file, target, defaults));
            // A file the classification cannot start is skipped: its window is closed and its task
            // awaited before the next file, and the file is neither archived nor deleted.
            if (!started)
            {
                classificationWindow.Close();
                await classificationWndTask.Task;
                continue;
            }
            _importUtils.Show(classificationWindow);
            // Once the user has chosen apply-to-all, the following windows are confirmed without
            // input.
            if (applyToAllScope.ShowApplyToAll && applyToAllScope.ApplyToAll)
            {
                classificationWindow.ExecuteButtonOK();
            }

            string itemUri = await _importUtils.waitAndReturnItemUri(classificationWndTask, applyToAllScope);
            if (itemUri == null)
            {
                // Cancelled by the user: the rest of the batch is not imported.
                break;
            }
            archived.Add(file);
            if (deleteSource)
            {
                // A failed delete is logged and the batch goes on; the file still counts as
                // archived.
                try { File.Delete(file); }
                catch (Exception ex) { _log.Error(ex, "Could not delete imported source {File}", file); }
            }
        }

        ProgressValue = 100;
        if (_cancelled)
            return;
        // CloseWindowOK only when at least one path is in the archived list, which can hold paths
        // the window already had.
        if (archived.Count > 0)
            CloseWindowOK?.Invoke();
        else
            CloseWindow?.Invoke();
    }

    private void OnPropertyChanged([CallerMemberName] string name = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
