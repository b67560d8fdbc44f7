using System.Globalization;
using System.Text;
using cyroRel.API;
using cyroRel.Forms.Controls.ExportToPst;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using SearchResult = Nornenia.Unify.Common.SearchResult;

namespace cyroRel.Forms.Tests;

// CSVExporter.Export: the file holds the query comment, a header row and one row per hit; a cancel while pages are
// fetched reports the export as cancelled (null).
public class CSVExporterTests
{
    private sealed class Backend(CancellationTokenSource? cancelOnSearch = null) : ICSVExporterBackend
    {
        public Task<HierarchyProviderResult<List<ResultBuckets>>> Search_TermsAggregationAsync(SearchQuery query, List<NamedField> fields) =>
            Task.FromResult(TaskResultTools.NewSuccessHierarchyProviderResult(new List<ResultBuckets> { new() }));

        public Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByIdAsync(int ownerFormatId) =>
            throw new NotSupportedException();

        public Task<HierarchyProviderResult<SearchResult>> Search_FreeTextAsync(SearchQuery query)
        {
            cancelOnSearch?.Cancel();
            var items = new List<SearchResultItem> { new() { ItemUri = "nornenia-item://hierarchy=1" } };
            return Task.FromResult(TaskResultTools.NewSuccessHierarchyProviderResult(new SearchResult { Items = items, TotalCount = 1 }));
        }

        public bool QueryTooManyColumns(int maxCSVColumns) => false;

        public bool QueryTooManyElementFormats(int queryAggPageSize) => false;
    }

    private static (bool? Result, string[] Lines) Export(CancellationTokenSource cts, ICSVExporterBackend backend)
    {
        var dir = Directory.CreateTempSubdirectory();
        var target = Path.Combine(dir.FullName, "out.csv");
        var scope = new CSVExporterScope(new SearchQuery(), "q", target, ";", CultureInfo.InvariantCulture,
            false, true, false, false, Encoding.UTF8, cts.Token, new ProgressRange());
        var result = new CSVExporter(backend).Export(scope).GetAwaiter().GetResult();
        var lines = File.ReadAllLines(target);
        dir.Delete(true);
        return (result, lines);
    }

    [Fact]
    public void Export_writes_a_header_row_before_the_records()
    {
        var (result, lines) = Export(new CancellationTokenSource(), new Backend());
        Assert.True(result);
        Assert.Equal(new[] { "#Query: q", "$ItemURI", "nornenia-item://hierarchy=1" }, lines);
    }

    [Fact]
    public void Export_cancelled_while_fetching_pages_reports_cancellation()
    {
        var cts = new CancellationTokenSource();
        Assert.Null(Export(cts, new Backend(cts)).Result);
    }
}
