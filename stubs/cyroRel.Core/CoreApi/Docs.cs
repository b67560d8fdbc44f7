// Stand-in for the cyroRel.Core server's Core REST API: document routes as 010's DocsApi and 014's upload extensions send
// them (exists, create with content, new content, field values, retention).
using System.Text.Json;
using cyroRel.Core.Soap;
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Core.CoreApi;

public static class Docs
{
    /// <summary>An upload of 014's DocsExtensions: the "content" file part and the "fields" part (JSON; NAME: the document's name).</summary>
    private sealed record Upload(byte[]? Content, string? FileName, Dictionary<string, JsonElement> Fields);

    public static void MapDocs(this RouteGroupBuilder api)
    {
        // Whether a document exists — the document named documentName in the folder of itemUri, or the document of
        // itemUri itself — answered by status (200/404) with its URI and name in the headers.
        api.MapMethods("/v1/docs", new[] { HttpMethods.Head }, (HttpContext http, Store store, string? itemUri, string? documentName, bool? existsDeleted) =>
        {
            lock (store.Sync)
            {
                var item = ItemApi.Find(store, itemUri, out var error);
                if (item == null)
                    return error!;
                var document = documentName == null ? item.Document
                    : item.Document == null && item.Folder != null ? store.FindDocumentByName(item.Folder.Id, documentName, existsDeleted == true) : null;
                if (document == null || (document.Deleted && existsDeleted != true))
                    return Results.NotFound();
                http.Response.Headers["X-ItemUri"] = Items.DocumentUri(store, document);
                http.Response.Headers["X-WebDavName"] = document.Name;
                return Results.Ok();
            }
        });

        // A new document in the folder of itemUri with the uploaded content; a document of that name already there is
        // refused unless nameUniqueCheckMode is NoCheck (or Random: the new one gets a name of its own).
        api.MapPost("/v2/docs", async (HttpContext http, Store store, string? itemUri, [FromQuery(Name = "$select")] string? select, string? nameUniqueCheckMode) =>
        {
            var upload = await ReadUpload(http.Request);
            var name = upload.Fields.Remove("NAME", out var given) ? given.GetString() : upload.FileName;
            if (upload.Content == null || string.IsNullOrWhiteSpace(name))
                return Results.BadRequest("A new document needs its content and a name.");
            if (!Store.ContentMatches(upload.Content, http.Request.Headers["X-Content-MD5"]))
                return Results.BadRequest("The content does not match X-Content-MD5.");
            lock (store.Sync)
            {
                var item = ItemApi.Find(store, itemUri, out var error);
                if (item == null)
                    return error!;
                if (item.Folder == null || item.Document != null || item.Folder.Deleted)
                    return Results.BadRequest($"'{itemUri}' is no folder to store documents in.");
                if (store.FindDocumentByName(item.Folder.Id, name, false) != null)
                {
                    if (nameUniqueCheckMode == "Random")
                        name = Path.GetFileNameWithoutExtension(name) + "_" + Guid.NewGuid().ToString("N")[..8] + Path.GetExtension(name);
                    else if (nameUniqueCheckMode != "NoCheck")
                        return Results.Conflict($"A document '{name}' already exists in '{itemUri}'.");
                }
                var document = store.CreateDocument(item.Folder, name, upload.Content, ItemApi.Values(upload.Fields), http.ActingUser());
                return Results.Ok(ItemApi.Select(DocumentObject(store, document), select));
            }
        });

        // New content of the document of itemUri: a new current version (with the field values sent along).
        api.MapPut("/v2/docs", async (HttpContext http, Store store, string? itemUri) =>
        {
            var upload = await ReadUpload(http.Request);
            if (upload.Content == null)
                return Results.BadRequest("The new content is missing.");
            if (!Store.ContentMatches(upload.Content, http.Request.Headers["X-Content-MD5"]))
                return Results.BadRequest("The content does not match X-Content-MD5.");
            lock (store.Sync)
            {
                var document = FindDocument(store, itemUri, out var error);
                if (document == null)
                    return error!;
                store.AddVersion(document, upload.Content, upload.FileName, http.ActingUser());
                store.SetDocumentFields(document, ItemApi.Values(upload.Fields), http.ActingUser());
                return Results.Ok(DocumentObject(store, document));
            }
        });

        // Field values of the document of itemUri (NAME: its name).
        api.MapPatch("/v2/docs", (HttpContext http, Store store, string? itemUri, [FromBody] Dictionary<string, JsonElement> fields) =>
        {
            lock (store.Sync)
            {
                var document = FindDocument(store, itemUri, out var error);
                if (document == null)
                    return error!;
                store.SetDocumentFields(document, ItemApi.Values(fields), http.ActingUser());
                return Results.Ok(DocumentObject(store, document));
            }
        });

        // The date until which the document of itemUri is kept.
        api.MapPost("/v1/docs/retention", (Store store, string? itemUri, DateTime newRetention) =>
        {
            lock (store.Sync)
            {
                var document = FindDocument(store, itemUri, out var error);
                if (document == null)
                    return error!;
                document.Retention = newRetention.ToUniversalTime();
                return Results.Ok();
            }
        });
    }

    private static Store.Document? FindDocument(Store store, string? itemUri, out IResult? error)
    {
        var document = ItemApi.Find(store, itemUri, out error)?.Document;
        if (error == null && (document == null || document.Deleted))
            error = Results.NotFound($"The document '{itemUri}' does not exist.");
        return error == null ? document : null;
    }

    private static async Task<Upload> ReadUpload(HttpRequest request)
    {
        if (!request.HasFormContentType)
            return new Upload(null, null, new());
        var form = await request.ReadFormAsync();
        byte[]? content = null;
        var file = form.Files["content"];
        if (file != null)
        {
            using var buffer = new MemoryStream();
            await file.CopyToAsync(buffer);
            content = buffer.ToArray();
        }
        var fields = form["fields"].ToString();
        return new Upload(content, file?.FileName,
            string.IsNullOrEmpty(fields) ? new() : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(fields) ?? new());
    }

    /// <summary>A document as the API answers it: URI, name, current version, size, retention, deleted flag and field values.</summary>
    private static Dictionary<string, object?> DocumentObject(Store store, Store.Document document)
    {
        var properties = new Dictionary<string, object?>
        {
            ["$ItemUri"] = Items.DocumentUri(store, document),
            ["Name"] = document.Name,
            ["$Version"] = document.Current.Number,
            ["$Size"] = document.Current.Content.Length,
            ["$Retention"] = document.Retention,
            ["$Deleted"] = document.Deleted,
        };
        foreach (var (field, value) in document.Fields)
            properties.TryAdd(field, value);
        return properties;
    }
}
