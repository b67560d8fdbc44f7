// Stand-in for the cyroRel.Core server's document services: shares of documents and folders with users and groups
// (the receivers are told by mail), their names, and the caller's rights on an item that decide what may be shared.
// The stored item rights are not read: every active user may work on the items of every area, the area's administrators
// alone may change permissions, a deleted item may only be read and a document locked by another user not be changed.
using cyroRel.Common;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using static cyroRel.Core.Store;

namespace cyroRel.Core.Soap;

public partial class NorneniaWcfOperations
{
    /// <summary>The caller's rights on a document.</summary>
    public DocumentRightList DocumentRights(string itemUri)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, itemUri);
            var document = item.Document ?? throw new SoapFault(cyroRelStatus.NotFoundDocument, $"The item '{itemUri}' is no document.");
            return new DocumentRightList { Rights = RightsOnDocuments(item, UserItemUris.LockOf(Store, document) is { } held && held.UserId != UserId) };
        }
    }

    /// <summary>The caller's rights on a folder (or area) and on the documents in it.</summary>
    public FolderDocumentRights HierarchyFolderRights(string itemUri)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, itemUri);
            if (item.Document != null)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{itemUri}' is no folder.");
            var rights = !Active() ? FolderRights.NoAccess
                : Deleted(item) ? FolderRights.Read | FolderRights.List | FolderRights.Export
                : item.Area.Administrators.Contains(UserId) ? FolderRights.FullAccess
                : FolderRights.FullAccess & ~(FolderRights.ChangePermissions | FolderRights.ChangeFormat | FolderRights.Admin);
            return new FolderDocumentRights(new FolderItemRightList { Rights = rights }, new DocumentRightList { Rights = RightsOnDocuments(item, false) });
        }
    }

    private Nornenia.Security.DocumentRights RightsOnDocuments(Items.Item item, bool lockedByOther)
    {
        const Nornenia.Security.DocumentRights read = Nornenia.Security.DocumentRights.Read | Nornenia.Security.DocumentRights.ViewContents
            | Nornenia.Security.DocumentRights.ViewPdf | Nornenia.Security.DocumentRights.ViewTiff | Nornenia.Security.DocumentRights.ViewAnnotation
            | Nornenia.Security.DocumentRights.PrintAllowed | Nornenia.Security.DocumentRights.SaveIsAllowed | Nornenia.Security.DocumentRights.CopyIsAllowed
            | Nornenia.Security.DocumentRights.DownloadFile | Nornenia.Security.DocumentRights.ShowHistory | Nornenia.Security.DocumentRights.Export;
        const Nornenia.Security.DocumentRights change = Nornenia.Security.DocumentRights.ModifyAllowed | Nornenia.Security.DocumentRights.DeleteAllowed
            | Nornenia.Security.DocumentRights.CutIsAllowed | Nornenia.Security.DocumentRights.ModifyAnnotation | Nornenia.Security.DocumentRights.Lock;
        if (!Active())
            return Nornenia.Security.DocumentRights.NoAccess;
        if (Deleted(item))
            return read | Nornenia.Security.DocumentRights.IsReadOnly;
        var rights = item.Area.Administrators.Contains(UserId) ? Nornenia.Security.DocumentRights.FullAccess
            : Nornenia.Security.DocumentRights.FullAccess & ~(Nornenia.Security.DocumentRights.ChangePermission | Nornenia.Security.DocumentRights.Admin);
        return lockedByOther ? rights & ~change : rights;
    }

    private bool Active() => Store.FindUser(UserId) is { IsActive: true, DeletionState: "Active" };

    private bool Deleted(Items.Item item) =>
        item.Document?.Deleted == true || (item.Folder != null && Store.FolderPath(item.Folder).Any(f => f.Deleted));
}

public partial class UnifyWcfOperations
{
    /// <summary>
    /// Whether the caller may give a share this name: the names of the caller's shares are unique. Null when the name is
    /// free, else the share that has it and a free name to take instead.
    /// </summary>
    public NameUnique? HierarchyShareIsNameUnique(string textUri, string webDavName)
    {
        lock (Store.Sync)
        {
            Items.Get(Store, NonShare(textUri));
            var taken = ShareNamed(webDavName);
            return taken == null ? null : new NameUnique { RecommendedName = FreeShareName(webDavName), FoundItemUri = ShareUri(taken) };
        }
    }

