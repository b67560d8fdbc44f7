// Stand-in for the cyroRel.Core server's document services: delete (to the recycle bin and definitely), restore,
// move and copy of documents and folders, document locks and links between items, on the store.
using Nornenia.Unify.Common;
using static cyroRel.Core.Store;
using ArchiveOptions = cyroRel.API.Service.ArchiveOptions;
using DocumentDeleteResult = Nornenia.WCF.DocumentDeleteResult;
using ItemLink = cyroRel.Core.Store.ItemLink;
using NameValue = Nornenia.Unify.CommonItemURI.NameValue;

namespace cyroRel.Core.Soap;

/// <summary>
/// The item URIs the users' items (subscriptions, reminders, notes, shares, links, locks, element links,
/// folder settings) are kept under: the item's own URI, which changes with its path when it moves.
/// </summary>
public static class UserItemUris
{
    /// <summary>The item's URI as the store makes it (what lists hand out).</summary>
    public static string Of(Store store, Items.Item item) =>
        item.Document != null ? Items.DocumentUri(store, item.Document)
        : item.Folder != null ? Items.FolderUri(store, item.Folder)
        : Items.AreaUri(item.Area);

    /// <summary>The item's URI as the store makes it; an unknown item is refused.</summary>
    public static string Of(Store store, string? itemUri) => Of(store, Items.Get(store, itemUri));

    private static Items.Item? Resolve(Store store, string? itemUri)
    {
        try
        {
            return string.IsNullOrEmpty(itemUri) ? null : Items.Find(store, itemUri);
        }
        catch (SoapFault)
        {
            return null;
        }
    }

    private static IEnumerable<(Func<string?> Get, Action<string> Set)> All(Store store) =>
        store.ElementLinks.Select(l => ((Func<string?>)(() => l.ItemUri), (Action<string>)(u => l.ItemUri = u)))
            .Concat(store.Subscriptions.Select(s => ((Func<string?>)(() => s.ItemUri), (Action<string>)(u => s.ItemUri = u))))
            .Concat(store.Reminders.Select(r => ((Func<string?>)(() => r.ItemUri), (Action<string>)(u => r.ItemUri = u))))
            .Concat(store.Notes.Select(n => ((Func<string?>)(() => n.ItemUri), (Action<string>)(u => n.ItemUri = u))))
            .Concat(store.Shares.Select(s => ((Func<string?>)(() => s.ItemUri), (Action<string>)(u => s.ItemUri = u))))
            .Concat(store.Locks.Select(l => ((Func<string?>)(() => l.ItemUri), (Action<string>)(u => l.ItemUri = u))))
            .Concat(store.ItemLinks.Select(l => ((Func<string?>)(() => l.FromUri), (Action<string>)(u => l.FromUri = u))))
            .Concat(store.ItemLinks.Select(l => ((Func<string?>)(() => l.ToUri), (Action<string>)(u => l.ToUri = u))))
            .Concat(store.Settings.Where(s => s.ItemUri != null).Select(s => ((Func<string?>)(() => s.ItemUri), (Action<string>)(u => s.ItemUri = u))));

    /// <summary>Moves items (the action) and has the users' items follow them to their new URIs.</summary>
    public static void Follow(Store store, Action move)
    {
        var before = All(store).Select(r => (r.Set, Item: Resolve(store, r.Get()))).Where(r => r.Item != null).ToList();
        move();
        foreach (var (set, item) in before)
            set(Of(store, item!));
    }

    /// <summary>Drops the users' items of the items that are about to leave the store.</summary>
    public static void Forget(Store store, Func<Items.Item, bool> leaving)
    {
        bool gone(string? uri) => Resolve(store, uri) is { } item && leaving(item);
        store.ElementLinks.RemoveAll(l => gone(l.ItemUri));
        store.Subscriptions.RemoveAll(s => gone(s.ItemUri));
        store.Reminders.RemoveAll(r => gone(r.ItemUri));
        store.Notes.RemoveAll(n => gone(n.ItemUri));
        store.Shares.RemoveAll(s => gone(s.ItemUri));
        store.Locks.RemoveAll(l => gone(l.ItemUri));
        store.ItemLinks.RemoveAll(l => gone(l.FromUri) || gone(l.ToUri));
        store.Settings.RemoveAll(s => gone(s.ItemUri));
    }

