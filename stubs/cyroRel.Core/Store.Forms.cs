// Stand-in for the cyroRel.Core server: what the folder and document forms draw on — the lookup tables (the values a Lookup
// field offers) and the folder templates — seeded from the seed file.
using System.Text.Json;
using cyroRel.Common.FolderTemplates;

namespace cyroRel.Core;

public partial class Store
{
    /// <summary>
    /// A lookup table (lookup repository): rows of column → text. The column VALUE is the value the field takes;
    /// columns named after other fields of the format fill those fields along.
    /// </summary>
    public sealed class Lookup
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public List<Dictionary<string, string?>> Rows { get; set; } = new();
    }

    public List<Lookup> Lookups { get; } = new();

    public Lookup? FindLookup(int id) => Lookups.FirstOrDefault(l => l.Id == id);

    /// <summary>The folder templates offered for new folders, in the wire type (an area's templates by OriginalHierarchyId).</summary>
    public List<FolderTemplate> FolderTemplates { get; } = new();

    private void SeedForms(JsonElement seed)
    {
        Lookups.AddRange(ReadDocumentList<Lookup>(seed, "lookups"));
        FolderTemplates.AddRange(ReadDocumentList<FolderTemplate>(seed, "folderTemplates"));
    }
}
