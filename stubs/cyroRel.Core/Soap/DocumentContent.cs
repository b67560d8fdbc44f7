// Stand-in for the cyroRel.Core server's document services: documents with their content — the upload of a file part by
// part and the document created or changed from it (DocumentCreate, DocumentModify), the document and its versions read
// (GetDocument, GetDocumentVersions, DocumentRetrieve with the content handed out part by part), versions removed and
// restored, the PDF and thumbnail renditions, and the links from and to an item.
using System.Security.Cryptography;
using cyroRel.API.Service;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using static cyroRel.Core.Store;
using FailedPurgedItem = Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem;
using RetrieveAsPdfResult = Nornenia.WCF.RetrieveAsPdfResult;
using WcfArchiveOptions = cyroRel.API.Service.ArchiveOptions;
using WcfFileHandle = cyroRel.API.Service.NorneniaFileHandle;
using ItemLink = Nornenia.Unify.Common.ItemLink;

namespace cyroRel.Core.Soap;

/// <summary>Documents and their versions as the document services hand them out.</summary>
public static class Documents
{
    public static string Md5(byte[] content) => Convert.ToHexString(MD5.HashData(content)).ToLowerInvariant();

    /// <summary>The version an item URI names (…;version=n), else the current one; an unknown version is refused.</summary>
    public static DocumentVersion Version(Document document, string? itemUri)
    {
        var number = new ItemURI(itemUri).EidVersion;
        return number <= 0 ? document.Current
            : document.Versions.FirstOrDefault(v => v.Number == number)
                ?? throw new SoapFault(cyroRelStatus.REQESTED_VERSION_NOT_FOUND, $"Document {document.Id} has no version {number}.");
    }

    /// <summary>The document of an item URI (or of a folder URI and an EID).</summary>
    public static Document Get(Store store, string? itemUri, string? textEid = null) =>
        Items.GetDocument(store, string.IsNullOrEmpty(textEid) ? itemUri : new ItemURI(itemUri) { TextEid = textEid }.ToString());

    /// <summary>The document fields of the list that the format of the document's folder has (DocumentField names).</summary>
    public static void SetFields(Store store, Document document, Folder folder, IEnumerable<Nornenia.Unify.CommonItemURI.NameValue>? list)
    {
        var fields = (store.FindFormat(folder.FormatId)?.DocumentFields ?? new()).Select(f => f.Field).ToHashSet(StringComparer.Ordinal);
        foreach (var entry in list ?? Enumerable.Empty<Nornenia.Unify.CommonItemURI.NameValue>())
        {
            if (entry?.Name == null || !Enum.TryParse<DocumentField>(entry.Name, out var field) || !fields.Contains(field.ToString()))
                continue;
            var text = ItemNames.Text(entry.Value);
            if (text == null)
                document.Fields.Remove(field.ToString());
            else
                document.Fields[field.ToString()] = text;
        }
    }

    /// <summary>The name the list gives the document (its Name, else its WebDavName entry); null when none.</summary>
    public static string? Name(NorneniaDocument webDoc) =>
        !string.IsNullOrWhiteSpace(webDoc?.Name) ? webDoc.Name
            : ItemNames.Text(webDoc?.Desc?.FirstOrDefault(d => d?.Name == nameof(DocumentField.WebDavName))?.Value);

    /// <summary>The content an uploaded file of the document description carries (its upload handle, else its inline bytes), checked against its checksum.</summary>
    public static byte[]? UploadedContent(Store store, NorneniaFile? file)
    {
        if (file == null || file.Action != NorneniaFile.ActionFlag.upload)
            return null;
        var content = store.TakeTransfer(file.ExternalId?.ExternalId?.Data) ?? file.InlineBytes
            ?? throw new SoapFault(cyroRelStatus.InvalidArgument, "The uploaded file is not known (no such file handle).");
        if (!string.IsNullOrEmpty(file.CheckSum) && !string.Equals(file.CheckSum, Md5(content), StringComparison.OrdinalIgnoreCase))
            throw new SoapFault(cyroRelStatus.InvalidArgument, "The uploaded file does not match its checksum.");
        return content;
    }
}

public partial class UnifyWcfOperations
{
    /// <summary>The document with its format's fields (a deleted one only when asked for).</summary>
    public HierarchyDocument GetDocument(string documentItemUri, bool returnDeleted)
    {
        lock (Store.Sync)
        {
            var document = Documents.Get(Store, documentItemUri);
            if (document.Deleted && !returnDeleted)
                throw new SoapFault(cyroRelStatus.NotFoundDocument, $"The document '{documentItemUri}' is deleted.");
            return ToHierarchyDocument(document, document.Current);
        }
    }

