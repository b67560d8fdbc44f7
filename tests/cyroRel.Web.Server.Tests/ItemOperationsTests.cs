using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Nornenia.Unify.Common;

namespace cyroRel.Web.Server.Tests;

/// <summary>
/// The web server's item jobs (lock, move, delete and restore; subscriptions and reminders; shares; notes) on the
/// documents of the seeded Drafts folder of the document-server stand-in.
/// </summary>
[Collection(nameof(DocumentServerCollection))]
public class ItemOperationsTests
{
    private const string Templates = "nornenia-item://hierarchy=1@path=1$12";
    private const string Drafts = "nornenia-item://hierarchy=1@path=1$12\\,2$40";
    private const string Archive = "nornenia-item://hierarchy=1@path=1$12\\,2$41";

    private readonly DocumentServerFixture server;

    public ItemOperationsTests(DocumentServerFixture server)
    {
        this.server = server;
    }

    private static async Task<string> Send(HttpClient client, HttpMethod method, string path, object? body = null)
    {
        using var request = new HttpRequestMessage(method, path)
        {
            Content = body switch { null => null, string json => new StringContent(json, Encoding.UTF8, "application/json"), _ => JsonContent.Create(body) }
        };
        var response = await client.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"{method} {path}: {(int)response.StatusCode} {text}");
        return text;
    }

    private Task<string> Send(HttpMethod method, string path, object? body = null) => Send(server.Client, method, path, body);

    private static string Query(string itemUri) => "itemUri=" + Uri.EscapeDataString(itemUri);

    /// <summary>The documents of a folder as the next listing shows them: name → (item URI, status icons).</summary>
    private async Task<Dictionary<string, (string Uri, ItemStatuses Status)>> Listing(string folder)
    {
        var list = JsonDocument.Parse(await Send(HttpMethod.Post, "/__api/Folder/docs", new { itemUri = folder, pageNum = 0 })).RootElement;
        var names = list.GetProperty("cols").EnumerateArray().Select(c => c.GetProperty("name").GetString()!.ToUpperInvariant()).ToList();
        return list.GetProperty("rows").EnumerateObject().Select(r => r.Value).ToDictionary(
            row => row[names.IndexOf("WEBDAVNAME")].GetString()!,
            row => (row[names.IndexOf("ITEMURI")].GetString()!, (ItemStatuses)row[names.IndexOf("ICONITEMSTATUS")].GetInt32()));
    }

    /// <summary>Waits (a while) for the stand-in to log the text; its console arrives on its own time.</summary>
    private async Task AssertLogged(string text)
    {
        for (var wait = 0; wait < 50 && !server.CoreLog.Contains(text); wait++)
            await Task.Delay(100);
        Assert.Contains(text, server.CoreLog);
    }

    private HttpClient ClientOf(int userId)
    {
        var client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator })
        {
            BaseAddress = server.Client.BaseAddress
        };
        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", server.Token(userId));
        client.DefaultRequestHeaders.Accept.ParseAdd("application/json");
        return client;
    }

    [Fact]
    public async Task A_document_is_locked_moved_deleted_and_restored_and_a_folder_deleted_and_restored_each_seen_in_the_next_listing()
    {
        var memo = (await Listing(Drafts))["Memo.txt"].Uri;

        Assert.Equal("true", await Send(HttpMethod.Put, "/__api/Item/lock", new { itemUri = memo }));
        Assert.True((await Listing(Drafts))["Memo.txt"].Status.HasFlag(ItemStatuses.Locked));
        using (var bob = ClientOf(2))
            Assert.Equal("false", await Send(bob, HttpMethod.Delete, "/__api/Item/lock?" + Query(memo)));
        Assert.True((await Listing(Drafts))["Memo.txt"].Status.HasFlag(ItemStatuses.Locked));
        Assert.Equal("true", await Send(HttpMethod.Delete, "/__api/Item/lock?" + Query(memo)));
        Assert.False((await Listing(Drafts))["Memo.txt"].Status.HasFlag(ItemStatuses.Locked));

        Assert.Equal("true", await Send(HttpMethod.Post, "/__api/Item/transfer", new { type = 1, itemUri = memo, targetItemUri = Archive }));
        Assert.DoesNotContain("Memo.txt", (await Listing(Drafts)).Keys);
        var moved = (await Listing(Archive))["Memo.txt"].Uri;

        Assert.Equal("true", await Send(HttpMethod.Delete, "/__api/Item?" + Query(moved)));
        Assert.DoesNotContain("Memo.txt", (await Listing(Archive)).Keys);
        Assert.Equal("true", await Send(HttpMethod.Put, "/__api/Item/restore", new { itemUri = moved }));
        Assert.Contains("Memo.txt", (await Listing(Archive)).Keys);

        string[] Folders(string tree) => JsonDocument.Parse(tree).RootElement.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("webDavName").GetString()!).ToArray();
        Assert.Equal("true", await Send(HttpMethod.Delete, "/__api/Item?" + Query(Archive)));
        Assert.DoesNotContain("Archive", Folders(await Send(HttpMethod.Get, "/__api/Folder/tree?" + Query(Templates))));
        Assert.Equal("true", await Send(HttpMethod.Put, "/__api/Item/restore", new { itemUri = Archive }));
        Assert.Contains("Archive", Folders(await Send(HttpMethod.Get, "/__api/Folder/tree?" + Query(Templates))));
    }

    [Fact]
    public async Task A_form_save_and_a_version_restore_are_refused_to_another_user_while_the_document_is_locked()
    {
        var notes = (await Listing(Drafts))["Meeting notes.txt"].Uri;
        using var bob = ClientOf(2);
        async Task<HttpResponseMessage> Save()
        {
            var form = JsonDocument.Parse(await Send(bob, HttpMethod.Get, "/__api/Doc/form?" + Query(notes))).RootElement;
            return await bob.PostAsJsonAsync("/__api/Doc/form", new { itemUri = notes, etag = form.GetProperty("etag").GetString(),
                values = new { ip = new Dictionary<string, string> { ["$NAME$"] = "Meeting notes.txt", ["TEXT1"] = "Weekly meeting" } } });
        }
        Task<HttpResponseMessage> Restore() => bob.PutAsJsonAsync("/__api/Doc/version", new { itemUri = notes, version = 1 });

        Assert.Equal("true", await Send(HttpMethod.Put, "/__api/Item/lock", new { itemUri = notes }));
        Assert.Equal("false", await (await Save()).Content.ReadAsStringAsync());
        Assert.Contains("'Meeting notes.txt' is locked by Alice Example", await (await Restore()).Content.ReadAsStringAsync());
        Assert.Equal("true", await Send(HttpMethod.Delete, "/__api/Item/lock?" + Query(notes)));
        Assert.Equal("true", await (await Save()).Content.ReadAsStringAsync());
        Assert.Equal("true", await (await Restore()).Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task A_user_subscribes_to_a_document_and_sets_a_reminder_that_is_mailed_then_removes_both()
    {
        var notes = (await Listing(Drafts))["Meeting notes.txt"].Uri;

        Assert.Equal("true", await Send(HttpMethod.Put, "/__api/Item/subscribe", new { itemUri = notes, name = "Weekly meeting" }));
        var subscribed = JsonDocument.Parse(await Send(HttpMethod.Get, "/__api/Item/subscribed?" + Query(notes))).RootElement;
        Assert.Equal("Weekly meeting", subscribed.GetProperty("name").GetString());

        // a time given with another offset than the server's keeps its instant
        var due = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(3).AddHours(7.5)).ToOffset(TimeSpan.FromHours(5.75));
        var id = await Send(HttpMethod.Post, "/__api/Item/reminder", new { itemUri = notes, date = due, reason = "Prepare the budget", priority = 2, type = 4 });
        var reminder = Assert.Single(JsonDocument.Parse(await Send(HttpMethod.Get, "/__api/Item/reminders?" + Query(notes))).RootElement.EnumerateArray());
        Assert.Equal(id, reminder.GetProperty("id").GetInt32().ToString());
        Assert.Equal(due, reminder.GetProperty("date").GetDateTimeOffset());
        Assert.Equal("Prepare the budget", reminder.GetProperty("reason").GetString());
        var mail = reminder.GetProperty("notificationMessageID").GetString();
        await AssertLogged($"Mail {mail} 'Reminder' (en) to Alice Example <alice@example.test>");

        Assert.Equal("true", await Send(HttpMethod.Delete, $"/__api/Item/reminder?reminderId={id}&" + Query(notes)));
        Assert.Empty(JsonDocument.Parse(await Send(HttpMethod.Get, "/__api/Item/reminders?" + Query(notes))).RootElement.EnumerateArray());
        await AssertLogged($"Mail {mail} taken back");

        Assert.Equal("true", await Send(HttpMethod.Delete, "/__api/Item/subscribe?" + Query(notes)));
        Assert.Equal(HttpStatusCode.NoContent, (await server.Client.GetAsync("/__api/Item/subscribed?" + Query(notes))).StatusCode);
    }

    [Fact]
    public async Task A_document_is_shared_with_a_user_who_is_mailed_and_its_name_is_then_taken_until_the_share_is_removed()
    {
        var notes = (await Listing(Drafts))["Meeting notes.txt"].Uri;
        var unique = new { itemUris = new[] { notes }, webDavNames = new[] { "Minutes.txt" } };
        Assert.Equal("[\"Minutes.txt\"]", await Send(HttpMethod.Post, "/__api/Item/share/unique", unique));

        var share = "{\"action\":{\"type\":\"link\",\"acl\":\"view\",\"shareAs\":[\"Minutes.txt\"]},\"itemUris\":[\"" + JsonEncodedText.Encode(notes) + "\"]," +
            "\"principals\":[{\"$type\":\"share\",\"principal\":{\"$type\":\"user\",\"id\":2,\"displayName\":\"Bob Example\"},\"acl\":\"view\"}]}";
        Assert.Equal("true", await Send(HttpMethod.Post, "/__api/Item/share", share));
        await AssertLogged("'ShareNotification' (en) to Bob Example <bob@example.test>");
        Assert.True((await Listing(Drafts))["Meeting notes.txt"].Status.HasFlag(ItemStatuses.Share));

        var shared = JsonDocument.Parse(await Send(HttpMethod.Get, "/__api/Item/share?" + Query(notes))).RootElement;
        Assert.Equal("Minutes.txt", shared.GetProperty("action").GetProperty("shareAs")[0].GetString());
        Assert.Equal(2, Assert.Single(shared.GetProperty("principals").EnumerateArray()).GetProperty("principal").GetProperty("id").GetInt32());
        Assert.Equal("[\"Minutes (2).txt\"]", await Send(HttpMethod.Post, "/__api/Item/share/unique", unique));

        Assert.Equal("true", await Send(HttpMethod.Delete, "/__api/Item/share?" + Query(notes)));
        Assert.Equal("[\"Minutes.txt\"]", await Send(HttpMethod.Post, "/__api/Item/share/unique", unique));
        Assert.False((await Listing(Drafts))["Meeting notes.txt"].Status.HasFlag(ItemStatuses.Share));
    }

    [Fact]
    public async Task A_note_is_added_and_changed_by_its_author_and_refused_to_another_user()
    {
        var notes = (await Listing(Drafts))["Meeting notes.txt"].Uri;

        var added = JsonDocument.Parse(await Send(HttpMethod.Post, "/__api/Item/note", new { itemUri = notes, text = "Agenda is set" })).RootElement;
        var id = added.GetProperty("id").GetInt64();
        Assert.Equal("Alice Example", added.GetProperty("userName").GetString());

        var changed = new { itemUri = notes, id, text = "Agenda moved to Monday" };
        using (var bob = ClientOf(2))
            Assert.Equal(HttpStatusCode.InternalServerError, (await bob.PutAsJsonAsync("/__api/Item/note", changed)).StatusCode);
        await Send(HttpMethod.Put, "/__api/Item/note", changed);

        var read = JsonDocument.Parse(await Send(HttpMethod.Get, $"/__api/Item/note?noteId={id}&" + Query(notes))).RootElement;
        Assert.Equal("Agenda moved to Monday", read.GetProperty("text").GetString());
        Assert.True((await Listing(Drafts))["Meeting notes.txt"].Status.HasFlag(ItemStatuses.Note));
    }
}
