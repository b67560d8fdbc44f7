// Stand-in for the cyroRel.Core server's Core REST API: the routes the web server calls at Urls:cyroRelCore — the
// users' pictures (user/{id}.png) and the caller's news feed (api/v1/feeds, an Atom feed of the caller's subscriptions).
using System.ServiceModel.Syndication;
using System.Xml;
using cyroRel.Core.Soap;
using Microsoft.AspNetCore.Authorization;

namespace cyroRel.Core.CoreApi;

public static class CoreApiRoutes
{
    public static void MapCoreApi(this WebApplication app)
    {
        // The picture of a user ("default": of users without one); none stored: 404.
        app.MapGet("/user/{id}.png", (string id, Store store) =>
        {
            var userId = id == "default" ? 0 : int.TryParse(id, out var n) ? n : -1;
            var picture = userId < 0 ? null : store.FindAvatar(userId);
            return picture == null ? Results.NotFound() : Results.File(picture, "image/png");
        });

        // The caller's news: the subscribed documents and the documents of subscribed folders, newest first.
        app.MapGet("/api/v1/feeds", (HttpContext http, Store store) =>
        {
            var userId = int.TryParse(http.User.FindFirst("sub")?.Value, out var id) ? id : 0;
            var items = new List<SyndicationItem>();
            lock (store.Sync)
            {
                foreach (var subscription in store.Subscriptions.Where(s => s.UserId == userId))
                {
                    var item = Items.Find(store, subscription.ItemUri);
                    var documents = item?.Document != null ? new[] { item.Document }
                        : item?.Folder != null ? store.Documents.Where(d => d.FolderId == item.Folder.Id).ToArray()
                        : Array.Empty<Store.Document>();
                    foreach (var document in documents.Where(d => !d.Deleted))
                    {
                        var entry = new SyndicationItem { Id = Items.DocumentUri(store, document), Title = new TextSyndicationContent(document.Name),
                            Summary = new TextSyndicationContent($"Version {document.Current.Number} by {Items.UserName(store, document.ModifierId)}"),
                            LastUpdatedTime = new DateTimeOffset(document.Modified, TimeSpan.Zero) };
                        entry.Categories.Add(new SyndicationCategory(document.Versions.Count > 1 ? "modified" : "created"));
                        items.Add(entry);
                    }
                }
            }
            var feed = new SyndicationFeed("cyroRel news", "Changes of the subscribed items", null, items.OrderByDescending(i => i.LastUpdatedTime));
            using var output = new MemoryStream();
            using (var writer = XmlWriter.Create(output))
                new Atom10FeedFormatter(feed).WriteTo(writer);
            return Results.Bytes(output.ToArray(), "application/atom+xml");
        }).RequireAuthorization(new AuthorizeAttribute { AuthenticationSchemes = DocumentServices.Scheme });
    }
}
