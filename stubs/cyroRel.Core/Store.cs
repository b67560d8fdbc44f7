// Stand-in for the cyroRel.Core server: its one in-memory store (areas in Store.*.cs), seeded from the seed file at start.
using System.Text.Json;

namespace cyroRel.Core;

/// <summary>
/// Everything the server holds, in memory for the life of the process. Each area (users, groups,
/// mails …) is a part of this class in its own file and reads its lists from the seed file.
/// Reads and changes take <see cref="sync"/>, so requests may come in at once.
/// </summary>
public partial class Store
{
    /// <summary>JSON as the server reads and writes it: camelCase names, // comments allowed in the seed.</summary>
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip };

    private readonly object sync = new();

    public static Store Load(string seedPath)
    {
        using var seed = JsonDocument.Parse(File.ReadAllText(seedPath), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        var store = new Store();
        store.SeedUsers(seed.RootElement);
        store.SeedGroups(seed.RootElement);
        store.SeedDocuments(seed.RootElement);
        store.SeedUserItems(seed.RootElement);
        store.SeedDatabases(seed.RootElement);
        store.SeedForms(seed.RootElement);
        store.SeedSearch(seed.RootElement);
        store.SeedWorkflows(seed.RootElement);
        return store;
    }

    private static List<T> ReadList<T>(JsonElement seed, string name) =>
        seed.TryGetProperty(name, out var list) ? list.Deserialize<List<T>>(Json) ?? new List<T>() : new List<T>();
}
