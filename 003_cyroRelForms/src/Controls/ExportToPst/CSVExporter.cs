/*
 * Exports the results of a search query to a CSV file. It first collects the distinct element
 * format ids among the hits and loads each format to build the column headers. It then pages
 * through the query and writes a header row followed by one mapped record per item. Progress,
 * cancellation and a side log file at TargetPath + ".log" are threaded through every step by the
 * CSVExporterScope. Export returns true on success, null on cancellation and false on any other
 * error.
 */
namespace cyroRel.Forms.Controls.ExportToPst
{
using Resources = cyroRel.Resources;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using cyroRel.API;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.Common.Search;
    using cyroRel.Common.WPF.CommonServices;
    using CsvHelper;
    using CsvHelper.Configuration;
    using cyroRel.Utils;
    using Serilog;

    /// <summary>
    /// Carries one export's inputs. The exporter also writes through it: it changes the PageSize,
    /// Page and QueryContinue of SearchQuery and sets InternalLogPath, so the caller's query object
    /// does not keep its original paging afterwards.
    /// </summary>
    public class CSVExporterScope
    {
        public SearchQuery SearchQuery { get; }
        public string QueryHeader { get; }
        public string TargetPath { get; }
        public string Delimiter { get; }
        public CultureInfo Culture { get; }
        public string InternalLogPath { get; set; }
        public CancellationToken CancelToken { get; }
        public IProgressRange Progress { get; }
        public bool ExportType { get; }
        public bool ExportItemUri { get; }
        public bool ExportBreadCrumb { get; }
        public bool ExportSepHeader { get; }
        public Encoding Encoding { get; }

        /// <summary>
        /// Every argument except queryHeader is null-checked. queryHeader is only written into the
        /// comment line of the CSV.
        /// </summary>
        public CSVExporterScope(SearchQuery searchQuery, string queryHeader, string targetPath, string delimiter, CultureInfo culture, bool exportType, bool exportItemUri, bool exportBreadCrumb, bool exportSepHeader, Encoding encoding, CancellationToken cancelToken, IProgressRange progressRange)
        {
            SearchQuery = searchQuery ?? throw new ArgumentNullException(nameof(searchQuery));
            QueryHeader = queryHeader;
            TargetPath = targetPath ?? throw new ArgumentNullException(nameof(targetPath));
            Delimiter = delimiter ?? throw new ArgumentNullException(nameof(delimiter));
            Culture = culture ?? throw new ArgumentNullException(nameof(culture));
            CancelToken = cancelToken;
            Progress = progressRange ?? throw new ArgumentNullException(nameof(progressRange));
            ExportType = exportType;
            ExportItemUri = exportItemUri;
            ExportBreadCrumb = exportBreadCrumb;
            ExportSepHeader = exportSepHeader;
            Encoding = encoding ?? throw new ArgumentNullException(nameof(encoding));
        }
    }

    public class CSVExporter : ICSVExporter
    {
        private static readonly ILogger _log = Log.ForContext<CSVExporter>();
        /// <summary>
        /// The aggregation asks for one more than this, so that a full page of 1001 signals more
        /// than 1000 formats.
        /// </summary>
        private const int QueryAggPageSize = 1000;
        /// <summary>
        /// Headers beyond this count are dropped from both the header row and the records if the
        /// backend lets the export continue.
        /// </summary>
        private const int MaxCSVColumns = 200;
        private const int QueryFetchPageSize = 100;

        private readonly ICSVExporterBackend _backend;

        public CSVExporter(ICSVExporterBackend searchResultFileExporterBackend)
        {
            _backend = searchResultFileExporterBackend ?? throw new ArgumentNullException(nameof(searchResultFileExporterBackend));
        }

        #region ICSVExporter

