// Stand-in for the cyroRel.Core server: the document store — areas (hierarchies/sites), element formats with
// their fields, folders (elements) and documents with versions and file content — seeded from the seed file.
using System.Text.Json;
using System.Text.Json.Serialization;
using Nornenia.Unify.Common;

namespace cyroRel.Core;

/// <summary>
/// The document store. Folders and documents are kept by id; their item URIs are made from the area
/// (hierarchy id), the folder path (level = depth, primary key = folder id) and, for documents, the EID
/// (DocID = document id) — see Soap/ItemUris.cs. Every list is read and changed under <see cref="sync"/>.
/// </summary>
public partial class Store
{
    /// <summary>Seed JSON of the document store: enum values by name.</summary>
    private static readonly JsonSerializerOptions DocumentsJson = new(Json) { Converters = { new JsonStringEnumConverter() } };

    public sealed class Area
    {
        /// <summary>The hierarchy id (item URI "hierarchy=").</summary>
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public HierarchySiteType SiteType { get; set; } = HierarchySiteType.GlobalSites;
        /// <summary>Users who administer the area (ListAdministrableSites).</summary>
        public List<int> Administrators { get; set; } = new();
    }

    /// <summary>An element format: the fields of its folders (ElementField names) and of its documents (DocumentField names).</summary>
    public sealed class Format
    {
        public int Id { get; set; }
        public string Caption { get; set; } = "";
        public ElementType ElementType { get; set; } = ElementType.Folder;
        /// <summary>Area the format belongs to (0: every area).</summary>
        public int AreaId { get; set; }
        public List<FormatField> FolderFields { get; set; } = new();
        public List<FormatField> DocumentFields { get; set; } = new();
    }

    public sealed class FormatField
    {
        /// <summary>ElementField or DocumentField name, e.g. "Text01" / "Text1".</summary>
        public string Field { get; set; } = "";
        public string Caption { get; set; } = "";
        public bool Required { get; set; }
        public bool ReadOnly { get; set; }
        public bool Hidden { get; set; }
        /// <summary>How the field is shown and entered (Lookup: values of the lookup table <see cref="LookupId"/>).</summary>
        public CustomFormats Format { get; set; }
        public int LookupId { get; set; }
        /// <summary>Longest text the field takes (0: the column's default, 255).</summary>
        public int MaxLength { get; set; }
    }

    public sealed class Folder
    {
        public int Id { get; set; }
        public int AreaId { get; set; }
        /// <summary>The parent folder; 0 for a folder at the top of its area.</summary>
        public int ParentId { get; set; }
        public string Name { get; set; } = "";
        public string? Description { get; set; }
        public ElementType ElementType { get; set; } = ElementType.Folder;
        public int FormatId { get; set; }
        /// <summary>Field values by ElementField name, as text (numbers and dates invariant).</summary>
        public Dictionary<string, string?> Fields { get; set; } = new();
        public bool Deleted { get; set; }
        public int CreatorId { get; set; }
        public DateTime Created { get; set; }
        public int ModifierId { get; set; }
        public DateTime Modified { get; set; }
    }

    public sealed class Document
    {
        public int Id { get; set; }
        public int FolderId { get; set; }
        /// <summary>The document's name (WebDavName, with extension).</summary>
        public string Name { get; set; } = "";
        /// <summary>Field values by DocumentField name, as text.</summary>
        public Dictionary<string, string?> Fields { get; set; } = new();
        public List<DocumentVersion> Versions { get; set; } = new();
        public bool Deleted { get; set; }
        public int CreatorId { get; set; }
        public DateTime Created { get; set; }
        public int ModifierId { get; set; }
        public DateTime Modified { get; set; }
        public DocumentVersion Current => Versions[^1];
        /// <summary>The date until which the document is kept (none: no retention).</summary>
        public DateTime? Retention { get; set; }
    }

    public sealed class DocumentVersion
    {
        public int Number { get; set; }
        public string FileName { get; set; } = "";
        public byte[] Content { get; set; } = Array.Empty<byte>();
        /// <summary>Seed only: text content (UTF-8) for a readable seed file.</summary>
        public string? Text { set => Content = value == null ? Array.Empty<byte>() : System.Text.Encoding.UTF8.GetBytes(value); }
        public string? Comment { get; set; }
        public int CreatorId { get; set; }
        public DateTime Created { get; set; }
    }