    /// <summary>The lock on a document, if any.</summary>
    public static ItemLock? LockOf(Store store, Document document)
    {
        var uri = Items.DocumentUri(store, document);
        return store.Locks.FirstOrDefault(l => string.Equals(l.ItemUri, uri, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>A document locked by another user may not be changed, moved or deleted.</summary>
    public static void CheckNotLockedByOther(Store store, Document document, int userId)
    {
        if (LockOf(store, document) is { } other && other.UserId != userId)
            throw new SoapFault(cyroRelStatus.NotAllowed, $"'{document.Name}' is locked by {Items.UserName(store, other.UserId)}.");
    }
}

public partial class NorneniaWcfOperations
{
    // ----- documents -----

    /// <summary>Moves the documents to the recycle bin (they leave the folder's list).</summary>
    public void DocumentDeleteLogical(List<string> docTextUris)
    {
        lock (Store.Sync)
            foreach (var document in (docTextUris ?? new()).Select(uri => Items.GetDocument(Store, uri)).ToList())
            {
                UserItemUris.CheckNotLockedByOther(Store, document, UserId);
                document.Deleted = true;
                Touch(document);
            }
    }

    /// <summary>Takes the documents back from the recycle bin into their folders.</summary>
    public void DocumentRestoreLogical(List<string> docTextUris)
    {
        lock (Store.Sync)
            foreach (var document in (docTextUris ?? new()).Select(uri => Items.GetDocument(Store, uri)).ToList())
            {
                document.Deleted = false;
                Touch(document);
            }
    }

    /// <summary>Deletes the documents: into the recycle bin, or with purge for good (with their versions and the users' items on them).</summary>
    public DocumentDeleteResult DocumentDelete(List<string> docTextUris, bool purge)
    {
        lock (Store.Sync)
        {
            var documents = (docTextUris ?? new()).Select(uri => Items.GetDocument(Store, uri)).Distinct().ToList();
            documents.ForEach(d => UserItemUris.CheckNotLockedByOther(Store, d, UserId));
            var result = new DocumentDeleteResult { Items = new() };
            foreach (var document in documents)
            {
                var uri = Items.DocumentUri(Store, document);
                if (purge)
                {
                    UserItemUris.Forget(Store, item => item.Document == document);
                    Store.Documents.Remove(document);
                    result.Items.Add(new DocumentDeleteResult.PurgedItem { ItemUri = uri, WebDavName = document.Name });
                }
                else
                {
                    document.Deleted = true;
                    Touch(document);
                    result.Items.Add(new DocumentDeleteResult.DeletedItem { ItemUri = uri, WebDavName = document.Name });
                }
            }
            return result;
        }
    }

    /// <summary>Moves the documents into the target folder; the users' items on them follow.</summary>
    public bool DocumentMoveMultiple(List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
    {
        lock (Store.Sync)
        {
            var target = Items.GetFolder(Store, targetFolderItemURI);
            var documents = (sourceDocumentItemURIs ?? new()).Select(uri => Items.GetDocument(Store, uri)).Distinct().ToList();
            documents.ForEach(d => UserItemUris.CheckNotLockedByOther(Store, d, UserId));
            UserItemUris.Follow(Store, () =>
            {
                foreach (var document in documents)
                {
                    document.FolderId = target.Id;
                    Touch(document);
                }
            });
            return documents.Count > 0;
        }
    }

    /// <summary>Copies the documents (fields, versions and content) into the target folder as new documents of the caller.</summary>
    public bool DocumentCopyMultiple(List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options)
    {
        lock (Store.Sync)
        {
            var target = Items.GetFolder(Store, targetFolderItemURI);
            var documents = (sourceDocumentItemURIs ?? new()).Select(uri => Items.GetDocument(Store, uri)).ToList();
            var now = DateTime.UtcNow;
            foreach (var source in documents)
                Store.Documents.Add(new Document
                {
                    Id = Store.NextId(), FolderId = target.Id, Name = source.Name, Fields = new(source.Fields),
                    Versions = source.Versions.Select(v => new DocumentVersion
                    {
                        Number = v.Number, FileName = v.FileName, Content = v.Content.ToArray(), Comment = v.Comment, CreatorId = v.CreatorId, Created = v.Created,
                    }).ToList(),
                    CreatorId = UserId, Created = now, ModifierId = UserId, Modified = now,
                });
            return documents.Count > 0;
        }
    }

    /// <summary>Locks (checks out) the document for the caller; a document locked by another user stays theirs.</summary>
    public void DocumentLock(string itemTextUri, string userMachineName)
    {
        lock (Store.Sync)
        {
            var document = Items.GetDocument(Store, itemTextUri);
            UserItemUris.CheckNotLockedByOther(Store, document, UserId);
            if (UserItemUris.LockOf(Store, document) is { } own)
                Store.Locks.Remove(own);
            Store.Locks.Add(new ItemLock { ItemUri = Items.DocumentUri(Store, document), UserId = UserId, Since = DateTime.UtcNow, Machine = userMachineName });
        }
    }

    /// <summary>Unlocks the document; only the user who locked it may.</summary>
    public void DocumentUnlock(string itemTextUri)
    {
        lock (Store.Sync)
        {
            var document = Items.GetDocument(Store, itemTextUri);
            var held = UserItemUris.LockOf(Store, document)
                ?? throw new SoapFault(cyroRelStatus.EDocumentNotCheckedOut, $"'{document.Name}' is not locked.");
            UserItemUris.CheckNotLockedByOther(Store, document, UserId);
            Store.Locks.Remove(held);
        }
    }

    private void Touch(Document document)
    {
        document.ModifierId = UserId;
        document.Modified = DateTime.UtcNow;
    }

    // ----- folders -----

    /// <summary>Moves the folder (with what is below it) to the recycle bin: it leaves the tree.</summary>
    public void RepositoryLogicalDeleteItem(string itemUri)
    {
        lock (Store.Sync)
        {
            var folder = Items.GetFolder(Store, itemUri);
            folder.Deleted = true;
            Touch(folder);
        }
    }

    public void RepositoryLogicalRestoreItem(string itemUri)
    {
        lock (Store.Sync)
        {
            var folder = Items.GetFolder(Store, itemUri);
            folder.Deleted = false;
            Touch(folder);
        }
    }

    /// <summary>Deletes the folder, the folders below it and their documents for good; answers the folder's URI.</summary>
    public string MarkItemForDeleteDefinite(string itemUri)
    {
        lock (Store.Sync)
        {
            var folder = Items.GetFolder(Store, itemUri);
            var uri = Items.FolderUri(Store, folder);
            var folders = Subtree(folder).ToHashSet();
            var documents = Store.Documents.Where(d => folders.Contains(Store.FindFolder(d.FolderId)!)).ToList();
            documents.ForEach(d => UserItemUris.CheckNotLockedByOther(Store, d, UserId));
            UserItemUris.Forget(Store, item => item.Folder != null && folders.Contains(item.Folder));
            Store.Documents.RemoveAll(documents.Contains);
            Store.Folders.RemoveAll(folders.Contains);
            return uri;
        }
    }

    /// <summary>The number of folder levels from the item down to its deepest folder (an area counts no level).</summary>
    public int RepositoryLevelCountItem(string itemUri)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, itemUri);
            int height(Folder f) => 1 + Store.ChildFolders(f.AreaId, f.Id).Select(height).DefaultIfEmpty(0).Max();
            return item.Folder != null ? height(item.Folder) : Store.ChildFolders(item.Area.Id, 0).Select(height).DefaultIfEmpty(0).Max();
        }
    }

    /// <summary>
    /// Moves the folder (with what is below it) into the target folder or to the top of the target area, setting the
    /// given fields; a folder cannot move into itself or below itself. Answers the folder's new URI.
    /// </summary>
    public string RepositoryMoveItem(string sourceItemUri, string targetItemUri, List<NameValue> masterItemFields)
    {
        lock (Store.Sync)
        {
            var folder = Items.GetFolder(Store, sourceItemUri);
            var target = Items.Get(Store, targetItemUri);
            if (target.Document != null)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The item '{targetItemUri}' is no folder.");
            if (target.Folder != null && Store.FolderPath(target.Folder).Contains(folder))
                throw new SoapFault(cyroRelStatus.Recursion, $"'{folder.Name}' cannot move into itself or a folder below it.");
            UserItemUris.Follow(Store, () =>
            {
                folder.ParentId = target.Folder?.Id ?? 0;
                foreach (var moved in Subtree(folder))
                    moved.AreaId = target.Area.Id;
                foreach (var field in masterItemFields ?? new())
                    folder.Fields[field.Name] = field.Value == null ? null : Rows.Text(field.Value);
                Touch(folder);
            });
            return Items.FolderUri(Store, folder);
        }
    }

    /// <summary>The folder and every folder below it.</summary>
    private IEnumerable<Folder> Subtree(Folder folder) =>
        Store.ChildFolders(folder.AreaId, folder.Id).ToList().SelectMany(Subtree).Prepend(folder);

    private void Touch(Folder folder)
    {
        folder.ModifierId = UserId;
        folder.Modified = DateTime.UtcNow;
    }
}

public partial class UnifyWcfOperations
{
    /// <summary>Removes what hangs on a (deleted) item: its reminders (with their mails), its links and the subscriptions of it.</summary>
    public void DeleteItemDependentObjects(string itemUri)
    {
        lock (Store.Sync)
        {
            var uri = UserItemUris.Of(Store, itemUri);
            bool same(string? other) => string.Equals(other, uri, StringComparison.OrdinalIgnoreCase);
            foreach (var reminder in Store.Reminders.Where(r => same(r.ItemUri)).ToList())
            {
                Store.Reminders.Remove(reminder);
                if (Guid.TryParse(reminder.NotificationMessageId, out var message))
                    Store.RemoveMail(message);
            }
            Store.ItemLinks.RemoveAll(l => same(l.FromUri) || same(l.ToUri));
            Store.Subscriptions.RemoveAll(s => same(s.ItemUri));
        }
    }

