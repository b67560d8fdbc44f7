// Stand-in for the cyroRel.Core server's Core REST API: folder routes as 010's FoldersApi sends them (exists, summary, create).
using System.Text.Json;
using cyroRel.Core.Soap;
using Microsoft.AspNetCore.Mvc;
using Nornenia.Unify.Common;

namespace cyroRel.Core.CoreApi;

public static class Folders
{
    /// <summary>010's CreateFolderRequestDTO: the new folder's name and element type, below the parent (its URI and format id).</summary>
    public record CreateFolderRequest(string? Name, string? Type, int ParentType, string? ParentUri, Dictionary<string, JsonElement>? Properties);

    public static void MapFolders(this RouteGroupBuilder api)
    {
        // Whether a folder exists — the folder (or area) of itemUri itself, or the folder named "name" directly below
        // it — answered by status (200/404) with its URI, name and path in the headers.
        api.MapMethods("/v1/folders", new[] { HttpMethods.Head }, (HttpContext http, Store store, string? itemUri, string? name, bool? existsDeleted) =>
        {
            lock (store.Sync)
            {
                var item = ItemApi.Find(store, itemUri, out var error);
                if (item == null)
                    return error!;
                var folder = item.Folder;
                if (item.Document != null)
                    return Results.NotFound($"The item '{itemUri}' is no folder.");
                if (name != null)
                    folder = store.FindChildFolder(item.Area.Id, item.Folder?.Id ?? 0, name, existsDeleted == true);
                if ((name != null && folder == null) || (folder?.Deleted == true && existsDeleted != true))
                    return Results.NotFound();
                http.Response.Headers["X-ItemUri"] = folder == null ? Items.AreaUri(item.Area) : Items.FolderUri(store, folder);
                http.Response.Headers["X-WebDavName"] = folder?.Name ?? item.Area.Name;
                http.Response.Headers["X-Breadcrumb"] = ItemApi.Breadcrumb(store, item.Area, folder);
                return Results.Ok();
            }
        });

        // The folder (or area) with its format and field values.
        api.MapGet("/v1/folders/summary", (Store store, string? itemUri, bool? returnDeleted) =>
        {
            lock (store.Sync)
            {
                var item = ItemApi.Find(store, itemUri, out var error);
                if (item == null)
                    return error!;
                if (item.Document != null || (item.Folder?.Deleted == true && returnDeleted != true))
                    return Results.NotFound($"The folder '{itemUri}' does not exist.");
                return Results.Ok(FolderObject(store, item.Area, item.Folder));
            }
        });

        // A new folder below the parent folder or area; a folder of that name already there is refused.
        api.MapPost("/v1/folders", (HttpContext http, Store store, [FromBody] CreateFolderRequest request, [FromQuery(Name = "$select")] string? select) =>
        {
            if (string.IsNullOrWhiteSpace(request.Name))
                return Results.BadRequest("The folder has no name.");
            if (!Enum.TryParse<ElementType>(request.Type ?? nameof(ElementType.Folder), true, out var type))
                return Results.BadRequest($"'{request.Type}' is no element type.");
            lock (store.Sync)
            {
                var parent = ItemApi.Find(store, request.ParentUri, out var error);
                if (parent == null)
                    return error!;
                if (parent.Document != null || parent.Folder?.Deleted == true)
                    return Results.NotFound($"The folder '{request.ParentUri}' does not exist.");
                if (store.FindChildFolder(parent.Area.Id, parent.Folder?.Id ?? 0, request.Name, false) != null)
                    return Results.Conflict($"A folder '{request.Name}' already exists in '{request.ParentUri}'.");
                var folder = store.CreateFolder(parent.Area, parent.Folder?.Id ?? 0, request.ParentType, request.Name, type,
                    ItemApi.Values(request.Properties), http.ActingUser());
                return Results.Ok(ItemApi.Select(FolderObject(store, parent.Area, folder), select));
            }
        });
    }

    /// <summary>A folder as the API answers it: URI, type, format, name, description, path, deleted flag and field values.</summary>
    private static Dictionary<string, object?> FolderObject(Store store, Store.Area area, Store.Folder? folder)
    {
        var properties = new Dictionary<string, object?>
        {
            ["$ItemUri"] = folder == null ? Items.AreaUri(area) : Items.FolderUri(store, folder),
            ["$Type"] = (folder?.ElementType ?? ElementType.Root).ToString(),
            ["$FormatId"] = folder?.FormatId ?? 0,
            ["Name"] = folder?.Name ?? area.Name,
            ["Description"] = folder?.Description,
            ["$Breadcrumb"] = ItemApi.Breadcrumb(store, area, folder),
            ["$Deleted"] = folder?.Deleted ?? false,
        };
        foreach (var (field, value) in folder?.Fields ?? new())
            properties.TryAdd(field, value);
        return properties;
    }
}
