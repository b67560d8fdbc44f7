using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Helpers;
using Nornenia.Unify.Common;

namespace cyroRel.Web.Server.Tests;

/// <summary>Search, user home, workflows and the offline list of the web server, answered by the document-server stand-in.</summary>
[Collection(nameof(DocumentServerCollection))]
public class DocumentServerSearchTests
{
    private const string Templates = "nornenia-item://hierarchy=1@path=1$12";
    private const string Invoices = "nornenia-item://hierarchy=1@path=1$10\\,2$11";

    private readonly DocumentServerFixture server;

    public DocumentServerSearchTests(DocumentServerFixture server)
    {
        this.server = server;
    }

    /// <summary>A signed-in client of the web server for another seeded user.</summary>
    private HttpClient ClientFor(int userId)
    {
        var client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator })
        {
            BaseAddress = server.Client.BaseAddress
        };
        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", server.Token(userId));
        client.DefaultRequestHeaders.Accept.ParseAdd("application/json");
        return client;
    }

    private static async Task<JsonElement> Send(HttpClient client, HttpMethod method, string path, object? body = null)
    {
        var response = await client.SendAsync(new HttpRequestMessage(method, path) { Content = body == null ? null : JsonContent.Create(body) });
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.StatusCode == HttpStatusCode.OK, $"{method} {path}: {(int)response.StatusCode} {text}");
        return JsonDocument.Parse(text).RootElement;
    }

    private Task<JsonElement> Search(object request) => Send(server.Client, HttpMethod.Put, "/__api/Search", request);

    private static IEnumerable<string?> Titles(JsonElement result) => result.GetProperty("rows").EnumerateObject().Select(r => r.Value.GetProperty("title").GetString());

    [Fact]
    public async Task Free_text_search_finds_documents_by_name_and_text_counts_the_hits_and_runs_a_saved_favourite()
    {
        var byName = await Search(new { searchText = "plan", pageNum = 0 });
        Assert.Contains("Project plan", Titles(byName));
        var itemTypes = byName.GetProperty("aggregations").EnumerateArray().Single(a => a.GetProperty("name").GetString() == "ItemType");
        Assert.Equal(byName.GetProperty("totalCount").GetInt32(), itemTypes.GetProperty("buckets").EnumerateArray().Sum(b => b.GetProperty("count").GetInt32()));

        Assert.Contains("Project plan", Titles(await Search(new { searchText = "delivery", pageNum = 0 })));   // a word of the current version's text only
        Assert.Equal(0, (await Search(new { searchText = "zebra", pageNum = 0 })).GetProperty("totalCount").GetInt32());

        var id = (await Send(server.Client, HttpMethod.Put, "/__api/Search/fav", new { searchText = "delivery", pageNum = 0, name = "Deliveries" })).GetString();
        var options = await Send(server.Client, HttpMethod.Get, "/__api/Search/sayt?keyword=");
        Assert.Contains(options.EnumerateArray(), o => o.GetProperty("label").GetString() == "Deliveries" && o.GetProperty("item").GetProperty("id").GetString() == id);
        Assert.Contains("Project plan", Titles(await Search(new { searchType = "Favorite", id, pageNum = 0 })));
    }

    [Fact]
    public async Task Advanced_search_text_finds_by_any_words_words_phrase_and_non_words_and_a_saved_one_is_listed_run_and_deleted()
    {
        Assert.Equal("Project plan", Assert.Single(Titles(await Search(new { searchText = new { anyWords = "plan" }, pageNum = 0 }))));
        Assert.Equal(0, (await Search(new { searchText = new { anyWords = "zebra" }, pageNum = 0 })).GetProperty("totalCount").GetInt32());
        Assert.Equal("Project plan", Assert.Single(Titles(await Search(new { searchText = new { words = "plan" }, pageNum = 0 }))));
        Assert.Equal("Project plan", Assert.Single(Titles(await Search(new { searchText = new { phrase = "first quarter" }, pageNum = 0 }))));
        Assert.Equal(0, (await Search(new { searchText = new { phrase = "quarter first" }, pageNum = 0 })).GetProperty("totalCount").GetInt32());
        Assert.Equal("Projects", Assert.Single(Titles(await Search(new { searchText = new { words = "example", nonWords = "invoice" }, pageNum = 0 }))));

        var id = (await Send(server.Client, HttpMethod.Put, "/__api/Search/fav", new { searchText = new { anyWords = "plan" }, pageNum = 0, name = "Plans" })).GetString();
        var options = await Send(server.Client, HttpMethod.Get, "/__api/Search/sayt?keyword=");
        Assert.Contains(options.EnumerateArray(), o => o.GetProperty("label").GetString() == "Plans" && o.GetProperty("item").GetProperty("id").GetString() == id);
        Assert.Equal("Project plan", Assert.Single(Titles(await Search(new { searchType = "Favorite", id, pageNum = 0 }))));
        Assert.True((await Send(server.Client, HttpMethod.Delete, "/__api/User/fav?linkId=" + id)).GetBoolean());
        Assert.DoesNotContain((await Send(server.Client, HttpMethod.Get, "/__api/Search/sayt?keyword=")).EnumerateArray(), o => o.GetProperty("label").GetString() == "Plans");
    }

    // A filter of the request (as a click on a bucket sends it) comes with the default operator, Equals.
    [Fact]
    public async Task A_filter_narrows_the_hits_to_the_documents_whose_field_equals_its_value()
    {
        var all = await Search(new { searchText = "example", pageNum = 0 });
        var filtered = await Search(new { searchText = "example", pageNum = 0, filters = new[] { new { name = "TEXT1", value = "Invoice to Example Ltd" } } });

        Assert.True(all.GetProperty("totalCount").GetInt32() > 1);
        Assert.Equal("Invoice 2026-001", Assert.Single(Titles(filtered)));
    }

    // The Location field (TEXT3) of the Project folder format holds a point: Project plan in Vienna, Memo in Lisbon.
    [Fact]
    public async Task A_geo_filter_finds_the_documents_whose_point_lies_within_its_circle_or_polygon()
    {
        Task<JsonElement> near(object valueType, string op, string value) =>
            Search(new { pageNum = 0, filters = new[] { new { name = "TEXT3", valueType, op, value } } });

        Assert.Equal("Project plan", Assert.Single(Titles(await near(113, "GeoRadius", "48.21,16.37,5000"))));
        Assert.Equal("Memo", Assert.Single(Titles(await near("GeoPolygon", "GeoPolygon", "38,-10;39.5,-10;39.5,-8;38,-8"))));
        var all = (await Search(new { pageNum = 0 })).GetProperty("totalCount").GetInt32();
        Assert.Equal(all, (await near(113, "GeoRadius", ",,5000")).GetProperty("totalCount").GetInt32());   // no point: no filter
    }

    [Fact]
    public async Task A_shape_filter_finds_the_documents_whose_point_lies_within_the_shape_it_carries()
    {
        Task<JsonElement> within(string op) =>
            Search(new { pageNum = 0, filters = new[] { new { name = "TEXT3", valueType = "GeoPolygon", op, value = "38,-10;39.5,-10;39.5,-8;38,-8" } } });

        Assert.Equal("Memo", Assert.Single(Titles(await within("GeoShape"))));
        Assert.Equal("Memo", Assert.Single(Titles(await within("GeoShapeBbox"))));
    }

    [Fact]
    public void Recent_and_favourite_searches_of_the_user_home_become_cards_of_their_own_kind()
    {
        var cards = new CardItemConversion(new List<SiteItem>()).ConvertToListOfResultDTO(new List<MyUserResource>
        {
            new() { Key = "recent-7", ID = 7, ResourceItem = MyUserResourceItem.Recent, ResourceType = MyUserResourceType.Search, Search = "{\"SearchText\":\"invoice\"}" },
            new() { Key = "favorite-8", ID = 8, ResourceItem = MyUserResourceItem.Favorite, ResourceType = MyUserResourceType.Search, Search = "{\"SearchText\":\"plan\"}", Name = "Plans" },
        });

        Assert.Equal(new[] { (CardType.Rec, "invoice", SearchItemType.Recent), (CardType.Fav, "Plans", SearchItemType.Favorite) },
            cards.Select(c => (c.Type, c.SearchItem.Name, c.SearchItem.SearchType)));
    }

    [Fact]
    public async Task The_user_home_lists_a_favourite_until_it_is_removed()
    {
        Assert.True((await Send(server.Client, HttpMethod.Put, "/__api/User/fav", new { itemUri = Templates, name = "Templates" })).GetBoolean());
        var card = Assert.Single((await Send(server.Client, HttpMethod.Get, "/__api/User/cards")).EnumerateArray(), c => c.GetProperty("uri").GetString() == Templates);
        Assert.Equal("folder", card.GetProperty("type").GetString());
        Assert.Equal("Company/Templates", card.GetProperty("bcText").GetString());

        Assert.True((await Send(server.Client, HttpMethod.Delete, "/__api/User/fav?itemUri=" + Uri.EscapeDataString(Templates))).GetBoolean());
        Assert.DoesNotContain((await Send(server.Client, HttpMethod.Get, "/__api/User/cards")).EnumerateArray(), c => c.GetProperty("uri").GetString() == Templates);
    }

    [Fact]
    public async Task Workflows_answer_with_the_starts_and_open_tasks_of_each_user()
    {
        static IEnumerable<string?> ids(JsonElement cards) => cards.EnumerateArray().Select(c => c.GetProperty("extras").GetProperty("wfid").GetString());

        Assert.Contains((await Send(server.Client, HttpMethod.Get, "/__api/Workflow/providers")).EnumerateArray(), p => p.GetProperty("provider").GetString() == "AxonIvy");
        var alice = ids(await Send(server.Client, HttpMethod.Get, "/__api/Workflow/cards")).ToList();
        Assert.Contains("new-501", alice);      // a start of her group
        Assert.DoesNotContain("new-502", alice);  // bob's start
        Assert.Contains("601", alice);          // her task
        Assert.Contains("602", alice);          // her group's task

        using var bob = ClientFor(2);
        var bobs = ids(await Send(bob, HttpMethod.Get, "/__api/Workflow/cards")).ToList();
        Assert.Contains("new-502", bobs);
        Assert.DoesNotContain("601", bobs);
    }

    [Fact]
    public async Task The_offline_list_shows_a_kept_folder_with_its_breadcrumb_and_last_change()
    {
        using var bob = ClientFor(2);
        Assert.NotNull((await Send(bob, HttpMethod.Post, "/__api/Offline", new { itemUri = Invoices })).GetString());

        var item = Assert.Single((await Send(bob, HttpMethod.Get, "/__api/Offline/all")).EnumerateArray());
        Assert.Equal(Invoices, item.GetProperty("itemUri").GetString());
        Assert.Equal("Company/Projects/Invoices", item.GetProperty("breadcrumb").GetProperty("text").GetString());
        Assert.Equal(JsonValueKind.String, item.GetProperty("lastUpdate").ValueKind);   // the newest change below the folder, found by the search

        Assert.True((await Send(bob, HttpMethod.Delete, "/__api/Offline?itemUri=" + Uri.EscapeDataString(Invoices))).GetBoolean());
        Assert.Empty((await Send(bob, HttpMethod.Get, "/__api/Offline/all")).EnumerateArray());
    }

    [Fact]
    public async Task A_folder_kept_offline_is_in_the_users_client_settings_that_the_admin_api_gives()
    {
        Assert.NotNull((await Send(server.Client, HttpMethod.Post, "/__api/Offline", new { itemUri = Templates })).GetString());

        var users = new cyroRel.Core.AdminAPI.Api.UsersApi(new cyroRel.Core.AdminAPI.Client.Configuration
            { BasePath = server.CoreAddress.ToString().TrimEnd('/'), AccessToken = server.Token(1, "cyroRel.Core.AdminAPI") });
        var settings = await users.GetUserClientSettingsAsync(1);
        Assert.Equal(Templates, Assert.Single(settings.OfflineItems).ItemUri);
        Assert.True((await Send(server.Client, HttpMethod.Delete, "/__api/Offline?itemUri=" + Uri.EscapeDataString(Templates))).GetBoolean());
    }
}