    /// <summary>Links the source item into the target (a document or folder shown in another folder); answers the link's id.</summary>
    public int ItemLink_Create(string sourceItemUri, string targetItemUri, ItemLinkType linkType, string description)
    {
        lock (Store.Sync)
        {
            var from = UserItemUris.Of(Store, sourceItemUri);
            var to = UserItemUris.Of(Store, targetItemUri);
            var type = linkType.ToString();
            var existing = Store.ItemLinks.FirstOrDefault(l => l.FromUri == from && l.ToUri == to && l.Type == type);
            if (existing != null)
                return existing.Id;
            var link = new ItemLink { Id = Store.NextId(), FromUri = from, ToUri = to, Name = description, Type = type, CreatorId = UserId, Created = DateTime.UtcNow };
            Store.ItemLinks.Add(link);
            return link.Id;
        }
    }

    /// <summary>Removes the links from the source to the target (of the type, or of every type); answers how many went.</summary>
    public int ItemLink_Delete(string sourceItemUri, string targetItemUri, ItemLinkType? linkType)
    {
        lock (Store.Sync)
        {
            var from = UserItemUris.Of(Store, sourceItemUri);
            var to = UserItemUris.Of(Store, targetItemUri);
            return Store.ItemLinks.RemoveAll(l => l.FromUri == from && l.ToUri == to && (linkType == null || l.Type == linkType.ToString()));
        }
    }
}
