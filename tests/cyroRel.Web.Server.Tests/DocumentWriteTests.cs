/*
 * Writes folders and documents through the web server's form, create, version and download
 * endpoints, then reads them back from the fixture's store. CreateFolder submits the folder form
 * of format 100 below Templates and returns the new item URI. CreateDocument puts a file straight
 * into the tus disk store configured as General:UploadTemp, asks /__api/Doc/create to turn that
 * file id into a document, and finds the new item URI by name in the folder listing. Json fails
 * the test unless the answer is 200 OK and then parses the body, and Get adds the escaped itemUri
 * query parameter. Each test creates its folders under distinct names so its documents stay apart
 * from other tests' data.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using tusdotnet.Stores;

namespace cyroRel.Web.Server.Tests;

/// <summary>Folders and documents written through the web server into the document-server stand-in's store.</summary>
[Collection(nameof(DocumentServerCollection))]
public class DocumentWriteTests
{
    /// <summary>The seeded folder "Templates": the folders and documents of these tests go below it.</summary>
    private const string Templates = "nornenia-item://hierarchy=1@path=1$12";

    private readonly DocumentServerFixture server;

    public DocumentWriteTests(DocumentServerFixture server)
    {
        this.server = server;
    }

    private async Task<JsonElement> Json(HttpResponseMessage response)
    {
        var body = await response.Content.ReadAsStringAsync();
        // Responses from HttpClient carry their RequestMessage, so the failure message names the
        // request that failed.
        Assert.True(response.StatusCode == HttpStatusCode.OK, $"{response.RequestMessage!.RequestUri}: {(int)response.StatusCode} {body}");
        return JsonDocument.Parse(body).RootElement;
    }

    private async Task<JsonElement> Get(string path, string itemUri) => await Json(await server.Client.GetAsync($"{path}?itemUri={Uri.EscapeDataString(itemUri)}"));

    /// <summary>A new folder of the format "Project folder" below Templates; its item URI.</summary>
    private async Task<string> CreateFolder(string name)
    {
        // Form values go under ip, keyed by field name; $NAME$ becomes the folder's name, and
        // Text1 is a field of format 100.
        var created = await Json(await server.Client.PutAsJsonAsync("/__api/Folder/form",
            new { itemUri = Templates, formatId = 100, values = new { ip = new Dictionary<string, string> { ["$NAME$"] = name, ["Text1"] = "Globex" } } }));
        return created.GetProperty("itemUri").GetString()!;
    }

    /// <summary>
    /// A new document in a folder from a file in the web server's upload store, as the tus upload leaves it there
    /// (the tus endpoint itself refuses uploads without a licence); the document's item URI.
    /// </summary>
    private async Task<string> CreateDocument(string folder, string name, byte[] content, object fields)
    {
        // The store path is read from the running server's configuration, so the file lands where
        // the create endpoint looks for it.
        var store = new TusDiskStore(server.Server.Services.GetRequiredService<IConfiguration>()["General:UploadTemp"]!);
        // tus metadata values are Base64 of UTF-8 text.
        static string Meta(string value) => Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        // Metadata is a comma-separated list of "key value" pairs; the file name and its
        // last-modified time (in round-trip "o" format) travel this way.
        var fileId = await store.CreateFileAsync(content.Length, $"name {Meta(name)},lastModified {Meta(DateTime.UtcNow.ToString("o"))}", default);
        // The whole content is appended in one call, so the upload reaches its declared length and
        // is complete.
        await store.AppendDataAsync(fileId, new MemoryStream(content), default);

        var created = await server.Client.PostAsJsonAsync("/__api/Doc/create", new { itemUri = folder, fileId, values = new { ip = fields } });
        Assert.True((await Json(created)).GetBoolean());
        // After a successful create the upload file is gone from the store, so the content was
        // taken over rather than left behind.
        Assert.False(await store.FileExistAsync(fileId, default));

        var docs = await Json(await server.Client.PostAsJsonAsync("/__api/Folder/docs", new { itemUri = folder, pageNum = 0 }));
        var names = docs.GetProperty("cols").EnumerateArray().Select(c => c.GetProperty("name").GetString()).ToList();
        // Single by name fails if two rows share that name, so each call needs a name not already
        // present in the folder.
        var row = docs.GetProperty("rows").EnumerateObject().Select(r => r.Value).Single(r => r[names.IndexOf("WEBDAVNAME")].GetString() == name);
        return row[names.IndexOf("ITEMURI")].GetString()!;
    }

    [Fact]
    public async Task A_folder_is_created_through_the_form_and_an_empty_name_is_refused()
    {
        // An empty $NAME$ is refused with a 500 whose body names the NameIsEmptyOrNull error; this
        // is checked before the valid folder is created.
        var empty = await server.Client.PutAsJsonAsync("/__api/Folder/form",
            new { itemUri = Templates, formatId = 100, values = new { ip = new Dictionary<string, string> { ["$NAME$"] = "", ["Text1"] = "Globex" } } });
        Assert.Equal(HttpStatusCode.InternalServerError, empty.StatusCode);
        Assert.Contains("NameIsEmptyOrNull", await empty.Content.ReadAsStringAsync());

        // The lookup on Text1 with keyword glo must return exactly one value, which is read from
        // its T property.
        var lookup = await Json(await server.Client.PostAsJsonAsync("/__api/Item/form/lookup",
            new { itemUri = Templates, formatId = 100, isDoc = false, name = "Text1", keyword = "glo", pageNum = 0, type = "ip" }));
        var customer = Assert.Single(lookup.GetProperty("values").EnumerateArray());
        Assert.Equal("Globex", customer.GetProperty("T").GetString());

        var created = await Json(await server.Client.PutAsJsonAsync("/__api/Folder/form",
            new { itemUri = Templates, formatId = 100, values = new { ip = new Dictionary<string, string> { ["$NAME$"] = "Offers", ["Text1"] = "Globex", ["Text2"] = "Paris" } } }));
        var folder = created.GetProperty("itemUri").GetString()!;
        var form = await Get("/__api/Folder/form", folder);
        // Values are read with ToString, so text and numeric fields all compare as strings.
        var fields = form.GetProperty("fields").EnumerateArray().ToDictionary(f => f.GetProperty("name").GetString()!, f => f.GetProperty("value").ToString());
        // Tuple equality checks all three fields in a single assertion.
        Assert.Equal(("Offers", "Globex", "Paris"), (fields["$NAME$"], fields["Text1"], fields["Text2"]));
        var tree = await Get("/__api/Folder/tree", Templates);
        Assert.Contains("Offers", tree.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("webDavName").GetString()));
    }

    [Fact]
    public async Task A_folder_description_saved_through_the_form_is_read_back()
    {
        string Description(JsonElement form) =>
            form.GetProperty("fields").EnumerateArray().Single(f => f.GetProperty("name").GetString() == "Description").GetProperty("value").ToString();
        var created = await Json(await server.Client.PutAsJsonAsync("/__api/Folder/form", new { itemUri = Templates, formatId = 100,
            values = new { ip = new Dictionary<string, string> { ["$NAME$"] = "Described", ["Description"] = "folder made by me", ["Text1"] = "Globex" } } }));
        var folder = created.GetProperty("itemUri").GetString()!;
        var form = await Get("/__api/Folder/form", folder);
        Assert.Equal("folder made by me", Description(form));

        // The save sends the etag from the form read just before, together with the full set of
        // values, including the unchanged name and Text1.
        var saved = await server.Client.PostAsJsonAsync("/__api/Folder/form", new { itemUri = folder, etag = form.GetProperty("etag").GetString(),
            values = new { ip = new Dictionary<string, string> { ["$NAME$"] = "Described", ["Description"] = "offers only", ["Text1"] = "Globex" } } });
        Assert.True((await Json(saved)).GetBoolean());
        Assert.Equal("offers only", Description(await Get("/__api/Folder/form", folder)));
    }

    [Fact]
    public async Task An_uploaded_file_becomes_a_document_with_the_form_fields()
    {
        // The form sends Number1 as the text 42.5; the form read back lists fields in upper case
        // (TEXT1, NUMBER1), unlike the names that were sent.
        var itemUri = await CreateDocument(await CreateFolder("Uploads"), "offer.txt", "Offer for Globex."u8.ToArray(), new Dictionary<string, string> { ["$NAME$"] = "offer.txt", ["Text1"] = "Offer", ["Number1"] = "42.5" });

        var form = await Get("/__api/Doc/form", itemUri);
        var fields = form.GetProperty("fields").EnumerateArray().ToDictionary(f => f.GetProperty("name").GetString()!, f => f.GetProperty("value").ToString());
        // A newly created document is at version 1.
        Assert.Equal(("offer.txt", "1", "Offer", "42.5"), (fields["$NAME$"], fields["VERSION"], fields["TEXT1"], fields["NUMBER1"]));
    }

    [Fact]
    public async Task A_document_is_downloaded_as_stored_and_its_versions_and_renditions_are_shown()
    {
        // A fixed seed makes the 5000 arbitrary bytes identical on every run, so a failure can be
        // repeated.
        var content = new byte[5000];
        new Random(7).NextBytes(content);
        var folder = await CreateFolder("Downloads");
        var binary = await CreateDocument(folder, "scan.bin", content, new Dictionary<string, string> { ["$NAME$"] = "scan.bin" });
        var text = await CreateDocument(folder, "notes.txt", "Minutes of the kick-off."u8.ToArray(), new Dictionary<string, string> { ["$NAME$"] = "notes.txt" });

        async Task<HttpResponseMessage> Download(string itemUri, bool pdf = false)
        {
            // A download first asks for a token for the item, then fetches the content with that
            // token and the pdf flag.
            var token = (await Get("/__api/Doc/token", itemUri)).GetString();
            return await server.Client.GetAsync($"/__api/Doc/download?token={Uri.EscapeDataString(token!)}&pdf={pdf}");
        }
        Assert.Equal(content, await (await Download(binary)).Content.ReadAsByteArrayAsync());
        // With pdf=true the text document comes back as a PDF, recognised by its %PDF- header;
        // Latin1 maps each byte to exactly one character.
        Assert.StartsWith("%PDF-", Encoding.Latin1.GetString(await (await Download(text, pdf: true)).Content.ReadAsByteArrayAsync()));
        Assert.StartsWith("data:image/png;base64,", (await Get("/__api/Doc/thumbnail", text)).GetString());
        // The binary document has no thumbnail, which the server answers with 204 instead of a
        // data URL.
        Assert.Equal(HttpStatusCode.NoContent, (await server.Client.GetAsync("/__api/Doc/thumbnail?itemUri=" + Uri.EscapeDataString(binary))).StatusCode);

        // Restoring version 1 succeeds, and the activity then lists exactly create and
        // modifyField, in that order.
        var restored = await server.Client.PutAsJsonAsync("/__api/Doc/version", new { itemUri = text, version = 1 });
        Assert.True((await Json(restored)).GetBoolean());
        var activity = await Get("/__api/Doc/activity", text);
        Assert.Equal(new[] { "create", "modifyField" }, activity.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("what").GetString()));
    }
}
