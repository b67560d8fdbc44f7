/*
 * Collects archive-target suggestions for one selected file by running every suggestion plugin and
 * merging their results into the shared suggestions tree, then picks a target to select.
 * FindTargets first cancels and waits for any running pass, through a static
 * CancellationTokenSource and a ManualResetEvent, so one pass at a time runs across all instances.
 * The FileParserBridge plugin runs first with the file in the shared Properties, and the remaining
 * plugins then run in parallel. Each returned target is normalised, then added or merged under a
 * static lock. Errors and cancellations are logged rather than rethrown, and the finally block
 * signals the event so the next pass can start.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Forms.Controls.Tree;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Forms.Controls.Archive;

public class FindTargetsProcessor : IFindTargetsProcessor
{
  private static readonly ILogger _ftLog = Log.ForContext<FindTargetsProcessor>();
  
  /// <summary>
  /// Static, so a new pass started on any instance cancels the pass of every other instance;
  /// startFindTargetsOperation replaces it.
  /// </summary>
  private static CancellationTokenSource?     _processingCancellation;
  /// <summary>
  /// Gives CancellationToken.None until the first pass has created a source.
  /// </summary>
  private CancellationToken cancelProcessingToken => _processingCancellation?.Token ?? CancellationToken.None;
  /// <summary>
  /// Signalled means no pass is running. It starts signalled, is reset when a pass starts and is
  /// set again in the finally block of FindTargets.
  /// </summary>
  private static readonly ManualResetEvent _processingResetEvent = new(true);
  private readonly        IFindTargetsProcessor_Backend                _backend;
  private readonly        IHierarchyProvider                           _hierarchyProvider;
  private readonly        AssignmentWindow                             _windowReference;

  /// <summary>
  /// Static lock that serialises the lookup-and-merge in addTarget across all parallel plugin
  /// callbacks.
  /// </summary>
  private static readonly object _targetLock = new();

  public FindTargetsProcessor(IFindTargetsProcessor_Backend backend, IHierarchyProvider hierarchyProvider, AssignmentWindow windowReference)
  {
    _backend           = backend           ?? throw new ArgumentNullException(nameof(backend));
    _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
    _windowReference   = windowReference   ?? throw new ArgumentNullException(nameof(windowReference));
  }

  public async Task FindTargets(FileInfoVisual? fileInfo)
  {
    // Blocks until the previous pass has finished, even when fileInfo is null, so a null selection
    // still stops earlier work without starting a new pass.
    cancelFindTargetsOperation();
    if (fileInfo == null) return;

    startFindTargetsOperation();
    _backend.UpdateIsLoading(TargetView.Auto, LoadingType.LoadingInForeground);

    // Properties is cleared before any plugin reads it, so values from the previous file are not
    // seen.
    using (await _backend.PropertiesLock.EnterAsync()) { _backend.Properties.Clear(); }

    // The previous target is kept so trySelectInSuggestionsTarget can restore it, or part of its
    // path, when no clear winner emerges.
    var previousArchiveTarget = _backend.ArchiveTarget;
    using (new PerfLogScope(_ftLog, "SetArchiveTarget: reset!")) _backend.SetArchiveTarget(EmptyTarget.Instance);

    try {
      removeExistingSuggestions();
      // The bridge runs alone and first because it puts SourceFile into Properties; the parallel
      // loop skips it by name.
      using (new PerfLogScope(_ftLog, "running FileParserBridge")) await runFileParserBridge(fileInfo);
      // Cancelling the shared source stops the loop from starting further plugins; at most one
      // plugin per processor runs at once.
      var po = new ParallelOptions {CancellationToken = cancelProcessingToken, MaxDegreeOfParallelism = Environment.ProcessorCount};

      using (new PerfLogScope(_ftLog, "initializing targets")) {
        var exceptions = new ConcurrentQueue<Exception>();
        try {
          Parallel.ForEach(MainViewModel.pluginManager.archiveSuggestionPlugins.GetAllPlugins(), po, archiveSuggestion => {
            try {
              if (archiveSuggestion.ToString().EndsWith(".FileParserBridge")) return;
              ArchiveSuggestionTarget[]? targets;
              // fetchTargets is waited on synchronously through Result, so a plugin failure
              // arrives as an AggregateException whose inner exceptions are queued one by one.
              using (new PerfLogScope(_ftLog, $"get targets for {archiveSuggestion}")) targets = Task.Run(() => fetchTargets(archiveSuggestion)).Result;

              targets = filterTargets(targets);
              if (targets?.Any() != true) return;

              using (new PerfLogScope(_ftLog, $"adding {targets.Length} targets")) 
                foreach (var target in targets) addTarget(archiveSuggestion, target);
            }
            catch (AggregateException ae) { ae.InnerExceptions.Foreach(exceptions.Enqueue); }
            catch (Exception e) { exceptions.Enqueue(e); }
          });
        }
        catch (OperationCanceledException e) { exceptions.Enqueue(e); }
        catch { throw; }

        // Any non-cancellation exception wins, and all queued exceptions are rethrown together, to
        // be logged as an error below. A queue of cancellations only rethrows the first one, which
        // the OperationCanceledException handler logs at debug level.
        if (exceptions.Count > 0) {
          // críticas: qualquer exceção que não seja cancelamento
          if (exceptions.Where(a => a is not OperationCanceledException).Any())
            throw new AggregateException(exceptions);
          // caso todas as exceções sejam cancelamento, lança a primeira
          throw exceptions.First();
        }
      }
      // The automatic choice runs only while no target is set, so a target chosen during the pass
      // is left alone.
      if (_backend.ArchiveTarget.HasNoTarget) {
        using (new PerfLogScope(_ftLog, "finishing")) await trySelectInSuggestionsTarget(previousArchiveTarget);
      }
    }
    catch (OperationCanceledException)
    {
      _ftLog.Debug("findTargets canceled");
    }
    catch (Exception ex)
    {
      _ftLog.Error(ex, "something happened while fetching or processing targets");
    }
    finally {
      _backend.UpdateIsLoading(TargetView.Auto, LoadingType.NotLoadingInForeground);

      // With no current file or no files at all, the suggestions tree is reset on the UI thread
      // instead of keeping this pass's results.
      if (_backend.CurrentFile == null || _backend.Files == null || _backend.Files.Count == 0) 
        DispatcherHelper.InvokeUi(() => _backend.Suggestions.Reset(false));

      _ftLog.Debug("fto: findTargets operation finished.");
      // Set last, so a waiting cancelFindTargetsOperation returns only after the cleanup above;
      // because it sits in finally, this happens on success, cancellation and failure alike.
      _processingResetEvent.Set();
    }
  }

  /// <summary>
  /// Verifies if a current selected target in the suggestion plugins tree view is present in the current Target Panes and if so, select it.
  /// </summary>
  /// <param name="previousArchiveTarget"></param>
  private async Task trySelectInSuggestionsTarget(ArchiveTarget previousArchiveTarget)
  {
    var suggestionTree = _backend.Suggestions;
    var suggestions = _backend.Suggestions.AllSuggestions;

    // Rules in order: a single suggestion wins. Otherwise a single suggestion with RelativeScore
    // 100 wins; scores 100, 80, 100 give two and fall through. Otherwise an empty previous target
    // stays empty, a previous target still suggested is restored, and anything else is rebuilt
    // from its path.
    if (1 == suggestions.Count()) {
      _backend.SetArchiveTarget(ArchiveTarget.TryParse(suggestionTree, suggestions.First()));
      // The selection task is not awaited here.
      _ = _backend.TrySelectArchiveTargetInView(_backend.ArchiveTarget, default(TargetView));

    }
    else if (1 == suggestions.Count(t => t.Target.RelativeScore == 100)) {
      _backend.SetArchiveTarget(ArchiveTarget.TryParse(suggestionTree, suggestions.First(t => t.Target.RelativeScore == 100)));
      _ = _backend.TrySelectArchiveTargetInView(_backend.ArchiveTarget, default(TargetView));

    }
    else if (previousArchiveTarget.HasNoTarget) {
      return;
    }
    else if (suggestions.Any(previousArchiveTarget.EqualsTarget)) {
      _backend.SetArchiveTarget(previousArchiveTarget);
      _ = _backend.TrySelectArchiveTargetInView(_backend.ArchiveTarget, default(TargetView));

    }
    else {
      // Walks the previous target's path in reverse order, awaiting each selection before the
      // next. Suggestion nodes are selected only while their target is still suggested, element
      // nodes are selected as folder targets, and the walk stops at the first other node type.
      foreach (var item in previousArchiveTarget.Path.Reverse()) {

        if (item is SuggestionsTreeNodeModel stm) {
          if (!suggestions.Any(a => a.Target == stm.Target)) break;
          _backend.SetArchiveTarget(SuggestionTarget.Create(stm.Target));
          await _backend.TrySelectArchiveTargetInView(_backend.ArchiveTarget, default(TargetView)).Wait();

        }
        else if (item is ElementTreeNodeModel etm) {
          _backend.SetArchiveTarget(FolderTarget.Create(etm.ItemUri));
          await _backend.TrySelectArchiveTargetInView(_backend.ArchiveTarget, default(TargetView)).Wait();

        }
        else break;
      }
      // After the walk, the previous target is re-created as a folder target with its full path
      // and selected.
      _backend.SetArchiveTarget(FolderTarget.Create(previousArchiveTarget.Target, previousArchiveTarget.Path));
      _ = _backend.TrySelectArchiveTargetInView(_backend.ArchiveTarget, default(TargetView));
    }
  }

  /// <summary>
  /// With no pass running, the event is already set, so the wait returns at once.
  /// </summary>
  private static void cancelFindTargetsOperation()
  {
    if (_processingCancellation != null)
    {
      _ftLog.Debug("fto: requesting cancel existing findTargets operation (targetsProcessingCancellation.Cancel)");
      _processingCancellation.Cancel();
    }
    _ftLog.Debug("fto: waiting for canceling existing findTargets operation... (targetsProcessingResetEvent.WaitOne)");
    _processingResetEvent.WaitOne();
    _ftLog.Debug("fto: existing findTargets operation was canceled!");
  }

  private static void startFindTargetsOperation()
  {
    _ftLog.Debug("fto: starting up an new findTargets operation (targetsProcessingResetEvent.Reset)");
    // The event is reset before the new source exists, so any concurrent call to
    // cancelFindTargetsOperation waits for this pass.
    _processingResetEvent.Reset();
    _processingCancellation = new CancellationTokenSource();
  }

  private void removeExistingSuggestions()
  {
    if (_backend.Suggestions.AllSuggestions.Any()) {
      // Only Suggested targets are removed, so System entries such as favourites and recent items
      // stay in the tree; with no suggestions at all, the tree is reset instead.
      var toRemove = _backend.Suggestions.AllSuggestions.Select(a => a.Target).Where(t => t.TargetType == ArchiveSuggestionTargetType.Suggested).ToArray();
      DispatcherHelper.InvokeUi(() => _backend.Suggestions.Remove(toRemove, true));
    }
    else DispatcherHelper.InvokeUi(() => _backend.Suggestions.Reset(false));
  }

  private async Task runFileParserBridge(FileInfoVisual fileInfo)
  {
    // Runs on the thread pool with the pass's token, and does nothing when no plugin named
    // FileParserBridge is registered.
    await Task.Run(async () => {
      var file = fileInfo.Ref;
      var fpb  = MainViewModel.pluginManager.archiveSuggestionPlugins.GetPluginByName("FileParserBridge");
      if (fpb != null) {
        using (await _backend.PropertiesLock.EnterAsync()) {
          // The source file is added while the lock is held and before the plugin runs. The
          // targets the bridge returns are not added to the suggestions.
          _backend.Properties.Add("SourceFile", file);
          fpb.Initialize(_hierarchyProvider, UIStateService.Instance);
          await getTargets(fpb, cancelProcessingToken);
        }
      }
    },cancelProcessingToken).ConfigureAwait(false);
  }

  private async Task<ArchiveSuggestionTarget[]> fetchTargets(IArchiveSuggestion archiveSuggestion)
  {
    archiveSuggestion.Initialize(_hierarchyProvider, UIStateService.Instance);

    // PropertiesLock is held for the whole GetTargets call and is entered with the pass's token.
    using (_backend.PropertiesLock.Enter(_processingCancellation!.Token))
    {
      return await getTargets(archiveSuggestion, _processingCancellation.Token);
    }
  }

  private async Task<ArchiveSuggestionTarget[]> getTargets(IArchiveSuggestion archiveSuggestion, CancellationToken cancelToken)
  {
    _ftLog.Debug("getTargets BEGIN: {Type}.GetTargets...", archiveSuggestion.GetType().Name);
    var now = DateTime.Now;
    try {
      // Elapsed time is logged on both success and failure; a failure is rethrown unchanged after
      // logging.
      var result = await archiveSuggestion.GetTargets(_backend.Properties, cancelToken);
      _ftLog.Debug("getTargets END: {Type}.GetTargets after {Duration} returned: {result}", archiveSuggestion.GetType().Name, DateTime.Now - now);
      return result;
    }
    catch (Exception e) {
      _ftLog.Debug(e,"getTargets FAILED: {Type}.GetTargets after {Duration} failed!", archiveSuggestion.GetType().Name, DateTime.Now - now);
      throw;
    }
  }

  public static ArchiveSuggestionTarget[]? filterTargets(ArchiveSuggestionTarget[]? targets)
  {
    return targets; // Nothing to be done currently
  }

  private void addTarget(IArchiveSuggestion archiveSuggestion, ArchiveSuggestionTarget target)
  {
    // Throws once the pass is cancelled. The loop callback queues the exception, so this plugin's
    // remaining targets are not added, and the pass ends as cancelled unless another plugin
    // failed.
    _processingCancellation!.Token.ThrowIfCancellationRequested();
    initializeTarget(target, archiveSuggestion);

    lock (_targetLock)
    {
      // Targets are matched by ItemUri ignoring case, after initializeTarget has stripped TextEid,
      // so the same item from several plugins becomes one entry.
      var existing = _backend.Suggestions.AllSuggestions.Where(s => string.Compare(s.Target.ItemUri, target.ItemUri, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();

      if (existing is null)
      {
        // The loading indicator is turned off as soon as a new suggestion appears.
        _backend.UpdateIsLoading(TargetView.Auto, LoadingType.NotLoadingInForeground);
        // As this is most likely to be called from a task, we can't guarantee this is executed in the GUI thread so we need to call the dispatcher.
        Helper.CurrentDispatcher.Invoke(() => _backend.Suggestions.Add(new []{target}, true));
      }
      else
      {
        // A duplicate changes the entry only when it scores higher: existing 60 and new 80 make
        // the entry 80, while an equal or lower score is ignored. A higher-scoring duplicate of a
        // System entry also moves it into Suggestions with the new reason, and removing then
        // re-adding the entry refreshes its place in the tree.
        if (target.RelativeScore > existing.Target.RelativeScore)
        {
          existing.Target.RelativeScore = target.RelativeScore;
          if (existing.Target.TargetType == ArchiveSuggestionTargetType.System)
          {
            existing.Target.CategoryName = Localization.Archive_Suggestions;
            existing.Target.TargetType   = ArchiveSuggestionTargetType.Suggested;
            existing.Target.Reason       = target.Reason;
          }
          DispatcherHelper.InvokeUi(() => {
            _backend.Suggestions.Remove(new []{existing.Target}, false);
            _backend.Suggestions.Add(new []{existing.Target}, true);
          });
        }
      }
    }
  }

  private static void initializeTarget(ArchiveSuggestionTarget target, IArchiveSuggestion archiveSuggestion)
  {
    // We nullify the textEid
    var itemUri = new ItemURI(target.ItemUri) {TextEid = ""};
    target.ItemUri = itemUri.ToString();
    // Scales the plugin's score by its ScoreWeight, using Math.Round's default round-half-to-even;
    // for example, 85 with weight 0.5 gives 42.5, stored as 42.
    target.RelativeScore = (int)Math.Round(target.RelativeScore * archiveSuggestion.ScoreWeight);
    switch (target.TargetType)
    {
      case ArchiveSuggestionTargetType.Suggested:
      { 
        target.CategoryName = Localization.Archive_Suggestions;
        break;
      }
      case ArchiveSuggestionTargetType.System:
      {
        // System categories Favorite and Recent get localized names; any other category name is
        // kept.
        switch (target.CategoryName)
        {
          case "Favorite": target.CategoryName = Localization.Archive_Favorites; break;
          case "Recent": target.CategoryName   = Localization.Archive_Recent; break;
        }
        break;
      }
    }
  }

  /// <summary>
  /// Only requests cancellation; unlike FindTargets, it does not wait for the running pass to
  /// finish.
  /// </summary>
  public void CancelProcessing() => _processingCancellation?.Cancel();
}
