// Stand-in for the cyroRel.Core server: what the Core REST API changes on the document store — folders made below an
// area or folder, documents stored with their first content and later versions, field values, retention, the rights
// set on an item — and the principal a call acts for (X-Impersonation).
using System.Security.Cryptography;
using Nornenia.Unify.Common;

namespace cyroRel.Core;

public partial class Store
{
    /// <summary>The rights of one group on an item (010's ItemRightDTO).</summary>
    public sealed class ItemRight
    {
        public int RightId { get; set; }
        public int GroupId { get; set; }
        /// <summary>The allowed rights by name ("FolderRead", "DocumentCreate" …).</summary>
        public List<string> AllowedRights { get; set; } = new();
    }

    /// <summary>The rights set on folders (by folder id) and documents (by document id).</summary>
    public Dictionary<int, List<ItemRight>> FolderRights { get; } = new();
    public Dictionary<int, List<ItemRight>> DocumentRights { get; } = new();

    /// <summary>
    /// The user a call acts for: the principal named by X-Impersonation (a user by FQDN, account name or e-mail; a group
    /// by FQDN or name, which acts as no user: 0), else the caller of the token. Null when the name matches no principal.
    /// </summary>
    public int? ActingUserId(string? impersonation, int callerId)
    {
        if (string.IsNullOrEmpty(impersonation))
            return callerId;
        lock (sync)
        {
            var user = users.Values.FirstOrDefault(u => new[] { u.Fqdn, u.Name, u.EmailAddress }.Any(n => string.Equals(n, impersonation, StringComparison.OrdinalIgnoreCase)));
            if (user != null)
                return user.Id;
            return groups.Values.Any(g => new[] { g.Fqdn, g.Name }.Any(n => string.Equals(n, impersonation, StringComparison.OrdinalIgnoreCase))) ? 0 : null;
        }
    }

    /// <summary>The folder of that name (ignoring case) directly below the parent folder (0: at the top of the area).</summary>
    public Folder? FindChildFolder(int areaId, int parentId, string name, bool includeDeleted) =>
        ChildFolders(areaId, parentId).FirstOrDefault(f => (includeDeleted || !f.Deleted) && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));

    public Document? FindDocumentByName(int folderId, string name, bool includeDeleted) =>
        Documents.FirstOrDefault(d => d.FolderId == folderId && (includeDeleted || !d.Deleted) && string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// A new folder below the parent (0: at the top of the area). Its format is the area's format for its element type,
    /// else the parent's format; field values are kept under the format's field name when the key names a field or its caption.
    /// </summary>
    public Folder CreateFolder(Area area, int parentId, int parentFormatId, string name, ElementType type, Dictionary<string, string?> properties, int userId)
    {
        var format = Formats.FirstOrDefault(f => (f.AreaId == 0 || f.AreaId == area.Id) && f.ElementType == type) ?? FindFormat(parentFormatId);
        var now = DateTime.UtcNow;
        var folder = new Folder
        {
            Id = NextId(), AreaId = area.Id, ParentId = parentId, Name = name, ElementType = type, FormatId = format?.Id ?? 0,
            CreatorId = userId, Created = now, ModifierId = userId, Modified = now,
        };
        foreach (var (key, value) in properties)
            folder.Fields[FieldName(format?.FolderFields, key)] = value;
        Folders.Add(folder);
        return folder;
    }

    /// <summary>A new document in the folder with its first version.</summary>
    public Document CreateDocument(Folder folder, string name, byte[] content, Dictionary<string, string?> fields, int userId)
    {
        var now = DateTime.UtcNow;
        var document = new Document { Id = NextId(), FolderId = folder.Id, Name = name, CreatorId = userId, Created = now, ModifierId = userId, Modified = now };
        document.Versions.Add(new DocumentVersion { Number = 1, FileName = name, Content = content, CreatorId = userId, Created = now });
        SetDocumentFields(document, fields, userId);
        Documents.Add(document);
        return document;
    }

    /// <summary>A new current version of the document with the content (file name: of the upload, else the document's).</summary>
    public void AddVersion(Document document, byte[] content, string? fileName, int userId)
    {
        var now = DateTime.UtcNow;
        document.Versions.Add(new DocumentVersion
        {
            Number = document.Current.Number + 1, FileName = string.IsNullOrEmpty(fileName) || fileName == "." ? document.Name : fileName,
            Content = content, CreatorId = userId, Created = now,
        });
        document.ModifierId = userId;
        document.Modified = now;
    }

    /// <summary>Sets field values of the document (NAME renames it), by the field name or caption of its folder's format.</summary>
    public void SetDocumentFields(Document document, Dictionary<string, string?> fields, int userId)
    {
        var format = FindFolder(document.FolderId) is { } folder ? FindFormat(folder.FormatId) : null;
        foreach (var (key, value) in fields)
        {
            if (string.Equals(key, "NAME", StringComparison.OrdinalIgnoreCase))
                document.Name = value ?? document.Name;
            else
                document.Fields[FieldName(format?.DocumentFields, key)] = value;
        }
        document.ModifierId = userId;
        document.Modified = DateTime.UtcNow;
    }

    private static string FieldName(List<FormatField>? fields, string key) =>
        fields?.FirstOrDefault(f => string.Equals(f.Field, key, StringComparison.OrdinalIgnoreCase) || string.Equals(f.Caption, key, StringComparison.OrdinalIgnoreCase))?.Field ?? key;

    /// <summary>Whether the MD5 the caller sent (hex or base64) is that of the content; true when none was sent.</summary>
    public static bool ContentMatches(byte[] content, string? md5)
    {
        if (string.IsNullOrEmpty(md5))
            return true;
        var hash = MD5.HashData(content);
        return string.Equals(md5, Convert.ToHexString(hash), StringComparison.OrdinalIgnoreCase) || md5 == Convert.ToBase64String(hash);
    }

    /// <summary>Replaces the rights on the document, or on the folder (with removeChildrenRights also dropping those set below it).</summary>
    public void SetRights(Folder folder, Document? document, List<ItemRight> rights, bool removeChildrenRights)
    {
        if (document != null)
        {
            DocumentRights[document.Id] = rights;
            return;
        }
        FolderRights[folder.Id] = rights;
        if (!removeChildrenRights)
            return;
        var below = new HashSet<int>();
        for (var level = new List<int> { folder.Id }; level.Count > 0;)
            level = Folders.Where(f => level.Contains(f.ParentId) && below.Add(f.Id)).Select(f => f.Id).ToList();
        foreach (var id in below)
            FolderRights.Remove(id);
        foreach (var doc in Documents.Where(d => d.FolderId == folder.Id || below.Contains(d.FolderId)))
            DocumentRights.Remove(doc.Id);
    }
}
