/*
 * View model for a dialog that exports search results to a CSV file. It gathers delimiter, number
 * format and column options from its sub-view-models and lets the user pick an output file. On
 * Start it builds a CSVExporterScope and runs the exporter on a background task. It also acts as
 * the exporter's backend: the explicit interface members forward searches and format lookups to
 * the hierarchy provider, and they ask the user yes/no questions. PrepareExportCsvFromSearchResult
 * must supply the query before Start; without a query, Start only changes the running state.
 */
namespace cyroRel.Forms.Controls.ExportToPst
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;
  using System.Threading;
  using System.Threading.Tasks;

  using cyroRel.API;
  using cyroRel.Common.WPF;
  using cyroRel.Common.WPF.CommonServices;
  using cyroRel.Common.WPF.Visuals;
  using cyroRel.Forms;
  using cyroRel.Resources;
  using cyroRel.Utils;

  using Microsoft.Win32;

  using Nornenia.Unify.Common;
  using Nornenia.Unify.Common.Search;

  using Prism.Mvvm;

  using Serilog;

  /// <summary>
  /// Presents an export to .csv dialog.
  /// </summary>
  public class ExportToCSVViewModel : BindableBase, ICSVExporterBackend
	{
		private readonly IHierarchyProvider _provider;
    private readonly IExportToPstUtils _utils;
    /// <summary>
    /// By default the exporter is built with this view model as its backend, so its searches and
    /// questions come back through the explicit ICSVExporterBackend members below.
    /// </summary>
    private readonly ICSVExporter? _exporter;
    /// <summary>
    /// A single token source serves the whole life of the view model. A cancelled source cannot be
    /// reset, so once Cancel is pressed, any later export on this instance gets a token that is
    /// already cancelled.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;
		private static readonly ILogger _log = Log.ForContext<ExportToCSVViewModel>();

		private bool _isRunning;
		private bool _shouldCancel;

    private bool _notContinueMode = true;

		/// <summary>
		/// While this is empty, InternalLog writes only to Serilog. SetLogPath fills it with the
		/// target path plus ".log".
		/// </summary>
		private string _internalLogPath = string.Empty;

		public Action? CloseWindow { get; set; }

    public DelegateCommand Button_Start { get; }

    public DelegateCommand Button_CancelClose { get; }

    public DelegateCommand Button_Browse { get; }

		public DelimitersViewmodel Delimiter { get; set; } = new DelimitersViewmodel();

		public FormatViewmodel Format { get; set; } = new FormatViewmodel();

		public OptionsViewmodel Options { get; set; } = new OptionsViewmodel();

		public ProgressRange Progress { get; set; } = new ProgressRange();

    public ExportToCSVViewModel(IHierarchyProvider provider, IExportToPstUtils? utilsForTest = null, ICSVExporter? exporterForTest = null)
		{
      _provider = provider;
      _utils = utilsForTest ?? new ExportToPstUtils();
      _exporter = exporterForTest ?? new CSVExporter(this);

      // Component initialization.
      Button_Start = new DelegateCommand(Button_Start_Execute, Button_Start_CanExecute);
			Button_CancelClose = new DelegateCommand(Button_CancelClose_Execute, Button_CancelClose_CanExecute);
			Button_Browse = new DelegateCommand(Button_Browse_Execute, Button_Browse_CanExecute);

      _cancellationTokenSource = new CancellationTokenSource();
    }

    SearchQuery? __searchQuery;
		public SearchQuery? SearchQuery
		{
			get
			{
        return __searchQuery;
			}

			set
			{
        _ = SetProperty(ref __searchQuery, value);
      }
		}

		private string? Header { get; set; }

		/// <summary>
		/// Options can only be edited while no export is running.
		/// </summary>
		public bool OptionsEnabled => !_isRunning && _notContinueMode;

    string? __outputPath;

    public string? OutputPath
		{
			get => __outputPath;

			set => SetProperty(ref __outputPath, value);
		}

    /// <summary>
    /// A null query is ignored. For header "Inbox" and search text "budget", Header becomes "Inbox:
    /// budget". With an empty header it is "budget". With empty search text it is "Inbox".
    /// </summary>
    public void PrepareExportCsvFromSearchResult(SearchQuery searchQuery, string? header)
		{
			if (searchQuery != null)
			{
				SearchQuery = searchQuery;
				Header = string.IsNullOrEmpty(header)
							 ? SearchQuery.SearchText
							 : string.IsNullOrEmpty(SearchQuery.SearchText)
								 ? header
								 : header + ": " + SearchQuery.SearchText;
			}
		}

    public bool StartExportCSVFromSearchResult(SearchQuery searchQuery, string? header, string targetCSVPath)
    {
      _ = Path.Combine(_provider.Configuration.CacheFolder, _utils.CalculateMD5Hash(searchQuery.ToString()!));

      // The log path has to be set before the InternalLog calls below, so that they are written to
      // a file beside the CSV, for example "out.csv.log".
      SetLogPath(targetCSVPath);

      InternalLog("StartExportCsv / exporting search results", false);
      InternalLog($"searchQuery: {searchQuery}", false);
      InternalLog($"header: {header}, target CSV: {targetCSVPath}", false);

      // The export runs in the background and this method returns at once; StartNew with an async
      // lambda yields a task of a task, and neither is awaited, so exceptions from the export are
      // caught and logged inside the lambda, and the window is closed.
      Task.Factory.StartNew(async () =>
      {
        try
        {
          await DoExportCSV(searchQuery, targetCSVPath);
        }
        catch (Exception ex)
        {
          _log.Error(ex, "CSV export failed");
          try
          {
            InternalLog(ex.Message, true);
          }
          catch (Exception logEx)
          {
            _log.Error(logEx, "Writing the export log failed");
          }

          CloseWindow!();
        }
      });

      // This is checked right after the task is queued, so it only catches a cancel made before
      // this point.
      if (_shouldCancel)
      {
        CloseWindow!();
      }

      return true;
    }

    private async Task DoExportCSV(SearchQuery searchQuery, string targetCSVPath)
    {
      // The scope reads the delimiter, culture, options and encoding when the background task
      // runs. It uses the Header property set by PrepareExportCsvFromSearchResult; the header
      // argument of the start method is only logged.
      var scope = new CSVExporterScope(searchQuery, Header, targetCSVPath,
        Delimiter.Delimiter, Format.GetCultureWithNumberDecimalSeparator(),
        Options.Type, Options.ItemUri, Options.Breadcrumb, Options.SepHeader, Options.SelectedEncoding?.Encoding,
        _cancellationTokenSource.Token, Progress);

      // The window closes here only when the export succeeds. On failure, the catch in
      // StartExportCSVFromSearchResult closes it instead.
      await _exporter!.Export(scope);

      CloseWindow!();
    }


    private void SetLogPath(string targetPSTPath)
		{
			_internalLogPath = targetPSTPath + ".log";
		}

		/// <summary>
		/// Logs messages to the internal application event log.
		/// </summary>
		/// <param name="message">The message to be logged.</param>
		/// <param name="isError">Sets whether the message is an error and needs to be marked as such.</param>
		private void InternalLog(string? message, bool isError)
		{
			if (!isError)
			{
				_log.Debug(message);
			}
			else
			{
				_log.Error(message);
			}

			// Each call opens the file, appends one line and closes it. The timestamp is padded to
			// 20 characters so the messages line up in a column.
			if (!string.IsNullOrEmpty(_internalLogPath))
			{
				using var sw = File.AppendText(_internalLogPath);
				var dateTime = $"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToShortTimeString()}";
				sw.WriteLine(dateTime.PadRight(20) + (isError ? "Error: " : string.Empty) + message);
			}
		}

		public bool Button_Start_CanExecute()
		{
			return !_isRunning;
		}

		public void Button_Start_Execute()
		{
			// An empty path opens the save dialog first. If the user dismisses it, Start returns
			// without changing any state.
			if (string.IsNullOrEmpty(OutputPath) &&
				!OpenBrowse())
			{
				return;
			}

			// These flags are set before the export starts, so that Start and Browse become
			// disabled and the options are locked at once.
			_shouldCancel = false;
			_isRunning = true;

			Button_CancelClose.RaiseCanExecuteChanged();
			Button_Start.RaiseCanExecuteChanged();
			RaisePropertyChanged(nameof(OptionsEnabled));

			if (SearchQuery is not null)
			{
				InternalLog("ExportMailbox.StartExportPst started from search", false);
        _ = StartExportCSVFromSearchResult(SearchQuery, Header, OutputPath!);
			}

      Button_CancelClose.RaiseCanExecuteChanged();
		}

		public bool Button_CancelClose_CanExecute()
		{
			return (!_shouldCancel);
		}

		/// <summary>
		/// This raises the flag, cancels the token passed to the exporter scope, and closes the
		/// window without waiting for the background task.
		/// </summary>
		public void Button_CancelClose_Execute()
		{
			_shouldCancel = true;
			_cancellationTokenSource!.Cancel();
			Button_CancelClose.RaiseCanExecuteChanged();
			CloseWindow!();
		}

		public bool Button_Browse_CanExecute()
		{
			return !_isRunning;
		}

		public void Button_Browse_Execute()
		{
			_ = OpenBrowse();
		}

    private bool OpenBrowse()
    {
      // The dialog only offers *.csv files. A false or null result from ShowDialog means the user
      // dismissed it.
      SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = "Excel CSV file (*.csv)|*.csv" };

      if (saveFileDialog.ShowDialog() != true)
      {
        return false;
      }

      OutputPath = saveFileDialog.FileName;
      return true;
    }

    /// <summary>
    /// These backend members hand the call to the hierarchy provider without changing it.
    /// </summary>
    Task<HierarchyProviderResult<List<ResultBuckets>>> ICSVExporterBackend.Search_TermsAggregationAsync(SearchQuery query, List<NamedField> fields)
    {
      return _provider.Search_TermsAggregationAsync(query, fields);
    }

    Task<HierarchyProviderResult<ElementFormat>> ICSVExporterBackend.ElementFormat_GetByIdAsync(int ownerFormatId)
    {
      return _provider.ElementFormat_GetByIdAsync(ownerFormatId);
    }

    Task<HierarchyProviderResult<SearchResult>> ICSVExporterBackend.Search_FreeTextAsync(SearchQuery query)
    {
      return _provider.Search_FreeTextAsync(query);
    }

    bool ICSVExporterBackend.QueryTooManyColumns(int maxCSVColumns)
    {
      // This returns true when the user answers No to the too-many-columns question.
      return !CommonService.MessageBoxHelper.QueryYesNo(string.Format(Localization.Export_CSVQueryTooManyColumns, maxCSVColumns));
    }

    bool ICSVExporterBackend.QueryTooManyElementFormats(int queryAggPageSize)
    {
      // As above, this returns true when the user declines. The message shows the page size passed
      // in.
      return  !CommonService.MessageBoxHelper.QueryYesNo(string.Format(Localization.Export_CSVQueryTooManyElementFormats, queryAggPageSize));
    }
  }
}