    /// <summary>Every version of the document, the first one first; each with the item URI of that version.</summary>
    public List<HierarchyDocument> GetDocumentVersions(string documentItemUri)
    {
        lock (Store.Sync)
        {
            var document = Documents.Get(Store, documentItemUri);
            return document.Versions.OrderBy(v => v.Number).Select(v => ToHierarchyDocument(document, v)).ToList();
        }
    }

    private HierarchyDocument ToHierarchyDocument(Document document, DocumentVersion version)
    {
        var itemUri = Items.DocumentUri(Store, document);
        var current = version == document.Current;
        var itemLock = Store.Locks.FirstOrDefault(l => string.Equals(l.ItemUri, itemUri, StringComparison.OrdinalIgnoreCase));
        var result = new HierarchyDocument
        {
            Id = document.Id, WebDavName = current ? document.Name : version.FileName, ImportName = version.FileName,
            ItemUri = current ? itemUri : new ItemURI(itemUri) { EidVersion = version.Number }.ToString(),
            Version = version.Number, ContentCount = 1, FileSize = version.Content.Length, Extension = Path.GetExtension(version.FileName),
            Hash = Documents.Md5(version.Content), Deleted = document.Deleted,
            CreatorId = document.CreatorId, CreatorName = Items.UserName(Store, document.CreatorId), CreationDate = document.Created,
            ModifiedId = version.CreatorId, ModifiedName = Items.UserName(Store, version.CreatorId),
            ModifiedDate = current ? document.Modified : version.Created,
            ItemStatus = DocumentStatus(document, itemUri), CustomStatus = new List<string>(),
            CheckoutId = itemLock?.UserId ?? 0, CheckoutName = itemLock == null ? null : Items.UserName(Store, itemLock.UserId), CheckoutDate = itemLock?.Since,
            CheckoutStatus = itemLock == null ? 0 : 1,
        };
        foreach (var (name, text) in document.Fields)
            if (Enum.TryParse<DocumentField>(name, out var field))
                result[field] = ItemNames.Value(name, text);
        return result;
    }

    /// <summary>The links whose source is the item (of one type, or of every type).</summary>
    public List<ItemLink> ItemLink_GetLinksFromSource(string itemUri, ItemLinkType? itemType) => Links(itemUri, itemType, fromSource: true);

    /// <summary>The links whose target is the item.</summary>
    public List<ItemLink> ItemLink_GetLinksToTarget(string itemUri, ItemLinkType? itemType) => Links(itemUri, itemType, fromSource: false);

    private List<ItemLink> Links(string itemUri, ItemLinkType? itemType, bool fromSource)
    {
        lock (Store.Sync)
        {
            Items.Get(Store, itemUri);
            return Store.ItemLinks
                .Where(l => string.Equals(fromSource ? l.FromUri : l.ToUri, itemUri, StringComparison.OrdinalIgnoreCase))
                .Select(l => (Link: l, Type: Enum.TryParse<ItemLinkType>(l.Type, out var type) ? type : default))
                .Where(l => itemType == null || l.Type == itemType)
                .Select(l => new ItemLink { Source = new ItemURI(l.Link.FromUri), Target = new ItemURI(l.Link.ToUri), LinkType = l.Type, Description = l.Link.Name })
                .ToList();
        }
    }
}

public partial class NorneniaWcfOperations
{
    /// <summary>Starts an upload with its first part; the handle the further parts and the document refer to.</summary>
    public WcfFileHandle FileUploadStart(byte[] data) => new() { Data = Store.StartTransfer(data ?? Array.Empty<byte>()) };

    /// <summary>Appends a part to an upload.</summary>
    public void FileUploadPart(WcfFileHandle id, byte[] data)
    {
        var upload = Store.FindTransfer(id?.Data) ?? throw new SoapFault(cyroRelStatus.InvalidArgument, "No upload has this file handle.");
        lock (Store.Sync)
            upload.Write(data ?? Array.Empty<byte>());
    }

    /// <summary>A part of a content handed out for download (empty past its end; the transfer ends once read to its end).</summary>
    public byte[] FileDownloadPart(WcfFileHandle id, long offset, int length)
    {
        var content = Store.FindTransfer(id?.Data) ?? throw new SoapFault(cyroRelStatus.NotFound, "No download has this file handle.");
        lock (Store.Sync)
        {
            var bytes = content.GetBuffer();
            var count = (int)Math.Clamp(content.Length - offset, 0, Math.Max(length, 0));
            var part = new byte[count];
            if (count > 0)
                Array.Copy(bytes, offset, part, 0, count);
            if (offset + count >= content.Length)
                Store.TakeTransfer(id!.Data);
            return part;
        }
    }

