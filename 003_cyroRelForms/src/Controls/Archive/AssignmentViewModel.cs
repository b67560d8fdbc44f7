/*
 * Drives an archive assignment window: it collects files or mail items, lets the user choose a
 * destination from a suggestions tree, a search-results tree or a folder tree, and passes the
 * chosen target and the active files to an archive processor. Initialize builds the file list and
 * may preset a target, taken either from an argument array that starts with the ARCHIVEPARAMS
 * marker or from a configured item URI. Setting CurrentFile puts that file on a blocking queue,
 * and a background loop drains the queue to compute suggestions. A node selected in the tree of
 * the current mode passes through OnNodeSelectedEvent to SetArchiveTarget, which fills in the
 * breadcrumb and refreshes the OK and New Rule commands. Background searches carry a generation
 * counter so only the newest one fills the UI. Dispose stops the queue loop and releases COM mail
 * objects.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Configuration;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.SearchForm;
using cyroRel.Forms.Controls.Tree;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Microsoft.Office.Interop.Outlook;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommonServices = cyroRel.Common.WPF.CommonServices;
using ItemType = Nornenia.Unify.Common.Search.ItemType;
using Setting = Nornenia.Unify.Common.Setting;

namespace cyroRel.Forms.Controls.Archive;

public partial class AssignmentViewModel : ViewModelBase, ICustomSettingAccessor, IDisposable, IFindTargetsProcessor_Backend,
    IArchiveProcessor_Backend
{
    /// <summary>
    /// Two loggers are used: _ftLog logs under the FindTargetsProcessor context, so messages from
    /// the queue loop are grouped with that type rather than with this view model.
    /// </summary>
    private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<AssignmentViewModel>();
    private static readonly Serilog.ILogger _ftLog = Serilog.Log.ForContext<FindTargetsProcessor>();

    /// <summary>
    /// PostDelete, ApplyToAll and updateDefaultForm edit this provider's cascading settings in
    /// memory and only set IsDirty; nothing is written until SaveSettings runs.
    /// </summary>
    private readonly SettingsProvider _settingsProvider;
    private readonly AssignmentWindow _window;
    /// <summary>
    /// The archive processor resolves the real target, fetches its element, archives the files and
    /// decides whether the window may close once archiving is done.
    /// </summary>
    private readonly IArchiveProcessor _archiveProcessor;
    private readonly IFileInfoVisualBuilder _fileInfoVisualBuilder;

    /// <summary>
    /// Explicit interface implementation, so the backend can reach the owning window while it stays
    /// hidden from bindings.
    /// </summary>
    AssignmentWindow IArchiveProcessor_Backend.Window => _window;

    /// <summary>
    /// These window actions are supplied by the view and are always invoked with ?.Invoke, so
    /// calling one that was never set does nothing.
    /// </summary>
    public Action CloseWindowAction { get; set; }

    public Action MinimizeWindowAction { get; set; }

    public Action RestoreWindowAction { get; set; }

    /// <summary>
    /// Set when archiving finished but the window could not close right away, either because
    /// processing ran asynchronously or because some files are still pending; the window is
    /// minimized instead of closed.
    /// </summary>
    public bool WindowShouldBeClosed { get; private set; }

    /// <summary>
    /// A flat list in which each entry's Parent and Depth encode the hierarchy, for example a mail
    /// with its attachments below it; FindChilds and RemoveFileAt rebuild that tree from Parent
    /// links.
    /// </summary>
    public ObservableCollection<FileInfoVisual> Files { get; } = new ObservableCollection<FileInfoVisual>();

    private FileInfoVisual _currentFile;
    private Visibility _filesPanelVisibility = Visibility.Collapsed;
    private bool _postDelete;
    /// <summary>
    /// Backs TargetSelectionVisibility. Its default is Visibility.Visible, the enum's zero value,
    /// so target selection shows until a predefined target collapses it.
    /// </summary>
    private Visibility _isMultipleTargets;
    private bool _splitEmail;
    private bool _applyToAll;
    private bool _suggestionsEnabled = true;
    private string _windowTitle;

    /// <summary>
    /// Five loading flags, one per view and kind. Each setter raises IsLoadingBackground, which ORs
    /// all five together.
    /// </summary>
    private bool _isLoadingSuggestions;
    private bool _isLoadingSuggestionsBackground;
    private bool _isLoadingSearches;
    private bool _isLoadingSearchesBackground;
    private bool _isLoadingFoldersBackground;

    public Visibility ArchiveTargetItemUriVisibility { get; set; } = Visibility.Collapsed;
    /// <summary>
    /// Starts as the EmptyTarget singleton rather than null, so HasNoTarget and HasTargetAndRight
    /// can be read before anything is selected.
    /// </summary>
    private ArchiveTarget _archiveTarget = EmptyTarget.Instance;
    private string _selectedArchiveTarget;
    /// <summary>
    /// Starts as Unknown, so the first assignment of Auto counts as a change and runs the
    /// mode-switch logic in the CurrentMode setter.
    /// </summary>
    private TargetView _currentMode = TargetView.Unknown;

    /// <summary>
    /// One source per tree. trySelectFolderTarget cancels and replaces the source for its tree, so
    /// a new folder walk stops the previous walk in the same tree.
    /// </summary>
    private CancellationTokenSource trySelectTargetInSuggestionTreeCancellationTokenSource;
    private CancellationTokenSource trySelectTargetInSearchTreeCancellationTokenSource;
    private CancellationTokenSource trySelectTargetInFolderTreeCancellationTokenSource;

    /// <summary>
    /// Cancelling this token ends the consuming enumeration in findTargetsTask, which is how
    /// shutdownFindTargetsTask stops the loop.
    /// </summary>
    private readonly CancellationTokenSource _targetsProcessingQueueCancellation = new CancellationTokenSource();
    /// <summary>
    /// Files whose archive targets must be computed. The CurrentFile setter produces entries and
    /// findTargetsTask consumes them.
    /// </summary>
    private readonly BlockingCollection<FileInfoVisual> targetsProcessingQueue = new BlockingCollection<FileInfoVisual>();

    /// <summary>
    /// Designer-only constructor. It writes the Show* backing fields directly, which skips the
    /// CurrentMode switching their setters would trigger, and adds sample entries without going
    /// through addFile.
    /// </summary>
    [Obsolete("Empty ctor for designer")]
    public AssignmentViewModel()
    {
        FilesPanelVisibility = Visibility.Visible;
        Files.Add(new FileInfoVisual(null, @"Mail1.msg", null));
        Files.Add(new FileInfoVisual(null, @"File2.txt", null));

        _showSuggestions = false;
        _showSearches = true;
        _showFolders = false;
    }

    /// <summary>
    /// Converts a tree node into a typed target. The four recognised kinds all become the current
    /// target.
    /// </summary>
    private void OnNodeSelectedEvent(AdvancedTreeViewModel model, IAdvancedTreeViewNode node)
    {
        ArchiveTarget archiveTarget = ArchiveTarget.TryParse(model, node);

        if (archiveTarget is RootFolderTarget rootFolderTarget)
        {
            SetArchiveTarget(archiveTarget);
            return;
        }

        if (archiveTarget is FolderTarget folderTarget)
        {
            SetArchiveTarget(archiveTarget);
            return;
        }

        if (archiveTarget is SuggestionTarget suggestionTarget)
        {
            SetArchiveTarget(archiveTarget);
            return;
        }

        if (archiveTarget is CategoryTarget)
        {
            SetArchiveTarget(archiveTarget);
            return;
        }

        // A node that parsed to none of the four kinds but has an item URI with at least one level
        // leaves the current target as it is; any other node clears the target to EmptyTarget.
        var itemUri = new ItemURI(node?.ItemUri);
        if (itemUri.GetLevelCount() > 0)
        {
            return;
        }

        SetArchiveTarget(EmptyTarget.Instance);
    }

    /// <summary>
    /// Keeps the suggestions view in the foreground loading state for the whole setup; the finally
    /// block clears it even when an exception escapes.
    /// </summary>
    public void Initialize(object[] files)
    {
        using (PerfLogScope psc = new PerfLogScope(_log))
        {
            try
            {
                UpdateIsLoading(TargetView.Auto, LoadingType.LoadingInForeground);
                // RunSync blocks this thread until the predefined target is resolved. The returned
                // array replaces the input, and for an ARCHIVEPARAMS call it is empty, so no file
                // visuals are built.
                files = AsyncHelpers.RunSync(() => InitFromSyncOrWithPredefinedTarget(files));

                try
                {
                    // The builder receives the existing Files collection. Each visual it returns
                    // goes through addFile, which skips nulls and hooks IsChecked notifications.
                    _fileInfoVisualBuilder.Build(files, SplitEmail, Files)
                        .ForEach(addFile);
                }
                catch (Exception ex)
                {
                    // A build failure is logged and reported, but setup continues, so the steps
                    // below run with whatever files were added before the failure.
                    _log.Error(ex, $@"Error adding files!");
                    IsLoadingSuggestions = false;
                    CommonServices.CommonService.MessageBoxHelper.ShowFailure(_window,
                        Localization.Archive_ErrorAddingFiles);
                }

                psc.Log(() => $"Adding {Files.Count} files...");
                // A current file is only chosen here if nothing has set one yet. Making the first
                // file current queues it for suggestion lookup while target selection is visible;
                // an empty list makes it null, which resets the suggestions instead.
                if (CurrentFile == null)
                {
                    CurrentFile = Files.FirstOrDefault();
                    CurrentMode = TargetView.Auto;
                    FilesPanelVisibility = Visibility.Visible;
                }

                // Button_OK and Button_NewRule return a new DelegateCommand on every read, so
                // raising their names makes bindings fetch fresh commands whose CanExecute
                // reflects the new file list.
                RaisePropertyChanged(nameof(Files));
                RaisePropertyChanged(nameof(EmailsSettingsVisibility));
                RaisePropertyChanged(nameof(HasMultipleFiles));
                RaisePropertyChanged(nameof(Button_OK));
                RaisePropertyChanged(nameof(Button_NewRule));
            }
            finally
            {
                UpdateIsLoading(TargetView.Auto, LoadingType.NotLoadingInForeground);
            }
        }
    }

    /// <summary>
    /// Resolves a predefined target from one of two sources: an argument array whose first element
    /// is the ARCHIVEPARAMS marker followed by key/value pairs, or the PredefinedTargetItemUri
    /// setting. When the array is present, its uri parameter replaces the setting's value.
    /// </summary>
    private async Task<object[]> InitFromSyncOrWithPredefinedTarget(object[] files)
    {
        string targetItemUri = MainViewModel.MainSettingsProvider[SettingsName.PredefinedTargetItemUri];
        // With neither source, the call is a plain archive and the files pass through unchanged.
        if (!HasARCHIVEPARAMS(files) && string.IsNullOrEmpty(targetItemUri))
        {
            // simple archive process without predefined target
            return files;
        }

        using (new PerfLogScope(_log, ARCHIVEPARAMS))
        {
            List<KeyValuePair<string, object>> targetAttributes;
            // An ARCHIVEPARAMS array carries parameters, not files, so after parsing it is
            // replaced by an empty array. If the array has no uri key, targetItemUri becomes null
            // and the method returns the empty array at the next check.
            if (HasARCHIVEPARAMS(files))
            {
                (targetItemUri, targetAttributes) = GetTargetItemUriFromSync(files, targetItemUri);
                files = Array.Empty<object>();
            }
            else
            {
                targetAttributes = new List<KeyValuePair<string, object>>();
            }

            _log.Debug("TargetItemUri: {TargetItemUri}", targetItemUri);
            // The == true comparison treats a null attribute list the same as an empty one.
            if (targetAttributes?.Any() == true)
            {
                _log.Debug("TargetAttributes: {TargetAttributes}", targetAttributes
                    .Select(a => a.Key.FormatValue() + "=" + a.Value.FormatValue())
                    .JoinNotNullOrEmpty(@", "));
            }

            if (string.IsNullOrEmpty(targetItemUri))
            {
                return files;
            }

            // Without Create rights on the target, the user is shown a no-rights message and the
            // window's close action is invoked.
            if (!HierarchyProviderService.Instance.HierarchyProvider.Security_IsAllowed(targetItemUri,
                    DocumentRights.Create))
            {
                _log.Debug(@"... but user has no DocumentRights.Create! Aborting");
                Helper.ShowMessageBoxNoRight(DocumentRights.Create);
                CloseWindowAction?.Invoke();
            }

            // A failed breadcrumb lookup is only logged; the target below is still built, with an
            // "Unknown" breadcrumb.
            var breadcrumb = await HierarchyProviderService.Instance.HierarchyProvider.BreadCrumb_GetAsync(targetItemUri);
            if (breadcrumb.IsFailure)
            {
                _log.Error(breadcrumb.Exception, $@"Cannot get breadcrumb");
            }

            // Builds a system suggestion with score 100 that carries the DOC.* attributes parsed
            // from the parameters.
            var target = new ArchiveSuggestionTarget(targetAttributes)
            {
                CategoryName = Localization.Archive_PredefinedTarget,
                TargetType = ArchiveSuggestionTargetType.System,
                RelativeScore = 100,
                Breadcrumb = breadcrumb.IsSuccess
                    ? BreadcrumbData.New(breadcrumb.Result, targetItemUri)
                    : BreadcrumbData.New("Unknown"),
                ItemUri = targetItemUri,
                Reason = Localization.Archive_PredefinedTarget_Reason
            };
            // Collapsing target selection also stops the CurrentFile setter from queuing files for
            // suggestion finding, so the predefined target is not replaced by computed
            // suggestions.
            TargetSelectionVisibility = Visibility.Collapsed;
            // The predefined target is only inserted and selected while the suggestions tree is
            // empty; if suggestions already exist, they are left as they are.
            if (!Suggestions.AllSuggestions.Any())
            {
                var node = new SuggestionsTreeNodeModel(target, Suggestions, null);
                Suggestions.Add(new[] { target }.ToObservableOrDefault(), addMissingCategory: true);
                SetArchiveTarget(ArchiveTarget.TryParse("predefined", node));
            }
        }

        return files;
    }


    /// <summary>
    /// files[0] is the marker, and the loop increments i twice per pass, reading key/value pairs.
    /// Example: [marker, "uri", "X", "DOC.Title", "Y", "title", "Z"] gives attributes [Title=Y],
    /// window title Z, and returns X. An array with an odd number of trailing items reads past its
    /// end; the exception is caught, a failure is shown, the window closes, and the incoming URI is
    /// returned with no attributes.
    /// </summary>
    private (string targetItemUri, List<KeyValuePair<string, object>> targetAttributes)
        GetTargetItemUriFromSync(object[] files, string targetItemUri)
    {
        List<KeyValuePair<string, object>> targetAttributes = new();
        try
        {
            // A default NameValueCollection compares keys case-insensitively, and a repeated key
            // returns all its values joined by commas.
            System.Collections.Specialized.NameValueCollection parameters = new NameValueCollection();
            for (int i = 1; i < files.Length; i++)
            {
                parameters.Add(files[i++].ToString(), files[i].ToString());
            }

            foreach (string key in parameters.AllKeys)
            {
                // Only keys with exactly one dot and a DOC prefix, compared case-insensitively,
                // become target attributes. "doc.Subject" qualifies; "DOC.A.B" and "Subject" do
                // not.
                string[] keys = key.Split('.');
                if (keys.Length == 2)
                {
                    if (keys[0].Equals(@"DOC", StringComparison.InvariantCultureIgnoreCase))
                    {
                        targetAttributes.Add(new KeyValuePair<string, object>(keys[1], parameters[key]));
                    }
                }
            }

            var title = parameters[@"title"];
            if (!string.IsNullOrEmpty(title))
            {
                WindowTitle = title;
            }

            targetItemUri = parameters[@"uri"];
        }
        catch
        {
            CommonServices.CommonService.MessageBoxHelper.ShowFailure(_window,
                "Cannot parse URI, Developer error - Aborting");
            CloseWindowAction?.Invoke();
        }

        return (targetItemUri, targetAttributes);
    }

    internal void RemoveFileAt(int selectedIndex)
    {
        // -1 is the list control's "nothing selected" index.
        if (selectedIndex == -1)
        {
            return;
        }

        var file = Files[selectedIndex];
        // When emails are split, the removed file's descendants stay in the list and move up one
        // level: direct children take the removed file's parent, and every descendant's Depth
        // drops by one. Otherwise the whole subtree is removed with it.
        if (SplitEmail)
        {
            // copy first
            var childs = FindChilds(file).ToArray();
            // The ToArray snapshot matters: FindChilds is lazy and follows Parent links, so
            // reparenting while it enumerates would change which entries it yields.
            childs
                .Where(c => c.Parent == file)
                .ForEach(c => { c.Parent = file.Parent; });

            childs
                .ForEach(c => --c.Depth);
        }
        else
        {
            // The snapshot is also needed here, because removing from Files while enumerating a
            // query over it would invalidate that enumeration.
            FindChilds(file).ToArray()
                .ForEach(removeFile);
        }

        removeFile(file);
        // Reassigning CurrentFile after a removal re-runs the setter, which queues the new first
        // file for target finding, or resets suggestions when the list is now empty.
        CurrentFile = Files.FirstOrDefault();
    }

    /// <summary>
    /// Lazy depth-first walk. For mail M with attachment A, where A has child B, FindChilds(M)
    /// yields A and then B.
    /// </summary>
    private IEnumerable<FileInfoVisual> FindChilds(FileInfoVisual file)
    {
        foreach (var child in Files.Where(a => a.Parent == file))
        {
            yield return child;

            foreach (var c in FindChilds(child))
            {
                yield return c;
            }
        }
    }

    /// <summary>
    /// A new command object is created on each read; see the notifications in Initialize and
    /// fileInfoVisualPropertyChanged that make bindings re-read it.
    /// </summary>
    public ICommand Button_OK => new DelegateCommand(ButtonOkExecute, ButtonOkCanExecute);

    public ICommand Button_Cancel => new DelegateCommand(() => CloseWindowAction?.Invoke());

    public ICommand Button_NewRule => new DelegateCommand(buttonNewRuleExecute, ButtonNewRuleCanExecute);

    /// <summary>
    /// Both buttons require a target the user has rights on and at least one active file, as
    /// getActiveFiles defines it.
    /// </summary>
    private bool IsArchiveTargetSelectedAnyAnyFilesToArchive
        => ArchiveTarget.HasTargetAndRight && getActiveFiles().Any();

    private bool ButtonOkCanExecute() => IsArchiveTargetSelectedAnyAnyFilesToArchive;

    private bool ButtonNewRuleCanExecute() => IsArchiveTargetSelectedAnyAnyFilesToArchive;

    /// <summary>
    /// Used by the double-click handlers. It checks the same condition as the OK button, then
    /// starts archiving on the thread pool without awaiting it.
    /// </summary>
    private void ButtonOkExecuteIfAllowed()
    {
        if (ButtonOkCanExecute())
        {
            Task.Run(ButtonOkExecuteAsync);
        }
    }

    /// <summary>
    /// async void wrapper, because the command needs an Action. Exceptions from the awaited task
    /// are not observed by the caller.
    /// </summary>
    private async void ButtonOkExecute()
    {
        await ButtonOkExecuteAsync().ConfigureAwait(false);
    }

    private async Task ButtonOkExecuteAsync()
    {
        bool wasSyncProcess = true;
        bool duplicatesSkipped = false;

        // Nothing is archived without a target and a current file.
        if (ArchiveTarget.HasNoTarget || CurrentFile == null)
        {
            return;
        }

        // The processor may map the selected target to a different real target; that target's
        // element must be fetchable, or archiving stops silently.
        var archiveTarget = _archiveProcessor.GetRealArchiveTarget(ArchiveTarget.Target);
        var element = await _archiveProcessor.FetchElement(archiveTarget.ItemUri);
        if (element == null)
        {
            return;
        }

        // The processor's handler receives HierarchyItemCreatedEvent while the files are archived;
        // it is unsubscribed after the archive call below.
        EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(_archiveProcessor.OnHierarchyItemCreated);
        var files = getActiveFiles().ToArray();
        // The single-target path is used only for several files, with ApplyToAll on, and a target
        // that does not allow asynchronous classification. Every other case goes through
        // ArchiveFiles, which also reports whether duplicates were skipped.
        if (files.Length > 1 && ApplyToAll && !_archiveProcessor.IsAsyncClassificationAllowed(element.ItemUri))
        {
            if (!await _archiveProcessor.ArchiveFilesToSingleTarget(files, element, archiveTarget))
            {
                return;
            }
        }
        else
        {
            // Marks the asynchronous path; the closing decision below only closes the window
            // outright after the synchronous path.
            wasSyncProcess = false;
            (bool success, bool duplSkipped) = (await _archiveProcessor.ArchiveFiles(files, element, archiveTarget));
            if (!success)
            {
                return;
            }

            duplicatesSkipped = duplSkipped;
        }

        EventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(_archiveProcessor.OnHierarchyItemCreated);

        // When the processor says the window may close, it closes only if the single-target path
        // ran and every active file is finished (not processing, unchecked and disabled).
        // Otherwise WindowShouldBeClosed is set and the window is minimized on the UI thread.
        if (_archiveProcessor.CalculateDoClose(duplicatesSkipped))
        {
            var allDone = getActiveFiles().All(f => !f.IsProcessing && !f.IsChecked && !f.IsEnabled);
            if (wasSyncProcess && allDone)
            {
                CloseWindowAction?.Invoke();
            }
            else
            {
                WindowShouldBeClosed = true;
                DispatcherHelper.InvokeUi(() => { MinimizeWindowAction?.Invoke(); });
            }
        }
        else
        {
            // Move to the next
            int index = Files.IndexOf(CurrentFile);
            // Otherwise the current file moves to the next enabled file, wrapping around the end.
            // Example: with 3 files and the current file at index 2, index becomes -1 and then 0.
            // If the current file is no longer in the list, IndexOf gives -1 and the search starts
            // at index 0.
            FileInfoVisual next;
            do
            {
                if (index + 1 == Files.Count)
                {
                    index = -1;
                }

                next = Files.ElementAt(++index);
            } while (!next.IsEnabled);

            CurrentFile = next;
        }
    }


    /// <summary>
    /// In multi-file ApplyToAll mode, the active files are all enabled and checked entries, with
    /// attachments excluded unless emails are split. Otherwise only the current file is active, and
    /// the result is empty when there is none.
    /// </summary>
    private IEnumerable<FileInfoVisual> getActiveFiles()
    {
        if (ApplyToAll && HasMultipleFiles)
        {
            var filesMustHaveChildren = SplitEmail
                ? Files.Where(f => f.IsEnabled && f.IsChecked)
                : Files.Where(f => f.IsEnabled && f.IsChecked && !f.IsAttachment);

            foreach (var file in filesMustHaveChildren)
                yield return file;
        }
        else if (CurrentFile != null)
        {
            yield return CurrentFile;
        }
    }

    /// <summary>
    /// Opens the rule editor as a modal window, prefilled from the current target (its breadcrumb
    /// is fetched synchronously first if missing) and from the shared Properties.
    /// </summary>
    private void buttonNewRuleExecute()
    {
        var archiveTarget = AsyncHelpers.RunSync(() => ensureArchiveTargetBreadcrumb());
        ArchiveSuggestionMatchDefinition matchDefinition = createArchiveSuggestionMatchDefinition(archiveTarget);
        var win = new AssignmentRuleWindow();
        Helper.SetWindowOwner(win);
        win.vm.MatchDefinition = new VisualArchiveSuggestionMatchDefinition(matchDefinition);
        win.ShowDialog();
    }

    /// <summary>
    /// The rule name is the last breadcrumb segment: "Site/Projects/Alpha" gives "Alpha".
    /// Guid.Empty marks the definition as not yet stored.
    /// </summary>
    private ArchiveSuggestionMatchDefinition createArchiveSuggestionMatchDefinition(ArchiveTarget archiveTarget)
    {
        var archiveTargets = archiveTarget.TargetBreadcrumb?.Text.Split('/');
        var matchDefinition = new ArchiveSuggestionMatchDefinition
        {
            ID = Guid.Empty,
            ItemUri = archiveTarget.TargetItemUri,
            Breadcrumb = archiveTarget.TargetBreadcrumb,
            Name = archiveTargets?.Last(),

            MatchOperand = ArchiveSuggestionMatchOperand.AND,
            Matches = new List<ArchiveSuggestionPatternDefinition>()
        };

        // Properties is shared with the find-targets backend, so it is read under PropertiesLock,
        // and the lock is released when the using block ends.
        using (PropertiesLock.Enter())
        {
            // The presence of a mail subject decides the property set: mail fields when it exists,
            // file fields otherwise. Only keys in that set with a non-empty value become patterns,
            // and the patterns are combined with AND.
            var keys = Properties.ContainsKey(CommonSourceProperties._Mail.Subject)
                ? new[]
                {
                    CommonSourceProperties._Mail.Subject, CommonSourceProperties._Mail.SenderName,
                    CommonSourceProperties._Mail.SenderEmailAddress, CommonSourceProperties._Mail.RecipientEmailAddress,
                    CommonSourceProperties._Mail.CC, CommonSourceProperties._Mail.BCC,
                    CommonSourceProperties._Mail.ConversationIndex, "Mail.FolderEntryID",
                    "Mail.FolderName", "Mail.FolderPath"
                }
                : new[] { "File.Title", "File.Creator", "File.Name" };
            foreach (var p in Properties.Keys)
            {
                if (keys.Contains(p))
                {
                    if (!string.IsNullOrEmpty(Properties[p]?.ToString()))
                    {
                        matchDefinition.Matches.Add(new ArchiveSuggestionPatternDefinition(p, Properties));
                    }
                }
            }
        }

        return matchDefinition;
    }


    private void addFile(FileInfoVisual file)
    {
        if (file == null)
        {
            return;
        }

        // Removing the handler before adding it keeps it attached once, even if the same visual is
        // added twice.
        file.PropertyChanged -= fileInfoVisualPropertyChanged;
        file.PropertyChanged += fileInfoVisualPropertyChanged;
        Files.Add(file);
    }

    private void removeFile(FileInfoVisual file)
    {
        if (file == null)
        {
            return;
        }

        Files.Remove(file);
        // Detaching the handler stops a removed visual from raising command refreshes later.
        file.PropertyChanged -= fileInfoVisualPropertyChanged;
    }

    private void filesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Only removals refresh EmailsSettingsVisibility, because removing the last mail item can
        // hide the email options.
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            RaisePropertyChanged(nameof(EmailsSettingsVisibility));
        }
    }

    private void fileInfoVisualPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Checking or unchecking a file changes the set of active files, so both commands are
        // re-read to update their enabled state.
        if (e.PropertyName == nameof(FileInfoVisual.IsChecked))
        {
            RaisePropertyChanged(nameof(Button_OK));
            RaisePropertyChanged(nameof(Button_NewRule));
        }
    }

    public FileInfoVisual CurrentFile
    {
        get => _currentFile;
        // The setter has no equality check, so assigning the same file again still notifies and
        // queues it again.
        set
        {
            _currentFile = value;
            RaisePropertyChanged(nameof(CurrentFile));

            // While target selection is visible, a new current file switches to the suggestions
            // view and queues the file for target finding; with no files at all, the suggestions
            // are reset instead.
            if (TargetSelectionVisibility == Visibility.Visible)
            {
                CurrentMode = TargetView.Auto;
                if (Files.Count > 0)
                {
                    targetsProcessingQueue.Add(CurrentFile);
                }
                else
                {
                    Suggestions.Reset();
                }
            }
        }
    }

    /// <summary>
    /// The email options show when any file is a COM MailItem or its Ref text ends in ".msg", in
    /// any letter case.
    /// </summary>
    public Visibility EmailsSettingsVisibility =>
        Files?.Any(f => f.Ref is Microsoft.Office.Interop.Outlook.MailItem ||
                        f.Ref.ToString().ToLowerInvariant().EndsWith(".msg")) == true
            ? Visibility.Visible
            : Visibility.Collapsed;

    public bool PostDelete
    {
        get => _postDelete;
        set
        {
            if (SetProperty(ref _postDelete, value, nameof(PostDelete)))
            {
                // PostDelete is written to the PurgeMailAfterwards setting only when
                // DeleteFilesAfterwards is false, and only to the first setting entry of that
                // cascading setting.
                if (!DeleteFilesAfterwards)
                {
                    _settingsProvider.CascadingSettings
                        .FirstOrDefault(cs => cs.Key == SettingsName.PurgeMailAfterwards).Value.Settings
                        .First().Value = _postDelete.ToString();
                    _settingsProvider.IsDirty = true;
                }
            }
        }
    }

    public bool DeleteFilesAfterwards { get; }

    public Visibility TargetSelectionVisibility
    {
        get => _isMultipleTargets;
        set => SetProperty(ref _isMultipleTargets, value);
    }

    public Visibility FilesPanelVisibility
    {
        get => _filesPanelVisibility;
        set => SetProperty(ref _filesPanelVisibility, value);
    }

    /// <summary>
    /// True only for two or more files; null or single-entry lists give false.
    /// </summary>
    public bool HasMultipleFiles => Files != null && Files.Count > 1;

    public bool SplitEmail
    {
        get => _splitEmail;
        // The setter does its work even when the value does not change. Attachments are enabled
        // only while emails are split, and checked only when ApplyToAll is also on.
        set
        {
            SetProperty(ref _splitEmail, value);
            Files.Where(f => f.IsAttachment).ForEach(attachment =>
            {
                attachment.IsEnabled = _splitEmail;
                attachment.IsChecked = ApplyToAll && _splitEmail;
            });
            RaisePropertyChanged(nameof(HasMultipleFiles));
        }
    }

    public bool ApplyToAll
    {
        get => _applyToAll;
        set
        {
            // A changed value is saved as "True" or "False" into the first entry of the
            // ArchiveMultipleSaveAsZip setting and marks the provider dirty.
            if (SetProperty(ref _applyToAll, value, nameof(ApplyToAll)))
            {
                _settingsProvider.CascadingSettings
                    .FirstOrDefault(cs => cs.Key == SettingsName.ArchiveMultipleSaveAsZip).Value.Settings.First().Value =
                    _applyToAll.ToString();
                _settingsProvider.IsDirty = true;
            }
        }
    }

    public bool SuggestionsEnabled
    {
        get => _suggestionsEnabled;
        set => SetProperty(ref _suggestionsEnabled, value);
    }

    public string WindowTitle
    {
        get => _windowTitle;
        set => SetProperty(ref _windowTitle, value);
    }

    /// <summary>
    /// Maps each view to its loading flags. Folders has no foreground flag, so a foreground loading
    /// type for Folders throws, as does any view other than the three listed.
    /// </summary>
    public void UpdateIsLoading(TargetView view, LoadingType loading = LoadingType.NotLoading)
    {
        switch (view)
        {
            case TargetView.Auto:
                updateLoadingHelper(view, loading, a => IsLoadingSuggestions = a, a => IsLoadingSuggestionsBackground = a);
                break;
            case TargetView.Search:
                updateLoadingHelper(view, loading, a => IsLoadingSearches = a, a => IsLoadingSearchesBackground = a);
                break;
            case TargetView.Folders:
                updateLoadingHelper(view, loading, null, a => IsLoadingFoldersBackground = a);
                break;
            default:
                throw new NotImplementedException($@"{nameof(UpdateIsLoading)}({view}, {loading}) not implemented.");
        }
    }

    /// <summary>
    /// outOfRange becomes true when the requested kind has no setter to apply. Example: Folders
    /// with LoadingInForeground gets a null setForeground, so it throws; Folders with NotLoading
    /// clears the background flag and passes.
    /// </summary>
    private void updateLoadingHelper(TargetView view, LoadingType loading, Action<bool> setForeground = null,
        Action<bool> setBackground = null)
    {
        bool outOfRange = true;
        switch (loading)
        {
            case LoadingType.NotLoading:
                setForeground?.Invoke(false);
                setBackground?.Invoke(false);
                outOfRange = setForeground == null && setBackground == null;
                break;
            case LoadingType.LoadingInForeground:
                setForeground?.Invoke(true);
                outOfRange = setForeground == null;
                break;
            case LoadingType.NotLoadingInForeground:
                setForeground?.Invoke(false);
                outOfRange = setForeground == null;
                break;
            case LoadingType.LoadingInBackground:
                setBackground?.Invoke(true);
                outOfRange = setBackground == null;
                break;
            case LoadingType.NotLoadingInBackground:
                setBackground?.Invoke(false);
                outOfRange = setBackground == null;
                break;
        }

        if (outOfRange)
        {
            throw new NotImplementedException($@"{nameof(UpdateIsLoading)}({view}, {loading}) not implemented.");
        }
    }


    #region Target Selection Tree Helpers

    /// <summary>
    /// Each loading setter raises IsLoadingBackground only when its own value actually changed.
    /// </summary>
    public bool IsLoadingSuggestions
    {
        get => _isLoadingSuggestions;
        set
        {
            if (SetProperty(ref _isLoadingSuggestions, value, nameof(IsLoadingSuggestions)))
            {
                RaisePropertyChanged(nameof(IsLoadingBackground));
            }
        }
    }

    public bool IsLoadingSuggestionsBackground
    {
        get => _isLoadingSuggestionsBackground;
        set
        {
            if (SetProperty(ref _isLoadingSuggestionsBackground, value, nameof(IsLoadingSuggestionsBackground)))
            {
                RaisePropertyChanged(nameof(IsLoadingBackground));
            }
        }
    }

    public bool IsLoadingSearches
    {
        get => _isLoadingSearches;
        set
        {
            if (SetProperty(ref _isLoadingSearches, value, nameof(IsLoadingSearches)))
            {
                RaisePropertyChanged(nameof(IsLoadingBackground));
            }
        }
    }

    public bool IsLoadingSearchesBackground
    {
        get => _isLoadingSearchesBackground;
        set
        {
            if (SetProperty(ref _isLoadingSearchesBackground, value, nameof(IsLoadingSearchesBackground)))
            {
                RaisePropertyChanged(nameof(IsLoadingBackground));
            }
        }
    }

    public bool IsLoadingFoldersBackground
    {
        get => _isLoadingFoldersBackground;
        set
        {
            if (SetProperty(ref _isLoadingFoldersBackground, value, nameof(IsLoadingFoldersBackground)))
            {
                RaisePropertyChanged(nameof(IsLoadingBackground));
            }
        }
    }

    /// <summary>
    /// True while any of the five flags, foreground or background, is set; all five setters raise
    /// it.
    /// </summary>
    public bool IsLoadingBackground => _isLoadingSuggestions
                                       || _isLoadingSuggestionsBackground
                                       || _isLoadingSearches
                                       || _isLoadingSearchesBackground
                                       || _isLoadingFoldersBackground;

    /// <summary>
    /// The target is only assigned when no views are passed. With views, the call just refreshes
    /// the two commands.
    /// </summary>
    public void SetArchiveTarget(ArchiveTarget target, params TargetView[] views)
    {
        _log.Debug("SetArchiveTarget({Target}, {Views})", target, views.Select(a => a.ToString()).JoinNotNull(@"|"));
        _log.Debug("     current is: {ArchiveTarget}", ArchiveTarget);
        if (views.IsNullOrEmpty())
        {
            ArchiveTarget = target;
        }

        RaisePropertyChanged(nameof(Button_OK));
        RaisePropertyChanged(nameof(Button_NewRule));
    }

    public ArchiveTarget ArchiveTarget
    {
        get => _archiveTarget;
        // A change is only logged when the value differs, but every assignment re-runs
        // ensureBreadcrumb and notifies. Null becomes EmptyTarget, and RunSync blocks the caller
        // until the breadcrumb is fetched.
        private set
        {
            if (!Equals(_archiveTarget, value))
            {
                _log.Debug("ArchiveTarget: {Value} (was {Previous})", value, _archiveTarget);
            }

            ArchiveTarget target = AsyncHelpers.RunSync(() => ensureBreadcrumb(value ?? EmptyTarget.Instance));
            _archiveTarget = target;
            RaisePropertyChanged(nameof(ArchiveTarget));
        }
    }

    private Task<ArchiveTarget> ensureArchiveTargetBreadcrumb()
    {
        return ensureBreadcrumb(ArchiveTarget);
    }


    /// <summary>
    /// Returns the target unchanged when it is null, empty or already has a breadcrumb. Otherwise
    /// it fetches the breadcrumb and sets it on the same target object.
    /// </summary>
    private async Task<ArchiveTarget> ensureBreadcrumb(ArchiveTarget archiveTarget)
    {
        if (archiveTarget == null || archiveTarget.HasNoTarget || archiveTarget.HasTargetBreadcrumb)
        {
            return archiveTarget;
        }

        var breadcrumb = await _hierarchyProvider.BreadCrumb_GetAsync(archiveTarget.TargetItemUri);
        // On failure the user is shown a message, and the target is returned without a breadcrumb.
        if (breadcrumb.IsFailure)
        {
            CommonServices.CommonService.MessageBoxHelper.ShowFailure(_window,
                $@"Cannot get breadcrumb for {archiveTarget.TargetItemUri}, aborting");
            return archiveTarget;
        }

        archiveTarget.SetTargetBreadcrumb(BreadcrumbData.New(breadcrumb.Result, archiveTarget.TargetItemUri));

        return archiveTarget;
    }


    public string SelectedArchiveTarget
    {
        get => _selectedArchiveTarget;
        set => SetProperty(ref _selectedArchiveTarget, value);
    }

    /// <summary>
    /// Only one view is tried, checked in the order Auto, Search, Folders, even when several are
    /// passed. The finally block scrolls every requested view on the UI thread, whatever the
    /// result.
    /// </summary>
    public NodeSelectResult TrySelectArchiveTargetInView(ArchiveTarget target, params TargetView[] views)
    {
        try
        {
            if (views.Contains(TargetView.Auto))
            {
                return trySelectTargetInSuggestionTree(target);
            }

            if (views.Contains(TargetView.Search))
            {
                return trySelectTargetInSearchTree(target);
            }

            if (views.Contains(TargetView.Folders))
            {
                // The folders tree is searched only for folder, root folder and suggestion
                // targets, and only while target selection is visible; any other case clears its
                // selection and reports NotFound.
                if (target is RootFolderTarget || target is FolderTarget || target is SuggestionTarget)
                {
                    if (TargetSelectionVisibility == Visibility.Visible)
                    {
                        return trySelectTargetInFolderTree(target);
                    }
                }

                Folders.SelectDataItem(null);
                return NodeSelectResult.Create(NodeSelectResult.ResultValues.NotFound);
            }

            return NodeSelectResult.Create(NodeSelectResult.ResultValues.NotFound);
        }
        finally
        {
            DispatcherHelper.InvokeUi(() => views.ForEach(view => { _window.ScrollSelectedNodeIntoView(view); }));
        }
    }


    private NodeSelectResult trySelectTargetInSuggestionTree(ArchiveTarget target)
    {
        return trySelectTargetInTree(target, Suggestions, ref trySelectTargetInSuggestionTreeCancellationTokenSource);
    }

    private NodeSelectResult trySelectTargetInSearchTree(ArchiveTarget target)
    {
        return trySelectTargetInTree(target, Searches, ref trySelectTargetInSearchTreeCancellationTokenSource);
    }


    /// <summary>
    /// Dispatches on the target kind. A suggestion target that is not in the tree falls back to a
    /// folder walk by its item URI, and any NotFound result clears the tree's selection.
    /// </summary>
    private NodeSelectResult trySelectTargetInTree(ArchiveTarget target, AdvancedTreeViewModel viewModel,
        ref CancellationTokenSource cancelTokenSource)
    {
        NodeSelectResult result;
        if (target is CategoryTarget categoryTarget)
        {
            result = trySelectCategoryTarget(viewModel, categoryTarget);
        }
        else if (target is SuggestionTarget suggestionTarget)
        {
            result = trySelectSuggestionTarget(viewModel, suggestionTarget);
            if (result == NodeSelectResult.ResultValues.NotFound)
            {
                result = trySelectFolderTarget(viewModel, suggestionTarget.TargetItemUri, ref cancelTokenSource);
            }
        }
        else if (target is RootFolderTarget rootFolderTarget)
        {
            result = trySelectRootFolderTarget(viewModel, rootFolderTarget);
        }
        else if (target is FolderTarget folderTarget)
        {
            result = trySelectFolderTarget(viewModel, folderTarget.TargetItemUri, ref cancelTokenSource);
        }
        else
        {
            viewModel.SelectDataItem(null);
            result = NodeSelectResult.Create(NodeSelectResult.ResultValues.NotFound);
        }

        if (result == NodeSelectResult.ResultValues.NotFound)
        {
            viewModel.SelectDataItem(null);
        }

        return result;
    }

    private NodeSelectResult trySelectTargetInFolderTree(ArchiveTarget target)
    {
        return trySelectTargetInTree(target, Folders, ref trySelectTargetInFolderTreeCancellationTokenSource);
    }


    /// <summary>
    /// Looks for a category node in the given tree. The boolean returned by SelectDataItem decides
    /// between Selected and AlreadySelected.
    /// </summary>
    private NodeSelectResult trySelectCategoryTarget(AdvancedTreeViewModel viewModel, CategoryTarget categoryTarget)
    {
        var node = viewModel.AllCategories
            .FirstOrDefault(a => a.Category == categoryTarget.Category);
        if (node == null)
        {
            return NodeSelectResult.Create(NodeSelectResult.ResultValues.NotFound);
        }

        return NodeSelectResult.Create(Suggestions.SelectDataItem(node)
            ? NodeSelectResult.ResultValues.Selected
            : NodeSelectResult.ResultValues.AlreadySelected);
    }

    /// <summary>
    /// Matches by the target's own EqualsTarget rule; the first matching suggestion node is used.
    /// </summary>
    private NodeSelectResult trySelectSuggestionTarget(AdvancedTreeViewModel viewModel, SuggestionTarget suggestionTarget)
    {
        var node = viewModel.AllSuggestions.FirstOrDefault(suggestionTarget.EqualsTarget);
        if (node == null)
        {
            return NodeSelectResult.Create(NodeSelectResult.ResultValues.NotFound);
        }

        return NodeSelectResult.Create(Suggestions.SelectDataItem(node)
            ? NodeSelectResult.ResultValues.Selected
            : NodeSelectResult.ResultValues.AlreadySelected);
    }

    /// <summary>
    /// Only top-level ElementTreeNodeModel items are searched, matched by exact item URI.
    /// </summary>
    private NodeSelectResult trySelectRootFolderTarget(AdvancedTreeViewModel viewModel, RootFolderTarget target)
    {
        var node = viewModel.ItemsSource.OfType<ElementTreeNodeModel>().FirstOrDefault(a => a.ItemUri == target.TargetItemUri);
        if (node == null)
        {
            return NodeSelectResult.Create(NodeSelectResult.ResultValues.NotFound);
        }

        return NodeSelectResult.Create(Suggestions.SelectDataItem(node)
            ? NodeSelectResult.ResultValues.Selected
            : NodeSelectResult.ResultValues.AlreadySelected);
    }


    private NodeSelectResult trySelectFolderTarget(AdvancedTreeViewModel viewModel, string itemUri,
        ref CancellationTokenSource cancelTokenSource)
    {
        // If the tree's selected node, element or suggestion, already points at the view model's
        // current ArchiveTarget, no walk is started.
        if (viewModel.SelectedTreeNodeVisual is ElementTreeNodeModel node && node.ItemUri.Equals(ArchiveTarget.TargetItemUri))
        {
            return NodeSelectResult.Create(NodeSelectResult.ResultValues.AlreadySelected);
        }

        if (viewModel.SelectedTreeNodeVisual is SuggestionsTreeNodeModel sugNode && sugNode.ItemUri.Equals(ArchiveTarget.TargetItemUri))
        {
            return NodeSelectResult.Create(NodeSelectResult.ResultValues.AlreadySelected);
        }

        AdvancedTreeViewModelHelper helper = new AdvancedTreeViewModelHelper();
        var itemURI = new ItemURI(itemUri);
        // The code treats the reversed list as running from the target upward: path[0] is tried
        // first below, and path.Last() identifies the site.
        var path = helper.GetFolderItemUriPath(itemURI)
            .Reverse()
            .ToList();
        // Any walk still running in this tree is cancelled and its source disposed before a new
        // source is created.
        if (cancelTokenSource != null)
        {
            cancelTokenSource.Cancel();
            cancelTokenSource.Dispose();
        }

        cancelTokenSource = new CancellationTokenSource();
        var token = cancelTokenSource.Token;

        var suggestionsTreeNodeModels = viewModel.AllSuggestions.ToArray();
        // A tree that holds suggestions is walked from those nodes. Otherwise the walk starts at
        // the site root matching the hierarchy of the last path entry.
        bool hasSuggestions = suggestionsTreeNodeModels.Any();
        ElementTreeNodeModel rootNode = null;
        if (!hasSuggestions)
        {
            ItemURI lastUri = new ItemURI((string)path.Last());
            var site = _hierarchyProvider.GetSiteItemsSync().ByHierarchyId(lastUri.HierarchyID);
            string rootFolderItemURI = DefaultTreeProvider.SiteItemUri(site.SiteType);

            var elements = viewModel.ItemsSource.OfType<ElementTreeNodeModel>().ToArray();
            rootNode = elements.FirstOrDefault(a => rootFolderItemURI == a.ItemUri);
        }

        // The walk runs on the thread pool; NodeSelectResult.Run wraps the pending task.
        return NodeSelectResult.Run(hasSuggestions
            ? Task.Run(() => selectNodeFromSuggestions(viewModel, suggestionsTreeNodeModels, itemURI, path, helper, token))
            : Task.Run(() => selectNodeFromFolders(viewModel, rootNode, itemURI, path, helper, token)));
    }

    /// <summary>
    /// Climbs the path until some ancestor is itself a suggestion, then finds the target below it.
    /// Example: path [T, P, G] where only P is a suggestion. T fails and goes into subPath, then P
    /// matches, its children are loaded, and [T] is searched under them. If only G matched, subPath
    /// [T, P] would be reversed to [P, T] and searched from G's children.
    /// </summary>
    private static async Task<NodeSelectResult.ResultValues> selectNodeFromSuggestions(AdvancedTreeViewModel viewModel,
        SuggestionsTreeNodeModel[] allSuggestions, ItemURI itemURI, List<ItemURI> path,
        AdvancedTreeViewModelHelper helper, CancellationToken cancellationToken)
    {
        List<ItemURI> subPath = new();
        while (path.Count > 0)
        {
            try
            {
                var sub = path[0];
                path.RemoveAt(0);

                var nodes = allSuggestions
                    .Where(a => ((string)sub) == a.Target.ItemUri)
                    .ToArray();

                if (nodes.Any())
                {
                    var node = nodes.First();
                    // An empty subPath means the target itself is a suggestion, so it is selected
                    // directly.
                    if (subPath.IsNullOrEmpty())
                    {
                        return viewModel.SelectDataItem(node)
                            ? NodeSelectResult.ResultValues.Selected
                            : NodeSelectResult.ResultValues.AlreadySelected;
                    }

                    await node.UpdateChildren();
                    // The token is checked after each await. Cancellation returns Canceled, while
                    // other errors are logged and rethrown.
                    cancellationToken.ThrowIfCancellationRequested();

                    var selection = await helper.FindNode(
                        subPath
                            .AsEnumerable()
                            .Reverse()
                            .ToArray(),
                        node.Children, true);
                    if (selection != null && selection.Any())
                    {
                        return viewModel.SelectDataItem(selection.First())
                            ? NodeSelectResult.ResultValues.Selected
                            : NodeSelectResult.ResultValues.AlreadySelected;
                    }
                }

                subPath.Add(sub);
                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                _log.Debug("selectNodeFromSuggestions({ViewModelName}, {ItemURI}) was canceled.", viewModel.Name, itemURI);
                return NodeSelectResult.ResultValues.Canceled;
            }
            catch (Exception ex)
            {
                _log.Debug(ex, "selectNodeFromSuggestions({ViewModelName}, {ItemURI}) failed.", viewModel.Name, itemURI);
                throw;
            }
        }

        _log.Debug("selectNodeFromSuggestions({ViewModelName}, {ItemURI}) dit not find the node!", viewModel.Name, itemURI);
        viewModel.SelectDataItem(null);
        return NodeSelectResult.ResultValues.NotFound;
    }

    /// <summary>
    /// Loads the root's children, restores the root-first order, skips the first entry, then walks
    /// down with FindNode.
    /// </summary>
    private static async Task<NodeSelectResult.ResultValues> selectNodeFromFolders(AdvancedTreeViewModel viewModel,
        ElementTreeNodeModel rootNode,
        ItemURI itemURI, List<ItemURI> path, AdvancedTreeViewModelHelper helper, CancellationToken cancellationToken)
    {
        await rootNode.UpdateChildren();
        var selection = await helper.FindNode(path
            .AsEnumerable()
            .Reverse()
            .Skip(1) // skip RemoteServer node
            .ToArray(), rootNode.Children, true);
        if (selection != null && selection.Any())
        {
            // A node found on a background thread is expanded on the UI thread, root first and
            // then each node in the selection from its last entry to its first, before the first
            // entry is selected.
            DispatcherHelper.InvokeUi(() => (rootNode.IsExpanded = true));
            selection
                .AsEnumerable().Reverse()
                .ForEach(node => DispatcherHelper.InvokeUi(() => (node.IsExpanded = true)));

            return viewModel.SelectDataItem(selection.First())
                ? NodeSelectResult.ResultValues.Selected
                : NodeSelectResult.ResultValues.AlreadySelected;
        }

        _log.Debug("selectNodeFromFolders({ViewModelName}, {ItemURI}) dit not find the node!", viewModel.Name, itemURI);
        viewModel.SelectDataItem(null);
        return NodeSelectResult.ResultValues.NotFound;
    }


    public TargetView CurrentMode
    {
        get => _currentMode;
        set
        {
            // Setting the Show* flags calls back into this setter only for the flag that becomes
            // true, and that call sees the same mode, so SetProperty returns false and the
            // recursion stops.
            if (SetProperty(ref _currentMode, value))
            {
                ShowSuggestions = value == TargetView.Auto;
                ShowSearches = value == TargetView.Search;
                ShowFolders = value == TargetView.Folders;

                switch (_currentMode)
                {
                    case TargetView.Auto:
                        TrySelectArchiveTargetInView(ArchiveTarget, TargetView.Auto);
                        break;
                    case TargetView.Search:
                        // The search view is built lazily on its first visit. initSearch does not
                        // select the target itself; later visits select it in the search tree.
                        if (_searchViewModel == null)
                        {
                            initSearch();
                        }
                        else
                        {
                            TrySelectArchiveTargetInView(ArchiveTarget, TargetView.Search);
                        }

                        break;
                    case TargetView.Folders:
                        TrySelectArchiveTargetInView(ArchiveTarget, TargetView.Folders);
                        break;
                }
            }
        }
    }

    #endregion Target Selection Tree Helpers


    #region ICommands

    public static string ARCHIVEPARAMS => "ARCHIVEPARAMS";

    /// <summary>
    /// The first element's text must equal the marker exactly. A null or empty array gives false,
    /// because null never equals the marker.
    /// </summary>
    public static bool HasARCHIVEPARAMS(object[] files)
    {
        return (ARCHIVEPARAMS.ToString() == files?.FirstOrDefault()?.ToString());
    }

    public static bool HasNoARCHIVEPARAMS(object[] files)
    {
        return !HasARCHIVEPARAMS(files);
    }

    #endregion ICommands


    #region Helpers

    /// <summary>
    /// The shared Prism event aggregator, used for archive and search form events.
    /// </summary>
    private static IEventAggregator EventAggregator => EventAggregatorService.Instance.EventAggregator;

    #endregion Helpers


    #region PropertyChanged Suggestions

    private bool _showSuggestions;
    /// <summary>
    /// Setting a Show* flag to true switches CurrentMode to that view; setting it to false changes
    /// nothing else.
    /// </summary>
    public bool ShowSuggestions
    {
        get => _showSuggestions;
        set
        {
            if (SetProperty(ref _showSuggestions, value) && value)
            {
                CurrentMode = TargetView.Auto;
            }
        }
    }

    private bool _showSearches;
    public bool ShowSearches
    {
        get => _showSearches;
        set
        {
            if (SetProperty(ref _showSearches, value) && value)
            {
                CurrentMode = TargetView.Search;
            }
        }
    }

    private bool _showFolders;
    public bool ShowFolders
    {
        get => _showFolders;
        set
        {
            if (SetProperty(ref _showFolders, value) && value)
            {
                CurrentMode = TargetView.Folders;
            }
        }
    }

    #endregion PropertyChanged Suggestions


    #region IDisposable

    /// <summary>
    /// Queue shutdown runs on the thread pool, because it waits for the loop task. Incrementing
    /// _doSearchBackgroundCount makes any running background search see itself as stale and drop
    /// its results.
    /// </summary>
    public void Dispose()
    {
        _ = Task.Run(shutdownFindTargetsTask).ConfigureAwait(false);

        EventAggregator.GetEvent<ArchiveSearchFormUpdated>().Unsubscribe(onEvent_ArchiveSearchFormUpdated);
        Interlocked.Increment(ref _doSearchBackgroundCount);

        foreach (var file in Files)
        {
            try
            {
                // COM mail objects are released explicitly, and any error during release is
                // ignored so that disposal continues.
                if (file?.Ref is Microsoft.Office.Interop.Outlook.MailItem)
                {
                    Marshal.ReleaseComObject(file?.Ref);
                }
            }
            catch
            {
                // nop
            }
        }

        _fileInfoVisualBuilder?.Dispose();
        PropertiesLock?.Dispose();
    }
    #endregion IDisposable

    #region ICustomSettingAccessor

    /// <summary>
    /// Writes only when something marked the provider dirty; RunSync blocks until the save
    /// finishes.
    /// </summary>
    public void SaveSettings()
    {
        if (_settingsProvider != null && _settingsProvider.IsDirty)
        {
            AsyncHelpers.RunSync(() => _settingsProvider.Save());
        }
    }

    /// <summary>
    /// Only the current view mode is stored, as JSON under "currentMode".
    /// </summary>
    string ICustomSettingAccessor.OnSaveCustomSetting()
    {
        return new Settings() { CurrentMode = CurrentMode }.PackCustomSettingJson();
    }

    void ICustomSettingAccessor.OnApplyCustomSetting(string customSetting)
    {
        // If the stored text yields no settings object, the mode is left alone. Otherwise the
        // assignment goes through the setter and switches views.
        var settings = customSetting.ExtractCustomSettingJson<Settings>(_log);
        if (settings != null)
        {
            CurrentMode = settings.CurrentMode;
        }
    }

    [DataContract]
    private class Settings
    {
        [DataMember(Name = @"currentMode")]
        public TargetView CurrentMode;
    }

    #endregion ICustomSettingAccessor


    #region Folders

    public AdvancedTreeViewModel Folders { get; }

    /// <summary>
    /// The first level is loaded before the handlers are attached. Folder loading is reported as
    /// background loading, because Folders has no foreground flag.
    /// </summary>
    private async Task initializeFolders()
    {
        await Folders.InitialiteWithFirstLevel();
        Folders.NodeSelectedEvent += (_, node) => foldersNodeSelectedEvent(node);
        Folders.IsLoadingEvent += (s, isLoading) => UpdateIsLoading(TargetView.Folders, isLoading
            ? LoadingType.LoadingInBackground
            : LoadingType.NotLoadingInBackground);
    }

    private void foldersNodeSelectedEvent(IAdvancedTreeViewNode node)
    {
        // Selections in the folder tree count only while it is the current view, so selection
        // changes there while another view is current leave the target alone.
        if (CurrentMode == TargetView.Folders)
        {
            OnNodeSelectedEvent(Folders, node);
        }
    }

    /// <summary>
    /// The event arguments are not used; a double-click archives when the OK conditions hold.
    /// </summary>
    public void FoldersMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
    {
        ButtonOkExecuteIfAllowed();
    }

    public void TrySelectFoldersNodeByName(string sKey)
    {
        Folders.TrySelectFirstNode(sKey);
    }

    #endregion Folders


    #region Search

    public AdvancedTreeViewModel Searches { get; }

    /// <summary>
    /// Search tree loading is reported as foreground loading for the Search view.
    /// </summary>
    private void initializeSearches()
    {
        Searches.InitializeWithSuggestionTargets(false);

        Searches.NodeSelectedEvent += (_, node) => searchesNodeSelectedEvent(node);
        Searches.IsLoadingEvent += (s, isLoading) => UpdateIsLoading(TargetView.Search, isLoading
            ? LoadingType.LoadingInForeground
            : LoadingType.NotLoadingInForeground);
    }

    private void searchesNodeSelectedEvent(IAdvancedTreeViewNode node)
    {
        if (CurrentMode == TargetView.Search)
        {
            OnNodeSelectedEvent(Searches, node);
        }
    }

    public void SearchesMouseDoubleClick(MouseButtonEventArgs e)
    {
        ButtonOkExecuteIfAllowed();
    }

    /// <summary>
    /// Generation counter: each initSearch call takes a new number, and only the call holding the
    /// latest number applies its result.
    /// </summary>
    private volatile int _initSearchCount;

    /// <summary>
    /// Example: two quick calls get numbers 1 and 2; when call 1's fetch returns, 1 differs from 2
    /// and it exits without touching the UI. Success applies the forms and the default form on the
    /// UI thread with currentModeWasChanged set to true.
    /// </summary>
    private async void initSearch()
    {
        int myInitSearchCount = Interlocked.Increment(ref _initSearchCount);

        HierarchyProviderResult<List<SearchFormInfo>> resultNew =
            await HierarchyProviderService.Instance.HierarchyProvider.Search_ListFormsInfoAsync();
        if (resultNew.IsSuccess)
        {
            var sfi = findDefaultForm(resultNew.Result);
            if (myInitSearchCount != _initSearchCount)
            {
                return;
            }

            DispatcherHelper.InvokeUi(() =>
            {
                AvailableSearchForms = resultNew.Result?.ToArray();
                setSelectedSearchForm(sfi, true);
            });
        }
        else
        {
            if (myInitSearchCount != _initSearchCount)
            {
                return;
            }

            _log.Error(resultNew.Exception, @"Unable to fetch the available search forms.");
            CommonServices.CommonService.MessageBoxHelper.ShowFailure($@"Unable to fetch the available search forms");
        }
    }

    private SearchFormInfo findDefaultForm(List<SearchFormInfo> searchForms)
    {
        //use default form
        int selectedSearchFormId = _settingsProvider.Convert(SettingsName.ArchiveDialogSelectedSearchForm, -1);
        // The stored id defaults to -1 when unset. No match gives null, which selects the built-in
        // free-text form; two forms with the same id would make SingleOrDefault throw.
        return searchForms.SingleOrDefault(sf => sf.FormID == selectedSearchFormId);
    }

    private void updateDefaultForm(int formId)
    {
        // update default form Id
        int currentDefaultFormId = _settingsProvider.Convert(SettingsName.ArchiveDialogSelectedSearchForm, -1);
        // Only positive ids that differ from the stored one are saved, so the built-in form's -1
        // is never stored.
        if (currentDefaultFormId != formId && formId > 0)
        {
            CascadingSetting setting = _settingsProvider.CascadingSettings[SettingsName.ArchiveDialogSelectedSearchForm];
            Setting actualSetting =
                setting.Settings.SingleOrDefault(a => a.Level == _settingsProvider.SettingsLevel);
            // If no entry exists at the provider's level, a new one is inserted at index 0.
            // Otherwise the old value is recorded in SavedValues before it is overwritten.
            if (actualSetting == null)
            {
                setting.Settings.Insert(0, new Setting(0)
                {
                    Enabled = true,
                    UserId = _hierarchyProvider.GetCurrentUserIdOrAnonymousSync(),
                    TenantId = _hierarchyProvider.GetCurrentTenantIdOrSystemSync(),

                    Level = _settingsProvider.SettingsLevel,
                    Name = $@"{SettingsName.ArchiveDialogSelectedSearchForm}",
                    Reason = $@"{_settingsProvider.SettingsLevel}",
                    OverrideGroup = 0,
                    Value = $@"{formId}",
                });
            }
            else
            {
                _settingsProvider.SavedValues[SettingsName.ArchiveDialogSelectedSearchForm] = actualSetting.Value;
                actualSetting.Value = $@"{formId}";
            }

            _settingsProvider.IsDirty = true;
        }
    }


    private void searchFormSelected(SearchFormInfo selectedSearchForm, bool currentModeWasChanged)
    {
        // The prefill searches globally over file sites, scoped to the selected hierarchy element
        // when there is one, and always carries an ElementList item-type parameter.
        SearchQuery defaultSearch = new SearchQuery
        {
            Scope = SearchScope.Global,
            SiteType = HierarchySiteType.File,
        };

        if (UIStateService.Instance.SelectedHierarchyElement != null)
        {
            defaultSearch.CurrentItemUri = UIStateService.Instance.SelectedHierarchyElement.ItemUri;
        }

        defaultSearch.AddSearchParam(SearchParam.CreateItemTypeParam(ItemType.ElementList));
        var payload = new SearchFormRequestedEventPayLoad
        {
            PreFill = defaultSearch,
            IsStandardSearch = false
        };

        // A null form gets a synthetic free-text form with id -1 and a single search box
        // attribute.
        if (selectedSearchForm == null)
        {
            payload.FormID = -1;
            payload.Form = new Nornenia.Unify.Common.SearchForm
            {
                Header = "ftsearch",
                ID = -1,
                SearchContextForm = SearchScope.Global.ToString(),
                IsDefaultLayout = true,
                Attributes = new List<SearchFormAttribute>(),
                Layout = Nornenia.Unify.Common.SearchForm.GetDefaultSearchBoxFormatLayout()
            };

            payload.Form.Attributes.Add(new SearchFormAttribute
            {
                Caption = Localization.SearchFormAttributeWizardViewModel_SearchBox_DefaultCaption,
                FieldName = string.Empty,
                FieldCommonName = string.Empty,
                Order = 1,
                SearchFormAttributeType = SearchFormAttributeType.SearchBox
            });
        }
        else
        {
            payload.FormID = selectedSearchForm.FormID;
        }


        // Old results are cleared before the new form view model is created. Its SearchChanged
        // callback routes each query to onEvent_ArchiveSearchFormUpdated along with the form id.
        Searches.Reset();

        var shared = new ShowSearchFormViewModel.Events
        {
            AfterFormLoaded = _ => { },
            SearchChanged = a => onEvent_ArchiveSearchFormUpdated(
                (a.Search, currentModeWasChanged, payload.FormID, a.payloadCallCount)),
            OnLoaded = null,
            OnUnloaded = null,
            DoSearch = null,
            CreateCalendarLink = null,
            DoClose = null
        };
        SearchViewModel = new ShowSearchFormViewModel(payload, shared, new SearchFormConfig(false), _window,
            true, false);
    }

    private void onEvent_ArchiveSearchFormUpdated(
        (SearchQuery Q, bool currentModeWasChanged, int SelectedFormId, int n) payload)
    {
        // A call count of zero marks results that were already processed.
        if (payload.n == 0)
        {
            return; // we have already processed these results so nothing to do here
        }

        // An empty free-text search has form id -1, no text, and only the ElementList parameter
        // added in searchFormSelected, so the tree is cleared. updateDefaultForm(-1) stores
        // nothing.
        if (payload.SelectedFormId == -1 && string.IsNullOrEmpty(payload.Q.SearchText) && payload.Q.Parameters?.Count == 1)
        {
            //empty search, skip search
            Searches.Reset();
            updateDefaultForm(payload.SelectedFormId);
            return;
        }

        UpdateIsLoading(TargetView.Search, LoadingType.LoadingInForeground);

        List<KeyValuePair<string, object>> targetAttributes = new();
        // Incrementing the counter both tags this run and makes every earlier run stale.
        int myDoSearchBackgroundCount = Interlocked.Increment(ref _doSearchBackgroundCount);

        Task.Run(() => doSearchBackground(payload.Q, payload.currentModeWasChanged, payload.SelectedFormId,
            targetAttributes, myDoSearchBackgroundCount)).ConfigureAwait(false);
    }

    private int? _searchResultPageSize;

    /// <summary>
    /// Read once from the application-level setting, with 20 as the default, then cached in
    /// _searchResultPageSize.
    /// </summary>
    private int SearchResultPageSize
    {
        get
        {
            if (_searchResultPageSize.HasValue)
            {
                return _searchResultPageSize.Value;
            }

            var settings = new SettingsProvider(_hierarchyProvider, SettingsLevel.Application,
                new[] { SettingsName.SearchResultPageSize });
            _searchResultPageSize = settings.Convert<int>(SettingsName.SearchResultPageSize, 20);

            return _searchResultPageSize.Value;
        }
    }

    private volatile int _doSearchBackgroundCount = 0;

    /// <summary>
    /// Fetches only the first page, sorted by breadcrumb, skipping breadcrumbs that start with
    /// MAILBOX. A failed tree-item fetch leaves TreeItem null. Staleness is checked after each
    /// await.
    /// </summary>
    private async Task doSearchBackground(SearchQuery searchQuery, bool currentModeWasChanged, int formId,
        List<KeyValuePair<string, object>> targetAttributes,
        int myDoSearchBackgroundCount)
    {
        try
        {
            bool IsSearchCanceled() => myDoSearchBackgroundCount != _doSearchBackgroundCount;
            
            var provider = HierarchyProviderService.Instance.HierarchyProvider;

            searchQuery.Page = 0;
            searchQuery.PageSize = SearchResultPageSize;
            var resultNew = await provider.Search_FreeTextAsync(searchQuery);


            // Failure or staleness ends the run quietly; the finally block still clears the
            // foreground loading flag.
            if (resultNew.IsFailure || IsSearchCanceled())
            {
                return;
            }

            var result = new ObservableCollection<ArchiveSuggestionTarget>();
            if (resultNew?.Result != null && resultNew.Result.Items.Count > 0)
            {
                var orderedResult = resultNew.Result.Items.OrderBy(t => t.Breadcrumb);
                foreach (var item in orderedResult)
                {
                    if (item.Breadcrumb.StartsWith(@"MAILBOX"))
                    {
                        continue;
                    }

                    var r = await provider.TreeItem_GetWithLinksAsync(item.ItemUri);
                    var treeItem = r.IsSuccess ? r.Result : null; 

                    if (IsSearchCanceled())
                    {
                        return;
                    }
                    
                    result.Add(new ArchiveSuggestionTarget(targetAttributes)
                    {
                        CategoryName = Localization.Archive_Search,
                        TargetType = ArchiveSuggestionTargetType.System, RelativeScore = 0,
                        ItemUri = item.ItemUri,
                        Breadcrumb = BreadcrumbData.New(item.Breadcrumb, item.ItemUri),
                        Reason = Localization.Archive_Search,
                        TreeItem = treeItem
                    });
                }

                // Example: TotalCount 57 with a page size of 20 adds a "more" leaf for 37. Its
                // label uses the first breadcrumb segment of the last listed result, or GLOBALSITE
                // when no result was listed.
                var nMore = resultNew.Result.TotalCount - SearchResultPageSize;
                if (nMore > 0)
                {
                    var valueLast = result.LastOrDefault();
                    var mask = valueLast?.Breadcrumb?.Text?.Split('/').FirstOrDefault() ?? @"GLOBALSITE";
                    result.Add(new ArchiveSuggestionTarget(targetAttributes)
                    {
                        CategoryName = Localization.Archive_Search,
                        TargetType = ArchiveSuggestionTargetType.MoreLeaf, RelativeScore = 0,
                        ItemUri = null,
                        Breadcrumb = BreadcrumbData.New(string.Format(Localization.Archive_MoreBreadCrumbFormat, mask,
                            nMore)),
                        Reason = Localization.Archive_MoreToolTip,
                        TreeItem = new TreeItem { ItemURI = null, HasAnyChild = false }
                    });
                }
            }

            if (IsSearchCanceled())
            {
                return;
            }

            // The form is saved as the default only after a search that was not superseded.
            updateDefaultForm(formId);

            // Display results in the UI
            result = FindTargetsProcessor.filterTargets(result.ToArray()).ToObservableOrDefault();
            Helper.CurrentDispatcher.Invoke(() =>
            {
                // The selected URI is read before Reset discards the old nodes, so the same target
                // can be reselected in the new results; the first result is selected when it is
                // gone.
                var t = Searches.SelectedDataItems?.OfType<SuggestionsTreeNodeModel>()
                    .Where(a => !string.IsNullOrEmpty(a?.ItemUri))
                    .FirstOrDefault();


                Searches.Reset();
                Searches.Add(result, false);

                // preserve the selected node for archive processing purpose
                var sfirstSelectedDataItem = Searches.AllSuggestions?
                    .Where(a => !string.IsNullOrEmpty(a?.ItemUri))
                    .Where(a => string.Equals(a.ItemUri, t?.ItemUri))
                    .FirstOrDefault();
                var first = sfirstSelectedDataItem ?? Searches.AllSuggestions?.FirstOrDefault();
                if (first != null)
                {
                    Searches.SelectDataItem(first);
                }

                // Focus only moves for searches that came from a mode switch.
                if (currentModeWasChanged)
                {
                    // this is just to update UI focus - do it only in case the search was called by typing..
                    if (ShowSearches && _window.searchContentControl.Focus())
                    {
                        // this is here to pass through the SearchForm's internals
                        MoveFocus(FocusNavigationDirection.Next);
                    }
                }
            });
        }
        catch (Exception ex)
        {
            _log.Error(ex, @"Unspecified error in search.");
        }
        finally
        {
            UpdateIsLoading(TargetView.Search, LoadingType.NotLoadingInForeground);
        }
    }


    /// <summary>
    /// Returns null when no UIElement has keyboard focus.
    /// </summary>
    public static bool? MoveFocus(FocusNavigationDirection direction)
    {
        if (Keyboard.FocusedElement is UIElement keyboardFocus)
        {
            return keyboardFocus.MoveFocus(new TraversalRequest(direction));
        }

        return null;
    }

    public SearchFormInfo[] AvailableSearchForms
    {
        get => _availableSearchForms;
        set => SetProperty(ref _availableSearchForms, value);
    }

    private SearchFormInfo _selectedSearchForm;
    private SearchFormInfo[] _availableSearchForms;
    private ShowSearchFormViewModel _searchViewModel;

    public SearchFormInfo SelectedSearchForm
    {
        get => _selectedSearchForm;
        set => setSelectedSearchForm(value, false);
    }

    private void setSelectedSearchForm(SearchFormInfo value, bool currentModeWasChanged)
    {
        // The search is rebuilt when the form changes, and always when the value is null, so the
        // free-text form is rebuilt even if it was already selected.
        if (SetProperty(ref _selectedSearchForm, value, nameof(SelectedSearchForm)) || value == null)
        {
            searchFormSelected(_selectedSearchForm, currentModeWasChanged);
        }
    }


    public ShowSearchFormViewModel SearchViewModel
    {
        get => _searchViewModel;
        set => SetProperty(ref _searchViewModel, value);
    }

    #endregion Search


    #region Suggestions

    public AdvancedTreeViewModel Suggestions { get; }

    private void initializeSuggestions()
    {
        Suggestions.InitializeWithSuggestionTargets(true);

        Suggestions.NodeSelectedEvent += (_, node) => suggestionsNodeSelectedEvent(node);
        Suggestions.IsLoadingEvent += (s, isLoading) => UpdateIsLoading(TargetView.Auto, isLoading
            ? LoadingType.LoadingInForeground
            : LoadingType.NotLoadingInForeground);

        // Also starts the single long-running consumer of targetsProcessingQueue on the thread
        // pool; its task is kept so shutdown can wait for it.
        _targetsProcessingQueueTask = Task.Run(() => findTargetsTask(), _targetsProcessingQueueCancellation.Token);
        _targetsProcessingQueueTask.ConfigureAwait(false);
    }

    private void suggestionsNodeSelectedEvent(IAdvancedTreeViewNode node)
    {
        if (CurrentMode == TargetView.Auto)
        {
            OnNodeSelectedEvent(Suggestions, node);
        }
    }

    public void SuggestionsMouseDoubleClick(MouseButtonEventArgs e)
    {
        ButtonOkExecuteIfAllowed();
    }

    #endregion Suggestions


    #region WorkingTasks

    /// <summary>
    /// Returns default when the cancellation source is null.
    /// </summary>
    private CancellationToken shutdownQueueToken => _targetsProcessingQueueCancellation?.Token ?? default;

    private void findTargetsTask()
    {
        _ftLog.Debug(@"START: findTargets loop task...");
        try
        {
            // Blocks until an item arrives or the token is cancelled. An item is only processed
            // when the queue is empty after taking it, so rapid switching computes targets only
            // for the latest file: with A, B and C queued, A and B are skipped and C is processed.
            foreach (var fi in targetsProcessingQueue.GetConsumingEnumerable(shutdownQueueToken))
            {
                if (targetsProcessingQueue.Count == 0)
                {
                    var task = Task.Run(async () =>
                    {
                        var s = fi == null ? "<null>" : "'" + fi.Name + "'";
                        using (new PerfLogScope(_ftLog, "target=" + s))
                        {
                            _ftLog.Debug("START: FindTargets {File}...", fi);
                            await _findTargetsBackend.FindTargets(fi);
                            _ftLog.Debug("STOP: FindTargets {File} done.", fi);
                        }
                    });
                    task.ConfigureAwait(false);
                    // Each FindTargets run is awaited here, so at most one runs at a time and a
                    // newly queued file waits its turn.
                    task.Wait();
                }
            }
        }
        catch (TaskCanceledException)
        {
            _ftLog.Debug(@"STOPPING: findTargets loop task canceled.");
        }
        catch (OperationCanceledException)
        {
            // Cancelling the token makes GetConsumingEnumerable throw OperationCanceledException,
            // which ends the loop normally. Any other exception also ends it, with a warning.
            _ftLog.Debug(@"Shutting down: findTargets loop task canceled.");
        }
        catch (Exception ex)
        {
            _ftLog.Warning(ex, "FAILED: findTargets loop task: {Message}", ex.Message);
        }

        _ftLog.Debug(@"STOP: findTargets loop task stopped.");
    }

    /// <summary>
    /// Asks the backend to cancel first, then cancels the queue token, waits for the loop task to
    /// end, and disposes the task and the queue. The wait blocks, which is why Dispose runs this on
    /// the thread pool.
    /// </summary>
    private void shutdownFindTargetsTask()
    {
        _log.Debug("Shutting down assignment view model...");

        _log.Debug("Shutting down: Canceling FindTargets...");
        _findTargetsBackend?.CancelProcessing();

        _log.Debug("Shutting down: Canceling Processing Queue...");
        _targetsProcessingQueueCancellation?.Cancel();

        _log.Debug("Shutting down: Waiting for shutdown of Processing Queue Task...");
        _targetsProcessingQueueTask?.Wait();
        _targetsProcessingQueueTask?.Dispose();
        targetsProcessingQueue?.Dispose();

        _log.Debug("Shutting down assignment view model: DONE!");
    }

    private Task _targetsProcessingQueueTask;


    #endregion WorkingTasks


    #region IFindTargetsProcessor_Backend implementation

    private readonly IFindTargetsProcessor _findTargetsBackend;
    /// <summary>
    /// Shared with the find-targets backend and read under PropertiesLock, for example when
    /// building rule patterns.
    /// </summary>
    public Dictionary<string, object> Properties { get; }
    public SemaphoreHandler PropertiesLock { get; }

    #endregion IFindTargetsProcessor_Backend implementation
}