    /// <summary>Shares a document; answers the share's item URI.</summary>
    public string ShareDocument(DocumentShareInfo shareInfo, bool disableMailNotification, List<int> notificationUsers, List<int> notificationGroups)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, NonShare(shareInfo.ItemUri));
            if (item.Document == null)
                throw new SoapFault(cyroRelStatus.NotFoundDocument, $"The item '{shareInfo.ItemUri}' is no document.");
            return AddShare(item, shareInfo, shareInfo.UserPermissions.ToDictionary(p => p.Key.ID, p => Access(p.Value)),
                shareInfo.GroupPermissions.ToDictionary(p => p.Key.ID, p => Access(p.Value)), disableMailNotification, notificationUsers, notificationGroups);
        }
    }

    /// <summary>Shares a folder; answers the share's item URI.</summary>
    public string ShareElement(ElementShareInfo shareInfo, bool disableMailNotification, List<int> notificationUsers, List<int> notificationGroups)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, NonShare(shareInfo.ItemUri));
            if (item.Document != null || item.Folder == null)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{shareInfo.ItemUri}' is no folder.");
            return AddShare(item, shareInfo, shareInfo.UserPermissions.ToDictionary(p => p.Key.ID, p => Access(p.Value)),
                shareInfo.GroupPermissions.ToDictionary(p => p.Key.ID, p => Access(p.Value)), disableMailNotification, notificationUsers, notificationGroups);
        }
    }

    /// <summary>
    /// Stores the share (the receivers and what each may do) and mails the receivers — the users and groups named for
    /// it, else all of them — unless mails are turned off.
    /// </summary>
    private string AddShare(Items.Item item, HierarchyItemShareInfo info, Dictionary<int, string?> users, Dictionary<int, string?> groups,
        bool disableMailNotification, List<int>? notificationUsers, List<int>? notificationGroups)
    {
        if (item.Document?.Deleted == true || item.Folder?.Deleted == true)
            throw new SoapFault(cyroRelStatus.NotAllowed, "A deleted item cannot be shared.");
        var name = string.IsNullOrWhiteSpace(info.SharedName) ? item.Document?.Name ?? item.Folder!.Name : info.SharedName;
        if (ShareNamed(name) is { } taken)
            throw new SoapFault(cyroRelStatus.NotAllowed, $"The caller already has a share named '{name}' ({ShareUri(taken)}).");
        var allGroups = Store.AllGroups();
        foreach (var user in users.Keys.Where(u => Store.FindUser(u) == null))
            throw new SoapFault(cyroRelStatus.NotFoundUser, $"User {user} does not exist.");
        foreach (var group in groups.Keys.Where(g => allGroups.All(a => a.Id != g)))
            throw new SoapFault(cyroRelStatus.NotFound, $"Group {group} does not exist.");

        var receivers = users.Where(u => u.Value != null).Select(u => ("user:" + u.Key, u.Value!))
            .Concat(groups.Where(g => g.Value != null).Select(g => ("group:" + g.Key, g.Value!))).ToList();
        var access = receivers.GroupBy(r => r.Item2).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault() ?? "View";
        var share = new Share
        {
            Id = Store.NextId(), ItemUri = UserItemUris.Of(Store, item), OwnerId = UserId, Name = name, Access = access, Created = DateTime.UtcNow,
            Expires = info.SharedUntil.Date == HierarchyItemShareInfo.SharedForever.Date ? null : info.SharedUntil,
            Principals = users.Where(u => u.Value != null).Select(u => u.Key).ToList(),
            Groups = groups.Where(g => g.Value != null).Select(g => g.Key).ToList(),
            AccessOf = receivers.Where(r => r.Item2 != access).ToDictionary(r => r.Item1, r => r.Item2),
        };
        Store.Shares.Add(share);

        if (!disableMailNotification)
        {
            var told = (notificationUsers ?? share.Principals)
                .Concat((notificationGroups ?? share.Groups).SelectMany(g => allGroups.FirstOrDefault(a => a.Id == g)?.Members ?? new()))
                .Where(u => u != UserId).Distinct();
            foreach (var receiver in told.Select(Store.FindUser).Where(u => !string.IsNullOrEmpty(u?.EmailAddress)))
                Store.SendMail("ShareNotification", receiver, new Dictionary<string, object?>
                {
                    ["share"] = share.Name, ["shareUri"] = ShareUri(share), ["from"] = Items.UserName(Store, UserId),
                    ["access"] = AccessFor(share, receiver.Id), ["expires"] = share.Expires,
                });
        }
        return ShareUri(share);
    }

    /// <summary>The document shares the caller made or receives (of the item, and of the id, when given).</summary>
    public List<DocumentShareInfo> GetShareInfosDocuments(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb)
    {
        lock (Store.Sync)
            return VisibleShares(itemUri, shareId, documents: true).Select(s => new DocumentShareInfo
            {
                UserPermissions = withoutPermissions ? new() : s.Principals.ToDictionary(u => User(u),
                    u => new DocumentAllowedActions { ReadIsAllowed = true, ModifyDocumentIsAllowed = AccessFor(s, u) != "View" }),
                GroupPermissions = withoutPermissions ? new() : s.Groups.ToDictionary(g => Group(g),
                    g => new DocumentAllowedActions { ReadIsAllowed = true, ModifyDocumentIsAllowed = AccessFor(s, g, "group") != "View" }),
            }.Describe(this, s, calculateBreadCrumb)).ToList();
    }

    /// <summary>The folder shares the caller made or receives (of the item, and of the id, when given).</summary>
    public List<ElementShareInfo> GetShareInfosElements(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb)
    {
        lock (Store.Sync)
            return VisibleShares(itemUri, shareId, documents: false).Select(s => new ElementShareInfo
            {
                UserPermissions = withoutPermissions ? new() : s.Principals.ToDictionary(u => User(u), u => ElementActions(AccessFor(s, u))),
                GroupPermissions = withoutPermissions ? new() : s.Groups.ToDictionary(g => Group(g), g => ElementActions(AccessFor(s, g, "group"))),
            }.Describe(this, s, calculateBreadCrumb)).ToList();
    }

    /// <summary>Ends a share (its owner or an administrator of its area may); false when there is no such share.</summary>
    public bool ShareRemove(string shareUri)
    {
        lock (Store.Sync)
        {
            var uri = new ItemURI(shareUri);
            var share = uri.IsShare ? Store.Shares.FirstOrDefault(s => s.Id == uri.ShareId) : null;
            if (share == null)
                return false;
            if (share.OwnerId != UserId && Items.Find(Store, share.ItemUri)?.Area.Administrators.Contains(UserId) != true)
                throw new SoapFault(cyroRelStatus.NotAllowed, $"The share '{share.Name}' is {Items.UserName(Store, share.OwnerId)}'s.");
            Store.Shares.Remove(share);
            return true;
        }
    }

    private IEnumerable<Share> VisibleShares(string? itemUri, int? shareId, bool documents)
    {
        ItemURI? asked = string.IsNullOrEmpty(itemUri) ? null : new ItemURI(itemUri);
        var item = asked == null ? null : UserItemUris.Of(Store, NonShare(itemUri));
        var askedShare = asked?.IsShare == true ? asked.ShareId : shareId;
        var memberOf = Store.AllGroups().Where(g => g.Members.Contains(UserId)).Select(g => g.Id).ToList();
        return Store.Shares.Where(s => s.ItemUri.Contains("@eid=", StringComparison.OrdinalIgnoreCase) == documents
            && (item == null || string.Equals(s.ItemUri, item, StringComparison.OrdinalIgnoreCase))
            && (askedShare == null || s.Id == askedShare)
            && (s.OwnerId == UserId || s.Principals.Contains(UserId) || s.Groups.Any(memberOf.Contains))
            && Items.Find(Store, s.ItemUri) != null);
    }

    private static string NonShare(string? itemUri) => itemUri?.ToNonShareItemUri() ?? itemUri ?? "";

    private Share? ShareNamed(string name) =>
        Store.Shares.FirstOrDefault(s => s.OwnerId == UserId && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>The name with " (2)", " (3)" … before its extension, the first the caller's shares do not have.</summary>
    private string FreeShareName(string name)
    {
        var extension = Path.GetExtension(name);
        var stem = name[..^extension.Length];
        return Enumerable.Range(2, int.MaxValue - 2).Select(i => $"{stem} ({i}){extension}").First(n => ShareNamed(n) == null);
    }

    /// <summary>The share's item URI: the shared item's URI with the share (area | level 1 | share id).</summary>
    internal string ShareUri(Share share)
    {
        var uri = new ItemURI(share.ItemUri);
        uri.ConvertToShare(uri.HierarchyID, 1, share.Id);
        return uri.ToString();
    }

    private static string AccessFor(Share share, int id, string kind = "user") => share.AccessOf.GetValueOrDefault($"{kind}:{id}", share.Access);

    private static string? Access(DocumentAllowedActions actions) =>
        !actions.ReadIsAllowed ? null : actions.ModifyDocumentIsAllowed ? "Edit" : "View";

    private static string? Access(ElementAllowedActions actions) =>
        !actions.ReadIsAllowed ? null
        : actions.DeleteChildDocumentsIsAllowed || actions.DeleteChildElementsIsAllowed ? "Delete"
        : actions.CreateNewChildDocumentIsAllowed || actions.CreateNewChildElementIsAllowed ? "Edit" : "View";

    private static ElementAllowedActions ElementActions(string access) => new()
    {
        ReadIsAllowed = true,
        CreateNewChildDocumentIsAllowed = access != "View", CreateNewChildElementIsAllowed = access != "View",
        DeleteChildDocumentsIsAllowed = access == "Delete", DeleteChildElementsIsAllowed = access == "Delete",
    };

    private UnifyUser User(int id) => Items.ToUnifyUser(Store.FindUser(id)) ?? new UnifyUser(id, id.ToString());

    private UnifyGroup Group(int id) =>
        Store.AllGroups().FirstOrDefault(g => g.Id == id) is { } group ? new UnifyGroup(group.Id, group.Name, group.Name) : new UnifyGroup(id, id.ToString());
}

internal static class ShareInfos
{
    /// <summary>Fills what every share info tells: its URI, name, validity, creation and (when asked) the breadcrumb of the shared item.</summary>
    public static T Describe<T>(this T info, UnifyWcfOperations operations, Share share, bool breadcrumb) where T : HierarchyItemShareInfo
    {
        info.ItemUri = operations.ShareUri(share);
        info.SharedName = share.Name;
        info.SharedUntil = share.Expires ?? HierarchyItemShareInfo.SharedForever;
        info.CreatedOn = share.Created;
        info.CreatorId = share.OwnerId;
        info.Breadcrumb = breadcrumb ? operations.GetBreadcrumb(share.ItemUri) : null;
        return info;
    }
}
