using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace cyroRel.Web.Server.Tests;

[CollectionDefinition(nameof(DocumentServerCollection))]
public class DocumentServerCollection : ICollectionFixture<DocumentServerFixture>
{
}

/// <summary>Signed-in requests of the web server, answered by the document-server stand-in and its seeded store.</summary>
[Collection(nameof(DocumentServerCollection))]
public class DocumentServerTests
{
    private const string Area = "nornenia-item://hierarchy=1@path=";
    private const string Projects = "nornenia-item://hierarchy=1@path=1$10";

    private readonly DocumentServerFixture server;

    public DocumentServerTests(DocumentServerFixture server)
    {
        this.server = server;
    }

    private async Task<JsonElement> Get(string path)
    {
        var response = await server.Client.GetAsync(path);
        var body = await response.Content.ReadAsStringAsync();
        Assert.True(response.StatusCode == HttpStatusCode.OK, $"{path}: {(int)response.StatusCode} {body}");
        return JsonDocument.Parse(body).RootElement;
    }

    [Fact]
    public async Task A_signed_in_user_gets_the_session_of_the_store_and_the_served_plug_ins()
    {
        var user = await Get("/__api/User");

        Assert.Equal("Alice Example", user.GetProperty("displayName").GetString());
        Assert.Equal("Company", Assert.Single(user.GetProperty("sites").EnumerateArray()).GetProperty("webDavName").GetString());
        Assert.Contains(Projects, user.GetProperty("favorites").EnumerateArray().Select(f => f.GetString()));
        // the plug-in assembly the stand-in lists was downloaded into the central plug-in folder
        var downloaded = Assert.Single(Directory.GetFiles(server.PluginFolder, "cyroRel.Plugins.dll", SearchOption.AllDirectories));
        Assert.Equal(File.ReadAllBytes(server.ServedPlugin), File.ReadAllBytes(downloaded));
    }

    [Fact]
    public async Task A_signed_token_of_the_issuer_that_is_not_typed_as_an_access_token_is_refused()
    {
        // same issuer, key, user and audiences as the access token; typ JWT (as an ID token has)
        using var request = new HttpRequestMessage(HttpMethod.Get, "/__api/User");
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", server.Token(1, typ: "JWT"));
        var response = await server.Client.SendAsync(request);

        Assert.NotEqual(HttpStatusCode.OK, response.StatusCode);
        Assert.DoesNotContain("Alice Example", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Folders_tree_and_lists_come_from_the_store_and_an_unknown_folder_is_refused()
    {
        var top = await Get("/__api/Folder/tree?itemUri=" + Uri.EscapeDataString(Area));
        Assert.Equal(new[] { "Projects", "Templates" }, top.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("webDavName").GetString()));
        Assert.Equal(2, top.GetProperty("totalCount").GetInt32());

        var below = await Get("/__api/Folder/tree?itemUri=" + Uri.EscapeDataString(Projects));
        Assert.Equal("Invoices", Assert.Single(below.GetProperty("items").EnumerateArray()).GetProperty("webDavName").GetString());

        var breadcrumb = await Get("/__api/Folder/breadcrumb?itemUri=" + Uri.EscapeDataString(Projects + "\\,2$11"));
        Assert.Equal("Company/Projects/Invoices", breadcrumb.GetProperty("text").GetString());

        var count = await server.Client.PostAsJsonAsync("/__api/Folder/doccount", new { itemUri = Projects, pageNum = 0 });
        Assert.Equal("1", await count.Content.ReadAsStringAsync());
        var docs = await server.Client.PostAsJsonAsync("/__api/Folder/docs", new { itemUri = Projects, pageNum = 0 });
        var list = JsonDocument.Parse(await docs.Content.ReadAsStringAsync()).RootElement;
        var names = list.GetProperty("cols").EnumerateArray().Select(c => c.GetProperty("name").GetString()).ToList();
        var row = Assert.Single(list.GetProperty("rows").EnumerateObject()).Value;
        Assert.Equal("Project plan.txt", row[names.IndexOf("WEBDAVNAME")].GetString());
        Assert.Equal("Plan for the first quarter", row[names.IndexOf("TEXT1")].GetString());

        var unknown = await server.Client.GetAsync("/__api/Folder/tree?itemUri=" + Uri.EscapeDataString("nornenia-item://hierarchy=1@path=1$99"));
        Assert.Equal(HttpStatusCode.InternalServerError, unknown.StatusCode);
        Assert.Contains("Cannot calculate total count", await unknown.Content.ReadAsStringAsync());
    }
}