    /// <summary>A search form: the fields it asks for, over the documents of a format (0: of every format).</summary>
    public sealed class SearchForm
    {
        public int Id { get; set; }
        public string Header { get; set; } = "";
        public int FormatId { get; set; }
        /// <summary>DocumentField names the form searches in.</summary>
        public List<string> Fields { get; set; } = new();
    }

    /// <summary>
    /// A plug-in file the server hands out to clients of a framework: the file of that name beside the
    /// server's program (the project's build puts the plug-in assemblies there), downloaded into PathName.
    /// </summary>
    public sealed class Plugin
    {
        public string PathName { get; set; } = "";
        public string FileName { get; set; } = "";
        /// <summary>Target framework of the file ("net10.0"): handed to clients whose version ends in "-net10.0".</summary>
        public string Framework { get; set; } = "";
    }

    public List<Area> Areas { get; } = new();
    public List<Format> Formats { get; } = new();
    public List<Folder> Folders { get; } = new();
    public List<Document> Documents { get; } = new();
    public List<SearchForm> SearchForms { get; } = new();
    public List<Plugin> Plugins { get; } = new();

    /// <summary>Lock for every read and change of the document store and the user items.</summary>
    public object Sync => sync;

    private int lastId;

    /// <summary>A new id for a folder, document or user item (above every seeded id).</summary>
    public int NextId() => Interlocked.Increment(ref lastId);

    private void SeedDocuments(JsonElement seed)
    {
        Areas.AddRange(ReadDocumentList<Area>(seed, "areas"));
        Formats.AddRange(ReadDocumentList<Format>(seed, "formats"));
        Folders.AddRange(ReadDocumentList<Folder>(seed, "folders"));
        Documents.AddRange(ReadDocumentList<Document>(seed, "documents"));
        if (seed.TryGetProperty("drafts", out var drafts))
        {
            Folders.AddRange(ReadDocumentList<Folder>(drafts, "folders"));
            Documents.AddRange(ReadDocumentList<Document>(drafts, "documents"));
        }
        SearchForms.AddRange(ReadDocumentList<SearchForm>(seed, "searchForms"));
        Plugins.AddRange(ReadDocumentList<Plugin>(seed, "plugins"));
        var seeded = DateTime.UtcNow;
        foreach (var folder in Folders)
        {
            if (folder.Created == default) folder.Created = seeded;
            if (folder.Modified == default) folder.Modified = folder.Created;
            if (folder.ModifierId == 0) folder.ModifierId = folder.CreatorId;
        }
        foreach (var document in Documents)
        {
            if (document.Created == default) document.Created = seeded;
            if (document.Modified == default) document.Modified = document.Created;
            if (document.ModifierId == 0) document.ModifierId = document.CreatorId;
            for (var i = 0; i < document.Versions.Count; i++)
            {
                var version = document.Versions[i];
                if (version.Number == 0) version.Number = i + 1;
                if (version.Created == default) version.Created = document.Created;
                if (version.CreatorId == 0) version.CreatorId = document.CreatorId;
                if (string.IsNullOrEmpty(version.FileName)) version.FileName = document.Name;
            }
        }
        lastId = Folders.Select(f => f.Id).Concat(Documents.Select(d => d.Id)).Concat(Formats.Select(f => f.Id)).Append(1000).Max();
    }

    private static List<T> ReadDocumentList<T>(JsonElement seed, string name) =>
        seed.TryGetProperty(name, out var list) ? list.Deserialize<List<T>>(DocumentsJson) ?? new List<T>() : new List<T>();

    public Area? FindArea(int id) => Areas.FirstOrDefault(a => a.Id == id);
    public Format? FindFormat(int id) => Formats.FirstOrDefault(f => f.Id == id);
    public Folder? FindFolder(int id) => Folders.FirstOrDefault(f => f.Id == id);
    public Document? FindDocument(int id) => Documents.FirstOrDefault(d => d.Id == id);

    /// <summary>The folders below a folder (0: the top folders of the area).</summary>
    public IEnumerable<Folder> ChildFolders(int areaId, int parentId) =>
        Folders.Where(f => f.AreaId == areaId && f.ParentId == parentId);

    /// <summary>The path of a folder from the top of its area down to the folder itself.</summary>
    public List<Folder> FolderPath(Folder folder)
    {
        var path = new List<Folder> { folder };
        for (var parent = FindFolder(folder.ParentId); parent != null && path.Count < 100; parent = FindFolder(parent.ParentId))
            path.Insert(0, parent);
        return path;
    }
}
