using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace cyroRel.Web.Server.Tests;

/// <summary>
/// Field filters of the web server's search (`filters` of PUT Search) on the seeded folders and documents of the
/// document-server stand-in, with dates and amounts set through the forms as a user sets them.
/// </summary>
[Collection(nameof(DocumentServerCollection))]
public class SearchFilterTests
{
    private const string Templates = "nornenia-item://hierarchy=1@path=1$12";
    private const string Drafts = "nornenia-item://hierarchy=1@path=1$12\\,2$40";
    private const string Archive = "nornenia-item://hierarchy=1@path=1$12\\,2$41";

    /// <summary>The seeded folders and documents; the hits are counted among them (other tests add items of their own).</summary>
    private static readonly string[] Seeded = { "Archive", "Drafts", "Invoice 2026-001", "Invoices", "Meeting notes", "Memo", "Project plan", "Projects", "Templates" };

    private readonly DocumentServerFixture server;

    public SearchFilterTests(DocumentServerFixture server)
    {
        this.server = server;
    }

    private async Task<(HttpStatusCode Status, string Text)> Send(HttpMethod method, string path, object? body = null)
    {
        var response = await server.Client.SendAsync(new HttpRequestMessage(method, path) { Content = body == null ? null : JsonContent.Create(body) });
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    private async Task<JsonElement> Json(HttpMethod method, string path, object? body = null)
    {
        var (status, text) = await Send(method, path, body);
        Assert.True(status == HttpStatusCode.OK, $"{method} {path}: {(int)status} {text}");
        return JsonDocument.Parse(text).RootElement;
    }

    /// <summary>Every page of the search's hits (title, item URI).</summary>
    private async Task<List<(string Title, string ItemUri)>> Search(string searchText, params object[] filters)
    {
        var hits = new List<(string, string)>();
        for (var page = 0; ; page++)
        {
            var result = await Json(HttpMethod.Put, "/__api/Search", new { searchText, pageNum = page, filters });
            var rows = result.GetProperty("rows").EnumerateObject().Select(r => (r.Value.GetProperty("title").GetString()!, r.Value.GetProperty("itemUri").GetString()!)).ToList();
            hits.AddRange(rows);
            if (rows.Count == 0 || hits.Count >= result.GetProperty("totalCount").GetInt32())
                return hits;
        }
    }

    /// <summary>The seeded items the filters find, in name order.</summary>
    private async Task<string[]> Hits(params object[] filters) =>
        (await Search("", filters)).Select(h => h.Title).Where(Seeded.Contains).Order(StringComparer.Ordinal).ToArray();

    private static object Filter(string name, string valueType, string op, object value) => new { name, valueType, op, value };

    /// <summary>Sets one field of a folder ("Folder") or document ("Doc") through its form: read, changed, saved with its etag.</summary>
    private async Task SetField(string kind, string itemUri, string field, string value)
    {
        var form = await Json(HttpMethod.Get, $"/__api/{kind}/form?itemUri={Uri.EscapeDataString(itemUri)}");
        var values = form.GetProperty("fields").EnumerateArray()
            .Where(f => (!f.GetProperty("ro").GetBoolean() || f.GetProperty("name").GetString() == "$NAME$") && f.GetProperty("value").ValueKind == JsonValueKind.String)
            .ToDictionary(f => f.GetProperty("name").GetString()!, f => f.GetProperty("value").GetString());
        values[field] = value;
        Assert.True((await Json(HttpMethod.Post, $"/__api/{kind}/form", new { itemUri, etag = form.GetProperty("etag").GetString(), values = new { ip = values } })).GetBoolean());
    }

    [Fact]
    public async Task String_filters_compare_the_text_field_by_contains_not_contains_not_equals_wildcard_and_a_list_and_empty_ones_filter_nothing()
    {
        Assert.Equal(new[] { "Invoice 2026-001", "Projects" }, await Hits(Filter("TEXT1", "String", "Contains", "Example")));
        Assert.Equal(new[] { "Invoice 2026-001", "Invoices", "Meeting notes", "Memo", "Project plan", "Projects" }, await Hits(Filter("TEXT1", "String", "NotContains", "Internal")));
        Assert.Equal(Seeded.Where(n => n != "Memo"), await Hits(Filter("TEXT1", "String", "NotEquals", "Memo to the team")));
        Assert.Equal(new[] { "Meeting notes" }, await Hits(Filter("TEXT1", "String", "BothWithEx", "meet")));
        Assert.Equal(new[] { "Meeting notes", "Memo" }, await Hits(Filter("TEXT1", "String", "Equals", new[] { "Memo to the team", "Weekly meeting" })));
        Assert.Equal(Seeded, await Hits(Filter("TEXT1", "String", "Equals", "")));
        Assert.Equal(Seeded, await Hits(Filter("#", "String", "Equals", "")));
    }

    [Fact]
    public async Task Date_filters_compare_the_date_field_by_day_range_list_and_period_and_no_date_filters_nothing()
    {
        var dates = new Dictionary<string, DateTime> { ["Templates"] = DateTime.Today, ["Drafts"] = new(2026, 12, 3), ["Archive"] = new(2025, 6, 1) };
        foreach (var (folder, itemUri) in new[] { ("Templates", Templates), ("Drafts", Drafts), ("Archive", Archive) })
            await SetField("Folder", itemUri, "Date1", dates[folder].ToString("yyyy-MM-dd"));
        dates["Projects"] = new(2026, 1, 15);   // seeded

        Assert.Equal(new[] { "Templates" }, await Hits(Filter("DATE1", "Date", "After", "2026-12-03")));
        Assert.Equal(new[] { "Drafts", "Templates" }, await Hits(Filter("DATE1", "Date", "GreaterThanOrEqual", "2026-12-03")));
        Assert.Equal(new[] { "Archive" }, await Hits(Filter("DATE1", "Date", "Before", "2026-01-15")));
        Assert.Equal(new[] { "Archive" }, await Hits(Filter("DATE1", "Date", "LessThan", "2026-01-15")));
        Assert.Equal(new[] { "Drafts" }, await Hits(Filter("DATE1", "Date", "Equals", "2026-12-03")));
        Assert.Equal(new[] { "Drafts", "Projects" }, await Hits(Filter("DATE1", "Date", "Between", new[] { "2026-01-01", "2026-12-03" })));
        Assert.Equal(new[] { "Archive", "Drafts" }, await Hits(Filter("DATE1", "Date", "ShowOnly", new[] { "2025-06-01", "2026-12-03" })));
        Assert.Equal(dates.Where(d => d.Value.Year == DateTime.Today.Year && d.Value.Month == DateTime.Today.Month).Select(d => d.Key).Order(StringComparer.Ordinal),
            await Hits(Filter("DATE1", "Date", "CreatedThisMonth", "ThisMonth")));
        Assert.Equal(Seeded, await Hits(Filter("DATE1", "Date", "After", "zzz")));

        var (status, text) = await Send(HttpMethod.Put, "/__api/Search", new { pageNum = 0, filters = new[] { Filter("DATE1", "Date", "NotEquals", "2026-12-03") } });
        Assert.Equal(HttpStatusCode.InternalServerError, status);
        Assert.Contains("No idea how to convert 'DATE1'", text);
    }

    [Fact]
    public async Task Number_filters_find_a_range_and_a_long_value_and_text_and_regex_value_types_filter_as_strings()
    {
        foreach (var (name, amount) in new[] { ("Project plan", "500"), ("Meeting notes", "1250.5"), ("Memo", "2000") })
            await SetField("Doc", (await Search(name)).First(h => h.Title == name).ItemUri, "NUMBER1", amount);

        Assert.Equal(new[] { "Meeting notes", "Memo" }, await Hits(Filter("NUMBER1", "Integer", "Between", new[] { "1000", "2500" })));
        Assert.Equal(new[] { "Memo" }, await Hits(Filter("NUMBER1", "Long", "Equals", "2000")));
        Assert.Equal(new[] { "Meeting notes" }, await Hits(Filter("TEXT1", "Text", "Equals", "Weekly meeting")));
        Assert.Equal(new[] { "Invoice 2026-001", "Projects" }, await Hits(Filter("TEXT1", "RegEx", "Contains", "Example")));
    }
}
