// Stand-in for the cyroRel.Core server's document services: the user home — the caller's own resources (recent and
// favourite items, subscriptions) as the home cards show them, removing an element link by item URI, one folder item
// by URI or link — and the settings the caller's clients store on the server (the items kept offline among them).
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using static cyroRel.Core.Store;

namespace cyroRel.Core.Soap;

public partial class UnifyWcfOperations
{
    /// <summary>
    /// The caller's resources of the kinds asked for (Recent, Favorite: the element links of that kind; Subscription:
    /// the subscriptions), newest first, keeping the items of the types asked for (Document/File: documents;
    /// Folder/Application: folders and areas). Each answers as the item it is: a document (File) or a collection
    /// (Folder), with its breadcrumb and site type; links to items no longer in the store are left out.
    /// </summary>
    public List<MyUserResource> GetMyUserResources(List<MyUserResourceItem> resourceItems, List<MyUserResourceType> resourceTypes, bool includeImages, bool includeSearchCounts)
    {
        var types = resourceTypes ?? new List<MyUserResourceType>();
        var documents = types.Contains(MyUserResourceType.Document) || types.Contains(MyUserResourceType.File);
        var folders = types.Contains(MyUserResourceType.Folder) || types.Contains(MyUserResourceType.Application);
        lock (Store.Sync)
        {
            IEnumerable<(MyUserResourceItem Kind, int Id, string ItemUri, string? Name, DateTime Date)> links(MyUserResourceItem kind) => kind switch
            {
                MyUserResourceItem.Recent or MyUserResourceItem.Favorite => Store.ElementLinks
                    .Where(l => l.UserId == UserId && l.Kind == (kind == MyUserResourceItem.Recent ? "Recent" : "Favorite"))
                    .Select(l => (kind, l.Id, l.ItemUri, (string?)l.Name, l.Created)),
                MyUserResourceItem.Subscription => Store.Subscriptions.Where(s => s.UserId == UserId).Select(s => (kind, s.Id, s.ItemUri, s.Name, s.Created)),
                _ => Enumerable.Empty<(MyUserResourceItem, int, string, string?, DateTime)>(),
            };
            var result = new List<MyUserResource>();
            foreach (var link in (resourceItems ?? new List<MyUserResourceItem>()).Distinct().SelectMany(links).OrderByDescending(l => l.Date))
            {
                var item = Items.Find(Store, link.ItemUri);
                if (item == null || (item.Document != null ? !documents : !folders))
                    continue;
                var name = item.Document?.Name ?? item.Folder?.Name ?? item.Area.Name;
                result.Add(new MyUserResource
                {
                    Key = $"{link.Kind}-{link.Id}".ToLowerInvariant(),
                    ID = link.Id,
                    ResourceItem = item.Document != null ? MyUserResourceItem.Document : MyUserResourceItem.Collection,
                    ResourceType = item.Document != null ? MyUserResourceType.File : MyUserResourceType.Folder,
                    ItemUri = link.ItemUri,
                    Name = string.IsNullOrEmpty(link.Name) ? name : link.Name,
                    Description = link.Kind.ToString(),
                    Breadcrumb = GetBreadcrumb(link.ItemUri),
                    SiteType = item.Area.SiteType,
                    Date = link.Date,
                });
            }
            return result;
        }
    }

    /// <summary>The folder (or area) an item URI names, as a tree item; a link (share) is followed to its item.</summary>
    public TreeItem GetFolderItemWithLinks(string itemUriOrLink)
    {
        lock (Store.Sync)
        {
            string uri;
            try
            {
                uri = new ItemURI(itemUriOrLink).GetLinkedItemUri().ToString();
            }
            catch (ArgumentException)
            {
                throw new SoapFault(cyroRelStatus.InvalidArgument, $"'{itemUriOrLink}' is no item URI.");
            }
            var item = Items.Get(Store, uri);
            if (item.Document != null)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{itemUriOrLink}' is no folder.");
            return item.Folder != null ? ToTreeItem(item.Folder) : new TreeItem
            {
                ID = item.Area.Id,
                WebDavName = item.Area.Name,
                ItemURI = Items.AreaUri(item.Area),
                SiteId = item.Area.Id,
                HasAnyChild = Store.ChildFolders(item.Area.Id, 0).Any(f => !f.Deleted),
                CustomStatus = new List<string>(),
            };
        }
    }

    /// <summary>The settings the caller's clients stored (none yet: empty server and client settings).</summary>
    public UnifyUserData GetServerSettings() =>
        Store.FindUserData(UserId) ?? new UnifyUserData { ServerSettings = new ServerSettings(), ClientSettings = new ClientSettings() };

    /// <summary>Stores the settings of the caller's clients as given.</summary>
    public void SetServerSettings(UnifyUserData settings) =>
        Store.SetUserData(UserId, settings ?? throw new SoapFault(cyroRelStatus.InvalidArgument, "No settings given."));
}

public partial class NorneniaWcfOperations
{
    /// <summary>Takes an item out of one of the caller's link lists (favourites, recent items …); false when it was not in it.</summary>
    public bool UserRemoveElementLinkByUri(string itemUri, cyroRel.API.Service.LinkType linkType)
    {
        lock (Store.Sync)
            return Store.ElementLinks.RemoveAll(l => l.UserId == UserId && l.Kind == linkType.ToString()
                && string.Equals(l.ItemUri, itemUri, StringComparison.OrdinalIgnoreCase)) > 0;
    }
}