        public async Task<bool?> Export(CSVExporterScope scope)
        {
            var progressFetchFormat = new ProgressSplit(scope.Progress, 0d, 30d, 0, 100) { StatusPrefix = "Loading formats" };
            ProgressSplit progressFetchItems = null;

            try
            {
                progressFetchFormat.Current = 0;

                InternalLog(scope, "Fetching columns...");
                var efMapper = await FetchElementFormats(scope, progressFetchFormat);

                // FetchElementFormats leaves PageSize at 1001 for the aggregation, so it must be
                // reset here, after that call and before paging the items.
                scope.SearchQuery.PageSize = QueryFetchPageSize;

                InternalLog(scope, "Searching and writing records...");

                var csvConfiguration = new CsvConfiguration(CultureInfo.CurrentUICulture) { Encoding = Encoding.UTF8, Delimiter = scope.Delimiter, HasHeaderRecord = true };

                // File.Open with OpenOrCreate does not truncate, so an existing file is emptied
                // first; otherwise a shorter export would leave trailing bytes of the old file.
                if (File.Exists(scope.TargetPath))
                {
                    await File.WriteAllBytesAsync(scope.TargetPath, Array.Empty<byte>());
                }

                // FileShare.Read lets the file be read while it is being written; the per-page
                // flushes make the finished pages visible.
                using (var fs = File.Open(scope.TargetPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
                using (var tw = new StreamWriter(fs, scope.Encoding, 1024 * 1024))
                {
                    // Written straight to the StreamWriter, before the CsvWriter exists, so that
                    // the line is not quoted or escaped as a CSV field.
                    if (scope.ExportSepHeader)
                    {
                        await tw.WriteLineAsync("SEP=" + scope.Delimiter);
                    }

                    using (var cw = new CsvWriter(tw, csvConfiguration))
                    {
                        // CsvHelper prefixes the comment with its comment character, and
                        // NextRecordAsync ends that line before the header row.
                        cw.WriteComment("Query: " + scope.QueryHeader);
                        await cw.NextRecordAsync();

                        // The first callback rebuilds progressFetchItems whenever the known total
                        // changes, and the second writes each page, so every write uses the most
                        // recent progress range.
                        await FetchSearchResultItems(
                            scope,
                            maximun =>
                            {
                                progressFetchItems = new ProgressSplit(scope.Progress, progressFetchFormat.ParentMax, QueryFetchPageSize, 0d, maximun) { StatusPrefix = string.Format(Resources.Localization.Export_CSVFoundFormat, progressFetchItems?.Current ?? 0) };
                            },
                            async (step, items) => await WriteRecords(scope, step, items, efMapper, cw, progressFetchItems));
                        await cw.FlushAsync();
                    }
                }

                return true;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error while exporting to CSV");
                InternalLog(scope, "Error while exporting: " + ex.Message, true);
                CommonService.MessageBoxHelper.ShowFailure("Error while exporting: " + ex.Message);
                return false;
            }
        }

        #endregion

        #region load

        /// <summary>
        /// The optional $Type, $ItemURI and $BreadCrumb headers are added first, so they come
        /// before any format-derived columns and survive the MaxCSVColumns cut.
        /// </summary>
        private async Task<HeadersAndElementFormatManager> FetchElementFormats(CSVExporterScope scope, IProgressRange progress)
        {
            var efMapper = new HeadersAndElementFormatManager((s, b) => InternalLog(scope, s, b));
            if (scope.ExportType)
            {
                efMapper.Headers.Add("$Type");
            }

            if (scope.ExportItemUri)
            {
                efMapper.Headers.Add("$ItemURI");
            }

            if (scope.ExportBreadCrumb)
            {
                efMapper.Headers.Add("$BreadCrumb");
            }


            var progressFormatIds = new ProgressSplit(progress, 0, 10, 0, 100) { StatusPrefix = Resources.Localization.Export_CSVQueryFormats };
            var progressLoad = new ProgressSplit(progress, 10, QueryFetchPageSize, 0, 100) { StatusPrefix = Resources.Localization.Export_CSVFetchFormats };

            var formatIds = await FetchElementFormatIds(scope, progressFormatIds);

            await LoadElementFormats(scope, efMapper, progressLoad, formatIds);

            if (efMapper.Headers.Count > MaxCSVColumns && _backend.QueryTooManyColumns(MaxCSVColumns))
            {
                throw new OperationCanceledException();
            }

            return efMapper;
        }

        /// <summary>
        /// Asks the backend for a terms aggregation on the formatId field of the query, which
        /// yields the distinct format ids among the hits.
        /// </summary>
        private async Task<int[]> FetchElementFormatIds(CSVExporterScope scope, ProgressSplit progress)
        {
            InternalLog(scope, $"fetching element format for {scope.SearchQuery}");

            progress.Current = 50;

            scope.SearchQuery.PageSize = QueryAggPageSize + 1;
            var fields = new[]
            {
                new NamedField
                {
                    Name = "formatId",
                    NodeType = SearchNodeType.Number
                },
            }.ToList();

            HierarchyProviderResult<List<ResultBuckets>> aggRes = await _backend.Search_TermsAggregationAsync(scope.SearchQuery, fields);

            if (aggRes.IsFailure)
            {
                throw new Exception("Error fetching element formats", aggRes.Exception);
            }

            progress.Current = 100;

            scope.CancelToken.ThrowIfCancellationRequested();

            //Query: Too many element formats
            if (aggRes.Result.Count == scope.SearchQuery.PageSize && _backend.QueryTooManyElementFormats(QueryAggPageSize))
            {
                throw new OperationCanceledException();
            }

            // Single() throws unless exactly one bucket list comes back, which matches the single
            // field requested. Each bucket value is then converted to an int id.
            return aggRes.Result.Single().Buckets.Select(a => a.Value).Select(v => Convert.ToInt32(v)).ToArray();
        }

        private async Task LoadElementFormats(CSVExporterScope scope, HeadersAndElementFormatManager efMapper, ProgressSplit progress, params int[] formatIds)
        {
            progress.Current = 0;
            var current = 0;
            var total = formatIds.Length;
            foreach (var formatId in formatIds)
            {
                // The mail format is built locally by the mapper, with no backend call.
                if (formatId == ElementFormat.GetMailElementFormatId)
                {
                    InternalLog(scope, "building eMail element format #-1");
                    efMapper.AddMailFormat();
                }
                else
                {
                    var format = await FetchElementFormat(scope, formatId);
                    if (format != null)
                    {
                        efMapper.AddFormat(format);
                    }
                    else
                    {
                        _log.Error("element format #{FormatId} not found!", formatId);
                        InternalLog(scope, $"element format #{formatId} not found!", true);
                    }
                }

                current++;
                progress.Current = (current / total);
                scope.CancelToken.ThrowIfCancellationRequested();
            }
        }

        private async Task<ElementFormat> FetchElementFormat(CSVExporterScope scope, int formatId)
        {
            InternalLog(scope, $"fetching element format #{formatId}");

            var res = await _backend.ElementFormat_GetByIdAsync(formatId);
            if (res.IsFailure)
            {
                // A backend failure is reported as null, so the caller treats it the same as a
                // missing format.
                return null;
            }
            return res.Result;
        }

        /// <summary>
        /// Pages through the query, calling ItemsLoaded with the running item offset for each page.
        /// The loop ends on a short page, and cancellation throws; an exact multiple of PageSize
        /// costs one extra, empty request.
        /// </summary>
        private async Task FetchSearchResultItems(
            CSVExporterScope scope,
            Action<double> updateMaximum,
            Func<int, List<SearchResultItem>, Task> ItemsLoaded)
        {
            // Counts consecutive failures. The same request is re-sent immediately with no delay.
            // The failures counted 0 to 10 each retry, so the twelfth failure in a row throws. A
            // success resets the count.
            int failed = 0;
            // The int.MinValue sentinel guarantees that the first page with a positive TotalCount
            // differs from it, so updateMaximum runs at least once.
            var totalCount = int.MinValue;
            scope.SearchQuery.Page = 0;
            scope.SearchQuery.QueryContinue = SearchQueryContinue.StartNew();
            var current = 0;
            while(true)
            {
                var result = await _backend.Search_FreeTextAsync(scope.SearchQuery);
                if (result.IsFailure)
                {
                    if (failed > 10)
                    {
                        throw result.Exception;
                    }
                    else
                    {
                        failed++;
                        continue;
                    }
                }
                else
                {
                    failed = 0;



                    // When the backend reports no total, the maximum grows with each page. For
                    // example, a first page of 100 items gives oldMax 0 and totalCount 100, logged
                    // as "Items 0 - 100".
                    if (result.Result.TotalCount <= 0)
                    {
                        var oldMax = Math.Max(0, totalCount);
                        totalCount = oldMax + result.Result.Items.Count;
                        updateMaximum(totalCount);
                        InternalLog(scope, $"Fetched page {scope.SearchQuery.Page + 1}: Items {oldMax:#,##0} - {totalCount:#,##0}");
                    }
                    else
                    {
                        if(totalCount != result.Result.TotalCount)
                        {
                            totalCount = result.Result.TotalCount;
                            updateMaximum(totalCount);
                            InternalLog(scope, $"Found {totalCount} items");
                        }

                        InternalLog(scope, $"Fetched {result.Result.Items.Count:#,##0} items of {result.Result.TotalCount:#,##0}");
                    }

                    // current is the number of items already written, so the callback receives 0,
                    // 100, 200 and so on for full pages.
                    await ItemsLoaded(current, result.Result.Items);
                    current += result.Result.Items.Count;

                    scope.CancelToken.ThrowIfCancellationRequested();

                    if (scope.SearchQuery.PageSize != result.Result.Items.Count)
                    {
                        break;
                    }


                    totalCount += scope.SearchQuery.PageSize;
                    scope.SearchQuery.Page += 1;
                    // Page and the continuation token from this result are both advanced, so the
                    // next request continues where this one ended.
                    scope.SearchQuery.QueryContinue = result.Result.QueryContinue;
                }
            }
        }

        #endregion

        #region write

        /// <summary>
        /// step is the offset of the page's first item. It drives both the header decision and the
        /// absolute progress value.
        /// </summary>
        private async Task WriteRecords(CSVExporterScope scope, int step, List<SearchResultItem> items, HeadersAndElementFormatManager efFormatMapper, CsvWriter cw, IProgressRange progress)
        {
            // The header row is written once, before the first record of the first page.
            if (step == 0 && items.Count > 0)
            {
                foreach (var header in efFormatMapper.Headers.Take(MaxCSVColumns))
                {
                    cw.WriteField(header);
                }
                await cw.NextRecordAsync();
            }
            foreach (var item in items)
            {
                // Map is given the same column cap as the header row, so records stay aligned with
                // the truncated headers. scope.Culture applies to the values, while the
                // CsvConfiguration uses the current UI culture.
                dynamic record = efFormatMapper.Map(item, MaxCSVColumns, scope.Culture);
                // The progress value is the absolute item number. On a page with step 100, the
                // first item sets 101.
                progress.Current = ++step;
                cw.WriteRecord(record);
                await cw.NextRecordAsync();
            }

            // Flushing after every page keeps the pages already written on disk if a later page
            // fails or is cancelled.
            await cw.FlushAsync();
        }

        #endregion

        #region log

        /// <summary>
        /// Logs to Serilog and also appends to a side file next to the target. The side file is
        /// opened and closed on every call, so it is separate from the CSV file's handle and can be
        /// written while that file is open.
        /// </summary>
        private void InternalLog(CSVExporterScope scope, string message, bool isError = false)
        {
            if(isError)
            {
                _log.Error(message);
            }
            else
            {
                _log.Debug(message);
            }

            if (!string.IsNullOrEmpty(scope.TargetPath))
            {
                // InternalLogPath is set as a side effect, so it only holds a value after the
                // first logged message.
                scope.InternalLogPath = scope.TargetPath + ".log";
                using (StreamWriter streamw = File.AppendText(scope.InternalLogPath))
                {
                    var timestamp = $"{DateTime.Now.ToShortDateString()} {DateTime.Now.ToShortTimeString()}";
                    // The short date and time are padded to 20 characters so that messages line up
                    // in a column.
                    streamw.WriteLine(timestamp.PadRight(20) + (isError ? "Error: " : string.Empty) + message);
                }
            }
        }

        #endregion

    }
}