    /// <summary>
    /// Files a new document in the folder: its name (Name, else the WebDavName of the description, else the file's name), the
    /// format's fields of the description and the uploaded content as version 1. The name must be free in the folder.
    /// Returns the document's item URI.
    /// </summary>
    public string DocumentCreate(string itemTextUri, NorneniaDocument webDoc, WcfArchiveOptions options)
    {
        lock (Store.Sync)
        {
            var folder = Items.GetFolder(Store, itemTextUri);
            if (folder.Deleted)
                throw new SoapFault(cyroRelStatus.NotFoundFolder, $"The folder '{itemTextUri}' is deleted.");
            var file = webDoc?.Contents?.FirstOrDefault()?.File;
            var name = ItemNames.Check(Documents.Name(webDoc!) ?? file?.FileName);
            if (Store.Documents.Any(d => d.FolderId == folder.Id && !d.Deleted && string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new SoapFault(cyroRelStatus.NotAllowed, $"A document named '{name}' exists already in the folder.");
            var content = Documents.UploadedContent(Store, file) ?? throw new SoapFault(cyroRelStatus.InvalidArgument, "The document has no content.");
            var now = DateTime.UtcNow;
            var document = new Document
            {
                Id = Store.NextId(), FolderId = folder.Id, Name = name, CreatorId = UserId, Created = now, ModifierId = UserId, Modified = now,
                Versions = { new DocumentVersion { Number = 1, FileName = string.IsNullOrEmpty(file?.FileName) ? name : file.FileName, Content = content, CreatorId = UserId, Created = now } },
            };
            Documents.SetFields(Store, document, folder, webDoc?.Desc);
            Store.Documents.Add(document);
            return Items.DocumentUri(Store, document);
        }
    }

    /// <summary>
    /// Writes the document's description (name, format fields) and, when its content is marked for upload, the uploaded
    /// file as a new version.
    /// </summary>
    public void DocumentModify(string itemTextUri, NorneniaDocument webDoc, WcfArchiveOptions options)
    {
        lock (Store.Sync)
        {
            var document = Documents.Get(Store, itemTextUri);
            if (document.Deleted)
                throw new SoapFault(cyroRelStatus.NotFoundDocument, $"The document '{itemTextUri}' is deleted.");
            UserItemUris.CheckNotLockedByOther(Store, document, UserId);
            var name = Documents.Name(webDoc);
            if (name != null)
            {
                name = ItemNames.Check(name);
                if (Store.Documents.Any(d => d.FolderId == document.FolderId && d.Id != document.Id && !d.Deleted && string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)))
                    throw new SoapFault(cyroRelStatus.NotAllowed, $"A document named '{name}' exists already in the folder.");
            }
            var file = webDoc?.Contents?.FirstOrDefault()?.File;
            var content = Documents.UploadedContent(Store, file);
            var now = DateTime.UtcNow;
            if (name != null)
                document.Name = name;
            Documents.SetFields(Store, document, Store.FindFolder(document.FolderId)!, webDoc?.Desc);
            if (content != null)
                document.Versions.Add(new DocumentVersion
                {
                    Number = document.Current.Number + 1, FileName = string.IsNullOrEmpty(file!.FileName) ? document.Name : file.FileName,
                    Content = content, CreatorId = UserId, Created = now,
                });
            document.ModifierId = UserId;
            document.Modified = now;
        }
    }

    /// <summary>
    /// The document's archive description: name, version, dates, lock, its format's fields, and its one content; with the
    /// content info, a file handle to download the content of the version the URI names (else of the current one).
    /// </summary>
    public NorneniaDocument DocumentRetrieve(string itemTextUri, string textEid, bool includeContentInfo, RetrieveOptions options)
    {
        lock (Store.Sync)
        {
            var document = Documents.Get(Store, itemTextUri, textEid);
            var version = Documents.Version(document, itemTextUri);
            var itemUri = Items.DocumentUri(Store, document);
            var itemLock = Store.Locks.FirstOrDefault(l => string.Equals(l.ItemUri, itemUri, StringComparison.OrdinalIgnoreCase));
            var desc = new List<Nornenia.Unify.CommonItemURI.NameValue>
            {
                new(nameof(DocumentField.WebDavName), document.Name),
                new(nameof(DocumentField.FileSize), (long)version.Content.Length),
            };
            desc.AddRange(document.Fields.Select(f => new Nornenia.Unify.CommonItemURI.NameValue(f.Key, ItemNames.Value(f.Key, f.Value))));
            return new NorneniaDocument
            {
                Eid = Items.DocumentEid(document).ToString(), Name = document.Name, Version = version.Number, Desc = desc,
                CreationDate = document.Created, CreatorId = document.CreatorId, CreatorName = Items.UserName(Store, document.CreatorId),
                LastModifiedDate = document.Modified, LastModifiedId = document.ModifierId, LastModifiedUser = Items.UserName(Store, document.ModifierId),
                DeletedState = document.Deleted ? 1 : 0,
                CheckOutUserId = itemLock?.UserId, CheckOutUser = itemLock == null ? null : Items.UserName(Store, itemLock.UserId), CheckOutDate = itemLock?.Since,
                ContentCount = 1,
                Contents = new List<NorneniaContent>
                {
                    new()
                    {
                        Conid = version.Number.ToString(System.Globalization.CultureInfo.InvariantCulture), CreationDate = version.Created,
                        CreatorId = version.CreatorId, Creator = Items.UserName(Store, version.CreatorId), LastModifiedDate = version.Created,
                        File = new NorneniaFile
                        {
                            Action = NorneniaFile.ActionFlag.none, FileName = version.FileName, CheckSum = Documents.Md5(version.Content),
                            ExternalId = includeContentInfo
                                ? new NorneniaFile.NorneniaFileInfo { ExternalId = new WcfFileHandle { Data = Store.StartTransfer(version.Content) }, Size = version.Content.Length }
                                : null,
                        },
                    },
                },
            };
        }
    }

    /// <summary>
    /// The document as PDF: a PDF content as it is, a text content typeset as PDF; converted at once (no continue id),
    /// handed out as a download. Other contents cannot be converted: no file.
    /// </summary>
    public RetrieveAsPdfResult DocumentRetrieveAsPdf(string textItemUri, string continueId)
    {
        lock (Store.Sync)
        {
            var document = Documents.Get(Store, textItemUri);
            var pdf = Renditions.Pdf(Documents.Version(document, textItemUri).Content);
            return pdf == null ? new RetrieveAsPdfResult() : new RetrieveAsPdfResult { FileId = new() { Data = Store.StartTransfer(pdf) } };
        }
    }

    /// <summary>The document's thumbnail (PNG); none (empty) for a content that has no picture.</summary>
    public byte[] GetDocumentThumbnail(string textUri)
    {
        lock (Store.Sync)
        {
            var document = Documents.Get(Store, textUri);
            return Renditions.Thumbnail(Documents.Version(document, textUri).Content) ?? Array.Empty<byte>();
        }
    }

    /// <summary>Removes every version of the document but those to keep (the current one is always kept); null when all went.</summary>
    public FailedPurgedItem? DocumentCleanupVersion(string documentItemUri, List<int> keepVersions)
    {
        lock (Store.Sync)
        {
            var document = Documents.Get(Store, documentItemUri);
            UserItemUris.CheckNotLockedByOther(Store, document, UserId);
            if (keepVersions == null || keepVersions.Count == 0)
                throw new SoapFault(cyroRelStatus.InvalidArgument, "No version to keep is given.");
            var current = document.Current;
            document.Versions.RemoveAll(v => v != current && !keepVersions.Contains(v.Number));
            return null;
        }
    }

    /// <summary>Makes the version the URI names the current one again: its content and file name become a new version.</summary>
    public bool DocumentRestoreVersion(string documentItemUriWithVersion, WcfArchiveOptions options)
    {
        lock (Store.Sync)
        {
            var document = Documents.Get(Store, documentItemUriWithVersion);
            UserItemUris.CheckNotLockedByOther(Store, document, UserId);
            if (new ItemURI(documentItemUriWithVersion).EidVersion <= 0)
                throw new SoapFault(cyroRelStatus.InvalidArgument, $"'{documentItemUriWithVersion}' names no version.");
            var version = Documents.Version(document, documentItemUriWithVersion);
            var now = DateTime.UtcNow;
            document.Versions.Add(new DocumentVersion
            {
                Number = document.Current.Number + 1, FileName = version.FileName, Content = version.Content, CreatorId = UserId, Created = now,
                Comment = $"Restored from version {version.Number}",
            });
            document.ModifierId = UserId;
            document.Modified = now;
            return true;
        }
    }
}
